using Newtonsoft.Json;
using System.Collections.Generic;
using System.Management;
using System.Net.NetworkInformation;

namespace Holders
{
    /// <summary>
    /// The string given to JsonObject is the container id, not a key. The "cpu" key in the report
    /// comes from JsonProperty on SystemReport.cpu.
    /// </summary>
    [JsonObject("cpu")]
    internal class CpuInfo
    {
        private string cpuType;
        private int cpuFrequency;
        private int coreCount;
        private int threadCount;

        /// <summary>
        /// JsonProperty on these internal members makes Newtonsoft.Json include them. The quoted
        /// names are the wire format, so renaming the C# member leaves the JSON unchanged, while
        /// changing the string does not.
        /// </summary>
        [JsonProperty("type")]
        internal string type
        {
            get
            {
                return cpuType;
            }
            set
            {
                cpuType = value;
            }
        }

        [JsonProperty("frequency")]
        internal int frequency
        {
            get
            {
                return cpuFrequency;
            }
            set
            {
                cpuFrequency = value;
            }
        }

        [JsonProperty("core_count")]
        internal int core_count
        {
            get
            {
                return coreCount;
            }
            set
            {
                coreCount = value;
            }
        }

        [JsonProperty("thread_count")]
        internal int thread_count
        {
            get
            {
                return threadCount;
            }
            set
            {
                threadCount = value;
            }
        }
    }

    [JsonObject("gpu")]
    internal class GpuInfo
    {
        private string gpuModel;
        private int videoMemory;
        private int inUse;

        [JsonProperty("model")]
        internal string model
        {
            get
            {
                return gpuModel;
            }
            set
            {
                gpuModel = value;
            }
        }

        [JsonProperty("vram")]
        internal int vram
        {
            get
            {
                return videoMemory;
            }
            set
            {
                videoMemory = value;
            }
        }

        [JsonProperty("in_use")]
        internal int in_use
        {
            get
            {
                return inUse;
            }
            set
            {
                inUse = value;
            }
        }
    }

    /// <summary>
    /// All members are internal, so only those marked with JsonProperty are serialized or filled on
    /// deserialization.
    /// </summary>
    [JsonObject]
    internal class SystemReport
    {
        private string osFamily;
        private string osVersion;
        private string osLocale;
        private string deviceName;
        private int ramSize;
        private CpuInfo cpuInfo;
        private List<GpuInfo> gpuList;

        /// <summary>
        /// Starting with an empty list makes an unfilled report serialize "gpu" as [] instead of
        /// null. During deserialization, Newtonsoft.Json by default adds to this existing list
        /// rather than replacing it.
        /// </summary>
        public SystemReport()
        {
            gpu = new List<GpuInfo>();
        }

        [JsonProperty("os_family")]
        internal string os_family
        {
            get
            {
                return osFamily;
            }
            set
            {
                osFamily = value;
            }
        }

        [JsonProperty("os_version")]
        internal string os_version
        {
            get
            {
                return osVersion;
            }
            set
            {
                osVersion = value;
            }
        }

        [JsonProperty("os_locale")]
        internal string os_locale
        {
            get
            {
                return osLocale;
            }
            set
            {
                osLocale = value;
            }
        }

        [JsonProperty("device")]
        internal string device
        {
            get
            {
                return deviceName;
            }
            set
            {
                deviceName = value;
            }
        }

        [JsonProperty("ram")]
        internal int ram
        {
            get
            {
                return ramSize;
            }
            set
            {
                ramSize = value;
            }
        }

        /// <summary>
        /// Never set by the constructor, so it serializes as null until assigned.
        /// </summary>
        [JsonProperty("cpu")]
        internal CpuInfo cpu
        {
            get
            {
                return cpuInfo;
            }
            set
            {
                cpuInfo = value;
            }
        }

        [JsonProperty("gpu")]
        internal List<GpuInfo> gpu
        {
            get
            {
                return gpuList;
            }
            set
            {
                gpuList = value;
            }
        }
    }
}
