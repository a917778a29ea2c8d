/*
 * Animates a step-up clear icon and the VIP rank panel after a gacha pull. Init copies its inputs
 * from StepGachaAnimationData, turns on the input guard and hides this object at 1.6 scale.
 * AnimationStart then starts a chain of iTween tweens whose oncomplete callbacks run in order:
 * icon scale-in, panel enlarge, point counters, an optional rank-up pulse, panel shrink, and
 * finally GuardTapEnd, which removes the guard and shows the reward window. The callbacks are
 * named by string and looked up on this.gameObject, so renaming any of these methods breaks the
 * chain.
 */
using UnityEngine;
using UnityEngine.UI;


public class GachaStepAnimationControl : MonoBehaviour {

    //スタート時にアニメーションを行うゲームオブジェクト
    private GameObject m_Clear;
    private GameObject[] m_ClearAll;

    //どのステップアニメーションを行うか
    private int m_Step;
    bool m_LevelMax;
    int m_OldNextPoint;
    int m_NextPoint;
    int m_NowPoint;
    Text m_NextPointText;

    // ガチャ演出
    int m_VipRank;
    int m_OldVipRank;
    int m_OldRankPoint;
    int m_RankPoint;
    Text m_RankPointObj;
    string m_RewardName;
    GameObject m_VipUi;
    GameObject m_InputGuard;
    HomeSceneManager Manager;

    //	アニメーションの初期化
    public void Init(StepGachaAnimationData stepAnimationData)
    {
        Manager = stepAnimationData.m_Managaer;
        m_RewardName = stepAnimationData.m_RewardName;
        m_OldNextPoint = stepAnimationData.m_OldNextPoint;
        m_NextPoint = stepAnimationData.m_NextPoint;
        m_NextPointText = stepAnimationData.m_NextRankPointText;
        m_LevelMax = stepAnimationData.m_LevelMax;
        m_OldRankPoint = stepAnimationData.m_OldRankPoint;
        m_RankPoint = stepAnimationData.m_RankPoint;
        m_RankPointObj = stepAnimationData.m_PointText;
        // The current rank is read from UserData rather than from the animation data.
        // CompleteAnimation_End compares it with m_OldVipRank to decide whether to play the
        // rank-up pulse.
        m_VipRank = UserData.GetInstance().VipRank;
        m_OldVipRank = stepAnimationData.m_OldVipRank;
        m_VipUi = stepAnimationData.m_VipUi;
        m_InputGuard = stepAnimationData.m_InputGuard;
        m_InputGuard.SetActive(true);
        m_Step = stepAnimationData.m_Step;
        m_ClearAll = stepAnimationData.m_ClearIcon;
        // m_Clear is this object itself, and it stays hidden until AnimationStart.
        m_Clear = this.gameObject;
        m_Clear.SetActive(false);
        m_Clear.transform.localScale = new Vector3(1.6f, 1.6f, 1.6f);
    }

    public void CompleteAnimation_ClearIcon()
    {
        //ランク更新バンナー表示
        iTween.ScaleTo(m_VipUi, iTween.Hash("scale", new Vector3(1.1f, 1.1f, 1.1f), "time", 0.1f, "easetype", "easeOutQuad", "oncomplete", "CompleteAnimation_VipUi", "oncompletetarget", this.gameObject));
    }

    public void UpdateNextRankPoint(int point)
    {
        m_VipRank = UserData.GetInstance().VipRank;
        string text = "【ブロンズマネージャー】まで\n";
        // Shows the label of the next rank, so an m_VipRank of 2 selects case 3 and shows the gold
        // label followed by "あと" and the point count. At rank 5 or above, only the label is shown.
        // A sum outside 1 to 6 keeps the initial bronze text.
        switch (m_VipRank + 1)
        {
            case 1:
                text = "【ブロンズマネージャー】まで\n";
                break;
            case 2:
                text = "【シルバーマネージャー】まで\n";
                break;
            case 3:
                text = "【ゴールドマネージャー】まで\n";
                break;
            case 4:
                text = "【プラチナマネージャー】まで\n";
                break;
            case 5:
                text = "【ホワイトマネージャー】まで\n";
                break;
            case 6:
                text = "【ホワイトマネージャー】\n<color=#ff6363ff>VIPランク上限達成！</color>";
                break;
            default:
                break;

        }
        if (m_VipRank >= 5)
        {
            m_NextPointText.text = text;
        }
        else
        {
            m_NextPointText.text = text + "あと" + point + "ポイント！";
        }
    }

