// Stand-in for SpriteManager 2's UVAnimation: a named run of frames with a framerate, no texture coordinates.
public class UVAnimation
{
	public string name;
	public float framerate;
	public int frameCount;
	public bool loop;

	internal int _curFrame;

	public UVAnimation(string name, int frameCount, float framerate, bool loop)
	{
		this.name = name;
		this.frameCount = frameCount;
		this.framerate = framerate;
		this.loop = loop;
	}

	public int GetCurPosition()
	{
		return _curFrame;
	}

	public float GetLength()
	{
		return frameCount / framerate;
	}
}
