/*
 * Scroll list binding ImagePickerElementBundle items to an ImagePickerComponent context.
 */
using Assets.Scripts.Components.Popups;

namespace Assets.Scripts.Components.ScrollList
{
	public class ScrollListImagePicker : ScrollListComponent<ImagePickerElementBundle, ImagePickerComponent>
	{
	}
}
