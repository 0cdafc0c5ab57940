using Xunit;

namespace RoundyPop.Tests
{
    public class BuildTests
    {
        [Fact]
        public void TheGameAssemblyLoads()
        {
            Assert.NotNull(typeof(Android.Host.Program).Assembly);
        }
    }
}
