/*
 * Runs MisogiEXE.exe as a separate process through the fixture's Run helper, then checks its exit
 * code and what it leaves behind in the settings and the marker key. The marker key is deleted
 * both when no wizard is needed and on the -v path, and on the -v path its CP folder becomes the
 * photo folder.
 */
using Xunit;

namespace Tests
{
    /// <summary>MisogiEXE.exe as its users start it.</summary>
    public class MisogiEXETests : Fixture
    {
        [Fact]
        public void NoWizardNeededDeletesTheMarkerKeyAndAnswersZero()
        {
            // SetPhotoCapability is not called here, so -d8 ends with 0 and still removes the
            // marker key.
            SetValue(MARKER, "CP", "/tmp/old-pictures");
            Assert.Equal(0, Run("MisogiEXE.exe", "-d8"));
            Assert.False(KeyExists(MARKER));
        }

        [Fact]
        public void VersionRunStartsTheWizardAndReturnsItsAnswer()
        {
            SetPhotoCapability();
            SetValue(MARKER, "CP", "/tmp/old-pictures");
            Assert.Equal(0, Run("MisogiEXE.exe", "-v"));
            Assert.Equal(new[] { "/tmp/old-pictures" }, SettingsFolders("PhotoData", "PhotoFolder"));
            Assert.False(KeyExists(MARKER));
        }

        [Fact]
        public void WizardEndingWithoutAnswerGivesItsExitCode()
        {
            // A stored result of 0 ends the wizard at once with 0, and it posts nothing.
            SetPhotoCapability();
            SetValue(SETTING + @"\Result", "X", 0);
            Assert.Equal(0, Run("MisogiEXE.exe", "-d8", "-aX"));
        }
    }
}
