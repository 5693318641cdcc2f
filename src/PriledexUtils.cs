using System;

public static class PriledexUtils
{
    private static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

    /// <summary>
    /// Milliseconds from 1970-01-01 UTC to the given UTC time.
    /// </summary>
    public static double CalculateEpochMillis(DateTime dateTime)
    {
        return (dateTime - Epoch).TotalMilliseconds;
    }

    /// <summary>
    /// Minutes, seconds and milliseconds: 62.4 gives "01:02.400".
    /// </summary>
    public static string FormatTime(float seconds)
    {
        long millis = (long)Math.Round(seconds * 1000.0);
        return string.Format("{0:00}:{1:00}.{2:000}", millis / 60000, millis / 1000 % 60, millis % 1000);
    }
}
