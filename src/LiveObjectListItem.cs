/*
 * Fills one row of a live-object list. It writes the display text, stores the file name, id and
 * owning HomeScene_Live, and makes the row's button report the file name and id back to that
 * owner. Only the first SetLiveObjectItem call takes effect, so the click listener is added once.
 */
using UnityEngine;
using UnityEngine.UI;

public class LiveObjectListItem : MonoBehaviour {

    [SerializeField] public GameObject m_LiveObjectButton = null;
    [SerializeField] GameObject m_LiveObjectText = null;
    [SerializeField] public HomeScene_Live m_HomeSceneLive = null;
    [SerializeField] GameObject m_SelectCursor = null;
    bool m_IsSet = false;
    bool m_IsSelect = false;
    [SerializeField] int m_LiveObjectId = 0;
    [SerializeField] string m_LiveObjectName = null;
    [SerializeField] string m_LiveObjectViewName = null;


    public bool IsSelect
    {
        get { return m_IsSelect; }
    }

    public int LiveObjectId
    {
        get { return m_LiveObjectId; }
    }

    public string LiveObjectName
    {
        get { return m_LiveObjectName; }
    }

    public string LiveObjectViewName
    {
        get { return m_LiveObjectViewName; }
    }

    public void SetLiveObjectItem(string filename, int id, HomeScene_Live live, string name = "")
    {
        // Later calls are ignored entirely: the text, id and listener all keep the values from the
        // first call.
        if (m_IsSet)
        {
            return;
        }
        
        string viewname = name;
        // An empty display name falls back to the file name; for example, name "" and file "a"
        // show "a".
        if (viewname == string.Empty)
        {
            viewname = filename;
        }

        m_LiveObjectText.GetComponent<Text>().text = viewname;
        m_LiveObjectViewName = viewname;
        m_LiveObjectName = filename;
        m_LiveObjectId = id;
        m_HomeSceneLive = live;

        m_LiveObjectButton.GetComponent<Button>().onClick.AddListener(() =>
        {
            // The lambda captures the filename and id parameters of this call and always passes
            // true as the third argument.
            m_HomeSceneLive.OnClick_LiveObjectListItem(filename, id, true);
        });

        m_IsSet = true;
    }

    public void SetSelect(bool select)
    {
        m_IsSelect = select;
        m_SelectCursor.SetActive(select);
    }
}
