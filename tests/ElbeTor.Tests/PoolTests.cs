using System;
using Holders;
using Xunit;

namespace ElbeTor.Tests
{
    public class PoolTests
    {
        [Fact]
        public void HiddenValuesStopWithTheirIndex()
        {
            Assert.Contains("14678", Assert.Throws<NotSupportedException>(() => StringPool.ReadString(14678)).Message);
            Assert.Contains("3660", Assert.Throws<NotSupportedException>(() => ConstantPool.ReadInt32(3660)).Message);
        }
    }
}
