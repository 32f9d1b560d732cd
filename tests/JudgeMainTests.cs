/*
 * Tests the start decision that JudgeMain.WhetherStartVOFS makes from a step to check and a forced
 * step, using the constants below as those step values. Each test sets state through the fixture's
 * helpers and then builds a fresh JudgeMain for every call, so each result reflects the state
 * written just before it. UnderJapanese wraps one call in the ja-JP UI culture, which the EPG and
 * MatureManager cases depend on.
 */
using System.Globalization;
using System.Threading;
using Sony.PELVOVAN.Utility.Entertainment.SettingWizard;
using Xunit;

namespace Tests
{
    /// <summary>The start rules of the 001 JudgeMain.WhetherStartVOFS.</summary>
    public class JudgeMainTests : Fixture
    {
        /// <summary>
        /// -1 marks no step: both arguments -1 start at once, while a real step with no forced step
        /// and no setup does not.
        /// </summary>
        private const int INVALID = -1;
        private const int MATURE = 1;
        private const int EPG = 2;
        private const int PHOTO = 8;

        private static bool UnderJapanese(int iReturnType, int iforceType)
        {
            // Saved so the finally block can restore it even if the call throws; otherwise ja-JP
            // would stay on this thread for every later test.
            CultureInfo culture = Thread.CurrentThread.CurrentUICulture;
            Thread.CurrentThread.CurrentUICulture = new CultureInfo("ja-JP");
            try
            {
                return new JudgeMain().WhetherStartVOFS(iReturnType, iforceType);
            }
            finally
            {
                Thread.CurrentThread.CurrentUICulture = culture;
            }
        }

        [Fact]
        public void BothInvalidStartsWithoutLookingAtAnything()
        {
            Assert.True(new JudgeMain().WhetherStartVOFS(INVALID, INVALID));
            Assert.False(new JudgeMain().WhetherStartVOFS(PHOTO, INVALID));
        }

        [Fact]
        public void PhotoStartsUntilItsStepIsChangedUnlessForced()
        {
            SetPhotoCapability();
            Assert.True(new JudgeMain().WhetherStartVOFS(PHOTO, INVALID));

            // Marking the photo step Change=TRUE turns the plain check false, yet passing the same
            // step as the forced one still answers true.
            WriteSettings("<Application><PhotoData Change=\"TRUE\" /></Application>");
            Assert.False(new JudgeMain().WhetherStartVOFS(PHOTO, INVALID));
            Assert.True(new JudgeMain().WhetherStartVOFS(PHOTO, PHOTO));
        }

        [Fact]
        public void EpgCountsOnlyUnderJapanese()
        {
            SetValue(CAPABILITY, "NSMgrEPG", 1);
            // With the same capability value set, the answer is false under the default culture
            // and true under ja-JP, so the culture alone decides this step.
            Assert.False(new JudgeMain().WhetherStartVOFS(EPG, INVALID));
            Assert.True(UnderJapanese(EPG, INVALID));
        }

        [Fact]
        public void MatureManagerForcedStartsEvenWhenChangedButPlainFollowsTheFile()
        {
            SetValue(IMPORT, "RecordedTVAnalog", 1);
            SetValue(CAPABILITY, "AlzMgrEPG", 1);
            Assert.True(UnderJapanese(MATURE, INVALID));

            WriteSettings("<Application><MatureManager Change=\"TRUE\" /></Application>");
            Assert.False(UnderJapanese(MATURE, INVALID));
            // A return type of 0 with MATURE forced still starts, so forcing overrides the Change
            // flag written just above.
            Assert.True(UnderJapanese(0, MATURE));
        }
    }
}
