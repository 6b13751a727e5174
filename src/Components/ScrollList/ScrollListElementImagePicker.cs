using Assets.Scripts.Components.Popups;
using Assets.Scripts.Helpers;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Components.ScrollList
{
    /// <summary>
    /// Image picker row: one tile, made from SubElementPrefab, per element of its bundle. The
    /// tiles move left and right among themselves, up to the row above, and down to the row below
    /// or, from the last row, to the picker's validate button.
    /// </summary>
    public class ScrollListElementImagePicker : AbstractScrollListElementComponent<ImagePickerElementBundle, ImagePickerComponent>
    {
        public GameObject SubElementPrefab;

        public override void Set(ImagePickerElementBundle model, int index, ScrollListComponent<ImagePickerElementBundle, ImagePickerComponent> parent)
        {
            Model = model;
            Index = index;
            ScrollListParent = parent;
            SetPosition(index);

            // A recycled row drops the tiles of its former bundle.
            foreach (ImagePickerSubElementComponent old in GetComponentsInChildren<ImagePickerSubElementComponent>())
            {
                Destroy(old.gameObject);
            }

            Selectable down = index == parent.GetTotalSize() - 1 ? parent.DataContext.ValidateButton : parent.OnDown.Selectable;
            Selectable previous = null;
            foreach (ImagePickerElementButton element in model.List)
            {
                GameObject go = GUIHelper.Instanciate(SubElementPrefab, gameObject);
                go.SetActive(true);
                var tile = go.GetComponent<ImagePickerSubElementComponent>();
                tile.IconName = element.IconName;
                tile.Name = element.Name;
                tile.Id = element.Id;
                // An icon has no name: its tile is titled with the icon's.
                tile.NameTarget.text = element.Name ?? element.IconName;
                if (element.Texture != null)
                {
                    tile.SetImage(Sprite.Create(element.Texture, new Rect(0, 0, element.Texture.width, element.Texture.height), new Vector2(0.5f, 0.5f)));
                }
                // The picker keeps the selection, so a recycled tile shows its element's state.
                tile.Refresh();

                var selectable = go.GetComponent<Selectable>();
                selectable.navigation = new Navigation { mode = Navigation.Mode.Explicit, selectOnLeft = previous, selectOnUp = parent.OnUp.Selectable, selectOnDown = down };
                if (previous != null)
                {
                    Navigation navigation = previous.navigation;
                    navigation.selectOnRight = selectable;
                    previous.navigation = navigation;
                }
                previous = selectable;
            }
        }

        public override void Unfocused()
        {
        }

        public override void Focused()
        {
        }
    }
}
