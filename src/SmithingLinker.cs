/*
 * Static fields carry mini-game gold and score; this object survives scene loads.
 */
using UnityEngine;

public class SmithingLinker : MonoBehaviour {
    public static double wonGold;
    public static int score;

    private void Start() {
        DontDestroyOnLoad(this);
    }
}
