/*
 * Relays each pointer click that the EventSystem delivers to this object to the listeners of
 * EventPointerClick.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace callevan
{	
	public class UGUIEvent : MonoBehaviour, IPointerClickHandler{
		
		public UnityEngine.Events.UnityEvent EventPointerClick;
		
		public void OnPointerClick(PointerEventData eventData)
		{
			//ボタンを押した時のイベント
			EventPointerClick.Invoke();
		}
		
	}
}
