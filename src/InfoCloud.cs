using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows a short-lived "+value" label and a sparks effect. State is static, and coroutines run on
/// the last instance to Awake.
/// </summary>
public class InfoCloud : MonoBehaviour {
    
    public static InfoCloud Instance { get; private set; }

    private static Text infoText;
    private static Coroutine deactivateCoroutine;
    private static ParticleSystem sparks;
    private const int DIST = 10;

    void Awake() {
        Instance = this;
        infoText = GameObject.Find("Canvas").transform.Find("ParentObject").Find("InfoText").GetComponent<Text>();
        sparks = GameObject.Find("SparksClick").GetComponent<ParticleSystem>();
    }

	void Start () {
        infoText.gameObject.SetActive(false);
	}

	public static void ShowIncomeCloud(string value, Vector2 pos) {
        // Stop the earlier hide timer so the new label gets its full 0.5 s and an older timer
        // cannot hide it.
        if(deactivateCoroutine != null)
            Instance.StopCoroutine(deactivateCoroutine);
        deactivateCoroutine = Instance.StartCoroutine(Deactivate());
        // Integer Random.Range excludes its maximum, so DIST+1 gives an inclusive jitter of
        // -10..10.
        infoText.transform.localPosition = new Vector3(pos.x + Random.Range(-DIST, DIST+1), pos.y + Random.Range(-DIST, DIST+1));
        infoText.gameObject.SetActive(true);
        infoText.text = "+" + value;
    }

    public static void ShowSparkles() {
        // Skipped while playing, so rapid clicks do not restart the effect.
        if(!sparks.isPlaying) {
            sparks.transform.rotation = Quaternion.Euler(Random.Range(-90f, -45f), Random.Range(180f, 360f), 0f);
            sparks.Play();
        }
    }
    static System.Collections.IEnumerator Deactivate()
    {
        yield return new WaitForSecondsRealtime(0.5f);
        infoText.gameObject.SetActive(false);
    }
    public static Vector2 WorldToCanvasPosition(RectTransform canvas, Camera camera, Vector3 position)
    {
        //Vector position (percentage from 0 to 1) considering camera size.
        //For example (0,0) is lower left, middle is (0.5,0.5)
        Vector2 temp = camera.WorldToViewportPoint(position);

        //Calculate position considering our percentage, using our canvas size
        //So if canvas size is (1100,500), and percentage is (0.5,0.5), current value will be (550,250)
        temp.x *= canvas.sizeDelta.x;
        temp.y *= canvas.sizeDelta.y;

    //The result is ready, but, this result is correct if canvas recttransform pivot is 0,0 - left lower corner.
    //So offset it by the pivot.

    temp.x -= canvas.sizeDelta.x * canvas.pivot.x;
    temp.y -= canvas.sizeDelta.y * canvas.pivot.y;

    // The result is kept within x -180..180 and y -55..200 canvas units.
    if (temp.x < -180)
    {
        temp.x = -180;
    }
    else if (temp.x > 180)
    {
        temp.x = 180;
    }

    if (temp.y < -55)
    {
        temp.y = -55;
    }
    else if (temp.y > 200)
    {
        temp.y = 200;
    }

    return temp;
}
}
