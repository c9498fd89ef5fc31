/*
 * Lets an AI character chase and shoot at the player once its held ball is big enough, and
 * otherwise wander using the random walk it extends. Each method draws its own random size
 * threshold, so for the same ball the chase decision and the shooting decision can disagree.
 */
using HyperCasual;
using UnityEngine;

public class AIControllerAttackPlayer : AIControllerRandomWalk
{
    protected override void UpdateAiStatus()
    {
        if (character.heldBall == null)
        {
            base.UpdateAiStatus();
            return;
        }

        // The threshold is drawn from 1.5 to 2.5, so a ball under 1.5 always counts as small and
        // one over 2.5 always counts as big.
        if (character.heldBall.Size < Random.Range(1.5f, 2.5f))
        {
            UpdateIntervalTime = Random.Range(1, 2.5f);
            var vector = input.transform.position -
                         SingletonMonoBehaviour<GameRuleController>.Instance.Player.transform.position;
            if (vector.magnitude < 3)
            {
                // Steers away from the player. The vector is not normalized, so its length is the
                // distance (under 3) plus up to 0.3 of jitter per axis.
                input.Direction = vector + new Vector3(Random.Range(-0.3f, 0.3f), 0, Random.Range(-0.3f, 0.3f));
            }
            else
            {
                // The base call also replaces the 1 to 2.5 second interval just set with its own
                // 0.7 to 2.5 second one.
                base.UpdateAiStatus();
            }
        }
        else
        {
            UpdateIntervalTime = Random.Range(0.1f, 0.7f);
            var dir = SingletonMonoBehaviour<GameRuleController>.Instance.Player.transform.position -
                      input.transform.position;
            // Flattened to the ground plane before normalizing, so the chase direction has unit
            // length and no vertical part.
            dir.y = 0;
            dir = dir.normalized;
            input.Direction = (dir);
        }
    }

    protected override void ThoughtShooting()
    {
        if ((character != null ? character.heldBall : null) == null)
        {
            return;
        }

        if (character.heldBall.Size < Random.Range(1.5f, 2.5f))
        {
            return;
        }

        float minAttackAngle = 0.95f;
        
        if (ConfigManager.Instance.GetConfig() != null)
        {
            minAttackAngle = ConfigManager.Instance.GetConfig().minAttackAngle;
        }
        
        
        // The dot product of two unit vectors is the cosine of the angle between them, so the
        // default 0.95 fires only within about 18 degrees. Here the height difference is kept.
        if (Vector3.Dot(
                (SingletonMonoBehaviour<GameRuleController>.Instance.Player.transform.position -
                 input.transform.position).normalized,
                input.transform.forward) > minAttackAngle)
        {
            character.Shoot();
        }

        // Reached only with a big ball, whether or not a shot was fired. Under rule type 1 this
        // replaces the short chase interval that UpdateAiStatus has just set.
        UpdateIntervalTime = Random.Range(1, 2.5f);
    }
}
