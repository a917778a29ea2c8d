/*
 * Runs full-screen colour fades on three separate overlay layers. Each layer is a FadeData held in
 * a serialized field and picked by FadeZType through GetFadeObject. Fade, FadeIn and FadeOut
 * either start a fade on the chosen layer at once or, when that layer is still fading and the
 * caller asks to wait, store the request as a FadeInfo in a queue. Update first starts any queued
 * requests whose layer has gone idle, then advances all three layers. Awake, OnEnable, Init and
 * Clear are passed on to every layer, because FadeData is a plain class that Unity does not call
 * by itself.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;


// アドベンチャー用のフルスクリーンフェード管理クラスの定義
public class AdvFullScreenFadeManager : MonoBehaviour
{
    // フェードを行う本体オブジェクトにくっつけるクラスの定義
    [SerializeField]
    FadeData m_BustupEffectFade = null;

    // フェードを行う本体オブジェクトにくっつけるクラスの定義
    [SerializeField]
    FadeData m_MessageEffectFade = null;

    // フェードを行う本体オブジェクトにくっつけるクラスの定義
    [SerializeField]
    FadeData m_OperateEffectFade = null;


    // フェードを行うZオーダーの種類
    public enum FadeZType
    {
        BustupEffect = 0, 
        MessageEffect = 1, 
        OperateEffect = 2
    }


    // フェードの種類
    enum FadeType
    {
        Fade = 0,
        FadeIn = 1,
        FadeOut = 2,
    }


    // 待機中のフェードの情報
    class FadeInfo
    {
        /// <summary>
        /// Holds the arguments of one deferred call so that PlayQueFade can replay it later. The
        /// constructor copies each argument, and Fade sets m_IsDefaultAlpha after construction.
        /// </summary>
        public FadeZType m_ZType = FadeZType.BustupEffect;          // フェードを行うZオーダー
        public FadeType m_FType = FadeType.Fade;        // フェードの種類

        public Color m_Color = new Color();         // フェードカラー

        public float m_StartAlpha = 0f;     // 開始アルファ値
        public float m_EndAlpha = 0f;       // 終了アルファ値
        public bool m_IsDefaultAlpha = false;   // 再生時の現在アルファ値から開始するか

        public float m_FadeTime = 0f;       // フェード時間
        public float m_DelayTime = 0f;      // 停止時間


        // コンストラクタ
        public FadeInfo( FadeZType zType, FadeType fType, Color color, float startAlpha, float endAlpha,
            float fadeTime, float delayTime )
        {
            m_ZType = zType;
            m_FType = fType;

            m_Color = color;

            m_StartAlpha = startAlpha;
            m_EndAlpha = endAlpha;

            m_FadeTime = fadeTime;
            m_DelayTime = delayTime;
        }
    }


    // 待機中のフェード情報一覧
    List<FadeInfo> m_QueFadeInfoList = new List<FadeInfo>();




    // 初期化
    public void Init()
    {
        // Each layer's Init clears its delay timer and lerp and leaves its overlay white and fully
        // transparent.
        m_BustupEffectFade.Init();
        m_MessageEffectFade.Init();
        m_OperateEffectFade.Init();
    }


    // クリア
    public void Clear()
    {
        m_BustupEffectFade.Clear();
        m_MessageEffectFade.Clear();
        m_OperateEffectFade.Clear();
    }


    // フェード中か？
    public bool IsFade( FadeZType type ) { return (GetFadeObject( type ).IsFading); }


    // 透明度の取得
    public float GetAlpha( FadeZType type ) { return (GetFadeObject( type ).CanvasRenderer.GetAlpha()); }

    // 透明度の設定
    public void SetAlpha( FadeZType type, float alpha ) { GetFadeObject( type ).SetAlpha( alpha ); }


    // フェード
    public void Fade( FadeZType type, Color color, bool isDefaultAlpha, float startAlpha, float endAlpha,
        float fadeTime, float delayTime, bool isWaitPrevOrderEnd)
    {
        // When isDefaultAlpha is set, startAlpha is ignored and the layer's current alpha is used
        // instead. With the overlay at 0.4 and endAlpha 1, the fade runs from 0.4 to 1.
        float alpha = startAlpha;

        if (isDefaultAlpha == true)
        {
            alpha = GetAlpha( type );
        }

        // フェードが開始していて、前回のフェードの終了を待つ
        if( GetFadeObject( type ).IsFading == true && isWaitPrevOrderEnd == true )
        {
            // A default-alpha fade resolves its start alpha when it finally plays, so it continues
            // from where the previous fade ended.
            FadeInfo fadeinfo = new FadeInfo( type, FadeType.Fade, color, alpha, endAlpha, fadeTime, delayTime );
            fadeinfo.m_IsDefaultAlpha = isDefaultAlpha;

            m_QueFadeInfoList.Add( fadeinfo );
        }
        else
        {
            // FadeData.Fade takes its start value from the renderer's alpha, so the alpha has to
            // be set first. Starting here also replaces any fade already running on the layer.
            SetAlpha( type, alpha );
            GetFadeObject( type ).Fade( color, endAlpha, fadeTime, delayTime );
        }
    }


    // フェードイン
    public void FadeIn( FadeZType type, Color color, float fadeTime, float delayTime, bool isWaitPrevOrderEnd )
    {
        // フェードが開始していて、前回のフェードの終了を待つ
        if( GetFadeObject( type ).IsFading == true && isWaitPrevOrderEnd == true )
        {
            // PlayQueFade applies the queued start alpha of 1 before calling FadeIn, which matches
            // the immediate path below. FadeData.FadeIn itself always runs its lerp from 1 to 0.
            FadeInfo fadeinfo = new FadeInfo( type, FadeType.FadeIn, color, 1, 0, fadeTime, delayTime );

            m_QueFadeInfoList.Add( fadeinfo );
        }
        else
        {
            SetAlpha( type, 1f );
            GetFadeObject( type ).FadeIn( color, fadeTime, delayTime );
        }
    }


    // フェードアウト
    public void FadeOut( FadeZType type, Color color, float fadeTime, float delayTime, bool isWaitPrevOrderEnd )
    {
        // フェードが開始していて、前回のフェードの終了を待つ
        if( GetFadeObject( type ).IsFading == true && isWaitPrevOrderEnd == true )
        {
            // Mirrors FadeIn: the overlay starts at 0, and FadeData.FadeOut runs its lerp from 0
            // to 1.
            FadeInfo fadeinfo = new FadeInfo( type, FadeType.FadeOut, color, 0, 1, fadeTime, delayTime );

            m_QueFadeInfoList.Add( fadeinfo );
        }
        else
        {
            SetAlpha( type, 0f );
            GetFadeObject( type ).FadeOut( color, fadeTime, delayTime );
        }
    }


    // 待機中のフェードの再生
    private void PlayQueFade()
    {
        // 待機中のフェードが存在しない場合は早期除外
        if (m_QueFadeInfoList.Count <= 0)
        {
            return;
        }


        // フェードが開始していない物を再生開始し、削除リストに登録する
        List<FadeInfo> removeList = new List<FadeInfo>();

        // Requests are handled in the order they were queued, and an entry whose layer is still
        // fading is skipped. If a started fade leaves its layer fading, a later entry for the same
        // layer is skipped in this pass, which keeps the order per layer.
        foreach (FadeInfo info in m_QueFadeInfoList)
        {
            FadeZType zType = info.m_ZType;

            if( GetFadeObject( zType ).IsFading == true )
            {
                continue;
            }

            switch( info.m_FType )
            {
            case FadeType.Fade:
                SetAlpha( zType, info.m_IsDefaultAlpha ? GetAlpha( zType ) : info.m_StartAlpha );
                GetFadeObject( zType ).Fade( info.m_Color, info.m_EndAlpha, info.m_FadeTime, info.m_DelayTime );
                break;

            case FadeType.FadeIn:
                SetAlpha( zType, info.m_StartAlpha );
                GetFadeObject( zType ).FadeIn( info.m_Color, info.m_FadeTime, info.m_DelayTime );
                break;

            case FadeType.FadeOut:
                SetAlpha( zType, info.m_StartAlpha );
                GetFadeObject( zType ).FadeOut( info.m_Color, info.m_FadeTime, info.m_DelayTime );
                break;
            }
            // Started entries are collected here and removed after the loop, because removing from
            // m_QueFadeInfoList inside the foreach would throw InvalidOperationException.
            removeList.Add( info );
        }


// 削除前の件数を出力
Debug.Log( "消す前 Que List : " + m_QueFadeInfoList.Count );
Debug.Log( "消す前 Remove List : " + removeList.Count );


        // 再生を開始したのでリストから削除する
        foreach (FadeInfo info in removeList)
        {
            m_QueFadeInfoList.Remove( info );
        }


// 削除後の件数を出力
Debug.Log( "消した後 Que List : " + m_QueFadeInfoList.Count );


        // 今回開始したリストを削除する
        removeList.Clear();


// 削除後の件数を出力
Debug.Log( "消した後 Remove List : " + removeList.Count );


        // 削除リストをクリアする
        removeList.Clear();
    }


    // 指定したZオーダーのフェードオブジェクトを取得する
    FadeData GetFadeObject( FadeZType type )
    {
        // Maps the layer enum to its FadeData. Any value outside the three named members falls
        // through the default label to the operate layer.
        switch( type )
        {
        default:
        case FadeZType.OperateEffect:
            return (m_OperateEffectFade);

        case FadeZType.MessageEffect:
            return (m_MessageEffectFade);

        case FadeZType.BustupEffect:
            return (m_BustupEffectFade);
        }
    }




    // アクティブになったときの処理
    void OnEnable()
    {
        // Each layer's OnEnable and Awake set its overlay alpha to 0, so the screen starts
        // uncovered when this component is enabled or created.
        m_BustupEffectFade.OnEnable();
        m_MessageEffectFade.OnEnable();
        m_OperateEffectFade.OnEnable();
    }


    // 起動時の処理
    void Awake()
    {
        m_BustupEffectFade.Awake();
        m_MessageEffectFade.Awake();
        m_OperateEffectFade.Awake();
    }


    // 更新処理
    void Update()
    {
        // Queued requests start before the layers advance, so a request released this frame also
        // gets its first timer and lerp step in the same frame.
        PlayQueFade();

        m_BustupEffectFade.Update();
        m_MessageEffectFade.Update();
        m_OperateEffectFade.Update();
    }
}
