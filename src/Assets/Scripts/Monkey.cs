/*
 * Drives an enemy that keeps turning to face the player's character. While the character is inside
 * its close area, it runs a camera sequence: readyCamera, then flash, then readyIdle, then idle.
 * Update starts the sequence at the first frame of animation 0, and onAnimationEnd advances each
 * step. The screen is flashed through LevelGUI only when the character faces the monkey. A
 * counter-tagged WaitManager chain plays an occasional random sound while the monkey is active.
 * Leaving the view area disables it, or deactivates the whole object once it is dead.
 */
using UnityEngine;

public class Monkey : GroundEnemy
{
    public float FlashScreenDuration;
    public float FlashScreenFadeSpeed;

    public int ReadyCameraAnimIndex;
    public int FlashAnimIndex;
    public int ReadyIdleAnimIndex;

    public ParticleSystem FlashParticle;

    // audio
    private float _playRandomAudioDelay=1.2f;
    /// <summary>
    /// Each scheduled playRandomAudio call carries the value this counter had after incrementing.
    /// Only the call matching the current value continues, so starting a new chain silently ends
    /// any older one.
    /// </summary>
    private int _playRandomAudioCount;

    //
    private bool _isClose;
    private Transform FlashParticleTr;
    private Vector3 FlashParticleLeftPos;
    private Vector3 FlashParticleRightPos;



    protected override void Start()
    {
        base.Start();

        _spr.SetAnimCompleteDelegate(onAnimationEnd);
        
        // modify particle position
        // always on the C160 layer front
        FlashParticleTr =FlashParticle.transform;
        // Moves the particle to the front particle depth while keeping its x and y.
        FlashParticleTr.position=new Vector3(FlashParticleTr.position.x,FlashParticleTr.position.y,GameSceneManager.Instance.ParticleLayerFront);
        // The authored local position is used when facing left, and its x-mirror when facing
        // right; for example, a local x of 0.4 becomes -0.4.
        FlashParticleLeftPos=FlashParticleTr.localPosition;
        FlashParticleRightPos=FlashParticleTr.localPosition;
        FlashParticleRightPos.x=-FlashParticleRightPos.x;
    }

    protected override void ResetMe()
    {
        base.ResetMe();

        _isClose=false;
    }

    protected override void Update()
    {
        if(!_dead)
        {
            // It turns whenever the character is behind it, so its facing tracks the character;
            // onAnimationEnd relies on this.
            if(_right && _transform.position.x>_mainCharacterTransform.position.x || !_right && _transform.position.x<_mainCharacterTransform.position.x)
            {
                setDir(!_right);
            }

            // No new camera sequence starts while a screen flash is still showing.
            if(!LevelGUI.Instance.IsShowingFlash)
            {
                // The sequence waits until animation 0 comes round to position 0, and starts only
                // while the character is close.
                if(_spr.CurAnimIndex==0 && _spr.GetCurAnim().GetCurPosition()==0)
                {
                    if(_isClose)
                    {
                        _spr.PlayAnim("readyCamera");
                    }
                }
            }
        }

        base.Update();
    }

    protected override void OnTriggerEnter(Collider c)
    {   
        if(!_dead)
        {
            if(enabled)
            {
                if(c.CompareTag(GameSceneManager.Instance.ObstacleTag))
                {
                    // kill Monkey when actived and touch obstacle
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
                if(c.CompareTag(GameSceneManager.Instance.ViewAreaTag) || c.CompareTag(GameSceneManager.Instance.CloseAreaTag))
                {
                    // Entering while disabled starts a sound chain. A close-area entry also
                    // reaches the block below, which starts a second chain: counts 1 and 2 are
                    // scheduled, and the call carrying 1 finds the counter at 2 and stops.
                    WaitManager.Instance.Wait(_playRandomAudioDelay,playRandomAudio,++_playRandomAudioCount);

                    setActiveAll(true);

                    setDir(_mainCharacterTransform.position.x>_transform.position.x);
                }
            }

            // This runs whether or not the monkey was enabled, so every close-area entry restarts
            // the sound chain and marks it close.
            if(c.CompareTag(GameSceneManager.Instance.CloseAreaTag))
            {
                WaitManager.Instance.Wait(_playRandomAudioDelay,playRandomAudio,++_playRandomAudioCount);

                setActiveAll(true);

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
            }
        }
        else if(c.CompareTag(GameSceneManager.Instance.ViewAreaTag))
        {
            if(_dead)
            {
                _gameObject.SetActiveRecursively(false);    
            }
            else
            {
                // The sprite returns to animation 0 before disabling, so a sequence cut off by
                // leaving the view starts over.
                _spr.PlayAnim(0);
                setActiveAll(false);
            }
        }
    }

    // method that process the audio event in Monkey's AI
    void playRandomAudio(int count)
    {
        if(enabled && !_dead)
        {
            // Calls from superseded chains are dropped here, without rescheduling.
            if(count==_playRandomAudioCount)
            {
                // About one check in four plays the sound.
                if(Random.value>0.75f)
                {
                    SoundManager.Instance.SetSFXPitch(
                        SoundManager.Instance.PlaySFX(35,1,_transform.position.x), 
                        Random.Range(0.8f,1.2f)
                    );
                }

                WaitManager.Instance.Wait(_playRandomAudioDelay,playRandomAudio,++_playRandomAudioCount);
            }
        }
    }

// method that process the event listeners of SpriteBase derived 
    private void onAnimationEnd(SpriteBase spr)
    {
        // When readyCamera ends, the flash step fires.
        if(spr.CurAnimIndex==ReadyCameraAnimIndex)
        {
            if(!MainCharacter.Instance.IsGodMode)// when GOD mode , Monkey will can't flash the screen.
            {
                // The monkey faces the character, so opposite facings mean the character is
                // looking at it. Only then is the screen flashed and progress reported; the
                // particle, sound and flash animation play regardless.
                if(_right && !MainCharacter.Instance.IsFaceRight || !_right && MainCharacter.Instance.IsFaceRight)
                {
                    SocialManager.Instance.ReportAchievementProgress(AchievementsList.ava_monkeyshotxtimes, 10);

                    LevelGUI.Instance.Flash(FlashScreenDuration,FlashScreenFadeSpeed);
                }
            }

            FlashParticleTr.localPosition=_right?FlashParticleRightPos:FlashParticleLeftPos;

            SoundManager.Instance.SetSFXPitch(
                SoundManager.Instance.PlaySFX(2,1,_transform.position.x),
                Random.Range(0.9f,1.1f)
            );

            FlashParticle.Play();

            _spr.PlayAnim("flash");
        }
        else if(spr.CurAnimIndex==FlashAnimIndex)
        {
            _spr.PlayAnim("readyIdle");
        }
        else if(spr.CurAnimIndex==ReadyIdleAnimIndex)
        {
            // When readyIdle ends, idle starts at position 1, which ends the sequence.
            _spr.PlayAnim("idle",1);
        }
    }

    public override bool OnUpHit(Vector3 characterPos)
    {
        // Being jumped on always kills it and returns false.
        Die(true,characterPos);

        return false;
    }
}
