/*
 * Shows the result card for one gacha pull. Init registers the close handler, optionally prepares
 * a step-up clear icon, and then starts CoInit. CoInit plays the rarity's open effect, fills in
 * the name and the level or NEW badge, loads the rarity background and the item icon, and starts
 * the looping effect. CoInit clears m_IsInited when it starts and sets it only after every load
 * finishes, so OnClick_Close ignores taps until then. While the open effect still exists, a tap
 * only removes it. A later tap destroys the loop effect, starts the clear icon animation, destroys
 * this card and calls StartAdvSystem on AdvSceneStarter_HomeScene_Gacha.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using Lib;

/// <summary>
/// ガチャ排出情報_ノーマル
/// </summary>
public class GachaGetInfoNormalUIControl : MonoBehaviour
{
	/// <summary>
	/// アイテム情報
	/// </summary>
	[SerializeField]
	[Header("アイテム情報")]
	//レアリティ
	private Image m_RarityBackIcon;
	//アイテム画像
	[SerializeField]
	private Image m_ItemIcon;
	//アイテム名テキスト
	[SerializeField]
	private Text m_ItemName;
	//レベルプレハブ
	[SerializeField]
	GameObject m_LevelPrefab;
	//進化プレハブ
	[SerializeField]
	GameObject m_LevelUpPrefab;
	//NEWプレハブ
	[SerializeField]
	GameObject m_NewPrefab;

	/// <summary>
	/// ボタン
	/// </summary>
	[SerializeField]
	[Header("ボタン")]
	//閉じるボタン
	Button m_CloseButton;

	//エフェクト
	[SerializeField]
	SSEffect m_OpenEffectData;
    [SerializeField]
    SSEffect m_LoopEffectData;
	//初期化済みか
	bool m_IsInited = false;

    //ラインの表示オブジェクト
    GameObject m_Clear;

    /// <summary>
    /// 初期化
    /// </summary>
	public void Init(int rarity ,string filename,string itemname, bool costumeData, int level, bool levelUp, GameObject effectCanvas,StepGachaAnimationData stepAnimationData = null)
	{
		//閉じるボタンを押したら
		m_CloseButton.onClick.AddListener(OnClick_Close);

        // This runs only when step-up data is given. The clear icon for the current step is picked
        // by m_Step and initialized, which hides it until OnClick_Close calls AnimationStart on
        // it.
        if (stepAnimationData != null)
        {
            m_Clear = stepAnimationData.m_ClearIcon[stepAnimationData.m_Step];
            m_Clear.GetComponent<GachaStepAnimationControl>().Init(stepAnimationData);
        }
        //アイテム情報
        StartCoroutine(CoInit(rarity,filename, itemname, costumeData, level, levelUp, effectCanvas));
	}


	/// <summary>
	/// The three yields run in this order: open effect, icon loading, then loop effect. The name
	/// and the badge are set after the open effect has started and before the icons load.
	/// </summary>
	IEnumerator CoInit(int rarity , string filename, string itemname, bool costumeData, int level, bool levelUp, GameObject effectCanvas)
	{
		m_IsInited = false;
		//レアリティを文字列で取得
		string rarityName = string.Empty;
		// Maps the int rarity to the lower-case enum name used in effect and asset file names; for
		// example, GameId.Rarity.SuperRare gives "superrare". Any other value leaves rarityName
		// empty, and it is passed on unchanged.
		switch(rarity)
		{
		case (int)GameId.Rarity.Normal:
			rarityName = GameId.Rarity.Normal.ToString().ToLower();
			break;
		case (int)GameId.Rarity.Rare:
			rarityName = GameId.Rarity.Rare.ToString().ToLower();
			break;
		case (int)GameId.Rarity.SuperRare:
			rarityName = GameId.Rarity.SuperRare.ToString().ToLower();
			break;
		case (int)GameId.Rarity.Legend:
			rarityName = GameId.Rarity.Legend.ToString().ToLower();
			break;
		default:
			break;
		}
		//演出開始
		yield return StartCoroutine(CoStartOpenEffect(rarityName, effectCanvas));
		//アイテム名入力
		m_ItemName.text = itemname;
		//　レベルの表示(コスチュームの場合のみ)
		if(levelUp)
		{
			// A level-up adds both the level-up badge and a level label, appends the level to the
			// label's existing text and plays the level-up voice. levelUp is checked first, so the
			// NEW badge appears only for costume data without a level-up.
			GameObject p = Instantiate(m_LevelUpPrefab);
			p.transform.SetParent(m_ItemIcon.transform, false);
			p = Instantiate(m_LevelPrefab);
			p.transform.SetParent(m_ItemIcon.transform,false);
			p.GetComponent<Text>().text += level;
            //コスチュームレベルアップ！
            Lib.AudioManager.PlayVoice(SoundDataName.VoiceHome_CueSheetName, SoundDataName.VoiceHome_CostumeLevelUp);
        }
		else if(costumeData)
		{
			GameObject p = Instantiate(m_NewPrefab);
			p.transform.SetParent(m_ItemIcon.transform,false);
		}

		//icon_rarityBackとアイテムアイコンの設定
		yield return StartCoroutine(CoLoadIconFile(rarityName,filename));
		//出現アニメーション終了
		yield return StartCoroutine(CoStartLoopEffect(rarityName, effectCanvas));
		// This is set only here, after every yield above has finished.
		m_IsInited = true;
		yield break;
	}

	/// <summary>
	/// Loads both effects before playing either one. It plays the open effect, then waits until
	/// m_OpenEffectData compares equal to null, which Unity also reports for destroyed objects.
	/// Only then does it create and play the loop effect.
	/// </summary>
	IEnumerator CoStartEffect(string rarityName, GameObject effectCanvas)
	{
		FileWork openEffect = Utility.GetGachaEffectInfo(rarityName, "open");
		FileWork loopEffect = Utility.GetGachaEffectInfo(rarityName, "loop");

		//ロード完了を待つ
		while(!openEffect.IsLoadEnd() || !loopEffect.IsLoadEnd())
		{
			yield return null;
		}

		//搬入
		m_OpenEffectData = Instantiate(openEffect.Prefab).GetComponent<SSEffect>();
		m_OpenEffectData.transform.SetParent(effectCanvas.transform, false);
		m_OpenEffectData.GetComponent<Script_SpriteStudio_ControlPrefab>().InstanceManagerDraw = effectCanvas.GetComponent<Script_SpriteStudio_ManagerDraw>();
		m_OpenEffectData.Play(0, SSEffect.UpdateMode.Normal);
		//終わるまで待つ
		while(m_OpenEffectData != null)
		{
			yield return null;
		}

		//搬入
		m_LoopEffectData = Instantiate(loopEffect.Prefab).GetComponent<SSEffect>();
		m_LoopEffectData.transform.SetParent(effectCanvas.transform, false);
		m_LoopEffectData.GetComponent<Script_SpriteStudio_ControlPrefab>().InstanceManagerDraw = effectCanvas.GetComponent<Script_SpriteStudio_ManagerDraw>();
		m_LoopEffectData.Play(-1, SSEffect.UpdateMode.Normal);

	}

	/// <summary>
	/// Creates the open effect under effectCanvas and gives it the canvas's SpriteStudio draw
	/// manager. It returns one frame after Play without waiting for the effect to end, so CoInit
	/// carries on while the effect plays.
	/// </summary>
	IEnumerator CoStartOpenEffect(string rarityName, GameObject effectCanvas)
	{
		//エフェクトロード開始
		FileWork openEffect = Utility.GetGachaEffectInfo(rarityName, "open");

		//ロード完了を待つ
		while(!openEffect.IsLoadEnd())
		{
			yield return null;
		}

		//搬入
		m_OpenEffectData = Instantiate(openEffect.Prefab).GetComponent<SSEffect>();
		m_OpenEffectData.transform.SetParent(effectCanvas.transform, false);
		m_OpenEffectData.GetComponent<Script_SpriteStudio_ControlPrefab>().InstanceManagerDraw = effectCanvas.GetComponent<Script_SpriteStudio_ManagerDraw>();
		m_OpenEffectData.Play(0, SSEffect.UpdateMode.Normal);
		yield return null;
	}

	/// <summary>
	/// Follows the same steps as CoStartOpenEffect for the loop effect, but passes -1 instead of 0
	/// as Play's first argument.
	/// </summary>
	IEnumerator CoStartLoopEffect(string rarityName, GameObject effectCanvas)
	{
		//エフェクトロード開始
		FileWork loopEffect = Utility.GetGachaEffectInfo(rarityName, "loop");

		//ロード完了を待つ
		while(!loopEffect.IsLoadEnd())
		{
			yield return null;
		}

		//搬入
		m_LoopEffectData = Instantiate(loopEffect.Prefab).GetComponent<SSEffect>();
		m_LoopEffectData.transform.SetParent(effectCanvas.transform, false);
		m_LoopEffectData.GetComponent<Script_SpriteStudio_ControlPrefab>().InstanceManagerDraw = effectCanvas.GetComponent<Script_SpriteStudio_ManagerDraw>();
		m_LoopEffectData.Play(-1, SSEffect.UpdateMode.Normal);
		yield return null;
	}

	/// <summary>
	/// Loads two assets in turn and waits for each: the rarity background prefab, whose Image
	/// sprite is copied, and then the item sprite. DebugManager.UseLocalData picks Resources
	/// loading instead of WWW; for example, "legend" loads "rarity_back_legend" from the "ui/gacha"
	/// bundle, or "ui/gacha/rarity_back_legend" from Resources.
	/// </summary>
	IEnumerator CoLoadIconFile(string rarityName, string filename)
	{
		string assetBundleName = "ui/gacha";
		string loadFileName = string.Format("rarity_back_{0}", rarityName);
		FileWork work;
		if(DebugManager.UseLocalData() == false)
		{
			work = FileManager.Load(assetBundleName, loadFileName, AssetFileType.Prefab, AssetFileStrageType.WWW, LoadPriority.Default);
		}else
		{
			string filePath = assetBundleName + "/" + loadFileName;
			work = FileManager.Load(filePath, AssetFileType.Prefab, AssetFileStrageType.Resources, LoadPriority.Default);
		}
		while(!work.IsLoadEnd())
		{
			yield return null;
		}
		m_RarityBackIcon.sprite = work.Prefab.GetComponent<Image>().sprite;

		work = FileManager.Load(filename, AssetFileType.Sprite, AssetFileStrageType.Resources, LoadPriority.Default);
		if(!DebugManager.UseLocalData())
		{
			// For WWW loading, the whole path is the bundle name and its last segment is the asset
			// name, so "icon/item/sword" gives bundle "icon/item/sword" and asset "sword". Split
			// always returns at least one element, so fileName is always set.
			char[] split = {'/'};
			string[] fileNameSplit = filename.Split(split);
			string fileDir = filename;
			string fileName = null;
			if(0 < fileNameSplit.Length)
			{
				fileName = fileNameSplit[fileNameSplit.Length - 1];
			}
			work = FileManager.Load(fileDir, fileName, AssetFileType.Sprite, AssetFileStrageType.WWW, LoadPriority.Default);
		}
		else
		{
			work = FileManager.Load(filename, AssetFileType.Sprite, AssetFileStrageType.Resources, LoadPriority.Default);
		}
		while(!work.IsLoadEnd())
		{
			yield return null;
		}
		m_ItemIcon.sprite = work.Sprite;

	}


	/// <summary>
	/// 閉じるボタンを押した時
	/// </summary>
	public void OnClick_Close()
	{
        //初期化が完了してあるとき
        if (m_IsInited)
        {

            // A tap while the open effect still exists only destroys it and returns. m_IsInited
            // stays true, so the next tap can close the card.
            if (m_OpenEffectData != null)
            {
                GameObject.Destroy(m_OpenEffectData.gameObject);
                return;
            }
            else
            {
                //タップSE再生
                Lib.AudioManager.PlaySE(SoundDataName.System_SE_CueSheetName, SoundDataName.System_SE_144);
                //	loop側を止める
                if (m_LoopEffectData != null)
                {
                    GameObject.Destroy(m_LoopEffectData.gameObject);
                }
                //ランクリアライン消す
                if (m_Clear != null)
                {
                    // The clear icon's own component runs the rest of its animation chain, because
                    // this card is destroyed just below.
                    m_Clear.GetComponent<GachaStepAnimationControl>().AnimationStart();
                }
            }
            // Cleared before the deferred Destroy, so a second tap in the same frame does nothing.
            m_IsInited = false;
            //閉じる
            GameObject.Destroy(this.gameObject);
            AdvSceneStarter_HomeScene_Gacha.GetInstance().StartAdvSystem();
        }
	}
}
