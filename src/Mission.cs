/*
 * Holds one mission's type, progress value, target, reward and completion flag as a serializable
 * data object. The localized name and objective are set separately through ChangeLanguage.
 */
using ForgeCraftEnumerations;
using System;

[Serializable]
public class Mission
{
    /// <summary>
    /// Read only when a mission is built with arguments, so changing it affects only missions built
    /// afterwards.
    /// </summary>
    public static int DefaultReward = 2;

    /// <summary>
    /// Leaves every property at its default, so Index is 0 rather than -1 and Reward is 0.
    /// </summary>
    public Mission() { }

    public Mission(MissionType _type, double _threshold, int _nameStringIndex, double _startingValue = 0, int _index = -1)
    {
        Type = _type;
        Index = _index;
        Threshold = _threshold;
        NameStringIndex = _nameStringIndex;

        //control values
        StartingValue = _startingValue;
        // Progress begins at the starting value; starting at 5 with a threshold of 10 leaves 5 to
        // go.
        ActualValue = StartingValue;

        Reward = DefaultReward;
        Completed = false;

    }

    public MissionType Type { get; set; }
    public string Name { get; set; }
    public string Objective { get; set; }
    public double StartingValue { get; set; }
    public double ActualValue { get; set; }
    public int Index { get; set; }
    public double Threshold { get; set; }
    public int Reward { get; set; }
    public bool Completed { get; set; }
    public int NameStringIndex { get; set; }

    public void ChangeLanguage(string name, string objective)
    {
        Name = name;
        Objective = objective;
    }


    /// <summary>
    /// Checks to see if the mission achieved its threshold. If so, mark as complete.
    /// </summary>
    public bool CheckForCompletion()
    {
        // Equality counts as done, so 10 against a threshold of 10 returns true; Completed is
        // never cleared here.
        if (ActualValue >= Threshold)
        {
            Completed = true;
            return true;
        }
        return false;
    }

}
