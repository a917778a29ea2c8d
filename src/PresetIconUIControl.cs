/*
 * Shows a preset's costume icon and level label. It loads the sprite in a coroutine and exposes
 * IsLoading so callers can wait until the icon is set.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class PresetIconUIControl : MonoBehaviour
{
    [SerializeField]
    private Image m_IconBase;
    [SerializeField]
    private Image m_Icon;
	[SerializeField]
	private Text m_Level;

	private bool m_IsLoading = false;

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

	public bool IsLoading
	{
		set { m_IsLoading = value; }
		get { return m_IsLoading; }
	}

    public IEnumerator CoSetupIcon(int id, string fileName,int rarity, int level)
    {
		// IsLoading stays true until the sprite is assigned. The final yield keeps the coroutine
		// alive for one extra frame.
		m_IsLoading = true;

		m_Level.text = "Lv" + level.ToString("D2");

		Lib.FileWork work = Utility.GetLoadCostumeIconInfo(id, fileName);
        while (work.IsLoadEnd() == false)
        {
            yield return null;
        }
        m_Icon.sprite = work.Sprite;
		m_IsLoading = false;
        yield return null;
    }
}
