/// <summary>
/// What the rider has done in the current run: stars, flips, overtakes and the time.
/// </summary>
public class Score
{
    public int collectedStarsCount;
    public int frontFlipsCount;
    public int backFlipsCount;
    public int overtakesCount;
    public float time;

    public static Score CreateInstance()
    {
        return new Score();
    }

    public Score GetACopy()
    {
        return (Score) MemberwiseClone();
    }
}
