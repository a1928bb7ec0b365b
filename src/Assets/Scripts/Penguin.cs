/*
 * Drives an enemy that walks along platforms, turning at walls and at ledges with no ground close
 * below. When SlideSpeed is nonzero, it also jumps and slides at the player's character. While the
 * character is close and ahead, the walk stops at its first frame and readyToJump plays. When that
 * animation ends, onAnimationEnd launches the jump and sets _isInSlideProccess, so the landing in
 * Update starts a slide at SlideSpeed with a sound and particles. If the character is behind it
 * when it leaves the close area, brake plays, and Update decelerates by BrakeAcc until the speed
 * changes sign, then walks toward the character again. Death, reset and far-area exit release the
 * slide sound and particle.
 */
using UnityEngine;

public class Penguin : GroundEnemy
{
    public int WalkAnimIndex;
    public int ReadyToJumpAnimIndex;
    public int SlideAnimIndex;
    public int BrakeAnimIndex;

    public float SlideSpeed;
    public float BrakeAcc;
    public float MaxFallSpeed;

    /// <summary>
    /// Launch velocity for the slide jump, with x given for facing right and mirrored when facing
    /// left.
    /// </summary>
    public Vector2 JumpSpeed;

    /// <summary>
    /// Reach of the ray from the center that decides, at a ledge, whether a walking penguin drops
    /// down or turns back.
    /// </summary>
    public float FallGroundDetectRayDistance;

    public ParticleSystem SlideParticle;

    //
    private Vector3 _vRayOffset;
    //
    private Vector3 _dirVector;

    private float _groundDetectRayDistance;

    private bool _isClose;
    /// <summary>
    /// Set when the jump toward the character launches, and cleared when braking ends, on reset and
    /// on an enabled far-area exit. It makes the next landing start a slide and lets a sliding
    /// penguin run off ledges.
    /// </summary>
    private bool _isInSlideProccess;

    //
    private int _slideSoundIndex=-1;


    protected override void Start()
    {
        base.Start();

        _dirVector=CoreManager.Vector3Left;

        // MaxFallSpeed is a negative floor on _speed.y, so this is the time needed to fall the
        // center-to-feet distance at full speed, compared against the longest allowed frame.
        if(-_offset.y/MaxFallSpeed<Time.maximumDeltaTime)
        {
            Debug.LogWarning("small collider/high speed ... !");
        }

        // Both values scale with the center-to-feet distance. With _offset.y 0.5, the ray origin
        // sits 0.495 below center, 0.005 above the feet, and a ray of 0.01 reaches 0.005 below
        // them, so it finds only a platform touching the feet.
        _vRayOffset=new Vector3(0,-0.99f*_offset.y,0);
        _groundDetectRayDistance=0.02f*_offset.y;

        _spr.SetAnimCompleteDelegate(onAnimationEnd);
        _spr.SetAnimFrameDelegate(onEachFrame);

        // always on the C160 layer front
        if(SlideParticle)
            SlideParticle.transform.position=new Vector3(SlideParticle.transform.position.x,SlideParticle.transform.position.y,GameSceneManager.Instance.ParticleLayerFront);
    }

    protected override void ResetMe()
    {
        base.ResetMe();

        // The particle is optional, and Unity's bool check skips it when none is assigned.
        if(SlideParticle)
        {
            SlideParticle.Stop();
            SlideParticle.Clear();   
        }
            
        // A reset penguin starts grounded, with no slide pending and no sound held.
        _isClose=_isInSlideProccess=false;

        _onGround=true;
        _speed.y=0;

        SoundManager.Instance.StopSFX(_slideSoundIndex);

        _slideSoundIndex=-1;
    }

