/*
 * Holds the speed-up skill's state only in static properties, readable without an instance;
 * nothing here sets them, so they start at false and 0.
 */
using UnityEngine;

public class SpeedUpSkillData : MonoBehaviour {
    public const float MULTIPLIER_GROWTH = 2.5f;

    #region Static Properties
    public static bool Available { get; set; }
    public static float ReloadTime { get; set; }
    public static float Cooldown { get; set; }
    public static float Multiplier { get; set; }
    public static float Duration { get; set; }
    public static float TimeLeft { get; set; }
    #endregion
}
