using UnityEngine;

public class BoxesDestroyer : MonoBehaviour {

	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
		
	}

    void OnEnable()
    {

    }

    void OnDisable()
    {

    }
}
