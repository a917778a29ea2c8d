/*
 * Shows status-condition icons for the player. Each frame it first destroys icons whose boost and
 * create type pair the player's UnitStatus no longer reports as active. It then recalculates every
 * BoostType and adds an icon for each newly active pair, taking the sprite by power from
 * DungeonConditionManager. The icons are laid out in one row in list order, and each blinks while
 * GetBoostTime for its pair is under five. m_IconList is the shared state: one entry per displayed
 * pair, each owning its GameObject.
 */
using UnityEngine;
using System.Collections.Generic;

using UnityEngine.UI;          //Textを使用するときに必要

using WWPDungeonDataTypes;

public class ConditionViewManager : MonoBehaviour {

    [System.Serializable]
    public class IconData {
        public UnitStatus.BoostType m_Type;
        public UnitStatus.CreateType m_CreateType;
        /// <summary>
        /// Compared with the new power in AddConditionIcon to decide whether to swap the sprite.
        /// </summary>
        public float power;
        public GameObject m_Data;
        public Image m_ImageComponent;
    }

    /// <summary>
    /// Layout in the parent's local space: the first icon sits at (-475,200) and each next one 45
    /// to the right, so the third is at x -385.
    /// </summary>
    private const float POS_LEFT = -475.0f;
    private const float POS_TOP = 200.0f;
    private const float POS_OFFSET = 45.0f;

    [SerializeField]
    private UnitStatus m_PlayerStatus;

    [SerializeField]
    public List<IconData> m_IconList = new List<IconData>();

    /// <summary>
    /// Every value of the two enums as an int, filled once in Start and walked every frame.
    /// </summary>
    private List<int> m_BoostTypeList = new List<int>();
    private List<int> m_CreateTypeList = new List<int>();

    private void Start()
    {
        foreach ( UnitStatus.BoostType none in System.Enum.GetValues( typeof(UnitStatus.BoostType))) {
			m_BoostTypeList.Add((int)none);
        }

		foreach ( UnitStatus.CreateType none in System.Enum.GetValues( typeof(UnitStatus.CreateType))) {
			m_CreateTypeList.Add((int)none);
		}
    }

    private void Update()
    {
        UpdateConditionIcon();
    }


    private void UpdateConditionIcon()
    {
        //条件のなくなったアイコンを消す
        DeleteConditionIcon();

        int boost_num = m_BoostTypeList.Count;
        int create_num = m_CreateTypeList.Count;

        for (int i = 0; i < boost_num; i++)
        {
            UnitStatus.BoostType boost_type = (UnitStatus.BoostType)m_BoostTypeList[i];
            // Recalculated before the IsBoost and GetBoostParam queries for this type.
            m_PlayerStatus.CalcBoostParam(boost_type);

            bool is_boost = true;

            for (int j = 0; j < create_num; j++) {

                UnitStatus.CreateType create_type = (UnitStatus.CreateType)m_CreateTypeList[j];

                //アイコンが表示されてはいけない
                if(create_type == UnitStatus.CreateType.None)
                {
                    // None and Num are skipped, so only the remaining create types can get icons.
                    continue;
                }

                //合成条件でNumは表示されない
                if (create_type == UnitStatus.CreateType.Num)
                {
                    continue;
                }

                // is_boost is always true here, while DeleteConditionIcon queries with false.
                if (m_PlayerStatus.IsBoost(boost_type, create_type, is_boost)) {
                    AddConditionIcon(boost_type, create_type, m_PlayerStatus.GetBoostParam(boost_type,create_type,is_boost));
                }
            }
        }

        float pos_left = POS_LEFT;
        float pos_top = POS_TOP;

        // Positions are reassigned every frame, so a removed icon's gap closes at once.
        for(int i = 0,max = m_IconList.Count; i < max;i++)
        {
            IconData icon = m_IconList[i];

            icon.m_Data.transform.localPosition = new Vector3(pos_left, pos_top, 0);

            pos_left += POS_OFFSET;

            //アニメーション

            float anime_time = m_PlayerStatus.GetBoostTime(icon.m_Type,icon.m_CreateType);

            //条件アイコン状態
            float condition = 5.0f;

            // Inside the window the alpha is |cos(2π·(t/5)·10)|, which repeats every 0.25 of t: t
            // = 0.125 gives 0 and t = 0.25 gives 1.
            if (anime_time < condition)
            {
                float anime_num = 10.0f;
                float alpha_param = 1.0f * Mathf.Cos(Mathf.PI * 2 * (anime_time / condition) * anime_num);

                Color icon_color = icon.m_ImageComponent.color;
                icon_color = new Color(icon_color.r, icon_color.g, icon_color.b, Mathf.Abs(alpha_param));
                icon.m_ImageComponent.color = icon_color;
            }
            else if(icon.m_ImageComponent.color.a < 1.0f)
            {
                // Restores full opacity after the blink window, touching the color only when it is
                // not already opaque.
                icon.m_ImageComponent.color = new Color(icon.m_ImageComponent.color.r, icon.m_ImageComponent.color.g, icon.m_ImageComponent.color.b, 1.0f);
            }
        }
    }

