/*
 * A leaderboard button with no members of its own; it inherits all of SocialLeaderboard's
 * behaviour unchanged.
 */
using UnityEngine;

public class FBGameCenterLeaderboard : SocialLeaderboard
{
}
