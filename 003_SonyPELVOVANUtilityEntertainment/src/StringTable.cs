/*
 * Holds the interface texts in static fields, which stay null until LoadStringResource copies each
 * one by name from the assembly's resource manager. SengokuControl reads these fields at Load and
 * on every page change, so the loader has to run before the control is shown.
 */
namespace Sony.PELVOVAN.Utility.Entertainment.SettingWizard
{
    /// <summary>
    /// 画面に表示する文字列。Properties/Resources.resx から読み込む。
    /// </summary>
    static class StringTable
    {
        public static string MISOGI_TITLE;
        public static string BUTTON_BACK;
        public static string BUTTON_NEXT;
        public static string BUTTON_FINISH;
        public static string BUTTON_CANCEL;
        public static string BUTTON_ADD;
        public static string BUTTON_REMOVE;
        public static string PAGE_MATURE_MANAGER;
        public static string PAGE_EPG_DATA;
        public static string PAGE_CM_DATA;
        public static string PAGE_PHOTO_DATA;
        public static string PAGE_MUSIC_DATA;
        public static string PAGE_NONE;
        public static string CANCEL_CONFIRM;

        /// <summary>
        /// 文字列リソースを読み込む。
        /// </summary>
        public static void LoadStringResource()
        {
            // GetString looks names up for the current UI culture and returns null for a name that
            // is absent, so a missing resource leaves its field null instead of throwing.
            System.Resources.ResourceManager rm = Properties.Resources.ResourceManager;
            MISOGI_TITLE = rm.GetString("MISOGI_TITLE");
            BUTTON_BACK = rm.GetString("BUTTON_BACK");
            BUTTON_NEXT = rm.GetString("BUTTON_NEXT");
            BUTTON_FINISH = rm.GetString("BUTTON_FINISH");
            BUTTON_CANCEL = rm.GetString("BUTTON_CANCEL");
            BUTTON_ADD = rm.GetString("BUTTON_ADD");
            BUTTON_REMOVE = rm.GetString("BUTTON_REMOVE");
            PAGE_MATURE_MANAGER = rm.GetString("PAGE_MATURE_MANAGER");
            PAGE_EPG_DATA = rm.GetString("PAGE_EPG_DATA");
            PAGE_CM_DATA = rm.GetString("PAGE_CM_DATA");
            PAGE_PHOTO_DATA = rm.GetString("PAGE_PHOTO_DATA");
            PAGE_MUSIC_DATA = rm.GetString("PAGE_MUSIC_DATA");
            PAGE_NONE = rm.GetString("PAGE_NONE");
            CANCEL_CONFIRM = rm.GetString("CANCEL_CONFIRM");
        }
    }
}
