using System.Collections.Generic;

namespace Sony.PELVOVAN.Utility.Entertainment.SettingWizard
{
    /// <summary>
    /// 前のバージョンのフォルダを引き継ぐ（-v）。
    /// </summary>
    static class VNPDo
    {
        /// <summary>
        /// Writes the folders that SetVNP read as the Music and Photo steps, leaving out the null
        /// and empty entries it adds for absent values.
        /// </summary>
        public static ReturnValue DoVNP(List<string> lsMusicFolder, List<string> lsPhotoFolder)
        {
            List<string> lsMusic = lsMusicFolder.FindAll(delegate (string s) { return !string.IsNullOrEmpty(s); });
            List<string> lsPhoto = lsPhotoFolder.FindAll(delegate (string s) { return !string.IsNullOrEmpty(s); });

            if (SilentDo.WriteSteps(WizardType.MusicData | WizardType.PhotoData, lsMusic, lsPhoto))
            {
                return ReturnValue.VA_SETTING_SUCCESS;
            }
            return ReturnValue.InvalidParameter;
        }
    }
}
