/*
 * Drives the blacksmith character in the forge scene through three modes that share the move flag,
 * currentTarget and targetReachedCoroutine. In the autonomous loop, Move(delay, action) picks a
 * target and Update walks toward it. TargetReached then polls for arrival, plays the action's
 * animation and effects, and schedules Move again with a different random action once the
 * animation length has passed. When SettingsMenu.bsControl is set, taps on tagged forge objects
 * send the character to a station, where ActivityLoop repeats that action indefinitely. Otherwise
 * a touch held 0.8 seconds over the floor lifts and drags the character, and releasing it resumes
 * the autonomous loop. Most mode changes begin with StopAllCoroutines, which ends the chain that
 * was running.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class SmithManager : MonoBehaviour {
    public static SmithManager Instance { get; private set; }

    /// <summary>
    /// Values 0 to 2 double as indices into actionPoints. Idle (3) has no fixed point and walks to
    /// a random or tapped floor position instead. Random.Range(0, 4) can pick any of the four.
    /// </summary>
    private enum Action {
        Forging = 0,
        Cooling = 1,
        Heating = 2,
        Idle = 3
    }

    [SerializeField]
    private ParticleSystem smokeParticle;
    [SerializeField]
    private ParticleSystem sparksParticle;
    [SerializeField]
    private ParticleSystem fireworksParticle;

    private Vector3[] randomMovePoints;
    /// <summary>
    /// Station positions for Forging, Cooling and Heating, in enum order; every target uses the
    /// same walking height of 5.1.
    /// </summary>
    private Vector3[] actionPoints = new Vector3[] { new Vector3(2.75f, 5.1f, .45f), new Vector3(2.95f, 5.1f, 2.04f), new Vector3(2.4f, 5.1f, 4.4f) };

    /// <summary>
    /// Latest arrival-polling or activity-loop coroutine, kept so that a tap on a station can stop
    /// it.
    /// </summary>
    private Coroutine targetReachedCoroutine;
    private Coroutine currentTouchMove;

    private Animator animator;
    /// <summary>
    /// Animation length of the action just started, used as the delay before the next autonomous
    /// move.
    /// </summary>
    private float awaitTime;
    /// <summary>
    /// Walking speed in world units per second; it is also the per-second factor for the rotation
    /// Slerp.
    /// </summary>
    private float velocity = 2;

    private Vector3 currentTarget;

    private bool move;
    private bool touchedMove;

    /// <summary>
    /// Seconds a touch must be held in drag mode before the character is lifted. accumulatedTime
    /// counts toward this and resets on release.
    /// </summary>
    private float holdTime = .8f;
    private float accumulatedTime;
    /// <summary>
    /// True while the character is lifted and being dragged, so the lift setup runs once per hold
    /// and the release code knows to put it back.
    /// </summary>
    private bool cancelledAnimator;

    private void Awake() {
        if (Instance == null) {
            Instance = this;
        }
        else if (Instance != this) {
            Destroy(gameObject);
        }
    }

    private void Start() {
        randomMovePoints = new Vector3[] { new Vector3(0, 5.1f, 0), new Vector3(1, 5.1f, 1), new Vector3(-1, 5.1f, -1), new Vector3(1.9f, 5.1f, -2.05f),
                                           new Vector3(-0.66f, 5.1f, 2.51f), new Vector3(-2.55f, 5.1f, -2.44f), new Vector3(-3.5f, 5.1f, 2) };

        animator = GetComponent<Animator>();

        // The autonomous loop starts only when no BlacksmithControlSet save key exists; otherwise
        // the character waits for touches or a call to SwitchControl.
        if (!SaveManager.HasKey("BlacksmithControlSet")) {
            StartCoroutine(Move(0f, (Action)Random.Range(0, 4)));
        }
    }

    private void Update() {
        if (move) {
            // MoveTowards never overshoots, so the position ends exactly on currentTarget, which
            // the arrival checks compare with ==.
            transform.position = Vector3.MoveTowards(transform.position, currentTarget, Time.deltaTime * velocity);

            Vector3 relativePos = (currentTarget - transform.position).normalized;
            // The character turns to face away from the direction of its target, easing round with
            // Slerp rather than snapping.
            Quaternion rotation = Quaternion.LookRotation(relativePos * -1f);

            transform.rotation = Quaternion.Slerp(transform.rotation, rotation, Time.deltaTime * velocity);
        }

        if (Input.touchCount > 0) {
            if (SettingsMenu.bsControl) {
                RaycastHit hit;
                Ray ray = Camera.main.ScreenPointToRay(Input.GetTouch(0).position);

                if (Physics.Raycast(ray, out hit)) {
                    // This runs on every frame the touch is down and the ray hits something, so
                    // the previous move chain is cancelled and restarted each frame until the
                    // finger lifts.
                    StopAllCoroutines();

                    if (hit.transform.tag == "ForgeFloor") {
                        // A floor tap walks the character to the touched point at walking height,
                        // where it stands idle.
                        currentTouchMove = StartCoroutine(Move(new Vector3(hit.point.x, 5.1f, hit.point.z), Action.Idle));
                    }
                    else if (hit.transform.tag == "ForgeAnvil") {
                        currentTouchMove = StartCoroutine(Move(actionPoints[(int)Action.Forging], Action.Forging));
                        StopCoroutine(targetReachedCoroutine);
                    }
                    else if (hit.transform.tag == "ForgeBucket") {
                        currentTouchMove = StartCoroutine(Move(actionPoints[(int)Action.Cooling], Action.Cooling));
                        StopCoroutine(targetReachedCoroutine);
                    }
                    else if (hit.transform.tag == "ForgeFurnace") {
                        currentTouchMove = StartCoroutine(Move(actionPoints[(int)Action.Heating], Action.Heating));
                        StopCoroutine(targetReachedCoroutine);
                    }                    
                }
            }
            else {
                // Drag mode sums the touch's frame deltas and does nothing until the total reaches
                // holdTime.
                accumulatedTime += Input.GetTouch(0).deltaTime;

                if (accumulatedTime >= holdTime) {
                    RaycastHit hit;
                    Ray ray = Camera.main.ScreenPointToRay(Input.GetTouch(0).position);

                    // Dragging happens only over the floor and only while no menu panel is open.
                    if (Physics.Raycast(ray, out hit) && hit.transform.tag == "ForgeFloor" && !MenuButtons.Instance.IsAnyPanelActive()) {
                        if (!cancelledAnimator) {
                            StopAllCoroutines();
                            move = false;
                            animator.SetTrigger("Idle");
                            cancelledAnimator = true;
                            // Lifts the character by 2 units, from 5.1 to 7.1, the same height the
                            // drag Lerp below aims at.
                            transform.position += Vector3.up * 2;
                            transform.rotation = Quaternion.Euler(new Vector3(0, 30, 0));
                        }

                        // A Lerp factor of deltaTime closes a fraction of the gap each frame, so
                        // the character trails the finger instead of jumping to it.
                        transform.position = Vector3.Lerp(transform.position, new Vector3(hit.point.x, 7.1f, hit.point.z), Time.deltaTime);
                    }
                }

                if (Input.GetTouch(0).phase == TouchPhase.Ended) {
                    if (cancelledAnimator) {
                        cancelledAnimator = false;
                        // Release restarts the autonomous loop at once with a random action and
                        // drops the character back to walking height.
                        StartCoroutine(Move(0f, (Action)Random.Range(0, 4)));
                        transform.position = new Vector3(transform.position.x, 5.1f, transform.position.z);
                    }

                    accumulatedTime = 0f;
                }
            }
        }
    }

    /// <summary>
    /// Both branches clear all running coroutines. Returning control to the game also restarts the
    /// autonomous loop; taking user control leaves the character where it is until a touch.
    /// </summary>
    public void SwitchControl(bool userControl) {
        if (userControl) {
            StopAllCoroutines();
        }
        else {
            StopAllCoroutines();
            StartCoroutine(Move(0f, (Action)Random.Range(0, 4)));
        }
    }

    private IEnumerator TargetReached(Action action) {
        // Polls every 0.1 seconds. If the character has not arrived but is still moving, the check
        // at the end starts a fresh copy of this coroutine.
        yield return new WaitForSeconds(0.1f);

        if (transform.position == currentTarget) {
            move = false;

            switch (action) {
                case Action.Forging:
                    transform.rotation = Quaternion.Euler(0, -90, 0);
                    animator.SetTrigger("Forging");
                    
                    // Forging also schedules the mid-animation idle break and the spark bursts;
                    // 20.28 seconds is the wait before the next move.
                    awaitTime = 20.28f;

                    StartCoroutine(IdleInterrupt());
                    StartCoroutine(SparksParticle());
                    break;
                case Action.Cooling:
                    transform.rotation = Quaternion.Euler(0, -90, 0);
                    animator.SetTrigger("Cooling");

                    StartCoroutine(SteamParticle());
                    
                    awaitTime = 9.201f;
                    break;
                case Action.Heating:
                    transform.rotation = Quaternion.Euler(0, -90, 0);
                    animator.SetTrigger("Heating");
                    awaitTime = 29f;
                    break;
                case Action.Idle:
                    animator.SetTrigger("Idle");
                    awaitTime = 2.95f;
                    break;
                default:
                    Debug.LogWarning("Not found action: " + action);
                    break;
            }

            Action newAction;

            // Rerolls until the new action differs from the current one, so after Cooling the next
            // action is Forging, Heating or Idle, each equally likely.
            do {
                newAction = (Action)Random.Range(0, 4);
            }
            while (newAction == action);

            StartCoroutine(Move(awaitTime, newAction));
        }

        // After an arrival, move is false, so polling stops here.
        if (move) {
            StartCoroutine(TargetReached(action));
        }
    }

    /// <summary>
    /// Arrival check for tapped targets. A station action hands over to ActivityLoop instead of
    /// choosing a new action, and Idle just stands.
    /// </summary>
    private IEnumerator TouchedTargetReached(Action action) {
        yield return new WaitForSeconds(0.1f);

        if (transform.position == currentTarget) {
            move = false;

            if (action != Action.Idle) {
                switch (action) {
                    case Action.Forging:
                        targetReachedCoroutine = StartCoroutine(ActivityLoop(Action.Forging, 0f));
                        break;
                    case Action.Cooling:
                        targetReachedCoroutine = StartCoroutine(ActivityLoop(Action.Cooling, 0f));
                        break;
                    case Action.Heating:
                        targetReachedCoroutine = StartCoroutine(ActivityLoop(Action.Heating, 0f));
                        break;
                }
            }
            else {
                animator.SetTrigger("Idle");
            }
        }

        if (move) {
            StartCoroutine(TouchedTargetReached(action));
        }
    }

    /// <summary>
    /// Waits, plays the action, then restarts itself with the animation length as the delay, so a
    /// station action repeats until coroutines are stopped. The first call passes 0 so it starts at
    /// once.
    /// </summary>
    private IEnumerator ActivityLoop(Action action, float delay) {
        yield return new WaitForSeconds(delay);

        switch (action) {
            case Action.Forging:
                transform.rotation = Quaternion.Euler(0, -90, 0);
                animator.SetTrigger("Forging");

                delay = 20.28f;

                StartCoroutine(IdleInterrupt());
                StartCoroutine(SparksParticle());
                break;
            case Action.Cooling:
                transform.rotation = Quaternion.Euler(0, -90, 0);
                animator.SetTrigger("Cooling");

                StartCoroutine(SteamParticle());

                delay = 9.201f;
                break;
            case Action.Heating:
                transform.rotation = Quaternion.Euler(0, -90, 0);
                animator.SetTrigger("Heating");

                delay = 29f;
                break;
            default:
                Debug.LogWarning("Not found action: " + action);
                break;
        }

        targetReachedCoroutine = StartCoroutine(ActivityLoop(action, delay));
    }

    private IEnumerator Move(Vector3 target, Action action) {
        // This yields before targetReachedCoroutine is reassigned. A caller's
        // StopCoroutine(targetReachedCoroutine) made right after starting this coroutine therefore
        // acts on the previous handle, not on the one created here.
        yield return new WaitForSeconds(0f);
        // Any steam left from Cooling stops when walking starts.
        smokeParticle.Stop();
        currentTarget = target;
        targetReachedCoroutine = StartCoroutine(TouchedTargetReached(action));
        move = true;
        animator.SetTrigger("Moving");
    }

    private IEnumerator Move(float delay, Action action) {
        yield return new WaitForSeconds(delay);
        smokeParticle.Stop();

        if (action != Action.Idle) {
            // Non-idle actions walk to their station; for example, Heating (2) uses the third
            // entry of actionPoints.
            currentTarget = actionPoints[((int)action)];
        }
        else {
            currentTarget = randomMovePoints[Random.Range(0, randomMovePoints.Length)];
        }

        targetReachedCoroutine = StartCoroutine(TargetReached(action));
        move = true;
        animator.SetTrigger("Moving");
    }

    private IEnumerator IdleInterrupt() {
        // Within the 20.28 second forging wait: goes idle at 8.665 seconds for 2.95 seconds, then
        // forges again with a second round of sparks.
        yield return new WaitForSeconds(8.665f);
        animator.SetTrigger("Idle");
        yield return new WaitForSeconds(2.95f);
        animator.SetTrigger("Forging");
        StartCoroutine(SparksParticle());
    }

    private IEnumerator SteamParticle() {
        smokeParticle.Play();
        // Each wait is 3 seconds, so steam plays at 0, 3 and 6 seconds.
        yield return new WaitForSeconds(.5f * 2 * 3f);
        smokeParticle.Play();
        yield return new WaitForSeconds(.5f * 2 * 3f);
        smokeParticle.Play();
    }

    private IEnumerator SparksParticle() {
        // One 1.75 second WaitForSeconds is reused for every gap, so the bursts fall at 0.75, 2.5,
        // 4.25, 6.0 and 7.75 seconds.
        var sevenQuarters = new WaitForSeconds(.875f * 2);

        yield return new WaitForSeconds(.375f * 2f);

        PlaySparksParticle();

        yield return sevenQuarters;

        PlaySparksParticle();

        yield return sevenQuarters;

        PlaySparksParticle();

        yield return sevenQuarters;

        PlaySparksParticle();

        yield return sevenQuarters;

        PlaySparksParticle();
    }
    
    private void PlaySparksParticle() {
        // Fireworks join a burst only while the static fireworksEnabled flag is set; sparks always
        // play.
        if (FireworksParticleManager.fireworksEnabled) {
            fireworksParticle.Play();
        }
        sparksParticle.Play();
    }

    /// <summary>
    /// These forward to SfxManager.Instance, which must exist in the scene.
    /// </summary>
    public void PlayForgingSound() {
        SfxManager.Instance.PlayForgingSound();
    }

    public void PlaySizzleSound() {
        SfxManager.Instance.PlaySizzleSound();
    }

    public void PlayHmmSound() {
        SfxManager.Instance.PlayHmmSound();
    }

    public void PlayStepSound() {
        SfxManager.Instance.PlayStepSound();
    }
}
