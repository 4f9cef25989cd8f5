/*
 * Maps a resource name to the form under which a localized copy exists among an assembly's
 * embedded resources, or returns a pooled default. The lowercased name is dispatched on its
 * length. Each branch first tests the full name built for the target language, then falls back to
 * a shorter form or a scan of all resources.
 */
using System.Linq;
using System.Reflection;

namespace Holders
{
    internal class ResourceNameResolver
    {
        public static string FindLocalizedName(string sResource, string sTargetLanguage, Assembly assembly)
        {
            string fileName = sResource.ToLower();
            string result = StringPool.ReadString(1903);
            string[] allResources = assembly.GetManifestResourceNames();
            if (fileName.Length == ConstantPool.ReadInt32(4696))
            {
                fileName = fileName.Replace(StringPool.ReadString(2021), StringPool.ReadString(2024)).ToLower();
                string sFull = string.Format(StringPool.ReadString(15047), sTargetLanguage, fileName);
                // Enumerable.Contains on strings compares ordinally and case-sensitively, so the
                // lowercased name matches only manifest names written the same way.
                if (allResources.Contains(sFull))
                {
                    result = fileName;
                }
                else
                {
                    string fileNameTargetLanguage = fileName.Substring(ConstantPool.ReadInt32(4700), ConstantPool.ReadInt32(4704));
                    sFull = string.Format(StringPool.ReadString(15047), sTargetLanguage, fileNameTargetLanguage);
                    if (allResources.Contains(sFull))
                    {
                        result = fileNameTargetLanguage;
                    }
                }
            }
            else if (fileName.Length == ConstantPool.ReadInt32(4708))
            {
                string sFull = string.Format(StringPool.ReadString(15047), sTargetLanguage, fileName);
                if (allResources.Contains(sFull))
                {
                    result = fileName;
                }
                else
                {
                    // The scan keeps the first resource, in manifest order, whose trimmed name
                    // matches. A name too short for the substring throws
                    // ArgumentOutOfRangeException.
                    foreach (var item in allResources)
                    {
                        string name = item.Replace(string.Format(StringPool.ReadString(15070), sTargetLanguage), string.Empty);
                        if (name.Substring(ConstantPool.ReadInt32(4716), ConstantPool.ReadInt32(4720)).Equals(fileName))
                        {
                            result = name.Substring(ConstantPool.ReadInt32(4724), ConstantPool.ReadInt32(4728));
                            break;
                        }
                    }
                }
            }

            // A null sResource has already thrown at ToLower. A name whose length fits neither
            // branch leaves result at its default.
            return result;
        }
    }
}
