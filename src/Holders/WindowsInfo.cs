/*
 * Determines the Windows release, the system architecture, the processor's WMI architecture code,
 * the baseboard serial and the total physical memory. CurrentVersion, Edition and Product cache
 * their results in static nullable fields, so a cached result is reused on later reads.
 * CurrentVersion takes its major and minor numbers from Environment.OSVersion and the CSD string
 * and product type from GetVersionEx, and may consult the registry through ReadRegistryValue and
 * IsServerProductType. Edition calls CurrentVersion to choose which system-info call to make, and
 * Product and IsWindowsNt rest on the WMI processor query in QueryWmiOsCaption. Most failures are
 * swallowed and surface as Unknown, null, an empty string or a fallback number rather than as
 * exceptions.
 */
using Microsoft.Win32;
using System;
using System.Linq;
using System.Management;
using System.Runtime.InteropServices;

namespace Holders
{
    class WindowsInfo
    {
        #region OS Version detection
        /// <summary>
        /// Mirrors the Win32 OSVERSIONINFOEX layout field for field. The field order and the fixed
        /// 128-character CSD buffer must match, because the struct is marshalled sequentially and
        /// passed by reference to GetVersionEx.
        /// </summary>
        internal struct OsVersionInfoEx
        {
            public int Size;

            public int MajorVersion;

            public int MinorVersion;

            public int BuildNumber;

            public int PlatformId;

            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
            public string CsdVersion;

            public short ServicePackMajor;

            public short ServicePackMinor;

            public short SuiteMask;

            public byte ProductType;

            public byte Reserved;
        }

        /// <summary>
        /// With no CharSet given, Ansi marshalling applies, which matches the struct's string
        /// field. A false return means nothing was filled in, and CurrentVersion then leaves its
        /// cache unset.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "GetVersionEx")]
        internal static extern bool GetVersionEx(ref WindowsInfo.OsVersionInfoEx versionInfo);

        /// <summary>
        /// Null means detection has not yet produced a match. CurrentVersion writes it only when a
        /// branch below names a version, so a failed call, an exception or an unmatched version
        /// leaves it null, and detection runs again on the next read.
        /// </summary>
        static StatusCode2? cachedVersion = null;

