/*
 * Runs an endless side-scrolling jump minigame in which the player moves right every frame, jumps
 * on a new touch and scores by passing reward triggers. Coroutines raise the speed and spawn
 * obstacles, while RenderMap lays ground segments ahead. Hitting an obstacle shows the gold prize
 * and freezes time, and TakeGold passes the result through JumperLinker and returns to the main
 * scene.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class JumperManager : MonoBehaviour {

	private Vector3 startPoint = new Vector3(-9, 0, 0);
	private Vector3 target;
	public float velocity;
	private bool grounded;
	private Vector3 last;
	public GameObject prefab, obstacle;
	private Rigidbody rb;
	private Animator anim;

	private float distance;
	private const double PRIZE_THRESHOLD = 5;


	[SerializeField]
	private Text distanceText, velocityText, scoreText;
	[SerializeField]
	private Transform gameOverPanel;
	private int score;
	private double wonGold;

	void Awake() {
		AudioManager.instance.PlayMinigameClip();
	}

	void Start () {
		rb = GetComponent<Rigidbody>();
		anim = GetComponent<Animator>();
		// Doubles game speed, so every scaled wait below, such as the 2-second acceleration step,
		// takes half as long in real time.
		Time.timeScale = 2;
		StartCoroutine(Acceleration());
		grounded = true;
		last = new Vector3(-5, -2.5f, 0f);
		StartCoroutine(RenderObstacles());
		RefreshScore();
		velocityText.text = velocity.ToString("0.##") + " m/s";
	}

	IEnumerator Acceleration() {
		while(true) {
			yield return new WaitForSeconds(2);
			velocity += 0.25f;
			velocityText.text = velocity.ToString("0.##") + " m/s";
		}
	}

	IEnumerator RenderObstacles() {
		yield return new WaitForSeconds(Random.Range(2.5f, 5));
		// Either 0 or 5, so an obstacle appears at y -0.35 or 4.65, 30 units ahead of the player;
		// the coroutine then restarts itself for the next one.
		int modif = 5 * Random.Range(0, 2);
		GameObject g = Instantiate(obstacle, new Vector3(transform.position.x + 30f, -0.35f + modif, 0f), Quaternion.Euler(new Vector3(0, 0, 0)));
		Destroy(g, 10);
		StartCoroutine(RenderObstacles());
	}

	IEnumerator Freeze() {
		yield return new WaitForSeconds(0.5f);
		Time.timeScale = 0;
	}
	
	void Update () {
		if(Input.touchCount > 0) {
			if(Input.GetTouch(0).phase == TouchPhase.Began) {
				Jump();
			}
		}
		RenderMap();
		RefreshStats();
		distance = Vector3.Distance(startPoint, transform.position);
		target = new Vector3(transform.position.x + 1f, transform.position.y, transform.position.z);
		// The target is only 1 unit ahead, so a single frame never moves the player more than 1
		// unit.
		transform.position = Vector3.MoveTowards(transform.position, target, Time.deltaTime * velocity);
	}

	public void Jump() {
		// A jump needs a Ground contact, no upward speed and a height near zero, which blocks
		// double jumps. The animation stays paused until the next Ground collision.
		if(grounded && rb.velocity.y < 0.01f && transform.position.y < 0.01f) {
			rb.AddForce(Vector3.up * 500f);
			grounded = false;
			anim.speed = 0f;
		}
	}

	private void OnTriggerEnter(Collider other) {
		if(other.transform.tag == "Reward") {
			score++;
			RefreshScore();
			SfxManager.Instance.PlayScoreSound();
		}
	}

	public void OnCollisionEnter(Collision collision) {
		if(collision.transform.tag == "Ground") {
			grounded = true;
			anim.speed = 1f;
		}
		if(collision.transform.tag == "Obstacle") {
			anim.speed = 0f;
			StartCoroutine(Freeze());
			GameOverScreen();
		}
	}

	private void RenderMap() {
		// Ground pieces are 20 units apart, and a new one is placed once the last one is less than
		// 20 units ahead.
		if(last.x - transform.position.x < 20) {
			GameObject g = Instantiate(prefab,new Vector3(last.x + 20f, last.y, last.z), Quaternion.Euler(Vector3.zero));
			Destroy(g, 10);
			last += Vector3.right * 20f;
		}
	}

	private void RefreshScore() {
		scoreText.text = string.Format(LocalizationText.GetText("ScoreKey"), score);
	}

	private void RefreshStats() {
		distanceText.text = ((int)distance).ToString("0.##") + " m";
	}

	private void GameOverScreen() {
		// The prize uses at least 5 gold per second: with 3 gps and a score of 4 it is 5*4*16 =
		// 320, and with 100 gps it is 6400.
		if(GameManager.GoldPerSecondWithoutSellers < PRIZE_THRESHOLD) {
			wonGold = PRIZE_THRESHOLD * score * 16.0;
		} else {
			wonGold = GameManager.GoldPerSecondWithoutSellers * score * 16.0;
		}
		JumperLinker.distance = distance;
		JumperLinker.speed = velocity;
		gameOverPanel.gameObject.SetActive(true);
		gameOverPanel.Find("Outcome").GetComponent<Text>().text = LocalizationText.GetText("MiniGamesGameOver");
		gameOverPanel.Find("Gold").Find("Text").GetComponent<Text>().text =
		string.Format(LocalizationText.GetText("Gold"), NumbersTools.Format(wonGold));
		gameOverPanel.DOScale(1, 0.35f);
	}

	public void TakeGold() {
		JumperLinker.wonGold = wonGold;
		JumperLinker.chosen = "gold";
		JumperLinker.score = score;
		// Freeze set timeScale to 0, so it is restored before the scene loads.
		Time.timeScale = 1f;
		SceneManager.LoadScene("main");
	}


}
