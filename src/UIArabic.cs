using UnityEngine;
using UnityEngine.UI;
public class UIArabic : MonoBehaviour {

	public delegate void ChangeLangauge(Langauge lang); // delegate type definition
	public static event ChangeLangauge OnLanguageChange; // event defined on the delegate type

	public static void Raise_ChangeLangage(Langauge lang)
	{
		// The event is null when nothing has subscribed.
		if (OnLanguageChange != null)
		{
			OnLanguageChange(lang); // event calling the function with the parameter
		}
	}

	public static Langauge currentLangauge;
	RectTransform rect;
	Text textUI;
	
	public string arabicText;
	public string englishText;
	public bool alignArabicToRight = true;
	// Set this true to consider the width of the text UI object while fixing the text 
	public bool fixWidth = true;
	// Use this for initialization
	void Start () {
		rect = gameObject.GetComponent<RectTransform> ();
		textUI = gameObject.GetComponent<Text> ();
		// A missing key gives 0, and each label's Start rewrites the shared static value.
		currentLangauge = (Langauge)PlayerPrefs.GetInt ("Language", 0);
		OnLanguageChange += LangaugeChange;
		UpdateText ();
	}
	
	void OnDestroy () {
		// Unsubscribe so the static event never calls back into a destroyed label.
		OnLanguageChange -= LangaugeChange;
	}

	void LangaugeChange (Langauge lang)
	{
		currentLangauge = lang;
		UpdateText ();
	}

	void UpdateText ()
	{
		switch (currentLangauge) {
		case Langauge.Arabic:
			if(alignArabicToRight)
				textUI.alignment = TextAnchor.MiddleRight;
			if(fixWidth)
			{
				// The wrap limit is width/1.6, so a 320-wide rect gives 200.
				textUI.text = ArabicFix.Fix (arabicText, rect.rect.width/1.6f);
			}else
			{
				textUI.text = ArabicFix.Fix (arabicText);
			}
			break;
		case Langauge.English:
			textUI.text = englishText;
			break;
		default:
			break;
		}
	}
	
	public void SetArabicText(string ar_text)
	{
		// Fetched here too, in case this runs before Start.
		rect = gameObject.GetComponent<RectTransform> ();
		textUI = gameObject.GetComponent<Text> ();
		
		if(alignArabicToRight && textUI)
			textUI.alignment = TextAnchor.MiddleRight;
		
		if(textUI)
		{
			textUI.text = ArabicFix.Fix (ar_text, rect.rect.width/1.6f);
		}
	}

}
