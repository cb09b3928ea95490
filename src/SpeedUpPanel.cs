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
        _levelCamera.speedUpStartCoef = (float) Convert.ToDouble(startSpeedUpCoef.text) / 100f;
        _levelCamera.speedUpEndCoef = (float) Convert.ToDouble(endSpeedUpCoef.text) / 100f;
        _levelCamera.speedUpBorder = (float) Convert.ToDouble(startBorder.text);
    }
	
}
