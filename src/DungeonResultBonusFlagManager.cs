/*
 * Holds a dungeon's result bonuses as BonusInfo entries keyed by flag number. SetInit builds the
 * list from DungeonBonusData, and SetFlag records whether a bonus was earned. The getters find
 * entries by flag number with a linear search that takes the first match and return a fixed
 * default when none is found.
 */
using UnityEngine;
using System.Collections.Generic;
using App;

// 結果のボーナスフラグ管理.
public class DungeonResultBonusFlagManager : MonoBehaviour
{
    public enum AddBonusType
    {
        All,
        G,
        Appeal,
        Dance,
        Acting,
        Singer
    };

    public enum FlagNo
    {
        ResultBonus_Combo50,
        ResultBonus_Combo99,

        ResultBonus_NoDamage,
        ResultBonus_NotFall,

        ResultBonus_NormalClear,
        ResultBonus_FloorOver30,//非プレイヤブル
        ResultBonus_FloorOver40,
        ResultBonus_FloorOver50,
        ResultBonus_FloorOver60,
        ResultBonus_FloorOver70,
        ResultBonus_FloorOver80,
        ResultBonus_FloorOver90,
        ResultBonus_FloorOver99,
        ResultBonus_SpecialDangeon,
        ResultBonus_RareClear,                              // レアクリア.
        ResultBonus_SuperRareClear,                         // スーパーレアクリア.

        ResultBonus_Max
    };

    [System.Serializable]
    public class BonusInfo
    {
        public bool m_Flag;
        /// <summary>
        /// The defaults of -1 and 1.0 apply only to entries not built by SetInit, which overwrites
        /// both.
        /// </summary>
        public int m_FlagNo = -1;
        public AddBonusType m_Type;
        public float m_BonusRate = 1.0f;
        public string m_ResultMessage;
        public string m_Task;
    }
    [SerializeField]
    public int m_BonusMax;
    [SerializeField]
    public List<BonusInfo> m_List = new List<BonusInfo>();

    public int BonusMax
    {
        get
        {
            return m_BonusMax;
        }
        private set
        {
            m_BonusMax = value;
        }
    }

    // 外部からボーナスフラグ処理を生成.
    public void SetInit(DungeonBonusData[] dungeonBonusData)
    {
        // Appends to m_List without clearing it; because lookups stop at the first match, entries
        // from an earlier call take precedence over later ones with the same flag number.
        m_BonusMax = dungeonBonusData.Length;

        for(int i = 0; i < m_BonusMax; i++)
        {
            var bonusInfo = new BonusInfo();
            bonusInfo.m_FlagNo = dungeonBonusData[i].m_FlagNo;
            // The bonus type is cast from an int, e.g. 2 gives Appeal.
            bonusInfo.m_Type = (AddBonusType)dungeonBonusData[i].m_BonusType;
            bonusInfo.m_BonusRate = dungeonBonusData[i].m_BonusRate;
            bonusInfo.m_ResultMessage = dungeonBonusData[i].m_ResultMessage;
            bonusInfo.m_Task = dungeonBonusData[i].m_Task;
            m_List.Add(bonusInfo);
        }
    }

    // フラグ管理に設定.
    public void SetFlag(int no, bool setFlag)
    {
        int max = m_List.Count;
        for (int j = 0; j < max; j++)
        {
            // Only the first entry with this flag number is updated; an unknown number is ignored.
            if (m_List[j].m_FlagNo != no) continue;

            m_List[j].m_Flag = setFlag;
            break;
        }
    }

    // フラグ管理を取得.
    public bool GetFlag(int no)
    {
        int max = m_List.Count;
        for (int j = 0; j < max; j++)
        {
            if (m_List[j].m_FlagNo != no) continue;

            // Any task value other than the empty string, including null, forces the flag to true
            // and stores it, so later reads also return true.
            if(m_List[j].m_Task != string.Empty)
            {
                m_List[j].m_Flag = true;    // サーバと同期を取るために、リザルトではフラグを無視する.
            }

            return m_List[j].m_Flag;
        }
        // Unknown flag numbers read as not set.
        return false;
    }
	
    // ボーナス率を取得.
    public float GetBonusRate(int no)
    {
        int max = m_List.Count;
        for(int j = 0; j < max; j++)
        {
            if (m_List[j].m_FlagNo != no) continue;

            return m_List[j].m_BonusRate;
        }
        // Missing entries give a rate of 0 here, type All and an empty message in the getters
        // below.
        return 0.0f;
    }

    // ボーナスタイプを取得.
    public AddBonusType GetType(int no)
    {
        int max = m_List.Count;
        for(int j = 0; j < max; j++)
        {
            if (m_List[j].m_FlagNo != no) continue;

            return m_List[j].m_Type;
        }
        return AddBonusType.All;
    }

    // リザルトメッセージを取得.
    public string GetResultMessage(int no)
    {
        int max = m_List.Count;
        for(int j = 0; j < max; j++)
        {
            if (m_List[j].m_FlagNo != no) continue;

            return m_List[j].m_ResultMessage;
        }
        return System.String.Empty;
    }

    // フラグ番号を取得.
    public int GetFlagNo(int elementNumber)
    {
        // Indexes by list position, not by flag number; positions at or past the count return 0.
        if (elementNumber >= m_List.Count)
        {
            return 0;
        }else{
            return m_List[elementNumber].m_FlagNo;
        }
    }
}
