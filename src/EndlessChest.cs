/*
 * Counts a timer down from its inspector value and shows it on a slider, stopping once it reaches
 * zero or below.
 */
using UnityEngine;
using UnityEngine.UI;

public class EndlessChest : MonoBehaviour {
    public Slider slider;
    private float initialTimer;
    public float timer = 7;
    public bool enableToCount = true;

    void Start () {
        enableToCount = true;
        initialTimer = timer;
        slider.maxValue = timer;
        slider.value = timer;
    }
	
	void Update ()
    {
		if(enableToCount == true)
        {
            // Slider and timer fall by the same frame time, so the slider shows the seconds left;
            // at 60 fps each frame removes about 0.017.
            slider.value -= Time.deltaTime;
            timer -= Time.deltaTime;

            if(timer <= 0)
            {
                enableToCount = false;
            }
        }
    }
}
