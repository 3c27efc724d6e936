namespace BJJScore.Interfaces
{
    /// <summary>
    /// Plays a sound file; each platform implements it.
    /// </summary>
    public interface IAudioManager
    {
        void PlayBackgroundMusic(string filename);

        void StopBackgroundMusic();
    }
}
