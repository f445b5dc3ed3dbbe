/*
 * Sells in-app products through Store and applies what they give. Each purchase goes through Buy,
 * which flags the save as having an in-app purchase, or shows a failure toast when the store
 * reports no success. On success the caller grants rubies, ad tickets or a permanent perk and
 * shows a success toast. ReloadPrices fills the shop texts with the store's localized prices, and
 * RestorePurchases reapplies the two permanent perks whose save keys are absent.
 */
using UnityEngine;
using UnityEngine.UI;

public class Purchaser : MonoBehaviour
{
    public static Purchaser Instance { get; private set; }

    private const string DoublePricesProduct = "double_prices";
    private const string DoubleAssistantsProduct = "double_assistants";

    /// <summary>
    /// Pack n is RubyPackProducts[n - 1] and gives RubyPackAmounts[n - 1] rubies, so both arrays
    /// must keep the same length and order.
    /// </summary>
    private static readonly string[] RubyPackProducts = { "rubies_small", "rubies_medium", "rubies_big" };
    private static readonly int[] RubyPackAmounts = { 100, 550, 1200 };

    //the same amounts as AdTicketManager's packs
    private static readonly string[] TicketPackProducts = { "tickets_small", "tickets_medium", "tickets_big" };
    /// <summary>
    /// Paired by index with TicketPackProducts, in the same way as the ruby arrays.
    /// </summary>
    private static readonly int[] TicketPackAmounts = { 30, 80, 200 };

    [SerializeField] private Text rubyPack1Title;
    [SerializeField] private Text rubyPack2Title;
    [SerializeField] private Text rubyPack3Title;
    [SerializeField] private Text rubyPack1Descr;
    [SerializeField] private Text rubyPack2Descr;
    [SerializeField] private Text rubyPack3Descr;
    [SerializeField] private Text rubyPack1Price;
    [SerializeField] private Text rubyPack2Price;
    [SerializeField] private Text rubyPack3Price;

    [SerializeField] private Text ticketPack1Price;
    [SerializeField] private Text ticketPack2Price;
    [SerializeField] private Text ticketPack3Price;

    [SerializeField] private Text doublePricesPrice;
    [SerializeField] private Text doubleAssistantsPrice;

    private void Awake()
    {
        Instance = this;
    }

    public void ReloadPrices()
    {
        rubyPack1Title.text = LocalizationText.GetText("RubyPackTitle1");
        rubyPack2Title.text = LocalizationText.GetText("RubyPackTitle2");
        rubyPack3Title.text = LocalizationText.GetText("RubyPackTitle3");
        rubyPack1Descr.text = LocalizationText.GetText("RubyPackDescr1");
        rubyPack2Descr.text = LocalizationText.GetText("RubyPackDescr2");
        rubyPack3Descr.text = LocalizationText.GetText("RubyPackDescr3");

        rubyPack1Price.text = GetPrice(RubyPackProducts[0]);
        rubyPack2Price.text = GetPrice(RubyPackProducts[1]);
        rubyPack3Price.text = GetPrice(RubyPackProducts[2]);

        ticketPack1Price.text = GetPrice(TicketPackProducts[0]);
        ticketPack2Price.text = GetPrice(TicketPackProducts[1]);
        ticketPack3Price.text = GetPrice(TicketPackProducts[2]);

        doublePricesPrice.text = GetPrice(DoublePricesProduct);
        doubleAssistantsPrice.text = GetPrice(DoubleAssistantsProduct);
    }

