/*
 * Decides whether a setup or analysis component should start by reading capability flags from
 * registry values under HKEY_LOCAL_MACHINE and "Change" attributes from a shared XML settings
 * file. WhetherStartVOFS checks each requested or forced category against its own registry
 * conditions. The XML check is then skipped for forced categories. Missing registry values read as
 * "0" and a missing file or attribute reads as empty, so absent settings count as "not changed".
 * The class also collects shared and per-user photo and music folders through a native helper and
 * writes a folder list to an XML file.
 */
namespace Sony.PELVOVAN.Utility.Entertainment.SettingWizard
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.InteropServices;
    using System.Text;
    using System.Threading;
    using Microsoft.Win32;
    using System.Xml;

    /// <summary>
    /// Bit flags for the categories a caller can ask about. All (0x1F) is the OR of the five real
    /// categories and Dummy (0) selects none, so for example 0x06 asks for EpgData and CMData
    /// together.
    /// </summary>
    [Flags]
    public enum ReturnType
    {
        Dummy = 0x0000,
        MatureManger = 0x0001,
        EpgData = 0x0002,
        CMData = 0x0004,
        PhotoData = 0x0008,
        MusicData = 0x0010,
        All = 0x001F,
    }

    public class JudgeMain
    {
        /// <summary>
        /// Folder identifiers passed as the first argument of the native GetCommonFolerPath helper;
        /// CSIDL_MYVIDEO is passed to that same helper too.
        /// </summary>
        private const int CSIDL_MYVIDEO = 0x000e;
        private const int CSIDL_COMMON_MUSIC = 0x0035; // All Users\My Music
        private const int CSIDL_COMMON_PICTURES = 0x0036; // All Users\My Pictures
        private const int CSIDL_COMMON_VIDEO = 0x0037; // All Users\My Videos

        /// <summary>
        /// Registry paths under HKEY_LOCAL_MACHINE. Every flag is read from them through
        /// ReadFromRegistryLocal, which reports a missing key or value as "0".
        /// </summary>
        private readonly string REGISTRY_PATH = @"SOFTWARE\Sony Corporation\VCM Manager Setting\Capability";
        private readonly string REGISTRY_TVPATH = @"SOFTWARE\Sony Corporation\VCM Manager Setting\Capability\Import";
        private readonly string AnalyzePath = @"SOFTWARE\Sony Corporation\VCM Manager Setting\Capability\Analyze";
        private readonly string RecordedTVDigitalPath = @"SOFTWARE\Sony Corporation\VCM Manager Setting\Capability\Import\Application\RecordedTVDigital";
        /// <summary>
        /// Sentinel for "not supplied" in both integer arguments of WhetherStartVOFS.
        /// </summary>
        private readonly int INVALID = -1;

        /// <summary>
        /// Get common user shell folder path.
        /// </summary>
        /// <param name="i">Specify which shell folder you want.</param>
        /// <param name="path">out parameter. A buffer to receive the folder's path.</param>
        /// <param name="iSize"></param>
        /// <returns>Whether dll function succeed to get the path of common user.</returns>
        [DllImport("VcmWrapper.dll", CharSet = CharSet.Unicode)]
        private static extern int GetCommonFolerPath(int i, StringBuilder path, int iSize);

        /// <summary>
        /// Judge whether the Misogi should start.
        /// </summary>
        /// <param name="iReturnType">Return Type</param>
        /// <param name="iforceType">Force Return Type, if the function neeed to ignore the ConfigWizard status,use this parameter.</param>
        /// <returns>If yes, return true, otherwise false.</returns>
        public bool WhetherStartVOFS(int iReturnType, int iforceType)
        {
            // The two parameters are all set to invalid,just return;
            if (iReturnType == INVALID && iforceType == INVALID)
            {
                // With neither mask supplied, the method answers true without reading the registry
                // or XML.
                return true;
            }

            ReturnType returnType = ReturnType.All;
            ReturnType forceValue = ReturnType.Dummy;
            // The cast keeps every bit of the argument. If only the force mask is given, -1
            // becomes a mask with all bits set, so every category counts as requested.
            returnType = (ReturnType)iReturnType;

            // The forced mask stays Dummy unless supplied. Every forced test then fails, and the
            // XML "Change" check applies to all categories.
            if (iforceType != INVALID)
            {
                forceValue = (ReturnType)iforceType;
            }

            // isStart is only ever set to true, so the result is the OR of all category checks and
            // their order does not change it.
            bool isStart = false;
            bool isJapan = false;

            // Only a UI culture whose name is exactly "ja-JP" enables the TV-related categories
            // below. A neutral "ja" culture does not.
            string culture = Thread.CurrentThread.CurrentUICulture.ToString();
            if (String.Compare(culture, "ja-JP") == 0)
            {
                isJapan = true;
            }

            if (isJapan)
            {
                bool isTvedPlugIn = false;
                bool isGpdPlugIn = false;
                // The registry string is parsed with Convert.ToInt32, so a missing value ("0")
                // counts as off. A non-numeric string would throw FormatException, which this
                // method does not catch.
                int TvedAnalyze = Convert.ToInt32(ReadFromRegistryLocal(AnalyzePath, "AlzMgrTVDStreamTVE"));
                // The plug-in value is compared as text, not parsed. Only "0", which is also what
                // a missing value reads as, marks it absent; any other string, such as "1", marks
                // the plug-in present.
                if (TvedAnalyze >= 1 && ReadFromRegistryLocal(RecordedTVDigitalPath, "CyberLink TVEnhance") != "0")
                {
                    isTvedPlugIn = true;
                }

                int GpdAnalyze = Convert.ToInt32(ReadFromRegistryLocal(AnalyzePath, "AlzMgrTVDStreamGPD"));
                if (GpdAnalyze >= 1 && ReadFromRegistryLocal(RecordedTVDigitalPath, "Giga Pocket Digital") != "0")
                {
                    isGpdPlugIn = true;
                }

                // Each category block runs when its bit is set in either the requested or the
                // forced mask.
                if ((returnType & ReturnType.EpgData) == ReturnType.EpgData || (forceValue & ReturnType.EpgData) == ReturnType.EpgData)
                {
                    // Avail in Japan
                    // 1. EPG flag and PVR flag are set
                    // 2. Change Value in XML !TRUE
                    if ((Convert.ToInt32(ReadFromRegistryLocal(REGISTRY_PATH, "AlzMgrEPG")) >= 1 || Convert.ToInt32(ReadFromRegistryLocal(REGISTRY_PATH, "AlzMgrEPGDetail")) >= 1) &&
                        (Convert.ToInt32(ReadFromRegistryLocal(REGISTRY_TVPATH, "RecordedTVAnalog")) >= 1 || Convert.ToInt32(ReadFromRegistryLocal(REGISTRY_TVPATH, "RecordedTVDigital")) >= 1)
                        || Convert.ToInt32(ReadFromRegistryLocal(REGISTRY_PATH, "NSMgrEPG")) >= 1) // Set #1
                    {
                        // Reached when an EPG analysis flag and a recorded-TV flag are both set,
                        // or when NSMgrEPG alone is at least 1, because && binds tighter than ||
                        // in the condition above. A forced EpgData skips the XML test. Otherwise
                        // "Change" must not equal TRUE in any letter case, and an empty result
                        // from a missing file or attribute passes.
                        if ((forceValue & ReturnType.EpgData) == ReturnType.EpgData || ReadXmlAttrib("EpgData", "Change").ToUpper() != "TRUE") // Set #2
                        {
                            isStart = true;
                        }
                    }
                }

                // For CM, analog recorded TV is enough on its own, while digital recorded TV also
                // needs the TVEnhance or Giga Pocket plug-in flag. NSMgrCM at least 1 satisfies
                // the condition alone.
                if ((returnType & ReturnType.CMData) == ReturnType.CMData || (forceValue & ReturnType.CMData) == ReturnType.CMData)
                {
                    // Avail in Japan
                    // 1. CM flag and PVR flag are set
                    // 2. Change Value in XML !TRUE
                    if (((Convert.ToInt32(ReadFromRegistryLocal(REGISTRY_PATH, "AlzMgrCM")) >= 1) && ((Convert.ToInt32(ReadFromRegistryLocal(REGISTRY_TVPATH, "RecordedTVAnalog")) >= 1) || ((Convert.ToInt32(ReadFromRegistryLocal(REGISTRY_TVPATH, "RecordedTVDigital")) >= 1) && (isTvedPlugIn || isGpdPlugIn))))                                                                                      // Set #1
                      || Convert.ToInt32(ReadFromRegistryLocal(REGISTRY_PATH, "NSMgrCM")) >= 1) // Set #1
                    {
                        // The XML element looked up here is "CmData", spelled differently from the
                        // enum member.
                        if ((forceValue & ReturnType.CMData) == ReturnType.CMData || ReadXmlAttrib("CmData", "Change").ToUpper() != "TRUE") // Set #2
                        {
                            isStart = true;
                        }
                    }
                }

                // Two ways qualify. Any of eight analysis flags together with analog recorded TV
                // is one. The other is digital recorded TV with a similar set, in which CM,
                // SceneTVCM, FilmrollTVD and ThumbnailTVD also need a plug-in. The digital branch
                // reads the FilmrollTVD and ThumbnailTVD values, while the analog branch reads
                // FilmrollTV and ThumbnailTV.
                if ((returnType & ReturnType.MatureManger) == ReturnType.MatureManger || (forceValue & ReturnType.MatureManger) == ReturnType.MatureManger)
                {
                    // Avail in Japan
                    // 1. If EpgData or CmData's condition is satisifed && RecordedTV is analog, MatureManager need to work.
                    // 2. If scene/mark/filmroll/thumbnail are set && RecordedTVDigital is set, MatureManager need to work.
                    if ((((Convert.ToInt32(ReadFromRegistryLocal(REGISTRY_PATH, "AlzMgrCM")) >= 1) ||
                           (Convert.ToInt32(ReadFromRegistryLocal(REGISTRY_PATH, "AlzMgrEPG")) >= 1) ||
                           (Convert.ToInt32(ReadFromRegistryLocal(REGISTRY_PATH, "AlzMgrSceneTV")) >= 1) ||
                           (Convert.ToInt32(ReadFromRegistryLocal(REGISTRY_PATH, "AlzMgrSceneTVCM")) >= 1) ||
                           (Convert.ToInt32(ReadFromRegistryLocal(REGISTRY_PATH, "AlzMgrMarkTV")) >= 1) ||
                           (Convert.ToInt32(ReadFromRegistryLocal(REGISTRY_PATH, "AlzMgrFilmrollTV")) >= 1) ||
                           (Convert.ToInt32(ReadFromRegistryLocal(REGISTRY_PATH, "AlzMgrThumbnailTV")) >= 1) ||
                           (Convert.ToInt32(ReadFromRegistryLocal(REGISTRY_PATH, "AlzMgrEPGDetail")) >= 1))
                           && Convert.ToInt32(ReadFromRegistryLocal(REGISTRY_TVPATH, "RecordedTVAnalog")) >= 1) // Set #1
                        || ((Convert.ToInt32(ReadFromRegistryLocal(REGISTRY_PATH, "AlzMgrCM")) >= 1 && (isGpdPlugIn || isTvedPlugIn)) ||
                           (Convert.ToInt32(ReadFromRegistryLocal(REGISTRY_PATH, "AlzMgrEPG")) >= 1) ||
                           (Convert.ToInt32(ReadFromRegistryLocal(REGISTRY_PATH, "AlzMgrSceneTV")) >= 1) ||
                           (Convert.ToInt32(ReadFromRegistryLocal(REGISTRY_PATH, "AlzMgrSceneTVCM")) >= 1 && (isGpdPlugIn || isTvedPlugIn)) ||
                           (Convert.ToInt32(ReadFromRegistryLocal(REGISTRY_PATH, "AlzMgrMarkTV")) >= 1) ||
                           (Convert.ToInt32(ReadFromRegistryLocal(REGISTRY_PATH, "AlzMgrFilmrollTVD")) >= 1 && (isGpdPlugIn || isTvedPlugIn)) ||
                           (Convert.ToInt32(ReadFromRegistryLocal(REGISTRY_PATH, "AlzMgrThumbnailTVD")) >= 1 && (isGpdPlugIn || isTvedPlugIn)) ||
                           (Convert.ToInt32(ReadFromRegistryLocal(REGISTRY_PATH, "AlzMgrEPGDetail")) >= 1))
                           && Convert.ToInt32(ReadFromRegistryLocal(REGISTRY_TVPATH, "RecordedTVDigital")) >= 1 // Set #2
                        )
                    {
                        // Unlike the other categories, the XML result counts here only when
                        // MatureManger was requested in returnType. Forcing is handled separately
                        // below, and both paths need the registry condition above.
                        if (ReadXmlAttrib("MatureManager", "Change").ToUpper() != "TRUE" && (returnType & ReturnType.MatureManger) == ReturnType.MatureManger) // Set #3
                        {
                            isStart = true;
                        }

                        // A forced MatureManger starts regardless of the "Change" attribute, but
                        // only once the registry condition has held.
                        if ((forceValue & ReturnType.MatureManger) == ReturnType.MatureManger)
                        {
                            isStart = true;
                        }
                    }
                }
            }

            // The photo and music checks run for every UI culture, outside the Japan-only block.
            if ((returnType & ReturnType.PhotoData) == ReturnType.PhotoData || (forceValue & ReturnType.PhotoData) == ReturnType.PhotoData)
            {
                // Avail in Japan and World
                // Pictrues need to be displayed in "Pictures" only when
                // StillImage is set && ImageAnalysis or ThumbnailImage is set
                // or PersonalVideo is set && at least one of PersonalVideo's four flags is set
                if ((Convert.ToInt32(ReadFromRegistryLocal(REGISTRY_TVPATH, "StillImage")) >= 1 && (Convert.ToInt32(ReadFromRegistryLocal(REGISTRY_PATH, "AlzMgrImage")) >= 1 || Convert.ToInt32(ReadFromRegistryLocal(REGISTRY_PATH, "AlzMgrThumbnailImage")) >= 1))
                    || (Convert.ToInt32(ReadFromRegistryLocal(REGISTRY_TVPATH, "PersonalVideo")) >= 1 && (Convert.ToInt32(ReadFromRegistryLocal(REGISTRY_PATH, "AlzMgrScenePV")) >= 1 ||
                                                                                                         Convert.ToInt32(ReadFromRegistryLocal(REGISTRY_PATH, "AlzMgrMarkPV")) >= 1 ||
                                                                                                         Convert.ToInt32(ReadFromRegistryLocal(REGISTRY_PATH, "AlzMgrFilmrollPV")) >= 1 ||
                                                                                                         Convert.ToInt32(ReadFromRegistryLocal(REGISTRY_PATH, "AlzMgrThumbnailPV")) >= 1))
                    )
                {
                    // Same pattern as the other categories: forcing skips the XML test, and
                    // otherwise an empty or non-TRUE "Change" on the last PhotoData element lets
                    // it start.
                    if ((forceValue & ReturnType.PhotoData) == ReturnType.PhotoData || ReadXmlAttrib("PhotoData", "Change").ToUpper() != "TRUE") // Set #2
                    {
                        isStart = true;
                    }
                }
            }

            if ((returnType & ReturnType.MusicData) == ReturnType.MusicData || (forceValue & ReturnType.MusicData) == ReturnType.MusicData)
            {
                // Needs the Music or MusicDRM import flag, plus at least one of the four music
                // analysis flags.
                if ((Convert.ToInt32(ReadFromRegistryLocal(REGISTRY_TVPATH, "Music")) >= 1 || Convert.ToInt32(ReadFromRegistryLocal(REGISTRY_TVPATH, "MusicDRM")) >= 1) &&
                    (Convert.ToInt32(ReadFromRegistryLocal(REGISTRY_PATH, "AlzMgrMusic")) >= 1 || Convert.ToInt32(ReadFromRegistryLocal(REGISTRY_PATH, "AlzMgrMarkMusic")) >= 1 ||
                    Convert.ToInt32(ReadFromRegistryLocal(REGISTRY_PATH, "AlzMgrMusicMMLib")) >= 1 || Convert.ToInt32(ReadFromRegistryLocal(REGISTRY_PATH, "AlzMgrMusicAutoChannel")) >= 1))
                {
                    if ((forceValue & ReturnType.MusicData) == ReturnType.MusicData || ReadXmlAttrib("MusicData", "Change").ToUpper() != "TRUE") // Set #2
                    {
                        isStart = true;
                    }
                }
            }


            // According the value of returnType to judge the configuration
            return isStart;
        }

        /// <summary>
        /// Writes the given music folders and then the photo folders, in list order, as child
        /// elements of a root element named "FolderPath.xml", in UTF-16 with tab indents. An empty
        /// path writes nothing. Any exception is swallowed, which can leave a partly written file
        /// behind.
        /// </summary>
        public void WriteXML(String path, List<String> lsMusicFolder, List<String> lsPhotoFolder)
        {
            XmlWriter writer = null;
            try
            {
                XmlWriterSettings settings = new XmlWriterSettings();
                settings.Encoding = Encoding.Unicode;
                settings.Indent = true;
                settings.IndentChars = "\t";
                // With the declaration omitted, WriteStartDocument writes no XML declaration line.
                settings.OmitXmlDeclaration = true;

                if (path != String.Empty)
                {
                    writer = XmlWriter.Create(path, settings);
                    writer.WriteStartDocument();

                    writer.WriteStartElement("FolderPath.xml");
                    writer.WriteAttributeString("FolderPath", "Path");

                    // Empty strings are skipped, so an all-empty list produces a root element with
                    // only its attribute.
                    for (int i = 0; i < lsMusicFolder.Count; i++)
                    {
                        if (lsMusicFolder[i] != String.Empty)
                        {
                            writer.WriteElementString("MusicFolder", lsMusicFolder[i]);
                        }
                    }

                    for (int i = 0; i < lsPhotoFolder.Count; i++)
                    {
                        if (lsPhotoFolder[i] != String.Empty)
                        {
                            writer.WriteElementString("PhotoFolder", lsPhotoFolder[i]);
                        }
                    }

                    writer.WriteEndElement();

                    writer.WriteEndDocument();
                    writer.Flush();
                }
            }
            catch
            {
            }

            // Closing happens after the catch, so the file handle is released even when writing
            // failed partway.
            if (writer != null)
            {
                writer.Close();
            }
        }

        /// <summary>
        /// Get photo and music folders
        /// </summary>
        /// <param name="m_FWPhotoFolers"></param>
        /// <param name="m_FWMusicFolers"></param>
        public void GetRegistryFolders(ref List<String> m_FWPhotoFolers, ref List<String> m_FWMusicFolers)
        {
            // Appends to the caller's lists without clearing them or removing duplicates. The
            // photo list gets shared pictures, shared video, user pictures and user video, in that
            // order. The music list gets shared music and then user music. An exception stops the
            // remaining additions but keeps those already made.
            try
            {
                // 260 characters are reserved in the builder, and the same number is passed to the
                // helper as the buffer size.
                int MAX_WPATH = 260;
                StringBuilder commonpath = new StringBuilder(MAX_WPATH);
                string strpath = string.Empty;

                // Get Photo Folder

                // CSIDL_COMMON_PICTURES
                GetCommonFolerPath(CSIDL_COMMON_PICTURES, commonpath, MAX_WPATH);
                // The helper's return value is not checked. A path is added whenever the builder
                // holds non-empty text after the call, and the same builder is reused for every
                // call.
                strpath = commonpath.ToString();
                if (!string.IsNullOrEmpty(strpath))
                {
                    m_FWPhotoFolers.Add(strpath);
                }


                // CSIDL_COMMON_VIDEO
                GetCommonFolerPath(CSIDL_COMMON_VIDEO, commonpath, MAX_WPATH);
                strpath = commonpath.ToString();
                if (!string.IsNullOrEmpty(strpath))
                {
                    m_FWPhotoFolers.Add(strpath);
                }

                // CSIDL_MYPICTURES
                strpath = Environment.GetFolderPath(Environment.SpecialFolder.MyPictures);
                if (!string.IsNullOrEmpty(strpath))
                {
                    m_FWPhotoFolers.Add(strpath);
                }

                // CSIDL_MYVIDEO
                GetCommonFolerPath(CSIDL_MYVIDEO, commonpath, MAX_WPATH);
                strpath = commonpath.ToString();
                if (!string.IsNullOrEmpty(strpath))
                {
                    m_FWPhotoFolers.Add(strpath);
                }

                // Get Music Folder

                // CSIDL_COMMON_MUSIC
                GetCommonFolerPath(CSIDL_COMMON_MUSIC, commonpath, MAX_WPATH);
                strpath = commonpath.ToString();
                if (!string.IsNullOrEmpty(strpath))
                {
                    m_FWMusicFolers.Add(strpath);
                }

                // CSIDL_MYMUSIC
                strpath = Environment.GetFolderPath(Environment.SpecialFolder.MyMusic);
                if (!string.IsNullOrEmpty(strpath))
                {
                    m_FWMusicFolers.Add(strpath);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Opens the key read-only and returns the value's string form, so a DWORD of 1 comes back
        /// as "1". If the key is missing, its null causes a NullReferenceException; if the value is
        /// missing, ToString on null throws. Both are caught and logged to the console, and "0" is
        /// returned.
        /// </summary>
        private string ReadFromRegistryLocal(string path, string name)
        {
            RegistryKey regKey = null;
            string strVal = "0";

            try
            {
                regKey = Registry.LocalMachine.OpenSubKey(path, false);
                strVal = regKey.GetValue(name).ToString();
            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString());
            }

            if (regKey != null)
            {
                // The key is closed after the catch, so it is released whether or not reading
                // succeeded.
                regKey.Close();
            }

            return strVal;
        }

        /// <summary>
        /// Loads the settings XML again on every call, so WhetherStartVOFS may parse the file
        /// several times. It takes the last element with the given tag and returns the text of the
        /// named attribute.
        /// </summary>
        private string ReadXmlAttrib(string elementName, string attribName)
        {
            String str = String.Empty;
            // GetXMLFileName does not use its argument, so the empty string here has no effect on
            // the path.
            String strFileName = GetXMLFileName("");

            try
            {
                XmlDocument xmldoc = new XmlDocument();
                xmldoc.Load(strFileName);
                XmlNodeList xnl = xmldoc.GetElementsByTagName(elementName);
                // With no matching element, index Count - 1 is -1 and yields no node, so the
                // attribute access throws. The catch below then returns an empty string, as it
                // does for a missing file, a missing attribute or a null path.
                str = xnl[xnl.Count - 1].Attributes.GetNamedItem(attribName).InnerText;
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                str = String.Empty;
            }

            return str;
        }

        /// <summary>
        /// Get XML File Path
        /// </summary>
        /// <param name="strAppName"></param>
        /// <returns></returns>
        public string GetXMLFileName(string strAppName)
        {
            // Builds the path under the machine-wide application data folder and creates the
            // directory if it does not exist. The strAppName argument is not used. If creating the
            // directory throws, the method returns null.
            string psPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            string directoryPath = psPath + @"\Sony Corporation\PELVOVAN Original Function Setting\UserData\";

            try
            {
                if (!System.IO.Directory.Exists(directoryPath))
                {
                    System.IO.Directory.CreateDirectory(directoryPath);
                }
            }
            catch (Exception)
            {
                return null;
            }

            // The file name is fixed, so every caller reads and writes the same Application2.xml
            // in that directory.
            string filePath = directoryPath + "Application2.xml";
            return filePath;
        }
    }
}
