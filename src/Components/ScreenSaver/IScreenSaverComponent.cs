/*
 * A screen saver piece that exposes its state and can be killed.
 */
using UnityEngine;

namespace Assets.Scripts.Components.ScreenSaver
{
    public interface IScreenSaverComponent
    {
        void Kill();

        ScreenSaverState State { get; }
    }
}
