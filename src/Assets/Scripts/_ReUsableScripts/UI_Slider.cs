using UnityEngine;

// the knob (a child of the slider) slides on local x from MinX (value 0) to MaxX (value 1)
public class UI_Slider : UI_BaseClass
{
	public Transform Knob;
	public float MinX;
	public float MaxX;

	private float _sliderValue;

	public float SliderValue
	{
		get { return _sliderValue; }
		set
		{
			_sliderValue = Mathf.Clamp01(value);
			Vector3 pos = Knob.localPosition;
			pos.x = MinX + (MaxX - MinX) * _sliderValue;
			Knob.localPosition = pos;
		}
	}

	public override void OnMouseTouchEvent(MouseOrTouchEvent mouseOrTouchEvent)
	{
		if (mouseOrTouchEvent.type == MouseOrTouchType.mouseDown || mouseOrTouchEvent.type == MouseOrTouchType.mouseMove)
		{
			SliderValue = (transform.InverseTransformPoint(mouseOrTouchEvent.pos).x - MinX) / (MaxX - MinX);
		}
	}
}
