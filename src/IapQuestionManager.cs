/*
 * Offers a ruby purchase once, to players whose worth exceeds 100000. Start schedules an in-game
 * notification, Show opens the question panel and records that the player was asked, and Answer
 * opens the ruby shop on yes before closing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class IapQuestionManager : MonoBehaviour {

	public static IapQuestionManager Instance { get; private set; }
	[SerializeField]
	private Transform panel;

	private void Awake() {
		Instance = this;
	}
	void Start ()
        {
            if (!SaveManager.HasKey("AlreadyAskedIAP") && GameManager.Instance.GetWorth() > 100000)
            {
                StartCoroutine(DelayedNotif());
            }
            
	}

    IEnumerator DelayedNotif() {
        
        // A real-time wait of 2 to 5 minutes, so a changed Time.timeScale neither stretches nor
        // stops it.
        yield return new WaitForSecondsRealtime(Random.Range(120f,300f));
        InGameNotify.Instance.SwipeIn(InGameNotify.NotificationType.IAP);
    }

	public void Show() {
        SaveManager.SetString("AlreadyAskedIAP", "true");
        PanelToggle.OpenPanel(panel, PanelToggle.TransformMode.Scale);
        panel.Find("Text").GetComponent<Text>().text = LocalizationText.GetText("BuyIAPQuestion");
    }

	public void Answer(bool buy) {
		if(buy) {
			MenuButtons.Instance.ShopRubies();
		}
		Close();
	}

	public void Close() {
		PanelToggle.ClosePanel(panel, PanelToggle.TransformMode.Scale);
	}
}