    /// <summary>
    /// Buys ruby pack 1, 2 or 3.
    /// </summary>
    public void BuyRubies(int pack)
    {
        // Packs are numbered from 1, so pack 2 reads index 1; any number outside 1 to 3 returns
        // without buying anything.
        if (pack < 1 || pack > RubyPackProducts.Length)
            return;

        if (Buy(RubyPackProducts[pack - 1]))
        {
            int amount = RubyPackAmounts[pack - 1];
            // Rubies go both to the balance and to the lifetime statistic; then the display is
            // refreshed and the game is saved at once.
            GameManager.Instance.rubies += amount;
            StatsManager.overallRubies += amount;
            GameManager.Instance.RefreshRubies();
            GameManager.Instance.SaveGame();
            Toast.Instance.ShowToast(LocalizationText.GetText("SuccessKey"), 2f);
        }
    }

    /// <summary>
    /// Buys ad tickets pack 1, 2 or 3.
    /// </summary>
    public void BuyTickets(int pack)
    {
        if (pack < 1 || pack > TicketPackProducts.Length)
            return;

        if (Buy(TicketPackProducts[pack - 1]))
        {
            // Tickets are handed to AdTicketManager rather than kept here, and the game is then
            // saved.
            AdTicketManager.Instance.Acquire(TicketPackAmounts[pack - 1]);
            GameManager.Instance.SaveGame();
            Toast.Instance.ShowToast(LocalizationText.GetText("SuccessKey"), 2f);
        }
    }

    public void BuyDoublePrices()
    {
        // The perk's save key marks it as owned, so a second purchase is refused before the store
        // is asked.
        if (SaveManager.HasKey("DoublePricesPerkActive"))
        {
            Toast.Instance.ShowToast(LocalizationText.GetText("AlreadyActive"), 2f);
            return;
        }

        if (Buy(DoublePricesProduct))
        {
            GameManager.Instance.DoublePricesPerk(true);
            Toast.Instance.ShowToast(LocalizationText.GetText("SuccessKey"), 2f);
        }
    }

    public void BuyDoubleAssistants()
    {
        if (SaveManager.HasKey("DoubleAssistantsPerkActive"))
        {
            Toast.Instance.ShowToast(LocalizationText.GetText("AlreadyActive"), 2f);
            return;
        }

        if (Buy(DoubleAssistantsProduct))
        {
            GameManager.Instance.DoubleAssistantsPerk(true);
            Toast.Instance.ShowToast(LocalizationText.GetText("SuccessKey"), 2f);
        }
    }

    /// <summary>
    /// Gives back the permanent perks bought before (consumable packs are not restored).
    /// </summary>
    public void RestorePurchases()
    {
        bool restored = false;
        // Only the two permanent products are matched; any other restored product id is skipped.
        foreach (string product in Store.RestorePurchases())
        {
            // A perk that is already active is not applied again and does not count as restored.
            if (product == DoublePricesProduct && !SaveManager.HasKey("DoublePricesPerkActive"))
            {
                SaveManager.SetString("InAppPurchaseMade", "true");
                GameManager.Instance.DoublePricesPerk(true);
                restored = true;
            }
            else if (product == DoubleAssistantsProduct && !SaveManager.HasKey("DoubleAssistantsPerkActive"))
            {
                SaveManager.SetString("InAppPurchaseMade", "true");
                GameManager.Instance.DoubleAssistantsPerk(true);
                restored = true;
            }
        }

        // One toast covers the whole restore: success if at least one perk was applied, otherwise
        // the nothing-to-restore message.
        Toast.Instance.ShowToast(LocalizationText.GetText(restored ? "SuccessKey" : "NothingToRestore"), 2f);
    }

    private static bool Buy(string product)
    {
        if (Store.Purchase(product))
        {
            // Set on every successful purchase, before the caller grants anything.
            SaveManager.SetString("InAppPurchaseMade", "true");
            return true;
        }

        Toast.Instance.ShowToast(LocalizationText.GetText("PurchaseFailed"), 2f);
        return false;
    }

    private static string GetPrice(string product)
    {
        string price = Store.GetLocalizedPrice(product);
        // A null price from the store shows the not-ready text instead of an empty label.
        return price ?? LocalizationText.GetText("NotReadyKey");
    }
}
