namespace ForgeCraftEnumerations
{
    public enum ForgingLevel
    {
        Level01, Level02, Level03, Level04, Level05, Level06, Level07, Level08, Level09, Level10
    }

    /// <summary>
    /// Buying multiplier; the name after "x" is the number of levels bought at once.
    /// </summary>
    public enum UpgradeMultiplier
    {
        x1, x10, x100, MAX
    }

    /// <summary>
    /// In the order of MissionManager's queue of mission types.
    /// </summary>
    public enum MissionType
    {
        MakeGold, Tap, BuyUnlockables, SpendGold, CoverDistance, JumperScore, UpgradeTo,
        ReachGPS, UseSkill, SmithingScore, PlayFor, ReachNetWorth, RunnerScore, Forge
    }

    /// <summary>
    /// Index in GameManager.perks; perk n is saved under the keys "Perk{n + 1}...".
    /// </summary>
    public enum PerkId
    {
        ImmediateIncome, PowerForgeSkill, DoubleForgeSkill, FastForgeSkill, BullMarket, OpportunityCall,
        ExtraBellows, Seller, RestApi, OnSale, DoubleAssistants
    }

    public enum PowerUpType
    {
        Seller, AssistantSkillMultiplier, AssistantPriceMultiplier, SellPriceMultiplier, DurabilityMultiplier,
        PlayerForgeSkill, SpeedUpSkillUpgrade, ItemBuyPriceMultiplier, AllItemsSellPriceMultiplier
    }
}
