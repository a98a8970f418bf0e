// A small replacement for the SmartLocalization plug-in, written for this project. It offers only
// the members the game's scripts use: a lazily created singleton that loads one language at a time
// from a .resx file and answers text and texture keys from it.
//
// Language files live in the Resources folder as "Localization/Language.<languageCode>" (for
// example src/Resources/Localization/Language.en.resx) and are read as TextAssets.
//
// .resx format understood here: every <data name="KEY"> element under the root is one entry, its
// <value> child the entry's value (empty when absent); all other elements (resheader, schema,
// XML comments) are ignored.
//   - Texture entry: a <comment> child reading "UnityEngine.Texture2D". Its value is the
//     Resources path of the image, which GetTexture loads with Resources.Load<Texture2D>(value).
//       <data name="Loc.Amistoso" xml:space="preserve">
//         <value>Localization/Textures/en/Amistoso</value>
//         <comment>UnityEngine.Texture2D</comment>
//       </data>
//     The marker is a comment rather than a type attribute because the .NET SDK compiles every
//     .resx under the project folder, and a non-string type would make that build fail. For data
//     given to ChangeLanguageWithData, type="UnityEngine.Texture2D" (also assembly-qualified,
//     "UnityEngine.Texture2D, UnityEngine") marks a texture entry too.
//   - Text entry: any other entry. Its value is the text that GetTextValue returns.
// A text key does not answer GetTexture and a texture key does not answer GetTextValue. When a
// key appears more than once, the last occurrence wins.

using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Linq;
using UnityEngine;

namespace SmartLocalization {

/// <summary>
/// Signature of the handlers of LanguageManager.OnChangeLanguage.
/// </summary>
public delegate void ChangeLanguageEventHandler(LanguageManager thisLanguageManager);

/// <summary>
/// Describes the language currently loaded.
/// </summary>
public class SmartCultureInfo {
	// The code the language was loaded with, for example "en" or "es-ES".
	public readonly string languageCode;

	public SmartCultureInfo(string languageCode) {
		this.languageCode = languageCode;
	}

	public override string ToString() {
		return languageCode;
	}
}

/// <summary>
/// Loads one language at a time and answers its text and texture keys.
/// </summary>
public class LanguageManager {
	// Resources folder (and file name prefix) of the language files.
	private const string LanguageFilePrefix = "Localization/Language.";
	// Comment (or type attribute) that marks a texture entry.
	private const string TextureTypeName = "UnityEngine.Texture2D";

	private static LanguageManager instance;

	// Entries of the loaded language. Both are empty until a language has been loaded.
	private Dictionary<string, string> texts = new Dictionary<string, string>();
	private Dictionary<string, string> texturePaths = new Dictionary<string, string>();

	private SmartCultureInfo currentlyLoadedCulture;

	/// <summary>
	/// Raised after every successful language change, with this manager as argument.
	/// </summary>
	public event ChangeLanguageEventHandler OnChangeLanguage;

	private LanguageManager() {
	}

	/// <summary>
	/// The single manager, created on first use with no language loaded.
	/// </summary>
	public static LanguageManager Instance {
		get {
			if (instance == null) {
				instance = new LanguageManager();
			}
			return instance;
		}
	}

	/// <summary>
	/// True once Instance has been used, so callers can avoid creating the manager just to
	/// unsubscribe from it.
	/// </summary>
	public static bool HasInstance {
		get { return instance != null; }
	}

	/// <summary>
	/// The language currently loaded, or null while none has been loaded.
	/// </summary>
	public SmartCultureInfo CurrentlyLoadedCulture {
		get { return currentlyLoadedCulture; }
	}

	/// <summary>
	/// Loads the language file Resources/Localization/Language.{languageCode}.resx. When the file
	/// is missing or unreadable, the message is logged and the current language stays loaded.
	/// </summary>
	public void ChangeLanguage(string languageCode) {
		if (string.IsNullOrEmpty(languageCode)) {
			Debug.Log("LanguageManager: no language code given.");
			return;
		}
		TextAsset file = Resources.Load<TextAsset>(LanguageFilePrefix + languageCode);
		if (file == null) {
			Debug.Log("LanguageManager: language file " + LanguageFilePrefix + languageCode + " not found.");
			return;
		}
		ChangeLanguageWithData(file.text, languageCode);
	}

