/*
 * Cycles a settings label through three SmartLocalization keys. Start shows index 0, each
 * ChangeLevel advances it modulo three (2 wraps to 0) and shows that key's text, and
 * getSelectedLvl returns the index.
 */
using UnityEngine;
using UnityEngine.UI;

// Boton de ajustes con tres niveles: bajo, medio y alto
public class ButtonLevel : MonoBehaviour {
	public Text text;

	private string[] levels = {"Loc.NivelBajo", "Loc.NivelMedio", "Loc.NivelAlto"};
	private int selectedLvl = 0;

	void Start () {
		ShowLevel ();
	}

	public void ChangeLevel () {
		selectedLvl = (selectedLvl + 1) % levels.Length;
		ShowLevel ();
	}

	void ShowLevel () {
		text.text = SmartLocalization.LanguageManager.Instance.GetTextValue (levels[selectedLvl]);
	}

	public int getSelectedLvl () {
		return selectedLvl;
	}
}
