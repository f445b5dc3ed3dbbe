/*
 * Shows one message at a time on a text object and hides it after the given seconds of real time,
 * so Time.timeScale does not change the delay; the first instance becomes Instance and any later
 * duplicate destroys its GameObject.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A short message shown on the screen for a while.
/// </summary>
public class Toast : MonoBehaviour
{
    public static Toast Instance { get; private set; }

    [SerializeField]
    private Text toastText;

    private Coroutine hideCoroutine;

    private void Awake()
    {
        if (Instance == null)
            Instance = this;
        else if (Instance != this)
            Destroy(gameObject);
    }

    public void ShowToast(string message, float seconds)
    {
        // Stops the earlier hide so it cannot cut the new message short.
        if (hideCoroutine != null)
        {
            StopCoroutine(hideCoroutine);
        }

        toastText.text = message;
        toastText.gameObject.SetActive(true);
        hideCoroutine = StartCoroutine(Hide(seconds));
    }

    private IEnumerator Hide(float seconds)
    {
        yield return new WaitForSecondsRealtime(seconds);
        toastText.gameObject.SetActive(false);
        hideCoroutine = null;
    }
}
