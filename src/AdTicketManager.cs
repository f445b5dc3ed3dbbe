/*
 * Keeps a count of ad tickets and the Text labels that show it, plus labels offering three pack
 * sizes. Awake stores the component in a static field for other code to reach. Start fills the
 * pack labels and then calls RefreshInfo. UseTicket and Acquire change the count and refresh every
 * count label. The ticket panel opens and closes through PanelToggle in scale mode, and opening it
 * rewrites child labels found by name.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class AdTicketManager : MonoBehaviour
{
    public static AdTicketManager Instance;

    [SerializeField] private Transform ticketsPanel;
    [SerializeField] private Text countText;

    [SerializeField] private Text buySmallTicketsPack;
    [SerializeField] private Text buyMediumTicketsPack;
    [SerializeField] private Text buyBigTicketsPack;

    [SerializeField] private Text ticketsC1;
    [SerializeField] private Text ticketsC2;

    //for instnace, purchase 30
    private const int FIRST_LEVEL_AMOUNT = 30;
    private const int SECOND_LEVEL_AMOUNT = 80;
    private const int THIRD_LEVEL_AMOUNT = 200;

    private int ticketsAvailable;

    private void Awake()
    {
        // Each Awake overwrites Instance, so the last one to wake is the one other code reaches.
        Instance = this;
    }

    void Start()
    {
        buySmallTicketsPack.text = string.Format(LocalizationText.GetText("TicketBuy"), FIRST_LEVEL_AMOUNT);
        buyMediumTicketsPack.text = string.Format(LocalizationText.GetText("TicketBuy"), SECOND_LEVEL_AMOUNT);
        buyBigTicketsPack.text = string.Format(LocalizationText.GetText("TicketBuy"), THIRD_LEVEL_AMOUNT);

        RefreshInfo();
    }

    public int GetQuantity()
    {
        return ticketsAvailable;
    }

    public bool UseTicket()
    {
        // When the count is zero or below, this returns false and changes nothing, so this path
        // never takes the count below zero.
        if (ticketsAvailable > 0)
        {
            ticketsAvailable--;
            RefreshInfo();
            return true;
        }
        return false;
    }

    public void SetQuantity(int value)
    {
        // Unlike Acquire and UseTicket, this does not refresh the labels, so a caller that needs
        // them updated must call RefreshInfo afterwards.
        ticketsAvailable = value;
    }

    public void Acquire(int number)
    {
        // The count has no bound here; a negative number lowers it.
        ticketsAvailable += number;
        RefreshInfo();
    }

    public void RefreshInfo()
    {
        countText.text = LocalizationText.GetText("TicketCount") + " " + ticketsAvailable;

        ticketsC1.text = GetQuantity().ToString();
        ticketsC2.text = GetQuantity().ToString();
    }
    public void ShowTicketsPanel()
    {
        PanelToggle.OpenPanel(ticketsPanel, PanelToggle.TransformMode.Scale);

        // The panel must have children named "tickets_count", "t1", "t2" and "t3", the last three
        // each with a "Descr" child, or Find returns null and this line throws.
        ticketsPanel.Find("tickets_count").GetComponent<Text>().text = LocalizationText.GetText("TicketCount") + " "
                                                                       + ticketsAvailable;

        ticketsPanel.Find("t1").Find("Descr").GetComponent<Text>().text = string.Format(
            LocalizationText.GetText("TicketBuy"), FIRST_LEVEL_AMOUNT);
        ticketsPanel.Find("t2").Find("Descr").GetComponent<Text>().text = string.Format(
            LocalizationText.GetText("TicketBuy"), SECOND_LEVEL_AMOUNT);
        ticketsPanel.Find("t3").Find("Descr").GetComponent<Text>().text = string.Format(
            LocalizationText.GetText("TicketBuy"), THIRD_LEVEL_AMOUNT);
    }

    public void CloseTicketsPanel()
    {
        PanelToggle.ClosePanel(ticketsPanel, PanelToggle.TransformMode.Scale);
    }

}
