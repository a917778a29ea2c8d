/*
 * Swaps the animation clips of one or two character models for costume-specific ones, one slot
 * each for accessory, tops and bottoms. A caller runs CoEntry_Start to freeze the model's
 * animators and drop earlier part data, then CoEntry_Main once per part, and then Entry_End.
 * CoEntry_Main loads the part's animator controller and records the model, while Entry_End marks
 * the model ready. On the next Update, each ready part builds an AnimatorOverrideController on the
 * model's current controller. Two records are kept: m_HomeSceneMainModel_ when isHomeScene is
 * true, m_HomeSceneSubModel_ when it is false.
 */
using System.Collections;
using UnityEngine;

public class MonoAnimatorOverrideManager:MonoBehaviour {

	/// <summary>
	/// Cached singleton, filled by the first Awake through CheckInstance or found on demand by
	/// GetInstance.
	/// </summary>
	private static MonoAnimatorOverrideManager m_Instance;

	/// <summary>
	/// Per-part clip names in the base controller whose clips get replaced; they are set in the
	/// Inspector and read through the Accessory, Tops and Bottoms properties.
	/// </summary>
	[SerializeField]
	private SubstitutePartName m_Accessory;
	[SerializeField]
	private SubstitutePartName m_Tops;
	[SerializeField]
	private SubstitutePartName m_Bottoms;

	/// <summary>
	/// State for calls made with isHomeScene true; the field below holds the state for calls with
	/// isHomeScene false.
	/// </summary>
	private DedicatedCostumeData m_HomeSceneMainModel_ = new DedicatedCostumeData();
	private DedicatedCostumeData m_HomeSceneSubModel_ = new DedicatedCostumeData();

	//========================================================================
	// インスタンスの取得
	//========================================================================
	public static MonoAnimatorOverrideManager GetInstance() {
		// A lookup happens only while nothing is cached, so later calls return the cached
		// component directly.
		if( m_Instance == null ) {
			m_Instance = (MonoAnimatorOverrideManager)FindObjectOfType( typeof( MonoAnimatorOverrideManager ) );

			// With no manager in the scene the editor is paused and null is returned, so callers
			// that dereference the result will throw.
			if( m_Instance == null ) {
				Debug.Log( typeof(MonoAnimatorOverrideManager) + "存在しない" );
				Debug.Break();
			}
		}

		return m_Instance;
	}


	//========================================================================
	// プロパティ
	//========================================================================
	public SubstitutePartName Accessory { get { return m_Accessory; } }
	public SubstitutePartName Tops { get { return m_Tops; } }
	public SubstitutePartName Bottoms { get { return m_Bottoms; } }


	/// <summary>
	/// The first instance to wake claims the singleton. A later duplicate removes only this
	/// component, not its GameObject, and returns false.
	/// </summary>
	private bool CheckInstance() {
		if( m_Instance == null ) {
			m_Instance = this;
			return true;
		}
		else if( m_Instance == this ) {
			return true;
		}

		Destroy( this );
		return false;
	}


	private void Awake() {
		//インスタンスのチェック
		CheckInstance();
	}


