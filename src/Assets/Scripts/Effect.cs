/*
 * Runs independent move, shake, fade and size tweens on a sprite or text mesh. Each tween begins
 * with a Start method, advances in Update, and ends either through a coroutine after its duration
 * or through a Stop method. Every tween has its own counter that Start and Stop increment, so a
 * finishing coroutine acts only if no newer start or stop has happened. The component stays
 * enabled while any tween runs, and setDisable turns it off once all four flags are clear.
 */
using UnityEngine;
using System.Collections;

public class Effect : MonoBehaviour
{
	public PackedSprite MySprite;
	public TextMesh MyTextMesh;

	private int _moveCount,_sizeChangeCount,_fadeCount,_shakeCount;
	private Color _fadeColor;
	/// <summary>
	/// _shakeDuration holds the rate at which the shake decays, not a time.
	/// </summary>
	private float _shakeAmount,_shakeDuration,_fadeSpeed,_sizeChangeSpeed,_sizeCurRate,_sprWidth,_sprHeight,_charSize;
	private Vector3 _moveSpeed,_shakeStartPos;
	private bool _isMoving,_isSizeChanging,_isColorFading,_isShaking;
	private Transform _transform;

	public float SizeCurRate {get{return _sizeCurRate;}}

	void Awake()
	{
		_transform = transform;
		if(MySprite){_sprWidth = MySprite.width;_sprHeight = MySprite.height;}
		if(MyTextMesh) _charSize = MyTextMesh.characterSize;
		enabled = false;
		StartCoroutine(iAwake());
	}

	IEnumerator iAwake()
	{
		// Text size is scaled by the language scale one fixed-update step after Awake.
		yield return new WaitForFixedUpdate();
		if(MyTextMesh) _charSize*=LocalizeManager.Instance.CurLanguage.Scale;
	}
	
	void Update()
	{
		if(_isMoving)
		{
			_transform.Translate(_moveSpeed*Time.deltaTime);
		}
		if(_isShaking)
		{
			// The amplitude shrinks linearly to zero over the shake; an amount of 0.5 over 0.25 s
			// gives a rate of 2 per second.
			_shakeAmount-=_shakeDuration*Time.deltaTime;
			Vector3 shakeAmt = CoreManager.Vector3Zero;
			shakeAmt.x = Random.Range(-1f,1f)*_shakeAmount;
			shakeAmt.y = Random.Range(-1f,1f)*_shakeAmount;
			_transform.localPosition = _shakeStartPos + shakeAmt;
		}
		if(_isColorFading)
		{
			_fadeColor.a+=_fadeSpeed*Time.deltaTime;
			MySprite.SetColor(_fadeColor);
		}
		if(_isSizeChanging)
		{
			_sizeCurRate+=_sizeChangeSpeed*Time.deltaTime;
			if(MySprite) MySprite.SetSize(_sprWidth*_sizeCurRate,_sprHeight*_sizeCurRate);
			if(MyTextMesh) MyTextMesh.characterSize = _charSize*_sizeCurRate;
		}
	}

	public void UpdateSpriteSize()
	{
		_sprWidth = MySprite.width;
		_sprHeight = MySprite.height;
	}

	public void StartMove(Vector3 startPos,Vector3 endPos,float duration)
	{
		_transform.localPosition = startPos;
		_moveSpeed = (endPos-startPos)/duration;
		enabled = _isMoving = true;
		StartCoroutine(iStopMove(endPos,duration,++_moveCount));
	}

	public void StartMoveTo(Vector3 endPos,float duration)
	{
		StartMove(_transform.localPosition,endPos,duration);
	}

	public void StopMove(Vector3 endPos)
	{
		_moveCount++;
		_transform.localPosition = endPos;
		_isMoving = false;
		setDisable();
	}

	IEnumerator iStopMove(Vector3 endPos,float duration,int count)
	{
		// With a duration of zero or less there is no wait, so the coroutine finishes the move
		// before StartMove returns.
		if(duration>0) yield return new WaitForSeconds(duration);
		if(_moveCount==count)
		{
			_transform.localPosition = endPos;
			_isMoving = false;
			setDisable();
		}
	}

