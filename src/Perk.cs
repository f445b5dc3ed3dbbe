using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A perk bought for rubies. Timed perks run for <see cref="Duration"/> seconds until <see cref="TurnOffDate"/>.
/// </summary>
public class Perk
{
    public Perk(string _name, int _price, string _description, double _duration, bool _isActive)
    {
        Name = _name;
        Price = _price;
        Description = _description;
        Duration = _duration;
        IsActive = _isActive;
        TurnOffDate = DateTime.MinValue;
        TimeLeft = 0;
    }

    /// <summary>
    /// A timed perk restored from the save: active only while its turn-off date is still ahead.
    /// </summary>
    public Perk(string _name, int _price, string _description, double _duration, bool _isActive, int _year, int _month, int _day, int _hour, int _minute, int _second)
        : this(_name, _price, _description, _duration, _isActive)
    {
        try
        {
            TurnOffDate = new DateTime(_year, _month, _day, _hour, _minute, _second);
        }
        catch (ArgumentOutOfRangeException)
        {
            TurnOffDate = DateTime.MinValue;
        }

        if (CorrectDateExists() && TurnOffDate > DateTime.Now)
        {
            TimeLeft = (int)(TurnOffDate - DateTime.Now).TotalSeconds;
        }
        else
        {
            IsActive = false;
        }
    }

    public string Name { get; private set; }
    public string Description { get; private set; }
    public int Price { get; set; }
    public double Duration { get; set; }
    public bool IsActive { get; set; }
    public DateTime TurnOffDate { get; set; }
    /// <summary>
    /// Seconds until a timed perk runs out.
    /// </summary>
    public int TimeLeft { get; set; }

    public bool CorrectDateExists()
    {
        return TurnOffDate != DateTime.MinValue;
    }

    public void SetStrings(string name, string description)
    {
        Name = name;
        Description = description;
    }

    /// <summary>
    /// Counts the perk down each second in <paramref name="text"/>; when time is up the perk is inactive,
    /// its text hidden and the gold per second recounted.
    /// </summary>
    public IEnumerator PerkTimer(Text text, int timeLeft)
    {
        TimeLeft = timeLeft;

        while (TimeLeft > 0)
        {
            int h = TimeLeft / 3600;
            int m = TimeLeft % 3600 / 60;
            int s = TimeLeft % 60;
            text.text = string.Format("{0}:{1}:{2}", h.ToString("D2"), m.ToString("D2"), s.ToString("D2"));
            yield return new WaitForSecondsRealtime(1f);
            TimeLeft--;
        }

        TimeLeft = 0;
        IsActive = false;
        text.gameObject.SetActive(false);
        GameManager.Instance.CountGoldPerSec();
    }
}
