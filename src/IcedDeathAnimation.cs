/*
 * Plays a frozen death. The object detaches from its parent, shows the iced view, and drops by
 * dporDownDistance over time seconds while its sprites fade. It then calls the callback or, if
 * there is none, destroys itself.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class IcedDeathAnimation : MonoBehaviour
{
    public GameObject icedViewObject;
    
	public float dporDownDistance = 30;
	public float time = .3f;
	
	public void StartIcedAnimations(System.Action callback = null)
	{
	    transform.SetParent(null);
	    icedViewObject.SetActive(true);
	    var sprites = GetComponentsInChildren<SpriteRenderer>();
	    if (sprites != null) StartCoroutine(ColorFading(sprites));
	    transform.DOMoveY(transform.position.y - dporDownDistance, time).OnComplete(() =>
	    {
	        if (callback == null)
	            Destroy(gameObject);
            else callback();
	    });
	}

    IEnumerator ColorFading(SpriteRenderer[] sprites)
	{
	    var startTime = Time.time;
	    var alfa = 1f;
        while (alfa > 0)
	    {
	        yield return null;
	        // Alpha falls linearly over time: with time 0.3 it is 0.5 after 0.15 s, and the loop
	        // ends once it reaches or passes zero.
	        alfa = 1f - (Time.time - startTime) / time;
	        for (var i = 0; i < sprites.Length; i++)
	        {
	            var color = sprites[i].color;
	            color = new Color(color.r, color.g, color.b, alfa);
	            sprites[i].color = color;
	        }
	    }
	}
}
