/*
 * Handles the trigger events of a plain walking enemy. Entering the view area while disabled
 * enables it and faces it toward the player's character. An obstacle kills it while it is enabled
 * and reports achievement progress by obstacle type. Leaving the far area disables it, or
 * deactivates the whole object once it is dead. Being jumped on kills it.
 */
using UnityEngine;

public class NormalEnemy : MovingGroundEnemy
{
    protected override void OnTriggerEnter(Collider c)
    {   
        if(!_dead)
        {
            if(enabled)
            {
                // Obstacles count only while it is enabled; a disabled enemy reacts to nothing but
                // the view area.
                if(c.CompareTag(GameSceneManager.Instance.ObstacleTag))
                {
                    // kill NormalEnemy when actived and touch obstacle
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
            else// activate enemy when get in view area
            {
                if(c.CompareTag(GameSceneManager.Instance.ViewAreaTag))
                {
                    setActiveAll(true);

                    setDir(_mainCharacterTransform.position.x>_transform.position.x);
                }
            }
        }
    }

    protected override void OnTriggerExit(Collider c)
    {
        if(c.CompareTag(GameSceneManager.Instance.FarAreaTag))
        {
            // A dead enemy is deactivated as a whole object. A living one is only disabled, so its
            // triggers still fire and the view area can enable it again.
            if(_dead)
                _gameObject.SetActiveRecursively(false);    
            else
                setActiveAll(false);
        }
    }

    public override bool OnUpHit(Vector3 characterPos)
    {
        Die(true,characterPos);

        return false;
    }
}
