/// <summary>
/// Values 0 to 4 follow declaration order, so Idle is the default.
/// </summary>
public enum LogLevel
{
    Idle,
    Starting,
    Running,
    Stopping,
    Stopped
}
