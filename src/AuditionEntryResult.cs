/// <summary>
/// audition/auditionEntry.php のエラーステータス
/// Each value is the status code of the message that the entry shows for it.
/// </summary>
public enum AuditionEntryResult
{
	Already		= (int)ErrorCodeList.Code.E410,	// ErrorCodeList.E410 (Gが足りません)
	Participant	= (int)ErrorCodeList.Code.E427,	// ErrorCodeList.E427 (既に満員)
}