	private void Update() {


		// m_IsInited is set by Entry_End and m_Once stops repeats, so the overrides run on the
		// first frame after Entry_End and not again until CoEntry_Start resets both flags.
		if( m_HomeSceneMainModel_ != null && m_HomeSceneMainModel_.m_IsInited == true && m_HomeSceneMainModel_.m_Once == false ) {
			m_HomeSceneMainModel_.m_Once = true;

			// Parts run in the order accessory, tops, bottoms. Each OverrideToDedicatedMotion
			// takes the top animator's current controller as its base, so a later part can stack
			// on the override set by an earlier one.
			if( m_HomeSceneMainModel_.m_DedicatedAccessoryData != null && m_HomeSceneMainModel_.m_DedicatedAccessoryData.m_IsInited == true && m_HomeSceneMainModel_.m_DedicatedAccessoryData.m_Once == false ) {
				m_HomeSceneMainModel_.m_DedicatedAccessoryData.OverrideToDedicatedMotion( m_HomeSceneMainModel_.m_UnitModel );
			}

			if( m_HomeSceneMainModel_.m_DedicatedTopsData != null && m_HomeSceneMainModel_.m_DedicatedTopsData.m_IsInited == true && m_HomeSceneMainModel_.m_DedicatedTopsData.m_Once == false ) {
				m_HomeSceneMainModel_.m_DedicatedTopsData.OverrideToDedicatedMotion( m_HomeSceneMainModel_.m_UnitModel );
			}

			if( m_HomeSceneMainModel_.m_DedicatedBottomsData != null && m_HomeSceneMainModel_.m_DedicatedBottomsData.m_IsInited == true && m_HomeSceneMainModel_.m_DedicatedBottomsData.m_Once == false ) {
				m_HomeSceneMainModel_.m_DedicatedBottomsData.OverrideToDedicatedMotion( m_HomeSceneMainModel_.m_UnitModel );
			}
		}



		// Same sequence as above for the isHomeScene == false record.
		if( m_HomeSceneSubModel_ != null && m_HomeSceneSubModel_.m_IsInited == true && m_HomeSceneSubModel_.m_Once == false ) {
			m_HomeSceneSubModel_.m_Once = true;

			if( m_HomeSceneSubModel_.m_DedicatedAccessoryData != null && m_HomeSceneSubModel_.m_DedicatedAccessoryData.m_IsInited == true && m_HomeSceneSubModel_.m_DedicatedAccessoryData.m_Once == false ) {
				m_HomeSceneSubModel_.m_DedicatedAccessoryData.OverrideToDedicatedMotion( m_HomeSceneSubModel_.m_UnitModel );
			}

			if( m_HomeSceneSubModel_.m_DedicatedTopsData != null && m_HomeSceneSubModel_.m_DedicatedTopsData.m_IsInited == true && m_HomeSceneSubModel_.m_DedicatedTopsData.m_Once == false ) {
				m_HomeSceneSubModel_.m_DedicatedTopsData.OverrideToDedicatedMotion( m_HomeSceneSubModel_.m_UnitModel );
			}

			if( m_HomeSceneSubModel_.m_DedicatedBottomsData != null && m_HomeSceneSubModel_.m_DedicatedBottomsData.m_IsInited == true && m_HomeSceneSubModel_.m_DedicatedBottomsData.m_Once == false ) {
				m_HomeSceneSubModel_.m_DedicatedBottomsData.OverrideToDedicatedMotion( m_HomeSceneSubModel_.m_UnitModel );
			}
		}

	}


	//========================================================================
	//  スタート処理
	//========================================================================
	public IEnumerator CoEntry_Start( GameObject unit, PlayerModelManager unitModel, bool isHomeScene ) {
		//マネージャーの初期化を済んでいない状態にする
		if( isHomeScene ) {
			// Clearing both flags keeps Update from applying overrides while this record is being
			// rebuilt.
			m_HomeSceneMainModel_.m_IsInited = false;
			m_HomeSceneMainModel_.m_Once = false;
		}
		else {
			m_HomeSceneSubModel_.m_IsInited = false;
			m_HomeSceneSubModel_.m_Once = false;
		}


		//フェイスレイヤーを適応していない状態にする
		unitModel.SetLayerWeight( "FaceLayer" , 0.0f );


		// After the restart and half-second wait, every animator is frozen at speed 0 and rebound
		// with its face layer weight at zero; CoEntry_Main sets the speed back to 1.
		unitModel.RestartAll();
		yield return new WaitForSeconds( 0.5f );

		for( int index = 0; index < unitModel.GetAnimList().Count; index++ ) {
			Animator anim = unitModel.GetAnimList()[index];
			anim.speed = 0.0f;
			anim.Rebind();
			anim.SetLayerWeight( anim.GetLayerIndex( "FaceLayer" ), 0.0f );
		}


		yield return null;




		//強制終了中の扱い
		if( isHomeScene ) {
			// A unit registered before gets its parts cleared and its backed-up controller
			// restored. A first-time or different unit keeps its current controller; only the
			// earlier unit's part data is dropped.
			if( m_HomeSceneMainModel_ != null && m_HomeSceneMainModel_.m_Unit == unit ) {
				//全ての挙動をクリアにして
				m_HomeSceneMainModel_.Clear( isHomeScene );


				//とりあえずバックアップをしておいたコントローラーを適応しておく
				//次のオーバーライドも止める
				//追いオン	これはしないと接吻のときにアニメーションが被る可能性がある
				unitModel.SetAnimatorController( m_HomeSceneMainModel_.m_BackupController );

				// One extra frame lets the restored controller take effect before the new parts
				// are registered.
				yield return null;

			}
			else {
				// A first-time or different unit has no backed-up controller to restore, so only
				// the three part slots are emptied; m_Unit still points to the old unit until
				// CoEntry_Main overwrites it.
				m_HomeSceneMainModel_.m_DedicatedAccessoryData = null;
				m_HomeSceneMainModel_.m_DedicatedTopsData = null;
				m_HomeSceneMainModel_.m_DedicatedBottomsData = null;
			}
		}
		else {
			if( m_HomeSceneSubModel_ != null && m_HomeSceneSubModel_.m_Unit == unit ) {
				//全ての挙動をクリアにして
				m_HomeSceneSubModel_.Clear( isHomeScene );

				//とりあえずバックアップをしておいたコントローラーを適応しておく
				//次のオーバーライドも止める
				//追いオン	これはしないと接吻のときにアニメーションが被る可能性がある
				unitModel.SetAnimatorController( m_HomeSceneSubModel_.m_BackupController );

				yield return null;

			}
			else {
				m_HomeSceneSubModel_.m_DedicatedAccessoryData = null;
				m_HomeSceneSubModel_.m_DedicatedTopsData = null;
				m_HomeSceneSubModel_.m_DedicatedBottomsData = null;
			}
		}

		yield return null;
	}


