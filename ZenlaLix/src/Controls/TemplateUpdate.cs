/*
 * Brings the template XML files in a folder up to date from pending .upd update files. Run
 * collects the update files for the current locale first and the global ones after them. For each
 * file, IsUpdatePossibleWithoutUserInteraction decides whether the existing template can be
 * replaced silently. If it can, or if the user answers Yes, PerformUpdate moves the old template
 * aside and moves the update file into its place. All of these steps find the target through
 * BuildDestinationPath.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Resources;
using Obbera.Base;
using Obbera.Base.Log;
using ZenlaLix.Errors;

namespace ZenlaLix.Controls
{
    public class TemplateUpdate
    {
        /// <summary>
        /// Folder that holds both the update files and the templates they replace. Every path in
        /// this class is built by joining it with a file name.
        /// </summary>
        private string m_strDirectory;
        ResourceManager m_rm;

        public TemplateUpdate( String directory )
        {
            m_strDirectory = directory;
            TextLogger.InitInstance("ObberaReports.log", true);
            m_rm = new ResourceManager("ZenlaLix.ZenlaLix", GetType().Assembly);
        }

        public IEnumerable<string> GetTemplatesAvailableForUpdating()
        {
            TextLogger.LogInfo("scanning forms available for update");
            List<string> updateFiles = new List<string>();
            // find all update files with the current language's local ID
            string[] files = Directory.GetFiles(m_strDirectory, String.Format("R00{0}*.upd", Localize.Location.LCID), SearchOption.TopDirectoryOnly);
            foreach (string file in files)
            {
                TextLogger.LogInfo(file);
                updateFiles.Add(file);
            }

            // at the end, look for "global" update files
            foreach (string file in Directory.GetFiles(m_strDirectory, @"R000000*.upd", SearchOption.TopDirectoryOnly))
            {
                TextLogger.LogInfo("processing " + file);
                updateFiles.Add(file);
            }
            return updateFiles;
        }

        /// <summary>
        /// Returns false only when the target exists, has (x) backups or was redirected, and its
        /// text still differs from the update once both DatabaseFields blocks are removed. In that
        /// case the user must decide.
        /// </summary>
        public bool IsUpdatePossibleWithoutUserInteraction(string strUpdateFilePath)
        {
            bool bResult = true;

            string destinationPath = BuildDestinationPath(strUpdateFilePath);

            if( File.Exists(destinationPath) )
            {
                TextLogger.LogInfo("destination " + destinationPath + " exists");
                // there's an existing form, so check if there are backup files (x), which indicate local modifications
                string xBackupFiles = Path.GetFileNameWithoutExtension(strUpdateFilePath) + "(*).xml";
                bool bXFilesExist = System.IO.Directory.GetFiles(m_strDirectory, xBackupFiles).Count() > 0;

                // True only when BuildDestinationPath redirected a global update to an existing
                // localized template.
                bool bUpdateFilenameDifferentToDestination = Path.GetFileNameWithoutExtension(strUpdateFilePath) != Path.GetFileNameWithoutExtension(destinationPath);

                if (bXFilesExist || bUpdateFilenameDifferentToDestination)
                {
                    if (bXFilesExist)
                    {
                        TextLogger.LogInfo("backup files (x) exist");
                    }
                    else
                    {
                        TextLogger.LogInfo("global template was saved with local LCID");
                    }

                    // if the contents differ, there's an local modification
                    string strExistingContent = File.ReadAllText(destinationPath);
                    string strUpdateContent = File.ReadAllText(strUpdateFilePath);

                    if (strExistingContent != strUpdateContent)
                    {
                        TextLogger.LogInfo("content differs");

                        // however, the field template may be modified if a new field is introduced by the update
                        // so remove the config fields and compare again
                        string strExistingContentWOConfigFields = RemoveDatabaseFields(strExistingContent);
                        string strUpdateContentWOConfigFields = RemoveDatabaseFields(strUpdateContent);

                        if (strExistingContentWOConfigFields != strUpdateContentWOConfigFields)
                        {
                            TextLogger.LogInfo("content without database fields differs");
                            bResult = false;
                        }
                        else
                        {
                            TextLogger.LogInfo("but only in header fields");
                        }
                    }
                    else
                    {
                        TextLogger.LogInfo("content identical");
                    }
                }
                else
                {
                    TextLogger.LogInfo("no backup files (x) exist");
                }
            }
            else
            {
                TextLogger.LogInfo("destination " + destinationPath + " does not exist");
            }
            return bResult;
        }

        /// <summary>
        /// Maps an update file to the same base name with .xml in the working folder. A name whose
        /// characters 3 to 6 are 0000 is redirected to the localized name if that file exists. For
        /// R000000ABC.upd and LCID 1031 it tries R001031ABC.xml and otherwise keeps R000000ABC.xml.
        /// </summary>
        private String BuildDestinationPath(string strUpdateFilePath)
        {
            string strUpdateFile = Path.GetFileNameWithoutExtension(strUpdateFilePath);
            // create a full path from the update file + current directory
            string strDestinationFile = m_strDirectory + System.IO.Path.DirectorySeparatorChar + strUpdateFile + ".xml";

            string strFormIndex = strUpdateFile.Substring(3, 4);
            if (strFormIndex == "0000")
            {
                TextLogger.LogInfo("is a global form. Checking if localized modifications exist");
                string strLocalizedFile = strUpdateFile.Substring(0, 3) + Localize.Location.LCID + strUpdateFile.Substring(7);
                string strLocalizedDestinationFile = m_strDirectory + System.IO.Path.DirectorySeparatorChar + strLocalizedFile + ".xml";
                if (File.Exists(strLocalizedDestinationFile))
                {
                    TextLogger.LogInfo("localized modifications do exist");
                    strDestinationFile = strLocalizedDestinationFile;
                }
            }
            return strDestinationFile;
        }

        /// <summary>
        /// Cuts from the opening tag up to, but not including, the closing tag. If either tag is
        /// missing or the closing tag comes first, the text is returned unchanged. For
        /// a&lt;DatabaseFields&gt;x&lt;/DatabaseFields&gt;b the start is 1 and the end is 18,
        /// giving a&lt;/DatabaseFields&gt;b.
        /// </summary>
        private string RemoveDatabaseFields(string strExistingContent)
        {
            int startOfConfigFields = strExistingContent.IndexOf("<DatabaseFields>");
            int endOfConfigFields = strExistingContent.IndexOf("</DatabaseFields>");
            if (startOfConfigFields < 0 || endOfConfigFields < startOfConfigFields)
            {
                return strExistingContent;
            }
            int length = endOfConfigFields - startOfConfigFields;
            return strExistingContent.Remove(startOfConfigFields, length );
        }

        /// <summary>
        /// Moves the update file onto its target after moving any existing target aside. The update
        /// file no longer exists afterwards.
        /// </summary>
        public void PerformUpdate(string strUpdateFileName)
        {
            TextLogger.LogInfo("updating " + strUpdateFileName);
            string destinationPath = BuildDestinationPath(strUpdateFileName);
            // if a modified form exists, back it up
            if (File.Exists(destinationPath))
            {
                // Every .xml in the path string is replaced, so R001031ABC.xml becomes
                // R001031ABC.old.
                string backupFile = destinationPath.Replace(".xml", ".old");
                string backupBaseFile = backupFile;
                int counter = 0;

                // if there's already a backup file under the destination path, add a new number (3 decimals), to make sure no backup is lost
                while (File.Exists(backupFile))
                {
                    backupFile = backupBaseFile + "." + counter.ToString().PadLeft(3, '0');
                    counter++;
                }
                TextLogger.LogInfo("backing up " + destinationPath + " at " + backupFile);
                File.Move(destinationPath, backupFile);
            }

            TextLogger.LogInfo("replacing " + destinationPath + " by " + strUpdateFileName);

            File.Move(strUpdateFileName, destinationPath);
        }

        public void Run( FieldList measureTypes )
        {
            TextLogger.LogInfo("Running TemplateUpdate");
            var updateFiles = GetTemplatesAvailableForUpdating();
            foreach (string strUpdateFile in updateFiles)
            {
                if (IsUpdatePossibleWithoutUserInteraction(strUpdateFile))
                {
                    PerformUpdate(strUpdateFile);
                }
                else
                {
                    // user input required
                    TextLogger.LogInfo("asking user how to proceeed");
                    int type = 0;
                    // Takes the eight characters just before the four-character .upd extension. If
                    // they are not a number, TryParse leaves type at 0.
                    string strType = strUpdateFile.Substring(strUpdateFile.Length - 12, 8);
                    int.TryParse(strType, out type);
                    string measureTypeDesc = measureTypes.GetField(type.ToString());

                    System.Windows.Forms.DialogResult result = Error.showYesNoCancelText(m_rm, 27018, measureTypeDesc );
                    switch (result)
                    {
                        case System.Windows.Forms.DialogResult.Yes:
                            TextLogger.LogInfo("YES");
                            PerformUpdate(strUpdateFile);
                            break;
                        case System.Windows.Forms.DialogResult.No:
                            TextLogger.LogInfo("NO");
                            // No discards the update file, so it is not offered again.
                            File.Delete(strUpdateFile);
                            break;
                        // Cancel leaves the update file in place, so the next Run finds it again.
                        default:
                            TextLogger.LogInfo("CANCEL");
                            break;
                    }
                }
            }

            TextLogger.LogInfo("Done running TemplateUpdate");
            TextLogger.LogInfo("-----");
        }

    }
}
