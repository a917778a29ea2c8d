/*
 * Animates the experience gauge and the rank and experience texts on the audition result screen as
 * coroutines. Callers start one of two UpdateAnimation overloads. The four-argument one runs
 * IncreaseGauge or DecreaseGauge depending on the sign of the gained experience. The five-argument
 * one runs UpdateDrawGauge, which moves the gauge with a time-based lerp. Each gauge routine turns
 * total experience into progress within the current rank band from a threshold table and moves the
 * gauge frame by frame; on crossing a band edge it updates the rank text, waits for a level up or
 * level down effect to load and plays it under m_SpriteStudioRenderer. CoLoadIconData separately
 * fills the four status icons, and since every routine writes m_ExpGauge, the texts and
 * m_LevelEffect, two running at once would overwrite each other.
 */
using System.Collections.Generic;
using System.Collections;

using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// オーディション結果表示UI制御クラス
/// </summary>
public class AuditionResultUIControl : MonoBehaviour
{
	/// <summary>
	/// アイドルランク表示テキスト
	/// </summary>
	[Header("構成情報")]
	[SerializeField]
	private Text m_IdolRank;

	/// <summary>
	/// ランクプレートイメージ
	/// </summary>
	[SerializeField]
	private Image m_RankPlate;

	/// <summary>
	/// ランク背景イメージ
	/// </summary>
	[SerializeField]
	private Image m_RankBack;

	/// <summary>
	/// ランク表示テキストイメージ
	/// </summary>
	[SerializeField]
	private Image m_Rank;

	/// <summary>
	/// 次のランクへの経験値
	/// </summary>
	[SerializeField]
	private Text m_Exp;

	/// <summary>
	/// 取得経験値表示テキスト
	/// </summary>
	[SerializeField]
	private Text m_GetExp;

	/// <summary>
	/// 累計経験値表示テキスト
	/// </summary>
	[SerializeField]
	private Text m_TotalExp;

	/// <summary>
	/// 経験値表示ゲージ
	/// </summary>
	[SerializeField]
	private Image m_ExpGauge;

	/// <summary>
	/// アピール値表示テキスト
	/// </summary>
	[SerializeField]
	private Text m_Appeal;

	/// <summary>
	/// ダンス値表示テキスト
	/// </summary>
	[SerializeField]
	private Text m_Dance;

	/// <summary>
	/// 演技値表示テキスト
	/// </summary>
	[SerializeField]
	private Text m_Acting;

	/// <summary>
	/// 歌唱値表示テキスト
	/// </summary>
	[SerializeField]
	private Text m_Singer;

	/// <summary>
	/// アピールアイコン
	/// </summary>
	[SerializeField]
	private Image m_AppealIcon;

	/// <summary>
	/// ダンスアイコン
	/// </summary>
	[SerializeField]
	private Image m_DanceIcon;

	/// <summary>
	/// 演技アイコン
	/// </summary>
	[SerializeField]
	private Image m_ActingIcon;

	/// <summary>
	/// 歌唱アイコン
	/// </summary>
	[SerializeField]
	private Image m_SingerIcon;

	/// <summary>
	/// 横スクロール表示オブジェクト
	/// </summary>
	[SerializeField]
	private GameObject m_OutInfo;

	/// <summary>
	/// 自分のランク
	/// </summary>
	[SerializeField]
	private Text m_YourRank;

	/// <summary>
	/// 合否
	/// </summary>
	[SerializeField]
	private Text m_AcceptNum;

	/// <summary>
	/// 対決成功のボーナステキスト
	/// </summary>
	[SerializeField]
	private Text m_RivalBonusText;

	/// <summary>
	/// 対決成功のボーナス％テキスト
	/// </summary>
	[SerializeField]
	private Text m_RivalExpRate;

	/// <summary>
	/// アイドルランク最低値
	/// </summary>
	static int m_MinIdolRank = 1;

	/// <summary>
	/// アイドルランク最高値
	/// </summary>
	static int m_MaxIdolRank = 99;

	/// <summary>
	/// レベルエフェクトデータ列挙型
	/// </summary>
	private enum LevelEffectType
	{
		/// <summary>
		/// The member names are turned into strings with ToString() and used as the lookup key for
		/// the effect asset, so renaming a member changes which asset is loaded.
		/// </summary>
		levelup,
		leveldown,
	}

	/// <summary>
	/// レベルエフェクト用オブジェクト
	/// </summary>
	private SSEffect m_LevelEffect;

	/// <summary>
	/// スプライトレンダーリングオブジェクト
	/// </summary>
	[SerializeField]
	private GameObject m_SpriteStudioRenderer;

	/// <summary>
	/// 変化値
	/// </summary>
	[SerializeField]
	private float m_PerChangeGaugeValue = 0.01f;

	/// <summary>
	/// ゲージアニメーション待ち時間 (sec
	/// </summary>
	[SerializeField]
	private float m_GaugeAnimationWait = 1.0f;

	/// <summary>
	/// レベルエフェクト表示位置調整用
	/// </summary>
	[SerializeField]
	private Vector3 m_LevelEffectPosition = Vector3.zero;

	/// <summary>
	/// ゲージ移動にかかる時間 (sec
	/// </summary>
	private float m_TimeSpentInGaugeMoving = 1.5f;
	#region プロパティ

	/// <summary>
	/// アイドルランク
	/// </summary>
	public Text IdolRank
	{
		// These properties only hand out the serialized references; the gauge routines write
		// through them, so a reference left unassigned in the inspector raises a
		// NullReferenceException when its text is set.
		get { return m_IdolRank; }
	}

	/// <summary>
	/// ランクプレート
	/// </summary>
	public Image RankPlate
	{
		get { return m_RankPlate; }
	}

	/// <summary>
	/// ランク背景
	/// </summary>
	public Image RankBack
	{
		get { return m_RankBack; }
	}

	/// <summary>
	/// ランク
	/// </summary>
	public Image Rank
	{
		get { return m_Rank; }
	}

	/// <summary>
	/// アイドル経験値
	/// </summary>
	public Text Exp
	{
		get { return m_Exp; }
	}

	/// <summary>
	/// 獲得経験値
	/// </summary>
	public Text GetExp
	{
		get { return m_GetExp; }
	}

	/// <summary>
	/// 累計経験値
	/// </summary>
	public Text TotalExp
	{
		get { return m_TotalExp; }
	}

	/// <summary>
	/// 経験値表示ゲージ
	/// </summary>
	public Image ExpGauge
	{
		get { return m_ExpGauge; }
	}

