/*
 * Runs a settings wizard form set up by command-line switches, or takes one of several
 * non-interactive paths and exits. Main reads the first two characters of each argument as the
 * switch. -t writes folder lists to an XML file and relaunches settingwizardsetup.exe with -z and
 * that file's path. -z and -i read such a file, and -v gathers folders from a registry key and
 * passes them to VNPDo. Otherwise the named mutex "SengokuMisogiMutex" lets one wizard run at a
 * time. A result reaches the caller as the exit code and through PostMessage to the window handle
 * given by -h.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.Windows.Forms;
using System.Drawing;
using System.Xml;
using System.Diagnostics;
using System.Configuration;
using System.Threading;

namespace Sony.PELVOVAN.Utility.Entertainment.SettingWizard
{
    /// <summary>
    /// Holds only static members; the entry point and its helpers share no fields, only the two
    /// constants and the mutex name written inline.
    /// </summary>
    static class Program
    {
        // Import the function from shell32.dll
        [DllImport("shell32.dll", CharSet = CharSet.Auto)]
        public static extern int ShellExecute(IntPtr hwnd, string lpOperation, string lpFile, string lpParameters, string lpDirectory, int nShowCmd);

        // Import the function from user32.dll
        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        public static extern IntPtr PostMessage(IntPtr hwnd, int wMsg, IntPtr wParam, IntPtr lParam);
        
        [DllImport("User32.dll")]
        private static extern bool ShowWindowAsync(IntPtr hWnd, int cmdShow);

        [DllImport("User32.dll")]
        private static extern bool SetForegroundWindow(IntPtr hWnd);

        /// <summary>
        /// Win32 show command passed both to ShellExecute and to ShowWindowAsync.
        /// </summary>
        private const int SW_SHOWNORMAL = 1;

        /// <summary>
        /// Message number posted to the window given by -h; wParam carries a ReturnValue cast to
        /// int, or 0 on the -t and -z paths.
        /// </summary>
        private const int SENGOKU_MISOGI_MESSAGE = 0x9999;

        /// <summary>
        /// Logging is off unless HKLM holds the value "RegistryLogger" under the subkey below and
        /// its text, compared without case, is "TRUE".
        /// </summary>
        private static void WriteLog(string logData)
        {
            const string subKey = @"SOFTWARE\Sony Corporation\PELVOVAN Original Function Setting";
            Microsoft.Win32.RegistryKey registry = null;
            registry = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(subKey);
            if ((registry != null) && (registry.GetValue("RegistryLogger") != null))
            {
                // Reading the value twice means a missing value is caught by the first check and
                // never reaches ToString.
                if (registry.GetValue("RegistryLogger").ToString().ToUpper() == "TRUE")
                {
                    DateTime dt = DateTime.Now;
                    string functionName = "Misogi";
                    string path = System.Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                    // No separator is added, so the log sits beside the LocalApplicationData
                    // folder rather than inside it, e.g.
                    // "...\AppData\Local-Sony-PELVOVAN-Utiltiy-Misogi.log".
                    string strPath = path + "-Sony-PELVOVAN-Utiltiy-" + functionName + ".log";

                    // The two branches differ only in the leading WriteLine: appended entries
                    // start on a new line, and since each entry also ends with one, entries end up
                    // separated by an empty line.
                    if (!File.Exists(strPath))
                    {
                        try
                        {
                            using (StreamWriter sw = File.CreateText(strPath))
                            {
                                sw.Write(dt);
                                sw.Write(".");
                                // Milliseconds are written without padding, so 7 ms appears as
                                // ".7" after the default DateTime text.
                                sw.Write(dt.Millisecond);
                                sw.Write(" ");
                                sw.WriteLine(logData);
                            }
                        }
                        catch (Exception e)
                        {
                            Console.WriteLine("Open File false . " + e);
                        }
                    }
                    else
                    {
                        try
                        {
                            using (StreamWriter sw = File.AppendText(strPath))
                            {
                                sw.WriteLine();
                                sw.Write(dt);
                                sw.Write(".");
                                sw.Write(dt.Millisecond);
                                sw.Write(" ");
                                sw.WriteLine(logData);
                            }
                        }
                        catch (Exception e)
                        {
                            Console.WriteLine("Open File false . " + e);
                        }
                    }
                }
            }
            if (registry != null)
            {
                registry.Close();
            }
        }

        /// <summary>
        /// Collects the folder lists through JudgeMain and saves them to FolderPath.xml in
        /// LocalApplicationData, returning that path for the -t switch to pass on.
        /// </summary>
        private static string GetFolderAndWriteXML()
        {
            List<string> listM = new List<string>();
            List<string> listP = new List<string>();

            JudgeMain judgeMain = new JudgeMain();
            // GetRegistryFolders takes the photo list first and the music list second; WriteXML
            // takes them the other way round.
            judgeMain.GetRegistryFolders(ref listP, ref listM);

            string path = System.Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData)
                + @"\FolderPath.xml";
            judgeMain.WriteXML(path, listM, listP);

            return path;
        }

        /// <summary>
        /// Does nothing when the XML cannot be read, and then the file is kept. After a successful
        /// read only the "z" mode runs SilentDo, and every mode deletes the file.
        /// </summary>
        private static void ReadFolderFromXMLAndSetting(string sXMLPath, string sArgs)
        {
            bool bRet = true;

            List<string> listM = new List<string>();
            List<string> listP = new List<string>();

            bRet = ReadXML(sXMLPath, ref listM, ref listP);
            if (bRet)
            {
                switch (sArgs)
                {
                    case "z":
                        SilentDo.DoSilent(listM, listP);
                        if (File.Exists(sXMLPath))
                        {
                            File.Delete(sXMLPath);
                        }
                        break;
                    default:
                        if (File.Exists(sXMLPath))
                        {
                            File.Delete(sXMLPath);
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// bIsKeyExist tells whether the key exists, whether or not the value does. The key is
        /// opened read-only. An absent key or value reads as an empty string.
        /// </summary>
        private static string ReadFromRegistryLocal(string path, string name, ref bool bIsKeyExist)
        {
            // Reset first so a caller reusing one flag across calls sees only this call's result.
            bIsKeyExist = false;
            Microsoft.Win32.RegistryKey registry = null;
            string strFolder = string.Empty;

            try
            {
                registry = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(path, false);
                if (registry != null)
                {
                    bIsKeyExist = true;
                    // A missing value makes ToString throw; the catch leaves strFolder empty while
                    // bIsKeyExist stays true.
                    strFolder = registry.GetValue(name).ToString();
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString());
            }
            if (registry != null)
            {
                registry.Close();
            }
            return strFolder;
        }

        /// <summary>
        /// Removes the subkey name under HKLM\path along with all its children. Returns false only
        /// when opening or deleting throws, so a missing parent key still counts as success.
        /// </summary>
        private static bool DeleteRegistryKey(string path, string name)
        {
            bool bRet = true;
            Microsoft.Win32.RegistryKey registry = null;
            try
            {
                // Opened writable because deleting a subkey needs write access to its parent.
                registry = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(path, true);
                if (registry != null)
                {
                    registry.DeleteSubKeyTree(name);
                }
            }
            catch
            {
                bRet = false;
            }
            if (registry != null)
            {
                registry.Close();
            }
            return bRet;
        }

        /// <summary>
        /// Reads six values from one HKLM key, CM and PM into the music list and CP, PP, CV and PV
        /// into the photo list in that order, skipping empty ones. It hands both lists to
        /// VNPDo.DoVNP and returns that result.
        /// </summary>
        private static ReturnValue SetVNP(ref List<string> lsMusicFolder, ref List<string> lsPhotoFolder)
        {
            ReturnValue nRet = ReturnValue.InvalidParameter;

            bool bKeyExist = false;
            // Each call resets bKeyExist; after the six reads it tells whether the key exists, and
            // that decides whether the key is deleted.
            string strFolder = ReadFromRegistryLocal(@"SOFTWARE\{082B9517-6324-4f67-B44F-4E06FF5F030B}", "CM", ref bKeyExist);
            if (strFolder != string.Empty)
            {
                lsMusicFolder.Add(strFolder);
            }

            strFolder = ReadFromRegistryLocal(@"SOFTWARE\{082B9517-6324-4f67-B44F-4E06FF5F030B}", "PM", ref bKeyExist);
            if (strFolder != string.Empty)
            {
                lsMusicFolder.Add(strFolder);
            }

            strFolder = ReadFromRegistryLocal(@"SOFTWARE\{082B9517-6324-4f67-B44F-4E06FF5F030B}", "CP", ref bKeyExist);
            if (strFolder != string.Empty)
            {
                lsPhotoFolder.Add(strFolder);
            }

            strFolder = ReadFromRegistryLocal(@"SOFTWARE\{082B9517-6324-4f67-B44F-4E06FF5F030B}", "PP", ref bKeyExist);
            if (strFolder != string.Empty)
            {
                lsPhotoFolder.Add(strFolder);
            }

            strFolder = ReadFromRegistryLocal(@"SOFTWARE\{082B9517-6324-4f67-B44F-4E06FF5F030B}", "CV", ref bKeyExist);
            if (strFolder != string.Empty)
            {
                lsPhotoFolder.Add(strFolder);
            }

            strFolder = ReadFromRegistryLocal(@"SOFTWARE\{082B9517-6324-4f67-B44F-4E06FF5F030B}", "PV", ref bKeyExist);
            if (strFolder != string.Empty)
            {
                lsPhotoFolder.Add(strFolder);
            }

            // The key is deleted after DoVNP whatever it returns, so the folder values are
            // consumed once.
            nRet = VNPDo.DoVNP(lsMusicFolder, lsPhotoFolder);
            if (bKeyExist)
            {
                DeleteRegistryKey("SOFTWARE", "{082B9517-6324-4f67-B44F-4E06FF5F030B}");
            }

            return nRet;
        }

        [STAThread]
        static int Main(string[] args)
        {
            // Each path that returns after this point may write "Leave", but the -t, -z and -a
            // paths return without it.
            WriteLog("[Misogi] Enter");

            for (int i = 0; i < args.Length; i++)
            {
                switch (args[i].ToLower().Substring(0, 2))
                {
                    case "-d":
                        if (args[i].Length >= 4 && (args[i].ToLower().Substring(2, 2) == "0x"))
                        {
                            Convert.ToInt32(args[i].Substring(2), 16);
                        }
                        else
                        {
                            Convert.ToInt32(args[i].Substring(2));
                        }
                        break;

                    case "-f":
                        if (args[i].Length >= 4 && (args[i].ToLower().Substring(2, 2) == "0x"))
                        {
                            Convert.ToInt32(args[i].Substring(2), 16);
                        }
                        else
                        {
                            Convert.ToInt32(args[i].Substring(2));
                        }
                        break;

                    default:
                        break;
                }
            }
            // From here every switch is handled in order inside the try, so its effect depends on
            // which switches came earlier, for example -h before -t, -v or -z.
            ReturnValue retValue = ReturnValue.InvalidParameter;
            Mutex mutex = null;
            string AppName = null;
            IntPtr handle = IntPtr.Zero;
            FormSengokuMisogi form = null;

            try
            {
                bool ret = false;

                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);
                // String resources are loaded before the form is built.
                StringTable.LoadStringResource();
                form = new FormSengokuMisogi();
                form.CancelButton = form.SubSengokuControl.buttonCancel;

                // Arguments processing. 

                bool bTwice = false;
                for (int i = 0; i < args.Length; i++)
                {
                    switch (args[i].ToLower().Substring(0, 2))
                    {
                        case "-t":
                            // Strips the startup folder and its separator, leaving the
                            // executable's file name, e.g. "C:\App\Wizard.exe" with startup path
                            // "C:\App" gives "Wizard.exe".
                            string strArgs = Application.ExecutablePath.Remove(0, Application.StartupPath.Length + 1);
                            // handle is still zero unless an earlier -h set it, and that value is
                            // what the relaunched process will post to.
                            strArgs = strArgs + " -h" + (int)handle + " -z";

                            try
                            {
                                int accessDenied = 5;

                                // Appended directly after "-z" with no space and quoted, so the
                                // relaunched process reads the XML path, spaces and all, as the
                                // rest of its -z argument.
                                strArgs += "\"" + GetFolderAndWriteXML() + "\"";

                                // ShellExecute returns a value of 32 or less on failure; only the
                                // access-denied code 5 makes this process post the message itself.
                                int ret32 = Program.ShellExecute(IntPtr.Zero, "open", "settingwizardsetup.exe ", strArgs, Application.StartupPath, SW_SHOWNORMAL);
                                if (ret32 == accessDenied)
                                {
                                    Program.PostMessage(handle, SENGOKU_MISOGI_MESSAGE, (IntPtr)0, (IntPtr)0);
                                }
                            }
                            catch (Exception exShellExecute)
                            {
                                Console.WriteLine(exShellExecute.Message);
                            }

                            //Treatment for Memory leak.
                            form.ReleaseVCM();
                            form.Dispose();

                            return 0;
                        case "-v": // Sengoku Misogi is called for setting VNP.
                            // Shares the name with the mutex at the end of Main, so a VNP run and
                            // a wizard run exclude each other.
                            Mutex vnpMutex = new Mutex(true, "SengokuMisogiMutex", out ret);
                            if (!ret)
                            {
                                // When another instance holds the mutex, the registry key is still
                                // deleted so its values are not left behind, and the caller
                                // receives Twice.
                                DeleteRegistryKey("SOFTWARE", "{082B9517-6324-4f67-B44F-4E06FF5F030B}");
                                Program.PostMessage(handle, SENGOKU_MISOGI_MESSAGE, (IntPtr)(int)ReturnValue.Twice, (IntPtr)0);
                                form.ReleaseVCM();
                                form.Dispose();
                                WriteLog("[Misogi] Leave");
                                return (int)ReturnValue.Twice;
                            }

                            List<string> lsMusicFolder = new List<string>();
                            List<string> lsPhotoFolder = new List<string>();
                            retValue = SetVNP(ref lsMusicFolder, ref lsPhotoFolder);
                            Program.PostMessage(handle, SENGOKU_MISOGI_MESSAGE, (IntPtr)(int)retValue, (IntPtr)0);

                            //Treatment for Memory leak.
                            form.ReleaseVCM();
                            form.Dispose();

                            // Released only after the form is disposed and the result has been
                            // posted.
                            vnpMutex.ReleaseMutex();
                            WriteLog("[Misogi] Leave");
                            return 0;
                        case "-c":
                            args[i].Substring(2);
                            form.StartWithPurview = true;
                            break;
                        case "-h":  //Window Handle
                            // The handle arrives as a decimal number, matching the "-h" +
                            // (int)handle text built by the -t switch.
                            handle = (System.IntPtr)Convert.ToInt32(args[i].Substring(2));
                            form.Handles = handle;
                            break;
                        case "-p":
                            form.StartPosition = FormStartPosition.Manual;
                            form.Location = GetLocation(args[i].Substring(2));
                            form.StartWithPurview = true;
                            form.CurrentStep = 1;
                            break;
                        case "-a":
                            // A zero result ends the run at once, releasing the -m mutex only if
                            // -m came earlier in the argument list.
                            if ((retValue = form.GetSengokuMisogiSettingResult(args[i].Substring(2))) == 0)
                            {
                                if (mutex != null)
                                {
                                    mutex.ReleaseMutex();
                                }
                                form.ReleaseVCM();
                                return (int)retValue;
                            }
                            form.SetSengokuMisogi(args[i].Substring(2));
                            AppName = args[i].Substring(2);
                            form.AppName = AppName;
                            break;
                        case "-m":
                            // The mutex name comes from the argument. If another process owns it,
                            // this call waits until it is released, and it is released again near
                            // the end of Main.
                            mutex = new Mutex(true, args[i].Substring(2), out ret);
                            if (!ret)
                            {
                                mutex.WaitOne();
                            }
                            break;
                        case "-d":
                            if (args[i].Length >= 4 && (args[i].ToLower().Substring(2, 2) == "0x"))
                            {
                                // Convert.ToInt32 with base 16 accepts the "0x" prefix, so
                                // "-d0x1F" yields 31; the length check keeps Substring(2, 2) in
                                // range.
                                form.DisplaySteps = (WizardType)Convert.ToInt32(args[i].Substring(2), 16);
                            }
                            else
                            {
                                form.DisplaySteps = (WizardType)Convert.ToInt32(args[i].Substring(2));
                            }
                            break;
                        case "-f":
                            if (args[i].Length >= 4 && (args[i].ToLower().Substring(2, 2) == "0x"))
                            {
                                form.ForceSteps = (WizardType)Convert.ToInt32(args[i].Substring(2), 16);
                            }
                            else
                            {
                                form.ForceSteps = (WizardType)Convert.ToInt32(args[i].Substring(2));
                            }
                            break;
                        case "-s":
                            form.StartWithPurview = true;
                            form.CurrentStep = Convert.ToInt32(args[i].Substring(2));
                            break;
                        case "-u": // @For the user
                            form.UserName = args[i].Substring(2, args[i].Length - 2);
                            break;
                        case "-z":
                            // The rest of the argument is the XML path, which the -t switch
                            // appends with quotes directly after "-z".
                            string strSettingPath = args[i].Substring(2);
                            ReadFolderFromXMLAndSetting(strSettingPath, "z");
                            Program.PostMessage(handle, SENGOKU_MISOGI_MESSAGE, (IntPtr)0, (IntPtr)0);
                            
                            //Treatment for Memory leak.
                            form.ReleaseVCM();
                            form.Dispose();
                            
                            return 0;
                        case "-i":
                            string strXMLPath = args[i].Substring(2);
                            List<string> listM = new List<string>();
                            List<string> listP = new List<string>();
                            // The read result is not checked: on failure both lists stay empty and
                            // the form receives them as they are.
                            ReadXML(strXMLPath, ref listM, ref listP);
                            form.UserMusicFolder = listM;
                            form.UserPhotoFolder = listP;

                            if (File.Exists(strXMLPath))
                            {
                                File.Delete(strXMLPath);
                            }
                            break;
                        case "-x":
                            bTwice = true;
                            break;

                        default:
                            break;
                    }
                }

                // DisplaySteps NONE, meaning no -d was given or it parsed to NONE, shows every
                // step.
                Mutex mutex1;
                if (form.DisplaySteps == WizardType.NONE)
                {
                    form.DisplaySteps = WizardType.ALL;
                }
                // Replaces any StartWithPurview set by -c, -p or -s, so from here it depends only
                // on membership in the Administrator role.
                form.StartWithPurview = IsAdminUser();
                mutex1 = new Mutex(true, "SengokuMisogiMutex", out ret);
                // An administrator run given -x waits for the holder of the mutex to finish and
                // then proceeds; any other run that finds the mutex held goes to the else branch.
                if (form.StartWithPurview && !ret)
                {
                    if (bTwice)
                    {
                        mutex1.WaitOne();
                        ret = true;
                    }
                }
                
                if (ret)
                {
                    Application.Run(form);

                    mutex1.ReleaseMutex();
                    // RvCode is read only after the form closes, and the mutex is freed first so a
                    // waiting -x run can start.
                    retValue = form.RvCode;
                }
                else
                {
                    // The other instance's window is shown and brought to the front, and this run
                    // reports Twice both to the registry and as its own result.
                    Process runningInstance = RunningInstance();
                    if (runningInstance != null)
                    {
                        HandleRunningInstance(runningInstance);
                        HandleRunningInstance(runningInstance);
                    }


                    retValue = ReturnValue.Twice;
                    form.WriteReturnValueToRegistry((int)retValue);
                }
                
            }
            catch (Exception)
            {
            }

            // Releases the mutex taken by -m; by this point any wait in -m has ended with this
            // process as owner.
            if (mutex != null)
            {
                mutex.ReleaseMutex();
            }

            //Because we find in some program, they will repeat incurring the wizard, so our wizard will get the handles to avoid this situation.
            if (!form.Twice)
            {
                Program.PostMessage(handle, SENGOKU_MISOGI_MESSAGE, (IntPtr)(int)retValue, (IntPtr)0);
            }

            //Treatment for Memory leak.
            form.ReleaseVCM();
            form.Dispose();

            WriteLog("[Misogi] Leave");
            return (int)retValue;
        }

        /// <summary>
        /// Appends the inner text of every MusicFolder and PhotoFolder element, wherever it sits in
        /// the tree, in document order, without clearing either list. It returns false if loading
        /// or parsing throws.
        /// </summary>
        internal static bool ReadXML(string path,
            ref List<string> lsMusicFolder,
            ref List<string> lsPhotoFolder)
        {
            try
            {
                XmlDocument xl = new XmlDocument();
                // A null resolver keeps Load from fetching any external resource the file refers
                // to.
                xl.XmlResolver = null;
                xl.Load(path);
                XmlNodeList xlM = xl.GetElementsByTagName("MusicFolder");
                XmlNodeList xlP = xl.GetElementsByTagName("PhotoFolder");

                for (int j = 0; j < xlM.Count; j++)
                {
                    lsMusicFolder.Add(xlM[j].InnerText);
                }

                for (int j = 0; j < xlP.Count; j++)
                {
                    lsPhotoFolder.Add(xlP[j].InnerText);
                }

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>Parses a window location given as sign and three hex digits for x, then for y.</summary>
        /// <param name="location">window location</param>
        private static Point GetLocation(string location)
        {
            // Expects at least eight characters. Any sign other than "-" counts as positive, so
            // each axis ranges from -4095 to 4095, e.g. "+0A0-014" gives (160, -20).
            Point getlocation = new Point(0, 0);

            //x
            string x_flag = location.Substring(0, 1);
            string x_str = location.Substring(1, 3);
            int i_x = 0;
            i_x = Convert.ToInt32(x_str, 16);
            if (x_flag == "-")
            {
                // i - 2i equals -i, so this negates the parsed value.
                i_x = i_x - 2 * i_x;
            }
            getlocation.X = i_x;

            string y_flag = location.Substring(4, 1);
            string y_str = location.Substring(5, 3);
            int i_y = 0;
            i_y = Convert.ToInt32(y_str, 16);
            if (y_flag == "-")
            {
                i_y = i_y - 2 * i_y;
            }
            getlocation.Y = i_y;

            return getlocation;
        }

        private static bool IsAdminUser()
        {
            // Stays false if the identity or role check throws.
            bool IsAdmin = false;
            try
            {
                WindowsIdentity identity = WindowsIdentity.GetCurrent();
                WindowsPrincipal principal = new WindowsPrincipal(identity);
                IsAdmin = principal.IsInRole(WindowsBuiltInRole.Administrator);
            }
            catch
            {
            }
            return IsAdmin;
        }

        /// <summary>
        /// Finds another process with the same name whose main module file matches this assembly's
        /// location, with forward slashes turned into backslashes for the comparison; returns null
        /// when none matches.
        /// </summary>
        private static Process RunningInstance()
        {
            Process current = Process.GetCurrentProcess();
            Process[] processes = Process.GetProcessesByName(current.ProcessName);

            foreach (Process process in processes)
            {
                if (process.Id != current.Id)
                {
                    if (Assembly.GetExecutingAssembly().Location.Replace("/", "\\") == process.MainModule.FileName)
                    {
                        return process;
                    }
                }
            }

            return null;
        }

        public static void HandleRunningInstance(Process instance)
        {
            // Restores the window if minimized and then asks Windows to make it the foreground
            // window.
            ShowWindowAsync(instance.MainWindowHandle, SW_SHOWNORMAL);
            SetForegroundWindow(instance.MainWindowHandle);
        }
    }
}
