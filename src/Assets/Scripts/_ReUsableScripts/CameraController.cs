/*
 * Moves the main camera each frame to trail MainCharacter, leading ahead when it runs fast, easing
 * toward the target and keeping the view inside level bounds. It can also lock either axis or add
 * a fading shake. Awake runs the Start setup itself, so the camera is placed on the character
 * first; a coroutine then records that spot as the reset point that ResetMe returns to. The freeze
 * and Shake methods only set fields that the next Update reads.
 */
using UnityEngine;

public class CameraController : PauseableObject
{
    #region variables

    #region public variables
    #region inspector exalted variables
    public Vector2  FollowSpeedRate;
    public float    HorizontalPreviewRate;
    public float    MinHorizontalSpeedToReview;
    public float    VerticalOffset;
    #endregion
    [HideInInspector]
    public Transform ViewAreaTr;
    [HideInInspector]
    public bool IsFollowCharacter = true;
    private static CameraController _reference = null;
    #endregion
    #region private variables
    private Vector3 _resetPosition;
    private Vector3 _viewAreaResetPos;
    /// <summary>
    /// Local position that ResetMe parks ViewAreaTr at until the next fixed update.
    /// </summary>
    private Vector3 _viewAreaFreePos = new Vector3(0, 0, 2000);

    private float _leftRestrict;
    private float _rightRestrict;
    private float _downRestrict;

    private float _shakeAmount;
    private float _shakeDuration;

    private float _freezeX;
    private float _freezeY;

    private Transform    _followingCameraTransform;
    private Transform _targetCharacter;

    private bool _shaking;
    private bool _alreadyStarted;

    private bool _isFreezeX;
    private bool _isFreezeY;