	/// <summary>
	/// アピール値
	/// </summary>
	public Text Appeal
	{
		get { return m_Appeal; }
	}

	/// <summary>
	/// ダンス値
	/// </summary>
	public Text Dance
	{
		get { return m_Dance; }
	}

	/// <summary>
	/// 演技値
	/// </summary>
	public Text Acting
	{
		get { return m_Acting; }
	}

	/// <summary>
	/// 歌唱値
	/// </summary>
	public Text Singer
	{
		get { return m_Singer; }
	}

	/// <summary>
	/// 横スクロール部分
	/// </summary>
	public GameObject OutInfo
	{
		get { return m_OutInfo; }
	}

	/// <summary>
	/// 自分のランク
	/// </summary>
	public Text YourRank
	{
		get { return m_YourRank; }
	}

	/// <summary>
	/// 審査結果
	/// </summary>
	public Text AcceptNum
	{
		get { return m_AcceptNum; }
	}

	/// <summary>
	/// 対決成功のボーナステキスト
	/// </summary>
	public Text RivalBonusText
	{
		get { return m_RivalBonusText; }
	}

	/// <summary>
	/// 対決成功のボーナス％テキスト
	/// </summary>
	public Text RivalExpRate
	{
		get { return m_RivalExpRate; }
	}

	#endregion

	/// <summary>
	/// アイコン画像ロード処理
	/// </summary>
	/// <returns></returns>
	public IEnumerator CoLoadIconData()
	{
		// Loads the four icons one after another, polling each request once per frame until
		// IsLoadEnd reports completion before assigning its sprite; the coroutine finishes only
		// after the last icon is set.
		Lib.FileWork work = null;

		// アピールアイコン
		work = Utility.GetLoadStatusIconInfo( "appeal" );
		while( false == work.IsLoadEnd() )
		{
			yield return null;
		}
		m_AppealIcon.sprite = work.Sprite;

		// ダンスアイコン
		work = Utility.GetLoadStatusIconInfo( "dance" );
		while( false == work.IsLoadEnd() )
		{
			yield return null;
		}
		m_DanceIcon.sprite = work.Sprite;

		// 演技アイコン
		work = Utility.GetLoadStatusIconInfo( "acting" );
		while( false == work.IsLoadEnd() )
		{
			yield return null;
		}
		m_ActingIcon.sprite = work.Sprite;

		// 歌唱アイコン
		work = Utility.GetLoadStatusIconInfo( "song" );
		while( false == work.IsLoadEnd() )
		{
			yield return null;
		}
		m_SingerIcon.sprite = work.Sprite;
	}

	/// <summary>
	/// ゲージアニメーション表示処理
	/// </summary>
	public IEnumerator UpdateAnimation( int[] nextExp, int getExp, int totalExp, int idolRank )
	{
		// Zero gained experience takes the increase path, where the outer loop is skipped at once
		// and the gauge is left as it was.
		if(getExp >= 0)
		{
			// Yielding the started coroutine makes the caller wait until the whole animation,
			// including any rank change effects, has finished.
			yield return StartCoroutine( IncreaseGauge( nextExp, getExp, totalExp, idolRank ) );
		}
		else
		{
			yield return StartCoroutine(DecreaseGauge(nextExp, getExp, totalExp, idolRank));
		}
	}

	/// <summary>
	/// ゲージアニメーション表示処理
	/// </summary>
	/// <returns></returns>
	public IEnumerator UpdateAnimation( int[] rank, int[] nextExp, int getExp, int totalExp, int idolRank )
	{
		// This overload takes the rank numbers as well as their experience thresholds, and
		// UpdateDrawGauge handles both positive and negative gains itself.
		yield return StartCoroutine( UpdateDrawGauge( rank, nextExp, getExp, totalExp, idolRank ));
	}

