/*
 * Picks an audition display name at random.
 */
using UnityEngine;

/**
 * Common.xml関連でデータを作れない物のための処理
 */
public class GlobalString {

	/**
	 * オーディション名の取得
	 */
	public static string GetAuditionName(int id) {
		string str = "オーディション";

		// Integer Range excludes the upper bound, so this gives 0 to 9. The value 3 has no case
		// and keeps the plain default name.
		int rand = UnityEngine.Random.Range(0, 10);

		switch (rand) {
		case 0: str = "「新人」オーディション"; break;
		case 1: str = "「脇役」オーディション"; break;
		case 2: str = "「主演」オーディション"; break;
		case 4: str = "予選大会"; break;
		case 5: str = "本選大会"; break;
		case 6: str = "世界大会"; break;
		case 7: str = "「新人」オーディション"; break;
		case 8: str = "「脇役」オーディション"; break;
		case 9: str = "「主演」オーディション"; break;
		}

		return str;
	}
}
