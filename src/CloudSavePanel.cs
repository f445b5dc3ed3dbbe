/*
 * Shows a dialog that sums up a cloud save and lets the player accept or decline it. Either answer
 * closes the panel, and accepting first loads the backup.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class CloudSavePanel : MonoBehaviour
{
    [SerializeField] private Transform cloudSavePanel;
    [SerializeField] private Text text;

    public void ShowCloudSavePanel(SaveManager.SaveData cloudSaveData, TimeSpan timeSpan)
    {
        PanelToggle.OpenPanel(cloudSavePanel.transform, PanelToggle.TransformMode.Scale);
        // The placeholders are filled in order: age, net worth, rubies, forge 1 level, then
        // prestige currency times (ExtraBellowsModifier + 2). For example, an age of 1 day 3 hours
        // shows as "1d, 3h, 0m", and currency 10 with modifier 1 gives 30 followed by " % ".
        // NetWorth and the currency are stored as strings and converted to double first.
        text.text = string.Format(LocalizationText.GetText("CloudSaveInfoText"),
            string.Format("{0}d, {1}h, {2}m", timeSpan.Days, timeSpan.Hours,timeSpan.Minutes),
            NumbersTools.Format(Convert.ToDouble(cloudSaveData.Strings.GetValue("NetWorth"))),
            cloudSaveData.Ints.GetValue("Rubies"),
            cloudSaveData.Ints.GetValue("Forge1UpgradeLevel"),
            NumbersTools.Format(Convert.ToDouble(cloudSaveData.Strings.GetValue("CurrentPrestigeCurrency")) *
                                (cloudSaveData.Ints.GetValue("ExtraBellowsModifier") + 2)) + " % "
        );
    }

    public void LoadAnswer(bool answer)
    {
        if (answer)
        {
            CloudSaveManager.Instance.LoadBackup();
        }

        CloseCloudSavePanel();
    }
    
    private void CloseCloudSavePanel()
    {
        PanelToggle.ClosePanel(cloudSavePanel.transform, PanelToggle.TransformMode.Scale);
    }
}
