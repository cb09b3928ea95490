/*
 * The player's dragon (on the "Player" object) and the hub of a level. It takes off when the player
 * taps (the start animation's end is the fly-up), then follows the finger dragged on the control
 * area (TouchSupport), moved by the finger's travel times sensitivity and kept inside the viewport
 * limits; each frame it tells the camera, the fly animations and the listeners where it is.
 * Its hearts come from the heart upgrade (PlayerPrefs MASTER_HEART_1). A hit takes one heart (a
 * stone heart from the booster takes it first) and leaves a short invulnerability on the
 * PlayerInvincible layer, so a hazard that keeps touching it cannot drain all hearts at once. The
 * last heart lost kills it once: time stops for the death presentation until the revive panel
 * revives it (GameMenuBehavior.OnHUDIsEnabled) with full hearts. A picked-up ability switches on the
 * matching ability object; the same ability again resets it instead.
 */
using System;
using System.Collections;
using UnityEngine;

public class Character : MonoBehaviour
{
    public static Character Instance;

    public static float reviveAnimationsDuration = 1.5f;

    public static event Action OnCharacterDead;
    public static event Action CharacterRevived;
    public static event Action OnCharacterHitted;
    public static event Action<int> OnHpChanged;
    public static event Action<Vector2> OnCharacterPosChanged;
    public static event Action<AbilityManager.ActiveAbilities> OnAbilityChanged;
    public static event Action<AbilityManager.ActiveAbilities> AbilityPickedUp;
    public static event Action OnAbilityReset;
    public static event Action CharacterFlyedUp;

    public CharacterAnimationController animationController;

    //ability objects, switched on by ChangeActiveAbility (flame holds the electro ability)
    public GameObject fireballShooter, iceballShooter, shield, flame;
    public FlameAbility electroShooter;

    public AbilityManager.ActiveAbilities currentActiveAbility = AbilityManager.ActiveAbilities.None;
    public int currentHp;

    //how far the dragon goes for the finger's travel
    public float sensitivity = 1f;
    //viewport borders the dragon stays inside
    public float yHardViewPortTop = 0.9f, yHardViewPortBottom = 0.1f, xHardViewPortLeft = 0.05f, xHardViewPortRight = 0.95f;
    //invulnerability after a hit, in seconds
    public float invulnerabilityTime = 1.5f;

    private static bool _canMove = true;

    private CharacterRotationController _rotationController;
    private LevelCamera _levelCamera;
    private bool _isFlying;
    private bool _isDead;
    private bool _isInvulnerable;
    private int _stoneHearts;
    private int _normalLayer;
    private IEnumerator _invulnerability;
    private bool _isTouchTracked;
    private Vector2 _lastTapPosition;

    public static void StopMove()
    {
        _canMove = false;
    }

    public static void ProceedMove()
    {
        _canMove = true;
    }

    void Awake()
    {
        Instance = this;
        _canMove = true;
        _normalLayer = gameObject.layer;
        _rotationController = GetComponentInChildren<CharacterRotationController>();
        currentHp = GetMaxHP();
    }

    void OnEnable()
    {
        GameMenuBehavior.StartFlyCallback += OnStartFly;
        CharacterStartState.OnStartStateFinished += OnStartStateFinished;
        GameMenuBehavior.OnHUDIsEnabled += OnHUDIsEnabled;
        AbilityManager.OnAbilityFiredCallback += OnAbilityFired;
        StoneBoosterDragonInfoUi.Clicked += OnStoneHeartAdded;
    }

    void OnDisable()
    {
        GameMenuBehavior.StartFlyCallback -= OnStartFly;
        CharacterStartState.OnStartStateFinished -= OnStartStateFinished;
        GameMenuBehavior.OnHUDIsEnabled -= OnHUDIsEnabled;
        AbilityManager.OnAbilityFiredCallback -= OnAbilityFired;
        StoneBoosterDragonInfoUi.Clicked -= OnStoneHeartAdded;
    }

    void Start()
    {
        _levelCamera = FindObjectOfType<LevelCamera>();
        SetAbilityObjects();
    }

    void LateUpdate()
    {
        if (!_isFlying || !_canMove || _isDead)
        {
            _isTouchTracked = false;
            return;
        }

        Camera cam = Camera.main;
        Vector2 prevScreenPosition = cam.WorldToScreenPoint(transform.position);

        //the dragon goes as far as the finger went since the last frame
        if (TouchSupport.ControllAreaPressed)
        {
            if (_isTouchTracked)
            {
                Vector3 delta = cam.ScreenToWorldPoint(TouchSupport.tapPostion) - cam.ScreenToWorldPoint(_lastTapPosition);
                transform.position += new Vector3(delta.x, delta.y, 0f) * sensitivity;
            }
            _lastTapPosition = TouchSupport.tapPostion;
            _isTouchTracked = true;
        }
        else
        {
            _isTouchTracked = false;
        }

        Vector3 viewportPosition = cam.WorldToViewportPoint(transform.position);
        viewportPosition.x = Mathf.Clamp(viewportPosition.x, xHardViewPortLeft, xHardViewPortRight);
        viewportPosition.y = Mathf.Clamp(viewportPosition.y, yHardViewPortBottom, yHardViewPortTop);
        Vector3 clampedPosition = cam.ViewportToWorldPoint(viewportPosition);
        transform.position = new Vector3(clampedPosition.x, clampedPosition.y, transform.position.z);

        animationController.CheckFlyDirectionAnimation(prevScreenPosition, cam.WorldToScreenPoint(transform.position));
        _rotationController.CheckFlyDirectionRotation();
        _levelCamera.CheckSpeedUp(viewportPosition);

        if (OnCharacterPosChanged != null)
            OnCharacterPosChanged(transform.position);
    }

