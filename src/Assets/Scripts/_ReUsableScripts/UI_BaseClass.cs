using UnityEngine;

public class UI_BaseClass : MonoBehaviour
{
	public int Id;
	public int SecondId;

	// InputManager hands the object its own events before UI_Manager gets them
	public virtual void OnMouseTouchEvent(MouseOrTouchEvent mouseOrTouchEvent)
	{
	}
}
