/*
 * Slides a panel in from the right to count down GameManager's double profit time, and slides it
 * out once that time is over. SwipeIn and SwipeOut set buttonsVisible, which Update reads each
 * frame. While it is 1, Update rewrites the countdown, or starts the slide out once the time
 * reaches zero. Each slide kills the running tween first, so a reversal midway starts from the
 * panel's current position.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Double profit indicator: swipes in while GameManager's double profit time runs, showing the time left.
/// </summary>
public class ForgeNotify : MonoBehaviour
{
    public static ForgeNotify Instance { get; private set; }

    [SerializeField]
    private Transform panel;

    [SerializeField]
    private Text timeText;

    /// <summary>
    /// Number of indicators on the screen (0 or 1).
    /// </summary>
    public int buttonsVisible;

    private const float SHOWN_POS_X = 0f;
    private const float HIDDEN_POS_X = 600f;

    private void Awake()
    {
        if (Instance == null)
            Instance = this;
        else if (Instance != this)
            Destroy(gameObject);

        buttonsVisible = 0;
        // The panel starts off-screen and inactive, so the first SwipeIn animates in from the
        // hidden position.
        panel.localPosition = new Vector3(HIDDEN_POS_X, panel.localPosition.y, panel.localPosition.z);
        panel.gameObject.SetActive(false);
    }

    private void Update()
    {
        if (buttonsVisible == 0)
        {
            return;
        }

        if (GameManager.Instance.doubleProfitTime > 0f)
        {
            RefreshTime();
        }
        else
        {
            SwipeOut();
        }
    }

    public void SwipeIn()
    {
        // The text is refreshed even when the panel is already shown, so a repeated call updates
        // the time without replaying the slide.
        RefreshTime();

        if (buttonsVisible > 0)
        {
            return;
        }

        buttonsVisible = 1;
        panel.DOKill();
        panel.gameObject.SetActive(true);
        panel.DOLocalMoveX(SHOWN_POS_X, 0.5f).SetEase(Ease.OutBack);
    }

    /// <summary>
    /// Swipes in once the game has been set up, for double profit time carried over.
    /// </summary>
    public IEnumerator DelayedSwipeIn(bool[] forgeSwipeAllowed)
    {
        yield return new WaitForSeconds(1f);
        if (GameManager.Instance.doubleProfitTime > 0f)
        {
            SwipeIn();
        }
    }

    public IEnumerator WaitForSwipeOut(float delay)
    {
        yield return new WaitForSeconds(delay);
        SwipeOut();
    }

    private void SwipeOut()
    {
        if (buttonsVisible == 0)
        {
            return;
        }

        buttonsVisible = 0;
        panel.DOKill();
        // The panel is deactivated only when the slide ends; a SwipeIn during the slide kills this
        // tween, and its OnComplete then never runs.
        panel.DOLocalMoveX(HIDDEN_POS_X, 0.5f).SetEase(Ease.InBack).OnComplete(() => panel.gameObject.SetActive(false));
    }

    private void RefreshTime()
    {
        // Ceiling rounds up, so 0.2 seconds left shows 00:00:01; for example, 3725.4 becomes 3726,
        // which is 1 h, 2 min and 6 s, shown as 01:02:06.
        int timeLeft = (int)System.Math.Ceiling(GameManager.Instance.doubleProfitTime);
        if (timeLeft < 0)
        {
            timeLeft = 0;
        }
        int h = timeLeft / 3600;
        int m = timeLeft % 3600 / 60;
        int s = timeLeft % 60;
        timeText.text = string.Format(LocalizationText.GetText("DoubleProfitLeft"),
            string.Format("{0}:{1}:{2}", h.ToString("D2"), m.ToString("D2"), s.ToString("D2")));
    }
}
