/*
 * Used for the opening spike: same collision rules as DeadlyObstacle, but a fatal hit in Normal or
 * Undies also unlocks an achievement, and the cause records the root and spike names as they are,
 * with the fixed cause "spike_floor".
 */
using UnityEngine;

public class FirstSpike : DeadlyObstacle
{
    public override void OnTriggerEnter2D(Collider2D other)
    {
        // Reads the kill type through ObstacleDeathType because the base field is private.
        if (ObstacleDeathType != DeathType.None)
        {
            Player player;
            if ((player = other.GetComponent<Player>()) != null)
            {
                switch (player.CurrentPlayerState)
                {
                    case PlayerState.PowerSuit:
                        player.CurrentPlayerState = PlayerState.Transition;
                        collider2D.enabled = false;
                        other.transform.SendMessage("Kill", this);
                        break;

                    case PlayerState.Normal:
                    case PlayerState.Undies:
                        DetermineCauseOfDeath(player);
                        // Unlocked before Kill is sent; the unlock arguments pass through
                        // unchanged.
                        SocialMediaManager.Instance.UnlockAchievement(Achievement.YoureGoingToGoFarKid, true, false);
                        other.transform.SendMessage("Kill", this);
                        break;

                    case PlayerState.Transition:
                        KillObstacle(player);
                        break;
                }
            }
        }
    }

    /// <summary>
    /// A separate private method, not an override; the base method is private, so only this class's
    /// OnTriggerEnter2D calls this version.
    /// </summary>
    private void DetermineCauseOfDeath(Player player)
    {
        if (!player.IsDead)
        {
            Player.DeathComponent[0] = transform.root.name;
            Player.DeathComponent[1] = name;
            Player.CauseOfDeath = "spike_floor";
        }
    }
}
