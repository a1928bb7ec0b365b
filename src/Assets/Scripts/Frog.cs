/*
 * Drives an enemy that hops between platforms toward the player's character and plays an inflate
 * animation at regular intervals. Entering the view area enables it, faces it toward the character
 * and starts two timed chains through WaitManager: jump, which launches it, and inflate, which
 * reschedules itself every InflateDelay. While airborne, Update applies gravity and raycasts down
 * from the predicted position. Landing calls finishJump, which snaps the frog onto the platform
 * and schedules the next jump, closing the loop. _onGround, _right and _speed are shared by all of
 * these steps.
 */
using UnityEngine;

public class Frog : GroundEnemy
{
    public float JumpSpeed;
    public float MinWaitDuration;
    public float MaxWaitDuration;
    public float InflateDelay;

    public float MaxFallSpeed;

    //
    private Vector3 _dirVector;
    //
    private bool _fixed;

    protected override void Start()
    {
        base.Start();

        _dirVector=CoreManager.Vector3Left;

        _speed.x=0;

        // A frog with zero Speed only jumps straight up. Such a frog never turns at walls, and
        // while alive it is only disabled through setActiveAll when it leaves the far area.
        _fixed=Speed==0;

        // MaxFallSpeed acts as a negative floor on _speed.y, so this is the time needed to fall
        // the center-to-feet distance at full speed. For example, _offset.y 0.5 and MaxFallSpeed
        // -20 gives 0.025 s; below the longest allowed frame, one frame's fall could carry it past
        // the landing ray.
        if(-_offset.y/MaxFallSpeed<Time.maximumDeltaTime)
        {
            Debug.LogWarning("small collider/high speed ... !");
        }
    }

    protected override void ResetMe()
    {
        base.ResetMe();

        // A reset frog stands still and grounded, so its next jump comes only from a newly
        // scheduled wait.
        _speed.x=_speed.y=0;

        _onGround=true;
    }

    protected override void Update()
    {
        if(!_dead)
        {
            if(!_onGround)
            {
                _speed.y-=_g*Time.deltaTime;
                // MaxFallSpeed is negative, so Max limits how fast it falls: with -20, a value of
                // -23 becomes -20.
                _speed.y=Mathf.Max(_speed.y,MaxFallSpeed);

                // Casting from where this frame's speed will carry it finds a platform it would
                // sink into before that happens.
                RaycastHit[] hits = Physics.RaycastAll(_transform.position+_speed*Time.deltaTime,CoreManager.Vector3Down,_offset.y,GameSceneManager.Instance.PlatformLayer);
                
                for(int i=0;i<hits.Length;i++)
                {
                    Collider c = hits[i].collider;

                    if(c.CompareTag(GameSceneManager.Instance.PlatformTag))
                    {
                        // It lands only if its feet are still above the platform top, so a
                        // platform it rises through from below is ignored. Snap example: y 2.3,
                        // _offset.y 0.5 and top 1.5 give a move of -0.3, which puts the feet
                        // exactly on 1.5.
                        if(_transform.position.y-_offset.y>c.bounds.max.y)
                        {
                            // touch ground !
                            finishJump(c.bounds.max.y+_offset.y-_transform.position.y);
                            setDir(_mainCharacterTransform.position.x>_transform.position.x);

                            i=hits.Length;// exit loop
                        }
                    }
                }

                // Only a moving frog in the air turns at a block-layer collider within _offset.x
                // ahead.
                if(!_fixed && Physics.Raycast(_transform.position,_dirVector,_offset.x,GameSceneManager.Instance.BlockLayer))
                {
                    setDir(!_right);
                }
            }
        }

        base.Update();
    }

