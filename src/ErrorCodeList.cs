/*
 * Keeps fixed error texts as static strings and a Code enum of error identifiers; the class
 * derives from MonoBehaviour but has only static members, so nothing in it needs an instance.
 */
using UnityEngine;
 

//エラー文章
public class ErrorCodeList : MonoBehaviour
{

	public static string Ban                  = "このアカウントでは現在遊ぶことができません\n\n下記のコードを記載の上　　　@　　.jpまで\nお問い合わせください\n";
	public static string Message              = "エラーが発生しました\nタイトルへ戻ります\n エラーコード : "; 
	public static string Purchase             = "購入できません\n";
	public static string InstallTimeOut       = "タイムアウトしました\n 通信環境の良いところでプレイして下さい";
	/// <summary>
	/// These fields take MessageData's text once, when this class's static fields initialize, so a
	/// later change to those MessageData members is not seen here. Not every E4xx code has a
	/// string: E420, E421 and E424 have none.
	/// </summary>
	public static string E400                 = MessageData.m_MSG_BUY_OVER_PAY_LIMIT ;
	public static string E410                 = MessageData.m_MSG_AUDITION_NOT_ENOUGH_G ;
	public static string E422                 = "オーディションが終了しています";
	public static string E426                 = MessageData.m_MSG_DUNGEON_ENOUGH_STAMINA;
	public static string E427                 = "オーディションが既に満員でした";
	public static string E428                 = "対象のイベントオーディションに参加していません";
	public static string E450                 = MessageData.m_MSG_IS_INHERIT_FAILED;
	public static string E451                 = MessageData.m_MSG_PASSED_FRIEND_REQUEST;
	public static string E452                 = MessageData.m_MSG_INPUT_MY_FRIEND_CODE;
	public static string E453                 = MessageData.m_MSG_ALREADY_FRIEND;
	public static string E454                 = MessageData.m_MSG_ALREADY_SEND_FRIEND_REQUEST;
	public static string E455                 = MessageData.m_MSG_OVER_FRIEND_CAPACITY_FOR_FRIEND;
	public static string E456                 = MessageData.m_MSG_OVER_FRIEND_CAPACITY_FOR_ME;
	public static string E457                 = MessageData.m_MSG_NOT_FOUND_FOR_FRIEND_CODE;
	public static string E458                 = MessageData.m_MSG_OVER_BUY_LIMIT_FOR_CONSUMEITEM;
		
	/// <summary>
	/// Codes E20 through E171 are numbered 0 to 82 in a row, so the value is not the number in the
	/// name: (int)Code.E105 is 16 and (int)Code.E171 is 82. From E400 on, each value equals its
	/// name's number, e.g. (int)Code.E458 is 458.
	/// </summary>
	public enum Code
	{
		/// <summary>
		/// E20 and E21 start at 0, and each later group continues without a gap, so E30 is 2.
		/// </summary>
		E20   =     0,
		E21   =     1,

		E30   =     2,
		E31   =     3,
		E32   =     4,
		E33   =     5,
		E34   =     6,
		E35   =     7,
		E36   =     8,
		E37   =     9,
		E38   =    10,

		E100  =    11,
		E101  =    12,
		E102  =    13,
		E103  =    14,
		E104  =    15,
		E105  =    16,
		E106  =    17,
		E107  =    18,
		E108  =    19,
		E109  =    20,

		E110  =    21,
		E111  =    22,
		E112  =    23,
		E113  =    24,
		E114  =    25,
		E115  =    26,
		E116  =    27,
		E117  =    28,
		E118  =    29,
		E119  =    30,

		E120  =    31,
		E121  =    32,
		E122  =    33,
		E123  =    34,
		E124  =    35,
		E125  =    36,
		E126  =    37,
		E127  =    38,
		E128  =    39,
		E129  =    40,

		E130  =    41,
		E131  =    42,
		E132  =    43,
		E133  =    44,

		E134  =    45,
		E135  =    46,
		E136  =    47,
		E137  =    48,
		E138  =    49,
		E139  =    50,
		E140  =    51,
		E141  =    52,
		E142  =    53,
		E143  =    54,
		E144  =    55,
		E145  =    56,
		E146  =    57,
		E147  =    58,
		E148  =    59,
		E149  =    60,
		E150  =    61,
		E151  =    62,
		E152  =    63,
		E153  =    64,
		E154  =    65,
		E155  =    66,
		E156  =    67,
		E157  =    68,
		E158  =    69,
		E159  =    70,
		
		E160  =    71,
		E161  =    72,
		E162  =    73,
		E163  =    74,
		E164  =    75,
		E165  =    76,
		E166  =    77,
		E167  =    78,
		E168  =    79,
		E169  =    80,
		
		E170  =    81,
		E171  =    82,
		
		
		/// <summary>
		/// The jump to 400 leaves 83 to 399 unused, so the two groups never collide when cast to
		/// int.
		/// </summary>
		E400  =   400,
		E410  =   410,

		E420  =   420,
		E421  =   421,
		E422  =   422,
		
		E424  =   424,
		/// <summary>
		/// E427 is listed before E426, but because the values are explicit, declaration order does
		/// not matter and each still casts to its own number.
		/// </summary>
		E427  =   427,
		E426  =   426,
		E428  =   428,

		E450  =   450,
		E451  =   451,
		E452  =   452,
		E453  =   453,
		E454  =   454,
		E455  =   455,
		E456  =   456,
		E457  =   457,
		E458  =   458,
	}
    
}
