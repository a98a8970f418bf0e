using UnityEngine;
using SmartLocalization;
using UnityEngine.UI;

namespace SmartLocalization.Editor {
/// <summary>
/// Guarantees the Text that Start fetches exists.
/// </summary>
[RequireComponent(typeof(Text))]
public class LocalizedText: MonoBehaviour {
	private Text textObject;
	public string localizedKey = "INSERT_KEY_HERE";
	
	
	// Assigns and updates the text component's text to the localized value of the key
	void Start () {
		textObject = GetComponent<Text>();
		LanguageManager languageManager = LanguageManager.Instance;
		
		// Subscribe the method OnChangeLanguage to the language change event
		languageManager.OnChangeLanguage += OnChangeLanguage;
		
		// Call the method once to initialize
		OnChangeLanguage(languageManager);
	}
	
	// Unsubscribe the OnChangeLanguage method when this object gets destroyed
	void OnDestroy() {
		// Unsubscribes only while a manager instance still exists.
		if (LanguageManager.HasInstance) {
			LanguageManager.Instance.OnChangeLanguage -= OnChangeLanguage;
		}
	}
	
	// Updates the text
	void OnChangeLanguage(LanguageManager languageManager) {
		// The key is looked up again on every change, so the text follows the current language.
		textObject.text = LanguageManager.Instance.GetTextValue(localizedKey);
	}
}
}
