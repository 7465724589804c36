public enum MenuWindows
{
	MainMenu,
	Levels,
	FreeCash,
	Shop
}
