/*
 * Sets the loading screen's background sprite and caption for scenes named Level_1 through
 * Level_10. Each name uses index n-1 into sprites and into texts or textsAr, depending on the
 * current UIArabic language. Only the text field for the active language is written on the txAr
 * object. Any other name leaves the screen unchanged.
 */
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;

public class LoadingGuySettings : MonoBehaviour 
{
    public Image bkg;
    public UnityEngine.UI.Text tx;
	public UIArabic txAr;
    public Sprite[] sprites;
    public string[] texts;
	public string[] textsAr;
    static Dictionary<string, int> tb;
	


    /// <summary>
    /// Example: "Level_4" sets sprites[3] and, in English, englishText = texts[3]. Each array needs
    /// ten entries for Level_10 to work.
    /// </summary>
    public void ChangeSet(string levelName)
    {
        switch (levelName)
        {
            case "Level_1":
                bkg.sprite = sprites[0];
			// Any language other than English takes the Arabic branch.
			if (UIArabic.currentLangauge == Langauge.English)
			{
				// The text is written through a UIArabic fetched from txAr's own GameObject.
				txAr.GetComponent<UIArabic>().englishText = texts[0];
				}else{
			txAr.GetComponent<UIArabic>().arabicText = textsAr[0];
			}
                break;
            case "Level_2":
                bkg.sprite = sprites[1];
			if (UIArabic.currentLangauge == Langauge.English)
			{
				txAr.GetComponent<UIArabic>().englishText = texts[1];
				}else{
			txAr.GetComponent<UIArabic>().arabicText = textsAr[1];
			}
                break;
            case "Level_3":
                bkg.sprite = sprites[2];
			if (UIArabic.currentLangauge == Langauge.English)
			{
				txAr.GetComponent<UIArabic>().englishText = texts[2];
				}else{
			txAr.GetComponent<UIArabic>().arabicText = textsAr[2];
			}
                break;
            case "Level_4":
                bkg.sprite = sprites[3];
			if (UIArabic.currentLangauge == Langauge.English)
			{
				txAr.GetComponent<UIArabic>().englishText = texts[3];
				}else{
			txAr.GetComponent<UIArabic>().arabicText = textsAr[3];
			}
                break;
            case "Level_5":
                bkg.sprite = sprites[4];
			if (UIArabic.currentLangauge == Langauge.English)
			{
				txAr.GetComponent<UIArabic>().englishText = texts[4];
				}else{
			txAr.GetComponent<UIArabic>().arabicText = textsAr[4];
			}
                break;
            case "Level_6":
                bkg.sprite = sprites[5];
			if (UIArabic.currentLangauge == Langauge.English)
			{
				txAr.GetComponent<UIArabic>().englishText = texts[5];
				}else{
			txAr.GetComponent<UIArabic>().arabicText = textsAr[5];
			}
                break;
            case "Level_7":
                bkg.sprite = sprites[6];
			if (UIArabic.currentLangauge == Langauge.English)
			{
				txAr.GetComponent<UIArabic>().englishText = texts[6];
				}else{
			txAr.GetComponent<UIArabic>().arabicText = textsAr[6];
			}
                break;
            case "Level_8":
                bkg.sprite = sprites[7];
			if (UIArabic.currentLangauge == Langauge.English)
			{
				txAr.GetComponent<UIArabic>().englishText = texts[7];
				}else{
			txAr.GetComponent<UIArabic>().arabicText = textsAr[7];
			}
                break;
            case "Level_9":
                bkg.sprite = sprites[8];
			if (UIArabic.currentLangauge == Langauge.English)
			{
				txAr.GetComponent<UIArabic>().englishText = texts[8];
				}else{
			txAr.GetComponent<UIArabic>().arabicText = textsAr[8];
			}
                break;
            case "Level_10":
                bkg.sprite = sprites[9];
			if (UIArabic.currentLangauge == Langauge.English)
			{
				txAr.GetComponent<UIArabic>().englishText = texts[9];
				}else{
			txAr.GetComponent<UIArabic>().arabicText = textsAr[9];
			}
                break;

            // Names outside the ten cases, including other scene names, change nothing.
            default: break;
        }
    }

}