    public int GetMaxHP()
    {
        return PlayerPrefs.GetInt(CageType.MASTER_HEART_1.ToString(), 1);
    }

    public void ChangeHp(int hp)
    {
        if (_isDead || hp == 0)
            return;

        if (hp > 0)
        {
            hp = Mathf.Min(hp, GetMaxHP() - currentHp);
            if (hp <= 0)
                return;
            currentHp += hp;
            if (OnHpChanged != null)
                OnHpChanged(hp);
            return;
        }

        if (_isInvulnerable)
            return;

        UserMissionManager.IsPlayerUndamaged = false;

        //a hit takes one heart, whatever its damage; a stone heart takes it instead of a heart
        hp = -1;
        if (_stoneHearts > 0 && BoosterManager.Instance.HeartShieldsCharges > 0)
            _stoneHearts--;
        else
            currentHp += hp;

        if (OnHpChanged != null)
            OnHpChanged(hp);

        if (currentHp <= 0)
        {
            Die();
            return;
        }

        animationController.TakingDamage(true);
        StartInvulnerability(invulnerabilityTime);
        if (OnCharacterHitted != null)
            OnCharacterHitted();
    }

    //Laser and Stone send it: one heart, like every other hazard
    void TakeDamage()
    {
        ChangeHp(-1);
    }

    private void Die()
    {
        _isDead = true;
        animationController.DeathAnimation();
        TimeManager.PauseTimeScale();
        if (OnCharacterDead != null)
            OnCharacterDead();
    }

    private void OnHUDIsEnabled(int hearts)
    {
        if (hearts <= 0)
            return;

        currentHp = hearts;
        if (OnHpChanged != null)
            OnHpChanged(hearts);

        animationController.RevivehAnimation();
        StartInvulnerability(invulnerabilityTime);
        StartCoroutine(WaitReviveAnimation());
        if (CharacterRevived != null)
            CharacterRevived();
    }

    private IEnumerator WaitReviveAnimation()
    {
        yield return new WaitForSecondsRealtime(reviveAnimationsDuration);
        _isDead = false;
        TimeManager.UnPauseTimeScale();
    }

    private void StartInvulnerability(float time)
    {
        if (_invulnerability != null)
            StopCoroutine(_invulnerability);
        _invulnerability = Invulnerability(time);
        StartCoroutine(_invulnerability);
    }

    private IEnumerator Invulnerability(float time)
    {
        _isInvulnerable = true;
        gameObject.layer = GameLayers.PLAYERINVINCIBLELayer;
        yield return new WaitForSeconds(time);
        gameObject.layer = _normalLayer;
        _isInvulnerable = false;
        animationController.TakingDamage(false);
        _invulnerability = null;
    }

    private void OnStoneHeartAdded(float time)
    {
        _stoneHearts++;
    }

    public void ChangeActiveAbility(AbilityManager.ActiveAbilities ability)
    {
        bool isSameAbility = ability == currentActiveAbility;
        animationController.SetAbilityInAnimator((int)ability, isSameAbility);

        if (isSameAbility)
        {
            if (OnAbilityReset != null)
                OnAbilityReset();
        }
        else
        {
            currentActiveAbility = ability;
            SetAbilityObjects();
            if (OnAbilityChanged != null)
                OnAbilityChanged(ability);
        }

        if (AbilityPickedUp != null)
            AbilityPickedUp(ability);
    }

    //switches on the object of the current ability and off the others
    private void SetAbilityObjects()
    {
        fireballShooter.SetActive(currentActiveAbility == AbilityManager.ActiveAbilities.FireBall);
        iceballShooter.SetActive(currentActiveAbility == AbilityManager.ActiveAbilities.Iceball);
        shield.SetActive(currentActiveAbility == AbilityManager.ActiveAbilities.Shield);
        flame.SetActive(currentActiveAbility == AbilityManager.ActiveAbilities.Electro);
    }

    public void SetPosition(Vector3 position)
    {
        transform.position = new Vector3(position.x, position.y, transform.position.z);
    }

    private void OnStartFly()
    {
        animationController.StartFly();
    }

    //the start animation is over: the dragon is up in the air and can be steered
    private void OnStartStateFinished()
    {
        _isFlying = true;
        _rotationController.StartRotation();
        if (CharacterFlyedUp != null)
            CharacterFlyedUp();
    }

    private void OnAbilityFired()
    {
        animationController.Fire();
    }
}
