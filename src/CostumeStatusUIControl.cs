/*
 * Compares the stats of the equipped costume parts with a previewed selection, and shows skill
 * names and an attack-line icon for both. For each part (accessory, upper body, lower body) it
 * keeps equipped HP/ATK/DEF and a pending preview set. SetCostumeParams and SetCostumeSkill record
 * what is equipped, and SetSelectedParams and SetSelectedSkill show a preview. UpdateParam commits
 * the preview as equipped, ResetTempParam drops it, and UpdateUI redraws the equipped view.
 * Enabling or disabling the object wipes the equipped values, so they have to be set after it
 * becomes active.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class CostumeStatusUIControl : MonoBehaviour
{
	[Header("装備中のパラメータ")]
	[SerializeField]
	Text m_TotalHP;
	[SerializeField]
	Text m_TotalATK;
	[SerializeField]
	Text m_TotalDEF;

	[Header("選択された衣装でのパラメータ")]
	[SerializeField]
	Text m_ChangeHP;
	[SerializeField]
	Text m_ChangeATK;
	[SerializeField]
	Text m_ChangeDEF;

	[Header("アクセサリのパラメータ")]
	[SerializeField]
	int m_AccessoryHP = 0;
	[SerializeField]
	int m_AccessoryATK = 0;
	[SerializeField]
	int m_AccessoryDEF = 0;

	[Header("上半身のパラメータ")]
	[SerializeField]
	int m_UpperbodyHP = 0;
	[SerializeField]
	int m_UpperbodyATK = 0;
	[SerializeField]
	int m_UpperbodyDEF = 0;

	[Header("下半身のパラメータ")]
	[SerializeField]
	int m_UnderbodyHP = 0;
	[SerializeField]
	int m_UnderbodyATK = 0;
	[SerializeField]
	int m_UnderbodyDEF = 0;

	[Header("スキル情報")]
	[SerializeField]
	Text m_ActiveSkillInfo;
	[SerializeField]
	Text m_PassiveSkillInfo;
	[SerializeField]
	Image m_AttackLineIcon;
	[SerializeField]
	Image m_CostumeSetIcon;
	/// <summary>
	/// The remembered equipped texts and icon. UpdateUI and ResetTempParam restore the display from
	/// these after a preview has replaced it.
	/// </summary>
	[SerializeField]
	string m_EquipActiveSkillInfo;	// 装備中のアクティブスキル
	[SerializeField]
	string m_EquipPassiveSkillInfo; // 装備中のパッシブスキル
	[SerializeField]
	Sprite m_EquipAttackLineIcon;	// 装備中の射線アイコン

	/// <summary>
	/// Arrows shown beside the preview values while a comparison is on screen. ShowOffset toggles
	/// all of them together.
	/// </summary>
	[Header("その他")]
	[SerializeField]
	GameObject[] m_ArrowObject;

	[Header("アタックラインのダミー画像")]
	[SerializeField]
	Sprite m_DummySprite;

	/// <summary>
	/// Pending preview stats for each part. A value of -1 in the HP field marks a part with no
	/// preview, and only HP is tested.
	/// </summary>
	[Header("アクセサリのパラメータ")]
	[SerializeField]
	int m_TempAccessoryHP = -1;
	[SerializeField]
	int m_TempAccessoryATK = -1;
	[SerializeField]
	int m_TempAccessoryDEF = -1;

	[Header("上半身のパラメータ")]
	[SerializeField]
	int m_TempUpperbodyHP = -1;
	[SerializeField]
	int m_TempUpperbodyATK = -1;
	[SerializeField]
	int m_TempUpperbodyDEF = -1;

	[Header("下半身のパラメータ")]
	[SerializeField]
	int m_TempUnderbodyHP = -1;
	[SerializeField]
	int m_TempUnderbodyATK = -1;
	[SerializeField]
	int m_TempUnderbodyDEF = -1;

	public Text ActiveSkillInfo
	{
		get { return m_ActiveSkillInfo; }
	}

	public Text PassiveSkillInfo
	{
		get { return m_PassiveSkillInfo; }
	}

	public Image AttackLineIcon
	{
		get { return m_AttackLineIcon; }
	}

	public Image CostumeSetIcon
	{
		get { return m_CostumeSetIcon; }
	}

	/// <summary>
	/// Records the equipped stats for one part without redrawing, so UpdateUI is needed to show new
	/// totals. Part types other than the three listed are ignored.
	/// </summary>
	public void SetCostumeParams(int hp, int atk, int def, GameId.PartsType partType)
	{
		switch(partType)
		{
		case GameId.PartsType.Accessory:
			m_AccessoryHP = hp;
			m_AccessoryATK = atk;
			m_AccessoryDEF = def;
			break;
		case GameId.PartsType.UpperBody:
			m_UpperbodyHP = hp;
			m_UpperbodyATK = atk;
			m_UpperbodyDEF = def;
			break;
		case GameId.PartsType.UnderBody:
			m_UnderbodyHP = hp;
			m_UnderbodyATK = atk;
			m_UnderbodyDEF = def;
			break;
		}
	}

	/// <summary>
	/// Accessory sets the passive skill line, upper body sets the active one, and lower body loads
	/// the attack-line icon. Each value is also stored as the equipped one. Only the lower-body
	/// case yields, waiting frame by frame for the icon file.
	/// </summary>
	public IEnumerator SetCostumeSkill(SkillInfo skillInfo, GameId.PartsType partType)
	{
		switch(partType)
		{
		case GameId.PartsType.Accessory:
			m_PassiveSkillInfo.text = skillInfo.Name;
			m_EquipPassiveSkillInfo = skillInfo.Name;
			break;
		case GameId.PartsType.UpperBody:
			m_ActiveSkillInfo.text = skillInfo.Name;
			m_EquipActiveSkillInfo = skillInfo.Name;
			break;
		case GameId.PartsType.UnderBody:
			Lib.FileWork iconLoadWork = null;
			iconLoadWork = Utility.GetLoadAttackLineIconInfo(skillInfo.SkillID);
			while(iconLoadWork.IsLoadEnd()==false)
			{
				yield return null;
			}
			m_AttackLineIcon.sprite = iconLoadWork.Sprite;
			m_EquipAttackLineIcon = iconLoadWork.Sprite;
			break;
		}
	}

	/// <summary>外部からの入力はここを経由</summary>
	public void SetSelectedParams(int hp, int atk, int def, GameId.PartsType partType)
	{
		switch(partType)
		{
			case GameId.PartsType.Accessory:
				m_TempAccessoryHP = hp;
				m_TempAccessoryATK = atk;
				m_TempAccessoryDEF = def;
				break;
			case GameId.PartsType.UpperBody:
				m_TempUpperbodyHP = hp;
				m_TempUpperbodyATK = atk;
				m_TempUpperbodyDEF = def;
				break;
			case GameId.PartsType.UnderBody:
				m_TempUnderbodyHP = hp;
				m_TempUnderbodyATK = atk;
				m_TempUnderbodyDEF = def;
				break;
		}
		// Selected values start from the equipped stats and swap in each part that has a preview,
		// so previews of several parts add up until ResetTempParam. Example: with equipped HP of
		// 100, 200 and 150 and an upper-body preview of 250, selected HP is 500 against a total of
		// 450.
		int selectedHP = 0;
		int selectedATK = 0;
		int selectedDEF = 0;

		if (m_TempAccessoryHP == -1)
		{
			selectedHP += m_AccessoryHP;
			selectedATK += m_AccessoryATK;
			selectedDEF += m_AccessoryDEF;
		}
		else
		{
			selectedHP += m_TempAccessoryHP;
			selectedATK += m_TempAccessoryATK;
			selectedDEF += m_TempAccessoryDEF;
		}

		if (m_TempUpperbodyHP == -1)
		{
			selectedHP += m_UpperbodyHP;
			selectedATK += m_UpperbodyATK;
			selectedDEF += m_UpperbodyDEF;
		}
		else
		{
			selectedHP += m_TempUpperbodyHP;
			selectedATK += m_TempUpperbodyATK;
			selectedDEF += m_TempUpperbodyDEF;
		}

		if (m_TempUnderbodyHP == -1)
		{
			selectedHP += m_UnderbodyHP;
			selectedATK += m_UnderbodyATK;
			selectedDEF += m_UnderbodyDEF;
		}
		else
		{
			selectedHP += m_TempUnderbodyHP;
			selectedATK += m_TempUnderbodyATK;
			selectedDEF += m_TempUnderbodyDEF;
		}

		// Both the totals and the selected values are capped at m_STATUSPARAM_MAX before the
		// comparison, so two sums above the cap compare as equal.
		int totalHP = m_AccessoryHP + m_UpperbodyHP + m_UnderbodyHP;
		int totalATK = m_AccessoryATK + m_UpperbodyATK + m_UnderbodyATK;
		int totalDEF = m_AccessoryDEF + m_UpperbodyDEF + m_UnderbodyDEF;

		// リザルト衣装確認画面対応
		totalHP = Mathf.Min(totalHP, GameId.Defines.m_STATUSPARAM_MAX);
		totalATK = Mathf.Min(totalATK, GameId.Defines.m_STATUSPARAM_MAX);
		totalDEF = Mathf.Min(totalDEF, GameId.Defines.m_STATUSPARAM_MAX);
		selectedHP = Mathf.Min(selectedHP, GameId.Defines.m_STATUSPARAM_MAX);
		selectedATK = Mathf.Min(selectedATK, GameId.Defines.m_STATUSPARAM_MAX);
		selectedDEF = Mathf.Min(selectedDEF, GameId.Defines.m_STATUSPARAM_MAX);

		// Blue means the selection raises the stat, black means no change and red means it lowers
		// it; 500 against 450 shows blue.
		if (selectedHP > totalHP)
		{
			m_ChangeHP.color = Color.blue;
		}
		else if (selectedHP == totalHP)
		{
			m_ChangeHP.color = Color.black;
		}
		else
		{
			m_ChangeHP.color = Color.red;
		}

		if (selectedATK > totalATK)
		{
			m_ChangeATK.color = Color.blue;
		}
		else if (selectedATK == totalATK)
		{
			m_ChangeATK.color = Color.black;
		}
		else
		{
			m_ChangeATK.color = Color.red;
		}

		if (selectedDEF > totalDEF)
		{
			m_ChangeDEF.color = Color.blue;
		}
		else if (selectedDEF == totalDEF)
		{
			m_ChangeDEF.color = Color.black;
		}
		else
		{
			m_ChangeDEF.color = Color.red;
		}

		m_ChangeHP.text = selectedHP.ToString();
		m_ChangeATK.text = selectedATK.ToString();
		m_ChangeDEF.text = selectedDEF.ToString();
		// Values of 10000 and above get font size 20 instead of 22.
		if (selectedHP >= 10000)
		{
			m_ChangeHP.fontSize = 20;
		}
		else
		{
			m_ChangeHP.fontSize = 22;
		}
		if (selectedATK >= 10000)
		{
			m_ChangeATK.fontSize = 20;
		}
		else
		{
			m_ChangeATK.fontSize = 22;
		}
		if (selectedDEF >= 10000)
		{
			m_ChangeDEF.fontSize = 20;
		}
		else
		{
			m_ChangeDEF.fontSize = 22;
		}
		// Shows the arrows and keeps the change texts written above visible.
		ShowOffset(true);
	}

	/// <summary>外部からの入力はここを経由</summary>
	public IEnumerator SetSelectedSkill(SkillInfo skillInfo, GameId.PartsType partType)
	{
		// Uses the same routing as SetCostumeSkill but changes only what is displayed. The
		// equipped skill fields stay untouched so that UpdateUI or ResetTempParam can restore
		// them.
		switch(partType)
		{
		case GameId.PartsType.Accessory:
			m_PassiveSkillInfo.text = skillInfo.Name;
			break;
		case GameId.PartsType.UpperBody:
			m_ActiveSkillInfo.text = skillInfo.Name;
			break;
		case GameId.PartsType.UnderBody:
			Lib.FileWork iconLoadWork = null;
			iconLoadWork = Utility.GetLoadAttackLineIconInfo(skillInfo.SkillID);
			while (iconLoadWork.IsLoadEnd() == false)
			{
				yield return null;
			}
			m_AttackLineIcon.sprite = iconLoadWork.Sprite;
			break;
		}
	}

	/// <summary>
	/// Redraws the equipped view: capped totals, font size 14 instead of 16 at 10000 and above,
	/// empty preview texts, the equipped skills and icon, and hidden arrows. Pending preview stats
	/// are left as they are.
	/// </summary>
	public void UpdateUI()
	{
		int totalHP = m_AccessoryHP + m_UpperbodyHP + m_UnderbodyHP;
		int totalATK = m_AccessoryATK + m_UpperbodyATK + m_UnderbodyATK;
		int totalDEF = m_AccessoryDEF + m_UpperbodyDEF + m_UnderbodyDEF;

		// リザルト衣装確認画面対応
		totalHP = Mathf.Min(totalHP, GameId.Defines.m_STATUSPARAM_MAX);
		totalATK = Mathf.Min(totalATK, GameId.Defines.m_STATUSPARAM_MAX);
		totalDEF = Mathf.Min(totalDEF, GameId.Defines.m_STATUSPARAM_MAX);

		m_TotalHP.text = totalHP.ToString();
		m_TotalATK.text = totalATK.ToString();
		m_TotalDEF.text = totalDEF.ToString();
		if (totalHP >= 10000)
		{
			m_TotalHP.fontSize = 14;
		}
		else
		{
			m_TotalHP.fontSize = 16;
		}
		if (totalATK >= 10000)
		{
			m_TotalATK.fontSize = 14;
		}
		else
		{
			m_TotalATK.fontSize = 16;
		}
		if (totalDEF >= 10000)
		{
			m_TotalDEF.fontSize = 14;
		}
		else
		{
			m_TotalDEF.fontSize = 16;
		}
		m_ChangeHP.text = string.Empty;
		m_ChangeATK.text = string.Empty;
		m_ChangeDEF.text = string.Empty;

		m_PassiveSkillInfo.text = m_EquipPassiveSkillInfo;
		m_ActiveSkillInfo.text = m_EquipActiveSkillInfo;
		m_AttackLineIcon.sprite = m_EquipAttackLineIcon;
		ShowOffset(false);
	}

	/// <summary>UIを更新する際装備されたとして、装備する前のステータス差分用のパラメータを更新する</summary>
	public void UpdateParam()
	{
		// Copies each previewed part into the equipped values, while parts without a preview keep
		// theirs. The preview values stay set until ResetTempParam.
		if (m_TempAccessoryHP != -1)
		{
			m_AccessoryHP = m_TempAccessoryHP;
			m_AccessoryATK = m_TempAccessoryATK;
			m_AccessoryDEF = m_TempAccessoryDEF;
		}

		if (m_TempUpperbodyHP != -1)
		{
			m_UpperbodyHP = m_TempUpperbodyHP;
			m_UpperbodyATK = m_TempUpperbodyATK;
			m_UpperbodyDEF = m_TempUpperbodyDEF;
		}

		if (m_TempUnderbodyHP != -1)
		{
			m_UnderbodyHP = m_TempUnderbodyHP;
			m_UnderbodyATK = m_TempUnderbodyATK;
			m_UnderbodyDEF = m_TempUnderbodyDEF;
		}

		// Captures the skill texts and icon currently on screen as the equipped ones, so the
		// preview must still be displayed when this runs.
		m_EquipPassiveSkillInfo = m_PassiveSkillInfo.text;
		m_EquipActiveSkillInfo = m_ActiveSkillInfo.text;
		m_EquipAttackLineIcon = m_AttackLineIcon.sprite;
	}

	/// <summary>装備する衣装を選んで、アイコンの上にフォーカスを当て、ステータスは変化せずにUIのみ変更し、フォーカスを外した時に元に戻す</summary>
	public void ResetTempParam()
	{
		// Discards all previews and restores the equipped skill display. The stat texts and arrows
		// are not changed here.
		m_TempAccessoryHP = -1;
		m_TempAccessoryATK = -1;
		m_TempAccessoryDEF = -1;

		m_TempUpperbodyHP = -1;
		m_TempUpperbodyATK = -1;
		m_TempUpperbodyDEF = -1;

		m_TempUnderbodyHP = -1;
		m_TempUnderbodyATK = -1;
		m_TempUnderbodyDEF = -1;

		m_PassiveSkillInfo.text = m_EquipPassiveSkillInfo;
		m_ActiveSkillInfo.text = m_EquipActiveSkillInfo;
		m_AttackLineIcon.sprite = m_EquipAttackLineIcon;
	}

	public void ShowOffset(bool flag)
	{
		// Hiding the arrows also empties the three preview texts.
		for (int cnt = 0; cnt < m_ArrowObject.Length; ++cnt)
		{
			m_ArrowObject[cnt].SetActive(flag);
		}
		if(!flag)
		{
			m_ChangeHP.text = string.Empty;
			m_ChangeATK.text = string.Empty;
			m_ChangeDEF.text = string.Empty;
		}
	}

	/// <summary>
	/// Zeroes the equipped stats, empties the skills and every text, and sets the attack line to
	/// the dummy sprite. Pending preview stats are not reset here.
	/// </summary>
	private void Clear()
	{
		m_AccessoryHP = 0;
		m_AccessoryATK = 0;
		m_AccessoryDEF = 0;

		m_UpperbodyHP = 0;
		m_UpperbodyATK = 0;
		m_UpperbodyDEF = 0;

		m_UnderbodyHP = 0;
		m_UnderbodyATK = 0;
		m_UnderbodyDEF = 0;

		m_EquipPassiveSkillInfo = string.Empty;
		m_EquipActiveSkillInfo = string.Empty;
		m_EquipAttackLineIcon = m_DummySprite;

        m_TotalHP.text = string.Empty;
        m_TotalATK.text = string.Empty;
        m_TotalDEF.text = string.Empty;

		m_ChangeHP.text = string.Empty;
		m_ChangeATK.text = string.Empty;
		m_ChangeDEF.text = string.Empty;

		m_PassiveSkillInfo.text = string.Empty;
		m_ActiveSkillInfo.text = string.Empty;
		m_AttackLineIcon.sprite = m_DummySprite;

		ShowOffset(false);
	}

	/// <summary>
	/// Clear runs on both enable and disable, so data set before activation is lost.
	/// </summary>
	private void OnEnable()
	{
		Clear();
	}

	private void OnDisable()
	{
		Clear();
	}

}
