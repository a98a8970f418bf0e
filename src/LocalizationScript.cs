/*
 * Sets the SmartLocalization language from the system language (Spanish gives es-ES, anything else
 * gives en). It then makes sure a root folder exists and reloads the language with the "en" .resx
 * text read from that folder. Finally it overwrites each texture in sprites with the PNG of the
 * same name from the "en" subfolder. Only LoadLocalization starts this sequence; Start does
 * nothing.
 */
using UnityEngine;
using System.IO;
using System;

public class LocalizationScript : MonoBehaviour {

    String rootPath;
    public Texture2D[] sprites;

    void Start () {
    }

    public void LoadLocalization()
    {
        rootPath = "BocciaLoc";
        
        //Carga el idioma
        if (Application.systemLanguage == SystemLanguage.Spanish)
        {
            SmartLocalization.LanguageManager.Instance.ChangeLanguage("es-ES");
        }
        else
        {
            SmartLocalization.LanguageManager.Instance.ChangeLanguage("en");
        }

        // With a trailing slash, the FileInfo's Directory is the folder itself, and Create makes
        // it if it is missing.
        FileInfo f = new FileInfo("/" + rootPath + "/");
        f.Directory.Create();

        string lang = "en";

        using (StreamReader streamReader = new StreamReader("/" + this.rootPath + "/Language." + lang + ".resx"))
        {
            SmartLocalization.LanguageManager.Instance.ChangeLanguageWithData(streamReader.ReadToEnd(), lang);
        }
        LoadLocalizedImg(lang);
    }

    void LoadLocalizedImg(string lang)
    {
        //Miramos que cree la carpeta
        FileInfo fi = new FileInfo("/" + rootPath + "/" + lang + "/");
        fi.Directory.Create();

        //Recorremos todas las sprites
        for (int i = 0; i < sprites.Length; i++)
        {
            // Each sprite is loaded on its own, so a missing or unreadable PNG is logged and the
            // loop moves on to the next one.
            try
            {
                //Leemos la imagen que hay en esa sprite
                byte[] byteArray = File.ReadAllBytes("/" + rootPath + "/" + lang + "/" + sprites[i].name + ".png");
                //La cargamos en memoria
                sprites[i].LoadImage(byteArray);
            }
            catch (Exception e)
            {
                Debug.Log(e.Message);
            }
        }
    }
}