	/// <summary>
	/// ゲージの増加を処理する
	/// </summary>
	/// <param name="nextRank"></param>
	/// <param name="leftExp"></param>
	/// <param name="totalExp"></param>
	/// <param name="idolRank"></param>
	/// <returns></returns>
	IEnumerator IncreaseGauge( int[] nextExp, int leftExp, int totalExp, int idolRank )
	{
		// ---経験値増加ゲージ演出---

		int nowExp = totalExp;

		// 来たランク経過数
		int rankDiff = 0;

		// nowIdolRank is a local copy, so the caller's rank is not changed; the outer loop sets up
		// one rank band, and the inner loop moves the gauge each frame and breaks out on a rank up
		// so the next band gets set up.
		int nowIdolRank = idolRank;

		// Sorts the caller's array in place, so nextExp is treated as ascending cumulative
		// thresholds: entry rankDiff is the start of the current band and rankDiff + 1 its end.
		System.Array.Sort( nextExp );

		// Each pass handles one band until all gained experience is applied; every band crossed
		// needs one more threshold in nextExp, or indexing rankDiff + 1 throws
		// IndexOutOfRangeException.
		while( leftExp != 0 )
		{
			// ゲージ表示分母
			int nextRank = nextExp[rankDiff + 1] - nextExp[rankDiff];
			nextRank = Mathf.Abs( nextRank );

			// The band width is the gap between the two thresholds, e.g. 100 and 250 give a 150
			// point band, and split is the fill per point, here 1/150.
			float split = 1.0f / (float)nextRank;

			// Turns the cumulative total into progress within the band; after a rank up nowExp is
			// already 0 and is left alone. E.g. total 140 with thresholds 100 and 250 gives 40,
			// drawn as 040/150 with a fill near 0.27.
			if( nowExp != 0 )
			{
				nowExp -= nextExp[rankDiff];
			}

			m_ExpGauge.fillAmount = nowExp * split;
			Exp.text = nowExp.ToString("000") + "/" + nextRank.ToString("000");

			while( true )
			{
				if( leftExp == 0 )
				{
					GetExp.text = string.Empty;
					leftExp = 0;
					break;
				}

				// At or above rank m_MaxIdolRank with the band one point short of full, the gauge
				// stays full and the remaining experience is counted off one point per frame, with
				// no further rank up.
				if( nowIdolRank >= m_MaxIdolRank && nowExp >= ( nextRank - 1 ))
				{
					m_ExpGauge.fillAmount = 1.0f;
					Exp.text = nowExp.ToString("000") + "/" + nextRank.ToString("000");
					GetExp.text = "+" + leftExp.ToString();
					TotalExp.text = "累計経験値:" + totalExp.ToString( "D5" );

					totalExp++;
					nowExp++;

					leftExp--;
				}
				else
				{
					// Moves the gauge by m_PerChangeGaugeValue each frame and reads back the whole
					// points it now represents; with a 100 point band and the default 0.01 step
					// that is about one point per frame.
					m_ExpGauge.fillAmount += m_PerChangeGaugeValue;
					int gaugeExp = (int)Mathf.Floor( m_ExpGauge.fillAmount / split );

					// A full gauge is forced to the band width so float rounding in the floor
					// above cannot leave the last point short.
					if( m_ExpGauge.fillAmount >= 1.0f )
					{
						gaugeExp = nextRank;
					}

					if( gaugeExp != nowExp )
					{
						if( gaugeExp > nextRank )
						{
							gaugeExp = nextRank;
						}

						// Only the points the gauge has newly passed are applied, and never more
						// than leftExp still holds.
						int expDiff = gaugeExp - nowExp;
						if( expDiff > leftExp )
						{
							expDiff = leftExp;
						}

						totalExp += expDiff;
						nowExp += expDiff;

						leftExp -= expDiff;

						// ランクアップ処理
						if( nowExp >= nextRank )
						{
							// On reaching the band width the rank goes up, band progress resets to
							// 0 and the gauge is shown full while the effect loads.
							nowExp = 0;
							nowIdolRank++;

							if( leftExp <= 0 )
							{
								GetExp.text = string.Empty;
							}
							else
							{
								GetExp.text = "+" + leftExp.ToString();
							}

							IdolRank.text = nowIdolRank.ToString( "000" );
							Exp.text = nextRank.ToString( "000" ) + "/" + nextRank.ToString("000");
							TotalExp.text = "累計経験値:" + totalExp.ToString("D5");

							// 加算処理
							m_ExpGauge.fillAmount = 1.0f;

							// レベルアップエフェクトデータの読み込み待ち
							Lib.FileWork levelUp = Utility.GetChangeAuditionResultLevelEffectInfo( LevelEffectType.levelup.ToString() );
							// Polling once per frame pauses the animation until the level up
							// effect asset has loaded.
							while( false == levelUp.IsLoadEnd() )
							{
								yield return null;
							}

							// レベルアップエフェクトの表示
							m_LevelEffect = Instantiate( levelUp.Prefab ).GetComponent<SSEffect>();
							m_LevelEffect.transform.position = m_LevelEffectPosition;
							// With worldPositionStays false, the m_LevelEffectPosition set above
							// becomes the local offset under m_SpriteStudioRenderer, and the
							// effect is then given that renderer's draw manager.
							m_LevelEffect.transform.SetParent( m_SpriteStudioRenderer.transform , false );
							m_LevelEffect.GetComponent<Script_SpriteStudio_ControlPrefab>().InstanceManagerDraw
								= m_SpriteStudioRenderer.GetComponent<Script_SpriteStudio_ManagerDraw>();
							m_LevelEffect.Play( 0 , SSEffect.UpdateMode.Normal , 0.0f );

							// 次のランクの設定
							Exp.text = "000/" + nextRank.ToString("000");
							m_ExpGauge.fillAmount = 0.0f;
							// Moving to the next threshold pair and breaking out returns control
							// to the outer loop, which sets up the next band.
							rankDiff++;
							break;
						}

						Exp.text = nowExp.ToString( "000" ) + "/" + nextRank.ToString("000");
						GetExp.text = "+" + leftExp.ToString();
						TotalExp.text = "累計経験値:" + totalExp.ToString("D5");

					}

				}

				// ゲージアニメーション待ち
				yield return null;
			}
		}

		yield break;
	}

	/// <summary>
	/// ゲージの減少を処理する
	/// </summary>
	/// <param name="nextRank"></param>
	/// <param name="leftExp"></param>
	/// <param name="totalExp"></param>
	/// <param name="idolRank"></param>
	/// <returns></returns>
	IEnumerator DecreaseGauge(int[] nextExp, int leftExp, int totalExp, int idolRank)
	{
		// ---経験値減少ゲージ演出---

		int nowExp = totalExp;

		// 来たランク経過数
		int rankDiff = 0;

		// 現在のランク
		var nowIdolRank = idolRank;

		// Works like IncreaseGauge for a negative leftExp: leftExp counts up toward 0 as points
		// are removed, and a band emptied to 0 lowers the rank. nextExp is not sorted here and is
		// used in the caller's order.
		while (leftExp != 0)
		{
			// ゲージ表示分母
			int nextRank;
			// At rank 1 the band width is the single threshold nextExp[rankDiff] rather than a gap
			// between two entries.
			if( nowIdolRank == 1 )
			{
				nextRank = nextExp[rankDiff];
			}
			else
			{
				nextRank = nextExp[rankDiff + 1] - nextExp[rankDiff];
				nextRank = Mathf.Abs(nextRank);
			}


			float split = 1.0f / (float)nextRank;

			if (nowExp != 0)
			{
				if (nowIdolRank == 1)
				{
					nowExp -= nextExp[rankDiff + 1];
				}
				else
				{
					nowExp -= nextExp[rankDiff + 1];
				}
			}

			m_ExpGauge.fillAmount = nowExp * split;
			Exp.text = nowExp.ToString("000") + "/" + nextRank.ToString("000");

			while (true)
			{
				if (leftExp == 0)
				{
					GetExp.text = string.Empty;
					leftExp = 0;
					break;
				}

				// The gauge drains by m_PerChangeGaugeValue per frame; expDiff is the positive
				// number of points it has dropped below nowExp.
				m_ExpGauge.fillAmount -= m_PerChangeGaugeValue;
				int gaugeExp = (int)Mathf.Floor(m_ExpGauge.fillAmount / split);

				if (gaugeExp != nowExp)
				{
					int expDiff = nowExp - gaugeExp;
					// Limits the loss to what is still to be removed, -leftExp; e.g. nowExp 40,
					// gauge reading 38 and leftExp -1 give expDiff 1.
					if( expDiff > -leftExp )
					{
						expDiff = -leftExp;
					}

					totalExp -= expDiff;
					nowExp -= expDiff;

					// Adding the positive loss moves the negative leftExp toward 0.
					leftExp += expDiff;

					// ランクダウン処理
					if (nowExp == 0)
					{
						// An emptied band lowers the rank; reaching rank 0 zeroes the totals and
						// the gauge and sets leftExp to 0, so both loops end.
						nowIdolRank--;

						// ランクがゼロ以下ならスキップ
						if( nowIdolRank == 0 )
						{
							totalExp = 0;
							nowExp = 0;
							m_ExpGauge.fillAmount = 0.0f;
							Exp.text = nowExp.ToString( "000" ) + "/" + nextRank.ToString("000");
							TotalExp.text = "累計経験値:" + totalExp.ToString("D5");
							GetExp.text = string.Empty;
							leftExp = 0;

							break;
							
						}

						IdolRank.text = nowIdolRank.ToString("000");
						

						// 加算処理
						m_ExpGauge.fillAmount = 0.0f;
						Exp.text = nowExp.ToString( "000" ) + "/" + nextRank.ToString("000");
						TotalExp.text = "累計経験値:" + totalExp.ToString("D5");

						if (leftExp >= 0)
						{
							GetExp.text = string.Empty;
						}
						else
						{
							GetExp.text = leftExp.ToString();
						}

						// レベルダウンエフェクトデータの読み込み待ち
						Lib.FileWork levelDown = Utility.GetChangeAuditionResultLevelEffectInfo(LevelEffectType.leveldown.ToString());
						// Waits for the level down effect asset before playing it, as on the
						// increase path.
						while (false == levelDown.IsLoadEnd())
						{
							yield return null;
						}

						// レベルダウンエフェクトの表示
						m_LevelEffect = Instantiate(levelDown.Prefab).GetComponent<SSEffect>();
						m_LevelEffect.transform.position = m_LevelEffectPosition;
						m_LevelEffect.transform.SetParent(m_SpriteStudioRenderer.transform, false);
						m_LevelEffect.GetComponent<Script_SpriteStudio_ControlPrefab>().InstanceManagerDraw
							= m_SpriteStudioRenderer.GetComponent<Script_SpriteStudio_ManagerDraw>();
						m_LevelEffect.Play(0, SSEffect.UpdateMode.Normal, 0.0f);

						// 次のランクの設定
						var nextRankMax = nextExp[rankDiff + 1] - nextExp[rankDiff];
						// The lower band is shown full: the gauge is set to 1 and nowExp to the
						// threshold nextExp[rankDiff + 1] before moving on to the next threshold
						// pair.
						nextRankMax = Mathf.Abs( nextRankMax );

						Exp.text = nextRankMax.ToString("000") + "/" + nextRankMax.ToString("000");
						m_ExpGauge.fillAmount = 1.0f;
						nowExp = nextExp[rankDiff + 1];
						rankDiff++;
						break;
					}

					Exp.text = nowExp.ToString("000") + "/" + nextRank.ToString("000");
					GetExp.text = leftExp.ToString();
					TotalExp.text = "累計経験値:" + totalExp.ToString("D5");
				}

				// ゲージアニメーション待ち
				yield return null;
			}
		}

		yield break;
	}

