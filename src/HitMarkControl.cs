/*
 * Shows a Hit or Miss mark by reusing two 2D effect objects taken from DungeonEffectManager. Init
 * records each effect's original parent, parks the effect hidden and stopped under this object at
 * m_BasePos, and turns auto-destroy off. Play moves the chosen effect back to its original parent,
 * then shows and plays it. When playback ends, EndCallback parks it under this object and hides it
 * again, so Init must run once before any Play.
 */
using UnityEngine;

using Library_SpriteStudio;

/// <summary>
/// Hitマーク(Miss)
/// </summary>
public class HitMarkControl : MonoBehaviour
{
	[SerializeField, Disable]
	private GameObject	m_Hit;

	private SSEffect	m_HitEffect;

	[SerializeField, Disable]
	private Transform m_HitParent;

	[SerializeField, Disable]
	private GameObject	m_Miss;

	private SSEffect	m_MissEffect;
	[SerializeField, Disable]
	private Transform	m_MissParent;

	private readonly Vector3	m_BasePos = new Vector3( -2.43f, 0.0f, 0.0f );
	public enum Type
	{
		Hit,
		Miss,
	}

	public void Init()
	{
		DungeonEffectManager effectManager = DungeonEffectManager.GetInstance();

		// (Hit) 初期化.
		m_Hit = effectManager.Stack2DEffect(
			DungeonEffectManager.Effect2D.MarkHit,
			DungeonEffectManager.ZType.GameObjectFront
		);
		m_HitParent = m_Hit.transform.parent;

		m_Hit.transform.SetParent( this.transform, false );
		m_Hit.transform.localPosition = m_BasePos;
		m_HitEffect = m_Hit.GetComponent<SSEffect>();
		// With auto-destroy off, the object survives the end of playback, so EndCallback can park
		// it and Play can use it again.
		m_HitEffect.SetAutoDestroyFlag( false );

		m_HitEffect.Stop();
		m_HitEffect.Hide( true );
		m_HitEffect.SetEndCallback(EndCallback);

		// (Miss) 初期化.
		m_Miss = effectManager.Stack2DEffect(
			DungeonEffectManager.Effect2D.MarkMiss,
			DungeonEffectManager.ZType.GameObjectFront
		);
		m_MissParent = m_Miss.transform.parent;

		m_Miss.transform.SetParent( this.transform, false );
		// Because SetParent is called with worldPositionStays false, this local offset is kept
		// when Play moves the effect back under its original parent.
		m_Miss.transform.localPosition = m_BasePos;
		m_MissEffect = m_Miss.GetComponent<SSEffect>();
		m_MissEffect.SetAutoDestroyFlag( false );

		m_MissEffect.Stop();
		m_MissEffect.Hide( true );
		m_MissEffect.SetEndCallback(EndCallback);
	}

	public bool EndCallback( GameObject ob )
	{
		ob.transform.SetParent( this.transform, false );
		ob.GetComponent<SSEffect>().Stop();
		ob.GetComponent<SSEffect>().Hide( true );

		return true;
	}

	/// <summary>
	/// This overload ignores the SpriteStudio root and parks the given object through the
	/// GameObject version.
	/// </summary>
	public bool EndCallback( Script_SpriteStudio_Root InstanceRoot, GameObject ob )
	{
		return EndCallback( ob );
	}


	/// <summary>
	/// Each type owns a single effect instance, so playing the same type again uses that same
	/// object rather than creating another.
	/// </summary>
	public void Play( Type type, Transform viewArea )
	{
		switch( type )
		{
		case Type.Hit:
			// 発動.
			m_Hit.transform.SetParent( m_HitParent, false );
			m_HitEffect.Hide( false );
			m_HitEffect.Play();
			break;
		case Type.Miss:
			// 発動.
			m_Miss.transform.SetParent( m_MissParent, false );
			m_MissEffect.Hide( false );
			m_MissEffect.Play();
			break;
		}
	}
}
