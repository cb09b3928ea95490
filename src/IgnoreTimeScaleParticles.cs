using UnityEngine;

public class IgnoreTimeScaleParticles : MonoBehaviour
{
	private ParticleSystem _particleSystem;
	
	// Use this for initialization
	void Start ()
	{
		_particleSystem = GetComponent<ParticleSystem>();
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
}
