/*
 * Holds the music playback state and the current track in a singleton, and raises callbacks when
 * either changes. Assigning MusicPlayerState calls onStop, onPlay or onPause, and assigning
 * CurrentTrack calls onTrackChanged, so listeners subscribe by assigning those Action fields. The
 * string-based entry points TrackPlayedChangeFromUnity and MusicPlayerStateChangeFromAndroid turn
 * incoming notices into these assignments. Instance is set only in Start, so it is null until that
 * has run.
 */
using System;
using Assets.Scripts.Business;
using Assets.Scripts.Helpers;
using Assets.Scripts.Helpers.PlayerHelpers;
using UnityEngine;
using Renvetec.Api.Common;
using PlayerHelperFactory = Assets.Scripts.Helpers.PlayerHelpers.PlayerHelperFactory;

namespace Assets.Scripts.Components.MusicPlayer
{
    public class MusicPlayerHelper : MonoBehaviour
    {
        public const string PrefabName = "MusicPlayerHelper";


        public static MusicPlayerHelper Instance => _instance;
        private static MusicPlayerHelper _instance;

        /// <summary>
        /// Reads and writes the shared configuration directly, with no local copy.
        /// </summary>
        public bool RepeatMusicModeInConfig
        {
            get { return ZappitiBusiness.Instance.Configuration.RepeatMusic; }
            set { ZappitiBusiness.Instance.Configuration.RepeatMusic = value; }
        }

        private MusicPlaybackStateEnum _musicPlayerState;
        private string _currentTrack = "";
        
        public MusicPlaybackStateEnum MusicPlayerState
        {
            get { return _musicPlayerState; }
            // The callback fires on every assignment, even when the value is unchanged; a value
            // outside the three cases calls nothing.
            set
            {
                _musicPlayerState = value;
                switch (MusicPlayerState)
                {
                    case MusicPlaybackStateEnum.Stopped:
                        onStop();
                        break;
                    case MusicPlaybackStateEnum.Playing:
                        onPlay();
                        break;
                    case MusicPlaybackStateEnum.Paused:
                        onPause();
                        break;
                }
            }
        }

        public string CurrentTrack
        {
            get { return _currentTrack; }
            set { _currentTrack = value;
                onTrackChanged();
            }
        }

        /// <summary>
        /// These must stay non-null, since the setters call them without a check; they start as
        /// no-op delegates.
        /// </summary>
        public Action onTrackChanged = () => { };
        public Action onPlay = () => { };
        public Action onPause = () => { };
        public Action onStop = () => { };

        private void Start()
        {
            _instance = this;
        }

        public void LaunchMusic(string path, string displayPath)
        {
            // Uses a new helper from the factory on each call; playback state here changes only
            // when a later notice arrives.
            PlayerHelperFactory.Create().OpenMusicFile(path,displayPath,false,false);
        }

        public void PlayPause()
        {
        }


        public void Stop()
        {
        }

        public void NextTrack()
        {
        }
        
        public void PreviousTrack()
        {
        }

        public void TrackPlayedChangeFromUnity(string pathTrackPlayed)
        {
            CurrentTrack = pathTrackPlayed;
            // The track is set before the state, so onTrackChanged handlers run before onPlay and
            // onPlay handlers already see the new track.
            MusicPlayerState = MusicPlaybackStateEnum.Playing;
        }
        public void MusicPlayerStateChangeFromAndroid(string state)
        {
            // Only the exact lowercase strings change the state; "Play" or any other value leaves
            // it as it is.
            if (state == "play")
            {
                MusicPlayerState = MusicPlaybackStateEnum.Playing;

            }
            if (state == "pause")
            {
                MusicPlayerState = MusicPlaybackStateEnum.Paused;
            }
            if (state == "stop")
            {
                MusicPlayerState = MusicPlaybackStateEnum.Stopped;
            } 
        }
    }
}
