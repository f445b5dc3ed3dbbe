using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Steps of the new player's tutorial. Each step marks the previous one done in the save (Tutorial1..Tutorial6),
/// shows its hint and opens the menu buttons the player needs next.
/// </summary>
public class TutorialManager : MonoBehaviour {

    /// <summary>
    /// New game: forge the first item. Menu buttons are locked until the tutorial opens them.
    /// </summary>
    public static void FirstStep() {
        MenuButtons.Instance.DisableControlButtons();
        ShowHint("Tutorial1");
    }

    /// <summary>
    /// First item forged: upgrade the forge skill on the first menu panel.
    /// </summary>
    public static void SecondStep() {
        SaveManager.SetString("Tutorial1", "true");
        MenuButtons.Instance.EnableAssistantsButton();
        MenuButtons.Instance.IBB();
        ShowHint("Tutorial2");
    }

    /// <summary>
    /// Forge skill upgraded: hire the first assistant.
    /// </summary>
    public static void ThirdStep() {
        SaveManager.SetString("Tutorial2", "true");
        MenuButtons.Instance.StopIBB();
        ShowHint("Tutorial3");
    }

    /// <summary>
    /// First assistant hired: forge until 50 gold.
    /// </summary>
    public static void FourthStep() {
        SaveManager.SetString("Tutorial3", "true");
        ShowHint("Tutorial4");
    }

    /// <summary>
    /// 50 gold reached: buy the seller of the first item among the improvements. The hint panel slides away from here on.
    /// </summary>
    public static void FifthStep() {
        SaveManager.SetString("Tutorial4", "true");
        MenuButtons.Instance.EnableImprovementsButton();
        MenuButtons.Instance.PBB();
        ShowHint("Tutorial5", true);
    }

    /// <summary>
    /// Seller bought: upgrade the first recipe.
    /// </summary>
    public static void SixthStep() {
        SaveManager.SetString("Tutorial5", "true");
        MenuButtons.Instance.StopPBB();
        MenuButtons.Instance.EnableRecipesButton();
        MenuButtons.Instance.RBB();
        ShowHint("Tutorial6", true);
    }

    /// <summary>
    /// First recipe upgraded: the tutorial is over, every menu button is open.
    /// </summary>
    public static void SeventhStep() {
        SaveManager.SetString("Tutorial6", "true");
        MenuButtons.Instance.StopRBB();
        MenuButtons.Instance.EnableControlButtons();
        ShowHint("Tutorial7", true);
    }

    /// <summary>
    /// Writes the hint on the tutorial panel, or shows it as a toast once the panel has slid away.
    /// </summary>
    private static void ShowHint(string key, bool toast = false) {
        TutorialSliderTweener.Instance.GetComponentInChildren<Text>().text = LocalizationText.GetText(key);
        if (toast) {
            Toast.Instance.ShowToast(LocalizationText.GetText(key), 4f);
        }
    }
}
