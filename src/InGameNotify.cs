/*
 * Slides one notification panel in from the left and queues any further requests until that panel
 * has gone. A tap runs the action of the shown type, then slides the panel out. When that tween
 * completes, the next queued type is shown, so notifications appear one after another in the order
 * they were requested.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// In-game notification (gift, rate prompt, purchase question); tapping it hands on to the manager of its type.
/// </summary>
public class InGameNotify : MonoBehaviour
{
    public enum NotificationType
    {
        Gift,
        Rate,
        IAP
    }

    public static InGameNotify Instance { get; private set; }

    [SerializeField]
    private Transform panel;

    [SerializeField]
    private Text text;

    [SerializeField]
    private Button button;

    /// <summary>
    /// visible changes at the start of a slide, not at its end, so requests made during the slide
    /// in are queued and taps made during the slide out are ignored.
    /// </summary>
    private bool visible;
    private NotificationType currentType;
    private readonly Queue<NotificationType> waiting = new Queue<NotificationType>();

    private const float SHOWN_POS_X = 0f;
    private const float HIDDEN_POS_X = -600f;

    private void Awake()
    {
        if (Instance == null)
            Instance = this;
        else if (Instance != this)
            Destroy(gameObject);

        visible = false;
        panel.localPosition = new Vector3(HIDDEN_POS_X, panel.localPosition.y, panel.localPosition.z);
        panel.gameObject.SetActive(false);
    }

    private void Start()
    {
        button.onClick.AddListener(OnClick);
    }

    /// <summary>
    /// Shows the notification of <paramref name="type"/>, after the one on the screen if there is one.
    /// </summary>
    public void SwipeIn(NotificationType type)
    {
        if (visible)
        {
            waiting.Enqueue(type);
            return;
        }

        visible = true;
        currentType = type;
        // The text key is built from the enum name, for example NotifyGift for Gift.
        text.text = LocalizationText.GetText("Notify" + type.ToString());
        panel.DOKill();
        panel.gameObject.SetActive(true);
        panel.DOLocalMoveX(SHOWN_POS_X, 0.5f).SetEase(Ease.OutBack);
    }

    /// <summary>
    /// Tapping the notification.
    /// </summary>
    public void OnClick()
    {
        // A tap during the slide out does nothing, so each shown notification runs its action at
        // most once.
        if (!visible)
        {
            return;
        }

        switch (currentType)
        {
            case NotificationType.Gift:
                RegularGift.Instance.GetGift();
                break;
            case NotificationType.Rate:
                RateManager.Instance.Show();
                break;
            case NotificationType.IAP:
                IapQuestionManager.Instance.Show();
                break;
        }

        SwipeOut();
    }

    private void SwipeOut()
    {
        visible = false;
        panel.DOKill();
        panel.DOLocalMoveX(HIDDEN_POS_X, 0.5f).SetEase(Ease.InBack).OnComplete(() =>
        {
            panel.gameObject.SetActive(false);
            // The next notification is dequeued only after the panel is hidden, so it slides in
            // from the hidden position.
            if (!visible && waiting.Count > 0)
            {
                SwipeIn(waiting.Dequeue());
            }
        });
    }
}
