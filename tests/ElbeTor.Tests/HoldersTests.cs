using System;
using System.Threading;
using System.Threading.Tasks;
using Holders;
using Xunit;

namespace ElbeTor.Tests
{
    public class HoldersTests
    {
        [Fact]
        public void SignalGateHoldsWaitersOnlyWhileSet()
        {
            var gate = new SignalGate();
            Assert.True(gate.Wait(50));
            gate.IsSet = true;
            Assert.False(gate.Wait(50));
            var waiter = Task.Run(() => gate.WaitIfSet(5000));
            // Without the pause, the gate could be cleared before the waiter blocks, and WaitIfSet
            // would return false.
            Thread.Sleep(50);
            gate.IsSet = false;
            Assert.True(waiter.Result);
            // On a gate that is not set, WaitIfSet returns false at once.
            Assert.False(gate.WaitIfSet(1000));
        }

        [Fact]
        public void WindowsReadersFallBackOffWindows()
        {
            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
                return;
            Assert.Equal(StatusCode2.Unknown, WindowsInfo.CurrentVersion);
            Assert.Equal(TargetArchitecture.Unknown, WindowsInfo.Edition);
            Assert.Equal(VirtualMachineKind.Unknown, WindowsInfo.Product);
            Assert.False(WindowsInfo.IsWindowsNt);
            // With no memory modules found, the total falls back to the OS-reported one, a Windows call.
            Assert.ThrowsAny<TypeLoadException>(() => WindowsInfo.GetTotalPhysicalMemory());
        }
    }
}
