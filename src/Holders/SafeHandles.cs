/*
 * Wraps native handles of several kinds in SafeHandle subclasses, so the runtime decides when each
 * handle is closed rather than each caller. Every class derives from
 * SafeHandleZeroOrMinusOneIsInvalid, which treats zero and minus one as invalid. The runtime calls
 * the overridden ReleaseHandle at most once, and only for a handle that is valid and owned. The
 * classes differ mainly in which native release routine ReleaseHandle calls and how its result
 * becomes the bool that reports success. Constructors that take an existing pointer pass it,
 * together with the new object, to SingletonHolder012.
 */
using System;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Permissions;
using Microsoft.Win32.SafeHandles;

namespace Holders
{
    internal class KernelHandle : SafeHandleZeroOrMinusOneIsInvalid
    {
        /// <summary>
        /// The LinkDemand requires the immediate caller to hold unmanaged-code permission. The
        /// ownership flag given to the base is true when the pooled value read here is nonzero.
        /// </summary>
        [SecurityPermission(SecurityAction.LinkDemand, UnmanagedCode = true)]
        public KernelHandle() : base(ConstantPool.ReadInt32(5992) != 0)
        {
        }

        /// <summary>
        /// Ownership comes from the caller here. With ownsHandle false the runtime never calls
        /// ReleaseHandle, so the native handle stays open after this object is disposed.
        /// </summary>
        [SecurityPermission(SecurityAction.LinkDemand, UnmanagedCode = true)]
        public KernelHandle(IntPtr preexistingHandle, bool ownsHandle) : base(ownsHandle)
        {
            SingletonHolder012.Invoke(this, preexistingHandle);
        }

        protected override bool ReleaseHandle()
        {
            // Returns what NativeMethods.CloseHandle reports, and a false result tells the runtime
            // that the release failed.
            return NativeMethods.CloseHandle(handle);
        }
    }

    /// <summary>
    /// Unlike most classes in this file, it has no constructor that takes an existing pointer, only
    /// the parameterless one.
    /// </summary>
    internal class PipeHandle : SafeHandleZeroOrMinusOneIsInvalid
    {
        [SecurityPermission(SecurityAction.LinkDemand, UnmanagedCode = true)]
        public PipeHandle() : base(ConstantPool.ReadInt32(5996) != 0)
        {
        }

        protected override bool ReleaseHandle()
        {
            return NativeMethods.ReleasePipe(handle);
        }
    }

    internal class ProcessHandle : SafeHandleZeroOrMinusOneIsInvalid
    {
        /// <summary>
        /// A private parameterless constructor lets the interop marshaller create the object when a
        /// native call returns this handle type.
        /// </summary>
        private ProcessHandle() : base(ConstantPool.ReadInt32(6000) != 0)
        {
        }

        /// <summary>
        /// The ownership flag is fixed by a pooled constant rather than a parameter, unlike the
        /// two-argument constructor of KernelHandle.
        /// </summary>
        public ProcessHandle(IntPtr preexistingHandle) : base(ConstantPool.ReadInt32(6004) != 0)
        {
            SingletonHolder012.Invoke(this, preexistingHandle);
        }

        /// <summary>
        /// Builds a new object on each read from IntPtr.Zero, a value the base class counts as
        /// invalid, so callers never share one instance.
        /// </summary>
        public static ProcessHandle Invalid
        {
            get { return new ProcessHandle(IntPtr.Zero); }
        }

        protected override bool ReleaseHandle()
        {
            // The native release result and IntPtr.Zero both go to Holder044, and its answer
            // becomes the success flag.
            return Holder044.Invoke(NativeMethods.ReleaseProcess(handle), IntPtr.Zero);
        }
    }

    internal class ThreadHandle : SafeHandleZeroOrMinusOneIsInvalid
    {
        private ThreadHandle() : base(ConstantPool.ReadInt32(6016) != 0)
        {
        }

        public ThreadHandle(IntPtr preexistingHandle) : base(ConstantPool.ReadInt32(6020) != 0)
        {
            SingletonHolder012.Invoke(this, preexistingHandle);
        }

        public static ThreadHandle Invalid
        {
            get { return new ThreadHandle(IntPtr.Zero); }
        }

        protected override bool ReleaseHandle()
        {
            // The native result is compared with one pooled constant, that comparison is turned
            // into 1 or 0, and the digit is matched against a second pooled constant to give
            // success. SemaphoreHandle checks its result the same way.
            return (NativeMethods.ReleaseThread(handle) < ConstantPool.ReadInt32(6008) ? 1 : 0) == ConstantPool.ReadInt32(6012);
        }
    }

    internal class MutexHandle : SafeHandleZeroOrMinusOneIsInvalid
    {
        private MutexHandle() : base(ConstantPool.ReadInt32(6028) != 0)
        {
        }

        public MutexHandle(IntPtr preexistingHandle) : base(ConstantPool.ReadInt32(6032) != 0)
        {
            SingletonHolder012.Invoke(this, preexistingHandle);
        }

        public static MutexHandle Invalid
        {
            get { return new MutexHandle(IntPtr.Zero); }
        }

        protected override bool ReleaseHandle()
        {
            // Success means the native result equals a pooled constant. EventHandle checks its
            // result the same way.
            return NativeMethods.ReleaseMutexHandle(handle) == ConstantPool.ReadInt32(6024);
        }
    }

    internal class EventHandle : SafeHandleZeroOrMinusOneIsInvalid
    {
        private EventHandle() : base(ConstantPool.ReadInt32(6040) != 0)
        {
        }

