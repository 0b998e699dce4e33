/*
 * Provides helpers for a firmware-update launcher. They run an executable elevated and collect the
 * text it leaves in a temp file, append framed entries to a log, pull version strings out of such
 * text, and read version, sequence and setting values from VersionInformation.xml in the program's
 * base directory. Each parser splits the text on '\n' and scans for one fixed label, returning a
 * VersionObject whose flag says whether a value was taken and whose default is "00000". Each XML
 * reader loads the file afresh on every call, so the file must exist then, and a missing attribute
 * makes .Value throw. DeleteDirectory clears file attributes before removing a tree.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Xml;
using System.IO;

namespace ConsoleApp
{
    class FWU_C
    {
        /// <summary>
        /// Starts FileName through the shell with the "runas" verb, which asks Windows for
        /// elevation, hidden and with no error dialog, then blocks until it exits. With shell
        /// execution no output stream is redirected, so the child's text is read from a fixed file
        /// in the temp folder, which is then deleted. If that file is absent, the output is an
        /// empty string. A null Arguments is passed as an empty string.
        /// </summary>
        public Cmdreturn CmdProcess(string workPath, string FileName, string Arguments)//FileName: Exe檔名  Arguments: Exe檔的參數;  workPath:要執行EXE的目前目錄
        {
            Process p = new Process();
            p.StartInfo.WorkingDirectory = workPath;//指定要執行EXE的目前目錄
            p.StartInfo.FileName = FileName;//要執行哪個EXE
            p.StartInfo.Arguments = Arguments == null ? "" : Arguments;
            p.StartInfo.CreateNoWindow = true;
            p.StartInfo.ErrorDialog = false;
            p.StartInfo.UseShellExecute = true;
            p.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
            p.StartInfo.Verb = "runas";//指定要以系統管理員的權限執行子行程EXE
            p.Start();
            p.WaitForExit();//等待Exe執行結束

            string str = "";
            //讀取暫存檔檔內容來取得Exe印出來的訊息
            if (File.Exists(Path.GetTempPath() + "ThinkPad_USB-C_Dock_Gen2_FW_Vers_tmp"))
            {
                str = File.ReadAllText(Path.GetTempPath() + "ThinkPad_USB-C_Dock_Gen2_FW_Vers_tmp");
                File.Delete(Path.GetTempPath() + "ThinkPad_USB-C_Dock_Gen2_FW_Vers_tmp");
            }
            // The exit code is read before Dispose, because a disposed Process object no longer
            // refers to a process and cannot report it.
            int exitCode = p.ExitCode;
            p.Dispose();//釋放子行程的控制代碼
            return new Cmdreturn(str, exitCode);
        }
        /// <summary>
        /// Appends one entry to file, creating the file if needed: a time-and-date header, then
        /// each line of logMessage inside a box-drawing frame. Splitting on '\n' leaves any '\r' at
        /// the end of each row, and whitespace-only rows, such as a lone "\r", are skipped.
        /// </summary>
        public void Log(string logMessage, string file)//寫入Log檔
        {
            using (StreamWriter w = new StreamWriter(file, true))
            {
                w.WriteLine("{0} {1} ▼", DateTime.Now.ToLongTimeString(), DateTime.Now.ToLongDateString());
                w.WriteLine(@"╔════════════════════════════════════════════════════════════════════════════════════════════════════════");
                foreach (string row in logMessage.Split('\n'))
                {
                    if (!string.IsNullOrWhiteSpace(row))
                    {
                        w.WriteLine(@"║  " + row);
                    }
                }
                w.WriteLine(@"╚════════════════════════════════════════════════════════════════════════════════════════════════════════");
            }
        }
        /// <summary>
        /// Takes the first line containing "Active Firmware", a tab, padding spaces and a colon;
        /// the exact spacing must match. It returns the trimmed text after the last colon. Example:
        /// "Active Firmware\t      : 2" gives "2" with the flag true. If that text is blank, the
        /// scan stops with the flag false and the version set to "" rather than "00000".
        /// </summary>
        public VersionObject GetFWpointer(string str)//取得HUBI ActiveFirmware
        {
            bool GetVer = false;
            string Version = "00000";
            string[] file = str.Split('\n');
            for (int i = 0; i < file.Length; i++)
            {
                if (file[i].Contains("Active Firmware\t      :"))
                {
                    int index = file[i].LastIndexOf(":");
                    Version = file[i].Substring(index + 1).Trim();
                    if (string.IsNullOrWhiteSpace(Version))
                    {
                        break;
                    }
                    GetVer = true;
                    break;
                }
            }
            return new VersionObject(GetVer, Version);
        }
        /// <summary>
        /// Works the same way as GetFWpointer but with the label "Original version:". The value is
        /// whatever follows the last colon on the matched line.
        /// </summary>
        public VersionObject GetDPVersion(string str)//取得DP Version
        {
            bool GetVer = false;
            string Version = "00000";
            string[] file = str.Split('\n');
            for (int i = 0; i < file.Length; i++)
            {
                if (file[i].Contains("Original version:"))
                {
                    int index = file[i].LastIndexOf(":");
                    Version = file[i].Substring(index + 1).Trim();
                    if (string.IsNullOrWhiteSpace(Version))
                    {
                        break;
                    }
                    GetVer = true;
                    break;
                }
            }
            return new VersionObject(GetVer, Version);
        }
        /// <summary>
        /// Collects the values after the last '=' on the first two lines containing "FW Version ="
        /// and returns them joined as "first,second". The loop does not stop early; later matches
        /// are ignored only because both slots are already filled. Example: "FW Version = 0101"
        /// then "FW Version = 0201" gives "0101,0201" with the flag true. A single such line gives
        /// "0101,00000" with the flag false.
        /// </summary>
        public VersionObject GetUSBVersion(string str)//取得HUB2 Version(取出來的版本PD、Hub在同一行每個Dock只有一種的情況下適用) 0101 0201
        {
            bool GetVer = false;
            string Version = "00000";
            string Version2 = "00000";
            string[] file = str.Split('\n');
            for (int i = 0; i < file.Length; i++)
            {
                if (file[i].Contains("FW Version ="))
                {
                    int index = file[i].LastIndexOf("=");
                    // Version2 must be set before Version: it is only filled once Version already
                    // holds a value other than "00000", and only while it still holds "00000".
                    Version2 = (Version == "00000" || Version2 != "00000") ? Version2 : file[i].Substring(index + 1).Trim();
                    Version = (Version == "00000") ? file[i].Substring(index + 1).Trim() : Version;
                    if (Version != "00000" && Version2 != "00000")
                    {
                        GetVer = true;
                    }
                }
            }
            return new VersionObject(GetVer, Version + "," + Version2);
        }
        /// <summary>
        /// Returns the text after the last colon on the first line containing "Version", padding
        /// spaces and a colon. Unlike the other parsers, it sets the flag true even when that text
        /// is blank.
        /// </summary>
        public VersionObject GetBillBoardVersion(string str)//取得PdBillBoard version
        {
            bool GetVer = false;
            string Version = "00000";
            string[] file = str.Split('\n');
            for (int i = 0; i < file.Length; i++)
            {
                if (file[i].Contains("Version               :"))
                {
                    int index = file[i].LastIndexOf(":");
                    Version = file[i].Substring(index + 1).Trim();
                    GetVer = true;
                    break;
                }
            }
            return new VersionObject(GetVer, Version);
        }
        /// <summary>
        /// Skips the first line containing "Application Version   :" and returns the value on the
        /// second. Example: two matching lines ending ": A" and ": B" give "B". With zero or one
        /// matching line, the flag stays false and the version stays "00000".
        /// </summary>
        public VersionObject GetPDVersion(string str)//取得PD version
        {
            int matchCount = 0;
            bool GetVer = false;
            string Version = "00000";
            string[] file = str.Split('\n');
            for (int i = 0; i < file.Length; i++)
            {
                if (file[i].Contains("Application Version   :"))
                {
                    matchCount++;
                    if (matchCount != 1)
                    {
                        int index = file[i].LastIndexOf(":");
                        Version = file[i].Substring(index + 1).Trim();
                        GetVer = true;
                        break;
                    }
                }
            }
            return new VersionObject(GetVer, Version);
        }
        /// <summary>
        /// Works the same way as GetFWpointer but with the label "CURRENT_VERSION =", taking the
        /// trimmed text after the last '='. A blank value stops the scan with the flag false.
        /// </summary>
        public VersionObject GetAudioVersion(string str)//取得Audio version
        {
            bool GetVer = false;
            string Version = "00000";
            string[] file = str.Split('\n');
            for (int i = 0; i < file.Length; i++)
            {
                if (file[i].Contains("CURRENT_VERSION ="))
                {
                    int index = file[i].LastIndexOf("=");
                    Version = file[i].Substring(index + 1).Trim();
                    if (string.IsNullOrWhiteSpace(Version))
                    {
                        break;
                    }
                    GetVer = true;
                    break;
                }
            }
            return new VersionObject(GetVer, Version);
        }
        /// <summary>
        /// Builds one versClass for each Root/Version element, in document order, from its eight
        /// attributes. It returns an empty list when there are none. XmlDocument.Load throws if the
        /// file is missing.
        /// </summary>
        public List<versClass> GetHistoryVersions() //取得歷代更新版本(從VersionInformation.xml)
        {
            List<versClass> List_ver = new List<versClass>();
            XmlDocument doc = new XmlDocument();
            doc.Load(AppDomain.CurrentDomain.BaseDirectory + @"VersionInformation.xml");
            foreach (XmlNode node in doc.SelectNodes("Root/Version"))
            {
                string ver = node.Attributes["version"].Value;
                string DP = node.Attributes["DP"].Value;
                string HUBI = node.Attributes["HUBI"].Value;
                string HUBII = node.Attributes["HUBII"].Value;
                string PDBillboard = node.Attributes["PDBillboard"].Value;
                string PDCCG4 = node.Attributes["PDCCG4"].Value;
                string Audio = node.Attributes["Audio"].Value;
                string FWUTool = node.Attributes["FWUTool"].Value;
                List_ver.Add(new versClass(ver, DP, HUBI, HUBII, PDBillboard, PDCCG4, Audio, FWUTool));
            }
            return List_ver;
        }
        /// <summary>
        /// Uses only the first Root/TargetVersion element; the loop returns on its first pass. It
        /// returns null when the file has no such element, so callers must check for null.
        /// </summary>
        public versClass GetTargetVersions()//取得目標版本號(從VersionInformation.xml)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(AppDomain.CurrentDomain.BaseDirectory + @"VersionInformation.xml");
            foreach (XmlNode node in doc.SelectNodes("Root/TargetVersion"))
            {
                string ver = node.Attributes["version"].Value;
                string DP = node.Attributes["DP"].Value;
                string HUBI = node.Attributes["HUBI"].Value;
                string HUBII = node.Attributes["HUBII"].Value;
                string PDBillboard = node.Attributes["PDBillboard"].Value;
                string PDCCG4 = node.Attributes["PDCCG4"].Value;
                string Audio = node.Attributes["Audio"].Value;
                string FWUTool = node.Attributes["FWUTool"].Value;
                return new versClass(ver, DP, HUBI, HUBII, PDBillboard, PDCCG4, Audio, FWUTool);
            }
            return null;
        }
        /// <summary>
        /// Reads the first Root/TargetVersion element as GetTargetVersions does, but returns the
        /// values as a list that callers index by position: version, DP, HUBI, HUBII, PDBillboard,
        /// PDCCG4, Audio. FWUTool is not included. It returns null when the element is absent.
        /// </summary>
        public List<string> GetPackageVersions()//取得目標版本號(從VersionInformation.xml)
        {
            List<string> Pk_versions = new List<string>();
            XmlDocument doc = new XmlDocument();
            doc.Load(AppDomain.CurrentDomain.BaseDirectory + @"VersionInformation.xml");
            foreach (XmlNode node in doc.SelectNodes("Root/TargetVersion"))
            {
                string ver = node.Attributes["version"].Value;
                string DP = node.Attributes["DP"].Value;
                string HUBI = node.Attributes["HUBI"].Value;
                string HUBII = node.Attributes["HUBII"].Value;
                string PDBillboard = node.Attributes["PDBillboard"].Value;
                string PDCCG4 = node.Attributes["PDCCG4"].Value;
                string Audio = node.Attributes["Audio"].Value;

                Pk_versions.Add(ver);
                Pk_versions.Add(DP);
                Pk_versions.Add(HUBI);
                Pk_versions.Add(HUBII);
                Pk_versions.Add(PDBillboard);
                Pk_versions.Add(PDCCG4);
                Pk_versions.Add(Audio);
                return Pk_versions;
            }
            return null;
        }
        /// <summary>
        /// Returns the First, Second, Third and Fourth attributes of the first Root/Sequence
        /// element as a four-item list in that order. It returns null when no such element exists.
        /// </summary>
        public List<string> GetFWUSequence()//取得更新順序(從VersionInformation.xml)
        {
            List<string> Sequence = new List<string>();
            XmlDocument doc = new XmlDocument();
            doc.Load(AppDomain.CurrentDomain.BaseDirectory + @"VersionInformation.xml");
            foreach (XmlNode node in doc.SelectNodes("Root/Sequence"))
            {
                string First = node.Attributes["First"].Value;
                string Second = node.Attributes["Second"].Value;
                string Third = node.Attributes["Third"].Value;
                string Fourth = node.Attributes["Fourth"].Value;
                Sequence.Add(First);
                Sequence.Add(Second);
                Sequence.Add(Third);
                Sequence.Add(Fourth);
                return Sequence;
            }
            return null;
        }
        /// <summary>
        /// Returns the SecsTime attribute of the first Root/StartDelay element as unparsed text, or
        /// "0" when there is no such element.
        /// </summary>
        public string GetStartDelay()//取得StartDelay(從VersionInformation.xml)
        {
            string STime = "0";
            XmlDocument doc = new XmlDocument();
            doc.Load(AppDomain.CurrentDomain.BaseDirectory + @"VersionInformation.xml");
            foreach (XmlNode node in doc.SelectNodes("Root/StartDelay"))
            {
                return node.Attributes["SecsTime"].Value;
            }
            return STime;
        }

        /// <summary>
        /// Returns the IsBlock attribute of the first Root/FlashBlock element, lower-cased and
        /// passed to Convert.ToBoolean. That call accepts only "true" or "false" and throws
        /// FormatException on text such as "1". It defaults to true when the element is absent.
        /// </summary>
        public bool GetFlashBlock()//取得FlashBlock(從VersionInformation.xml)
        {
            bool IsBlock = true;
            XmlDocument doc = new XmlDocument();
            doc.Load(AppDomain.CurrentDomain.BaseDirectory + @"VersionInformation.xml");
            foreach (XmlNode node in doc.SelectNodes("Root/FlashBlock"))
            {
                return Convert.ToBoolean(node.Attributes["IsBlock"].Value.ToLower());
            }
            return IsBlock;
        }
        /// <summary>
        /// Reads the Root/Version elements exactly as GetHistoryVersions does and gives a list with
        /// the same contents.
        /// </summary>
        public List<versClass> GetHistoryVers() //取得歷代更新版本(從VersionInformation.xml)
        {
            List<versClass> List_ver = new List<versClass>();
            XmlDocument doc = new XmlDocument();
            doc.Load(AppDomain.CurrentDomain.BaseDirectory + @"VersionInformation.xml");
            foreach (XmlNode node in doc.SelectNodes("Root/Version"))
            {
                string ver = node.Attributes["version"].Value;
                string DP = node.Attributes["DP"].Value;
                string HUBI = node.Attributes["HUBI"].Value;
                string HUBII = node.Attributes["HUBII"].Value;
                string PDBillboard = node.Attributes["PDBillboard"].Value;
                string PDCCG4 = node.Attributes["PDCCG4"].Value;
                string Audio = node.Attributes["Audio"].Value;
                string FWUTool = node.Attributes["FWUTool"].Value;
                List_ver.Add(new versClass(ver, DP, HUBI, HUBII, PDBillboard, PDCCG4, Audio, FWUTool));
            }
            return List_ver;
        }
        /// <summary>
        /// Deletes depth first. Each file is set to Normal attributes before File.Delete so
        /// read-only files do not make it throw. Subfolders are then handled recursively, and
        /// finally target_dir itself is removed. Directory.GetFiles throws if target_dir does not
        /// exist, so callers check for it first.
        /// </summary>
        public void DeleteDirectory(string target_dir)//刪除某目錄下的所有檔案，包含自己
        {
            string[] files = Directory.GetFiles(target_dir);
            string[] dirs = Directory.GetDirectories(target_dir);

            foreach (string file in files)
            {
                File.SetAttributes(file, FileAttributes.Normal);
                File.Delete(file);
            }

            foreach (string dir in dirs)
            {
                DeleteDirectory(dir);
            }

            Directory.Delete(target_dir, true);
        }
    }
}
