// Plain stand-in for the notification sound player (a sound output device). StartPlaying writes
// to the console which file it plays at what volume; playback ends at once. The licensee and key
// are kept as given and checked by nothing here.
using System;

namespace CalraTra.PhatHack_Media_Player
{
    public class MediaPlayer
    {
        private readonly string _licensee;
        private readonly string _key;
        private readonly string[] _files;
        private Repeat_Mode _repeatMode = Repeat_Mode.NO_REPEAT;

        public MediaPlayer(string licensee, string key, string[] files)
        {
            _licensee = licensee;
            _key = key;
            _files = files;
        }

        public enum Repeat_Mode
        {
            NO_REPEAT,
            REPEAT_ONE,
            REPEAT_ALL
        }

        public enum PlayerPlayState
        {
            PLAYER_STATE_STOPPED,
            PLAYER_STATE_PLAYING
        }

        public PlayerPlayState CurrentPlayerState { get; private set; }

        public void Initialise()
        {
            CurrentPlayerState = PlayerPlayState.PLAYER_STATE_STOPPED;
        }

        public void RepeatMode(Repeat_Mode mode)
        {
            _repeatMode = mode;
        }

        public void StartPlaying(float volume)
        {
            CurrentPlayerState = PlayerPlayState.PLAYER_STATE_PLAYING;

            foreach (var file in _files)
            {
                Console.WriteLine("Sound player stand-in: playing {0} at volume {1}", file, volume);
            }

            CurrentPlayerState = PlayerPlayState.PLAYER_STATE_STOPPED;
        }

        public void StopPlaying(bool immediately)
        {
            CurrentPlayerState = PlayerPlayState.PLAYER_STATE_STOPPED;
        }

        public void ShutDown()
        {
            CurrentPlayerState = PlayerPlayState.PLAYER_STATE_STOPPED;
        }
    }
}
