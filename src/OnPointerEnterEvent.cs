using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

/// <summary>
/// ポインターが乗った時に登録した関数を呼ぶ
/// Added at run time to a button; every callback gets the pointer event data.
/// </summary>
public class OnPointerEnterEvent : MonoBehaviour, IPointerEnterHandler
{
	private UnityAction<BaseEventData> m_Callback = null;

	public void addCallback( UnityAction<BaseEventData> callback )
	{
		m_Callback += callback;
	}

	public void OnPointerEnter( PointerEventData eventData )
	{
		if( m_Callback != null )
		{
			m_Callback( eventData );
		}
	}
}
