/*
 * Game modes available: classic, survival, marathon and zen.
 */
namespace Assets.Scripts.Business.Game
{
	public enum GameModeEnum
	{
		Classic,
		Survival,
		Marathon,
		Zen
	}
}
