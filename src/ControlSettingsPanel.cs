/*
 * Shows the character's sensitivity in an input field and writes an edited value back. Four fields
 * get end-edit listeners, but FieldChanged only acts on sensitivity.
 */
using UnityEngine;
using UnityEngine.UI;

public class ControlSettingsPanel : MonoBehaviour {
	public InputField vSpeed, hSpeedPos, hSpeedNeg, sensitivity;

	private Character _character;

	void Start ()
	{
		// Takes the first Character found, so one must exist by Start.
		_character = FindObjectOfType<Character> ();
		sensitivity.text = _character.sensitivity.ToString ();
		vSpeed.onEndEdit.AddListener((string s) => FieldChanged(vSpeed));
		hSpeedPos.onEndEdit.AddListener((string s) => FieldChanged(hSpeedPos));
		hSpeedNeg.onEndEdit.AddListener((string s) => FieldChanged(hSpeedNeg));
		sensitivity.onEndEdit.AddListener((string s) => FieldChanged(sensitivity));
	}

	void FieldChanged(InputField field) {
		float value;
		// Text that does not parse as a float leaves the sensitivity unchanged, while the field
		// keeps the text.
		if (field == sensitivity && float.TryParse (sensitivity.text, out value))
			_character.sensitivity = value;
	}
}
