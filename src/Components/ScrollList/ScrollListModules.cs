/*
 * Scroll list binding ModulesElement items to a ModulesComponent context.
 */
namespace Assets.Scripts.Components.ScrollList
{
    public class ScrollListModules : ScrollListComponent<ModulesElement, ModulesComponent>
    {
    }
}