    /// <summary>
    /// Called on each update of the counter tween with the interpolated value.
    /// </summary>
    public void UpdateRankPoint(int point)
    {
        m_RankPointObj.text = "現在のポイント：" + point + "ポイント";
    }

    public void CompleteAnimation_VipUi()
    {
        // Both counters run side by side for 0.1 s. Only the second one has an oncomplete, so the
        // chain continues from it.
        iTween.ValueTo(this.gameObject, iTween.Hash("from", m_OldRankPoint, "to", m_RankPoint, "time", 0.1f, "onUpdate", "UpdateRankPoint"));
        iTween.ValueTo(this.gameObject, iTween.Hash("from", m_OldNextPoint, "to", m_NextPoint, "time", 0.1f, "onUpdate", "UpdateNextRankPoint", "oncomplete", "CompleteAnimation_End", "oncompletetarget", this.gameObject));
    }

    public void CompleteAnimation_End()
    {
        // A changed rank adds a grow-and-return pulse on the next-point text before the panel
        // shrinks. Otherwise the panel shrinks directly after a 0.4 s delay, and both paths end in
        // GuardTapEnd.
        if (m_OldVipRank != m_VipRank)
        {
            iTween.ScaleTo(m_NextPointText.gameObject, iTween.Hash("scale", new Vector3(1.1f, 1.1f, 1.1f), "time", 0.1f, "delay", 0.1f, "easetype", "easeOutElastic"));
            iTween.ScaleTo(m_NextPointText.gameObject, iTween.Hash("scale", new Vector3(1f, 1f, 1f), "time", 0.1f, "delay", 0.5f, "oncomplete", "CompleteAnimation_RankUpEnd", "oncompletetarget", this.gameObject));
        }
        else
        {
            iTween.ScaleTo(m_VipUi, iTween.Hash("scale", new Vector3(1f, 1f, 1f), "time", 0.1f, "delay", 0.4f, "easetype", "easeInQuad", "oncomplete", "GuardTapEnd", "oncompletetarget", this.gameObject));
        }
    }

    public void CompleteAnimation_RankUpEnd()
    {
        iTween.ScaleTo(m_VipUi, iTween.Hash("scale", new Vector3(1f, 1f, 1f), "time", 0.1f, "delay", 0.4f, "easetype", "easeInQuad", "oncomplete", "GuardTapEnd", "oncompletetarget", this.gameObject));
    }

    public void GuardTapEnd()
    {
        m_InputGuard.SetActive(false);
        //最終ステップ数は残りの星と輪っかを解放させる
        if (m_Step >= 4)
        {
            // From step 4 on, every clear icon in the set is hidden.
            for (int i = 0; i < m_ClearAll.Length; ++i)
            {
                m_ClearAll[i].SetActive(false);
            }
        }
        //ランクプレゼント情報受け取った情報を表示する
        if (m_LevelMax == false)
        {
            // Skipped when m_LevelMax is true. A non-empty m_RewardName replaces the default
            // ticket text.
            GeneralWindowUIControl window = null;
            window = Manager.CreateGeneralWindow();
            window.Title.text = MessageData.m_MSG_INFOTITLE;
            window.Message.text = "スタミナ回復チケット　１個\n復活チケット　１個\nをプレゼントに追加しました！\n";
            if (m_RewardName != string.Empty)
            {
                window.Message.text = m_RewardName + "\nをプレゼントに追加しました！\n";

            }
            else
            {
                window.Message.text = "スタミナ回復チケット　１個\n復活チケット　１個\nをプレゼントに追加しました！\n";
            }

        }
    }

    public void AnimationStart()
    {
       m_Clear.SetActive(true);
        iTween.ScaleTo(m_Clear, iTween.Hash("scale", new Vector3(1f, 1f, 1f), "time", 1f, "easetype", "easeOutElastic", "oncomplete", "CompleteAnimation_ClearIcon", "oncompletetarget", this.gameObject));
    }

    public void AnimationEnd()
    {
        // Stops only the scale and rotate tweens on this object.
        iTween.Stop(gameObject, "scale");
        iTween.Stop(gameObject, "rotate");
    }
}
