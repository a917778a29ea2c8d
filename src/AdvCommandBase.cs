/// <summary>
/// Base for scenario commands. Each wraps a grid row, runs once through RunCommand, and reports
/// whether the runner should keep waiting and whether it ends a page. IsInited starts true.
/// </summary>
public abstract class AdvCommandBase
{
	private AdvGridRow m_Row;
	protected bool m_IsInited;

	protected AdvCommandBase(AdvGridRow row)
	{
		Row = row;
		m_IsInited = true;
	}

	public virtual string GetScenarioLabel()
	{
		return null;
	}

  public AdvGridRow Row
	{
		get { return m_Row; }
		set { m_Row = value; }
	}

	public bool IsInited
	{
		get { return m_IsInited; }
	}

	public abstract void RunCommand();

  public virtual bool IsWaitCommandEnd()
  {
    return false;
  }

  public virtual bool IsPageEnd()
  {
    return false;
  }
}