    protected override void Update()
    {
        if(!_dead)
        {
            if(!_onGround)
            {
                _speed.y=Mathf.Max(_speed.y-_g*Time.deltaTime,MaxFallSpeed);

                if(_speed.y<0)
                {
                    // The ray starts near the feet at the predicted position and reaches _offset.y
                    // below them. It is cast only while falling, so rising through a platform
                    // never lands.
                    RaycastHit[] hits = Physics.RaycastAll(_transform.position+_speed*Time.deltaTime+_vRayOffset, CoreManager.Vector3Down,_offset.y, GameSceneManager.Instance.PlatformLayer);
                    
                    for(int i=0;i<hits.Length;i++)
                    {
                        RaycastHit h=hits[i];

                        float objectTopYPoint=h.collider.bounds.max.y;

                        // It lands only on a top below its current feet, and the move snaps the
                        // feet onto it: y 2.3, _offset.y 0.5 and top 1.5 give -0.3.
                        if(_transform.position.y-_offset.y>objectTopYPoint)
                        {
                            // touch ground !
                            _transform.Translate(0,objectTopYPoint+_offset.y-_transform.position.y,0);
                            _onGround=true;
                            _speed.y=0;

                            // A slide jump turns into a slide on landing; a plain fall resumes
                            // walking toward the character.
                            if(_isInSlideProccess)
                            {
                                // start slide proccess

                                _slideSoundIndex=SoundManager.Instance.PlaySFX(32,0.5f,_transform);
                                
                                _spr.PlayAnim("slide");

                                _speed.x=_right?SlideSpeed:-SlideSpeed;

                                if(SlideParticle)
                                    SlideParticle.Play();
                            }
                            else
                            {
                                _spr.PlayAnim("walk");

                                setDir(_mainCharacterTransform.position.x>_transform.position.x);
                            }
                            // The first hit that qualifies decides the landing.
                            break;
                        }
                    }
                }
                
            }
            else
            {
                // A SlideSpeed of 0 makes a walking-only penguin that never prepares a jump or
                // brakes.
                if(SlideSpeed!=0)
                {
                    // The jump is prepared only at the start of a walk cycle, while the character
                    // is close and ahead; zero speed holds the penguin in place until readyToJump
                    // ends.
                    if(_isClose && _spr.CurAnimIndex==WalkAnimIndex && _spr.GetCurAnim().GetCurPosition()==0
                        && (_right && _mainCharacterTransform.position.x>_transform.position.x || !_right && _mainCharacterTransform.position.x<_transform.position.x))
                    {
                        _speed.x=0;

                        _spr.PlayAnim("readyToJump");
                    }
                    else if(_spr.CurAnimIndex==BrakeAnimIndex)
                    {
                        // Braking pushes the speed toward zero, and once it crosses zero the slide
                        // ends. For example, from 6 with BrakeAcc 12 and 0.02 s frames, it loses
                        // 0.24 per frame and turns after about 25 frames.
                        if(_right)
                        {
                            _speed.x-=BrakeAcc*Time.deltaTime;
                            if(_speed.x<0)
                            {
                                _spr.PlayAnim("walk");

                                _isInSlideProccess=false;

                                if(_mainCharacterTransform.position.x>_transform.position.x)
                                {
                                    setDir(true);
                                    _speed.x=Speed;
                                }
                                else
                                {
                                    setDir(false);
                                    _speed.x=-Speed;
                                }

                                if(SlideParticle && SlideParticle.isPlaying)
                                    SlideParticle.Stop();
                            }
                        }
                        else
                        {
                            _speed.x+=BrakeAcc*Time.deltaTime;
                            if(_speed.x>0)
                            {
                                _spr.PlayAnim("walk");

                                _isInSlideProccess=false;
                                
                                if(_mainCharacterTransform.position.x>_transform.position.x)
                                {
                                    setDir(true);
                                    _speed.x=Speed;
                                }
                                else
                                {
                                    setDir(false);
                                    _speed.x=-Speed;
                                }

                                if(SlideParticle && SlideParticle.isPlaying)
                                    SlideParticle.Stop();
                            }
                        }
                    }
                }

                // Looks for ground just under the feet at the position this frame's speed leads
                // to.
                Vector3 nextPos=_transform.position+_speed*Time.deltaTime;
                if(!Physics.Raycast(nextPos+_vRayOffset,CoreManager.Vector3Down,_groundDetectRayDistance,GameSceneManager.Instance.PlatformLayer))
                {
                    // With no ground under the next step, a sliding penguin always goes over the
                    // edge. A walking one drops only if a platform lies within
                    // FallGroundDetectRayDistance below its center, and otherwise turns back.
                    if(_isInSlideProccess || Physics.Raycast(nextPos,CoreManager.Vector3Down,FallGroundDetectRayDistance,GameSceneManager.Instance.PlatformLayer))
                    {
                        // Going airborne stops the slide sound and particle, and from the next
                        // frame the airborne branch handles the fall.
                        SoundManager.Instance.StopSFX(_slideSoundIndex);

                        _slideSoundIndex=-1;

                        _spr.PlayAnim("jump");

                        _onGround=false;    
                    
                        if(SlideParticle && SlideParticle.isPlaying)
                            SlideParticle.Stop();
                    }
                    else
                    {
                        setDir(!_right);
                    }
                }
            }

            // The wall check runs both on the ground and in the air.
            if(Physics.Raycast(_transform.position,_dirVector,_offset.x,GameSceneManager.Instance.BlockLayer))
            {
                setDir(!_right);
            }
        }
        
        base.Update();
    }

    // method that process the event listeners of SpriteBase derived 
    private void onAnimationEnd(SpriteBase spr)
    {
        if(spr.CurAnimIndex==ReadyToJumpAnimIndex)
        {
            // Assigning the Vector2 sets x and y and leaves z at zero, and x is mirrored when
            // facing left: JumpSpeed (4, 8) becomes (-4, 8).
            _speed=JumpSpeed;

            if(!_right)
            {
                _speed.x=-_speed.x;
            }

            _spr.PlayAnim("jump");

            // Marks this airborne phase as a slide jump, so that the landing starts the slide.
            _isInSlideProccess=true;
        }
    }