        public static StatusCode2 CurrentVersion
        {
            get
            {
                if (cachedVersion == null)
                {
                    try
                    {
                        OperatingSystem os = Environment.OSVersion;

                        WindowsInfo.OsVersionInfoEx versionInfo = new WindowsInfo.OsVersionInfoEx();
                        // GetVersionEx reads this size to tell which structure it was given, and
                        // it fails if the size is left at 0.
                        versionInfo.Size = Marshal.SizeOf(typeof(WindowsInfo.OsVersionInfoEx));

                        // When the native call fails, nothing is classified and the property
                        // returns Unknown.
                        if (GetVersionEx(ref versionInfo))
                        {
                            // Major and minor come from Environment.OSVersion. The native call
                            // contributes only the CSD string and the product type used below.
                            var v = os.Version.Major;
                            var m = os.Version.Minor;

                            // Only a reported 4.90 is overridden. A non-empty registry value is
                            // split on '.' into major and minor. A value that isn't numeric, or
                            // has no dot, throws into the outer catch and leaves Unknown. A
                            // non-empty server product type then forces 5.2 regardless.
                            if (v == 4 && m == 90)
                            {
                                var c = ReadRegistryValue(@"SYSTEM\CurrentControlSet\Control\ProductOptions", "ProductType", "");
                                if (!string.IsNullOrEmpty(c))
                                {
                                    var a = c.Split('.');
                                    v = Convert.ToInt32(a[0]);
                                    m = Convert.ToInt32(a[1]);
                                }
                                if (!string.IsNullOrEmpty(c) && IsServerProductType())
                                {
                                    v = 5;
                                    m = 2;
                                }
                            }

                            // The Win32Windows and Win32NT platforms are classified. Any other
                            // platform leaves the cache unset.
                            switch (os.Platform)
                            {
                                case PlatformID.Win32Windows:

                                    // Only the 4.x line is classified here. If the registry
                                    // override above changed v to something other than 4, for
                                    // example 5 after the server check, this break leaves the
                                    // cache unset and Unknown is returned.
                                    if (v != 4)
                                    {
                                        break;
                                    }

                                    string csdVersion = versionInfo.CsdVersion;
                                    switch (m)
                                    {
                                        // For minor 0, a CSD beginning with "Service Pack 4" or
                                        // "Service Pack 5" gives Osr2. Any other CSD, including an
                                        // empty one, gives Windows95.
                                        case 0:
                                            if ((csdVersion.StartsWith(@"Service Pack 4") || csdVersion.StartsWith(@"Service Pack 5")))
                                            {
                                                cachedVersion = StatusCode2.Windows95Osr2;
                                                break;
                                            }

                                            cachedVersion = StatusCode2.Windows95;
                                            break;
                                        case 10:
                                            // A CSD starting with the marker gives SecondEdition.
                                            // Any other CSD gives plain Windows98.
                                            if (csdVersion.StartsWith("<csd-marker>"))
                                            {
                                                cachedVersion = StatusCode2.Windows98SecondEdition;
                                                break;
                                            }

                                            cachedVersion = StatusCode2.Windows98;
                                            break;
                                        case 90:
                                            cachedVersion = StatusCode2.WindowsMe;
                                            break;
                                    }
                                    break;
                                case PlatformID.Win32NT:
                                    // In each switch below, product type 1 is taken as the
                                    // workstation case and 2 or 3 as the server cases. Any other
                                    // product type leaves the cache unset for the versions that
                                    // check it.
                                    byte productType = versionInfo.ProductType;

                                    switch (v)
                                    {
                                        // Major 3 is classified without looking at minor or
                                        // product type.
                                        case 3:
                                            cachedVersion = StatusCode2.WindowsNt3;
                                            break;
                                        case 4:
                                            switch (productType)
                                            {
                                                case 1:
                                                    cachedVersion = StatusCode2.WindowsNt4Workstation;
                                                    break;
                                                case 2:
                                                case 3:
                                                    cachedVersion = StatusCode2.WindowsNt4Server;
                                                    break;
                                            }
                                            break;
                                        case 5:
                                            // Minors 0 and 1 depend only on the minor number.
                                            // Minor 2 alone consults the product type and the
                                            // system metric, and any higher 5.x minor leaves the
                                            // cache unset.
                                            switch (m)
                                            {
                                                case 0:
                                                    cachedVersion = StatusCode2.Windows2000;//Windows 2000
                                                    break;
                                                case 1:
                                                    cachedVersion = StatusCode2.WindowsXp;//Windows XP
                                                    break;
                                                case 2:
                                                    // For 5.2, 1 (XP Professional x64) gives Server 2003;
                                                    // 2 or 3 gives Server 2003 R2 when the system reports
                                                    // SM_SERVERR2 (89), else Server 2003.
                                                    if (productType == 1)
                                                        cachedVersion = StatusCode2.WindowsServer2003;//Windows XP Professional x64
                                                    else if(productType == 2 || productType == 3)
                                                        cachedVersion = NativeMethods.GetSystemMetrics(89) != 0 ? StatusCode2.WindowsServer2003R2 : StatusCode2.WindowsServer2003;//Windows Server 2003 R2 / Server 2003
                                                    break;
                                            }
                                            break;
                                        case 6:
                                            // Minors 0 to 3 each split on product type. Any higher
                                            // 6.x minor leaves the cache unset.
                                            switch (m)
                                            {
                                                case 0:
                                                    switch (productType)
                                                    {
                                                        case 1:
                                                            cachedVersion = StatusCode2.WindowsVista;//Windows Vista
                                                            break;
                                                        case 2:
                                                        case 3:
                                                            cachedVersion = StatusCode2.WindowsServer2008;//Windows Server 2008
                                                            break;
                                                    }
                                                    break;
                                                case 1:
                                                    switch (productType)
                                                    {
                                                        case 1:
                                                            cachedVersion = StatusCode2.Windows7;//Windows 7
                                                            break;
                                                        case 2:
                                                        case 3:
                                                            cachedVersion = StatusCode2.WindowsServer2008R2;//Windows Server 2008 R2
                                                            break;
                                                    }
                                                    break;
                                                case 2:
                                                    switch (productType)
                                                    {
                                                        case 1:
                                                            cachedVersion = StatusCode2.Windows8;//Windows 8
                                                            break;
                                                        case 2:
                                                        case 3:
                                                            cachedVersion = StatusCode2.WindowsServer2012;//Windows Server 2012
                                                            break;
                                                    }
                                                    break;
                                                case 3:
                                                    switch (productType)
                                                    {
                                                        case 1:
                                                            cachedVersion = StatusCode2.Windows81;//Windows 8.1
                                                            break;
                                                        case 2:
                                                        case 3:
                                                            cachedVersion = StatusCode2.WindowsServer2012R2;//Windows Server 2012 R2
                                                            break;
                                                    }
                                                    break;
                                            }
                                            break;
                                        // Every 10.x version, workstation or server, gives
                                        // Windows10, because neither minor nor product type is
                                        // checked.
                                        case 10:
                                            cachedVersion = StatusCode2.Windows10;//Windows 10
                                            break;
                                    }
                                    break;
                            }

                        }
                    }
                    catch { }
                }

                // Unknown is returned without being cached, so a later read tries the detection
                // again.
                return cachedVersion ?? StatusCode2.Unknown;
            }
        }