    private Camera _followingCamera;
    #endregion    
    #endregion
    #region properties
    public Vector3 CameraPosition
    {
        get {return _followingCameraTransform.position;}
    }
    public static CameraController Instance
    {
        get { return _reference; }
    }
    #endregion
    #region unity functions
    private void Awake()
    {
        _reference = this;
        _followingCamera = Camera.mainCamera;
        _followingCameraTransform = _followingCamera.transform;
        _resetPosition.z = _followingCameraTransform.position.z;
        // Start is called here from Awake while the object is inactive. Setting _alreadyStarted
        // afterwards turns Unity's own later Start call into a no-op.
        gameObject.SetActiveRecursively(false);
        Start();
        _alreadyStarted = true;
    }
    protected override void Start()
    {
        if (!_alreadyStarted)
        {
            base.Start();
            _targetCharacter = MainCharacter.Instance.transform;
            // Bounds are the level limits moved inward by half the world view size, so the view's
            // edge stops at the limit: LeftRestrictValue 0 with WorldResolution.x 20 gives a left
            // bound of 10.
            _leftRestrict = GameSceneManager.Instance.LeftRestrictValue + CoreManager.Instance.WorldResolution.x / 2;
            _rightRestrict = GameSceneManager.Instance.RightRestrictValue - CoreManager.Instance.WorldResolution.x / 2;
            _downRestrict = GameSceneManager.Instance.DownRestrictValue + CoreManager.Instance.WorldResolution.y / 2;
            Vector3 pos = _targetCharacter.position;
            pos.z = _followingCameraTransform.position.z;
            pos.y -= VerticalOffset;
            _followingCameraTransform.position = pos;
            gameObject.SetActiveRecursively(true);
            // One Update call here applies the bounds before the first frame is drawn.
            Update();
            StartCoroutine(setResetPosition());
        }
    }
    public void ResetMe()
    {
        _isFreezeX = _isFreezeY = _shaking = false;
        _followingCameraTransform.position = _resetPosition;
        // ViewAreaTr stays parked for one fixed update; iResetMe then restores the local position
        // captured by setResetPosition.
        ViewAreaTr.localPosition = _viewAreaFreePos;
        StartCoroutine(iResetMe());
    }
    private System.Collections.IEnumerator iResetMe()
    {
        yield return new WaitForFixedUpdate();
        ViewAreaTr.localPosition = _viewAreaResetPos;
    }
    void Update()
    {
        Vector3 translate = CoreManager.Vector3Zero;
        Vector2 speed = MainCharacter.Instance.Speed;
        if (IsFollowCharacter)
        {
            Vector2 targetFullDistance = _targetCharacter.position - _followingCameraTransform.position - translate;
            #region x follow position
            // Each axis closes only part of its gap per frame: FollowSpeedRate.x 5 with a 0.02 s
            // frame moves 10% of the gap. A frozen axis eases toward its freeze value instead of
            // the character.
            if (_isFreezeX)
            {
                translate.x += _freezeX - _followingCameraTransform.position.x;

                // smothing the camera movement
                translate.x *= FollowSpeedRate.x * Time.deltaTime;
            }
            else
            {
                // Outside the dead zone of ±MinHorizontalSpeedToReview, the aim shifts ahead by
                // the excess speed times HorizontalPreviewRate: Min 2, rate 0.5 and speed 6 lead
                // by 2 units, while speed -6 gives -2.
                if (speed.x > MinHorizontalSpeedToReview)
                {
                    translate.x += targetFullDistance.x + (speed.x - MinHorizontalSpeedToReview) * HorizontalPreviewRate;
                }
                else if (speed.x < -MinHorizontalSpeedToReview)
                {
                    translate.x += targetFullDistance.x + (speed.x + MinHorizontalSpeedToReview) * HorizontalPreviewRate;
                }
                else
                {
                    translate.x += targetFullDistance.x;
                }
                // smothing the camera movement
                translate.x *= FollowSpeedRate.x * Time.deltaTime;
            }
            #endregion
            #region y follow position
            if (_isFreezeY)
            {
                translate.y += _freezeY - _followingCameraTransform.position.y;

                // smothing the camera movement
                translate.y *= FollowSpeedRate.y * Time.deltaTime;
            }
            else
            {
                // The aim sits VerticalOffset below the character, matching the placement in
                // Start.
                translate.y += targetFullDistance.y - VerticalOffset;

                // smothing the camera movement
                translate.y *= FollowSpeedRate.y * Time.deltaTime;
            }
            #endregion
            // Bounds are checked on the eased position, and any correction puts the camera exactly
            // on the bound. x is clamped even when frozen; y has only a lower bound, skipped while
            // frozen.
            Vector2 realCurPos = _followingCameraTransform.position + translate;
            #region restricts
            if (_leftRestrict > realCurPos.x)
            {
                translate.x += _leftRestrict - realCurPos.x;
            }
            else if(_rightRestrict < realCurPos.x)
            {
                translate.x += _rightRestrict - realCurPos.x;
            }
            if (_isFreezeY)
            {

            }
            else if (_downRestrict > realCurPos.y)
            {
                translate.y += _downRestrict - realCurPos.y;
            }
            #endregion
            
        }
        else
        {
            // When not following, the camera is held at the reset position, though a running shake
            // is still added below.
            _followingCameraTransform.position = _resetPosition;
        }
        if (_shaking)
        {
            // _shakeDuration holds a rate, so the amount falls linearly: amount 0.5 over 0.25 s
            // gives rate 2 per second and reaches zero after 0.25 s. Each frame adds a random
            // offset of up to ±amount on x and y.
            _shakeAmount -= _shakeDuration * Time.deltaTime;
            translate.x += Random.Range(-1f, 1f) * _shakeAmount;
            translate.y += Random.Range(-1f, 1f) * _shakeAmount;
            if (_shakeAmount <= 0)
            {
                _shaking = false;
            }
        }
        _followingCameraTransform.Translate(translate);
    }
    public void Shake(float shakeAmount , float shakeDuration)
    {
        _shaking = true;
        _shakeAmount = shakeAmount;   
        _shakeDuration = _shakeAmount / shakeDuration;
    }
    private System.Collections.IEnumerator setResetPosition()
    {
        // Waiting until the end of the frame captures the position after Update has run.
        yield return new WaitForEndOfFrame();
        _resetPosition = _followingCameraTransform.position;
        _viewAreaResetPos = ViewAreaTr.localPosition;
        ViewAreaTr.position = ViewAreaTr.position;
    }
    #endregion
    #region functions
    /// <summary>
    /// FreezeX locks x where the camera is now and FreezeAtX at a given value; StopFreezeX goes
    /// back to following.
    /// </summary>
    public void FreezeX()
    {
        _isFreezeX = true;
        _freezeX = _followingCameraTransform.position.x;
    }
    public void FreezeAtX(float value)
    {
        _isFreezeX = true;
        _freezeX = value;
    }
    public void StopFreezeX()
    {
        _isFreezeX = false;
    }
    public void FreezeY()
    {
        _isFreezeY = true;
        _freezeY = _followingCameraTransform.position.y;
    }
    public void FreezeAtY(float value)
    {
        _isFreezeY = true;
        _freezeY = value;
    }
    public void StopFreezeY()
    {
        _isFreezeY = false;
    }
    #endregion
}