	/// <summary>
	/// Loads the language from the given .resx text and records it under languageCode. When the
	/// text cannot be parsed, the message is logged and the current language stays loaded.
	/// </summary>
	public void ChangeLanguageWithData(string resxText, string languageCode) {
		if (string.IsNullOrEmpty(languageCode)) {
			Debug.Log("LanguageManager: no language code given.");
			return;
		}
		Dictionary<string, string> newTexts;
		Dictionary<string, string> newTexturePaths;
		if (!ParseResx(resxText, out newTexts, out newTexturePaths)) {
			Debug.Log("LanguageManager: could not read the data for language " + languageCode + ".");
			return;
		}
		texts = newTexts;
		texturePaths = newTexturePaths;
		currentlyLoadedCulture = new SmartCultureInfo(languageCode);

		ChangeLanguageEventHandler handler = OnChangeLanguage;
		if (handler != null) {
			handler(this);
		}
	}

	/// <summary>
	/// The text of the key in the loaded language, or null when that language has no such text
	/// entry.
	/// </summary>
	public string GetTextValue(string key) {
		string value;
		if (key != null && texts.TryGetValue(key, out value)) {
			return value;
		}
		return null;
	}

	/// <summary>
	/// The texture of the key in the loaded language, loaded from the Resources path the entry
	/// holds, or null when that language has no such texture entry.
	/// </summary>
	public Texture2D GetTexture(string key) {
		string path;
		if (key != null && texturePaths.TryGetValue(key, out path) && !string.IsNullOrEmpty(path)) {
			return Resources.Load<Texture2D>(path);
		}
		return null;
	}

	// Reads every <data> entry of the .resx text into text and texture tables. Returns false when
	// the text is missing or is not well-formed XML.
	private static bool ParseResx(string resxText, out Dictionary<string, string> newTexts, out Dictionary<string, string> newTexturePaths) {
		newTexts = new Dictionary<string, string>();
		newTexturePaths = new Dictionary<string, string>();
		if (resxText == null) {
			return false;
		}

		XDocument document;
		try {
			// A byte order mark left at the start of the text is not part of the XML.
			document = XDocument.Parse(resxText.TrimStart('\uFEFF'), LoadOptions.PreserveWhitespace);
		} catch (XmlException e) {
			Debug.Log("LanguageManager: " + e.Message);
			return false;
		}
		if (document.Root == null) {
			return false;
		}

		foreach (XElement data in document.Root.Elements("data")) {
			XAttribute nameAttribute = data.Attribute("name");
			if (nameAttribute == null) {
				continue;
			}
			string key = nameAttribute.Value;
			XElement valueElement = data.Element("value");
			string value = (valueElement == null ? string.Empty : valueElement.Value);

			if (IsTextureEntry(data)) {
				newTexts.Remove(key);
				newTexturePaths[key] = value.Trim();
			} else {
				newTexturePaths.Remove(key);
				newTexts[key] = value;
			}
		}
		return true;
	}

	// True for an entry whose <comment> reads "UnityEngine.Texture2D", or whose type attribute is
	// "UnityEngine.Texture2D", also when followed by an assembly name.
	private static bool IsTextureEntry(XElement data) {
		XElement comment = data.Element("comment");
		if (comment != null && comment.Value.Trim() == TextureTypeName) {
			return true;
		}
		XAttribute typeAttribute = data.Attribute("type");
		if (typeAttribute == null) {
			return false;
		}
		string typeName = typeAttribute.Value;
		int comma = typeName.IndexOf(',');
		if (comma >= 0) {
			typeName = typeName.Substring(0, comma);
		}
		return typeName.Trim() == TextureTypeName;
	}
}
}
