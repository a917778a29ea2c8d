/*
 * Plays a home-screen unit's leave-for-dungeon and return-home animations and fades its effect.
 * Init stores the unit and its model and makes sure the unit has a UnitMove component, which
 * IsMoving and CoIsMoving read. The fade methods start delayed coroutines that call SetFade on
 * m_SSEffect, and each one stops the other direction's pending coroutine.
 */
using UnityEngine;
using System.Collections;

public class MonoGoAndReturnDungeonAnimManager : MonoBehaviour
{
    private GameObject m_Unit = null;
    private PlayerModelManager m_UnitModel = null;
    private UnitMove m_UnitMove = null;

    private Vector3 m_BasePos = Vector3.zero;
    private GameObject m_GoToDungeonEffectPrefab = null;

    private GameObject m_SpriteStudioRenderer = null;
    private GameObject m_SSEffectObj = null;
    private SSEffect m_SSEffect = null;
    private Coroutine m_CoPlaySSEffect_FadeOut = null;
    private Coroutine m_CoPlaySSEffect_FadeIn = null;
    
    /// <param name="unit">ギルドメニューに配置されているキャラ</param>
    /// <param name="unitModel">ユニットのプレハブをロードした時点でアタッチされているProfileModelのこと</param>
    public void Init( GameObject unit , PlayerModelManager unitModel )
    {   
        // Null arguments are only logged; the method does not return early.
        if( unit == null || unitModel == null )
        {
            Debug.Log( this.name + "の Init に失敗" );
        }


        m_Unit = unit;
        m_UnitModel = unitModel;

        m_BasePos = m_Unit.transform.position;
        
        // Adds a UnitMove if none is present so IsMoving and CoIsMoving have a component to read.
        m_UnitMove = m_Unit.GetComponent<UnitMove>();
        if( m_UnitMove == null )
        {
            m_UnitMove = m_Unit.AddComponent<UnitMove>();
        }
    }

    /// <summary>
    /// Sets the two direction bools opposite to each other before firing the trigger the two
    /// animations share.
    /// </summary>
    public void PlayGoDungeonAnim()
    {
        m_UnitModel.SetBool( "Home_Return" , false );
        m_UnitModel.SetBool( "Home_Move" , true );
        m_UnitModel.SetTrigger( "Home_Move_Return_Trigger" );
    }

    public void PlayReturnHomeAnim()
    {
        m_UnitModel.SetBool( "Home_Move" , false );
        m_UnitModel.SetBool( "Home_Return" , true );
        m_UnitModel.SetTrigger( "Home_Move_Return_Trigger" );
    }

    public bool IsMoving()
    {
        return m_UnitMove.IsMoving;
    }

    /// <summary>
    /// Each yield waits one frame; the loop yields the flag every frame while moving, then once
    /// more after the unit stops.
    /// </summary>
    public IEnumerator CoIsMoving()
    {
        while ( m_UnitMove.IsMoving )
        {
            yield return m_UnitMove.IsMoving;
        }

        yield return m_UnitMove.IsMoving;
    }


    /// <summary>
    /// Stops a pending fade-in so it cannot override this fade-out after its delay.
    /// </summary>
    public void PlaySSEffect_FadeOut( float waitTime = 0 )
    {
        if( m_CoPlaySSEffect_FadeIn != null )
        {
            StopCoroutine( m_CoPlaySSEffect_FadeIn );
        }
        m_CoPlaySSEffect_FadeOut = StartCoroutine( CoPlaySSEffect_FadeOut( waitTime ) );
    }

    /// <summary>
    /// Waits waitTime seconds plus one frame before fading, then one frame more.
    /// </summary>
    private IEnumerator CoPlaySSEffect_FadeOut( float waitTime = 0 )
    {
        yield return new WaitForSeconds( waitTime );

        yield return null;
        m_SSEffect.SetFade( -0.01f , 0.25f );
        yield return null;
    }

    public void PlaySSEffect_FadeIn( float waitTime = 0 )
    {
        if( m_CoPlaySSEffect_FadeOut != null )
        {
            StopCoroutine( m_CoPlaySSEffect_FadeOut );
        }
        m_CoPlaySSEffect_FadeIn = StartCoroutine( CoPlaySSEffect_FadeIn( waitTime ) );
    }

    private IEnumerator CoPlaySSEffect_FadeIn( float waitTime = 0 )
    {
        yield return new WaitForSeconds( waitTime );

        yield return null;
        m_SSEffect.SetFade( 1.0f , 0.25f );
        yield return null;
    }
}
