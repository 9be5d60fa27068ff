public enum GameState
{
	New,
	InSession,
	Dead,
	Hidden
}
