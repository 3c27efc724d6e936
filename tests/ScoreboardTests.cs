using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;
using static BJJScore.Tests.Phone;

namespace BJJScore.Tests
{
    /// <summary>
    /// One class, so xunit runs the tests one at a time: App's shared objects and Device are static.
    /// </summary>
    public class ScoreboardTests
    {
        [Fact]
        public void StartShowsTheScoreboard()
        {
            Start();
            Assert.Equal("MainPage", Read(() => Platform.CurrentPage.GetType().Name));
            Assert.Equal("Competitor Blue", Text("BlueName"));
            Assert.Equal("Competitor Red", Text("RedName"));
            foreach (var name in new[] { "BlueScore", "RedScore", "BlueAdvantage", "RedAdvantage", "BluePenalty", "RedPenalty" })
                Assert.Equal("0", Text(name));
            Assert.Equal("5:00", Text("lblTimer"));
            Assert.Equal("Start", Read(() => View<Button>("MainButton").Text));
            Assert.True(Read(() => View<Image>("btnSetup").IsVisible));
            Assert.False(Read(() => View<Image>("btnPause").IsVisible));
            Assert.Equal(1080 / 2.625 / 7, Read(() => View<Button>("MainButton").FontSize), 0);
        }
    }
}
