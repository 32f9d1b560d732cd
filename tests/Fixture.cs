using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Microsoft.Win32;
using Sony.PELVOVAN.Utility.Entertainment.SettingWizard;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Each test starts and ends with no capability values, marker key, results or settings file.
    /// make test points MONO_REGISTRY_PATH at a fresh folder.
    /// </summary>
    public abstract class Fixture : IDisposable
    {
        public const string CAPABILITY = @"SOFTWARE\Sony Corporation\VCM Manager Setting\Capability";
        public const string IMPORT = CAPABILITY + @"\Import";
        public const string SETTING = @"SOFTWARE\Sony Corporation\PELVOVAN Original Function Setting";
        public const string MARKER = @"SOFTWARE\{082B9517-6324-4f67-B44F-4E06FF5F030B}";
        public static readonly string Out = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "out"));
        public static readonly string SettingsFile = new JudgeMain().GetXMLFileName(string.Empty);

        protected Fixture()
        {
            Clean();
        }

        public void Dispose()
        {
            Clean();
        }

        private static void Clean()
        {
            Registry.LocalMachine.DeleteSubKeyTree(@"SOFTWARE\Sony Corporation", false);
            Registry.LocalMachine.DeleteSubKeyTree(MARKER, false);
            File.Delete(SettingsFile);
        }

        public static void SetValue(string key, string name, object value)
        {
            using (RegistryKey k = Registry.LocalMachine.CreateSubKey(key))
            {
                k.SetValue(name, value);
            }
        }

        public static bool KeyExists(string key)
        {
            using (RegistryKey k = Registry.LocalMachine.OpenSubKey(key))
            {
                return k != null;
            }
        }

        /// <summary>The values that make the Photo step needed.</summary>
        public static void SetPhotoCapability()
        {
            SetValue(IMPORT, "StillImage", 1);
            SetValue(CAPABILITY, "AlzMgrImage", 1);
        }

        /// <summary>The values that make the Music step needed.</summary>
        public static void SetMusicCapability()
        {
            SetValue(IMPORT, "Music", 1);
            SetValue(CAPABILITY, "AlzMgrMusic", 1);
        }

        public static void WriteSettings(string xml)
        {
            File.WriteAllText(SettingsFile, xml);
        }

        /// <summary>The folders the settings file holds under the step's element, null without it.</summary>
        public static List<string> SettingsFolders(string step, string folder)
        {
            System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
            doc.Load(SettingsFile);
            System.Xml.XmlElement element = (System.Xml.XmlElement)doc.DocumentElement.SelectSingleNode(step + "[@Change='TRUE']");
            if (element == null)
            {
                return null;
            }
            List<string> folders = new List<string>();
            foreach (System.Xml.XmlNode node in element.SelectNodes(folder))
            {
                folders.Add(node.InnerText);
            }
            return folders;
        }

        /// <summary>Runs a program of out/ under mono from out/ and answers its exit code; one that hangs is killed.</summary>
        public static int Run(string exe, params string[] args)
        {
            string arguments = "\"" + Path.Combine(Out, exe) + "\"";
            foreach (string arg in args)
            {
                arguments += " \"" + arg + "\"";
            }
            ProcessStartInfo info = new ProcessStartInfo("mono", arguments);
            info.UseShellExecute = false;
            info.WorkingDirectory = Out;
            info.RedirectStandardOutput = true;
            using (Process p = Process.Start(info))
            {
                p.OutputDataReceived += delegate (object sender, DataReceivedEventArgs e) { };
                p.BeginOutputReadLine();
                if (!p.WaitForExit(60000))
                {
                    p.Kill();
                    Assert.Fail(exe + " did not end");
                }
                return p.ExitCode;
            }
        }

        /// <summary>Runs action on a thread of its own, as WinForms wants, and waits for it.</summary>
        public static void OnUiThread(Action action)
        {
            Exception error = null;
            Thread thread = new Thread(delegate ()
            {
                try
                {
                    action();
                }
                catch (Exception e)
                {
                    error = e;
                }
            });
            thread.SetApartmentState(ApartmentState.STA);
            // A thread that hangs must not keep the test run alive.
            thread.IsBackground = true;
            thread.Start();
            Assert.True(thread.Join(60000), "the UI thread did not end");
            if (error != null)
            {
                throw new Exception("on the UI thread", error);
            }
        }

        /// <summary>Waits up to a minute for condition to hold.</summary>
        public static bool WaitFor(Func<bool> condition)
        {
            for (int i = 0; i < 600 && !condition(); i++)
            {
                Thread.Sleep(100);
            }
            return condition();
        }
    }
}
