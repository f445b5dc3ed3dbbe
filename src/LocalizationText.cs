/*
 * A static wrapper over I2 Localization that looks up translated strings by key and reads or sets
 * the current language.
 */
using UnityEngine;
using I2.Loc;

public class LocalizationText : MonoBehaviour {

    public static string GetText(string key) {
        return ScriptLocalization.Get(key);
    }

    public static void SetLanguage(string language) {
        LocalizationManager.CurrentLanguage = language;
    }

    public static string GetLanguage() {
        return LocalizationManager.CurrentLanguage;
    }
}
