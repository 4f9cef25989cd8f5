using System;
using ElbeTor.DalriTor.Tools;
using Xunit;

namespace ElbeTor.Tests
{
    public class DalriTorTests
    {
        [Fact]
        public void EachWindowCallbackIsTheDelegateTheWindowCalls()
        {
            var info = DMApplicationInfo.Instance;
            // IsType needs the exact delegate type; a compatible delegate of another type fails.
            Assert.IsType<Func<string, string, string, bool?, long>>(info.GetCallback(DMCallbackType.Activate));
            Assert.IsType<Func<long, bool>>(info.GetCallback(DMCallbackType.NeedToShowTrial));
            Assert.IsType<Func<Tuple<int, int>>>(info.GetCallback(DMCallbackType.TrialStats));
            Assert.IsType<Func<string>>(info.GetCallback(DMCallbackType.ProductWebsite));
        }
    }
}
