/*
 * Fills several UI labels with localized strings and raises OnChangeLanguage. Update polls
 * LocalizationText each frame and refreshes the labels whenever the language differs from the last
 * one seen.
 */
using UnityEngine;
using UnityEngine.UI;

public class LocalizationUpdateComponentText : MonoBehaviour {
	public GameObject retryText;
	public GameObject languageText;
	public GameObject rewardBoxText;
	public Text getReadyText;

	// update language
	public static event System.Action OnChangeLanguage=delegate {};

	/// <summary>
	/// Starts empty, so the first Update refreshes the labels again if a language is set.
	/// </summary>
	string _language=string.Empty;

	void Start()
	{
		SetAllObjects ();
		SetAllText ();
	}

	void Update()
	{
		if (LocalizationText.GetLanguage () != _language) {
			_language = LocalizationText.GetLanguage ();
			SetAllText ();
		}
	}


	void SetAllObjects()
	{
	}

	void SetAllText()
	{
		// The event is raised before the labels are set, on every refresh, Start included.
		if (OnChangeLanguage != null)
			OnChangeLanguage ();


		if (retryText != null)
			retryText.GetComponent<Text> ().text = LocalizationText.GetText ("lbretry");

		if (rewardBoxText != null)
			rewardBoxText.GetComponent<Text> ().text = LocalizationText.GetText ("lbrewardbox");

		if (languageText != null)
			languageText.GetComponent<Text> ().text = LocalizationText.GetText ("lblanguage");

		if (getReadyText) {
			getReadyText.text = LocalizationText.GetText ("lbgetready");
		}
	}
}
