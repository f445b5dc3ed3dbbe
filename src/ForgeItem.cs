/*
 * Models one forgeable item tier. The static tables, indexed by the ForgingLevel value, give base
 * cost, durability and sell price for ten tiers. Each item keeps its own set values plus power-up
 * multipliers, and the computed properties combine them. SellPrice also folds in global modifiers
 * from GameManager, SaveManager and PrestigeManager.
 */
using UnityEngine;

public class ForgeItem
{
    public static double[] baseCost = { 5, 240, 11500, 553000, 2.65e7, 1.27e9, 6.12e10, 2.94e12, 1.41e14, 6.76e15 };

    public static double[] durabilities = { 600, 10800, 194000, 3.5e6, 6.3e7, 1.13e9, 2.04e10, 3.67e11, 6.61e12, 1.19e14 };

    public static double[] baseSellPrice = { 10, 216, 4670, 101000, 2.18e6, 4.7e7, 1.02e9, 2.19e10, 4.74e11, 1.02e13 };

    public static double PRICE_MULTIPLIER = 1.15;

    /// <summary>
    /// Creates an item at its tier's base values, with every power-up multiplier at 1.
    /// </summary>
    public ForgeItem(ForgeCraftEnumerations.ForgingLevel _level, bool _unlocked, int _upgradeLevel = 0)
    {
        ForgingLevel = _level;
        Unlocked = _unlocked;
        UpgradeLevel = _upgradeLevel;

        DurabilityPowerUpsMultiplier = 1;
        SellPricePowerUpsMultiplier = 1;
        BuyPricePowerUpsMultiplier = 1;

        BuyPriceSet = baseCost[(int)ForgingLevel];
        SellPriceSet = baseSellPrice[(int)ForgingLevel];
        DurabilitySet = durabilities[(int)ForgingLevel];
    }

    /// <summary>
    /// Restores an item from saved prices and multipliers; durability still comes from the tier
    /// table.
    /// </summary>
    public ForgeItem(ForgeCraftEnumerations.ForgingLevel _level, int _upgradeLevel, double _sellPrice, double _buyPrice, bool _unlocked, double _durabilityPowerUpsMultiplier, double _sellPricePowerUpsMultiplier, double _buyPricePowerUpsMultiplier)
    {
        ForgingLevel = _level;
        UpgradeLevel = _upgradeLevel;
        DurabilitySet = durabilities[(int)ForgingLevel];
        SellPriceSet = _sellPrice;
        BuyPriceSet = _buyPrice;
        Unlocked = _unlocked;

        DurabilityPowerUpsMultiplier = _durabilityPowerUpsMultiplier;
        SellPricePowerUpsMultiplier = _sellPricePowerUpsMultiplier;
        BuyPricePowerUpsMultiplier = _buyPricePowerUpsMultiplier;
    }

    public ForgeCraftEnumerations.ForgingLevel ForgingLevel { get; set; }

    public int UpgradeLevel { get; set; }

    public double DurabilitySet { get; set; }
    public double Durability
    {
        get
        {
            return DurabilitySet * DurabilityPowerUpsMultiplier;
        }
    }

    public double SellPriceSet { get; set; }
    /// <summary>
    /// Multiplies in this order: the power-up multiplier, 1.1 per bull market step, 2 if the
    /// DoublePricesPerkActive key exists, the prestige modifier, then 1.01 per saved forge level.
    /// For example, base 10 with two bull steps and the perk gives 24.2 before prestige.
    /// </summary>
    public double SellPrice
    {
        get
        {
            double resultingValue = SellPriceSet * SellPricePowerUpsMultiplier;

            // Apply bull market modifier
            for(int i = 0; i < GameManager.bullMarketModifier; i++)
            {
                resultingValue *= 1.1;
            }
            // Apply double prices modifier
            if (SaveManager.HasKey("DoublePricesPerkActive"))
            {
                resultingValue *= 2; 
            }

            // Apply Prestige Chip selling bonus
            resultingValue *= PrestigeManager.Instance.PrestigeModifier;

            for (int i = 0; i < SaveManager.GetInt("Forge1UpgradeLevel"); i++)
            {
                resultingValue *= 1.01;
            }
            return resultingValue;
        }
    }

    public double BuyPriceSet { get; set; }
    public double BuyPrice
    {
        get
        {
            return BuyPriceSet * BuyPricePowerUpsMultiplier;
        }
    }

    public bool Unlocked { get; set; }

    public double DurabilityPowerUpsMultiplier { get; set; }

    public double SellPricePowerUpsMultiplier { get; set; }

    public double BuyPricePowerUpsMultiplier { get; set; }

    // Methods

    public void Unlock()
    {
        Unlocked = true;
        UpgradeLevel = 1;
    }

    /// <summary>
    /// Buy price compounds by 1.15 while sell price grows by the tier's base: tier 0 buys at 5,
    /// 5.75, then 6.6125, and sells at 10, 20, then 30.
    /// </summary>
    public void Upgrade()
    {
        UpgradeLevel++;
        BuyPriceSet *= PRICE_MULTIPLIER;
        SellPriceSet += ForgeItem.baseSellPrice[(int)ForgingLevel];
    }
}