	//========================================================================
	// オーバーライドの登録
	//========================================================================
	public IEnumerator CoEntry_Main( GameObject unit, PlayerModelManager unitModel, bool isHomeScene, DedicatedCostumePartData.PartType part, string assetBundleName, string startClipName, string loopClipName ,string endClipName =null) {

		//登録
		DedicatedCostumePartData data = new DedicatedCostumePartData();
		// The part is stored even if CoInit stopped early; in that case its m_IsInited stays false
		// and Update skips it.
		yield return StartCoroutine( data.CoInit( unit, unitModel, isHomeScene, part, assetBundleName, startClipName, loopClipName ,endClipName) );


		//格納
		if( isHomeScene ) {
			m_HomeSceneMainModel_.m_Unit = unit;
			m_HomeSceneMainModel_.m_UnitModel = unitModel;
			// The backup is read from the top animator when each part is registered. Overrides are
			// applied only in Update after Entry_End, so during registration this is normally the
			// controller that was in place before the overrides.
			m_HomeSceneMainModel_.m_BackupController = unitModel.GetTopObjectAnimator().runtimeAnimatorController;

			// Only the slot named by part is replaced; PartType.None stores nothing. Calling this
			// again for the same part replaces the earlier data.
			switch( part ) {
				case DedicatedCostumePartData.PartType.Accessory: {
					m_HomeSceneMainModel_.m_DedicatedAccessoryData = new DedicatedCostumePartData();
					m_HomeSceneMainModel_.m_DedicatedAccessoryData = data;
					break;
				}
				case DedicatedCostumePartData.PartType.Tops: {
					m_HomeSceneMainModel_.m_DedicatedTopsData = new DedicatedCostumePartData();
					m_HomeSceneMainModel_.m_DedicatedTopsData = data;
					break;
				}
				case DedicatedCostumePartData.PartType.Bottoms: {
					m_HomeSceneMainModel_.m_DedicatedBottomsData = new DedicatedCostumePartData();
					m_HomeSceneMainModel_.m_DedicatedBottomsData = data;
					break;
				}
			}
		}
		else {
			m_HomeSceneSubModel_.m_Unit = unit;
			m_HomeSceneSubModel_.m_UnitModel = unitModel;
			m_HomeSceneSubModel_.m_BackupController = unitModel.GetTopObjectAnimator().runtimeAnimatorController;

			switch( part ) {
				case DedicatedCostumePartData.PartType.Accessory: {
						m_HomeSceneSubModel_.m_DedicatedAccessoryData = new DedicatedCostumePartData();
						m_HomeSceneSubModel_.m_DedicatedAccessoryData = data;
					break;
				}
				case DedicatedCostumePartData.PartType.Tops: {
						m_HomeSceneSubModel_.m_DedicatedTopsData = new DedicatedCostumePartData();
						m_HomeSceneSubModel_.m_DedicatedTopsData = data;
					break;
				}
				case DedicatedCostumePartData.PartType.Bottoms: {
						m_HomeSceneSubModel_.m_DedicatedBottomsData = new DedicatedCostumePartData();
						m_HomeSceneSubModel_.m_DedicatedBottomsData = data;
					break;
				}
			}
		}


		// Animators are resumed one frame after registration, undoing the speed 0 set in
		// CoEntry_Start.
		yield return null;



		for( int index = 0; index < unitModel.GetAnimList().Count; index++ ) {
			unitModel.GetAnimList()[index].speed = 1.0f;
		}
	}


