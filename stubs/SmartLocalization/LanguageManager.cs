// A small replacement for the SmartLocalization plug-in, written for this project: one language
// at a time, read from a .resx file, answering the text and texture keys the scripts ask for.
// Language files are Resources "Localization/Language.<code>" (src/Resources/Localization). A
// <data> entry whose <comment> is "UnityEngine.Texture2D" is a texture: its value is the image's
// Resources path. Any other entry is a text.
using System.Collections.Generic;
using System.Xml;
using System.Xml.Linq;
using UnityEngine;

namespace SmartLocalization {

	public delegate void ChangeLanguageEventHandler(LanguageManager thisLanguageManager);

	public class SmartCultureInfo {
		public readonly string languageCode;

		public SmartCultureInfo(string languageCode) {
			this.languageCode = languageCode;
		}
	}

	public class LanguageManager {
		static LanguageManager instance;
		Dictionary<string, string> texts = new Dictionary<string, string>();
		Dictionary<string, string> textures = new Dictionary<string, string>();

		public SmartCultureInfo CurrentlyLoadedCulture { get; private set; }
		public event ChangeLanguageEventHandler OnChangeLanguage;

		public static LanguageManager Instance {
			get {
				if (instance == null) instance = new LanguageManager();
				return instance;
			}
		}

		public static bool HasInstance { get { return instance != null; } }

		// A missing file leaves the loaded language as it is.
		public void ChangeLanguage(string languageCode) {
			TextAsset file = Resources.Load<TextAsset>("Localization/Language." + languageCode);
			if (file == null) {
				Debug.Log("LanguageManager: no language file for " + languageCode);
				return;
			}
			ChangeLanguageWithData(file.text, languageCode);
		}

		// Data that isn't XML leaves the loaded language as it is.
		public void ChangeLanguageWithData(string resxText, string languageCode) {
			XDocument document;
			try {
				document = XDocument.Parse(resxText.TrimStart('\uFEFF'));
			} catch (XmlException e) {
				Debug.Log("LanguageManager: " + e.Message);
				return;
			}
			texts = new Dictionary<string, string>();
			textures = new Dictionary<string, string>();
			foreach (XElement data in document.Root.Elements("data")) {
				XElement comment = data.Element("comment");
				bool texture = comment != null && comment.Value.Trim() == "UnityEngine.Texture2D";
				XElement value = data.Element("value");
				(texture ? textures : texts)[(string)data.Attribute("name")] = value == null ? "" : value.Value;
			}
			CurrentlyLoadedCulture = new SmartCultureInfo(languageCode);
			if (OnChangeLanguage != null) OnChangeLanguage(this);
		}

		// Only keys the loaded language holds answer; others give null.
		public string GetTextValue(string key) {
			string value;
			return key != null && texts.TryGetValue(key, out value) ? value : null;
		}

		public Texture2D GetTexture(string key) {
			string path;
			return key != null && textures.TryGetValue(key, out path) ? Resources.Load<Texture2D>(path.Trim()) : null;
		}
	}
}
