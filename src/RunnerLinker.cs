/*
 * Static fields carry the runner minigame's result into the next scene, and the object itself
 * survives scene loads.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class RunnerLinker : MonoBehaviour
{

    public static double wonGold;
    public static string chosen;
    public static int score;
    public static float distance;

    private void Start()
    {
        DontDestroyOnLoad(this);
    }
}
