/*
 * Shows a costume icon with a level label and up to four overlay badges: selected, change target,
 * new and rental. Each badge is instantiated from its prefab the first time it is shown and is
 * only toggled with SetActive after that. A badge field therefore stays non-null once created. The
 * new and rental badges share a spot, so whichever of the two is created second moves the rental
 * badge by m_RentalNewPos.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class CostumeIconUIControl : MonoBehaviour
{
	public Image		m_IconBase;
	public Image		m_Icon;
	public Text			m_Level;

	public GameObject	m_SelectedPrefab;
	public GameObject	m_TargetPrefab;
	public GameObject	m_NewPrefab;
	public GameObject	m_RentalPrefab;

	public GameObject	m_SelectedIcon;
	public GameObject	m_TargetIcon;
	public GameObject	m_NewIcon;
	public GameObject	m_RentalIcon;

	/// <summary>
	/// Offset added to the rental badge's local position when both the rental and new badges exist.
	/// It is applied once, when the later of the two is created.
	/// </summary>
	public Vector3		m_RentalNewPos = new Vector3();

	public Image IconBase
	{
		get { return m_IconBase; }
	}

	public Image Icon
	{
		get { return m_Icon; }
	}

	public Text Level
	{
		get { return m_Level; }
	}

	public GameObject SelectedIcon
	{
		get { return m_SelectedIcon; }
	}

	public GameObject TargetIcon
	{
		get { return m_TargetIcon; }
	}

	public GameObject NewIcon
	{
		get { return m_NewIcon; }
	}

	/// <summary>アイコンセットアップ処理</summary>
	public IEnumerator SetupIcon(int num, int itemId, string fileName, int rarity)
	{
		// Level is zero-padded to two digits: 5 becomes Lv05, and 123 stays Lv123.
		m_Level.text = "Lv" + num.ToString("D2");

		Lib.FileWork work = Utility.GetLoadCostumeIconInfo(itemId, fileName);
		// Waits one frame at a time until the icon file has loaded, then swaps in the sprite. The
		// caller must run this as a coroutine.
		while (work.IsLoadEnd() == false)
		{
			yield return null;
		}

		m_Icon.sprite = work.Sprite;
	}

	/// <summary>選択アイコン表示設定</summary>
	public void SetSelectedFrame(bool flag)
	{
		if (flag == true)
		{
			if (m_SelectedIcon != null)
			{
				// 表示
				m_SelectedIcon.SetActive(true);
			}
			else
			{
				// 生成
				m_SelectedIcon = Instantiate(m_SelectedPrefab);
				// Passing false keeps the prefab's local position, scale and rotation relative to
				// this icon instead of its world placement.
				m_SelectedIcon.transform.SetParent(this.transform, false);
			}
		}
		else
		{
			if (m_SelectedIcon != null)
			{
				// 非表示
				m_SelectedIcon.SetActive(false);
			}
		}

		return;
	}

	/// <summary>変更先装備アイコン表示設定</summary>
	public void SetTarget(bool flag)
	{
		if (flag == true)
		{
			if (m_TargetIcon != null)
			{
				// 表示
				m_TargetIcon.SetActive(true);
			}
			else
			{
				// 生成
				m_TargetIcon = Instantiate(m_TargetPrefab);
				m_TargetIcon.transform.SetParent(this.transform, false);
			}
		}
		else
		{
			if (m_TargetIcon != null)
			{
				// 非表示
				m_TargetIcon.SetActive(false);
			}
		}

		return;
	}

	/// <summary>新規看板表示設定</summary>
	public void SetNew(bool flag)
	{
		if (flag == true)
		{
			if (m_NewIcon != null)
			{
				// 表示
				m_NewIcon.SetActive(true);
			}
			else
			{
				// 生成
				m_NewIcon = Instantiate(m_NewPrefab);
				m_NewIcon.transform.SetParent(this.transform, false);
				// レンタル看板がある場合 レンタル看板の位置をずらす
				if (m_RentalIcon != null)
				{
					RectTransform rTransform = m_RentalIcon.GetComponent<RectTransform>();
					rTransform.localPosition += m_RentalNewPos;
				}
			}
		}
		else
		{
			if (m_NewIcon != null)
			{
				// 非表示
				m_NewIcon.SetActive(false);
			}
		}
		return;
	}

	/// <summary>レンタル看板表示設定</summary>
	public void SetRental(bool flag, string limit = "")
	{
		if (flag == true)
		{
			if (m_RentalIcon != null)
			{
				// 表示
				m_RentalIcon.SetActive(true);
			}
			else
			{
				// 生成
				m_RentalIcon = Instantiate(m_RentalPrefab);
				m_RentalIcon.transform.SetParent(this.transform, false);
					// 新規看板がある場合 レンタル看板の位置をずらす
					if (m_NewIcon != null)
				{
					RectTransform rTransform = m_RentalIcon.GetComponent<RectTransform>();
					rTransform.localPosition += m_RentalNewPos;
				}
				// 期限テキスト
				if (limit != string.Empty && limit != null)
				{
					m_RentalIcon.transform.FindChild("limit_text").gameObject.GetComponent<Text>().text = limit;
				}
			}
		}
		else
		{
			if (m_RentalIcon != null)
			{
				// 非表示
				m_RentalIcon.SetActive(false);
			}
		}
	}
}
