/*
 * Switches the mountain-corner cage modal: ShowDragCageModal opens it, ShowPayForCrackCageModal
 * swaps its drag text for the pay text, and CloseModal hides it without switching the texts back.
 */
using UnityEngine;

public class MountainCornerModals : MonoBehaviour
{
    public GameObject dragCageModal;
    public GameObject dragCageText;
    public GameObject payForCrackCageText;


    public void ShowDragCageModal()
    {
        dragCageModal.SetActive(true);
    }
     
    public void ShowPayForCrackCageModal()
    {
        dragCageText.SetActive(false);
        payForCrackCageText.SetActive(true);
    }

    public void CloseModal()
    {
        dragCageModal.SetActive(false);
    }

    void OnEnable()
    {
    }

    void OnDisable()
    {

    }

    
}
