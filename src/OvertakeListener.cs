/// <summary>
/// Told by an Overtaker of each vehicle overtaken.
/// </summary>
public interface OvertakeListener
{
    void OnOvertakeDone(float speed);
}
