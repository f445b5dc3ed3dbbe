using ForgeCraftEnumerations;
using System;

/// <summary>
/// One-time improvement bought for gold. Saved with the rest of SaveManager.SaveData.
/// </summary>
[Serializable]
public class PowerUp
{
    public PowerUp(PowerUpType _type, double _price, double _value, int _affectedIndex = -1)
    {
        Type = _type;
        Price = _price;
        Value = _value;
        AffectedIndex = _affectedIndex;
        IsBought = false;
    }

    public PowerUpType Type { get; set; }
    public double Price { get; set; }
    public double Value { get; set; }
    /// <summary>
    /// Index of the recipe / assistant it improves, -1 when it improves none.
    /// </summary>
    public int AffectedIndex { get; set; }
    public bool IsBought { get; set; }
    public string Name { get; set; }
    public string Description { get; set; }

    public void SetStrings(string name, string description)
    {
        Name = name;
        Description = description;
    }

    /// <summary>
    /// True when what it improves exists: the assistant is hired for assistants' improvements,
    /// the recipe is unlocked for items' improvements and sellers.
    /// </summary>
    public bool IsAvailable(bool assistantHired, bool recipeUnlocked)
    {
        switch (Type)
        {
            case PowerUpType.AssistantSkillMultiplier:
            case PowerUpType.AssistantPriceMultiplier:
                return assistantHired;
            case PowerUpType.ItemBuyPriceMultiplier:
            case PowerUpType.DurabilityMultiplier:
            case PowerUpType.SellPriceMultiplier:
            case PowerUpType.Seller:
                return recipeUnlocked;
            default:
                return true;
        }
    }
}
