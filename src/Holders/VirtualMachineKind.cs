namespace Holders
{
    /// <summary>
    /// 虚拟机的信息
    /// </summary>
    internal enum VirtualMachineKind
    {
        //非虚拟机
        None,

        /// <summary>
        /// Values are implicit, numbered from 1 here, so reordering renumbers them.
        /// </summary>
        Parallels,
        VirtualBox,
        VMWare,
        MicrosoftVirtualPC,

        /// <summary>
        /// Processor kinds read by WindowsInfo.Product. Unknown stays before x86, so IsWindowsNt is
        /// false for it.
        /// </summary>
        Unknown,
        x86,
        x64,
        aArch,
        iA64
    }
}
