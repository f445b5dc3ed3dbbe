using UnityEngine;
using I2.Loc;

public class LocalizationText : MonoBehaviour {

    public static string GetText(string key) {
        return ScriptLocalization.Get(key);
    }

    public static void SetLanguage(string langugage) {
        LocalizationManager.CurrentLanguage = langugage;
    }

    public static string GetLanguage() {
        return LocalizationManager.CurrentLanguage;
    }
}
