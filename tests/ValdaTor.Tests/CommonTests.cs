using Xunit;

namespace ValdaTor.Tests
{
    public class CommonTests
    {
        [Fact]
        public void Placeholder() => Assert.True(true);
    }
}
