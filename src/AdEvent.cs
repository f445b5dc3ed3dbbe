/*
 * Reads once at startup whether the save holds the ad availability key.
 */
using UnityEngine;

public class AdEvent : MonoBehaviour
{
    public static bool adAvailable;

    private void Awake()
    {
        adAvailable = SaveManager.HasKey("AdEventAdAvailable");
    }
}
