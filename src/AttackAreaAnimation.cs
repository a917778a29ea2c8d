using System.Collections.Generic;
using UnityEngine;

//クリティカル線などを表示する際に使うアニメーション用のクラス
//2Dのアニメを無理やり3Dモデルにぶち込んでる
public class AttackAreaAnimation : MonoBehaviour
{
    //クリティカル部分を表示する時に使う。アニメーション処理が取りづらい
    //見た目上上手くいなかったらこのクラスはいらない
    private float m_TimeCount = 0;
    [SerializeField]
    private float m_LoopTime = 20f;
    private HashSet<Material> m_MaterialList = new HashSet<Material>();


    // Use this for initialization
    void Start()
    {

    }
    /// <summary>
    /// Has no body, so the critical list passed in by AttackAreaView is not used.
    /// </summary>
    public void SetCriticalLine(List<string> criticalList)
    {
    }
    // Update is called once per frame
    void Update()
    {
    }
}