	//========================================================================
	// オーバーライドの解除
	//========================================================================
	public void Entry_End( bool isHomeScene ) {
		// Must come after every CoEntry_Main for this record; Update applies the overrides on the
		// following frame.
		if( isHomeScene ) {
			m_HomeSceneMainModel_.m_IsInited = true;
		}
		else {
			m_HomeSceneSubModel_.m_IsInited = true;
		}
	}


	/// <summary>
	/// Holds one costume part's loaded controller and clip names, and builds the override for that
	/// part.
	/// </summary>
	public class DedicatedCostumePartData {
		public enum PartType {
			None,
			Accessory,
			Tops,
			Bottoms,
		}


		private PartType m_Part;



		/// <summary>
		/// Loaded controller whose animationClips supply the replacement clips; it stays null when
		/// CoInit stops early.
		/// </summary>
		public RuntimeAnimatorController m_Controller;

		public string m_AnimatorAssetBundleName;
		public string m_AnimatorFilePass;
		public Lib.FileWork m_AnimatorFile;

		public string m_MotionDataAssetBundleName;
		string m_MotionDataFilePass;
		public Lib.FileWork m_MotionDataFile;

		public string m_StartClipName;
		public string m_LoopClipName;
		public string m_EndClipName;


		/// <summary>
		/// Set true at the end of a complete CoInit; the holder's Update applies only parts with
		/// this flag set.
		/// </summary>
		public bool m_IsInited;
		public bool m_Once;



		public DedicatedCostumePartData() {
		}


		//========================================================================
		// プロパティ
		//========================================================================
		public PartType Part { get { return m_Part; } }