	public void StartShake(float shakeAmount,float duration)
	{
		// An overlapping shake keeps the original rest position, so repeated shakes don't drift.
		if(!_isShaking) _shakeStartPos = _transform.localPosition;
		_shakeAmount = shakeAmount;
		_shakeDuration = _shakeAmount/duration;
		enabled = _isShaking = true;
		StartCoroutine(iStopShake(duration,++_shakeCount));
	}

	public void StopShake()
	{
		_shakeCount++;
		_transform.localPosition = _shakeStartPos;
		_isShaking = false;
		setDisable();
	}

	IEnumerator iStopShake(float duration,int count)
	{
		if(duration>0) yield return new WaitForSeconds(duration);
		if(_shakeCount==count)
		{
			_transform.localPosition = _shakeStartPos;
			_isShaking = false;
			setDisable();
		}
	}

	public void StartFade(bool isFadeIn,float duration)
	{
		_fadeColor = MySprite.color;
		if(isFadeIn)
		{
			_fadeColor.a = 0f;
			// A fade starts from fully transparent or fully opaque whatever the current alpha. A
			// zero duration keeps the previous _fadeSpeed, but the coroutine sets the final alpha
			// at once.
			if(duration>0) _fadeSpeed = 1f/duration;
		}
		else
		{
			_fadeColor.a = 1f;
			if(duration>0) _fadeSpeed = -1f/duration;
		}
		MySprite.SetColor(_fadeColor); 
		enabled = _isColorFading = true;
		StartCoroutine(iStopFade(isFadeIn,duration,++_fadeCount));
	}

	public void StopFade(bool isFadeIn)
	{
		_fadeColor = MySprite.color;
		_fadeCount++;
		_fadeColor.a = isFadeIn?1:0;
		MySprite.SetColor(_fadeColor);
		_isColorFading = false;
		setDisable();
	}

	IEnumerator iStopFade(bool isFadeIn,float duration,int count)
	{
		if(duration>0) yield return new WaitForSeconds(duration);
		if(_fadeCount==count)
		{
			_fadeColor.a = isFadeIn?1:0;
			MySprite.SetColor(_fadeColor);
			_isColorFading = false;
			setDisable();
		}
	}

	public void StartSizeChange(float startRate,float endRate,float duration)
	{
		// Sizes are relative to the width, height and character size captured in Awake or by
		// UpdateSpriteSize.
		if(MySprite) MySprite.SetSize(startRate*_sprWidth,startRate*_sprHeight);
		if(MyTextMesh) MyTextMesh.characterSize = startRate*_charSize;
		_sizeChangeSpeed = (endRate-startRate)/duration;
		_sizeCurRate = startRate;
		enabled = _isSizeChanging = true;
		StartCoroutine(iStopSizeChange(endRate,duration,++_sizeChangeCount));
	}

	public void StartSizeChangeTo(float endRate,float duration)
	{
		// The change starts from the current rate, which is 0 until a size change has run.
		StartSizeChange(_sizeCurRate,endRate,duration);
	}

	public void StopSizeChange(float endRate)
	{
		_sizeChangeCount++;
		if(MySprite) MySprite.SetSize(_sprWidth*endRate,_sprHeight*endRate);
		if(MyTextMesh) MyTextMesh.characterSize = _charSize*endRate;
		_isSizeChanging = false;
		_sizeCurRate = endRate;
		setDisable();
	}

	IEnumerator iStopSizeChange(float endRate,float duration,int count)
	{
		if(duration>0) yield return new WaitForSeconds(duration);
		if(_sizeChangeCount==count)
		{
			if(MySprite) MySprite.SetSize(_sprWidth*endRate,_sprHeight*endRate);
			if(MyTextMesh) MyTextMesh.characterSize = _charSize*endRate;
			_isSizeChanging = false;
			_sizeCurRate = endRate;
			setDisable();
		}
	}

	void setDisable()
	{
		if(!_isMoving && !_isSizeChanging && !_isColorFading && !_isShaking) enabled = false;
	}
}
