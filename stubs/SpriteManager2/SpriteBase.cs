// Stand-in for SpriteManager 2's SpriteBase: named animations whose frames advance with time in Update.
using UnityEngine;

public class SpriteBase : SpriteRoot
{
	public delegate void AnimCompleteDelegate(SpriteBase sprite);
	public delegate void AnimFrameDelegate(SpriteRoot sprite, int frame);

	public UVAnimation[] animations;
	public int defaultAnim;

	private UVAnimation[] _own;
	private UVAnimation _curAnim;
	private int _curAnimIndex;
	private bool _animating;
	private int _playCount;
	private float _timeBetweenFrames = 1f;
	private float _timeSinceLastFrame;
	private AnimCompleteDelegate _animCompleteDelegate;
	private AnimFrameDelegate _animFrameDelegate;

	public int CurAnimIndex
	{
		get { ensureAnimations(); return _curAnimIndex; }
	}

	public override void Start()
	{
		if (_started)
		{
			return;
		}
		base.Start();
		PlayAnim(defaultAnim);
	}

	void Update()
	{
		if (!_animating)
		{
			return;
		}
		_timeSinceLastFrame += Time.deltaTime;
		int frames = (int)(_timeSinceLastFrame / _timeBetweenFrames + 0.0001f);
		if (frames < 1)
		{
			return;
		}
		_timeSinceLastFrame -= frames * _timeBetweenFrames;
		int play = _playCount;
		while (frames-- > 0 && play == _playCount && stepFrame())
		{
		}
	}

	public UVAnimation GetCurAnim()
	{
		ensureAnimations();
		return _curAnim;
	}

	public void PlayAnim(string name)
	{
		PlayAnim(name, 0);
	}

	public void PlayAnim(string name, int frame)
	{
		ensureAnimations();
		for (int i = 0; i < animations.Length; i++)
		{
			if (animations[i].name == name)
			{
				PlayAnim(i, frame);
				return;
			}
		}
	}

	public void PlayAnim(int index)
	{
		PlayAnim(index, 0);
	}

	public void PlayAnim(int index, int frame)
	{
		ensureAnimations();
		if (index < 0 || index >= animations.Length)
		{
			return;
		}
		_started = true;
		_playCount++;
		_curAnim = animations[index];
		_curAnimIndex = index;
		_timeBetweenFrames = _curAnim.framerate > 0f ? 1f / _curAnim.framerate : 1f;
		_timeSinceLastFrame = 0f;
		if (_curAnim.frameCount > 1 && _curAnim.framerate > 0f)
		{
			_animating = true;
			_curAnim._curFrame = Mathf.Clamp(frame, 0, _curAnim.frameCount) - 1;
			stepFrame();
		}
		else
		{
			_animating = false;
			_curAnim._curFrame = Mathf.Clamp(frame, 0, Mathf.Max(0, _curAnim.frameCount - 1));
			if (_animFrameDelegate != null)
			{
				_animFrameDelegate(this, _curAnim._curFrame);
			}
			if (!_curAnim.loop && _animCompleteDelegate != null)
			{
				_animCompleteDelegate(this);
			}
		}
	}

	// Plays the animation unless it is the one already running.
	public void DoAnim(string name)
	{
		ensureAnimations();
		if (!_animating || _curAnim.name != name)
		{
			PlayAnim(name);
		}
	}

	public void StopAnim()
	{
		PauseAnim();
		ensureAnimations();
		_curAnim._curFrame = 0;
	}

	public void PauseAnim()
	{
		_started = true;
		_animating = false;
		_playCount++;
	}

	public void SetCurFrame(int index)
	{
		ensureAnimations();
		_curAnim._curFrame = Mathf.Clamp(index, 0, _curAnim.frameCount) - 1;
		_timeSinceLastFrame = 0f;
		stepFrame();
	}

	public void SetFramerate(float fps)
	{
		_timeBetweenFrames = 1f / fps;
	}

	public void SetAnimCompleteDelegate(AnimCompleteDelegate del)
	{
		_animCompleteDelegate = del;
	}

	public void SetAnimFrameDelegate(AnimFrameDelegate del)
	{
		_animFrameDelegate = del;
	}

	// One frame on; false when a non-looping animation has ended (the delegates may start another one).
	private bool stepFrame()
	{
		int next = _curAnim._curFrame + 1;
		if (next >= _curAnim.frameCount)
		{
			if (!_curAnim.loop)
			{
				_animating = false;
				_playCount++;
				if (_animCompleteDelegate != null)
				{
					_animCompleteDelegate(this);
				}
				return false;
			}
			next = 0;
		}
		// Only the frame index changes here and no texture coordinates are set, unlike
		// SpriteManager 2, which moves the sprite's UVs to each new frame.
		_curAnim._curFrame = next;
		if (_animFrameDelegate != null)
		{
			_animFrameDelegate(this, next);
		}
		return true;
	}

	// Each sprite keeps its own copies (clones share the scene's array); none set gives a 1-frame "default".
	private void ensureAnimations()
	{
		if (animations != null && animations == _own)
		{
			return;
		}
		UVAnimation[] from = animations != null && animations.Length > 0 ? animations : new UVAnimation[] { new UVAnimation("default", 1, 1f, true) };
		_own = new UVAnimation[from.Length];
		for (int i = 0; i < from.Length; i++)
		{
			_own[i] = new UVAnimation(from[i].name, from[i].frameCount, from[i].framerate, from[i].loop);
		}
		animations = _own;
		_curAnimIndex = Mathf.Clamp(defaultAnim, 0, _own.Length - 1);
		_curAnim = _own[_curAnimIndex];
		_animating = false;
	}
}
