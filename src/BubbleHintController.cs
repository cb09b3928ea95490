/*
 * Controls a hint bubble with an x/maxCount progress label that becomes a check mark once the goal
 * is reached. Showing and hiding toggle _isHided, and hiding plays an optional "modal_out"
 * animation. The black hole and jumping price objects appear after the show completes. Each
 * SetCount hides them and starts a cooldown coroutine of about 3 s that shows them again.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

[RequireComponent(typeof(RectTransform))]
public class BubbleHintController : MonoBehaviour
{
    [SerializeField] private GameObject counter;
    [SerializeField] private Text countLabel;
    [SerializeField] private Image countIcon;
    [SerializeField] private Text text;
    [SerializeField] private GameObject checkMark;
    [SerializeField] private int maxCount;


    public UnityEvent OnBubbleShowed = new UnityEvent();
    public UnityEvent OnBubbleHided = new UnityEvent();

    private int count = 0;

    private bool _isHided;
    public bool showEffect = true;

    public float tweenShowHideDuration = 1f;

    public GameObject blackHoleObject;
    public GameObject jumpingPriceObject;

    /// <summary>
    /// Holds the running cooldown coroutine, or null when none is running, so at most one runs at a
    /// time.
    /// </summary>
    private IEnumerator _countDown;

    /// <summary>
    /// Seconds elapsed in the cooldown; resetting it to 0 restarts the wait without a second
    /// coroutine.
    /// </summary>
    private float _counter;

    private void Awake()
    {
        checkMark.SetActive(false);
        if (countLabel)
        {
            countLabel.text = count + "/" + maxCount;
        }
    }

    private void Start()
    {
        // Without showEffect, _isHided stays false, so ShowBubble does nothing and the bubble
        // remains as placed.
        if (showEffect)
        {
            gameObject.SetActive(false);
            _isHided = true;
        }
    }


    public void ShowBubble()
    {
        if (_isHided)
        {
            _isHided = false;
            gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// The black hole is always hidden and the cooldown cancelled, even when the bubble is already
    /// hidden.
    /// </summary>
    public void HideBubble()
    {
        if (!_isHided)
        {
            _isHided = true;
            if (GetComponent<Animator>())
            {
                GetComponent<Animator>().Play("modal_out");
            }
        }

        HideBlackHole();
        StopAllCoroutines();
        _countDown = null;
    }

    /// <summary>
    /// With maxCount 3, the third call shows "3/3" and then swaps the label for the check mark;
    /// later calls keep incrementing.
    /// </summary>
    public void SetCount()
    {
        count++;
        countLabel.text = count + "/" + maxCount;
        if (count >= maxCount)
        {
            countLabel.enabled = false;
            checkMark.SetActive(true);
        }
        
        HideShowBlackHoleByCoolDown();
    }

    public void OnBubbleHideComplete()
    {
        OnBubbleHided.Invoke();
    }

    public void OnBubbleShowComplete()
    {
        OnBubbleShowed.Invoke();
        ShowBlackHole();
    }

    public void ShowBlackHole()
    {
        if (blackHoleObject)
        {
            blackHoleObject.SetActive(true);
        }

        if (jumpingPriceObject)
        {
            jumpingPriceObject.SetActive(true);
        }
    }

    public void HideBlackHole()
    {
        if (blackHoleObject)
        {
            blackHoleObject.SetActive(false);
        }

        if (jumpingPriceObject)
        {
            jumpingPriceObject.SetActive(false);
        }
    }
    
    private void HideShowBlackHoleByCoolDown()
    {
        HideBlackHole();
        _counter = 0;
        StartCounterCoroutine();
    }

    private void StartCounterCoroutine()
    {
        if (_countDown == null)
        {
            _countDown = WaitCoolDownToShowBlackHoleAgain();
            StartCoroutine(_countDown);
        }
    }

    private IEnumerator WaitCoolDownToShowBlackHoleAgain()
    {
        // Polls in 0.3 s steps until about 3 s have accumulated, then shows the objects and clears
        // _countDown so the next SetCount can start a fresh cooldown.
        while (_counter < 3f)
        {
            yield return new WaitForSeconds(0.3f);
            _counter += 0.3f;
        }

        ShowBlackHole();
        _countDown = null;
    }
}
