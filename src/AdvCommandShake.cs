/*
 * Shakes either the camera or a model, using AdvShakeData built from the row. RunCommand passes
 * the data and the chosen target to ShakeManager.Shake, either at once or after a delay in a
 * coroutine. The wait check asks ShakeManager about the same data object.
 */
using UnityEngine;
using System.Collections;


//--------------------------------------------------
// 振動コマンド
//--------------------------------------------------
public class AdvCommandShake : AdvCommandBase {
    // 振動情報
    AdvShakeData m_Data;

    // 振動させるのがカメラかオブジェクトか
    AdvShakeManager.ObjType m_Type;

    float m_DelayTime;

    //--------------------------------------------------
    // 初期化
    //--------------------------------------------------
    public AdvCommandShake(AdvGridRow row) : base(row) {
        // The whole row goes to AdvShakeData. Arg1 is also read here to pick the target.
        m_Data = new AdvShakeData(row);
        string type = row.ParseCell<string>("Arg1", string.Empty);
        // The comparison is an exact, case-sensitive match with the enum name "Camera". Anything
        // else, including an empty cell, selects Model.
        if (type == AdvShakeManager.ObjType.Camera.ToString()) {
            m_Type = AdvShakeManager.ObjType.Camera;
        } else {
            m_Type = AdvShakeManager.ObjType.Model;
        }


    }

    //--------------------------------------------------
    // コマンドの実行
    //--------------------------------------------------
    public override void RunCommand() {
        // ゲームオブジェクトを振動させる
        if (!object.Equals(m_DelayTime, 0f)) {
            // A non-zero delay defers the shake through a WaitForSeconds coroutine run on the
            // system manager.
            AdvSingleton<AdvSystemManager>.GetInstance().StartCoroutine(CoRunCommand());
        }
        else {
            AdvSingleton<AdvSystemManager>.GetInstance().ShakeManager.Shake(m_Data, m_Type);
        }
    }

    IEnumerator CoRunCommand() {
        yield return new WaitForSeconds(m_DelayTime);
        // After the wait, it makes the same Shake call as the immediate branch.
        AdvSingleton<AdvSystemManager>.GetInstance().ShakeManager.Shake(m_Data, m_Type);
        yield return null;
    }

    //--------------------------------------------------
    // コマンドの終了を待つ判定
    //--------------------------------------------------
    public override bool IsWaitCommandEnd() {
        // The wait decision is delegated to ShakeManager, using this command's own data object.
        return AdvSingleton<AdvSystemManager>.GetInstance().ShakeManager.IsWaitCommandEnd(m_Data);
    }
}
