/*
 * Panel for editing LevelCamera speed-up settings. On enable it finds the LevelCamera and shows
 * both coefficients as percentages and the border as is. On disable it writes back each field that
 * parses as a float.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class SpeedUpPanel : MonoBehaviour
{

    public InputField startSpeedUpCoef;
    public InputField endSpeedUpCoef;
    public InputField startBorder;
    private LevelCamera _levelCamera;


	void OnEnable ()
	{
	    _levelCamera = FindObjectOfType<LevelCamera>();

	    startSpeedUpCoef.text = (_levelCamera.speedUpStartCoef * 100f).ToString();
        endSpeedUpCoef.text = (_levelCamera.speedUpEndCoef * 100f).ToString();
        startBorder.text = _levelCamera.speedUpBorder.ToString();
    }

    void OnDisable()
    {
        float value;
        // Dividing by 100 undoes the percentage display, so a typed 150 becomes 1.5. Text that
        // fails to parse leaves that setting unchanged.
        if (float.TryParse(startSpeedUpCoef.text, out value)) _levelCamera.speedUpStartCoef = value / 100f;
        if (float.TryParse(endSpeedUpCoef.text, out value)) _levelCamera.speedUpEndCoef = value / 100f;
        if (float.TryParse(startBorder.text, out value)) _levelCamera.speedUpBorder = value;
    }
	
}
