using BJJScore.Interfaces;
using Xamarin.Forms;

namespace BJJScore
{
    /// <summary>
    /// Audio manager.
    /// </summary>
    public static class Audio
    {
        /// Instance of the IAudioManager implementation for each platform.
        public static IAudioManager Manager { get; } = DependencyService.Get<IAudioManager>();
    }
}