    protected override void setDir(bool right)
    {
        // Acts only on a real change, keeping the speed's size and flipping its sign. For example,
        // 3 becomes -3 when turning left, and a grounded frog's 0 stays 0.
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

// method that process every jump-frog's jump
    void jump(int count)
    {
        // The scheduled call may arrive after the frog has died, been disabled or taken off, so
        // each of these is checked first; the count argument is ignored.
        if(!_dead && enabled && _onGround)
        {
            SoundManager.Instance.SetSFXPitch(
                SoundManager.Instance.PlaySFX(50,1,_transform.position.x),
                Random.Range(0.8f,1.2f)
            );
            
            setDir(_mainCharacterTransform.position.x>_transform.position.x);

            _onGround=false;

            // The sign follows the facing set just above; with Speed 0 the jump is purely
            // vertical.
            _speed.x=_right?Speed:-Speed;
            _speed.y=JumpSpeed;

            _spr.PlayAnim("jump");
        }
    }

// animation for frog's landing
    void finishJump(float yTranslateValue)
    {
        SoundManager.Instance.SetSFXPitch(
            SoundManager.Instance.PlaySFX(51,1,_transform.position.x),
            Random.Range(0.8f,1.2f)
        );
        
        _transform.Translate(0,yTranslateValue,0);

        _speed.x=0;
        _speed.y=0;

        _onGround=true;

        _spr.PlayAnim("idle");

        // The random wait between MinWaitDuration and MaxWaitDuration keeps the hop cycle running
        // for as long as jump finds the frog alive, enabled and grounded.
        WaitManager.Instance.Wait(Random.Range(MinWaitDuration,MaxWaitDuration),jump);
    }

// process the inflate of the frog
    void inflate(int count)
    {
        // The chain ends once the frog is disabled, because no new wait is scheduled. While
        // enabled, it reschedules even when the frog is airborne or dead, skipping only the sound
        // and animation.
        if(enabled)
        {
            if(_onGround && !_dead)
            {
                SoundManager.Instance.SetSFXPitch(
                    SoundManager.Instance.PlaySFX(27,1,_transform.position.x),
                    Random.Range(0.8f,1.2f)
                );

                _spr.PlayAnim("inflate");
            }

            WaitManager.Instance.Wait(InflateDelay,inflate);
        }
    }

// ----

    protected override void OnTriggerEnter(Collider c)
    {   
        if(!_dead)
        {
            if(enabled)
            {
                if(c.CompareTag(GameSceneManager.Instance.ObstacleTag))
                {
                    // kill Frog when actived and touch obstacle
                    SocialManager.Instance.ReportAchievementProgress(AchievementsList.ava_xobstaclekill,1);
                    
                    ObstacleHitObject hitObj=c.GetComponent<ObstacleHitObject>();

                    Die(false,hitObj.PublicTransform.position);

                    // Besides the shared obstacle-kill progress, cannon balls and fire wood each
                    // report their own achievement.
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
                if(c.CompareTag(GameSceneManager.Instance.ViewAreaTag))
                {
                    // A frog is enabled only here, by the view area, and obstacles are ignored
                    // until then.
                    setActiveAll(true);
                    setDir(_mainCharacterTransform.position.x>_transform.position.x);

                    // A frog that is in mid-air needs no wait here, because its landing schedules
                    // the next jump.
                    if(_onGround)
                        WaitManager.Instance.Wait(Random.Range(MinWaitDuration,MaxWaitDuration),jump);

                    inflate(0);// invoke inflate process
                }
            }
        }
    }

    protected override void OnTriggerExit(Collider c)
    {
        if(c.CompareTag(GameSceneManager.Instance.FarAreaTag))
        {
            // Dead frogs and enabled moving frogs are deactivated as a whole object. A living
            // fixed frog is only disabled, so its triggers still fire and the view area can enable
            // it again. A disabled moving frog is left as it is.
            if(_dead || (!_fixed && enabled))
            {
                _gameObject.SetActiveRecursively(false);    
            }
            else if(_fixed)
            {
                setActiveAll(false);
            }
        }
    }

    public override bool OnUpHit(Vector3 characterPos)
    {
        // Being jumped on always kills it and returns false.
        Die(true,characterPos);

        return false;
    }
}
