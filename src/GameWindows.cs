public enum GameWindows
{
	Game
}
