using System.Linq;
using Chinese.Host;
using Xunit;

namespace Chinese.Tests
{
    [Collection("App")]
    public class StartTests
    {
        private readonly AppFixture app;

        public StartTests(AppFixture app)
        {
            this.app = app;
        }

        [Fact]
        public void StartShowsTheFourTabs()
        {
            var tabs = app.Host.MainThread.Invoke(() => HomePage.Instance.Children.Select(page => AppHost.ViewOf(page)?.GetType().Name).ToList());
            Assert.Equal(new[] { "DrawView", "DictionaryView", "ReferenceView", "ParametersView" }, tabs);
        }
    }
}
