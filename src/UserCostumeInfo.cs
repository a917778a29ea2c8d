using UnityEngine;

/// <summary>
/// ユーザー情報を返すAPIはプロトコルが固定されている為、それ以下に含まれるデールは可変できない
/// 客側でunite毎にCostume毎のモデル情報を保持する
/// </summary>
public class UserCostumeInfo : MonoBehaviour
{
    // 髪〜頭の装備
    [SerializeField]
    public CostumeModelInfo m_Head;
    // アクセサリ
    [SerializeField]
    public CostumeModelInfo m_Accessory;
    // 上半身装備
    [SerializeField]
    public CostumeModelInfo m_Upperbody;
    // 下半身装備
    [SerializeField]
    public CostumeModelInfo m_Underbody;
}
