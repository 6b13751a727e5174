/*
 * Filter for a tab by severity: all, info, warning or error.
 */
namespace Assets.Scripts.Components
{
	public enum TabFilterType
	{
		All,
		Info,
		Warning,
		Error
	}
}
