/*
 * Runs the map entry button for the chest-and-portals screen. It gates the button and the tutorial
 * objects on a PlayerPrefs tutorial flag, and it removes the whole entry once "AllKeysCollected"
 * is set.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChestPortalMenuInMap : MonoBehaviour {

    public MainMenuBehavior mainMenu;

    public GameObject[] tuttorialObjects;

    public Button button;

    public void StartChestPortalMenuFromMap()
    {
        Amplitude.Instance.logEvent("chooseportals");
        mainMenu.LoadLevelByName("ChestPortalMenu");

        // Opening the screen marks the tutorial complete, so later Starts destroy the tutorial
        // objects and keep the button usable.
        PlayerPrefs.SetInt("TutorLevelSelectorComplete", 1);

    }

    private void Start()
    {
        if(PlayerPrefs.GetInt("TutorLevelSelectorComplete",0) == 1)
        {
            for(int i = 0; i < tuttorialObjects.Length; i++)
            {
                DestroyImmediate(tuttorialObjects[i]);
            }
        }
        else
        {
            // The button stays disabled until the coins-fly event re-enables it.
            button.interactable = false;
        }

        if(PlayerPrefs.GetInt("AllKeysCollected",0) == 1)
        {
            DestroyImmediate(gameObject);
        }
    }

    private void OnEnable()
    {

        if (PlayerPrefs.GetInt("TutorLevelSelectorComplete", 0) == 0)
        {
            // Removing before adding keeps a single subscription across repeated enables.
            CoinsFlyUI.OnResourcesFinishedFly -= OnResourcesFinishedFly;
            CoinsFlyUI.OnResourcesFinishedFly += OnResourcesFinishedFly;
        }
    }

    private void OnDisable()
    {
        CoinsFlyUI.OnResourcesFinishedFly -= OnResourcesFinishedFly;
    }

    private void OnResourcesFinishedFly(int cagesCount)
    {
        for (int i = 0; i < tuttorialObjects.Length; i++)
        {
            // Unity objects destroyed earlier compare as false here, so they are skipped.
            if (tuttorialObjects[i])
            {
                tuttorialObjects[i].SetActive(true);
            }
        }

        button.interactable = true;
    }
}
