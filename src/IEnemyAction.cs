//	<summary>
/// <para>エネミー攻撃インプット.</para>
//	</summary>
public interface IEnemyAction
{
	//	<summary>
	///	<para>ヒットストップ.</para>
	//	</summary>
	void	HitStop();
	
	//	<summary>
	///	<para>破棄.</para>
	//	</summary>
	void	Destroy();
}
