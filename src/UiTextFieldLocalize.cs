/*
 * Shows the localized text of Key in the Text on the same object, when enabled and whenever the key
 * changes.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class UiTextFieldLocalize : MonoBehaviour
{
    [SerializeField]
    private string key;

    public string Key
    {
        get { return key; }
        set
        {
            key = value;
            UpdateText();
        }
    }

    private void OnEnable()
    {
        UpdateText();
    }

    public void ChangeKey(string newKey)
    {
        Key = newKey;
    }

    public void UpdateText()
    {
        if (!string.IsNullOrEmpty(key))
        {
            GetComponent<Text>().text = TextLocalization.Get(key);
        }
    }
}
