/// <summary>
/// audition/auditionExit.php のエラーステータス
/// The value is the status code of the message that the exit shows for it.
/// </summary>
public enum AuditionExitResult
{
	Not		= (int)ErrorCodeList.Code.E422,	// ErrorCodeList.E422 (オーディションが終了しています)
}
