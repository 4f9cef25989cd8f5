using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using ElbeTor.AllaRo;
using ElbeTor.DalriTor.API;
using ElbeTor.DalriTor.Localization;
using Holders;
using Xunit;

namespace ElbeTor.Tests
{
    public class LicenceTests
    {
        [Fact]
        public void FindDelegateBuildsTheDelegateEachHostConstantNames()
        {
            // Validate, Deactivate, GetTrialTimeRemained and GetRawTrialValue all map to
            // Func<long>, so the type check cannot tell those four apart.
            var expected = new Dictionary<int, Type>
            {
                { DelegateType.Activate, typeof(Func<string, string, string, bool?, long>) },
                { DelegateType.LicenseInformation, typeof(Func<int, object>) },
                { DelegateType.StartTrial, typeof(Func<long, bool>) },
                { DelegateType.IsActivated, typeof(Func<int>) },
                { DelegateType.GetTrial, typeof(Func<Tuple<int, int>>) },
                { DelegateType.GetStoreLink, typeof(Func<string>) },
                { DelegateType.AddToStoreValue, typeof(Func<string, string, bool>) },
                { DelegateType.GetStoreValue, typeof(Func<string, Tuple<string, string>>) },
                { DelegateType.AddToStoreOrIncrementValue, typeof(Func<string, int, Tuple<string, int>>) },
                { DelegateType.Validate, typeof(Func<long>) },
                { DelegateType.Deactivate, typeof(Func<long>) },
                { DelegateType.GetTrialTimeRemained, typeof(Func<long>) },
                { DelegateType.GetRawTrialValue, typeof(Func<long>) },
            };
            AllaRoSettings.ApplicationBundleId = "com.example.elbetor.tests";
            foreach (var pair in expected)
            {
                Delegate found = ActivationFramework.Current.FindDelegate(pair.Key);
                Assert.NotNull(found);
                Assert.Equal(pair.Value, found.GetType());
                // The emitted call runs as far as the client's constructor, which reads a hidden value.
                object[] arguments = pair.Value.GetMethod("Invoke").GetParameters()
                    .Select(p => p.ParameterType.IsValueType ? Activator.CreateInstance(p.ParameterType) : null).ToArray();
                // DynamicInvoke wraps whatever the target throws in a TargetInvocationException,
                // so the real error is the inner exception.
                var stop = Assert.Throws<TargetInvocationException>(() => found.DynamicInvoke(arguments));
                Assert.Contains("14678", stop.InnerException.Message);
            }
            // RemoveStoreValue is the one constant here with no delegate.
            Assert.Null(ActivationFramework.Current.FindDelegate(DelegateType.RemoveStoreValue));
        }

        [Fact]
        public void ErrorCatalogPicksTheTableOfTheCultureAndFallsBackToEnglish()
        {
            var catalog = new ErrorMessageCatalog();
            // The thread culture outlives this test, so the original is restored in finally.
            var culture = Thread.CurrentThread.CurrentCulture;
            try
            {
                Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
                Assert.StartsWith("Sie haben den Aktivierungsvorgang", catalog.GetLocalizedMessage(ErrorTypes.Cancelled));
                Thread.CurrentThread.CurrentCulture = new CultureInfo("fr");
                Assert.StartsWith("Certaines données", catalog.GetLocalizedMessage(ErrorTypes.ValidationError));
                Thread.CurrentThread.CurrentCulture = new CultureInfo("pt-BR");
                // pt-BR gets the English text.
                Assert.StartsWith("A server error occurred", catalog.GetLocalizedMessage(ErrorTypes.ErrorServerFailedToProcessRequest));
                // A type missing from the table throws instead of yielding a default message.
                Assert.Throws<KeyNotFoundException>(() => catalog.GetLocalizedMessage(ErrorTypes.ConnectionDoesNotExist));
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void AnActivationErrorReadsBackAsTheActivationResultTheHostGets()
        {
            var error = new ActivationError { IsRecoverable = true, ErrorType = ErrorTypes.BadVersionType, Message = "Ошибка сервера" };
            IntPtr pointer = Marshal.AllocHGlobal(Marshal.SizeOf(error));
            try
            {
                // false, because the block is fresh from AllocHGlobal and holds no old structure
                // to free.
                Marshal.StructureToPtr(error, pointer, false);
                // Reading the bytes back as ActivationResult works only while both structs keep
                // the same field layout; IsRecoverable lands in Success.
                var result = (ActivationResult)Marshal.PtrToStructure(pointer, typeof(ActivationResult));
                Assert.True(result.Success);
                Assert.Equal(ErrorTypes.BadVersionType, result.ErrorType);
                Assert.Equal("Ошибка сервера", result.Error);
            }
            finally
            {
                Marshal.FreeHGlobal(pointer);
            }
        }

        [Fact]
        public void AppStorageKeepsDataUnderTheApplicationsNameAndVersion()
        {
            AllaRoSettings.ApplicationName = "ElbeTor Tests";
            AllaRoSettings.ApplicationVersion = "1.0";
            // The space in the name becomes an underscore: "ElbeTor Tests" gives ElbeTor_Tests,
            // then 1.0, under local app data.
            string dataFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "ElbeTor_Tests", "1.0");
            Assert.Equal(dataFolder, AppStorage.DataFolder);
            Assert.Equal(Path.Combine(dataFolder, "dm$tmp.private"), AppStorage.ResolvePath("dm$tmp.private"));
            Assert.Null(AppStorage.GetFolder("absent-" + Guid.NewGuid(), false));
            // Directory.Delete throws if the folder is missing, so this passes only if the calls
            // above created it; deleting the parent also removes the version folder.
            Directory.Delete(Path.GetDirectoryName(dataFolder), true);
        }
    }
}
