/*
 * Plays one sound from the app's Assets at a time. PlayBackgroundMusic first stops and releases
 * any earlier MediaPlayer, then opens the named asset, prepares it synchronously and starts it.
 * StopBackgroundMusic is harmless when nothing is playing.
 */
using Android.Media;
using BJJScore.Droid;
using BJJScore.Interfaces;

[assembly: Xamarin.Forms.Dependency(typeof(AudioManager))]
namespace BJJScore.Droid
{
    /// <summary>
    /// Plays a file from the app's Assets.
    /// </summary>
    public class AudioManager : IAudioManager
    {
        MediaPlayer player;

        public void PlayBackgroundMusic(string filename)
        {
            StopBackgroundMusic();
            player = new MediaPlayer();
            player.SetDataSource(Android.App.Application.Context.Assets.OpenFd(filename));
            player.Prepare();
            player.Start();
        }

        public void StopBackgroundMusic()
        {
            player?.Stop();
            player?.Release();
            player = null;
        }
    }
}
