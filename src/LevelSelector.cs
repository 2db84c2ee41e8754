/// <summary>
/// The level the menu chose (the menu itself is not in this code); 0 is the first level.
/// </summary>
public class LevelSelector
{
    public static int SELECTED_LEVEL = 0;
}
