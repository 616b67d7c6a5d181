using Xunit;

namespace aldeVio.Tests
{
    public class BuildSmokeTests
    {
        [Fact]
        public void Solution_builds_and_tests_run()
        {
            Assert.True(true);
        }
    }
}
