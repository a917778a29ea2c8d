/*
 * Holds the three strings sent together for purchase verification. m_JSON is stored as text rather
 * than as parsed data, so its key order stays as received.
 */
using UnityEngine;


// アイテム購入では、キーと値の順番が固定されている必要がある。
// SimpleJsonで受け取った特消や、強化で使ったトークンを送ると、キーの順番がコードに記述した順番になるので注意

public class VerifyFormat {
    public string m_UserToken;                  // UDID
    public string m_JSON;                       // 受け取ったままの情報
    public string m_Signature;                  // 照合用
}
