using System;
using System.Collections.Generic;
using System.Xml;

namespace Sony.PELVOVAN.Utility.Entertainment.SettingWizard
{
    /// <summary>
    /// 画面を出さずに設定する（-z）。設定ファイル Application2.xml の書き込みもここで行う。
    /// </summary>
    static class SilentDo
    {
        /// <summary>
        /// 音楽と写真のフォルダを設定する。
        /// </summary>
        public static void DoSilent(List<string> lsMusicFolder, List<string> lsPhotoFolder)
        {
            WriteSteps(WizardType.MusicData | WizardType.PhotoData, lsMusicFolder, lsPhotoFolder);
        }

        /// <summary>
        /// Writes each step in steps to the settings file that JudgeMain reads, as an element with
        /// Change="TRUE" (PhotoData and MusicData with their folders), replacing that step's
        /// element and keeping the others. Returns false when the file cannot be written.
        /// </summary>
        public static bool WriteSteps(WizardType steps, List<string> lsMusicFolder, List<string> lsPhotoFolder)
        {
            string strFileName = new JudgeMain().GetXMLFileName(String.Empty);
            XmlDocument xmldoc = new XmlDocument();
            xmldoc.XmlResolver = null;
            try
            {
                xmldoc.Load(strFileName);
            }
            catch (Exception)
            {
                // A missing or unreadable file is written anew.
                xmldoc = new XmlDocument();
                xmldoc.AppendChild(xmldoc.CreateElement("Application"));
            }

            WriteStep(xmldoc, steps, WizardType.MatureManger, "MatureManager", null, null);
            WriteStep(xmldoc, steps, WizardType.EpgData, "EpgData", null, null);
            WriteStep(xmldoc, steps, WizardType.CMData, "CmData", null, null);
            WriteStep(xmldoc, steps, WizardType.PhotoData, "PhotoData", "PhotoFolder", lsPhotoFolder);
            WriteStep(xmldoc, steps, WizardType.MusicData, "MusicData", "MusicFolder", lsMusicFolder);

            try
            {
                xmldoc.Save(strFileName);
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                return false;
            }
            return true;
        }

        private static void WriteStep(XmlDocument xmldoc, WizardType steps, WizardType step, string strElement, string strFolderElement, List<string> lsFolder)
        {
            if ((steps & step) != step)
            {
                return;
            }

            // The list follows the document, so it empties as its nodes are removed.
            XmlNodeList xnl = xmldoc.GetElementsByTagName(strElement);
            while (xnl.Count > 0)
            {
                xnl[0].ParentNode.RemoveChild(xnl[0]);
            }

            XmlElement element = xmldoc.CreateElement(strElement);
            element.SetAttribute("Change", "TRUE");
            if (lsFolder != null)
            {
                foreach (string strFolder in lsFolder)
                {
                    element.AppendChild(xmldoc.CreateElement(strFolderElement)).InnerText = strFolder;
                }
            }
            xmldoc.DocumentElement.AppendChild(element);
        }
    }
}
