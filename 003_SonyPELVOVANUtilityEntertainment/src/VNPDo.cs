using System.Collections.Generic;

namespace Sony.PELVOVAN.Utility.Entertainment.SettingWizard
{
    /// <summary>
    /// 前のバージョンのフォルダを引き継ぐ（-v）。
    /// </summary>
    static class VNPDo
    {
        /// <summary>
        /// Writes the folders that SetVNP read as the Music and Photo steps.
        /// </summary>
        public static ReturnValue DoVNP(List<string> lsMusicFolder, List<string> lsPhotoFolder)
        {
            if (SilentDo.WriteSteps(WizardType.MusicData | WizardType.PhotoData, lsMusicFolder, lsPhotoFolder))
            {
                return ReturnValue.VA_SETTING_SUCCESS;
            }
            return ReturnValue.InvalidParameter;
        }
    }
}
