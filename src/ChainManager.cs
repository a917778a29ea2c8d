/*
 * Drives groups of spring points each frame. At start it walks each root's child-transform links
 * to build the ordered point list. It then spreads stiffness, drag and wind-rate values over those
 * points along curves, and zeroes gravity for groups flagged to ignore it. After a two-frame
 * delay, each LateUpdate adds the group's gravity into every point's spring force and calls
 * ManualUpdate on the point. This happens only for groups whose dynamic ratio exceeds the root's
 * threshold. The gravity and wind setters change the shared group data and point state between
 * frames.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Reflection;

public class ChainManager : MonoBehaviour
{
    /// <summary>
    /// Settings for one chain; m_Child is rebuilt in Start from the root, replacing any Inspector
    /// contents, and holds the root itself as entry 0.
    /// </summary>
    [System.Serializable]
    public class ChainData
    {
        public string m_Name;
		/// <summary>始まりのボーン</summary>
		[Tooltip("始まりのボーン")]
        public ChainPoint m_Root;
        /// <summary>Root に関連付けされているボーン情報。読み取り専用</summary>
        [Tooltip("Root に関連付けされているボーン情報。読み取り専用")]
        public ChainPoint[] m_Child;

        /// <summary>
        /// Each curve is sampled evenly across its key-time span, one value per point from root to
        /// tip, and multiplied by the matching max or rate field below; each needs at least one
        /// key.
        /// </summary>
        public AnimationCurve m_StiffnessCurve;
        public AnimationCurve m_DragCurve;
        public AnimationCurve m_WindRateCurve;

        /// <summary>重力を無視する</summary>
        [Tooltip("重力を無視する")]
        public bool m_IgnoreGravity = false;

        /// <summary>ダイナミック判定が有効な深度</summary>
        [Range(0f, 1f)]
        public float m_DynamicRatio = 1f;
		/// <summary>バネが戻る力</summary>
		[Tooltip("バネが戻る力")]
        public float m_StiffnessForceMax = 0.01f;
		/// <summary>力の減衰力</summary>
		[Tooltip("力の減衰力")]
        public float m_DragForceMax = 0.4f;
		/// <summary>風を受ける量</summary>
		[Tooltip("風を受ける量")]
        public float m_WindRate = 1f;
		/// <summary>重力</summary>
		[Tooltip("重力")]
        public float m_Gravity = -0.098f;
    }

    [SerializeField]
    private ChainData[] m_Point;
    /// <summary>
    /// Frames LateUpdate skips before simulating; it counts down once and then stays at zero.
    /// </summary>
    private int m_WaitFrame = 2;

    [SerializeField]
    private bool m_AffectedTimescale = true;

    public bool AffectedTimescale
    {
        get { return this.m_AffectedTimescale; }
    }

    /// <summary>
    /// Takes effect on the next LateUpdate: false switches to a fixed step and keeps chains moving
    /// while the game is paused.
    /// </summary>
    public void SetAffectedTimescale(bool flag)
    {
        this.m_AffectedTimescale = flag;
    }

    void LateUpdate()
    {
        if (0 < m_WaitFrame)
        {
            // ゲーム開始直後の更新では挙動がおかしくなる問題の対策
            m_WaitFrame--;
            return;
        }

        // When following time scale, a paused game (scale 0) freezes the chains instead of
        // stepping them with zero delta.
        if(AffectedTimescale && Time.timeScale == 0)
        {
            return;
        }

        float d = Time.deltaTime;

        float timeScale = Time.timeScale;

        // Ignoring time scale uses a fixed step of 0.016 s, about one frame at 60 frames per
        // second, and full-strength gravity, so slow motion or pause does not affect the chains.
        if(!m_AffectedTimescale)
        {
            //timeScaleを無視する
            timeScale = 1;
            d = 0.016f;
        }

		for (int index = 0; index < this.m_Point.Length; index++)
        {
            // Chains whose ratio does not exceed the root's threshold are skipped entirely: no
            // gravity is added and ManualUpdate is not called.
            if (this.m_Point[index].m_DynamicRatio > this.m_Point[index].m_Root.m_Threshold)
            {
                for (int indexChild = 0; indexChild < this.m_Point[index].m_Child.Length; indexChild++)
                {
                    //重力加算
                    m_Point[index].m_Child[indexChild].m_SpringForce.y += m_Point[index].m_Gravity * timeScale;
                    // This class only adds to the y component here and never resets it;
                    // SetWindForce is the one place here that replaces the whole vector. With time
                    // scale 0.5 and gravity -0.098, y drops by 0.049 per frame.
                    this.m_Point[index].m_Child[indexChild].ManualUpdate(this.m_Point[index].m_DynamicRatio, d);
                }
            }
        }
    }

    void Start()
    {
        // The bone table must exist before UpdateParameters reads m_Child; gravity zeroing runs
        // last so it overrides the Inspector value for flagged chains.
        this.CreateBoneTable();
        this.UpdateParameters();

        //重力を無視するにチェックが付いていたら
        //重力値を強制的に 0 にする
		for (int index = 0; index < this.m_Point.Length; index++)
        {
            if (m_Point[index].m_IgnoreGravity)
            {
                m_Point[index].m_Gravity = 0;
            }
        }
    }

    /// <summary>
    /// Gives every chain not flagged to ignore gravity the same value; it is applied from the next
    /// LateUpdate on.
    /// </summary>
    public void SetGravity(float power)
    {
        for (int index = 0; index < this.m_Point.Length; index++)
        {
            if (m_Point[index].m_IgnoreGravity)
            {
                continue;
            }

            m_Point[index].m_Gravity = power;
        }
    }

    /// <summary>
    /// Changes only the first chain with a matching name. Returns true when a name matched, even if
    /// the ignore flag left gravity unchanged, and false when none matched.
    /// </summary>
    public bool SetGravity_Name(float g, string name)
    {
        for (int index = 0; index < this.m_Point.Length; index++)
        {
            if (m_Point[index].m_Name == name)
            {
                //重力を無視するにチェックが付いていたら
                //何もしない
                if (m_Point[index].m_IgnoreGravity)
                {
                    return true;
                }

                m_Point[index].m_Gravity = g;
                return true;
            }
        }

        return false;
    }
    
    /// <summary>
    /// Assigning replaces each point's whole spring force with force times that point's
    /// curve-scaled wind rate, discarding gravity accumulated by LateUpdate.
    /// </summary>
    public void SetWindForce(Vector3 force)
    {
        for (int index = 0; index < this.m_Point.Length; index++)
        {
            for (int indexChild = 0; indexChild < this.m_Point[index].m_Child.Length; indexChild++)
            {
                this.m_Point[index].m_Child[indexChild].m_SpringForce = force * this.m_Point[index].m_Child[indexChild].m_WindRate;
            }
        }
    }

    /// <summary>
    /// ルートからチェーングループを取得
    /// </summary>
    private void CreateBoneTable()
    {
		for (int index = 0; index < this.m_Point.Length; index++)
        {
            // The root goes in first, so m_Child spans the whole chain from root to tip.
            List<ChainPoint> tmpList = new List<ChainPoint>();

            tmpList.Add(this.m_Point[index].m_Root);

            ChainPoint jackPoint = null;

            // ルートから進んでいく先が存在するかどうか
            if (this.m_Point[index].m_Root.m_ChildTransform != null)
            {
                jackPoint = this.m_Point[index].m_Root.m_ChildTransform.GetComponent<ChainPoint>();
            }

            // チェーン情報が見つかる間は次の点を探す
            while (jackPoint != null)
            {
                tmpList.Add(jackPoint);

                // The walk ends at the first point with no child transform, or whose child
                // transform has no ChainPoint. For root A linked to B linked to C with no child,
                // the result is [A, B, C].
                if (jackPoint.m_ChildTransform != null)
                {
                    jackPoint = jackPoint.m_ChildTransform.GetComponent<ChainPoint>();
                }
                else
                {
                    jackPoint = null;
                }
            }

            this.m_Point[index].m_Child = new ChainPoint[tmpList.Count];

            for (int count = 0; count < tmpList.Count; count++)
            {
                this.m_Point[index].m_Child[count] = tmpList[count];
            }
        }
    }

    /// <summary>
    /// ルートが設定しているパラメータを子に持たせる
    /// </summary>
    private void UpdateParameters()
    {
        for (int count = 0; count < this.m_Point.Length; count++)
        {
            this.UpdateParameter(this.m_Point[count].m_Child, "m_StiffnessForce", this.m_Point[count].m_StiffnessForceMax, this.m_Point[count].m_StiffnessCurve);
            this.UpdateParameter(this.m_Point[count].m_Child, "m_DragForce", this.m_Point[count].m_DragForceMax, this.m_Point[count].m_DragCurve);
            this.UpdateParameter(this.m_Point[count].m_Child, "m_WindRate", this.m_Point[count].m_WindRate, this.m_Point[count].m_WindRateCurve);
        }
    }

    private void UpdateParameter(ChainPoint[] targetList, string fieldName, float baseValue, AnimationCurve curve)
    {
        if (targetList.Length == 0)
        {
            return;
        }

        // Key times of the first and last keys set the sampling range; keys[0] is read
        // unconditionally, so the curve needs at least one key.
        float begin = curve.keys[0].time;
        float end = curve.keys[curve.length - 1].time;

        // The field is looked up by name on the runtime type of the first point and reused for all
        // points, so it must be a public instance field there.
        System.Type type = targetList[0].GetType();
        FieldInfo field = type.GetField(fieldName, BindingFlags.Public | BindingFlags.Instance);

        for (int count = 0; count < targetList.Length; count++)
        {
            // Points with this flag cleared keep their own values.
            if (targetList[count].m_IsUsingManagerForceParameter)
            {
                float ratio;
                // A single point gets the value at the curve's last key time.
                if (targetList.Length <= 1)
                {
                    ratio = curve.Evaluate(end);
                }
                else
                {
                    // Points are spaced evenly from first to last key time. With keys at 0 and 1
                    // and three points, they sample times 0, 0.5 and 1; a base of 0.01 and a curve
                    // value of 0.8 at 0.5 gives 0.008.
                    ratio = curve.Evaluate(begin + (end - begin) * count / (targetList.Length - 1));
                }

                field.SetValue(targetList[count], baseValue * ratio);
            }
        }
    }
}
