/*
 * Shows a dialogue box with a speaker name and speech text, in English typed letter by letter or
 * in Arabic set through a UIArabic component, chosen by the saved "Language" preference. The
 * static ShowTextFirstTime call stores the speech and callback on the single instance, scales the
 * box in and starts the text. The next button stops the typing, scales the box out and then runs
 * the callback. Awake must run before ShowTextFirstTime, since Awake is what sets the instance.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;

[System.Serializable]
public class MyTextFormater
{
	[SerializeField]
	public string text_Arabic;
	[SerializeField]
	public string text_English;
	[SerializeField]
	public string name;
	[SerializeField]
	public string name_Arabic;

	public MyTextFormater(string text_Arb , string text_Eng,string _name , string _name_arabic )
	{
		text_Arabic = text_Arb;
		text_English = text_Eng;
		name = _name;
		name_Arabic = _name_arabic;
	}
}

public class TextManager : MonoBehaviour 
{

	[Header("Text")]
	public MyTextFormater speech ;
	public bool isUsingArabicFix;

	[Header("Ref")]
	public Text name ;
	public Text text ;
	public Text nextButton ;

	public GameObject container ;
	private CallBackFunction functionTocall;
	private static TextManager instance = null;

	[Header("Settings")]
	public bool showOnStart = true;
	public bool isProgressive = true ;
	private int currentLangauge;
	private bool isButtonClicked;
	

	public static TextManager Instance
	{

		get
		{
			return instance;
		}
		set
		{
			instance = value;
		}

	}

	private void Awake()
	{
		// Each Awake overwrites the static instance, so the last TextManager to wake receives all
		// ShowTextFirstTime calls.
		instance = this;
	}

	// Use this for initialization
	void Start () 
	{
		container.SetActive(false);
		// Language 1 selects English; any other stored value, including the default 0, selects
		// Arabic.
		currentLangauge = PlayerPrefs.GetInt("Language",0);
	}

	public void OnNextButtonClicked()
	{
		// The flag ignores further clicks for 0.5 seconds, so rapid clicks don't start the out
		// tween and callback twice.
		if(!isButtonClicked)
		{
			// Ends a typing coroutine still in progress so it stops writing while the box shrinks.
			StopAllCoroutines();

			OutAnimation();
			isButtonClicked = true;
			Invoke("ChangeButtonState",0.5f);
		}
		
	}

	void ChangeButtonState()
	{
		isButtonClicked = false;
	}

	public static void ShowTextFirstTime(MyTextFormater speechToshow,CallBackFunction _FunctionToCall)
	{
		instance.speech = speechToshow;
		instance.functionTocall = _FunctionToCall;
		instance.container.SetActive(true);
		instance.InAnimation();
		instance.ShowText();
	}

	void ShowText()
	{

		InputManager.Raise_EagleEyeBtnReleased();

		if (currentLangauge == 1)
		{
			name.text = instance.speech.name ;
			text.alignment = TextAnchor.UpperLeft ;
			StartCoroutine(TypeText(text,speech.text_English));
		}
		else
		{
			StartCoroutine(ShowArabicText(text,name,speech.text_Arabic));
		}
	}

	void InAnimation()
	{
		container.transform.localScale = Vector3.zero ;
		LeanTween.scale(container,Vector3.one,0.7f).setEase(LeanTweenType.easeInOutCubic);
	}

	void OutAnimation()
	{
		// The callback runs only after the 0.7 second shrink finishes and the container is
		// deactivated.
		LeanTween.scale(container,Vector3.zero,0.7f).setEase(LeanTweenType.easeInOutCubic).setOnComplete(() => 
		{
			container.SetActive(false);
			if (functionTocall != null)
			{
				functionTocall()	;
			}

		});
	}

	IEnumerator TypeText(Text txObj, string text)
	{
		txObj.text = string.Empty;
		foreach (char letter in text.ToCharArray())
		{
			txObj.text += letter;
			// At 0.03 seconds per character, a 100-character line takes about 3 seconds to appear
			// in full.
			yield return new WaitForSeconds(0.03f);
		}
	}

	IEnumerator ShowArabicText(Text txObj, Text nameObj , string text)
	{
		yield return new WaitForSeconds(0.1f);

		txObj.GetComponent<UIArabic>().SetArabicText(speech.text_Arabic);
		nameObj.GetComponent<UIArabic>().SetArabicText(speech.name_Arabic);
	}
}
