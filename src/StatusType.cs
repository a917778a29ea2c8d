/// <summary>
/// ステータスの種類.
/// </summary>
public static class StatusType
{
    /// <summary>
    /// ステータスアイコンの画像名. The name itself is the file name passed to
    /// Utility.GetLoadStatusIconInfo, so the members stay lower case.
    /// </summary>
    public enum IconImageName
    {
        appeal,
        dance,
        acting,
        song,
        gold,
        eventpoint,
    }
}