    private void onEachFrame(SpriteRoot sprt, int frameNum)
    {
        if(_spr.CurAnimIndex==WalkAnimIndex)
        {
            // Step sounds play on walk frames 0 and 4, each with a random pitch between 0.8 and
            // 1.2.
            if(frameNum==0)
            {
                SoundManager.Instance.SetSFXPitch(
                    SoundManager.Instance.PlaySFX(48,1,_transform.position.x),
                    Random.Range(0.8f,1.2f)
                );
            }
            else if(frameNum==4)
            {
                SoundManager.Instance.SetSFXPitch(
                    SoundManager.Instance.PlaySFX(49,1,_transform.position.x),
                    Random.Range(0.8f,1.2f)
                );
            }
        }
    }
// ---

    protected override void setDir(bool right)
    {
        // Acts only on a real change, keeping the speed's size and flipping its sign to match the
        // new facing.
        if(_right!=right)
        {
            base.setDir(right);
            
            if(right)
            {
                _dirVector=CoreManager.Vector3Right;

                _speed.x=Mathf.Abs(_speed.x);
            }
            else
            {
                _dirVector=CoreManager.Vector3Left;
                
                _speed.x=-Mathf.Abs(_speed.x);
            }
        }
    }

    protected override void OnTriggerEnter(Collider c)
    {
        if(!_dead)
        {
            if(enabled)
            {
                if(c.CompareTag(GameSceneManager.Instance.ObstacleTag))
                {
                    // kill Penguin when actived and touch obstacle
                    SocialManager.Instance.ReportAchievementProgress(AchievementsList.ava_xobstaclekill,1);

                    ObstacleHitObject hitObj=c.GetComponent<ObstacleHitObject>();

                    Die(false,hitObj.PublicTransform.position);

                    if(hitObj.MyType==ObstackleType.CannonBall)
                    {
                        SocialManager.Instance.ReportAchievementProgress(AchievementsList.ava_cannonballkill, 100);
                    }
                    else if(hitObj.MyType==ObstackleType.FireWood)
                    {
                        SocialManager.Instance.ReportAchievementProgress(AchievementsList.ava_firewoodkill, 100);
                    }
                }
            }
            else
            {
                // activate enemy when get in view area
                if(c.CompareTag(GameSceneManager.Instance.ViewAreaTag) || c.CompareTag(GameSceneManager.Instance.CloseAreaTag))
                {
                    setActiveAll(true);

                    setDir(_mainCharacterTransform.position.x>_transform.position.x);
                }
            }

            // Any close-area entry while alive marks it close, whether or not it was enabled.
            if(c.CompareTag(GameSceneManager.Instance.CloseAreaTag))
            {
                _isClose=true;
            }
        }
    }

    protected override void OnTriggerExit(Collider c)
    {
        if(c.CompareTag(GameSceneManager.Instance.CloseAreaTag))
        {
            if(!_dead)
            {
                _isClose=false;

                // Braking needs a nonzero BrakeAcc and an ongoing slide, and starts only if the
                // character is now behind the penguin; otherwise the slide keeps its speed.
                if(BrakeAcc!=0 && _spr.CurAnimIndex==SlideAnimIndex)
                {
                    if(_right && _mainCharacterTransform.position.x<_transform.position.x || !_right && _mainCharacterTransform.position.x>_transform.position.x)
                    {
                        SoundManager.Instance.StopSFX(_slideSoundIndex);
                        
                        _slideSoundIndex=-1;

                        // too close audio(like classic game's sound effect, "sliding brake")
                        SoundManager.Instance.PlaySFX(33,0.5f,_transform.position.x);

                        _spr.PlayAnim("brake");
                    }
                }
            }
        }
        else if(c.CompareTag(GameSceneManager.Instance.FarAreaTag))
        {
            // A dead or airborne penguin is deactivated as a whole object. A living grounded one
            // is put back into plain walking at Speed and only disabled, so a later area entry can
            // enable it again.
            if(_dead || !_onGround)
            {
                _gameObject.SetActiveRecursively(false);    
            }
            else
            {
                if(enabled)
                {
                    _isInSlideProccess=false;

                    _spr.PlayAnim("walk");

                    _speed.x=_right?Speed:-Speed;

                    setActiveAll(false);
                }

                // Stops the slide sound and particle whether or not the penguin was enabled.
                SoundManager.Instance.StopSFX(_slideSoundIndex);

                _slideSoundIndex=-1;

                if(SlideParticle && SlideParticle.isPlaying)
                {
                    SlideParticle.Stop();
                }
            }
        }
    }

    public override bool OnUpHit(Vector3 characterPos)
    {
        // Being jumped on always kills it and returns false.
        Die(true,characterPos);

        return false;
    }

    public override void Die(bool jumpDie, Vector3 otherPos)
    {
        base.Die(jumpDie,otherPos);// call base-class source code before this

        // After the base death handling, the slide sound is released and the particle stopped.
        SoundManager.Instance.StopSFX(_slideSoundIndex);

        _slideSoundIndex=-1;

        if(SlideParticle && SlideParticle.isPlaying)
        {
            SlideParticle.Stop();
        }
    }

}
