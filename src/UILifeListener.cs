/*
 * Shows the character's hit points as a row of heart icons and animates changes, including stone
 * shields stacked on the top hearts. _heartIndex is the highest visible front heart (-1 for none);
 * HP events move it and play plus or minus clips. Shield clicks raise _shieldHeartCount (shields
 * applied) and hits raise _shieldHeartIndex (shields used). While booster charges remain, a hit
 * first uses an unused shield and leaves _heartIndex alone; otherwise it removes a heart. The
 * hearts are built only on the first enable.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UILifeListener : MonoBehaviour
{
    /// <summary>
    /// Raised when the last applied shield is used up.
    /// </summary>
    public static event Action OnHeartShieldEnded;

    private Animation _animation;

    public List<GameObject> HeartsFronts;
    public List<GameObject> HeartsBacks;
    public List<GameObject> shieldHearts;
    private AudioSource playerSound;
    /// <summary>
    /// Number of shields used so far; HeartPlus waits until this reaches the applied count.
    /// </summary>
    private int _shieldHeartIndex;
    private int _shieldHeartCount;

    /// <summary>
    /// -1 means no visible heart; InitHeartsObjects sets it to the last heart it shows.
    /// </summary>
    private int _heartIndex = -1;
    private bool _isEnabled;

    public AudioAttributeClass heartShieldUpSound;
    public MixerGroupAttributeClass mixerGroup;

    private void OnEnable()
    {
        _animation = GetComponent<Animation>();
        playerSound = GetComponent<AudioSource>();
        Character.OnHpChanged -= HpChanged;
        LifePlus.CantAddMoreHp -= OnFullHpSignal;
        Character.OnHpChanged += HpChanged;
        LifePlus.CantAddMoreHp += OnFullHpSignal;
        if (!_isEnabled)
        {
            InitHeartsObjects();
            _isEnabled = true;
        }

        StoneBoosterDragonInfoUi.Clicked -= StoneBoosterDragonUiOnClicked;
        StoneBoosterDragonInfoUi.Clicked += StoneBoosterDragonUiOnClicked;
        HeartUiScript.HeartShieldedUp -= PlayHeartShieldUpSound;
        HeartUiScript.HeartShieldedUp += PlayHeartShieldUpSound;
    }

    private void OnDisable()
    {
        if (_heartIndex == 0)
            _heartIndex = -1;
        Character.OnHpChanged -= HpChanged;
        LifePlus.CantAddMoreHp -= OnFullHpSignal;
        StoneBoosterDragonInfoUi.Clicked -= StoneBoosterDragonUiOnClicked;
        HeartUiScript.HeartShieldedUp -= PlayHeartShieldUpSound;
    }

    /// <summary>
    /// Hides every heart, then shows fronts and backs up to the smaller of max HP and the list
    /// size. Max HP is 5 when no Character is found. HeartsBacks is indexed by the fronts' count,
    /// so it needs at least as many entries. Example: max HP 3 with 5 fronts shows fronts 0–2, and
    /// _heartIndex is 2.
    /// </summary>
    void InitHeartsObjects()
    {
        for (int i = 0; i < HeartsFronts.Count; i++)
        {
            HeartsFronts[i].SetActive(false);
            HeartsBacks[i].SetActive(false);
        }
        int MaxHp = 5;

        var character = FindObjectOfType<Character>();
        if (character)
        {
            MaxHp = character.GetMaxHP();
        }
        for (int i = 0; i < MaxHp; i++)
        {
            if (i < HeartsFronts.Count)
            {
                HeartsFronts[i].SetActive(true);
                var anim = HeartsFronts[i].GetComponent<Animation>();
                anim.Play("UI_Ingame_heart_reload");
                _heartIndex = i;
            }
        }

        for (int i = 0; i < MaxHp; i++)
        {
            if (i < HeartsBacks.Count)
            {
                HeartsBacks[i].SetActive(true);
            }
        }
    }

    void HeartPlus()
    {
        // Adds a heart only when no applied shield is still unused and a slot exists above the
        // current top.
        if (_shieldHeartCount <= _shieldHeartIndex && HeartsFronts.Count > _heartIndex + 1)
        {
            HeartsFronts[_heartIndex + 1].SetActive(true);
            _heartIndex++;
        }
    }

    void HeartMinus()
    {
        if (HeartsFronts.Count > _heartIndex)
        {
            HeartsFronts[_heartIndex].SetActive(false);
            _heartIndex--;
        }
    }

    /// <summary>
    /// A negative value removes one heart or shield per event, whatever its size; a positive value
    /// calls HeartPlus once per point. Example: hp 2 with _heartIndex 1 and 5 fronts gives 3, with
    /// the plus clip played after each step and once more at the end.
    /// </summary>
    void HpChanged(int hp)
    {
        if (hp < 0)
        {
            StartCoroutine(MinusHpAnimation());
        }
        else
        {
            for (int i = 0; i < hp; i++)
            {
                HeartPlus();
                InstantlyPlusAnimate();
            }

            PlusHpAnimation();
        }
    }

    IEnumerator MinusHpAnimation()
    {
        if (BoosterManager.Instance.HeartShieldsCharges > 0 && _shieldHeartCount > _shieldHeartIndex)
        {
            _shieldHeartIndex++;
            if (_shieldHeartIndex == _shieldHeartCount)
            {
                if (OnHeartShieldEnded != null)
                    OnHeartShieldEnded();
            }
            // Shields stack downward from the top, so the nth used sits n-1 below _heartIndex:
            // with _heartIndex 4, the first is at 4, the second at 3.
            var index = _heartIndex - (_shieldHeartIndex - 1);
            _heartAnimation = HeartsFronts[index].GetComponent<Animation>();
            _heartAnimation.clip = _heartAnimation.GetClip("UI_stoneHeart_out");
            _heartAnimation.Play();
            yield return new WaitForSeconds(_heartAnimation.clip.length);
            if (shieldHearts.Count > index)
                shieldHearts[index].SetActive(false);
        }
        else if (HeartsFronts.Count > _heartIndex)
        {
            // The index drops first, so the removed heart is at _heartIndex + 1; it is deactivated
            // after its minus clip ends.
            _heartIndex--;
            _heartAnimation = HeartsFronts[_heartIndex + 1].GetComponent<Animation>();
            _heartAnimation.clip = _heartAnimation.GetClip("UI_Ingame_heart_minus");
            _heartAnimation.Play();
            yield return new WaitForSeconds(_heartAnimation.clip.length);
            if (HeartsFronts.Count > _heartIndex + 1)
                HeartsFronts[_heartIndex + 1].SetActive(false);
        }
    }

    private void PlusHpAnimation()
    {
        _heartAnimation = HeartsFronts[_heartIndex].GetComponent<Animation>();
        _heartAnimation.clip = _heartAnimation.GetClip("UI_Ingame_heart_plus");
        _heartAnimation.Play();
    }

    void InstantlyPlusAnimate()
    {
        PlusHpAnimation();
    }

    void OnFullHpSignal()
    {
        _animation.Play("UI_Ingame_heart_maximum");
    }

    /// <summary>
    /// Ignored once shields equal the number of front hearts. The slot is _heartIndex minus the
    /// shields already applied, which matches the order they are used: _heartIndex 4 gives 4, then
    /// 3. The count rises at once; the clip waits for time seconds.
    /// </summary>
    private void StoneBoosterDragonUiOnClicked(float time)
    {
        if (_shieldHeartCount >= HeartsFronts.Count)
        {
            return;
        }

        var index = _heartIndex - _shieldHeartCount;
        _shieldHeartCount++;
        StartCoroutine(WaitAndUpdateStoneHearts(time, index));
    }

    private IEnumerator WaitAndUpdateStoneHearts(float time, int index)
    {
        yield return new WaitForSeconds(time);
        // An out-of-range slot only skips the clip; the shield count has already risen.
        if (index >= 0 && index < HeartsFronts.Count)
        {
            _heartAnimation = HeartsFronts[index].GetComponent<Animation>();
            _heartAnimation.clip = _heartAnimation.GetClip("UI_stoneHeart_in");
            _heartAnimation.Play();
        }
    }
    /// <summary>
    /// Shared by every heart animation; it holds the one started most recently.
    /// </summary>
    private Animation _heartAnimation;

    public int GetHeartIndex()
    {
        // -1 when no heart is visible.
        return _heartIndex;
    }

    private void PlayHeartShieldUpSound()
    {
        playerSound.clip = heartShieldUpSound.clip;
        playerSound.Play();
    }
    
    
}
