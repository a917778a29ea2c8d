/// <summary>
/// 整数値1つ (配列で送られる値の要素)
/// </summary>
public class IntValue
{
	public int	Value;
}
