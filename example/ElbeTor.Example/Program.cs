using System;
using ElbeTor.AllaRo;
using ElbeTor.DalriTor.API;

namespace ElbeTor.Example
{
    /// <summary>
    /// Does a host program's part: sets the settings and calls the library with the activation key,
    /// or the URL carrying it, given on the command line.
    /// </summary>
    internal static class Program
    {
        private const string UrlScheme = "elbetor-example://";

        private static int Main(string[] args)
        {
            if (args.Length == 0)
            {
                Console.WriteLine("usage: ElbeTor.Example <activation key | " + UrlScheme + "KEY>");
                return 1;
            }

            AllaRoSettings.CompanyName = "Example Company";
            AllaRoSettings.ApplicationName = "ElbeTor Example";
            AllaRoSettings.ApplicationBundleId = "com.example.elbetor";
            AllaRoSettings.ApplicationVersion = "1.0.0";
            AllaRoSettings.URLActivationSchema = UrlScheme;
            Run("ActivationFrameworkSettings", () => ActivationFrameworkSettings.ApplicationName = AllaRoSettings.ApplicationName);

            var activation = ActivationFramework.Current;
            string key = args[0];
            Console.WriteLine("IsRunUsingURLSchema: " + activation.IsRunUsingURLSchema());
            if (activation.IsRunUsingURLSchema())
            {
                key = activation.GetKeyFromURLSchema();
                Console.WriteLine("GetKeyFromURLSchema: " + key);
            }
            string prepared = activation.PrepareKey(key);
            Console.WriteLine("PrepareKey: " + prepared);
            Console.WriteLine("IsKeyValid: " + activation.IsKeyValid(prepared));
            Console.WriteLine("IsAdditionalInfoNeeded: " + activation.IsAdditionalInfoNeeded(prepared));
            return 0;
        }

        /// <summary>
        /// Runs one call; one that stops at a hidden value says so, and the example goes on.
        /// </summary>
        private static void Run(string name, Action call)
        {
            try
            {
                call();
                Console.WriteLine(name + ": done");
            }
            catch (Exception e)
            {
                while (e.InnerException != null)
                {
                    e = e.InnerException;
                }
                Console.WriteLine(name + ": stopped: " + e.Message);
            }
        }
    }
}
