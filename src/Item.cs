/*
 * A dungeon pickup component that holds item ID constants, references to the item's renderer and
 * particles, and the data produced by the map generator. When another collider enters its trigger,
 * it passes this GameObject and that collider to DungeonSceneManger.ItemTriggerEvent. Init should
 * provide the scene manager beforehand; otherwise the first trigger fetches the singleton and
 * pauses the Editor.
 */
using System;
using UnityEngine;

/// <summary>
/// アイテムクラス
/// </summary>
[DisallowMultipleComponent]
public class Item : MonoBehaviour
{
	public enum ExpType
	{
		None = 0,
		Dance = 1,
		Singer = 2,
		Appeal = 3,
		Acting = 4,
		All = 5,
		EventPoint = 6,
	}
	#region 定数

	/// <summary>
	/// The IDs are grouped by their tens digit: 301x gold, 302x mana, 303x to 307x experience-up in
	/// the ExpType order from Dance to All, 308x HP recovery and 3090 the event point. The last
	/// digit counts the _01 to _03 steps.
	/// </summary>
	public const Int32 ID_DanceExpUp_01		= 3030;
	public const Int32 ID_DanceExpUp_02		= 3031;
	public const Int32 ID_DanceExpUp_03		= 3032;
	public const Int32 ID_SingerExpUp_01	= 3040;
	public const Int32 ID_SingerExpUp_02	= 3041;
	public const Int32 ID_SingerExpUp_03	= 3042;
	public const Int32 ID_AppealExpUp_01	= 3050;
	public const Int32 ID_AppealExpUp_02	= 3051;
	public const Int32 ID_AppealExpUp_03	= 3052;
	public const Int32 ID_ActingExpUp_01	= 3060;
	public const Int32 ID_ActingExpUp_02	= 3061;
	public const Int32 ID_ActingExpUp_03	= 3062;
	public const Int32 ID_AllExpUp_01		= 3070;
	public const Int32 ID_AllExpUp_02		= 3071;
	public const Int32 ID_AllExpUp_03		= 3072;
	public const Int32 ID_Gold_01			= 3010;
	public const Int32 ID_Gold_02			= 3011;
	public const Int32 ID_Gold_03			= 3012;
	public const Int32 ID_RecoveryHp_01		= 3080;
	public const Int32 ID_RecoveryHp_02		= 3081;
	public const Int32 ID_RecoveryHp_03		= 3082;
	public const Int32 ID_EventPoint		= 3090;
	public const Int32 ID_Mana_01			= 3020;

	#endregion
	#region SerializeField

	// アイテムのMeshRenderer
	[SerializeField] public MeshRenderer	m_ItemRenderer = null;
	// アイテムのParticle
	[SerializeField] public GameObject	m_ParticleSystem = null;
	// マップで生成したパラメータ
	[SerializeField] public MapGenerator.ItemData m_ItemData = null;
	// シーンマネージャー
	[SerializeField] private DungeonSceneManger	m_SceneManager = null;
	//< 装備武器ID
	[SerializeField] private GameId.WeaponId m_ChangeWeaponId;

	#endregion
	#region プロパティ
	// 装備武器ID
	public GameId.WeaponId ChangeWeaponId { get { return m_ChangeWeaponId; } }
	#endregion
	// 初期化
	public void Init( DungeonSceneManger sceneManager )
	{
		m_SceneManager = sceneManager;
	}
	// アイテムとトリガー判定
	private void OnTriggerEnter( Collider col )
	{
		// シーンマネージャーがnullの場合
		if( m_SceneManager == null )
		{
			m_SceneManager = DungeonSceneManger.GetInstance();
			// Debug.Break pauses the Editor to flag the missing Init call, but the event is still
			// forwarded below.
			Debug.Break();
		}
		// アイテムがとった時のイベントを渡す
		m_SceneManager.ItemTriggerEvent( gameObject, col );
	}
}
