/*
 * Runs SettingWizardMain's Program.Main in this process through reflection for the form tests, and
 * as a separate process through the fixture's Run for the silent, setup, version, stored-result
 * and logger runs. While Main runs on the fixture's UI thread, RunMain's WinForms timer polls the
 * open forms. Any other visible form gets Yes. The wizard form gets the test's script once, queued
 * with BeginInvoke. Find, Shown and Pages read the form's controls and the SengokuControl's
 * private page list, so the tests can check which steps show, which folders each page lists, and
 * what a finish or a cancel writes and returns.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Win32;
using Sony.PELVOVAN.Utility.Entertainment.SettingWizard;
using Xunit;

namespace Tests
{
    /// <summary>SettingWizardMain.exe: its Main in this process for the form, as a process for the rest.</summary>
    public class WizardTests : Fixture
    {
        /// <summary>
        /// The assembly is reached through FormSengokuMisogi so that Program can be looked up by
        /// its full name when RunMain invokes its non-public Main.
        /// </summary>
        private static readonly Assembly Wizard = typeof(FormSengokuMisogi).Assembly;

        /// <summary>
        /// Runs Program.Main with args; once the form shows, script acts on it, and a message box
        /// that opens later is answered Yes. -x lets a run follow an earlier one in this process,
        /// whose named mutex may still exist.
        /// </summary>
        private static int RunMain(Action<FormSengokuMisogi> script, params string[] args)
        {
            // Starts at -2, so a run that never assigns it cannot match the 0, 1 or -1 the tests
            // expect.
            int result = -2;
            OnUiThread(delegate ()
            {
                // Keeps the script to a single run, because the timer goes on ticking while the
                // wizard stays visible.
                bool bDone = false;
                Timer timer = new Timer();
                // A WinForms timer ticks on the UI thread inside Main's message loop, so every 300
                // ms the handler can touch the forms directly.
                timer.Interval = 300;
                timer.Tick += delegate (object sender, EventArgs e)
                {
                    foreach (Form form in Application.OpenForms)
                    {
                        // Checked before the wizard, so a dialog the script opened is answered
                        // first; setting DialogResult on a modal form closes it with that result.
                        if (!(form is FormSengokuMisogi) && form.Visible)
                        {
                            form.DialogResult = DialogResult.Yes;
                            return;
                        }
                    }
                    foreach (Form form in Application.OpenForms)
                    {
                        if (form is FormSengokuMisogi && form.Visible && !bDone)
                        {
                            bDone = true;
                            // Run after the tick: the timer does not tick again while its handler
                            // waits in a message box.
                            FormSengokuMisogi wizard = (FormSengokuMisogi)form;
                            form.BeginInvoke((MethodInvoker)delegate () { script(wizard); });
                            return;
                        }
                    }
                };
                timer.Start();
                // Main is static and non-public, so these binding flags are needed, and it is
                // invoked with a null target.
                MethodInfo main = Wizard.GetType("Sony.PELVOVAN.Utility.Entertainment.SettingWizard.Program").GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static);
                List<string> all = new List<string>(args);
                all.Add("-x");
                // Invoke returns only when Main does, so the timer's ticks, handled on this thread
                // in the meantime, drive the script; the returned int is the run's exit code.
                result = (int)main.Invoke(null, new object[] { all.ToArray() });
                timer.Dispose();
            });
            return result;
        }

        private static Control Find(Form form, string name)
        {
            // Searches nested controls as well and takes the first match; a name that is not found
            // throws, because the array is empty.
            return form.Controls.Find(name, true)[0];
        }

        private static List<string> Shown(Form form)
        {
            List<string> items = new List<string>();
            foreach (object item in ((ListBox)Find(form, "listBoxFolder")).Items)
            {
                // The cast assumes the list box holds strings, each one a folder path as shown.
                items.Add((string)item);
            }
            return items;
        }

        /// <summary>The steps whose pages the form shows, read as the form is shown.</summary>
        private static string Pages(WizardType display, WizardType force)
        {
            string pages = null;
            RunMain(delegate (FormSengokuMisogi form)
            {
                // m_lsPages is read through reflection as a List<WizardType>, and joining it
                // prints the enum names, for example "PhotoData,MusicData" when both pages show.
                pages = string.Join(",", (List<WizardType>)typeof(SengokuControl).GetField("m_lsPages", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form.SubSengokuControl));
                // Cancel closes the form, so Main returns and RunMain can give back its result.
                form.SubSengokuControl.buttonCancel.PerformClick();
            }, "-d" + (int)display, "-f" + (int)force);
            return pages;
        }

        [Fact]
        public void FinishWritesThePagesShownAndCancelAnswersCancel()
        {
            SetPhotoCapability();
            SetMusicCapability();
            WriteSettings("<Application><PhotoData><PhotoFolder>/srv/pictures</PhotoFolder></PhotoData></Application>");
            List<string> photo = null;
            List<string> buttons = new List<string>();
            int answer = RunMain(delegate (FormSengokuMisogi form)
            {
                photo = Shown(form);
                buttons.Add(Find(form, "buttonNext").Text);
                ((Button)Find(form, "buttonNext")).PerformClick();
                buttons.Add(Find(form, "buttonNext").Text);
                ((Button)Find(form, "buttonNext")).PerformClick();
            }, "-d24");
            Assert.Equal(0, answer);
            Assert.Equal(new[] { "/srv/pictures" }, photo);
            Assert.Equal(new[] { "Next >", "Finish" }, buttons);
            Assert.Equal(new[] { "/srv/pictures" }, SettingsFolders("PhotoData", "PhotoFolder"));
            // The music page was shown but listed no folder, so its settings list stays empty.
            Assert.Empty(SettingsFolders("MusicData", "MusicFolder"));

            // Cancelling answers 1, where finishing answered 0.
            answer = RunMain(delegate (FormSengokuMisogi form) { form.SubSengokuControl.buttonCancel.PerformClick(); }, "-d24", "-f24");
            Assert.Equal(1, answer);
        }

        [Fact]
        public void PagesFollowDisplayForceAndChangedSteps()
        {
            SetPhotoCapability();
            SetMusicCapability();
            Assert.Equal("PhotoData", Pages(WizardType.PhotoData, WizardType.NONE));
            // A display of NONE shows every capable step, here photo and then music.
            Assert.Equal("PhotoData,MusicData", Pages(WizardType.NONE, WizardType.NONE));

            WriteSettings("<Application><PhotoData Change=\"TRUE\" /></Application>");
            // Once photo is marked changed, ALL leaves it out unless photo is also forced, as the
            // next line shows.
            Assert.Equal("MusicData", Pages(WizardType.ALL, WizardType.NONE));
            Assert.Equal("PhotoData,MusicData", Pages(WizardType.ALL, WizardType.PhotoData));

            // With the capability key gone, no step qualifies, so the joined page list is an empty
            // string.
            Registry.LocalMachine.DeleteSubKeyTree(CAPABILITY);
            Assert.Equal("", Pages(WizardType.ALL, WizardType.NONE));
        }

        [Fact]
        public void FolderFileGivesThePagesTheirListsAndIsDeleted()
        {
            SetPhotoCapability();
            SetMusicCapability();
            string file = Path.GetTempFileName();
            File.WriteAllText(file, "<FolderPath><MusicFolder>/srv/music</MusicFolder><PhotoFolder>/srv/photo</PhotoFolder></FolderPath>");
            List<string> photo = null;
            List<string> music = null;
            RunMain(delegate (FormSengokuMisogi form)
            {
                photo = Shown(form);
                ((Button)Find(form, "buttonNext")).PerformClick();
                music = Shown(form);
                form.SubSengokuControl.buttonCancel.PerformClick();
            }, "-d24", "-i" + file);
            Assert.Equal(new[] { "/srv/photo" }, photo);
            Assert.Equal(new[] { "/srv/music" }, music);
            Assert.False(File.Exists(file));
        }

        [Fact]
        public void SilentRunWritesTheFoldersOfItsFile()
        {
            string file = Path.GetTempFileName();
            List<string> listMusic = new List<string> { "/srv/music" };
            List<string> listPhoto = new List<string> { "/srv/photo", "/srv/video" };
            // WriteXML produces the file that -z reads; the photo list holds two paths, so the
            // comparison also checks their order.
            new JudgeMain().WriteXML(file, listMusic, listPhoto);
            Assert.Equal(0, Run("SettingWizardMain.exe", "-z" + file));
            Assert.Equal(listPhoto, SettingsFolders("PhotoData", "PhotoFolder"));
            Assert.Equal(listMusic, SettingsFolders("MusicData", "MusicFolder"));
            Assert.False(File.Exists(file));
        }

        [Fact]
        public void SetupRunWritesTheShellFoldersThroughTheHelper()
        {
            List<string> listPhoto = new List<string>();
            List<string> listMusic = new List<string>();
            // GetRegistryFolders fills both lists by ref, and they serve as the folders the -t run
            // is expected to write.
            new JudgeMain().GetRegistryFolders(ref listPhoto, ref listMusic);
            Assert.Contains(Environment.GetFolderPath(Environment.SpecialFolder.MyPictures), listPhoto);

            Assert.Equal(0, Run("SettingWizardMain.exe", "-t"));
            // The helper writes the settings file, so the test polls until the file exists rather
            // than checking as soon as Run returns.
            Assert.True(WaitFor(delegate () { return File.Exists(SettingsFile); }));
            Assert.Equal(listPhoto, SettingsFolders("PhotoData", "PhotoFolder"));
            Assert.Equal(listMusic, SettingsFolders("MusicData", "MusicFolder"));

            // A local application data folder whose path holds a space.
            File.Delete(SettingsFile);
            // The Guid keeps the folder unique, and the space in its name checks that -t still
            // writes the settings from such a path.
            string data = Path.Combine(Path.GetTempPath(), "local data " + Guid.NewGuid());
            Directory.CreateDirectory(data);
            // The child run inherits this variable, which Mono uses as the local application data
            // folder, so FolderPath.xml is placed under data.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", data);
            try
            {
                Assert.Equal(0, Run("SettingWizardMain.exe", "-t"));
                Assert.True(WaitFor(delegate () { return File.Exists(SettingsFile); }));
                Assert.Equal(listPhoto, SettingsFolders("PhotoData", "PhotoFolder"));
                // FolderPath.xml in that folder is expected to be removed once the helper has
                // finished.
                Assert.True(WaitFor(delegate () { return !File.Exists(Path.Combine(data, "FolderPath.xml")); }));
            }
            finally
            {
                // Cleared and removed in finally, so later tests run with the default folder.
                Environment.SetEnvironmentVariable("XDG_DATA_HOME", null);
                Directory.Delete(data, true);
            }
        }

        [Fact]
        public void VersionRunAdoptsTheMarkerKeyFoldersAndDeletesIt()
        {
            SetValue(MARKER, "CM", "/old/music");
            SetValue(MARKER, "CP", "/old/pictures");
            // No capability is set, yet -v still moves CM and CP into the music and photo folders
            // and deletes the key.
            Assert.Equal(0, Run("SettingWizardMain.exe", "-v"));
            Assert.Equal(new[] { "/old/pictures" }, SettingsFolders("PhotoData", "PhotoFolder"));
            Assert.Equal(new[] { "/old/music" }, SettingsFolders("MusicData", "MusicFolder"));
            Assert.False(KeyExists(MARKER));
        }

        [Fact]
        public void StoredZeroResultEndsAtOnce()
        {
            SetPhotoCapability();
            SetValue(SETTING + @"\Result", "X", 0);
            // A stored result of 0 under Result\X ends this run with 0 before any page is shown.
            Assert.Equal(0, Run("SettingWizardMain.exe", "-aX", "-d8"));
        }

        [Fact]
        public void LoggerWritesTheEnterLine()
        {
            // The log name is appended to the folder path itself rather than placed inside that
            // folder.
            string log = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "-Sony-PELVOVAN-Utiltiy-Misogi.log";
            File.Delete(log);
            SetValue(SETTING, "RegistryLogger", "TRUE");
            // With RegistryLogger set to TRUE, even a -z run on a file that does not exist writes
            // the Enter line.
            Run("SettingWizardMain.exe", "-z/nonexistent.xml");
            Assert.Contains("[Misogi] Enter", File.ReadAllText(log));
            File.Delete(log);
        }
    }
}