	/// <summary>
	/// Both table-based routines need at least two ranks and two thresholds, in equal counts, to
	/// form one band.
	/// </summary>
	const int MIN_ARGUMENT_NUMBER = 2;
	/// <summary>
	/// ゲージの処理を行う
	/// </summary>
	/// <param name="linkRank">ランク値のリスト</param>
	/// <param name="acquisitionExp">取得した経験値</param>
	/// <param name="currentExp">現在の経験値</param>
	/// <param name="currentRank">現在ランク</param>
	/// <returns></returns>
	IEnumerator UpdateGauge( int[] linkRank, int[] linkRankExp, int acquisitionExp, int currentExp, int currentRank )
	{
		// Dictionary 作成
		if( linkRank.Length != linkRankExp.Length  || MIN_ARGUMENT_NUMBER > linkRank.Length || MIN_ARGUMENT_NUMBER > linkRankExp.Length )
		{
			// A mismatch is only logged; execution continues and builds the table from whatever
			// was passed.
			Debug.LogError( "AuditionResult : 表示に必要なデータが足りない。" );
		}


		//ランクのDictioanryを作る。
		List<int> linkRankList = new List<int>( linkRank );
		List<int> linkRankExpList = new List<int>( linkRankExp );
		linkRankList.Sort();
		linkRankExpList.Sort();
		// After sorting, the lowest rank is dropped and one past the highest is appended, then
		// ranks and thresholds are paired in order. E.g. ranks {1,2,3} and thresholds {0,100,250}
		// give {2:0, 3:100, 4:250}.
		linkRankList.RemoveAt( 0 );
		linkRankList.Add( linkRankList[ linkRankList.Count-1 ] +1 );
		// Every rank the animation visits, and the one above it, must be a key here, because
		// rankExpDict[nowRank + 1] throws KeyNotFoundException otherwise; a duplicate rank makes
		// Add throw.
		Dictionary<int, int> rankExpDict = new Dictionary<int, int>();
		for (int i = 0; i < linkRankList.Count; i++)
		{
			rankExpDict.Add (linkRankList[i], linkRankExpList[i] );
		}

		// One loop serves both signs: acquisitionExp keeps its sign to choose the direction,
		// remainingAcquisitionExp is moved toward 0 as points are applied, nowExp is the running
		// total and localNowExp the progress inside the current band.
		int remainingAcquisitionExp = acquisitionExp;
		int nowExp = currentExp;
		int nowRank = currentRank;

		int localNowExp = 0;
		int localNextRankExp = 0;

		bool isEndExpUpdate = false;

		while (false == isEndExpUpdate)
		{
			// A total of 0 is treated as an empty band; otherwise progress is the total minus the
			// current rank's threshold, e.g. total 140 at rank 3 in the table above is 140 - 100 =
			// 40 of a 150 point band.
			if (nowExp > 0)
			{
				//現在の経験値からーランクまで
				localNowExp = nowExp - rankExpDict[nowRank];
			}
			else
			{
				localNowExp = 0;
			}

			// ゲージ表示分母
			localNextRankExp = rankExpDict[nowRank + 1] - rankExpDict[nowRank] ;

			float splitGauge = 1.0f / (float)localNextRankExp;

			m_ExpGauge.fillAmount = localNowExp * splitGauge;
			Exp.text = localNowExp.ToString("000") + "/" + localNextRankExp.ToString("000");

			// ゲージが次のランクへのゲージと一致するまで繰り返す
			while (true)
			{
				//取得経験値がなくなったら
				if (remainingAcquisitionExp == 0)
				{
					GetExp.text = string.Empty;

					#region 減算時のゲージアニメーション演出
					float time = 0f;
					// Once no points remain, the gauge eases to the exact fill for localNowExp.
					// count is how many step-sized frames the remaining distance would take, and
					// Mathf.Lerp clamps its factor to 1, so the fill lands on the target and the
					// exact comparison ends the loop.
					while (!Equals(localNowExp * splitGauge, m_ExpGauge.fillAmount))
					{
						time += Time.deltaTime;
						float count = Mathf.Abs(localNowExp * splitGauge - m_ExpGauge.fillAmount) / m_PerChangeGaugeValue;
						float tmp = Mathf.Lerp(m_ExpGauge.fillAmount, localNowExp * splitGauge, time / (count * Time.deltaTime));
						m_ExpGauge.fillAmount = tmp;
						yield return null;
					}
					#endregion

					isEndExpUpdate = true;
					break;
				}

				//最高ランクに到達したら
				if(nowRank >= m_MaxIdolRank && localNowExp >= localNextRankExp -1 )
				{
					//加算
					if (acquisitionExp >= 0)
					{
						// At the top rank with the band one short of full, points move one per
						// frame in the direction of acquisitionExp while the gauge stays full, and
						// the rank is never raised.
						nowExp++;
						localNowExp ++;
						remainingAcquisitionExp --;
						m_ExpGauge.fillAmount = 1.0f;
						Exp.text = localNowExp.ToString("000") + "/" + localNextRankExp.ToString("000");
						GetExp.text = "+" + remainingAcquisitionExp.ToString();
						TotalExp.text = "累計経験値:" + nowExp.ToString("D5");
					}
					//減算
					else
					{
						nowExp--;
						localNowExp--;
						remainingAcquisitionExp++;
						m_ExpGauge.fillAmount = 1.0f;
						Exp.text = localNowExp.ToString("000") + "/" + localNextRankExp.ToString("000");
						GetExp.text = remainingAcquisitionExp.ToString();
						TotalExp.text = "累計経験値:" + nowExp.ToString("D5");
					}
				}
				else
				{
					//ゲージの増減
					if (acquisitionExp >= 0)
					{
						m_ExpGauge.fillAmount += m_PerChangeGaugeValue;
					}
					else
					{
						m_ExpGauge.fillAmount -= m_PerChangeGaugeValue;
					}
					// The stepped fill is turned back into whole points and clamped to the range 0
					// to the band width; a full or empty gauge snaps to the band edge so rounding
					// cannot hold back a rank change.
					int localGaugeNowExp = (int)Mathf.Floor(m_ExpGauge.fillAmount / splitGauge);
					
					//ゲージが最大値を超えた場合次のランクの値を設定
					if (m_ExpGauge.fillAmount >= 1.0f)
					{
						localGaugeNowExp = localNextRankExp;
					}
					
					//ゲージが最低値以下だったら０
					if(m_ExpGauge.fillAmount <= 0.0f)
					{
						localGaugeNowExp = 0;
					}
					
					//現在の経験値が次のランクへの経験値を超えたら次のランクへの経験値を入れる
					if (localGaugeNowExp >= localNextRankExp)
					{
						localGaugeNowExp = localNextRankExp;
					}
					
					//現在の経験値がゼロ以下だったらゼロにする
					if (localGaugeNowExp <= 0)
					{
						localGaugeNowExp = 0;
					}
					
					
					// The change is applied to the total, the band progress and the remainder
					// alike, so remainingAcquisitionExp shrinks toward 0 whether it started
					// positive or negative.
					int localExpDiff = localGaugeNowExp - localNowExp;
					
					
					nowExp += localExpDiff;
					localNowExp += localExpDiff;
					remainingAcquisitionExp -= localExpDiff;
					
					
					

					//加算と減算で分ける
					if (acquisitionExp >= 0)
					{
						// ランクアップ処理
						if (localNowExp >= localNextRankExp && m_ExpGauge.fillAmount >= 1.0f)
						{
							// A rank up needs both the points and a full gauge. The voice starts
							// before the effect has loaded, and after loading the gauge is topped
							// up to full before the effect plays.
							localNowExp = 0;
							nowRank++;

							// SMGメダルゲージ表示処理
							if (remainingAcquisitionExp <= 0)
							{
								GetExp.text = string.Empty;
							}
							else
							{
								GetExp.text = "+" + remainingAcquisitionExp.ToString();
							}

							IdolRank.text = nowRank.ToString("000");
							Exp.text = localNextRankExp.ToString("000") + "/" + localNextRankExp.ToString("000");
							TotalExp.text = "累計経験値:" + nowExp.ToString("D5");

							// レベルアップエフェクトデータの読み込み待ち
							Lib.FileWork levelUp = Utility.GetChangeAuditionResultLevelEffectInfo(LevelEffectType.levelup.ToString());
							Lib.AudioManager.PlayVoice(SoundDataName.VoiceHome_CueSheetName, SoundDataName.VoiceHome_IdolRankUp, 1.0f, -1);
							while (false == levelUp.IsLoadEnd())
							{
								yield return null;
							}

							while (m_ExpGauge.fillAmount < 1.0f)
							{
								m_ExpGauge.fillAmount += m_PerChangeGaugeValue;
								yield return null;
							}

							// レベルアップエフェクトの表示
							m_LevelEffect = Instantiate(levelUp.Prefab).GetComponent<SSEffect>();
							m_LevelEffect.transform.position = m_LevelEffectPosition;
							m_LevelEffect.transform.SetParent(m_SpriteStudioRenderer.transform, false);
							m_LevelEffect.GetComponent<Script_SpriteStudio_ControlPrefab>().InstanceManagerDraw
								= m_SpriteStudioRenderer.GetComponent<Script_SpriteStudio_ManagerDraw>();
							m_LevelEffect.Play(0, SSEffect.UpdateMode.Normal, 0.0f);

							// 次のランクの設定
							int localNextRankMaxExp = 0;

							// The next band width comes from the table for the raised rank; the
							// outer loop recomputes localNowExp from the running total when it
							// restarts.
							localNextRankMaxExp = rankExpDict[nowRank + 1] - rankExpDict[nowRank] ;

							Exp.text = "000/" + localNextRankMaxExp.ToString("000");
							m_ExpGauge.fillAmount = 0.0f;
							break;
						}

						Exp.text = localNowExp.ToString("000") + "/" + localNextRankExp.ToString("000");

						// SMGメダルゲージ表示処理
						if (remainingAcquisitionExp <= 0)
						{
							GetExp.text = string.Empty;
						}
						else
						{
							GetExp.text = "+" + remainingAcquisitionExp.ToString();
						}

						TotalExp.text = "累計経験値:" + nowExp.ToString("D5");
					}
					else
					{
						// ランクダウン処理
						if (localNowExp <= 0 && m_ExpGauge.fillAmount <= 0.0f)
						{
							// A rank down needs the band empty and the gauge at 0. Falling below
							// rank 1 clamps to rank 1 with zero experience and a zero remainder,
							// so the next pass ends the animation.
							nowRank--;

							//ランクが最底辺だったら終わる
							if (nowRank == 0)
							{
								nowRank=1;
								nowExp = 0;
								localNowExp = 0;

								// SMGメダルゲージ表示処理
								m_ExpGauge.fillAmount = 0.0f;
								Exp.text = localNowExp.ToString("000") +
									"/" + localNextRankExp.ToString("000");
								TotalExp.text = "累計経験値:" + nowExp.ToString("D5");
								GetExp.text = string.Empty;

								remainingAcquisitionExp = 0;

								break;
							}

							// SMGメダルゲージ表示処理
							IdolRank.text = nowRank.ToString("000");
							m_ExpGauge.fillAmount = 0.0f;
							Exp.text = nowExp.ToString("000") + "/" + localNextRankExp.ToString("000");
							TotalExp.text = "累計経験値:" + nowExp.ToString("D5");
							if (remainingAcquisitionExp >= 0)
							{
								GetExp.text = string.Empty;
							}
							else
							{
								GetExp.text = remainingAcquisitionExp.ToString();
							}

							// レベルダウンエフェクトデータの読み込み待ち
							Lib.FileWork levelDown = Utility.GetChangeAuditionResultLevelEffectInfo(LevelEffectType.leveldown.ToString());
							// The level down effect is loaded, the gauge is drained to 0 if it is
							// not there yet, then the effect plays and the lower band is shown
							// full.
							while (false == levelDown.IsLoadEnd())
							{
								yield return null;
							}

							while (m_ExpGauge.fillAmount > 0.0f)
							{
								m_ExpGauge.fillAmount -= m_PerChangeGaugeValue;
								yield return null;
							}

							// レベルダウンエフェクトの表示
							m_LevelEffect = Instantiate(levelDown.Prefab).GetComponent<SSEffect>();
							m_LevelEffect.transform.position = m_LevelEffectPosition;
							m_LevelEffect.transform.SetParent(m_SpriteStudioRenderer.transform, false);
							m_LevelEffect.GetComponent<Script_SpriteStudio_ControlPrefab>().InstanceManagerDraw
								= m_SpriteStudioRenderer.GetComponent<Script_SpriteStudio_ManagerDraw>();
							m_LevelEffect.Play(0, SSEffect.UpdateMode.Normal, 0.0f);

							// 次のランクの設定

							int localNextRankMaxExp = rankExpDict[nowRank + 1] - rankExpDict[nowRank];
						
							Exp.text = localNextRankMaxExp.ToString("000") + "/" + localNextRankMaxExp.ToString("000");
							m_ExpGauge.fillAmount = 1.0f;
							// localNowExp is set to the lower band's width for display, but the
							// outer loop recomputes it from nowExp and the table.
							localNowExp = localNextRankMaxExp;
							break;
						}

						// SMGメダルゲージ表示処理
						Exp.text = localNowExp.ToString("000") + "/" + localNextRankExp.ToString("000");
						if (remainingAcquisitionExp >= 0)
						{
							GetExp.text = string.Empty;
						}
						else
						{
							GetExp.text = remainingAcquisitionExp.ToString();
						}
						TotalExp.text = "累計経験値:" + nowExp.ToString("D5");
					}
				}

				// ゲージアニメーション待ち
				yield return null;
			}

			// A frame is yielded between bands so the reset gauge is drawn before the next band
			// starts.
			yield return null;
		}

		yield return null;
	}

