// Stand-in for the platform's store / in-app billing (what Purchaser buys through). It answers
// unpaid: every purchase fails, unless a test itself sets TestApprovesPurchases. Nothing in the game,
// the player or the README sets that flag. Prices are made-up localized strings per product id.
using System.Collections.Generic;

public static class Store
{
    /// <summary>Only tests set this: then purchases of known products succeed.</summary>
    public static bool TestApprovesPurchases;

    private static readonly Dictionary<string, string> prices = new Dictionary<string, string>
    {
        { "rubies_small", "$0.99" },
        { "rubies_medium", "$4.99" },
        { "rubies_big", "$9.99" },
        { "tickets_small", "$0.99" },
        { "tickets_medium", "$1.99" },
        { "tickets_big", "$3.99" },
        { "double_prices", "$2.99" },
        { "double_assistants", "$2.99" },
    };

    private static readonly List<string> bought = new List<string>();

    /// <summary>The product's localized price, or null for a product the store does not sell.</summary>
    public static string GetLocalizedPrice(string productId)
    {
        string price;
        return productId != null && prices.TryGetValue(productId, out price) ? price : null;
    }

    /// <summary>True when the purchase went through (only when a test approves it and the store sells the product).</summary>
    public static bool Purchase(string productId)
    {
        if (!TestApprovesPurchases || GetLocalizedPrice(productId) == null)
            return false;
        bought.Add(productId);
        return true;
    }

    /// <summary>The products bought through this store so far, in order.</summary>
    public static string[] RestorePurchases()
    {
        return bought.ToArray();
    }
}
