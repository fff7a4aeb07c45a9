/// <summary>
/// Fixed category labels for log entries, exposed as read-only string properties.
/// </summary>
public static class LogCategory
{
    public static string SystemInfo => "System info";
    public static string UnityDebug => "Unity debug";
    public static string Info => "Info";
}
