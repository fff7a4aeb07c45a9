/// <summary>
/// Formats whole seconds as H:MM:SS, dividing integers before the float conversion; e.g. 3725 gives
/// "1:02:05", with the hours left unpadded.
/// </summary>
public static class TimeConverter
{
    public static string ConvertSecondsToTimeFormat(int secondsValue)
    {
        float hours = secondsValue / 3600;
        float minutes = (secondsValue % 3600) / 60;
        float seconds = (secondsValue % 3600) % 60;
        return hours + ":" + (minutes < 10 ? "0" + minutes : minutes.ToString()) + ":" + (seconds < 10 ? "0" + seconds : seconds.ToString());
    }
}
