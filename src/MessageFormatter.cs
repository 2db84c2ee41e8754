/// <summary>
/// Formats values for the labels.
/// </summary>
public static class MessageFormatter
{
    /// <summary>
    /// Whole seconds as "mm:ss": 75 gives "01:15".
    /// </summary>
    public static string FormatLevelTime(int seconds)
    {
        return string.Format("{0:00}:{1:00}", seconds / 60, seconds % 60);
    }
}
