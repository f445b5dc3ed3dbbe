/*
 * Runs an endless-runner minigame: the object moves forward along x at a velocity that rises 0.25
 * every two seconds, 40-unit map pieces are added ahead of it, and obstacles appear 30 units ahead
 * in one of three lanes at shrinking intervals. Reward triggers raise the score. Leaving the
 * camera view shows the game-over panel with gold derived from the score, and TakeGold hands the
 * result to RunnerLinker and loads the main scene.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;

public class RunnerManager : MonoBehaviour {
	private Vector3 startPoint = new Vector3 (-6, 0f, 0);
	private Vector3 target;
	private Vector3 mapLast;
	public GameObject[] prefabs;
	public float velocity = 1;
	/// <summary>
	/// At most one of onLeft and onRight is true, and neither being true means the middle lane.
	/// </summary>
	private bool onLeft = false;
	private bool onRight = false;

    private const double PRIZE_THRESHOLD = 5;

    private double wonGold = 0;

    [SerializeField]
    private Text scoreText;

    [SerializeField]
    private Transform gameOverPanel;

    private int score;

    private float distance;

    private int dingCounter;

    void Awake()
    {
        AudioManager.instance.PlayMinigameClip();
    }
    // Use this for initialization
    void Start () {
        mapLast = Vector3.zero;
		        // we want the game to start at 2 times normal speed!
        Time.timeScale = 2f;
        score = 0;

		// Scaled waits pass twice as fast under timeScale 2, so the first obstacle comes after
		// about 1.5 real seconds.
		StartCoroutine (SpawnObstacles(3, 1.5f));
		StartCoroutine (Acceleration());

        RefreshScore();
        dingCounter = 0;
    }

    IEnumerator Acceleration()
    {
	    while(true){
			yield return new WaitForSeconds(2F);
			velocity += 0.25F;
		}
    }

    // Update is called once per frame
    void Update ()
	{
		RenderMap ();

        distance = Vector3.Distance(startPoint, transform.position);

        target = new Vector3 (transform.position.x + 1, transform.position.y, transform.position.z);	
		// The step is deltaTime times velocity, but MoveTowards never passes the point one unit
		// ahead, so one unit per frame is the most.
		transform.position = Vector3.MoveTowards (transform.position, target, Time.deltaTime *velocity);
		CheckForGameOver ();

	}

	public void BankLeft()
	{
		if(onLeft || gameOverPanel.gameObject.activeSelf)
			return;
		if (!onRight) 
			onLeft = true;

		onRight = false;

		transform.position += new Vector3 (0f, 0f, 3);
	}

	public void BankRight()
	{
		if(onRight || gameOverPanel.gameObject.activeSelf)
			return;		
		if (!onLeft) 
			onRight = true;
		
		onLeft = false;

		transform.position -= new Vector3 (0f, 0f, 3);
	}

	public void CreateObstacle()
	{
		// Int Range gives -1, 0 or 1, so z is -3, 0 or 3, the same lane step that BankLeft and
		// BankRight use.
		float offset = Random.Range (-1, 2)*3;
		Vector3 pos = new Vector3 (transform.position.x + 30, 0, offset);
		var obstacle = Instantiate (prefabs [0], pos, Quaternion.Euler (new Vector3 (0, 0, 0)));
		Destroy (obstacle, 40f);
	}

    IEnumerator Freeze()
    {
        yield return new WaitForSeconds(0.5f);
        // Play continues for half a scaled second before timeScale 0 stops it, and TakeGold
        // restores 1.
        Time.timeScale = 0;
	}

	void CheckForGameOver()
	{
		Vector3 viewPos = Camera.main.WorldToViewportPoint(transform.position);
		bool isVisible = viewPos.z > 0 && viewPos.x > 0 && viewPos.x < 1 && viewPos.y > 0 && viewPos.y < 1;

		if (!isVisible && Time.timeSinceLevelLoad > 3)
        {
            StartCoroutine(Freeze());
            GameOverScreen();
        }

	}

    void RefreshScore()
    {
        scoreText.text = string.Format(LocalizationText.GetText("ScoreKey"), score);
    }

    void RenderMap()
    {
        // Vector2.Distance ignores z, so lane changes don't matter, and a piece is added whenever
        // the player is within 40 units of the last one.
        if (Vector2.Distance(mapLast, transform.position) < 40)
        {
            
            GameObject map = Instantiate(prefabs[1], new Vector3(mapLast.x + 40, mapLast.y, mapLast.z), Quaternion.Euler(Vector3.zero));
            Destroy(map, 25f);
            mapLast += Vector3.right * 40;
        }

    }

	IEnumerator SpawnObstacles(float startDelay, float spawnDelay, bool recursiveCall = false)
	{
		yield return new WaitForSeconds (startDelay);
		// Starting from 1.5, the interval drops 0.01 per spawn until it reaches about 0.3, roughly
		// 120 spawns, and then stays fixed.
		while (spawnDelay > 0.3f)
		{
			CreateObstacle ();
			spawnDelay -= 0.01f;
			yield return new WaitForSeconds (spawnDelay);
		}
		while(true)
		{
			CreateObstacle ();
			yield return new WaitForSeconds (spawnDelay);
		}

	}

    void OnCollisionEnter(Collision col)
    {
        if(col.transform.tag == "Obstacle")
        {
            print(col.transform.name);
        }
    }

    void OnTriggerEnter(Collider col)
    {
        if(col.transform.tag == "Reward")
        {
            score++;
            RefreshScore();

            dingCounter++;
            if (dingCounter == 3)
            {
                SfxManager.Instance.PlayScoreSound();
                dingCounter = 0;
            }
        }
    }

    void GameOverScreen()
    {
        // Income is floored at 5: a score of 10 at 2 gold per second gives 5 * 10 * 4.8 = 240.
        if(GameManager.GoldPerSecondWithoutSellers < PRIZE_THRESHOLD)
        {
            wonGold = PRIZE_THRESHOLD * score * 4.8;
        }else
        wonGold = GameManager.GoldPerSecondWithoutSellers*score*4.8;
        RunnerLinker.distance = distance;

        gameOverPanel.gameObject.SetActive(true);

        gameOverPanel.Find("Outcome").GetComponent<Text>().text = LocalizationText.GetText("MiniGamesGameOver");

        gameOverPanel.Find("Gold").Find("Text").GetComponent<Text>().text = string.Format(LocalizationText.GetText("Gold"), NumbersTools.Format(wonGold));
        gameOverPanel.DOScale(1f, 0.35f);

    }

    public void TakeGold()
    {
        // RunnerLinker's statics outlive the scene load, so they carry the result to the main
        // scene.
        RunnerLinker.wonGold = wonGold;
        RunnerLinker.chosen = "gold";
        RunnerLinker.score = score;

        Time.timeScale = 1;
        SceneManager.LoadScene("main");
    }

}
