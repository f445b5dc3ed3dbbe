using System;
using System.Globalization;

public static class NumbersTools
{
    private static readonly string[] shortSuffixes = { "", "K", "M", "B", "T" };

    /// <summary>
    /// Short form of a number: at most two decimals, a suffix per thousandfold:
    /// K, M, B, T, then aa, ab, ... az, ba, ... (1e15 is 1aa).
    /// </summary>
    public static string Format(double number)
    {
        if (double.IsNaN(number) || double.IsInfinity(number))
        {
            return number.ToString(CultureInfo.InvariantCulture);
        }
        if (number < 0)
        {
            return "-" + Format(-number);
        }

        int thousands = 0;
        double value = number;
        while (value >= 1000)
        {
            value /= 1000;
            thousands++;
        }

        // Cut (not round) to two decimals; the small epsilon absorbs the divisions' error.
        value = Math.Floor(value * 100 + 1e-6) / 100;
        if (value >= 1000)
        {
            value /= 1000;
            thousands++;
        }

        return value.ToString("0.##", CultureInfo.InvariantCulture) + Suffix(thousands);
    }

    private static string Suffix(int thousands)
    {
        if (thousands < shortSuffixes.Length)
        {
            return shortSuffixes[thousands];
        }
        int n = thousands - shortSuffixes.Length;
        return "" + (char)('a' + n / 26) + (char)('a' + n % 26);
    }
}