        /// <summary>
        /// Reads ProductType again and returns false only when the value starts with "W", in any
        /// case. Any other text counts as a server, including the empty result of a failed read. It
        /// is called only after the same read returned a non-empty value.
        /// </summary>
        static bool IsServerProductType()
        {
            string productType = ReadRegistryValue(@"SYSTEM\CurrentControlSet\Control\ProductOptions", "ProductType", "");
            return !productType.StartsWith("W", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Splits keyPath on backslashes, treats the first segment as a hive when it starts with
        /// one of the five HKEY names, and opens the remaining segments as a subkey. If the first
        /// segment matches no hive, RegistryKeyHolder.Key stays the root and that segment is still
        /// left out of the subkey. For the path used above,
        /// CurrentControlSet\Control\ProductOptions is therefore opened under the holder key. A
        /// path with no backslash returns empty.
        /// </summary>
        private static string ReadRegistryValue(string keyPath, string valueName, string defaultValue)
        {
            // Stays empty on every failure, so defaultValue reaches the caller only when the key
            // opens but the named value is missing.
            string returnValue = "";
            string separator = "";
            string subkeyName = "";

            try
            {
                RegistryKey registryKey = RegistryKeyHolder.Key;

                var myRegistry = keyPath;
                string[] parts;
                parts = myRegistry.Split('\\');
                if (parts.Length > 1)
                {
                    // The trim affects only hive matching. StartsWith is case-sensitive and
                    // matches by prefix, so "hkey_local_machine" keeps the holder key as the root.
                    parts[0] = parts[0].Trim();
                    if (parts[0].StartsWith("HKEY_CLASSES_ROOT"))
                    {
                        registryKey = Registry.ClassesRoot;
                    }
                    else if (parts[0].StartsWith("HKEY_CURRENT_USER"))
                    {
                        registryKey = Registry.CurrentUser;
                    }
                    else if (parts[0].StartsWith("HKEY_LOCAL_MACHINE"))
                    {
                        registryKey = Registry.LocalMachine;
                    }
                    else if (parts[0].StartsWith("HKEY_USERS"))
                    {
                        registryKey = Registry.Users;
                    }
                    else if (parts[0].StartsWith("HKEY_CURRENT_CONFIG"))
                    {
                        registryKey = Registry.CurrentConfig;
                    }

                    // The holder key may be null. In that case, with no hive matched, nothing is
                    // opened and an empty string is returned.
                    if (registryKey != null)
                    {
                        for (int i = 1; i < parts.Length; i++)
                        {
                            // Joins parts 1 onward. The separator is empty before the first
                            // segment, so no leading backslash appears. Example: "A\B\C" gives the
                            // subkey "B\C".
                            subkeyName = subkeyName + separator + parts[i];
                            separator = @"\";
                        }
                        if (subkeyName != "")
                        {
                            // OpenSubKey opens the key read-only and returns null when the key is
                            // missing. GetValue on that null then throws, the catch below swallows
                            // the exception, and the result stays empty.
                            registryKey = registryKey.OpenSubKey(subkeyName);
                            returnValue = registryKey.GetValue(valueName, defaultValue).ToString();
                            registryKey.Close();
                        }
                    }
                }
            }
            catch
            {
                
            }
            return returnValue;
        }

        #endregion

        #region System Architecture
        /// <summary>
        /// Null until Edition reads an architecture code. Every code, including an unrecognised
        /// one, is cached, so only an exception leaves this null and makes the next read try again.
        /// </summary>
        static TargetArchitecture? cachedArchitecture = null;

        public static TargetArchitecture Edition
        {
            get
            {
                if (cachedArchitecture == null)
                {
                    try
                    {
                        NativeMethods.NativeOsVersionInfo systemInfo = new NativeMethods.NativeOsVersionInfo();
                        // The comparison uses the enum's underlying values. Every version ordered
                        // at or above WindowsServer2008 takes GetNativeSystemInfo, which reports
                        // the machine's architecture even for a 32-bit process on 64-bit Windows.
                        // Lower values use GetSystemInfo, which reports what the process sees.
                        if (CurrentVersion >= StatusCode2.WindowsServer2008/*Windows Server 2008/Vista or higher*/)
                        {
                            NativeMethods.GetNativeSystemInfo(ref systemInfo);
                        }
                        else
                        {
                            NativeMethods.GetSystemInfo(ref systemInfo);
                        }

                        // Code 0 gives X86, codes 9 and 6 give X64, and any other code is cached
                        // as Unknown.
                        switch (systemInfo.ProcessorArchitecture)
                        {
                            case (byte)0:
                                cachedArchitecture = TargetArchitecture.X86;
                                break;
                            case (byte)9:
                            case (byte)6:
                                cachedArchitecture = TargetArchitecture.X64;
                                break;
                            default:
                                cachedArchitecture = TargetArchitecture.Unknown;
                                break;
                        }
                    }
                    catch { }
                }

                return cachedArchitecture ?? TargetArchitecture.Unknown;

            }
        }
        #endregion

        #region CPU Architecture
        static VirtualMachineKind? cachedKind = null;
        /// <summary>
        /// Reads the first processor's Architecture value as text, a numeric code (0 x86, 9 x64,
        /// 5 or 12 ARM, 6 Itanium), and matches it below. Every path, including an exception,
        /// caches a value, so the query runs once.
        /// </summary>
        public static VirtualMachineKind Product
        {
            get
            {
                if (cachedKind == null)
                {
                    try
                    {
                        // Returns the first processor's Architecture text, or null when no
                        // processor yields one. An exception from the WMI query itself lands in
                        // the catch below.
                        var processorResult = QueryWmiOsCaption(); //Processor Result

                        if (processorResult != null)  //If found
                        {
                            processorResult = processorResult.ToUpper(); //Turn Result to Upper

                            if (processorResult == "0")  //Is x86
                            {
                                cachedKind = VirtualMachineKind.x86;
                            }
                            else if (processorResult == "9")  //Is x64
                            {
                                cachedKind = VirtualMachineKind.x64;
                            }
                            else if (processorResult == "5" || processorResult == "12")  //Is ARM.
                            {
                                cachedKind = VirtualMachineKind.aArch;
                            }
                            else if (processorResult == "6")  //Is Itanium
                            {
                                cachedKind = VirtualMachineKind.iA64;
                            }
                            else
                            {
                                cachedKind = VirtualMachineKind.Unknown;
                            }
                        } 
                        else
                        {
                            cachedKind = VirtualMachineKind.Unknown;
                        }
                    } 
                    catch
                    {
                        cachedKind = VirtualMachineKind.Unknown;
                    }

                }
                return cachedKind ?? VirtualMachineKind.Unknown;
            }

        }

        /// <summary>
        /// Compares underlying enum values, so the result is true for every kind whose value is
        /// above x86 and false for x86 itself and any lower value. Reading it triggers the WMI
        /// query if Product has not run yet.
        /// </summary>
        public static bool IsWindowsNt
        {
            get
            {
                return (Product > VirtualMachineKind.x86);
            }
        }


        #endregion

        #region Hardware Scans
        /// <summary>
        /// Returns the SerialNumber of the first baseboard whose value converts to text. A null
        /// property throws on ToString, the exception is caught, and the loop moves on to the next
        /// board. Null is returned when no board qualifies. Errors from creating or running the
        /// query are not caught here and reach the caller.
        /// </summary>
        public static string QueryFirstWmiValue()
        {
            using (ManagementObjectSearcher searcher = new ManagementObjectSearcher("root\\CIMV2", "SELECT * FROM Win32_BaseBoard"))
            using (ManagementObjectCollection boards = searcher.Get())
            foreach (ManagementObject queryObj in boards)
            {
                try
                {
                    return queryObj["SerialNumber"].ToString();
                }
                catch { }
            }
            return null;
        }

        /// <summary>
        /// Same pattern as the baseboard query, against Win32_Processor, returning Architecture as
        /// a numeric string. On a multi-processor system only the first object that yields a value
        /// is used. Query errors propagate to the caller, and Product catches them.
        /// </summary>
        public static string QueryWmiOsCaption()
        {
            using (ManagementObjectSearcher myProcessorObject = new ManagementObjectSearcher("root\\CIMV2", "select * from Win32_Processor"))
            using (ManagementObjectCollection processors = myProcessorObject.Get())
            foreach (ManagementObject obj in processors)
            {
                try
                {
                    return obj["Architecture"].ToString();
                }
                catch { }
            }
            return null;
        }
        #endregion

        #region Total Memory
        /// <summary>
        /// Sums Capacity over all memory modules, in bytes. A module whose value fails to convert
        /// is skipped. A failed query, or no modules, falls back to the OS-reported total.
        /// </summary>
        public static ulong GetTotalPhysicalMemory()
        {
            // Zero doubles as the signal, checked after the loop, that nothing was summed.
            ulong totalMemory = 0;

            try
            {
                // No scope is given, so the default WMI namespace is used, unlike the explicit
                // root\CIMV2 scope in the queries above. A failure here skips the loop and leads
                // to the fallback below.
                using (var memorySearcher = new ManagementObjectSearcher("SELECT * FROM Win32_PhysicalMemory"))
                using (ManagementObjectCollection memoryModules = memorySearcher.Get())
                foreach (ManagementObject memoryModule in memoryModules)
                {
                    try
                    {
                        // Convert.ToUInt64 turns a null Capacity into 0, so that module adds
                        // nothing instead of throwing. A value that cannot convert throws and is
                        // skipped. Example: two modules of 8589934592 bytes each give 17179869184.
                        totalMemory = totalMemory + Convert.ToUInt64(memoryModule.Properties["Capacity"].Value); //Add together to get Total of Sticks used.
                    }
                    catch { }
                }
            }
            catch { }

            // When no module was summed, the total becomes the OS-reported one, or the fixed value
            // below if that call fails.
            if (totalMemory == 0)
            {
                var info = new NativeMethods.MemoryStatusEx();
                // GlobalMemoryStatusEx needs the structure length set before the call and fails
                // without it.
                info.Length = (uint)Marshal.SizeOf(typeof(NativeMethods.MemoryStatusEx));   //Declare Size
                if (NativeMethods.GlobalMemoryStatusEx(ref info))
                {
                    // TotalPhys is the physical memory the OS reports as usable, which can be less
                    // than the installed module total.
                    totalMemory = info.TotalPhys;
                }
                else
                {
                    // Reached only when both the WMI sum and the native call give nothing, and the
                    // constant is returned unchanged.
                    totalMemory = (ulong)8056746720;
                }
            }

            return totalMemory;
        }
        #endregion

    }
}
