/*
 * Builds and drives a set of model clones that act as one player body. Init clones every prefab
 * from a PlayerModelManager under this object and records each clone with its Animator in
 * m_ModelList. The other public methods then apply the same setting to every recorded entry. Init
 * has to run first: until then the list is empty, every setter does nothing and
 * GetTopObjectAnimator returns null. A second call to Init adds another set of clones to the list
 * rather than replacing the first.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// プレイヤーのモデル制御クラス
/// 変身に対応
/// </summary>
public class PlayerEffectModelManager : MonoBehaviour
{
    /// <summary>
    /// Pairs a cloned model with the Animator taken from its root, so the setters can reach the
    /// animator directly without a GetComponent lookup on each call.
    /// </summary>
    private class ModelData
    {
        public GameObject m_Object = null;
        public Animator m_Animator = null;
    }

    /// <summary>
    /// Filled only by Init, in the same order as the prefab list, so index 0 holds the clone of the
    /// first prefab.
    /// </summary>
    private List<ModelData> m_ModelList = new List<ModelData>();

    /// <summary>
    /// Set by Init and by SetAnimatorController, and assigned to every animator in the list.
    /// </summary>
    [SerializeField]
    private RuntimeAnimatorController m_BaseAnimatorController = null;

    #region Public Functions

    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="animatorController"></param>
    /// <param name="modelManager"></param>
    public void Init(RuntimeAnimatorController animatorController, PlayerModelManager modelManager)
    {
        m_BaseAnimatorController = animatorController;

        List<GameObject> partList = new List<GameObject>();

        List<GameObject> prefabList = modelManager.GetPrefabList();
        for (int i = 0; i < prefabList.Count; i++)
        {
            // Each clone gets the base controller, unscaled-time updates and always-animate
            // culling, so it keeps animating when Time.timeScale is zero or when it is off screen.
            // The prefab root is expected to carry an Animator.
            GameObject instance = Object.Instantiate(prefabList[i]) as GameObject;

            ModelData modelData = new ModelData();
            modelData.m_Object = instance;
            modelData.m_Animator = instance.GetComponent<Animator>();
            modelData.m_Animator.runtimeAnimatorController = m_BaseAnimatorController;
            modelData.m_Animator.updateMode = AnimatorUpdateMode.UnscaledTime;
            modelData.m_Animator.cullingMode = AnimatorCullingMode.AlwaysAnimate;
            // Passing worldPositionStays false keeps the prefab's local position, rotation and
            // scale relative to this object rather than its world pose.
            instance.transform.SetParent(transform, false);

            // ChainManagers anywhere under the clone get SetAffectedTimescale(false), in line with
            // the animator's unscaled update mode.
            ChainManager[] chainManagerArray = instance.GetComponentsInChildren<ChainManager>();
            for (int j = 0; j < chainManagerArray.Length; j++)
            {
                if (chainManagerArray[j] == null)
                {
                    continue;
                }
                chainManagerArray[j].SetAffectedTimescale(false);
            }

            // Only a RandomWind on the clone's root object is looked up, and its power is set to
            // zero.
            RandomWind selfRandomWind = instance.GetComponent<RandomWind>();
            if (selfRandomWind != null)
            {
                selfRandomWind.SetPower(0.0f);
            }

            m_ModelList.Add(modelData);
            partList.Add(instance);
        }

        // Runs once after the loop, so MergeCollider receives the clones of every prefab together
        // rather than one at a time.
        ChainUtility.MergeCollider(partList);

        // Runs last, after every clone has been parented here, and passes this object's own layer.
        gameObject.ChangeLayer(gameObject.layer);
    }

    /// <summary>
    /// アニメーターコントローラーを変更する
    /// </summary>
    /// <param name="animatorController"></param>
    public void SetAnimatorController(RuntimeAnimatorController animatorController)
    {
        m_BaseAnimatorController = animatorController;

        for (int i = 0; i < m_ModelList.Count; i++)
        {
            // Replaces the controller on every clone at once, so all models run the same state
            // machine.
            m_ModelList[i].m_Animator.runtimeAnimatorController = m_BaseAnimatorController;
        }
    }

    /// <summary>
    /// アニメーターの更新モードを切り替える
    /// </summary>
    /// <param name="updateMode"></param>
    public void SetAnimatorUpdateMode(AnimatorUpdateMode updateMode)
    {
        for (int i = 0; i < m_ModelList.Count; i++)
        {
            m_ModelList[i].m_Animator.updateMode = updateMode;
        }
    }

    /// <summary>
    /// Animatorのboolパラメーター設定処理
    /// </summary>
    /// <param name="paramName"></param>
    /// <param name="flag"></param>
    public void SetBool(string paramName, bool flag)
    {
        for (int i = 0; i < m_ModelList.Count; i++)
        {
            if (m_ModelList[i].m_Object == null)
            {
                continue;
            }
            m_ModelList[i].m_Animator.SetBool(paramName, flag);
        }
    }

    /// <summary>
    /// Animatorの指定されたレイヤーのBlendWeight設定処理
    /// </summary>
    /// <param name="layerName"></param>
    /// <param name="val"></param>
    public void SetLayerWeight(string layerName, float val)
    {
        for (int i = 0; i < m_ModelList.Count; i++)
        {
            if (m_ModelList[i].m_Animator == null)
            {
                continue;
            }
            // The layer index is looked up by name on each animator separately rather than once
            // for all of them.
            int layerIndex = m_ModelList[i].m_Animator.GetLayerIndex(layerName);
            m_ModelList[i].m_Animator.SetLayerWeight(layerIndex, val);
        }
    }

    /// <summary>
    /// 1stPersonModelの子オブジェクトにEventPlayerModelRootMotionクラスをつけたり外したりする
    /// ※主にキャラクター変身後に片足跳びを可能にするためのクラス
    /// </summary>
    /// <param name="flag"></param>
    public void SetRootMotionFlag(bool flag)
    {
        // Only the first entry with a live object is handled. The break after it means later
        // models never get or lose EventPlayerModelRootMotion.
        for (int i = 0; i < m_ModelList.Count; i++)
        {
            if (m_ModelList[i].m_Object == null)
            {
                continue;
            }
            if (flag == true)
            {
                m_ModelList[i].m_Object.AddComponent<EventPlayerModelRootMotion>();
            }
            else
            {
                EventPlayerModelRootMotion eventPlayerModelRootMotion = m_ModelList[i].m_Object.GetComponent<EventPlayerModelRootMotion>();
                Destroy(eventPlayerModelRootMotion);
            }
            break;
        }
    }
    /// <summary>
    /// Returns the Animator of the first list entry that has one, which is the first prefab's clone
    /// when that exists. Returns null when Init has not run or no entry has an Animator.
    /// </summary>
    public Animator GetTopObjectAnimator()
    {
        for (int i = 0; i < m_ModelList.Count; i++)
        {
        	if(m_ModelList[i] == null)
        	{
        		continue;
        	}
        	
            if (m_ModelList[i].m_Animator == null)
            {
                continue;
            }
            return m_ModelList[i].m_Animator;
        }
        return null;
    }

    #endregion Public Functions
}
