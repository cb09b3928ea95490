/*
 * Spawns one mission reminder modal per enable, the first time the character flies up. After an
 * optional delay it instantiates the first prefab whose type matches reminderModalType and whose
 * mission is not yet done for this level. The created modal is kept so that the public methods can
 * forward instant success, close and completion checks to it; each of them does nothing if no
 * modal was created.
 */
using System.Collections;
using UnityEngine;

public class MissionReminderController : MonoBehaviour
{
    public enum ModalType
    {
        killAll = 0,
        saveAll = 1,
        stayUntached = 2
    }

    #region PublicVars

    public MissionReminderModal[] reminderPrefabs;
    public Transform parentForNewModal;
    public ModalType reminderModalType;
    public float showModalDelay;

    #endregion

    #region PrivateVars

    private MissionReminderModal _createdModal;

    #endregion

    #region PrivateMethods

    private void OnEnable()
    {
        // Remove-then-add keeps a single subscription on repeated enables.
        Character.CharacterFlyedUp -= OnCharacterFlyedUp;
        Character.CharacterFlyedUp += OnCharacterFlyedUp;
    }

    private void OnDisable()
    {
        Character.CharacterFlyedUp -= OnCharacterFlyedUp;
    }

    private void OnCharacterFlyedUp()
    {
        // Unhooking here means later fly-ups in the same enable do not spawn more modals.
        Character.CharacterFlyedUp -= OnCharacterFlyedUp;

        // A delay of exactly zero shows the modal in the same call, without a coroutine.
        if (showModalDelay == 0)
        {
            ShowNewModal();
        }
        else
        {
            StartCoroutine(WaitAndShowModal());
        }
    }

    private IEnumerator WaitAndShowModal()
    {
        yield return new WaitForSeconds(showModalDelay);

        ShowNewModal();
    }

    private void ShowNewModal()
    {
        // Only the first match is used; if none matches, _createdModal keeps its previous value.
        for (int i = 0; i < reminderPrefabs.Length; i++)
        {
            if ((reminderPrefabs[i].GetModalType() == reminderModalType) &&
                !reminderPrefabs[i].GetIsMissionForModalDoneForThisLevel)
            {
                _createdModal = InstantiateNewModal(reminderPrefabs[i]);
                break;
            }
        }
    }

    private MissionReminderModal InstantiateNewModal(MissionReminderModal modalPrefab)
    {
        GameObject newModalObj = Instantiate(modalPrefab.gameObject);
        if (parentForNewModal)
        {
            newModalObj.transform.SetParent(parentForNewModal);
        }

        // The rect's world position is copied into its anchored position, and moving it to first
        // sibling draws it before, and so beneath, the parent's other children.
        newModalObj.transform.rectTransform().anchoredPosition = newModalObj.transform.rectTransform().position;
        newModalObj.transform.SetAsFirstSibling();

        return newModalObj.GetComponent<MissionReminderModal>();
    }

    #endregion


    #region PublicMethods

    public void MakeModalsSuccessAndClose()
    {
        if (!_createdModal)
        {
            return;
        }

        _createdModal.InstantlySuccessModal();
    }

    public void MakeModalsClose()
    {
        if (!_createdModal)
        {
            return;
        }

        _createdModal.InstantlyCloseModal();
    }

    public void CheckIfMissionCompleted()
    {
        if (!_createdModal)
        {
            return;
        }

        _createdModal.CheckIfMissionCompleted();
    }

    #endregion
}
