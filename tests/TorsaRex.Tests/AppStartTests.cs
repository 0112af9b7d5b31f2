using Xunit;

namespace TorsaRex.Tests
{
    public class AppStartTests
    {
        [Fact]
        public void SignInLeadsToTheDashboard()
        {
            using (var app = new AppHarness())
            {
                var screen = app.SignIn();

                Assert.Contains("activity DashboardActivity", screen);
            }
        }
    }
}
