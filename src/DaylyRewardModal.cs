/*
 * Daily reward pop-up. On enable it fills in both reward amounts and hides its body. It shows
 * itself after appearDelay unless the manager told it to wait. The regular button pays
 * regularReward at once; the big button plays an ad and pays bigReward only when the ad succeeds.
 * On an ad error it places an InAppManager error panel inside the modal. A reward is paid by
 * spawning a DaylyRewardGiveSender with the amount, and the modal then closes through the
 * animator.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Audio;

public class DaylyRewardModal : MonoBehaviour
    {
    //controlled by manager
    [HideInInspector]
    public bool waitFroCallFromOutsideToShowmodal;

    public DaylyRewardGiveSender senderPrefab;
    public GameObject rootBody;
    public GameObject coloredBack;

    public Animator animator;

    public float appearDelay = 1.5f;

    public int regularReward = 5;
    public int bigReward = 10;

    public Text regularRewardText;
    public Text bigRewardText;

    public Button[] allButtons;

    public InAppManager inAppManagerPrefab;

    GameObject _errorObject;

    public AudioMixerGroup mixerGroup;
    public AudioClip modalInSound;
    public AudioClip modalOutSound;
    public AudioClip clickSound;
    public AudioClip clickExitSound;
    public AudioClip rewardSound;

    void OnEnable()
    {
        InitRewardsTextFields();
        
        rootBody.SetActive(false);
        coloredBack.SetActive(false);       

        if (!waitFroCallFromOutsideToShowmodal)
        {
            // Called by name after appearDelay seconds, so it breaks if the method is renamed.
            Invoke("PlayAppearAnimation", appearDelay);
        }
    }

    public void PlayAppearAnimation()
    {
        PlaySound(modalInSound);

        rootBody.SetActive(true);
        coloredBack.SetActive(true);
    }

    void InitRewardsTextFields()
    {
        regularRewardText.text = regularReward.ToString();
        bigRewardText.text = bigReward.ToString();
    }

    public void ButtonRegularRewardClick()
    {
        DisableButtons();
        PlaySound(rewardSound);
        CloseAndGiveReward(false);

        Amplitude.Instance.logEvent("GetDaily");
    }

    public void ButtonBigRewardClick()
    {
        // Buttons stay active here so the player can still take the regular reward or close if the
        // ad fails.
        PlaySound(clickSound);
        ShowAds();
    }

    void ShowAds()
    {
        Singleton<AdsController>.Instance.ShowAds(OnAdsShown, OnAdsError);

        Amplitude.Instance.logEvent("Ad4");
    }

    void OnAdsShown()
    {
        DisableButtons();
        CloseAndGiveReward(true);

        Amplitude.Instance.logEvent("Addaily");
    }

    void OnAdsError()
    {
        _errorObject = Instantiate(inAppManagerPrefab.gameObject);

        // After reparenting, the scale and anchored position are reset so the panel sits centred
        // at full size inside the modal.
        _errorObject.transform.SetParent(transform);
        _errorObject.transform.localScale = Vector3.one;
        _errorObject.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;

        _errorObject.GetComponent<InAppManager>().ShowAdsErrorPanel(OnEdsErrorComplete);
    }

    void OnEdsErrorComplete()
    {
        if (_errorObject)
        {
            Destroy(_errorObject);
        }
    }

    public void CloseAndGiveReward(bool isBigReward)
    {       
        GiveRaward(isBigReward ? bigReward : regularReward);

        // The sender is spawned first and waits one second on its own, and the close animation
        // starts half a second from now.
        Invoke("CloseModal", 0.5f);      
    }

    void GiveRaward(int reward)
    {
        GameObject go = Instantiate(senderPrefab.gameObject);

        // The amount is set right after Instantiate. The sender reads it one second later, so the
        // value it pays is this one.
        go.GetComponent<DaylyRewardGiveSender>().number = reward;
    }

    void CloseModal()
    {
        PlaySound(modalOutSound);
        // Closing only fires the "close" trigger. Whatever the animator does next decides the
        // rest.
        animator.SetTrigger("close");
    }

    public void CloseButtonClick()
    {
        DisableButtons();
        PlaySound(clickExitSound);
        CloseModal();
    }

    void PlaySound(AudioClip sound)
    {
        TTPlayClipAtPoint.playClipAtPoint(sound, transform.position, mixerGroup, true, true);
    }

    void DisableButtons()
    {
        // Disabling every button at once stops repeated taps from paying the reward more than
        // once.
        if (allButtons != null && allButtons.Length > 0)
        {
            for (int i = 0; i < allButtons.Length; i++)
            {
                allButtons[i].interactable = false;
            }
        }
    }
}
