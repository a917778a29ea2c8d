/*
 * When the object is selected and has an InputField, hides the caret child named after the object
 * plus " Input Caret".
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class DisableCaret : MonoBehaviour, ISelectHandler
{
	public void OnSelect(BaseEventData eventData) 
	{
		InputField input = GetComponent<InputField>();

		if (input != null)
		{
			GameObject obj = transform.Find(gameObject.name + " Input Caret").gameObject;
			obj.SetActive(false) ;
		}
	}
}
