/*
 * Extends the two-slot image crossfader so a background can also be a video. SetAnimatedBackground
 * prepares the VideoPlayer for a new path, or reuses the one already loaded. ShowAndStartVideo
 * then shows the video in the inactive slot with a video material, fades the slots and switches
 * them. SetImage clears CurrentPlayingVideoPath, so the next call with the same video path
 * prepares the clip again.
 */
using Assets.Scripts.Business;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

namespace Assets.Scripts.Components.Background
{
    [RequireComponent(typeof(VideoPlayer))]
    public class BackgroundsSwapperComponent : ImagesSwapperComponent
    {
        [SerializeField]
        private bool _respectAspectRatio = true;
 
        private GraphicSwapperElement active;
        private GraphicSwapperElement inactive;
        public string CurrentPlayingVideoPath { get; private set; }

        public override void SetImage(string name, Sprite source)
        {
            var target = GetInactiveGraphicElement;

            // The ratio is updated only when the inactive slot already holds a sprite; for
            // example, a 1920 by 1080 texture gives 1.777...
            if (target.Picture.sprite != null && _respectAspectRatio)
            {
                target.Picture.GetComponent<AspectRatioFitter>().aspectRatio = (float)source.texture.width / source.texture.height;
            }

            CurrentPlayingVideoPath = string.Empty;
            base.SetImage(name, source);
        }

        public override void FadeIn(Image target)
        {
            if (GetComponent<VideoPlayer>().url == null)
            {
                return;
            }
            base.FadeIn(target);
        }

        public override void FadeOut(Image target)
        {
            base.FadeOut(target);
        }


        public void SetAnimatedBackground(string name, string animatedBackgroundPath)
        {
            var player = GetComponent<VideoPlayer>();
            string url = animatedBackgroundPath;

            if (player != null)
            {
                // Same path as the video already loaded: skip re-preparing and go straight to
                // showing and playing.
                if (CurrentPlayingVideoPath == animatedBackgroundPath)
                {
                    ShowAndStartVideo(player);
                }
                else
                {
                    // Releases the render texture's GPU resources before the new clip is loaded.
                    player.targetTexture.Release();
                    player.url = url;
                    // ShowAndStartVideo runs when preparation finishes, not here.
                    player.prepareCompleted += new VideoPlayer.EventHandler(ShowAndStartVideo);
                    player.Prepare();
                }
    
            }
        }

        private void ShowAndStartVideo(VideoPlayer player)
        {
            var active = GetActiveGraphicElement;
            var target = GetInactiveGraphicElement;

            // Slots are tagged with this object's name, not the name argument. While the active
            // slot holds it, the video plays there without switching slots.
            if (this.name == active.Name)
            {
                player.Play();
                this.CurrentPlayingVideoPath = player.url;
                return;
            }

            target.Name = this.name;
            // With the sprite null, the base fades skip this slot unless _ignoreSpriteNull is set.
            target.Picture.sprite = null;
            target.Picture.material = Resources.Load("Materials/VideoBackground") as Material;

            this.FadeIn(target.Picture);
            this.FadeOut(active.Picture);
            player.Play();
            this.CurrentPlayingVideoPath = player.url;
            // Unlike SetImage, the slot switch happens after playback starts; the fades above
            // already hold the slots by reference.
            this.SwitchSlot();
        }
      
        void Update()
        {
	        if (Input.GetKeyDown(KeyCode.F6))
		    {
                if (active!=null && active.Picture != null)
                {
                    Debug.LogError(active.Name + " is active and has "+this.active.Picture?.color.a+" alpha value");
                }
                if (inactive!=null && inactive.Picture != null)
                {
                    Debug.LogError(inactive.Name + " is inactive and has " + this.inactive.Picture?.color.a + " alpha value");
                }
            }
        }
    }
}
