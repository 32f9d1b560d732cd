/*
 * Hosts a page-by-page settings wizard inside a parent form. On Load it asks JudgeMain, one flag
 * at a time in STEPS order, which pages to show, and takes the music and photo folder lists from
 * the caller or from the settings file. Back and Next move an index into that page list, and
 * ShowPage redraws from it; on the Photo and Music pages the list box edits the shared folder
 * lists in place. Finish ORs the shown pages into one flag value, writes them through
 * SilentDo.WriteSteps, records success in m_rvCode and closes the form. Per-title results are read
 * and written as DWORD values under the Result subkey. Button and page texts come from StringTable
 * fields, which stay null until StringTable.LoadStringResource runs.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Microsoft.Win32;

namespace Sony.PELVOVAN.Utility.Entertainment.SettingWizard
{
    /// <summary>
    /// 戦国禊の設定画面。設定が必要な種別ごとに１ページを表示する。
    /// </summary>
    public partial class SengokuControl : UserControl
    {
        /// <summary>
        /// The key that Program.WriteLog reads; the results are kept in its subkey Result.
        /// </summary>
        private const string REGISTRY_PATH = @"SOFTWARE\Sony Corporation\PELVOVAN Original Function Setting";
        /// <summary>
        /// Results are stored under REGISTRY_PATH\Result, one DWORD per title, with the title name
        /// as the value name.
        /// </summary>
        private const string RESULT_KEY = "Result";

        /// <summary>
        /// ページの順序。
        /// </summary>
        private static readonly WizardType[] STEPS = { WizardType.MatureManger, WizardType.EpgData, WizardType.CMData, WizardType.PhotoData, WizardType.MusicData };

        public Boolean m_Twice = false;
        public IntPtr m_Handle = IntPtr.Zero;
        /// <summary>
        /// Only buttonNext_Click changes this, to VA_SETTING_SUCCESS. Closing with Cancel leaves it
        /// at VA_SETTING_CANCEL.
        /// </summary>
        public ReturnValue m_rvCode = ReturnValue.VA_SETTING_CANCEL;

        private string m_strAppName = string.Empty;
        private string m_strUserName = null;
        /// <summary>
        /// Indexes m_lsPages, not STEPS. Page 1 is whichever page came second after filtering.
        /// </summary>
        private int m_iCurrentStep = 0;
        private List<WizardType> m_lsPages = new List<WizardType>();
        /// <summary>
        /// Null means the caller gave no list, and Load then fills it from the settings file. A
        /// list set through UserMusicFolder is the caller's own object, so Add and Remove change it
        /// directly.
        /// </summary>
        private List<string> m_lsMusicFolder = null;
        private List<string> m_lsPhotoFolder = null;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public SengokuControl()
        {
            InitializeComponent();
        }

        public bool IAzMgrInit { get; set; }
        public bool INSMgrInit { get; set; }
        public bool IAsyncInit { get; set; }

        /// <summary>
        /// 完了ボタンで親フォームを閉じたかどうか。
        /// </summary>
        public bool ControlExit { get; private set; }

        /// <summary>
        /// 表示する設定画面。
        /// </summary>
        public WizardType DisplaySteps { get; set; }

        /// <summary>
        /// 強制的に表示する設定画面。
        /// </summary>
        public WizardType ForceSteps { get; set; }

        /// <summary>
        /// 起動時に CurrentStep のページを開くかどうか。
        /// </summary>
        public bool StartWithPurview { get; set; }

        /// <summary>
        /// 現在開いているページ。
        /// </summary>
        public int CurrentStep
        {
            // A value set before Load survives Load only when StartWithPurview is true and the
            // value is within the page count.
            get { return m_iCurrentStep; }
            set { m_iCurrentStep = value; }
        }

        /// <summary>
        /// タイトル名。
        /// </summary>
        public string AppName
        {
            get { return m_strAppName; }
            set
            {
                // The heading is redrawn at once, so it works before Load because labelTitle
                // already exists after the constructor.
                m_strAppName = value;
                ShowHeading();
            }
        }

        /// <summary>
        /// ユーザー名。
        /// </summary>
        public string UserName
        {
            set
            {
                // There is no getter; the name only feeds the heading.
                m_strUserName = value;
                ShowHeading();
            }
        }

        /// <summary>
        /// ユーザーの音楽フォルダリスト。
        /// </summary>
        public List<string> UserMusicFolder
        {
            get { return m_lsMusicFolder; }
            set { m_lsMusicFolder = value; }
        }

        /// <summary>
        /// ユーザーの写真フォルダリスト。
        /// </summary>
        public List<string> UserPhotoFolder
        {
            get { return m_lsPhotoFolder; }
            set { m_lsPhotoFolder = value; }
        }

        /// <summary>
        /// 戦国禊の設定結果を返す。記録がなければ InvalidParameter。
        /// </summary>
        public ReturnValue GetSengokuMisogiSettingResult(string strAppName)
        {
            // Stays InvalidParameter (-1) when the key or the value is missing or the read throws.
            ReturnValue rvCode = ReturnValue.InvalidParameter;
            RegistryKey key = null;
            try
            {
                key = Registry.LocalMachine.OpenSubKey(REGISTRY_PATH + @"\" + RESULT_KEY, false);
                if (key != null && key.GetValue(strAppName) != null)
                {
                    // The stored DWORD is cast straight to the enum. For example, 3 gives Twice,
                    // and a number with no matching member is kept as that number.
                    rvCode = (ReturnValue)Convert.ToInt32(key.GetValue(strAppName));
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString());
            }
            if (key != null)
            {
                key.Close();
            }
            return rvCode;
        }

        /// <summary>
        /// 設定するタイトルを決める。
        /// </summary>
        public void SetSengokuMisogi(string strAppName)
        {
            AppName = strAppName;
        }

        /// <summary>
        /// 設定結果をタイトル名で記録する。
        /// </summary>
        public void WriteReturnValueToRegistry(int nRetValue)
        {
            RegistryKey key = null;
            try
            {
                // CreateSubKey opens the key, or creates it if absent. The value name is
                // m_strAppName as it stands at call time, so AppName is set first through
                // SetSengokuMisogi.
                key = Registry.LocalMachine.CreateSubKey(REGISTRY_PATH + @"\" + RESULT_KEY);
                key.SetValue(m_strAppName, nRetValue, RegistryValueKind.DWord);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString());
            }
            if (key != null)
            {
                key.Close();
            }
        }

        /// <summary>
        /// 親フォームを閉じてよいかを尋ねる。
        /// </summary>
        public bool CloseParentWindow()
        {
            // True only when the user answers Yes.
            return MessageBox.Show(this, StringTable.CANCEL_CONFIRM, StringTable.MISOGI_TITLE, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;
        }

        private void SengokuControl_Load(object sender, EventArgs e)
        {
            JudgeMain judgeMain = new JudgeMain();
            // Cleared so that a repeated Load does not append the pages twice.
            m_lsPages.Clear();
            // Each test passes only this step's bit of both masks. For example, with DisplaySteps
            // = PhotoData|MusicData (0x18) and ForceSteps = NONE, the PhotoData step passes (8, 0)
            // and EpgData passes (0, 0).
            foreach (WizardType step in STEPS)
            {
                // The launcher's own rule, asked step by step.
                if (judgeMain.WhetherStartVOFS((int)(DisplaySteps & step), (int)(ForceSteps & step)))
                {
                    m_lsPages.Add(step);
                }
            }

            // Folders not given with -i start from the settings file.
            List<string> lsMusicFolder = new List<string>();
            List<string> lsPhotoFolder = new List<string>();
            // The file is always read, but its lists replace only those the caller left null. An
            // empty list given by the caller is kept as it is.
            Program.ReadXML(judgeMain.GetXMLFileName(String.Empty), ref lsMusicFolder, ref lsPhotoFolder);
            if (m_lsMusicFolder == null)
            {
                m_lsMusicFolder = lsMusicFolder;
            }
            if (m_lsPhotoFolder == null)
            {
                m_lsPhotoFolder = lsPhotoFolder;
            }

            // Falls back to the first page otherwise. For example, a CurrentStep of 4 with two
            // pages becomes 0, and with no pages every index becomes 0.
            if (!StartWithPurview || m_iCurrentStep < 0 || m_iCurrentStep >= m_lsPages.Count)
            {
                m_iCurrentStep = 0;
            }
            // buttonNext's text is set in ShowPage instead, because it switches between Next and
            // Finish.
            buttonBack.Text = StringTable.BUTTON_BACK;
            buttonCancel.Text = StringTable.BUTTON_CANCEL;
            buttonAdd.Text = StringTable.BUTTON_ADD;
            buttonRemove.Text = StringTable.BUTTON_REMOVE;
            ShowPage();
        }

        private void ShowHeading()
        {
            // "Title" with user "User" gives "Title - User". A null or empty user gives just
            // "Title".
            labelTitle.Text = string.IsNullOrEmpty(m_strUserName) ? m_strAppName : m_strAppName + " - " + m_strUserName;
        }

        /// <summary>
        /// The folder list of the page shown, or null on a page without one.
        /// </summary>
        private List<string> PageFolders()
        {
            // The guard avoids indexing an empty page list.
            if (m_lsPages.Count == 0)
            {
                return null;
            }
            // Returns the shared list object itself, so callers that add or remove change the
            // stored folders.
            switch (m_lsPages[m_iCurrentStep])
            {
                case WizardType.PhotoData:
                    return m_lsPhotoFolder;
                case WizardType.MusicData:
                    return m_lsMusicFolder;
                default:
                    return null;
            }
        }

        private void ShowPage()
        {
            // With no pages, only the PAGE_NONE text is shown and Next acts as Finish.
            if (m_lsPages.Count == 0)
            {
                labelPage.Text = StringTable.PAGE_NONE;
            }
            else
            {
                switch (m_lsPages[m_iCurrentStep])
                {
                    case WizardType.MatureManger:
                        labelPage.Text = StringTable.PAGE_MATURE_MANAGER;
                        break;
                    case WizardType.EpgData:
                        labelPage.Text = StringTable.PAGE_EPG_DATA;
                        break;
                    case WizardType.CMData:
                        labelPage.Text = StringTable.PAGE_CM_DATA;
                        break;
                    case WizardType.PhotoData:
                        labelPage.Text = StringTable.PAGE_PHOTO_DATA;
                        break;
                    case WizardType.MusicData:
                        labelPage.Text = StringTable.PAGE_MUSIC_DATA;
                        break;
                }
            }

            List<string> lsFolder = PageFolders();
            listBoxFolder.Items.Clear();
            if (lsFolder != null)
            {
                listBoxFolder.Items.AddRange(lsFolder.ToArray());
            }
            // The chained assignment gives all three controls the same visibility, so the folder
            // buttons appear only on the Photo and Music pages.
            listBoxFolder.Visible = buttonAdd.Visible = buttonRemove.Visible = (lsFolder != null);
            buttonBack.Enabled = (m_iCurrentStep > 0);
            // With three pages, index 2 shows Finish. With no pages, 0 >= -1 also shows Finish.
            buttonNext.Text = (m_iCurrentStep >= m_lsPages.Count - 1) ? StringTable.BUTTON_FINISH : StringTable.BUTTON_NEXT;
        }

        private void buttonBack_Click(object sender, EventArgs e)
        {
            // ShowPage disables Back on the first page, so this button cannot move the index below
            // 0.
            m_iCurrentStep--;
            ShowPage();
        }

        private void buttonNext_Click(object sender, EventArgs e)
        {
            // Any page but the last just advances; the last page falls through to Finish.
            if (m_iCurrentStep < m_lsPages.Count - 1)
            {
                m_iCurrentStep++;
                ShowPage();
                return;
            }

            // Finish: every page shown is written as set.
            WizardType steps = WizardType.NONE;
            // For example, the Epg and Music pages give 0x02 | 0x10 = 0x12.
            foreach (WizardType step in m_lsPages)
            {
                steps |= step;
            }
            // With no pages, nothing is written, yet the result below still becomes success.
            if (steps != WizardType.NONE)
            {
                SilentDo.WriteSteps(steps, m_lsMusicFolder, m_lsPhotoFolder);
            }
            m_rvCode = ReturnValue.VA_SETTING_SUCCESS;
            // Set only here, so that a close through Finish can be told apart from a close through
            // Cancel.
            ControlExit = true;
            FindForm().Close();
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            // Leaves m_rvCode unchanged and writes no settings.
            FindForm().Close();
        }

        private void buttonAdd_Click(object sender, EventArgs e)
        {
            using (FolderBrowserDialog dialog = new FolderBrowserDialog())
            {
                // The Add button is visible only when PageFolders returns a list. A path already
                // in the list is skipped by List.Contains, which compares with case-sensitive
                // string equality.
                if (dialog.ShowDialog(this) == DialogResult.OK && !PageFolders().Contains(dialog.SelectedPath))
                {
                    PageFolders().Add(dialog.SelectedPath);
                    // Refilling the list box from the list keeps its indexes matching the list's
                    // order, which buttonRemove_Click relies on.
                    ShowPage();
                }
            }
        }

        private void buttonRemove_Click(object sender, EventArgs e)
        {
            // SelectedIndex is -1 when nothing is selected. Otherwise it equals the position in
            // the shared list, because ShowPage fills the list box in list order.
            if (listBoxFolder.SelectedIndex >= 0)
            {
                PageFolders().RemoveAt(listBoxFolder.SelectedIndex);
                ShowPage();
            }
        }
    }
}