		//========================================================================
		// 初期化
		//========================================================================
		public IEnumerator CoInit( GameObject unit, PlayerModelManager unitModel, bool isHomeScene, PartType part, string assetBundleName, string startClipName, string loopClipName ,string endClipName=null) {
			// Flags are cleared first so that a failed or unfinished load leaves the part
			// unapplied.
			m_IsInited = false;
			m_Once = false;

			// A missing unit or model ends the coroutine without loading anything and without
			// setting m_IsInited.
			if( unit == null || unitModel == null ) {
				Debug.Log( "初期化失敗" );
				yield break;
			}


			m_Part = part;
			// Paths come from the bundle name: "Chara/Coat" gives name "Coat", bundle
			// "chara/coat", animator path "chara/coat/Coat_animator" and motion path
			// "chara/coat/mono_motion_Coat_pose". Only the bundle part is lowercased.
			string name = System.IO.Path.GetFileNameWithoutExtension( assetBundleName );
			m_AnimatorAssetBundleName = assetBundleName.ToLower();
			m_AnimatorFilePass = m_AnimatorAssetBundleName + "/" + name + "_animator";
			m_MotionDataAssetBundleName = assetBundleName.ToLower();
			m_MotionDataFilePass = m_MotionDataAssetBundleName + "/mono_motion_" + name + "_pose";

			m_StartClipName = startClipName;
			m_LoopClipName = loopClipName;
			m_EndClipName = endClipName;



			//ローカルかローカルでないか
			if( DebugManager.UseLocalData() == false ) {
				//間接的にロード
				m_MotionDataFile = Lib.FileManager.Load( m_MotionDataAssetBundleName, System.IO.Path.GetFileNameWithoutExtension( m_MotionDataFilePass ), Lib.AssetFileType.GameObject, Lib.AssetFileStrageType.WWW, Lib.LoadPriority.Default );
				// Bundle loads pass the bundle name and the last path segment ("Coat_animator"),
				// while the Resources branch below passes the whole path.
				m_AnimatorFile = Lib.FileManager.Load( m_AnimatorAssetBundleName, System.IO.Path.GetFileNameWithoutExtension( m_AnimatorFilePass ), Lib.AssetFileType.AnimatorController, Lib.AssetFileStrageType.WWW, Lib.LoadPriority.Default );
			}
			else {
				m_MotionDataFile = Lib.FileManager.Load( m_MotionDataFilePass, Lib.AssetFileType.GameObject, Lib.AssetFileStrageType.Resources, Lib.LoadPriority.Default );
				m_AnimatorFile = Lib.FileManager.Load( m_AnimatorFilePass, Lib.AssetFileType.AnimatorController, Lib.AssetFileStrageType.Resources, Lib.LoadPriority.Default );
			}

			//完了待ち
			while( m_MotionDataFile.IsLoadEnd() == false ) {
				yield return null;
			}

			if( m_MotionDataFile.IsLoadError() ) {
				Debug.LogError( "服専用モーション : " + m_MotionDataFilePass + " の読み込みに失敗" );
			}


			while( m_AnimatorFile.IsLoadEnd() == false ) {
				yield return null;
			}

			if( m_AnimatorFile.IsLoadError() ) {
				Debug.LogError( "服専用モーション : " + m_AnimatorFilePass + " の読み込みに失敗" );
				yield break;
			}


			yield return null;//iosにデータが渡ってこないケースがあるから
			// The controller is read from the loaded file only after the animator load has
			// finished without error.
			m_Controller = m_AnimatorFile.AnimatorController;


			//ファイルを更新したときにこれが起動しないと、必要なものがReadyになっていないから待つ
			yield return null;  //iosにデータが渡ってこないケースがあるから
			yield return null;


			// Polls MonoAnimControlManager each frame, switching the substitute motion for this
			// part on, until it returns a nonzero value. Only then does the part count as
			// initialised.
			int isEnd = 0;
			while( isEnd == 0 ) {
				switch( part ) {
					case DedicatedCostumePartData.PartType.None: {
						break;
					}
					case DedicatedCostumePartData.PartType.Accessory: {
						//待ち
						isEnd = MonoAnimControlManager.GetInstance().ChangePlayStateForSubstitute( MonoAnimControlManager.AnimTransData.MotionType.Substitute_Accessory, true, isHomeScene );
						break;
					}
					case DedicatedCostumePartData.PartType.Tops: {
						//待ち
						isEnd = MonoAnimControlManager.GetInstance().ChangePlayStateForSubstitute( MonoAnimControlManager.AnimTransData.MotionType.Substitute_Tops, true, isHomeScene );
						break;
					}
					case DedicatedCostumePartData.PartType.Bottoms: {
						//待ち
						isEnd = MonoAnimControlManager.GetInstance().ChangePlayStateForSubstitute( MonoAnimControlManager.AnimTransData.MotionType.Substitute_Bottoms, true, isHomeScene );
						break;
					}
				}

				yield return null;
			}


			//初期化終了
			m_IsInited = true;

			yield return null;
		}


