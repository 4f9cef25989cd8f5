using ElbeTor.DalriTor.Tools;
using Xunit;

namespace ElbeTor.Tests
{
    public class DalriTorTests
    {
        [Fact]
        public void TheWindowChecksTheCodeItIsGivenOnceNormalized()
        {
            var info = DMApplicationInfo.Instance;
            Assert.True(info.IsActivationCodeValid(info.NormalizeActivationCode(" abcdh-1234 56789 ")));
            Assert.False(info.IsUserInfoRequired(info.NormalizeActivationCode(" abcdh-1234 56789 ")));
            Assert.True(info.IsUserInfoRequired(info.NormalizeActivationCode("abcdeg-12345678")));
            Assert.False(info.IsActivationCodeValid(info.NormalizeActivationCode(string.Empty)));
        }
    }
}
