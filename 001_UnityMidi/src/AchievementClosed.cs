/*
 * Destroys the object this is attached to when the user clicks or taps it.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class AchievementClosed : MonoBehaviour,IPointerClickHandler{
	void Start () {
	
	}

	public void OnPointerClick (PointerEventData eventData)
	{
		Debug.Log ("ccccccccccc");
		Destroy (gameObject);
	}
}
