/// <summary>
/// Values follow declaration order, so Idle is the default. Empty to Warning are the severities of
/// log entries and messages.
/// </summary>
public enum LogLevel
{
    Idle,
    Starting,
    Running,
    Stopping,
    Stopped,
    Empty,
    Successful,
    Failed,
    SystemError,
    Warning
}
