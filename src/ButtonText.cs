using UnityEngine;
using UnityEngine.UI;

// Boton de ajustes que pasa a la siguiente opcion de texts en cada pulsacion
public class ButtonText : MonoBehaviour {
	public Text text;
	public string[] texts;
	// Las opciones son claves de SmartLocalization (p. ej. Loc.RenounceNo, Loc.RenounceYes)
	public bool localized;

	private int selected = 0;

	void Start () {
		ShowText ();
	}

	public void ChangeText () {
		selected = (selected + 1) % texts.Length;
		ShowText ();
	}

	void ShowText () {
		text.text = localized ? SmartLocalization.LanguageManager.Instance.GetTextValue (texts[selected]) : texts[selected];
	}

	public int getSelectedText () {
		return selected;
	}
}
