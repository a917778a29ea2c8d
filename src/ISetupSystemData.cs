/// <summary>
/// Declares Init and IsInitEnd, an initialisation call paired with a completion check.
/// </summary>
interface ISetupSystemData
{
	void	Init();

	bool	IsInitEnd();
}
