using Xunit;

namespace GarneLix.Tests
{
    public class SmokeTests
    {
        [Fact]
        public void Placeholder() { Assert.True(true); }
    }
}
