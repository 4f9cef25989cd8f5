using System;
using System.Threading;
using ElbeTor.AllaRo;
using ElbeTor.DalriTor.API;
using ElbeTor.DalriTor.UI;
using ElbeTor.DMFeedback.API;
using ElbeTor.DMFeedback.Data;
using ElbeTor.DMFeedback.UI;
using ElbeTor.DMUpdates.API;
using ElbeTor.DMUpdates.RSS;
using ElbeTor.DMUpdates.UI;

namespace ElbeTor.Example
{
    /// <summary>
    /// Does a host program's part: sets the settings and calls the three parts of the library with
    /// the activation key, or the URL carrying it, and the options given on the command line;
    /// "activation", "feedback" or "updates" after it opens that part's window.
    /// </summary>
    internal static class Program
    {
        private const string UrlScheme = "elbetor-example://";

        [STAThread]
        private static int Main(string[] args)
        {
            if (args.Length == 0)
            {
                Console.WriteLine("usage: ElbeTor.Example <activation key | " + UrlScheme + "KEY> [--email ADDRESS] [--text TEXT] [--feed FILE] [activation] [feedback] [updates]");
                return 1;
            }

            AllaRoSettings.CompanyName = "Example Company";
            AllaRoSettings.ApplicationName = "ElbeTor Example";
            AllaRoSettings.ApplicationBundleId = "com.example.elbetor";
            AllaRoSettings.ApplicationVersion = "1.0.0";
            AllaRoSettings.URLActivationSchema = UrlScheme;
            AllaRoSettings.TrialType = new TrialType { DMTrialTwoWeeks = true };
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

            foreach (var field in typeof(DelegateType).GetFields())
            {
                int delegateType = (int)field.GetValue(null);
                Run("FindDelegate(" + field.Name + ")", () => (object)activation.FindDelegate(delegateType) ?? "none");
            }
            Run("GetLicenseInformation(UserNameKey)", () => activation.GetLicenseInformation(LicenseInformationKeys.UserNameKey).Value);
            Run("Activate", () =>
            {
                ActivationResult result = activation.Activate(prepared, string.Empty, string.Empty, false);
                return result.Success + " " + result.Error;
            });
            Run("Trial", () => activation.Trial(AllaRoSettings.TrialType).Value);
            if (Array.IndexOf(args, "activation") > 0)
            {
                Run("ShowActivationWindow", ShowActivationWindow);
            }
            RunFeedback(args);
            RunUpdates(args);
            return 0;
        }

        /// <summary>
        /// Opens the activation window; only where WPF runs, so its calls stay out of Main.
        /// </summary>
        private static void ShowActivationWindow()
        {
            DalriTorWindowController.ShowActivationWindow();
        }

        /// <summary>
        /// Does a host's feedback calls: a form made from "--email ADDRESS" and "--text TEXT" saved
        /// and loaded again, the logs, preferences and system information a report carries, and the
        /// report sent; "feedback" opens the window.
        /// </summary>
        private static void RunFeedback(string[] args)
        {
            Func<string, string> option = name =>
            {
                int index = Array.IndexOf(args, name);
                return index > 0 && index + 1 < args.Length ? args[index + 1] : string.Empty;
            };
            DMFeedbackFrameworkSettings.Logs = "Example log: started";
            DMFeedbackFrameworkSettings.ApplicationSettings["CheckForUpdates"] = true;
            var form = new FeedbackFormData
            {
                UserName = AllaRoSettings.ApplicationName,
                UserEmail = option("--email"),
                Description = option("--text"),
                FeedbackType = (int)FeedbackTypes.Feedback
            };
            Run("SaveForm", () => new FeedbackFramework().SaveForm(form));
            Run("LoadForm", () =>
            {
                FeedbackFormData saved = new FeedbackFramework().LoadForm();
                return saved == null ? "none" : saved.UserEmail + ": " + saved.Description;
            });
            Run("LoadLogs", () => new FeedbackFramework().LoadLogs());
            Run("LoadPreferences", () => new FeedbackFramework().LoadPreferences());
            Run("LoadSystemInfo", () => new FeedbackFramework().LoadSystemInfo());
            Run("SendReport", () =>
            {
                var feedback = new FeedbackFramework();
                feedback.SendReportCompleted += (sender, e) => Console.WriteLine("SendReportCompleted: " + e.Successful);
                feedback.SendReport(form.UserName, form.UserEmail, form.Description, string.Empty, form.FeedbackType);
            });
            if (Array.IndexOf(args, "feedback") > 0)
            {
                Run("ShowDialog", ShowFeedbackWindow);
            }
        }

        /// <summary>
        /// Opens the feedback window; only where WPF runs, so its calls stay out of RunFeedback.
        /// </summary>
        private static void ShowFeedbackWindow()
        {
            DMFeedbackWindowController.ShowDialog();
        }

        /// <summary>
        /// The updates part: a check with its CheckUpdateCompleted result, the feed file given after
        /// "--feed", and with the word "updates" the window.
        /// </summary>
        private static void RunUpdates(string[] args)
        {
            DMUpdatesFrameworkSettings.FeedURL = "http://localhost/elbetor-example/updates.xml";
            Run("CheckUpdates", () =>
            {
                var completed = new ManualResetEvent(false);
                var updates = new UpdatesFramework();
                updates.CheckUpdateCompleted += (sender, e) =>
                {
                    Console.WriteLine("CheckUpdateCompleted: " + e.Reason + (e.Error != null ? " " + e.Error.Message : ""));
                    completed.Set();
                };
                updates.CheckUpdates();
                return completed.WaitOne(TimeSpan.FromSeconds(30)) ? "done" : "no result";
            });
            int feed = Array.IndexOf(args, "--feed");
            if (feed > 0 && feed + 1 < args.Length)
            {
                Run("XMLRss", () =>
                {
                    var rss = new XMLRss(args[feed + 1]);
                    Console.WriteLine("XMLRss.Title: " + rss.Title);
                    Console.WriteLine("XMLRss.Description: " + rss.Description);
                    foreach (XMLItem item in rss.Items)
                    {
                        Console.WriteLine("XMLItem: " + item.RealVersion + " " + item.Enclosure.URL);
                    }
                    return rss.Items.Count + " items";
                });
            }
            if (Array.IndexOf(args, "updates") > 0)
            {
                Run("ShowUpdateWindow", ShowUpdatesWindow);
            }
        }

        /// <summary>
        /// Opens the updates window; only where WPF runs, so its calls stay out of RunUpdates.
        /// </summary>
        private static void ShowUpdatesWindow()
        {
            DMUpdatesWindowController.ShowUpdateWindow();
        }

        /// <summary>
        /// Runs one call; one that stops at a hidden value says so, and the example goes on.
        /// </summary>
        private static void Run(string name, Action call)
        {
            Run(name, () =>
            {
                call();
                return "done";
            });
        }

        /// <summary>
        /// Runs one call and prints what it returns, or where it stopped.
        /// </summary>
        private static void Run(string name, Func<object> call)
        {
            try
            {
                Console.WriteLine(name + ": " + call());
            }
            catch (Exception e)
            {
                while (e.InnerException != null)
                {
                    e = e.InnerException;
                }
                Console.WriteLine(name + ": stopped: " + e.Message.Split('\n')[0]);
            }
        }
    }
}
