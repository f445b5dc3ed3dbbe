/*
 * Animates buttons in a multiplier panel whose children are named after UpgradeMultiplier values.
 * SetPositions puts the first four named children back at their local origin. OnStartShuffle moves
 * the first N of them to the front of the sibling order. Shuffle dips a target down and back up
 * and makes it the first sibling, or just reorders it at once when it is inactive. The coroutine
 * runs on the static Instance that Start sets.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class BuyMultiplierButton : MonoBehaviour
{
    private static float moveAmount;
    private const float DURATION = 0.25f;

    private static BuyMultiplierButton Instance { get; set; }
    
    void Start()
    {
        Instance = this;
        // This is 50 pixels at a screen height of 800, so a 1600-pixel screen moves 100.
        moveAmount = 50 * (Screen.height / 800f);
    }

    public static void SetPositions(Transform multiPanel)
    {
        // The enum must have at least four values, each matching a child name, or Find returns
        // null.
        for (int i = 0; i < 4; i++)
        {
            multiPanel.Find(((ForgeCraftEnumerations.UpgradeMultiplier) i).ToString()).localPosition = Vector3.zero;
        }
    }

    public static void OnStartShuffle(Transform multiPanel, int currentUpgradeMultiplier)
    {
        for (int i = 0; i < currentUpgradeMultiplier; i++)
        {
            multiPanel.Find(((ForgeCraftEnumerations.UpgradeMultiplier) i).ToString()).SetAsFirstSibling();
        }
    }

    public static void Shuffle(Transform target)
    {
        if (target.gameObject.activeInHierarchy)
        {
            Instance.StartCoroutine(PerformShuffle(target));
        }
        else
        {
            target.SetAsFirstSibling();
        }
    }

    private static IEnumerator PerformShuffle(Transform target)
    {
        target.DOMove(target.position - new Vector3(0, moveAmount, 0), DURATION);
        yield return new WaitForSeconds(DURATION);
        // After the wait the target sits at the lowered position, so adding moveAmount brings it
        // back. The sibling order changes as the upward move begins, not after it ends.
        target.DOMove(target.position + new Vector3(0, moveAmount, 0), DURATION);

        target.SetAsFirstSibling();
    }
}
