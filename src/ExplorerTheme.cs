/*
 * Defines a ScriptableObject asset, created from the editor's Create menu, that groups one
 * background sprite with two sets of sprites, one named as icons and one as thumbnails, for item
 * kinds such as folders, files, media types, devices and network locations.
 */
using System;
using UnityEngine;

namespace Assets.Scripts
{
    [Serializable]
    [CreateAssetMenu(fileName = "ExplorerTheme", menuName = "ExplorerTheme", order = 1)]
    public class ExplorerTheme : ScriptableObject
    {
        public Sprite Background;

        /// <summary>
        /// These are plain public fields filled in the Inspector on each theme asset; any sprite
        /// left unassigned stays null.
        /// </summary>
        public Sprite IconApk;
        public Sprite IconAudio;
        public Sprite IconBack;
        public Sprite IconCalendar;
        public Sprite IconChrono;
        public Sprite IconFolder;
        public Sprite IconNetwork;
        public Sprite IconNetworkAdd;
        public Sprite IconFile;
        public Sprite IconArrow;
        public Sprite IconHome;
        public Sprite IconInfo;
        public Sprite IconIso;
        public Sprite IconOptions;
        public Sprite IconPhoto;
        public Sprite IconNetworkFolder;
        public Sprite IconFavorite;
        public Sprite IconStructure;
        public Sprite IconUsb;
        public Sprite IconVideo;
        public Sprite IconZappitiPlayer;

        public Sprite ThumbnailApk;
        public Sprite ThumbnailAudio;
        public Sprite ThumbnailFolder;
        public Sprite ThumbnailNetwork;
        /// <summary>
        /// Unity serializes these fields by name, so renaming any of them, ThumbnailNetwokAdd
        /// included, loses the sprite already assigned in existing theme assets.
        /// </summary>
        public Sprite ThumbnailNetwokAdd;
        public Sprite ThumbnailFile;
        public Sprite ThumbnailIso;
        public Sprite ThumbnailPhoto;
        public Sprite ThumbnailNetworkFolder;
        public Sprite ThumbnailStructure;
        public Sprite ThumbnailUsb;
        public Sprite ThumbnailVideo;
        public Sprite ThumbnailZappitiPlayer;
    }
}
