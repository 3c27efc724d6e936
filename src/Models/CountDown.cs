namespace BJJScore.Models
{
    /// <summary>
    /// Match clock length. The two parts are stored separately; MainPage's ValideTime turns seconds
    /// of 60 or more into a minute.
    /// </summary>
    public class CountDown
    {
        public int minutes { get; set; }
        public int seconds { get; set; }   
    }
}
