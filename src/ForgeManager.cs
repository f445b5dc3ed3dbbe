/*
 * Tracks forge progression. Each item upgrade reported to OnItemUpgraded advances a counter shown
 * on a slider. Reaching the current threshold raises the forge level, drops the next structure
 * into place and refreshes recipes. Start restores level and progress from SaveManager and shows
 * the structures already earned.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ForgeManager : MonoBehaviour
{
    public static ForgeManager Instance { get; private set; }

    [HideInInspector]
    public static int forgeLevel;

    [HideInInspector]
    public static int itemsUpgradedOnThisRun;

    [HideInInspector]
    public static int upgradeFactor;

    [SerializeField]
    private GameObject[] structures;

    private bool[] structureDumping;

    [SerializeField]
    private Slider slider;

    [SerializeField]
    private Text percentInfo;

    [SerializeField]
    private Text levelInfo;

    /// <summary>
    /// Items needed per level, indexed by current forge level: level 0 needs 30 and level 8 needs
    /// 1500.
    /// </summary>
    private readonly int[] UPGRADE_THRESHOLDS = { 30, 60, 100, 150, 250, 450, 750, 1000, 1500 };

    private const int UPGRADE_FACTOR_GROWTH = 10;

    private const int FORGE_MAX_LEVEL = 9;


    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else if (Instance != this)
        {
            Destroy(gameObject);
        }
    }


    void Start()
    {
        // The interpolated key is the same "Forge1UpgradeLevel" string that OnForgeUpgraded
        // writes.
        if (SaveManager.HasKey($"Forge{1}UpgradeLevel"))
        {
            forgeLevel = SaveManager.GetInt($"Forge{1}UpgradeLevel", 0);
            itemsUpgradedOnThisRun = SaveManager.GetInt("ItemsUpgradedOnThisRun", 0);
        }
        else
        {
            forgeLevel = 0;
            itemsUpgradedOnThisRun = 0;
        }

        PreSpawn();

        // A saved factor of 0 or a missing key falls back to the first threshold, 30.
        if (SaveManager.GetInt("ForgeUpgradeFactor", 0) != 0)
        {
            upgradeFactor = SaveManager.GetInt("ForgeUpgradeFactor", 0);
        }
        else
        {
            upgradeFactor = UPGRADE_THRESHOLDS[0];
        }

        if (forgeLevel < FORGE_MAX_LEVEL)
        {
            RefreshSlider(itemsUpgradedOnThisRun);
        }
        else
        {
            slider.value = 1;
            percentInfo.text = "100%";
        }

        RefreshLevelInfo();

        structureDumping = new bool[structures.Length];
        for (int i = 0; i < structureDumping.Length; i++)
        {
            structureDumping[i] = false;
        }
    }

    /// <summary>
    /// Structures 0 to forgeLevel-1 are already built, so they appear in place without the drop.
    /// </summary>
    private void PreSpawn()
    {
        for (int i = 0; i < forgeLevel; i++)
        {
            structures[i].SetActive(true);
        }
    }

    /// <summary>
    /// Starts the structure 20 units up and tweens it to y 0 over 0.35 s; particles and sound fire
    /// on landing.
    /// </summary>
    private void DumpStructure(int index)
    {
        structures[index].transform.position = new Vector3(0, 20, 0);
        structures[index].SetActive(true);
        structureDumping[index] = true;
        structures[index].transform.DOMoveY(0, 0.35f).SetEase(Ease.OutSine).OnComplete(() =>
        {
            StartParticle(index);
            DumpSound(index);
        });
    }

    public void OnItemUpgraded()
    {
        if (forgeLevel == FORGE_MAX_LEVEL) return;

        itemsUpgradedOnThisRun++;
        RefreshSlider(itemsUpgradedOnThisRun);

        // Uses >=, so a count already at or above the factor still triggers the upgrade.
        if (itemsUpgradedOnThisRun >= upgradeFactor)
        {
            OnForgeUpgraded();
        }
    }

    private void OnForgeUpgraded()
    {
        DumpStructure(forgeLevel);
        Toast.Instance.ShowToast(LocalizationText.GetText("ForgeUpgraded"), 5.0f);
        forgeLevel++;
        SaveManager.SetInt("Forge1UpgradeLevel", forgeLevel);

        // After the last upgrade, forgeLevel is 9, past the table's end, so upgradeFactor keeps
        // its value and the slider is pinned to 100% below.
        if (forgeLevel < UPGRADE_THRESHOLDS.Length)
        {
            upgradeFactor = UPGRADE_THRESHOLDS[forgeLevel];
        }

        itemsUpgradedOnThisRun = 0;
        StatsManager.totalForgeUpgrades++;
        RefreshLevelInfo();
        RefreshSlider(0);
        GameManager.Instance.RefreshRecipes();
        if (forgeLevel == FORGE_MAX_LEVEL)
        {
            slider.value = 1;
            percentInfo.text = "100%";
        }
    }

    /// <summary>
    /// Structures 1 and 5 get no particle burst and play the second dump sound instead.
    /// </summary>
    private void StartParticle(int index)
    {
        if (index != 1 && index != 5)
        {
            structures[index].GetComponentInChildren<ParticleSystem>().Play();
        }
    }
    private void DumpSound(int index)
    {
        if (index != 1 && index != 5)
        {
            SfxManager.Instance.PlayDumpSound();
        }
        else
        {
            SfxManager.Instance.PlayDump2Sound();
        }
    }

    public void RefreshLevelInfo()
    {
        // Shown 1-based: forge level 0 reads as 1.
        levelInfo.text = string.Format(LocalizationText.GetText("ForgeLevelInfo"), forgeLevel + 1);
    }

    /// <summary>
    /// Because progress is a float, 15 of 30 gives slider 0.5 and "50%".
    /// </summary>
    private void RefreshSlider(float progress)
    {
        slider.value = progress / upgradeFactor;
        percentInfo.text =  (progress / upgradeFactor * 100).ToString("0.##") + "%";
    }

    // Testing

    private IEnumerator Test()
    {
        for (int i = 0; i < FORGE_MAX_LEVEL; i++)
        {
            yield return new WaitForSeconds(3);
            DumpStructure(i);
        }
    }

    public void TMP_DUMPFORGE()
    {
        StartCoroutine(Test());
    }

}
