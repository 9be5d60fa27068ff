public enum DeathType
{
	None,
	KillFloor,
	KillCeiling,
	KillLeft,
	KillZombieArm,
	KillZombieArmCeiling,
	KillZombieTorso,
	KillZombieInvisible,
	KillStop,
	KillSmackWall,
	KillJumpSmackWall,
	KillFall,
	KillSmackSpike,
	KillSpikeInBack
}