    private void AddConditionIcon(UnitStatus.BoostType type,UnitStatus.CreateType createType,float power)
    {
        // Keeps one icon per type and create type pair, so a match means update rather than
        // create.
        IconData icon = GetIconData(type, createType);

        //すでにあったら何もしない
        if (icon != null)
        {
            //パワーが前回のものと異なる場合、再描画する
            if(icon.power != power)
            {
                DungeonConditionManager.IconData condition_icon = DungeonConditionManager.GetInstance().GetIconData(type);
                icon.m_ImageComponent.sprite = condition_icon.GetSpriteData(power);
            }
            return;
        }

        //スプライトデータを取得
        DungeonConditionManager.IconData data = DungeonConditionManager.GetInstance().GetIconData(type);

        // No icon entry, or no sprites for this type, means no icon at all.
        if(data == null || 0 == data.m_SpriteDataList.Count)
        {
            //アイコンがない場合は何もしない
            return;
        }

        IconData add_data = new IconData();

        add_data.m_Type = type;
        add_data.m_CreateType = createType;
        // The icon is built in code: a new GameObject with an Image, parented to this object with
        // its local values kept and scaled to 0.4.
        add_data.m_Data = new GameObject();

        add_data.m_Data.AddComponent<CanvasRenderer>();
        Image image = add_data.m_Data.AddComponent<Image>();
        image.sprite = data.GetSpriteData(power);
        
        add_data.m_Data.transform.SetParent(gameObject.transform, false);
        
        add_data.m_Data.transform.localScale = new Vector3(0.4f, 0.4f, 1);

        add_data.m_ImageComponent = image;

        // Positioned by the layout loop later in the same UpdateConditionIcon call.
        m_IconList.Add(add_data);
    }

    private bool IsConditionIcon(UnitStatus.BoostType type,UnitStatus.CreateType createType)
    {
        // Uses the same match as GetIconData but only reports whether an entry exists.
        for (int i = 0; i < m_IconList.Count; i++) {
            if (m_IconList[i].m_Type == type && m_IconList[i].m_CreateType == createType) {
                return true;
            }
        }

        return false;
    }

    private IconData GetIconData(UnitStatus.BoostType type,UnitStatus.CreateType createType)
    {
        for (int i = 0; i < m_IconList.Count; i++) {
            if (m_IconList[i].m_Type == type && m_IconList[i].m_CreateType == createType) {
                return m_IconList[i];
            }
        }

        return null;
    }

    private void DeleteConditionIcon()
    {
        int cnt = m_PlayerStatus.GetConditionNum();

        // Walks backwards so that removing an entry does not shift entries not yet visited.
        for (int i = m_IconList.Count - 1; 0<= i; i--) {

            if(!m_PlayerStatus.IsBoost(m_IconList[i].m_Type, m_IconList[i].m_CreateType, false))
            {
                // Destroys the icon object before dropping its entry from the list.
                Destroy(m_IconList[i].m_Data);
                m_IconList.Remove(m_IconList[i]);
            }
        }
    }
}
