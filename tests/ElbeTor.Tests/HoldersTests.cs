using System;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using Holders;
using Newtonsoft.Json;
using Xunit;

namespace ElbeTor.Tests
{
    public class HoldersTests
    {
        [StructLayout(LayoutKind.Sequential)]
        struct Pair
        {
            public int A;
            public int B;
        }

        [Fact]
        public void SignalGateHoldsWaitersOnlyWhileSet()
        {
            var gate = new SignalGate();
            gate.IsSet = true;
            Assert.False(gate.Wait(50));
            var waiter = Task.Run(() => gate.WaitIfSet(5000));
            Thread.Sleep(50);
            gate.IsSet = false;
            Assert.True(waiter.Result);
            Assert.False(gate.WaitIfSet(1000));
        }

        [Fact]
        public void TaskNodeMarksItsTreeAndCompletesOnce()
        {
            var node = new TaskNode();
            var child = node.AddChild();
            var raised = 0;
            node.Completed += n => Interlocked.Increment(ref raised);
            node.WaitForChildren();
            Assert.True(child.IsCompleted);
            Assert.True(node.AddChild().IsCompleted);
            Assert.False(node.Wait(0));
            node.Complete();
            node.Complete();
            Assert.True(node.Wait(1000));
            Thread.Sleep(200);
            Assert.Equal(1, raised);
        }

        [Fact]
        public void MarshalHelperReadsAStructAtAnOffset()
        {
            var bytes = new byte[] { 9, 1, 2, 0, 0, 3, 0, 0, 0 };
            var pair = MarshalHelper.BytesToStruct<Pair>(bytes, 1);
            Assert.Equal(513, pair.A);
            Assert.Equal(3, pair.B);
            Assert.Equal(0, MarshalHelper.BytesToStruct<Pair>(bytes, 2).A);
        }

        [Fact]
        public void DsaKeyReaderCopiesAndComparesBytes()
        {
            var value = new byte[] { 5, 0, 7 };
            var copy = DsaKeyReader.StripLeadingZero(value);
            Assert.NotSame(value, copy);
            Assert.True(DsaKeyReader.BytesEqual(value, copy));
            Assert.False(DsaKeyReader.BytesEqual(value, new byte[] { 5, 0 }));
            Assert.False(DsaKeyReader.BytesEqual(value, new byte[] { 5, 0, 8 }));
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
            Assert.Equal(0UL, WindowsInfo.GetTotalPhysicalMemory());
        }

        [Fact]
        public void ReportsKeepTheirWireFormat()
        {
            var payload = JsonConvert.SerializeObject(new ReportPayload { email = "a@b.c" });
            Assert.Contains("\"email\":\"a@b.c\"", payload);
            Assert.Contains("\"log\":null", payload);
            Assert.DoesNotContain("\"user\"", payload);
            var report = JsonConvert.SerializeObject(new SystemReport());
            Assert.Contains("\"cpu\":null", report);
            Assert.Contains("\"gpu\":[]", report);
            Assert.DoesNotContain("dm_trial_info", JsonConvert.SerializeObject(new ProductActivationInfo()));
        }
    }
}
