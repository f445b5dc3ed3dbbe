using UnityEngine;
using DG.Tweening;

/// <summary>
/// Slides the tutorial hint panel down into view from the top of the screen and back up out of it.
/// </summary>
public class TutorialSliderTweener : MonoBehaviour {

    public static TutorialSliderTweener Instance { get; private set; }

    private void Awake() {
        if (Instance == null) {
            Instance = this;
        }
        else if (Instance != this) {
            Destroy(gameObject);
        }
    }

    public void SlideDown() {
        float ratio = Screen.height / 800f;
        transform.DOMoveY(Screen.height - 150 * ratio, 0.5f).SetEase(Ease.OutBack);
    }

    public void SlideUp() {
        float ratio = Screen.height / 800f;
        transform.DOMoveY(Screen.height + 150 * ratio, 0.5f).SetEase(Ease.InBack);
    }
}
