using System;

namespace Sony.PELVOVAN.Utility.Entertainment.SettingWizard
{
    /// <summary>
    /// 設定画面の種別。MisogiEXE の WizardType と同じ値。
    /// </summary>
    [Flags]
    public enum WizardType
    {
        NONE = 0x0000,
        MatureManger = 0x0001,
        EpgData = 0x0002,
        CMData = 0x0004,
        PhotoData = 0x0008,
        MusicData = 0x0010,
        ALL = 0x001f,
    }

    /// <summary>
    /// 戦国禊の結果。MisogiEXE の Failure, Success, Cancel, StartTwice に当たる。
    /// </summary>
    public enum ReturnValue : int
    {
        InvalidParameter = -1,
        VA_SETTING_SUCCESS = 0,
        VA_SETTING_CANCEL = 1,
        Twice = 3,
    }
}
