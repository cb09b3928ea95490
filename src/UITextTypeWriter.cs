/*
 * Reveals a UI Text one character at a time. Awake hides the text and keeps its content. Show,
 * called from Start, OnEnable or another script, clears the text and starts PlayText, which raises
 * typeComplete at the end. StopEffect ends early, shows the whole text and raises
 * typeCompleteForced.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class UITextTypeWriter : MonoBehaviour
{
	Text _txt;
	string _story;
	public float startDelay;
	public float delay = 0.045f;
	public bool onStart = true;
	public bool onEnable;
	private bool _showStarted;

	public UnityEvent typeComplete = new UnityEvent();
	public UnityEvent typeCompleteForced = new UnityEvent();

	void OnEnable()
	{
		if (!onEnable) return;
		Show();
	}

	void OnDisable()
	{
		_showStarted = false;
	}

	void Awake()
	{
		_txt = GetComponent<Text>();
		_txt.enabled = false;

		if (!string.IsNullOrEmpty(_txt.text))
		{
			_story = _txt.text;
		}
	}

	void Start () 
	{
	    // With onEnable set, OnEnable has already called Show, so Start does nothing.
	    if(onEnable) return;
		if (onStart)
		{
			Show();
		}
	}

	public void Show()
	{
		// Guards against a second coroutine while one is typing.
		if(_showStarted) return;
		_showStarted = true;
		if (!string.IsNullOrEmpty(_txt.text))
		{
			_story = _txt.text;
		}
		_txt.text = string.Empty;
		_txt.enabled = true;
		StartCoroutine(PlayText());
	}

	public void StopEffect()
	{
		StopAllCoroutines();
		_showStarted = false;
		_txt.text = _story;
		if (typeCompleteForced != null)
		{
			typeCompleteForced.Invoke();
			// Nulled after firing, so later StopEffect calls raise nothing.
			typeCompleteForced = null;
		}
	}

	IEnumerator PlayText()
	{
		yield return new WaitForSeconds(startDelay);

		// For "Hi": wait startDelay, show "H", wait delay, show "Hi", wait delay, then finish.
		foreach (char s in _story)
		{
			_txt.text += s;
			yield return new WaitForSeconds(delay);
		}
		_showStarted = false;
		if (typeComplete != null)
		{
			// Nulled so that a StopEffect after normal completion raises no forced event.
			typeCompleteForced = null;
			typeComplete.Invoke();
		}
	}
}
