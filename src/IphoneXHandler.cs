/*
 * Holds anchor constants and switches a shared UI RectTransform between two layouts.
 */
using UnityEngine;

public class IphoneXHandler : MonoBehaviour {

    public static bool IsIPhoneX = false;

    public const float AnchorMin = 0.04339409f;
    public const float AnchorMax = 0.966f;  

	void Start () {
		
	}

    static RectTransform UiRect {get;set;}

    /// <summary>
    /// Both layouts keep the bottom anchor at 0.0434. With a banner the top anchor drops from 0.966
    /// to 0.89032, and the offset is zeroed in both cases.
    /// </summary>
    public static void SetUiAnchors(bool bannerEnabled) {
        if(!bannerEnabled) {
            UiRect.anchorMin = new Vector2(0f, AnchorMin);
            UiRect.anchorMax = new Vector2(1f, AnchorMax);
            UiRect.anchoredPosition = Vector2.zero;
        }
        else {
            UiRect.anchorMin = new Vector2(0f, AnchorMin);
            UiRect.anchorMax = new Vector2(1f, 0.89032f);
            UiRect.anchoredPosition = Vector2.zero;
        }
    }
}
