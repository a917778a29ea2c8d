/*
 * Maps the configured tutorial type to a help name and, on click, plays that tutorial through
 * coroutines hosted on a parent object. ParentObject must be assigned before any click. The click
 * handler checks a busy flag on the parent's HomeScene_SystemMenu, so only one tutorial coroutine
 * runs at a time. After the tutorial ends, the PlayerPrefs entry "help_" plus the type name is set
 * to zero if it already exists, and the new icon is hidden.
 */
using UnityEngine;
using System.Collections;

public class HelpItemData : MonoBehaviour
{
    private bool m_IsTutorial = false;
    [SerializeField]
    private GameObject m_NewIcon = null;
    /// <summary>
    /// Set only through the write-only ParentObject property. The click handler uses it without a
    /// null check, so it must be assigned first and must carry both HomeScene_SystemMenu and
    /// HomeSceneManager.
    /// </summary>
    private GameObject m_ParentObject = null;

    /// <summary>
    /// Unity serializes enum fields by their integer value, so inserting or reordering members
    /// changes what the existing saved m_Type values point to.
    /// </summary>
    public enum TutorialType
    {
        Audition,
        Costume,
        Contents,
        Dungeon,
        Gacha,
        Home,
        SystemMenu,
        GShop,
        Dungeon_1,
        Dungeon_2,
        Dungeon_3,
        Dungeon_4,
        Dungeon_5,
        Dungeon_6,
        Dungeon_7,
        Dungeon_8,
        Dungeon_9,
        Dungeon_10,
        Dungeon_11,
        Live,
        Home_2,
        Friend,
        VIPShop,
        None
    }
    [SerializeField]
    public TutorialType m_Type = TutorialType.None;

    public void SetNewIcon(bool on)
    {
        if (m_NewIcon == null) { return; }
        m_NewIcon.SetActive(on);
    }

    /// <summary>
    /// Returns true for every member except None. A new member must be added here and in
    /// GetHelpName to behave as a tutorial.
    /// </summary>
    public bool IsTutorial()
    {
        switch (m_Type)
        {
            case TutorialType.Audition:
            case TutorialType.Costume:
            case TutorialType.Contents:
            case TutorialType.Dungeon:
            case TutorialType.Gacha:
            case TutorialType.Home:
            case TutorialType.SystemMenu:
            case TutorialType.GShop:
            case TutorialType.Dungeon_1:
            case TutorialType.Dungeon_2:
            case TutorialType.Dungeon_3:
            case TutorialType.Dungeon_4:
            case TutorialType.Dungeon_5:
            case TutorialType.Dungeon_6:
            case TutorialType.Dungeon_7:
            case TutorialType.Dungeon_8:
            case TutorialType.Dungeon_9:
            case TutorialType.Dungeon_10:
            case TutorialType.Dungeon_11:
            case TutorialType.Live:
            case TutorialType.Home_2:
            case TutorialType.Friend:
            case TutorialType.VIPShop:
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// Builds a prefix plus a two-digit number using the D2 format. For example, Dungeon_10 gives
    /// "dungeon_10" and Home_2 gives "home_02". None returns null.
    /// </summary>
    public string GetHelpName()
    {
        switch (m_Type)
        {
            case TutorialType.Audition:
                return string.Format( "audition_{0:D2}", 1 );
            case TutorialType.Costume:
                return string.Format("change_{0:D2}", 1);
            case TutorialType.Contents:
                return string.Format("contents_{0:D2}", 1);
            case TutorialType.Dungeon:
                return string.Format("dungeon_select_{0:D2}", 1);
            case TutorialType.Gacha:
                return string.Format("gacha_{0:D2}", 1);
            case TutorialType.Home:
                return string.Format("home_{0:D2}", 1);
            case TutorialType.SystemMenu:
                return string.Format("menu_{0:D2}", 1);
            case TutorialType.GShop:
                return string.Format("gshop_{0:D2}", 1);
            case TutorialType.Dungeon_1:
                return string.Format("dungeon_{0:D2}", 1);
            case TutorialType.Dungeon_2:
                return string.Format("dungeon_{0:D2}", 2);
            case TutorialType.Dungeon_3:
                return string.Format("dungeon_{0:D2}", 3);
            case TutorialType.Dungeon_4:
                return string.Format("dungeon_{0:D2}", 4);
            case TutorialType.Dungeon_5:
                return string.Format("dungeon_{0:D2}", 5);
            case TutorialType.Dungeon_6:
                return string.Format("dungeon_{0:D2}", 6);
            case TutorialType.Dungeon_7:
                return string.Format("dungeon_{0:D2}", 7);
            case TutorialType.Dungeon_8:
                return string.Format("dungeon_{0:D2}", 8);
            case TutorialType.Dungeon_9:
                return string.Format("dungeon_{0:D2}", 9);
            case TutorialType.Dungeon_10:
                return string.Format("dungeon_{0:D2}", 10);
            case TutorialType.Dungeon_11:
                return string.Format("dungeon_{0:D2}", 11);
            case TutorialType.Live:
                return string.Format("live_{0:D2}", 1);
            case TutorialType.Home_2:
                return string.Format("home_{0:D2}", 2);
            case TutorialType.Friend:
                return string.Format("friend_{0:D2}", 1);
            case TutorialType.VIPShop:
                return string.Format("vipshop_{0:D2}", 1);
            default:
                return null;
        }
    }

    public GameObject ParentObject
    {
        set
        {
            this.m_ParentObject = value;
        }
    }

    /// <summary>
    /// Starts the coroutine on the parent scene, so its lifetime follows that component rather than
    /// this item.
    /// </summary>
    public void OnClick_HelpItem_TypeTutorial()
    {
        HomeScene_SystemMenu parentScene = m_ParentObject.GetComponent<HomeScene_SystemMenu>();

        // While the flag is set, further clicks are ignored.
        if (parentScene.IsOnClick_HelpItem_TypeTutorial == false)
        {
            parentScene.StartCoroutine(CoOnClick_HelpItem_TypeTutorial(parentScene));
        }
    }

    private IEnumerator CoOnClick_HelpItem_TypeTutorial(HomeScene_SystemMenu parent)
    {
        // The flag is set before the first yield, so a second click in the same frame is rejected.
        parent.IsOnClick_HelpItem_TypeTutorial = true;

        //SE
        Lib.AudioManager.PlaySE(SoundDataName.System_SE_CueSheetName, SoundDataName.System_SE_144);

        if (IsTutorial())
        {
            string help_name = this.GetHelpName();
            Debug.Log("チュートリアル名:" + help_name);

            // Waits until the parent's HomeSceneManager finishes the named tutorial.
            yield return parent.StartCoroutine(m_ParentObject.GetComponent<HomeSceneManager>().CoTutorial(help_name));

            // The loop only finds m_Type among the enum values. The entry is written only when it
            // already exists, so types that were never flagged keep their icon state.
            foreach (TutorialType type in System.Enum.GetValues(typeof(TutorialType)))
            {
                if (type != m_Type) { continue; }
                if (!PlayerPrefs.HasKey("help_" + type.ToString()))
                {
                    break;
                }
                PlayerPrefs.SetInt("help_" + type.ToString(), 0);
                SetNewIcon(false);

                break;
            }
        }
        // Waits one frame before clearing the flag, so a click in the frame the tutorial ends is
        // still ignored.
        yield return null;
        parent.IsOnClick_HelpItem_TypeTutorial = false;
    }
}
