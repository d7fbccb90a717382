using Xunit;

namespace CALVOVIK.Tests.App
{
    public class StartTests
    {
        [Fact]
        public void WithoutASavedUserTheAppOpensOnTheLoginPage()
        {
            using var app = new AppProcess();

            var (output, exitCode) = app.Run("quit\n");

            Assert.Equal(0, exitCode);
            Assert.Contains("MainNavigationPage", output);
            Assert.Contains("LoginPage", output);
            Assert.Contains("#MobilePhone", output);
            Assert.Contains("#VCodeEntry", output);
            Assert.Contains("#btnLogin", output);
        }
    }
}
