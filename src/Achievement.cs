/// <summary>
/// The game's achievements, each with the id the achievement service knows it by.
/// </summary>
public class Achievement
{
	public static readonly Achievement MilkingYourself = new Achievement("achievement_milking_yourself");
	public static readonly Achievement LocalGoatHero = new Achievement("achievement_local_goat_hero");
	public static readonly Achievement YoureGoingToGoFarKid = new Achievement("achievement_youre_going_to_go_far_kid");
	public static readonly Achievement GoatsGoneWild = new Achievement("achievement_goats_gone_wild");
	public static readonly Achievement AintNobodyGoatTimeForDat = new Achievement("achievement_aint_nobody_goat_time_for_dat");
	public static readonly Achievement GoaterDone = new Achievement("achievement_goater_done");
	public static readonly Achievement SocialGoat = new Achievement("achievement_social_goat");
	public static readonly Achievement Motorgoated = new Achievement("achievement_motorgoated");
	public static readonly Achievement LosingYourWool = new Achievement("achievement_losing_your_wool");
	public static readonly Achievement WhateverFloatsYourGoat = new Achievement("achievement_whatever_floats_your_goat");
	public static readonly Achievement BrokebackMountainGoat = new Achievement("achievement_brokeback_mountain_goat");
	public static readonly Achievement TheyAlmostGoatMe = new Achievement("achievement_they_almost_goat_me");

	// Gem totals (SocialMediaManager.CheckForGemCollectAchievement).
	public static readonly Achievement HundredGems = new Achievement("achievement_100_gems");
	public static readonly Achievement FiveHundredGems = new Achievement("achievement_500_gems");
	public static readonly Achievement ThousandGems = new Achievement("achievement_1000_gems");

	// Ways to die (SocialMediaManager.CheckForDeathTypeAchievement).
	public static readonly Achievement DeathBySpikes = new Achievement("achievement_death_by_spikes");
	public static readonly Achievement DeathByFall = new Achievement("achievement_death_by_fall");
	public static readonly Achievement DeathByWall = new Achievement("achievement_death_by_wall");
	public static readonly Achievement DeathByZombie = new Achievement("achievement_death_by_zombie");

	public string Id { get; private set; }

	private Achievement(string id)
	{
		Id = id;
	}
}