        public EventHandle(IntPtr preexistingHandle) : base(ConstantPool.ReadInt32(6044) != 0)
        {
            SingletonHolder012.Invoke(this, preexistingHandle);
        }

        public static EventHandle Invalid
        {
            get { return new EventHandle(IntPtr.Zero); }
        }

        protected override bool ReleaseHandle()
        {
            return NativeMethods.ReleaseEventHandle(handle) == ConstantPool.ReadInt32(6036);
        }
    }

    internal class SemaphoreHandle : SafeHandleZeroOrMinusOneIsInvalid
    {
        private SemaphoreHandle() : base(ConstantPool.ReadInt32(6056) != 0)
        {
        }

        public SemaphoreHandle(IntPtr preexistingHandle) : base(ConstantPool.ReadInt32(6060) != 0)
        {
            SingletonHolder012.Invoke(this, preexistingHandle);
        }

        public static SemaphoreHandle Invalid
        {
            get { return new SemaphoreHandle(IntPtr.Zero); }
        }

        protected override bool ReleaseHandle()
        {
            return (NativeMethods.ReleaseSemaphoreHandle(handle) < ConstantPool.ReadInt32(6048) ? 1 : 0) == ConstantPool.ReadInt32(6052);
        }
    }

    internal class FileMappingHandle : SafeHandleZeroOrMinusOneIsInvalid
    {
        private FileMappingHandle() : base(ConstantPool.ReadInt32(6064) != 0)
        {
        }

        public FileMappingHandle(IntPtr preexistingHandle) : base(ConstantPool.ReadInt32(6068) != 0)
        {
            SingletonHolder012.Invoke(this, preexistingHandle);
        }

        public static FileMappingHandle Invalid
        {
            get { return new FileMappingHandle(IntPtr.Zero); }
        }

        protected override bool ReleaseHandle()
        {
            return NativeMethods.CloseHandle(handle);
        }
    }

    internal class RegistryKeyHandle : SafeHandleZeroOrMinusOneIsInvalid
    {
        /// <summary>
        /// RegCloseKey returns a Win32 error code rather than a bool, which is why ReleaseHandle
        /// compares it with a value. SuppressUnmanagedCodeSecurity skips the security stack walk on
        /// each call, and the reliability contract declares the call fit to run inside a
        /// constrained execution region.
        /// </summary>
        [DllImport("advapi32.dll", EntryPoint = "RegCloseKey")]
        [SuppressUnmanagedCodeSecurity]
        [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
        private static extern int RegCloseKey(IntPtr hKey);

        [SecurityPermission(SecurityAction.LinkDemand, UnmanagedCode = true)]
        public RegistryKeyHandle() : base(ConstantPool.ReadInt32(6076) != 0)
        {
        }

        [SecurityPermission(SecurityAction.LinkDemand, UnmanagedCode = true)]
        public RegistryKeyHandle(IntPtr preexistingHandle, bool ownsHandle) : base(ownsHandle)
        {
            SingletonHolder012.Invoke(this, preexistingHandle);
        }

        protected override bool ReleaseHandle()
        {
            int result = RegCloseKey(handle);
            // Only a code equal to the pooled constant counts as success, and any other code makes
            // the release report failure.
            return result == ConstantPool.ReadInt32(6072);
        }
    }

    internal class ServiceHandle : SafeHandleZeroOrMinusOneIsInvalid
    {
        private ServiceHandle() : base(ConstantPool.ReadInt32(6080) != 0)
        {
        }

        public ServiceHandle(IntPtr preexistingHandle) : base(ConstantPool.ReadInt32(6084) != 0)
        {
            SingletonHolder012.Invoke(this, preexistingHandle);
        }

        /// <summary>
        /// It has no Invalid property and closes through the same CloseHandle routine as
        /// KernelHandle.
        /// </summary>
        protected override bool ReleaseHandle()
        {
            return NativeMethods.CloseHandle(handle);
        }
    }

    internal class TokenHandle : SafeHandleZeroOrMinusOneIsInvalid
    {
        private TokenHandle() : base(ConstantPool.ReadInt32(6088) != 0)
        {
        }

        public TokenHandle(IntPtr preexistingHandle) : base(ConstantPool.ReadInt32(6092) != 0)
        {
            SingletonHolder012.Invoke(this, preexistingHandle);
        }

        public static TokenHandle Invalid
        {
            get { return new TokenHandle(IntPtr.Zero); }
        }

        protected override bool ReleaseHandle()
        {
            return NativeMethods.CloseHandle(handle);
        }
    }

    internal class LibraryHandle : SafeHandleZeroOrMinusOneIsInvalid
    {
        [SecurityPermission(SecurityAction.LinkDemand, UnmanagedCode = true)]
        public LibraryHandle() : base(ConstantPool.ReadInt32(6104) != 0)
        {
        }

        [SecurityPermission(SecurityAction.LinkDemand, UnmanagedCode = true)]
        public LibraryHandle(IntPtr preexistingHandle, bool ownsHandle) : base(ownsHandle)
        {
            SingletonHolder012.Invoke(this, preexistingHandle);
        }

        protected override bool ReleaseHandle()
        {
            // After a successful free the handle field is set to zero, so the object no longer
            // holds the freed pointer. The flag returned on either path comes from a pooled
            // constant, not from the native call.
            if (NativeMethods.FreeLibraryHandle(handle))
            {
                handle = IntPtr.Zero;
                return ConstantPool.ReadInt32(6096) != 0;
            }
            return ConstantPool.ReadInt32(6100) != 0;
        }
    }
}