		/// <summary>
		/// Layers this part's clips over whatever controller the top animator currently runs, then
		/// installs the result on the model.
		/// </summary>
		public void OverrideToDedicatedMotion( PlayerModelManager unitModel ) {
			AnimatorOverrideController overrideController = new AnimatorOverrideController();

			//現状のアニメーションはそのまま適応しやすいように
			Animator anim = unitModel.GetTopObjectAnimator();
			// With the current controller as the base, every clip not replaced below keeps playing
			// as before.
			overrideController.runtimeAnimatorController = anim.runtimeAnimatorController;

			//服の挙動をオーバーライド
			foreach( AnimationClip clip in m_Controller.animationClips ) {
				switch( m_Part ) {
					case PartType.None: {
						break;
					}
					case PartType.Accessory: {
						if( m_StartClipName == clip.name ) {
							overrideController[MonoAnimatorOverrideManager.GetInstance().Accessory.m_SubstituteStartClipName] = clip;
						}
						else if( m_LoopClipName == clip.name ) {
							overrideController[MonoAnimatorOverrideManager.GetInstance().Accessory.m_SubstituteLoopClipName] = clip;
						}
						else if( m_EndClipName == clip.name ) {
							overrideController[MonoAnimatorOverrideManager.GetInstance().Accessory.m_SubstituteEndClipName] = clip;
						}
						break;
					}
					case PartType.Tops: {
						if( m_StartClipName == clip.name ) {
							overrideController[MonoAnimatorOverrideManager.GetInstance().Tops.m_SubstituteStartClipName] = clip;
						}
						else if( m_LoopClipName == clip.name ) {
							overrideController[MonoAnimatorOverrideManager.GetInstance().Tops.m_SubstituteLoopClipName] = clip;
						}
						else if( m_EndClipName == clip.name ) {
							overrideController[MonoAnimatorOverrideManager.GetInstance().Tops.m_SubstituteEndClipName] = clip;
						}
						break;
					}
					case PartType.Bottoms: {
						if( m_StartClipName == clip.name ) {
							overrideController[MonoAnimatorOverrideManager.GetInstance().Bottoms.m_SubstituteStartClipName] = clip;
						}
						else if( m_LoopClipName == clip.name ) {
							overrideController[MonoAnimatorOverrideManager.GetInstance().Bottoms.m_SubstituteLoopClipName] = clip;
						}
						else if( m_EndClipName == clip.name ) {
							overrideController[MonoAnimatorOverrideManager.GetInstance().Bottoms.m_SubstituteEndClipName] = clip;
						}
						break;
					}

				}
			}

			//コントローラーを差し替える
			unitModel.SetAnimatorController( overrideController );
		}
	}




	/// <summary>
	/// Per-model record: the unit, its model manager, the controller to restore and up to three
	/// parts. The two flags mirror the part flags and gate Update.
	/// </summary>
	private class DedicatedCostumeData {
		public GameObject m_Unit;
		public PlayerModelManager m_UnitModel;

		/// <summary>
		/// Controller that CoEntry_Start restores when the same unit is registered again.
		/// </summary>
		public RuntimeAnimatorController m_BackupController;

		public bool m_IsInited;
		public bool m_Once;


		/// <summary>
		/// Slots start as empty part objects whose m_IsInited is false, so Update skips them until
		/// CoEntry_Main replaces them with loaded data.
		/// </summary>
		public DedicatedCostumePartData m_DedicatedAccessoryData = new DedicatedCostumePartData();
		public DedicatedCostumePartData m_DedicatedTopsData = new DedicatedCostumePartData();
		public DedicatedCostumePartData m_DedicatedBottomsData = new DedicatedCostumePartData();



		public DedicatedCostumeData() {
		}


		/// <summary>
		/// Switches off all three substitute motions for the given scene flag before dropping the
		/// part data, so no part stays active in MonoAnimControlManager.
		/// </summary>
		public void Clear(bool isHomeScene) {
			MonoAnimControlManager.GetInstance().ChangePlayStateForSubstitute( MonoAnimControlManager.AnimTransData.MotionType.Substitute_Accessory, false, isHomeScene );
			MonoAnimControlManager.GetInstance().ChangePlayStateForSubstitute( MonoAnimControlManager.AnimTransData.MotionType.Substitute_Tops, false, isHomeScene );
			MonoAnimControlManager.GetInstance().ChangePlayStateForSubstitute( MonoAnimControlManager.AnimTransData.MotionType.Substitute_Bottoms, false, isHomeScene );

			m_DedicatedAccessoryData = null;
			m_DedicatedTopsData = null;
			m_DedicatedBottomsData = null;
		}
	}


	/// <summary>
	/// Serializable so each part's three clip names can be edited in the Inspector on the manager.
	/// </summary>
	[System.Serializable]
	public class SubstitutePartName {
		public string m_SubstituteStartClipName;
		public string m_SubstituteLoopClipName;
		public string m_SubstituteEndClipName;
	}
}
