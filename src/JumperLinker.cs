/*
 * Static fields carry a minigame's result across scene loads, and this object persists between
 * scenes.
 */
using UnityEngine;

public class JumperLinker : MonoBehaviour {
    public static double wonGold;
    public static string chosen;
    public static int score;
    public static float speed;
    public static float distance;

    void Start() {
        DontDestroyOnLoad(this);
    }
}
