/*
 * Calls SettingWizard.Setting in this process on the fixture's UI thread, as another program
 * would. The extern alias api selects the assembly that defines the class, and the using alias
 * gives that class the name SettingWizard. Tests that expect the wizard to start point AppName at
 * the wizard executable under Out. Each answer starts at -2, so a call that never assigns it
 * cannot pass as 0 or -1.
 */
extern alias api;
using System.IO;
using Xunit;
using SettingWizard = api::Sony.PELVOVAN.Utility.Entertainment.SettingWizard.SettingWizard;

namespace Tests
{
    /// <summary>The Setting API called in this process, as another program calls it.</summary>
    public class SettingApiTests : Fixture
    {
        [Fact]
        public void VersionSettingStartsTheWizardAndReturnsItsAnswer()
        {
            SetPhotoCapability();
            // Mono takes a program's folder from its last slash, so the folder keeps one before "\SettingWizard.exe".
            SetValue(SETTING, "AppName", Out + @"/\SettingWizard.exe");
            SetValue(MARKER, "CP", "/tmp/old-pictures");
            int answer = -2;
            // The one-argument -v overload behaves like MisogiEXE -v: the marker's CP folder
            // becomes the photo folder and the key is removed.
            OnUiThread(delegate () { answer = new SettingWizard().Setting("-v"); });
            Assert.Equal(0, answer);
            Assert.Equal(new[] { "/tmp/old-pictures" }, SettingsFolders("PhotoData", "PhotoFolder"));
            Assert.False(KeyExists(MARKER));
        }

        [Fact]
        public void NotNeededReturnsZeroWithoutStarting()
        {
            int answer = -2;
            // Without a photo capability, step 8 needs no wizard, so the call returns 0 even
            // though no AppName is set.
            OnUiThread(delegate () { answer = new SettingWizard().Setting("X", 8); });
            Assert.Equal(0, answer);
        }

        [Fact]
        public void WizardEndingWithoutAnswerGivesItsExitCode()
        {
            SetPhotoCapability();
            SetValue(SETTING, "AppName", Out + @"/\SettingWizard.exe");
            // Here the stored result is reached through the two-argument overload with step 8 and
            // the stored name X, rather than through command-line switches.
            SetValue(SETTING + @"\Result", "X", 0);
            int answer = -2;
            OnUiThread(delegate () { answer = new SettingWizard().Setting("X", 8); });
            Assert.Equal(0, answer);
        }

        [Fact]
        public void WizardThatCannotStartAnswersFailure()
        {
            SetPhotoCapability();
            // AppName points into a folder that does not exist, so both the step call and the -v
            // call return -1.
            SetValue(SETTING, "AppName", Path.Combine(Out, "missing") + @"/\SettingWizard.exe");
            int answer = -2;
            int answerVersion = -2;
            OnUiThread(delegate ()
            {
                answer = new SettingWizard().Setting("X", 8);
                answerVersion = new SettingWizard().Setting("-v");
            });
            Assert.Equal(-1, answer);
            Assert.Equal(-1, answerVersion);
        }
    }
}
