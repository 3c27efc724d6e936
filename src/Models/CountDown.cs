namespace BJJScore.Models
{
    /// <summary>
    /// Match clock length. The two parts are stored separately and are never normalised, so seconds
    /// can be 60 or more.
    /// </summary>
    public class CountDown
    {
        public int minutes { get; set; }
        public int seconds { get; set; }   
    }
}
