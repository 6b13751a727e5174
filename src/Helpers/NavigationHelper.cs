/*
 * Sets one explicit navigation link on a Selectable while keeping the targets already stored for
 * its other three directions.
 */
using UnityEngine.UI;

namespace Assets.Scripts.Helpers
{
    public class NavigationHelper
    {
        public void AddNavigation(Selectable selectable, NavDirection direction, Selectable target)
        {
            // The mode becomes Explicit even if it was Automatic before, so any direction that had
            // no stored target then leads nowhere.
            selectable.navigation = new Navigation
                                    {
                                        mode = Navigation.Mode.Explicit,
                                        selectOnUp = (direction == NavDirection.UP) ? target: selectable.navigation.selectOnUp,
                                        selectOnLeft = (direction == NavDirection.LEFT) ? target : selectable.navigation.selectOnLeft,
                                        selectOnDown = (direction == NavDirection.DOWN) ? target : selectable.navigation.selectOnDown,
                                        selectOnRight = (direction == NavDirection.RIGHT) ? target : selectable.navigation.selectOnRight,
                                    };
        }
    }
}