	/// <summary>
	/// ゲージの処理を行う(時間ベースの計算方法に変更する場合はこちらを使用する)
	/// </summary>
	/// <param name="linkRank">ランク値のリスト</param>
	/// <param name="acquisitionExp">取得した経験値</param>
	/// <param name="currentExp">現在の経験値</param>
	/// <param name="currentRank">現在ランク</param>
	/// <returns></returns>
	IEnumerator UpdateDrawGauge( int[] linkRank, int[] linkRankExp, int acquisitionExp, int currentExp, int currentRank)
	{
		// Dictionary 作成
		if( linkRank.Length != linkRankExp.Length  || MIN_ARGUMENT_NUMBER > linkRank.Length || MIN_ARGUMENT_NUMBER > linkRankExp.Length )
		{
			// Works like UpdateGauge, but instead of a fixed fill step per frame an
			// AdvUtility.Lerp moves a value from the band progress toward a target over a
			// duration, and the whole-number change in that value each frame is applied as
			// experience. The table checks and construction match UpdateGauge.
			Debug.LogError( "AuditionResult : 表示に必要なデータが足りない。" );
		}

		//ランクのDictioanryを作る。
		List<int> linkRankList = new List<int>( linkRank );
		List<int> linkRankExpList = new List<int>( linkRankExp );
		linkRankList.Sort();
		linkRankExpList.Sort();
		linkRankList.RemoveAt( 0 );
		linkRankList.Add( linkRankList[ linkRankList.Count-1 ] +1 );

		//経験値が最大に達していた場合、経験値の値を補正する
		if(linkRankList[ linkRankList.Count-1 ] >= m_MaxIdolRank)
		{
			// When the table reaches m_MaxIdolRank the gain is capped so the total does not pass
			// the last threshold: last threshold 5000, current 4950 and gain 100 become 50, and a
			// total already above it gives 0. A negative gain is kept unless the total is already
			// above the last threshold.
			int lastTotalExp = linkRankExpList[ linkRankExpList.Count-1];
			int diff = lastTotalExp - currentExp;
			//現在の経験値が超えてたら取得には負の値
			if(diff < 0)
			{
				acquisitionExp = 0;
			}
			//取得に設定した値より大きかったら小さめにする。
			else if(diff < acquisitionExp )
			{
				acquisitionExp = diff;
			}
		}


		
		Dictionary<int, int> rankExpDict = new Dictionary<int, int>();
		for (int i = 0; i < linkRankList.Count; i++)
		{
			rankExpDict.Add (linkRankList[i], linkRankExpList[i] );
		}

		int remainingAcquisitionExp = acquisitionExp;
		int nowExp = currentExp;
		int nowRank = currentRank;

		//現在ランク以下の最大経験値
		int localNowExp = 0;
		//現在ランクを越えるのに必要な経験値
		int localNextRankExp = 0;

		AdvUtility.Lerp lerp = new AdvUtility.Lerp();
		float oldVale = 0;

		bool isEndExpUpdate = false;

		while ( false == isEndExpUpdate )
		{

			// Band progress is recomputed from the running total at the start of every band, so
			// values set just before a break do not carry over.
			if (nowExp > 0)
			{
				//現在の経験値からーランクまで
				localNowExp = nowExp - rankExpDict[nowRank];
			}
			else
			{
				localNowExp = 0;
			}

			// ゲージ表示分母
			localNextRankExp = rankExpDict[nowRank + 1] - rankExpDict[nowRank] ;
			
			m_ExpGauge.fillAmount = (float)localNowExp / (float)localNextRankExp;
			Exp.text = localNowExp.ToString("000") + "/" + localNextRankExp.ToString("000");

			//最大がさらに変わるかもしれないので、今のランクの最大までで一度初期化
			if(acquisitionExp >= 0)
			{
				//次のランクへの経験値が移動幅を超えていたら次のまで
				if(localNextRankExp <= localNowExp + remainingAcquisitionExp)
				{
					// If the remaining gain reaches the band end, the lerp runs to the band width
					// over the full m_TimeSpentInGaugeMoving; e.g. progress 40, remaining 80 and
					// width 100 go from 40 to 100 in 1.5 s by default.
					lerp.Init( m_TimeSpentInGaugeMoving , localNowExp, localNextRankExp );
				}
				else
				{
					//一定ランク以上ならー20ランクくらいで100に制限する。
					float t = (localNowExp + (float)remainingAcquisitionExp) / (float)localNextRankExp  * m_TimeSpentInGaugeMoving ;
					// Otherwise the duration is scaled by where the target sits in the band, with
					// a floor of 0.1 s: progress 40, remaining 30 and width 100 give 70 / 100 ×
					// 1.5 = 1.05 s for 40 to 70.
					if(t <= 0.1f)
					{
						t = 0.1f;
					}
					lerp.Init( t , localNowExp, localNowExp + remainingAcquisitionExp );
				}
			}
			else
			{
				//次のランクへの経験値が移動幅を超えていたら次のまで
				if(0 >= localNowExp + remainingAcquisitionExp)
				{
					// A loss that empties the band runs the lerp to 0 over the full duration; a
					// smaller loss gets a duration scaled by where the target sits, again at least
					// 0.1 s.
					lerp.Init( m_TimeSpentInGaugeMoving , localNowExp, 0);
				}
				else
				{
					//一定ランク以上ならー20ランクくらいで100に制限する。
					float t = (localNowExp + (float)remainingAcquisitionExp) / (float)localNextRankExp  * m_TimeSpentInGaugeMoving;
					if(t <= 0.1f)
					{
						t = 0.1f;
					}
					// When decreasing, the lerp starts from localNowExp and moves toward the
					// lowered value.
					lerp.Init( t , localNowExp, localNowExp + remainingAcquisitionExp );
				}
			}


			// oldVale keeps the previous lerp value so that only the whole points crossed since
			// the last frame are applied.
			oldVale = lerp.CurrentValue;

			while (true)
			{
				//取得経験値がなくなったら
				if (remainingAcquisitionExp == 0)
				{
					GetExp.text = string.Empty;

					#region 減算時のゲージアニメーション演出
					float time = 0f;
					// After the last point the gauge eases to the exact fill; with the elapsed
					// time as the Lerp factor it reaches the target once a second has passed.
					while (!Equals(localNowExp / (float)localNextRankExp, m_ExpGauge.fillAmount))
					{
						time += Time.deltaTime;
						float count = Mathf.Abs(localNowExp / (float)localNextRankExp - m_ExpGauge.fillAmount);
						float tmp = Mathf.Lerp(m_ExpGauge.fillAmount, localNowExp / (float)localNextRankExp , time  );
						m_ExpGauge.fillAmount = tmp;
						yield return null;
					}
					#endregion

					isEndExpUpdate = true;
					break;
				}

				m_ExpGauge.fillAmount = (float)localNowExp / (float)localNextRankExp;

				oldVale = lerp.CurrentValue;
				// The lerp is advanced and the change in its whole part becomes this frame's
				// points, e.g. 41.8 to 43.2 gives 2.
				lerp.Update();
				int localExpDiff = Mathf.FloorToInt(lerp.CurrentValue) - Mathf.FloorToInt(oldVale);
					
				nowExp += localExpDiff;
				localNowExp += localExpDiff;
				remainingAcquisitionExp -= localExpDiff;

				//加算と減算で分ける
				if (acquisitionExp >= 0)
				{
					//最大ランク以下で次のランクに到達したか
					if  (localNowExp >= localNextRankExp  && nowRank < m_MaxIdolRank)
					{
						// A rank up happens only below m_MaxIdolRank; at the top rank points keep
						// adding up past the band width, and Image.fillAmount clamps the gauge at
						// full.
						localNowExp = 0;
						nowRank++;

						// SMGメダルゲージ表示処理
						if (remainingAcquisitionExp <= 0)
						{
							GetExp.text = string.Empty;
						}
						else
						{
							GetExp.text = "+" + remainingAcquisitionExp.ToString();
						}

						IdolRank.text = nowRank.ToString("000");
						Exp.text = localNextRankExp.ToString("000") + "/" + localNextRankExp.ToString("000");
						TotalExp.text = "累計経験値:" + nowExp.ToString("D5");

						// レベルアップエフェクトデータの読み込み待ち
						Lib.FileWork levelUp = Utility.GetChangeAuditionResultLevelEffectInfo(LevelEffectType.levelup.ToString());
						// The voice starts at once, the effect waits for its asset, and one frame
						// with the emptied gauge is drawn before the effect plays.
						Lib.AudioManager.PlayVoice(SoundDataName.VoiceHome_CueSheetName, SoundDataName.VoiceHome_IdolRankUp, 1.0f, -1);
						while (false == levelUp.IsLoadEnd())
						{
							yield return null;
						}

						m_ExpGauge.fillAmount = (float)localNowExp / (float)localNextRankExp;
						yield return null;

						// レベルアップエフェクトの表示
						m_LevelEffect = Instantiate(levelUp.Prefab).GetComponent<SSEffect>();
						m_LevelEffect.transform.position = m_LevelEffectPosition;
						m_LevelEffect.transform.SetParent(m_SpriteStudioRenderer.transform, false);
						m_LevelEffect.GetComponent<Script_SpriteStudio_ControlPrefab>().InstanceManagerDraw
							= m_SpriteStudioRenderer.GetComponent<Script_SpriteStudio_ManagerDraw>();
						m_LevelEffect.Play(0, SSEffect.UpdateMode.Normal, 0.0f);

						// 次のランクの設定
						int localNextRankMaxExp = 0;
						localNextRankMaxExp = rankExpDict[nowRank + 1] - rankExpDict[nowRank];
						Exp.text = "000/" + localNextRankMaxExp.ToString("000");
						m_ExpGauge.fillAmount = 0.0f;

						// The lerp is cleared and re-armed here, and when the outer loop restarts
						// it sets up the next band and initialises the lerp again from the new
						// band width.
						lerp.Clear();
						//次のランクが最大ランク以上だったらさらに上を見ていく
						if(localNextRankExp <= localNowExp + remainingAcquisitionExp)
						{
							lerp.Init( m_TimeSpentInGaugeMoving , localNowExp, localNextRankExp );
						}
						else
						{
							float t = localNowExp + (float)remainingAcquisitionExp / (float)localNextRankExp  * m_TimeSpentInGaugeMoving ;
							if(t <= 0.1f)
							{
								t = 0.1f;
							}
							lerp.Init( t , localNowExp, localNowExp + remainingAcquisitionExp );
						}
						oldVale = lerp.CurrentValue;


						break;
					}

					// Between rank changes the gauge follows the lerp's fractional value rather
					// than only the whole points applied, so it moves smoothly.
					m_ExpGauge.fillAmount =lerp.CurrentValue  / localNextRankExp;
					Exp.text = localNowExp.ToString("000") + "/" + localNextRankExp.ToString("000");

					// SMGメダルゲージ表示処理
					if (remainingAcquisitionExp <= 0)
					{
						GetExp.text = string.Empty;
					}
					else
					{
						GetExp.text = "+" + remainingAcquisitionExp.ToString();
					}

					TotalExp.text = "累計経験値:" + nowExp.ToString("D5");
				}
				else
				{
					// 減算はもしゼロよりは低かったら終わらせる。
					// ランクダウン処理
					if (localNowExp <= 0 && remainingAcquisitionExp != 0)
					{
						// A rank down happens when the band is empty and some loss remains; below
						// rank 1 the rank is clamped to 1 with zero experience and the remainder
						// cleared.
						nowRank--;

						//ランクが最底辺だったら終わる。
						if (nowRank == 0)
						{
							nowRank=1;
							nowExp = 0;
							localNowExp = 0;
							
							// SMGメダルゲージ表示処理
							m_ExpGauge.fillAmount = 0.0f;
							Exp.text = localNowExp.ToString("000") +
								"/" + localNextRankExp.ToString("000");
							TotalExp.text = "累計経験値:" + nowExp.ToString("D5");
							
							
							GetExp.text = string.Empty;

							remainingAcquisitionExp = 0;

							break;
						}

						// SMGメダルゲージ表示処理
						IdolRank.text = nowRank.ToString("000");
						m_ExpGauge.fillAmount = 0.0f;
						Exp.text = nowExp.ToString("000") + "/" + localNextRankExp.ToString("000");
						TotalExp.text = "累計経験値:" + nowExp.ToString("D5");
						if (remainingAcquisitionExp >= 0)
						{
							GetExp.text = string.Empty;
						}
						else
						{
							GetExp.text = remainingAcquisitionExp.ToString();
						}

						// レベルダウンエフェクトデータの読み込み待ち
						Lib.FileWork levelDown = Utility.GetChangeAuditionResultLevelEffectInfo(LevelEffectType.leveldown.ToString());
						// As on a rank up, the effect waits for its asset and one frame is drawn
						// before it plays; the lower band is then shown full.
						while (false == levelDown.IsLoadEnd())
						{
							yield return null;
						}
						
						m_ExpGauge.fillAmount = (float)localNowExp / (float)localNextRankExp;
						yield return null;

						// レベルダウンエフェクトの表示
						m_LevelEffect = Instantiate(levelDown.Prefab).GetComponent<SSEffect>();
						m_LevelEffect.transform.position = m_LevelEffectPosition;
						m_LevelEffect.transform.SetParent(m_SpriteStudioRenderer.transform, false);
						m_LevelEffect.GetComponent<Script_SpriteStudio_ControlPrefab>().InstanceManagerDraw
							= m_SpriteStudioRenderer.GetComponent<Script_SpriteStudio_ManagerDraw>();
						m_LevelEffect.Play(0, SSEffect.UpdateMode.Normal, 0.0f);

						// 次のランクの設定
						int localNextRankMaxExp = rankExpDict[nowRank + 1] - rankExpDict[nowRank];

						Exp.text = localNextRankMaxExp.ToString("000") + "/" + localNextRankMaxExp.ToString("000");
						m_ExpGauge.fillAmount = 1.0f;
						localNowExp = localNextRankMaxExp;

						// The lerp is re-armed from the full lower band, and the outer loop then
						// recomputes the band from the running total and initialises the lerp
						// again.
						lerp.Clear();

						if(0 >= localNowExp + remainingAcquisitionExp)
						{
							lerp.Init( m_TimeSpentInGaugeMoving , localNowExp, 0 );
						}
						else
						{
							float t = localNowExp + (float)remainingAcquisitionExp / (float)localNextRankExp  * m_TimeSpentInGaugeMoving;
							if(t <= 0.1f)
							{
								t = 0.1f;
							}
							lerp.Init( t , localNextRankExp , localNowExp + remainingAcquisitionExp );
						}
						oldVale = lerp.CurrentValue;

						break;
					}

					// As on the increase path, the gauge follows the lerp value, and the remainder
					// is shown as a negative number until it reaches 0.
					m_ExpGauge.fillAmount = (float)lerp.CurrentValue / localNextRankExp;
					Exp.text = localNowExp.ToString("000") + "/" + localNextRankExp.ToString("000");

					// SMGメダルゲージ表示処理
					if (remainingAcquisitionExp >= 0)
					{
						GetExp.text = string.Empty;
					}
					else
					{
						GetExp.text = remainingAcquisitionExp.ToString();
					}
					TotalExp.text = "累計経験値:" + nowExp.ToString("D5");
				}

				// ゲージアニメーション待ち
				yield return null;
			}

			// One frame separates bands so the rank change is drawn before the next band begins.
			yield return null;
		}

		yield return null;
	}
}
