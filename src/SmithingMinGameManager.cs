/*
 * Runs a timed tap mini-game. An indicator sweeps back and forth, and each Click scores if the
 * indicator sits between two boundaries, which then jump to a new random spot. A hit adds a point
 * and a second, narrows the allowed zone and fills a randomly chosen item image; a miss costs a
 * second. Update tints the indicator, counts down and lays out the green and red backgrounds from
 * the boundary positions. On timeout it shows the gold prize and freezes time. TakeGold copies the
 * results into SmithingLinker and loads the main scene.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class SmithingMinGameManager : MonoBehaviour {
    #region Variables
    private const int minDistance = 25;
    private const float startingTime = 30f;
    private const double PRIZE_THRESHOLD = 5; // 5 gold per second

    /// <summary>
    /// These are static but are reset in Start, so each scene load begins at score 0 with 30
    /// seconds.
    /// </summary>
    private static int score;
    private static float timeLeft;
    private static double wonGold;

    private static bool gameEnded;

    private Sequence indicatorMovement;

    public Transform indicator;
    public Transform leftBoundary;
    public Transform rightBoundary;
    public Transform gameOverPanel;
    public Text scoreText;
    public Text timeText;
    public Transform targetPos;
    public Transform startPos;
    public Transform endPos;
    public Image itemImage;
    public RectTransform greenBg;
    public RectTransform redBgLeft;
    public RectTransform redBgRight;
    public Sprite[] sprites;

    /// <summary>
    /// Upper bound on zone width; as an instance field it returns to 80 on each scene load.
    /// </summary>
    private int maxDistance = 80;
    #endregion

    private void Awake() {
        // Restores normal time in case the scene is entered with it still at 0, the value Freeze
        // sets.
        Time.timeScale = 1f;
        AudioManager.instance.PlayMinigameClip();
    }

    private void Start() {
        score = 0;
        timeLeft = startingTime;
        gameEnded = false;
        RefreshScore();
        ResetBoundaries();

        indicatorMovement = DOTween.Sequence();
        // Linear one-second sweeps to local x 150 and back to -150, looping until paused at game
        // over.
        indicatorMovement.Append(indicator.DOLocalMoveX(150, 1f).SetEase(Ease.Linear));
        indicatorMovement.Append(indicator.DOLocalMoveX(-150, 1f).SetEase(Ease.Linear));
        indicatorMovement.SetLoops(-1).Play();

        AssignSprite();
        SpriteAnimIn();
    }

    private void Update() {
        if (indicator.position.x >= leftBoundary.position.x && indicator.position.x <= rightBoundary.position.x) {
            indicator.GetComponent<Image>().color = Color.green;
        }
        else {
            indicator.GetComponent<Image>().color = Color.red;
        }

        timeLeft -= Time.deltaTime;
        // The format 00.### pads to two integer digits and keeps up to three decimals; for
        // example, 7.25 shows as 07.25.
        timeText.text = timeLeft > 0f ? timeLeft.ToString("00.###") : "00:000";

        SetupBackgroundAnchors();

        if (timeLeft < 0 && !gameEnded) {
            indicatorMovement.Pause();
            gameEnded = true;
            GameOverScreen();

            // Freeze waits 0.5 seconds, so the 0.35 second panel scale tween finishes before
            // timeScale 0 halts scaled tweens.
            StartCoroutine(Freeze());
        }
    }

    private IEnumerator Freeze() {
        yield return new WaitForSeconds(.5f);
        Time.timeScale = 0;
    }

    private IEnumerator ReAssignShowingImage() {
        SpriteAnimOut();
        yield return new WaitForSeconds(1.5f);
        // After sliding out, the image jumps back to startPos and slides in again with a new
        // sprite and an empty fill.
        itemImage.transform.position = startPos.position;
        AssignSprite();
        SpriteAnimIn();
    }

    private void AssignSprite() {
        int randomSprite = Random.Range(0, sprites.Length);

        itemImage.sprite = sprites[randomSprite];

        // A vertical fill starting at 0 lets each hit reveal another tenth of the item.
        itemImage.type = Image.Type.Filled;
        itemImage.fillMethod = Image.FillMethod.Vertical;

        itemImage.fillAmount = 0f;

        // Needs a child named Image, which gets the same sprite.
        itemImage.transform.Find("Image").GetComponent<Image>().sprite = sprites[randomSprite];
    }
    
    private void SpriteAnimIn() {
        itemImage.transform.DOMove(targetPos.position, 1.5f).SetEase(Ease.OutBack);
    }

    private void SpriteAnimOut() {
        itemImage.transform.DOMove(endPos.position, 1.5f).SetEase(Ease.InBack);
    }
    
    private void ResetBoundaries() {
        // Integer Random.Range excludes its max. With maxDistance 80, the left edge falls between
        // -150 and 71 and the width between 25 and 79, so the right edge reaches at most 71 + 79 =
        // 150, the end of the sweep. The same sum comes to 150 for any maxDistance.
        int random = Random.Range(-150, 152 - maxDistance);
        leftBoundary.DOLocalMoveX(random, .1f);
        rightBoundary.DOLocalMoveX(random + Random.Range(minDistance, maxDistance), .1f);
    }

    private void SetupBackgroundAnchors() {
        // Maps local x to an anchor fraction of 0.5 + x × 0.00228, so -150 gives 0.158 and 150
        // gives 0.842.
        greenBg.anchorMin = new Vector2((0.5f + leftBoundary.localPosition.x * .00228f), (.4f));
        greenBg.anchorMax = new Vector2((0.5f + rightBoundary.localPosition.x * .00228f), (.7f));
        greenBg.anchoredPosition = Vector2.zero;

        redBgLeft.anchorMin = new Vector2(.124f, .4f);
        redBgLeft.anchorMax = new Vector2(0.5f + leftBoundary.localPosition.x * .00228f, .7f);
        redBgLeft.anchoredPosition = Vector2.zero;

        redBgRight.anchorMin = new Vector2((0.5f + rightBoundary.localPosition.x * .00228f), .4f);
        redBgRight.anchorMax = new Vector2(.8766034f, .7f);
        redBgRight.anchoredPosition = Vector2.zero;
    }

    private void RefreshScore() {
        scoreText.text = string.Format(LocalizationText.GetText("ScoreKey"), score);
    }

    private void GameOverScreen() {
        if (GameManager.GoldPerSecondWithoutSellers < PRIZE_THRESHOLD) {
            // Rates below 5 gold per second count as 5. A score of 10 at rate 2 wins 5 × 10 ×
            // 6.666 = 333.3; at rate 20 it wins 1333.2.
            wonGold = PRIZE_THRESHOLD * score * 6.666;
        }
        else {
            wonGold = GameManager.GoldPerSecondWithoutSellers * score * 6.666;
        }

        gameOverPanel.gameObject.SetActive(true);
        gameOverPanel.Find("Outcome").GetComponent<Text>().text = LocalizationText.GetText("SmithingMiniGameGameOver");

        gameOverPanel.Find("Gold").Find("Text").GetComponent<Text>().text = string.Format(LocalizationText.GetText("Gold"), NumbersTools.Format(wonGold));

        gameOverPanel.DOScale(1f, 0.35f);
    }

    //UI BUTTONS
    public void Click() {
        // Clicks after the timer runs out are ignored.
        if (gameEnded) {
            return;
        }

        if (indicator.position.x >= leftBoundary.position.x && indicator.position.x <= rightBoundary.position.x) { //in the range
            score++;
            timeLeft += 1;

            SfxManager.Instance.PlayScoreSound();

            // Every second point narrows the zone's maximum width by 1, down to 30; the minimum
            // width stays 25.
            if (score % 2 == 0 && maxDistance > 30) {
                maxDistance--;
            }

            // Each hit adds 0.1, and the 0.99 threshold lets ten hits complete the item even if
            // the float sum lands just under 1. During the 1.5 second swap the fill stays full, so
            // hits still score but add no fill.
            if (itemImage.fillAmount < 0.99f) {
                if(itemImage.fillAmount > 0) {
                    // There is no jump on the first hit of a fresh item, while the fill is still
                    // 0.
                    itemImage.transform.DOJump(itemImage.transform.position, 5f, 1, 0.2f);
                }

                itemImage.fillAmount += 0.1f;

                if (itemImage.fillAmount >= 0.99f) {
                    StartCoroutine(ReAssignShowingImage());
                }
            }
        } else {
            timeLeft -= 1f;

            SfxManager.Instance.PlayErrorSound();

            if (itemImage.fillAmount < 0.99f && itemImage.fillAmount > 0) {
                itemImage.transform.DOShakePosition(0.2f, 5f, 10, 90, false, true);
            }
        }

        // The boundaries move after every click, hit or miss.
        ResetBoundaries();
        RefreshScore();
    }

    //ANIMATION EVENTS
    public void PlayForgingSound() {
        SfxManager.Instance.PlayForgingSound();
    }

    //UI BUTTONS
    public void TakeGold() {
        // Statics on SmithingLinker hand the result to the main scene, and time is unfrozen before
        // that scene loads.
        SmithingLinker.wonGold = wonGold;
        SmithingLinker.score = score;

        Time.timeScale = 1f;

        SceneManager.LoadScene("main");
    }
}
