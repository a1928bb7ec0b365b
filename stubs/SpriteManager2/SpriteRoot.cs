// Stand-in for SpriteManager 2's SpriteRoot: size, offset and colour of a sprite, no drawing.
using UnityEngine;

public class SpriteRoot : MonoBehaviour
{
	public float width;
	public float height;
	public Vector3 offset;
	public Color color = Color.white;

	protected bool _started;

	public bool Started
	{
		get { return _started; }
	}

	public virtual void Start()
	{
		_started = true;
	}

	public void SetSize(float width, float height)
	{
		this.width = width;
		this.height = height;
	}

	public void SetOffset(Vector3 offset)
	{
		this.offset = offset;
	}

	public void SetColor(Color color)
	{
		this.color = color;
	}
}
