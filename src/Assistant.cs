/*
 * Holds one assistant per forging tier. The static tables give base hire cost and skill gain per
 * tier, indexed by the ForgingLevel enum value. The first constructor starts from the tables,
 * unhired at level 0, and the second restores stored values. ForgeSkill and UpgradePrice scale the
 * stored values by power-up multipliers, and ForgeSkill doubles again while the save key
 * DoubleAssistantsPerkActive exists.
 */
using UnityEngine;

public class Assistant
{
    //the base cost to hire the assistant
    public static double[] baseCost = new double[]{75, 3600, 173000, 8290000, 398000000, 19100000000, 917000000000, 44000000000000, 
        2110000000000000, 101000000000000000};

    //the base amount that is added when performing an upgrade
    public static double[] baseSkill = new double[]{30, 300, 3000, 30000, 300000, 3000000, 30000000, 300000000, 3000000000, 30000000000};

    //the price multiplier for each upgrade
    public static double PRICE_MULTIPLIER = 1.25f;

    public Assistant( ForgeCraftEnumerations.ForgingLevel _level)
    {
        ForgingLevel = _level;
        // The enum value is used as an array index, so it must be between 0 and 9, since each
        // table has ten entries.
        ForgeSkillSet = baseSkill[(int) ForgingLevel];
        UpgradePriceSet = baseCost[(int) ForgingLevel];
        AssistantLevel = 0;

        ForgeSkillPowerUpsMultiplier = 1;
        UpgradePricePowerUpsMultiplier = 1;

        Hired = false;
    }

    public Assistant( ForgeCraftEnumerations.ForgingLevel _level,  double _forgeSkill,  double _upgradePrice,  int _assistantLevel,  double _forgeSkillPowerUpsMultiplier,  double _upgradePricePowerUpsMultiplier, bool _hired)
    {
        ForgingLevel = _level;
        ForgeSkillSet = _forgeSkill;
        UpgradePriceSet = _upgradePrice;
        AssistantLevel = _assistantLevel;

        ForgeSkillPowerUpsMultiplier = _forgeSkillPowerUpsMultiplier;
        UpgradePricePowerUpsMultiplier = _upgradePricePowerUpsMultiplier;

        Hired = _hired;
    }

    public ForgeCraftEnumerations.ForgingLevel ForgingLevel { get; set; }

    public double ForgeSkillSet { get; set; }

    public double ForgeSkill
    {
        get
        {
            var returnValue = ForgeSkillSet * ForgeSkillPowerUpsMultiplier;
            // The perk key is checked on every read, so adding or removing it changes the value at
            // once and never alters ForgeSkillSet.
            if (SaveManager.HasKey("DoubleAssistantsPerkActive")) returnValue *= 2;
            return returnValue;
        }
    }

    public double UpgradePriceSet { get; set; }

    public double UpgradePrice => UpgradePriceSet * UpgradePricePowerUpsMultiplier;

    public int AssistantLevel { get; set; }

    public bool Hired { get; set; }

    public double ForgeSkillPowerUpsMultiplier { get; set; }
    public double UpgradePricePowerUpsMultiplier { get; set; }

    public void Upgrade()
    {
        AssistantLevel += 1;
        // For tier 0 at price 75 and skill 30, one upgrade gives price 93.75 and skill 60, and a
        // second gives price 117.1875 and skill 90.
        UpgradePriceSet *= PRICE_MULTIPLIER;
        ForgeSkillSet += baseSkill[(int) ForgingLevel];
    }

    public void Hire()
    {
        Hired = true;
        // Hiring sets the level to 1 and leaves price and skill as they are.
        AssistantLevel = 1;
    }
}
