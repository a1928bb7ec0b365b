/*
 * Controls a walking enemy that, when BladeSpeed is positive, speeds up to BladeSpeed with a blade
 * animation while the player's character is inside its close area, then calms back to Speed when
 * the character leaves. Entering the view or close area enables it and faces it toward the
 * character. Obstacles kill it only while it is enabled. Leaving the far area disables it, or
 * deactivates the whole object once it is dead.
 */
using UnityEngine;

public class Hedgehog : MovingGroundEnemy
{
    public float BladeSpeed;

    private bool _isAttackType;

    // audio
    private int _crawlingAudioIndex=-1;

    protected override void Start()
    {
        base.Start();

        // A BladeSpeed of zero or less makes a plain hedgehog: it never charges, and a jump on it
        // kills it.
        _isAttackType=BladeSpeed>0;
    }

    protected override void OnTriggerEnter(Collider c)
    {   
        if(!_dead)
        {
            // The close area also enables a disabled hedgehog and faces it toward the character
            // before any charge.
            if(c.CompareTag(GameSceneManager.Instance.CloseAreaTag))
            {
                if(!enabled)
                {
                    setActiveAll(true);

                    setDir(_mainCharacterTransform.position.x>_transform.position.x);
                }

                if(_isAttackType)
                {
                    SoundManager.Instance.SetSFXPitch(
                        SoundManager.Instance.PlaySFX(34,1,_transform.position.x),
                        Random.Range(0.8f,1.2f)
                    );

                    // It charges in its current facing, and the blade animation is given the
                    // current animation's position plus one.
                    _speed.x=_right?BladeSpeed:-BladeSpeed;
    
                    _spr.PlayAnim("blade",_spr.GetCurAnim().GetCurPosition()+1);
                }
            }
            else if(c.CompareTag(GameSceneManager.Instance.ViewAreaTag))
            {
                if(!enabled)
                {
                    setActiveAll(true);

                    setDir(_mainCharacterTransform.position.x>_transform.position.x);
                }
            }
            else if(c.CompareTag(GameSceneManager.Instance.ObstacleTag) && enabled)
            {
                // kill Hedgehog when actived and touch obstacle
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
    }

    protected override void OnTriggerExit(Collider c)
    {
        if(c.CompareTag(GameSceneManager.Instance.CloseAreaTag))
        {
            if(!_dead && _isAttackType)
            {
                // Only the attack type changes speed on leaving, back to Speed in its current
                // facing.
                _speed.x=_right?Speed:-Speed;

                _spr.PlayAnim("calm",_spr.GetCurAnim().GetCurPosition()+1);
            }
        }
        else if(c.CompareTag(GameSceneManager.Instance.FarAreaTag))
        {
            if(_dead)
                _gameObject.SetActiveRecursively(false);    
            else
                setActiveAll(false);
        }
        else if(c.CompareTag(GameSceneManager.Instance.ViewAreaTag) && _crawlingAudioIndex>=0)
        {
            SoundManager.Instance.StopSFX(_crawlingAudioIndex);

            _crawlingAudioIndex=-1;
        }
    }

    public override bool OnUpHit(Vector3 characterPos)
    {
        SocialManager.Instance.ReportAchievementProgress(AchievementsList.ava_jumponhedgehog, 100);
        
        // An attack-type hedgehog survives the jump and returns true; the achievement progress
        // above is reported in either case.
        if(_isAttackType)
        {
            return true;
        }

        Die(true,characterPos);

        return false;
    }

    public override void Die(bool jumpDie,Vector3 otherPos)
    {
        base.Die(jumpDie,otherPos);

        // After the base death handling, any held crawling sound is released and the index is
        // reset to -1.
        SoundManager.Instance.StopSFX(_crawlingAudioIndex);

        _crawlingAudioIndex=-1;
    }
}
