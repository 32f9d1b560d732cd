/*
 * Decides from registry capability values, the UI culture and a shared XML file whether a settings
 * wizard should be shown for the requested page kinds, and if so starts an external wizard
 * executable and blocks until it answers. The Setting overloads turn page numbers into ReturnType
 * bitmasks and ask JudgeMain.WhetherStartVOFS. When it says yes, they create a never-shown
 * WaitFrm, pass its window handle on the wizard's command line, and sleep and pump messages until
 * the wizard posts its answer or exits. The result is the wizard's posted value, its exit code, 0
 * when no wizard is needed, or -1 when it cannot be started.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;

namespace Sony.PELVOVAN.Utility.Entertainment.SettingWizard
{
    /// <summary>
    /// Stateless apart from the registry, the log file and the wizard process; every call builds
    /// its own JudgeMain and WaitFrm.
    /// </summary>
    public class SettingWizard
    {
        /// <summary>
        /// Writes one timestamped line only when the RegistryLogger value under the HKLM setting
        /// key reads "TRUE" in any letter case. The log name is appended to the
        /// LocalApplicationData path with no separator, so the file lands in that folder's parent
        /// with a name that starts with the folder's own name.
        /// </summary>
        private static void WriteLog(string logData)
        {
            const string RegLogKeyPath = @"SOFTWARE\Sony Corporation\PELVOVAN Original Function Setting";
            RegistryKey registrykey = null;
            registrykey = Registry.LocalMachine.OpenSubKey(RegLogKeyPath, false);
            if (registrykey != null && registrykey.GetValue("RegistryLogger") != null)
            {
                if (registrykey.GetValue("RegistryLogger").ToString().ToUpper() == "TRUE")
                {
                    // The stamp is DateTime's default culture string, which has whole seconds,
                    // then "." and the unpadded millisecond count: 5 ms gives ".5" and 250 ms
                    // gives ".250".
                    DateTime sttime = System.DateTime.Now;
                    string strAppname = "Misogi";
                    string eventlogDir = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                    string datapath = eventlogDir + "-Sony-PELVOVAN-Utiltiy-" + strAppname + ".log";
                    // Appended entries start with an empty line, so after the first entry each one
                    // is set apart by a blank line.
                    if (!System.IO.File.Exists(datapath))
                    {
                        try
                        {
                            using (System.IO.StreamWriter file = System.IO.File.CreateText(datapath))
                            {
                                file.Write(sttime);
                                file.Write(".");
                                file.Write(sttime.Millisecond);
                                file.Write(" ");
                                file.WriteLine(logData);
                            }
                        }
                        catch (Exception e)
                        {
                            // A failed file write is reported only on the console and is not
                            // raised to the caller.
                            System.Console.WriteLine("Open File false . " + e);
                        }

                    }
                    else
                    {
                        try
                        {
                            using (System.IO.StreamWriter file = System.IO.File.AppendText(datapath))
                            {
                                file.WriteLine();
                                file.Write(sttime);
                                file.Write(".");
                                file.Write(sttime.Millisecond);
                                file.Write(" ");
                                file.WriteLine(logData);
                            }
                        }
                        catch (Exception e)
                        {
                            System.Console.WriteLine("Open File false . " + e);
                        }
                    }
                }
            }
            // The key is closed whether or not logging was enabled.
            if (registrykey != null)
            {
                registrykey.Close();
            }

        }

        /// <summary>
        /// Opens HKLM\path writable and removes the subkey name with everything under it. Returns
        /// false only when opening or deleting throws, for example when the subkey does not exist.
        /// A missing parent key returns true with nothing deleted.
        /// </summary>
        private static bool DeleteRegistryKey(string path, string name)
        {
            bool bResult = true;

            RegistryKey key = null;

            try
            {
                key = Registry.LocalMachine.OpenSubKey(path, true);
                if (key != null)
                {
                    key.DeleteSubKeyTree(name);
                }
            }
            catch
            {
                bResult = false;
            }

            if (key != null)
            {
                key.Close();
            }

            return bResult;
        }

        /// <summary>
        /// 設定のきっかけとなるアプリケーションの名称と起動ページ指示
        /// </summary>
        public Int32 Setting(string strApplicationName, Int32 displayPage, Int32 forcePage)
        {
            // A page value of 0 or less becomes -1, the "not given" marker JudgeMain expects.
            // Setting("x", 0, 0) gives -1 and -1, so the wizard starts without any registry check.
            // Setting("x", 4, 0) checks only CMData with nothing forced. The command line below
            // still carries the raw displayPage and forcePage, such as -d0 -f0.
            WriteLog("[StartDll] Enter");
            const Int32 INVALID = -1;
            Int32 iReturnType = displayPage > 0 ? displayPage : INVALID;
            Int32 iforceType = forcePage > 0 ? forcePage : INVALID;

            JudgeMain judgeMain = new JudgeMain();

            if (!judgeMain.WhetherStartVOFS(iReturnType, iforceType))
            {
                WriteLog("[StartDll] Leave");
                // Nothing needs setting, so 0 is returned and no process or window is created.
                return 0;
            }

            //終了時のメッセージをUSERDATAに残すため、WMをオープンで使用
            WaitFrm waitfrmwindow = new WaitFrm();

            // Reading waitfrmwindow.Handle while building the arguments creates the window on this
            // thread. That window must exist before the wizard starts, and its messages are only
            // dispatched by the DoEvents loop on this same thread.
            string strRegLocalMachine = @"SOFTWARE\Sony Corporation\PELVOVAN Original Function Setting";

            Process p = new Process();

            // The wizard gets this window's handle after -h and posts EXIT_CODE_NOTIFY to it, with
            // its answer in wParam, to end the wait loop below.
            String strArgument = " -h" + waitfrmwindow.Handle + " -a" + "\"" + strApplicationName + "\"" + " -d" + displayPage + " -f" + forcePage;

            // This reader returns null on any failure. Trim then throws inside the try below, so a
            // missing AppName value also ends in the -1 return.
            string strPath = ReadFromRegistryLocal(strRegLocalMachine, "AppName");

            try
            {
                strPath = strPath.Trim('\"');
                // Keeps all but the last 18 characters of the unquoted AppName value as the
                // wizard's folder, so a 40-character value keeps its first 22 characters. A value
                // shorter than 18 characters throws ArgumentOutOfRangeException and leads to the
                // -1 return.
                string strPathVOFS = strPath.Substring(0, strPath.Length - 18);   //インストール時点のパス

                p.StartInfo.FileName = strPathVOFS + @"\SettingWizardMain.exe";
                p.StartInfo.WorkingDirectory = strPathVOFS;
                p.StartInfo.Arguments = strArgument;
                p.Start();
            }
            catch (Exception e)
            {
                e.ToString();
                // A missing or short AppName value, or a wizard that cannot be started: no answer
                // will come.
                p.Dispose();
                waitfrmwindow.Dispose();
                return INVALID;
            }
            //終了コードが返るまで待つ
            bool bExited = false;
            // Polls about every 50 ms. The loop ends as soon as either the posted message has set
            // bCanExit or the process is seen to have exited.
            while (!waitfrmwindow.bCanExit && !bExited)
            {
                // Read before pumping, so a message posted just before the end is still seen.
                bExited = p.HasExited;
                Thread.Sleep(50);
                Application.DoEvents();
            }
            // The code the wizard sent in the message; a wizard that ended without one answers
            // with its exit code.
            Int32 iExitCode = waitfrmwindow.bCanExit ? waitfrmwindow.iExitCode : p.ExitCode;
            // ExitCode was already read. Disposing releases the process handle and destroys the
            // wait window, after which neither can be queried.
            p.Dispose();
            waitfrmwindow.Dispose();

            WriteLog("[StartDll] Leave");

            return iExitCode;
        }
        /// <summary>
        /// 設定無しで起動する
        /// </summary>
        /// <returns></returns>
        public Int32 Setting(string strApplicationName)
        {
            // Only the argument "-v", in any letter case, takes its own path. Any other name goes
            // to the three-argument overload with all pages requested and nothing forced.
            const string KEY_NAME = "{082B9517-6324-4f67-B44F-4E06FF5F030B}";
            const string REG_FAMILY = "SOFTWARE";
            const Int32 INVALID = -1;

            //vaofsidではなく、vaofs.exeが実行ファイルから起動された場合　削除する必要がある
            if (strApplicationName.ToLower().CompareTo("-v") == 0)
            {
                WriteLog("[StartDll] Enter");

                JudgeMain judgeMain = new JudgeMain();

                // All (31) with Dummy (0): 0 is not -1, so rforce is set to Dummy, every page kind
                // is checked and none is forced.
                if (!judgeMain.WhetherStartVOFS(Convert.ToInt32(ReturnType.All), Convert.ToInt32(ReturnType.Dummy)))
                {
                    // When no page needs setting, HKLM\SOFTWARE\KEY_NAME is deleted with its whole
                    // tree before returning 0; the success flag is ignored.
                    DeleteRegistryKey(REG_FAMILY, KEY_NAME);
                    WriteLog("[StartDll] Leave");
                    return 0;
                }

                WaitFrm waitfrmwindow = new WaitFrm();

                string strRegLocalMachine = @"SOFTWARE\Sony Corporation\PELVOVAN Original Function Setting";
                Process p = new Process();

                // In this mode only the wait window's handle and the -v flag go to the wizard; no
                // application name or page numbers are passed.
                string strArgument = " -h" + waitfrmwindow.Handle + " -v";
                string strPath = ReadFromRegistryLocal(strRegLocalMachine, "AppName");

                try
                {
                    strPath = strPath.Trim('\"');
                    string strPathVOFS = strPath.Substring(0, strPath.Length - 18);   //インストール時点のパス

                    p.StartInfo.FileName = strPathVOFS + @"\SettingWizardMain.exe";
                    p.StartInfo.WorkingDirectory = strPathVOFS;
                    p.StartInfo.Arguments = strArgument;
                    p.Start();
                }
                catch (Exception e)
                {
                    e.ToString();
                    p.Dispose();
                    waitfrmwindow.Dispose();
                    return INVALID;
                }
                //終了コードが返るまで待つ
                bool bExited = false;
                while (!waitfrmwindow.bCanExit && !bExited)
                {
                    bExited = p.HasExited;
                    Thread.Sleep(50);
                    Application.DoEvents();
                }
                Int32 iExitCode = waitfrmwindow.bCanExit ? waitfrmwindow.iExitCode : p.ExitCode;
                p.Dispose();
                waitfrmwindow.Dispose();

                WriteLog("[StartDll] Leave");

                return iExitCode;
            }
            else
            {
                // forcePage 0 becomes -1 in the called overload while displayPage stays 31, which
                // gives the same checks as the -v path above.
                return this.Setting(strApplicationName, Convert.ToInt32(ReturnType.All), 0);
            }
        }

        public Int32 Setting(string strApplicationName, Int32 displayPage)
        {
            // A forcePage of 0 means no forced page, so only displayPage selects what is checked.
            return this.Setting(strApplicationName, displayPage, 0);
        }

        /// <summary>
        /// ローカルマシン上のキーから値を取得する
        /// </summary>
        /// <param name="path">ローカルマシンの相対パス</param>
        /// <param name="name">値の名前</param>
        /// <returns>値</returns>
        private string ReadFromRegistryLocal(string path, string name)
        {
            // Returns null when the key or value is missing, because ToString on a null GetValue
            // result throws and the exception is only printed. JudgeMain's reader of the same name
            // returns "0" instead.
            RegistryKey key = null;
            string strValue = null;

            try
            {
                key = Registry.LocalMachine.OpenSubKey(path, false);
                strValue = key.GetValue(name).ToString();
            }
            catch (Exception e)
            {

                Console.WriteLine(e.ToString());
            }

            if (key != null)
            {
                key.Close();
            }

            return strValue;
        }
    }

    /// <summary>
    /// Holds no state between calls; every decision rereads the registry and the XML file.
    /// </summary>
    public class JudgeMain
    {
        /// <summary>
        /// Capability values under these keys are read as strings and count as enabled when their
        /// integer value is 1 or more.
        /// </summary>
        private readonly string REGISTRY_PATH = "SOFTWARE\\Sony Corporation\\VCM Manager Setting\\Capability";
        private readonly string REGISTRY_TVPATH = "SOFTWARE\\Sony Corporation\\VCM Manager Setting\\Capability\\Import";
        private readonly string AnalyzePath = "SOFTWARE\\Sony Corporation\\VCM Manager Setting\\Capability\\Analyze";
        private readonly string RecordedTVDigitalPath = "SOFTWARE\\Sony Corporation\\VCM Manager Setting\\Capability\\Import\\Application\\RecordedTVDigital";
        private readonly Int32 INVALID = -1;

        /// <summary>
        /// 設定画面を起動するかどうかを判断する
        /// </summary>
        /// <param name="iReturnType">指示された転記設定ページがあればその番号、なければー１</param>
        /// <returns>立ち上げる（true）、立ち上げない（false）</returns>
        public Boolean WhetherStartVOFS(Int32 iReturnType, Int32 iforceType)
        {
            // With no page requested and none forced, the wizard is always wanted and nothing is
            // read.
            if ((iReturnType == INVALID) && (iforceType == INVALID))
            {
                return true;
            }

            ReturnType rType = ReturnType.All;
            ReturnType rforce = ReturnType.Dummy;

            // When only a forced page is given, iReturnType is -1. Cast to the flags type, -1 has
            // every bit set, so every page kind below is examined as requested.
            rType = (ReturnType)iReturnType;

            //指示された転記設定ページ（転記非対応時変数ー１）
            if (iforceType != INVALID)
            {
                rforce = (ReturnType)iforceType;
            }

            Boolean bDispDlg = false; //設定Dlgを正常起動するかどうか選定。　true起動
            Boolean bDispCulture = false;

            // Only the EPG, CM and MatureManager pages depend on the UI culture being exactly
            // "ja-JP"; the photo and music checks below run for every culture.
            string strCheckCul = System.Threading.Thread.CurrentThread.CurrentUICulture.ToString();
            string strCompTarget = "ja-JP";

            if (strCheckCul.CompareTo(strCompTarget) == 0)
            {
                bDispCulture = true;
            }

            if (bDispCulture)
            {
                //デジタルTVを録画予約するかどうかを判断
                Boolean bRecTvDigitalTVE = false;     //TVE無しで
                Boolean bRecTvDigitalGPD = false;     //GPD無しで

                // A missing key or value reads as "0", so the flag stays false. A non-numeric
                // stored string makes Convert.ToInt32 throw FormatException out of this method.
                // Both flags need the Analyze stream value at 1 or more and the matching
                // RecordedTVDigital value not equal to "0".
                if (Convert.ToInt32(ReadFromRegistryLocal(AnalyzePath, "AlzMgrTVDStreamTVE")) >= 1 && ReadFromRegistryLocal(RecordedTVDigitalPath, "CyberLink TVEnhance") != "0")
                {
                    bRecTvDigitalTVE = true;    //TVE有りで
                }

                if (Convert.ToInt32(ReadFromRegistryLocal(AnalyzePath, "AlzMgrTVDStreamGPD")) >= 1 && ReadFromRegistryLocal(RecordedTVDigitalPath, "Giga Pocket Digital") != "0")
                {
                    bRecTvDigitalGPD = true;    //GPD有りで
                }

                // && binds tighter than ||, so this reads as (an EPG analyzer on and analog or
                // digital recording on) or NSMgrEPG on.
                if (((rType & ReturnType.EpgData) == ReturnType.EpgData) || ((rforce & ReturnType.EpgData) == ReturnType.EpgData))
                {
                    if ((Convert.ToInt32(ReadFromRegistryLocal(REGISTRY_PATH, "AlzMgrEPG")) >= 1 || Convert.ToInt32(ReadFromRegistryLocal(REGISTRY_PATH, "AlzMgrEPGDetail")) >= 1)
                        && (Convert.ToInt32(ReadFromRegistryLocal(REGISTRY_TVPATH, "RecordedTVAnalog")) >= 1 || Convert.ToInt32(ReadFromRegistryLocal(REGISTRY_TVPATH, "RecordedTVDigital")) >= 1)
                        || Convert.ToInt32(ReadFromRegistryLocal(REGISTRY_PATH, "NSMgrEPG")) >= 1)
                    {
                        // ReadXmlAttrib yields "" on any failure, so a missing file or attribute
                        // counts as not yet changed and shows the page. Example: a Change value of
                        // "True" with no force gives "TRUE" after ToUpper and keeps the page
                        // hidden; forcing EpgData shows it anyway.
                        if ((rforce & ReturnType.EpgData) == ReturnType.EpgData || ReadXmlAttrib("EpgData", "Change").ToUpper() != "TRUE")
                        { bDispDlg = true; }
                    }

                }

                if (((rType & ReturnType.CMData) == ReturnType.CMData) || ((rforce & ReturnType.CMData) == ReturnType.CMData))
                {
                    // Unlike EPG, digital recording counts for CM only when at least one of the
                    // two digital flags set above is true.
                    if ((Convert.ToInt32(ReadFromRegistryLocal(REGISTRY_PATH, "AlzMgrCM")) >= 1
                            && (Convert.ToInt32(ReadFromRegistryLocal(REGISTRY_TVPATH, "RecordedTVAnalog")) >= 1
                                || (Convert.ToInt32(ReadFromRegistryLocal(REGISTRY_TVPATH, "RecordedTVDigital")) >= 1 && (bRecTvDigitalTVE || bRecTvDigitalGPD))))
                        || Convert.ToInt32(ReadFromRegistryLocal(REGISTRY_PATH, "NSMgrCM")) >= 1)
                    {
                        if ((rforce & ReturnType.CMData) == ReturnType.CMData || ReadXmlAttrib("CmData", "Change").ToUpper() != "TRUE")
                        { bDispDlg = true; }
                    }

                }

                if (((rType & ReturnType.MatureManger) == ReturnType.MatureManger) || ((rforce & ReturnType.MatureManger) == ReturnType.MatureManger))
                {
                    // The || between the two groups has lower precedence, so the test is either
                    // (any listed analyzer on and RecordedTVAnalog on) or (the digital group and
                    // RecordedTVDigital on). Inside the digital group, && binds first, so only the
                    // CM, SceneTVCM, FilmrollTVD and ThumbnailTVD terms also need a digital flag;
                    // the other terms count alone.
                    if ((Convert.ToInt32(ReadFromRegistryLocal(REGISTRY_PATH, "AlzMgrCM"))>= 1
                            || Convert.ToInt32(ReadFromRegistryLocal(REGISTRY_PATH, "AlzMgrEPG")) >= 1
                            || Convert.ToInt32(ReadFromRegistryLocal(REGISTRY_PATH, "AlzMgrSceneTV")) >= 1
                            || Convert.ToInt32(ReadFromRegistryLocal(REGISTRY_PATH, "AlzMgrSceneTVCM")) >= 1
                            || Convert.ToInt32(ReadFromRegistryLocal(REGISTRY_PATH, "AlzMgrMarkTV")) >= 1 
                            || Convert.ToInt32(ReadFromRegistryLocal(REGISTRY_PATH, "AlzMgrFilmrollTV")) >= 1 
                            || Convert.ToInt32(ReadFromRegistryLocal(REGISTRY_PATH, "AlzMgrThumbnailTV")) >= 1
                            || Convert.ToInt32(ReadFromRegistryLocal(REGISTRY_PATH, "AlzMgrEPGDetail")) >= 1)
                        && Convert.ToInt32(ReadFromRegistryLocal(REGISTRY_TVPATH, "RecordedTVAnalog")) >= 1
                        || (Convert.ToInt32(ReadFromRegistryLocal(REGISTRY_PATH, "AlzMgrCM")) >= 1 && (bRecTvDigitalTVE || bRecTvDigitalGPD)
                            || Convert.ToInt32(ReadFromRegistryLocal(REGISTRY_PATH, "AlzMgrEPG"))>= 1
                            || Convert.ToInt32(ReadFromRegistryLocal(REGISTRY_PATH, "AlzMgrSceneTV")) >= 1
                            || Convert.ToInt32(ReadFromRegistryLocal(REGISTRY_PATH, "AlzMgrSceneTVCM")) >= 1 && (bRecTvDigitalTVE || bRecTvDigitalGPD)
                            || Convert.ToInt32(ReadFromRegistryLocal(REGISTRY_PATH, "AlzMgrMarkTV")) >= 1
                            || Convert.ToInt32(ReadFromRegistryLocal(REGISTRY_PATH, "AlzMgrFilmrollTVD")) >= 1 && (bRecTvDigitalTVE || bRecTvDigitalGPD)
                            || Convert.ToInt32(ReadFromRegistryLocal(REGISTRY_PATH, "AlzMgrThumbnailTVD")) >= 1 && (bRecTvDigitalTVE || bRecTvDigitalGPD)
                            || Convert.ToInt32(ReadFromRegistryLocal(REGISTRY_PATH, "AlzMgrEPGDetail")) >= 1)
                            && Convert.ToInt32(ReadFromRegistryLocal(REGISTRY_TVPATH, "RecordedTVDigital")) >= 1
                            ) 
                    {
                        // An unchanged XML flag shows this page only when it was requested in
                        // rType. A forced request shows it whatever the XML says.
                        if ((ReadXmlAttrib("MatureManager", "Change")).ToUpper() != "TRUE")
                        {
                            if ((rType & ReturnType.MatureManger) == ReturnType.MatureManger)
                            {
                            bDispDlg = true;
                            }
                        }
                        //強制起動は、受け取る型は問われず起動する
                        if (((rforce & ReturnType.MatureManger) == ReturnType.MatureManger))
                        { bDispDlg = true; }
                        
                    }

                }
            }

            // Shown for still-image import with image or image-thumbnail analysis, or for
            // personal-video import with any of the four PV analyzers.
            if (((rType & ReturnType.PhotoData) == ReturnType.PhotoData) || ((rforce & ReturnType.PhotoData) == ReturnType.PhotoData))
            {
                if ((Convert.ToInt32(ReadFromRegistryLocal(REGISTRY_TVPATH, "StillImage")) >= 1
                        && (Convert.ToInt32(ReadFromRegistryLocal(REGISTRY_PATH, "AlzMgrImage")) >= 1
                                || Convert.ToInt32(ReadFromRegistryLocal(REGISTRY_PATH, "AlzMgrThumbnailImage")) >= 1))
                     || (Convert.ToInt32(ReadFromRegistryLocal(REGISTRY_TVPATH, "PersonalVideo")) >= 1
                        && (Convert.ToInt32(ReadFromRegistryLocal(REGISTRY_PATH, "AlzMgrScenePV")) >= 1
                            || Convert.ToInt32(ReadFromRegistryLocal(REGISTRY_PATH, "AlzMgrMarkPV")) >= 1
                            || Convert.ToInt32(ReadFromRegistryLocal(REGISTRY_PATH, "AlzMgrFilmrollPV")) >= 1
                            || Convert.ToInt32(ReadFromRegistryLocal(REGISTRY_PATH, "AlzMgrThumbnailPV")) >= 1)))
                           
                {
                    if ((rforce & ReturnType.PhotoData) == ReturnType.PhotoData || ReadXmlAttrib("PhotoData", "Change").ToUpper() != "TRUE")
                    { bDispDlg = true; }
                }

            }
            // Needs Music or MusicDRM import together with any of the four music analyzers.
            if (((rType & ReturnType.MusicData) == ReturnType.MusicData) || ((rforce & ReturnType.MusicData) == ReturnType.MusicData))
            {
                if ((Convert.ToInt32(ReadFromRegistryLocal(REGISTRY_TVPATH, "Music")) >= 1
                        || Convert.ToInt32(ReadFromRegistryLocal(REGISTRY_TVPATH, "MusicDRM")) >= 1)
                    && (Convert.ToInt32(ReadFromRegistryLocal(REGISTRY_PATH, "AlzMgrMusic")) >= 1
                        || Convert.ToInt32(ReadFromRegistryLocal(REGISTRY_PATH, "AlzMgrMarkMusic")) >= 1
                        || Convert.ToInt32(ReadFromRegistryLocal(REGISTRY_PATH, "AlzMgrMusicMMLib")) >= 1
                        || Convert.ToInt32(ReadFromRegistryLocal(REGISTRY_PATH, "AlzMgrMusicAutoChannel")) >= 1))
                {
                    if ((rforce & ReturnType.MusicData) == ReturnType.MusicData || ReadXmlAttrib("MusicData", "Change").ToUpper() != "TRUE")
                    { bDispDlg = true; }
                }
            }

            // bDispDlg is only ever set to true, so one qualifying page is enough for a true
            // result.
            return bDispDlg;
        }

        /// <summary>
        /// ローカルマシン上のキーから値を取得する
        /// </summary>
        /// <param name="path">ローカルマシンの相対パス</param>
        /// <param name="name">値の名前</param>
        /// <returns>値</returns>
        private string ReadFromRegistryLocal(string path, string name)
        {
            // Starts at "0" so a missing key or value reads as a disabled capability; the failure
            // is printed to the console.
            RegistryKey key = null;
            string strValue = "0";

            try
            {
                key = Registry.LocalMachine.OpenSubKey(path, false);
                strValue = key.GetValue(name).ToString();
            }
            catch (Exception e)
            {

                Console.WriteLine(e.ToString());
            }

            if (key != null)
            {
                key.Close();
            }

            return strValue;
        }

        /// <summary>
        /// Loads the file with XmlResolver set to null, so external references are not resolved,
        /// and reads the named attribute of the last element with that tag. Every failure returns
        /// "", such as a null path, a missing file, no matching element (Item(-1) returns null), or
        /// a missing attribute.
        /// </summary>
        private string ReadXmlAttrib(string elementName, string attribName)
        {
            string attribValue = string.Empty;

            //XMLのフルパスファイル名を取得する
            string strFileName = GetXMLFileName(String.Empty);

            try
            {
                System.Xml.XmlDocument objXmlDoc = new System.Xml.XmlDocument();
                objXmlDoc.XmlResolver = null;

                objXmlDoc.Load(strFileName);

                System.Xml.XmlNodeList objNodeList = objXmlDoc.GetElementsByTagName(elementName);

                //最後の要素の属性値を取得する
                attribValue = objNodeList.Item(objNodeList.Count - 1).Attributes.GetNamedItem(attribName).InnerText;

            }
            catch
            {
                attribValue = string.Empty;
            }

            return attribValue;

        }


        /// <summary>
        /// XMLファイルのフルパスファイル名を取得する
        /// </summary>
        /// <param name="strAppName">アプリケーション名</param>
        /// <returns>XMLのフルパスファイル名</returns>
        private string GetXMLFileName(string strAppName)
        {
            // Builds a fixed path under CommonApplicationData for the file Application2.xml. It
            // creates the folder as a side effect even though callers only read, and returns null
            // when creating the folder throws.
            string appdata = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);

            string directory = appdata + @"\Sony Corporation\PELVOVAN Original Function Setting\UserData\";

            //フォルダがない場合は作成する
            try
            {
                if (!System.IO.Directory.Exists(directory))
                {
                    System.IO.Directory.CreateDirectory(directory);
                }
            }
            catch (Exception e)
            {
                e.ToString();
                return null;
            }


            //生成するXMLのフルパスファイル名を作る
            string strXMLName = directory + "Application2.xml";

            return strXMLName;
        }

    }



    /// <summary>
    /// 設定ページ種別
    /// </summary>
    [Flags]
    public enum ReturnType
    {
        /// <summary>
        /// No bits are set, so every "&amp; flag == flag" test on Dummy fails.
        /// </summary>
        Dummy = 0,
        MatureManger = 1,
        EpgData = 2,
        CMData = 4,
        PhotoData = 8,
        MusicData = 16,
        /// <summary>
        /// 1|2|4|8|16 gives 31, which requests every page kind.
        /// </summary>
        All = MatureManger | EpgData | CMData | PhotoData | MusicData,
    }

    /// <summary>
    /// 終了時のメッセージをUSERDATAに残すため、WMをオープンで使用
    /// </summary>
    public class WaitFrm : System.Windows.Forms.Form
    {
        /// <summary>
        /// The message number WndProc matches to receive the wizard's answer.
        /// </summary>
        public const int EXIT_CODE_NOTIFY = 0x9999;
        /// <summary>
        /// Set by WndProc, and read by the Setting wait loops as their stop signal and result.
        /// </summary>
        public bool bCanExit = false;
        public int iExitCode = 0;
        /// <summary>
        /// Stores the answer and still passes every message, including this one, to the base form.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            switch (m.Msg)
            {
                case EXIT_CODE_NOTIFY:
                    // wParam carries the answer. On a 64-bit process, IntPtr.ToInt32 throws
                    // OverflowException for a value outside the Int32 range.
                    iExitCode = m.WParam.ToInt32();
                    bCanExit = true;
                    break;
            }
            base.WndProc(ref m);
        }
    }
}
