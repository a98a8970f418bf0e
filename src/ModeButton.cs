/*
 * Shows in textUI the localized value looked up with selfTextUI's current text as key, when both
 * are assigned.
 */
using UnityEngine;
using UnityEngine.UI;

public class ModeButton : MonoBehaviour {
	public Text textUI;
	public Text selfTextUI;
	private SmartLocalization.LanguageManager languageManager;

	public void SetText() {
		languageManager = SmartLocalization.LanguageManager.Instance;
		if (textUI && selfTextUI){
			textUI.text = languageManager.GetTextValue(selfTextUI.text);
		}
	}

}
