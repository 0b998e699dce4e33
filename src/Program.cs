/*
 * Acts as a console front end. It checks Plug and Play devices for one of three fixed hardware ID
 * strings. If one is present, it removes named folders and files left in its base directory,
 * launches the executable named by the first argument elevated with the second argument, prints
 * the captured output, and exits with the child's exit code. Unless "/showver" is among the
 * arguments, the console is released at start.
 */
using System;
using System.Linq;
using System.Management; 
using System.IO;

namespace ConsoleApp
{
    class Program
    {
        /// <summary>
        /// Win32 call that detaches this process from its console.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("kernel32.dll")]
        private static extern bool FreeConsole();
        [System.Runtime.InteropServices.DllImport("kernel32.dll")]
        public static extern bool AllocConsole();
        /// <summary>
        /// Base directory of the program; folder and file names are appended to it directly.
        /// </summary>
        static string ENVPATH = AppDomain.CurrentDomain.BaseDirectory;
        static bool Global_IsDockExist = false;
        static void Main(string[] args)
        {
            // Matching is case-insensitive and stops at the first "/showver", so this ends as
            // either 0 or 1.
            int IsShowVer = 0;
            foreach (string str in args)
            {
                if (str.ToLower().Equals("/showver"))
                {
                    IsShowVer++;
                    break;
                }
            }
            if (IsShowVer == 0)
            {
                FreeConsole();
            }
            // The device check runs even when no arguments are given.
            Global_IsDockExist = Program.IsDeviceExist();
            // Exit code 999 is kept only when there are no arguments; -1 is used when the device
            // is absent; otherwise the child's exit code is used.
            int ExitCode = 999;
            if (args.Length != 0)
            {
                FWU_C fun = new FWU_C();
                // Each folder removal is guarded by an existence check, because DeleteDirectory
                // throws on a missing folder. VersionInformation.xml, which the FWU_C readers
                // load, is among the files deleted here.
                if (Global_IsDockExist)
                {
                    //清空工作目錄底下所有檔案
                    if (Directory.Exists(ENVPATH + "Audio"))
                    {
                        fun.DeleteDirectory(ENVPATH + "Audio");
                    }
                    if (Directory.Exists(ENVPATH + "DP"))
                    {
                        fun.DeleteDirectory(ENVPATH + "DP");
                    }
                    if (Directory.Exists(ENVPATH + "HubPDConsol"))
                    {
                        fun.DeleteDirectory(ENVPATH + "HubPDConsol");
                    }
                    if (Directory.Exists(ENVPATH + "PDSolutionBillBoard"))
                    {
                        fun.DeleteDirectory(ENVPATH + "PDSolutionBillBoard");
                    }
                    if (Directory.Exists(ENVPATH + "Switch5G10G"))
                    {
                        fun.DeleteDirectory(ENVPATH + "Switch5G10G");
                    }
                    if (Directory.Exists(ENVPATH + "TBT_Force_Power_Control"))
                    {
                        fun.DeleteDirectory(ENVPATH + "TBT_Force_Power_Control");
                    }
                    if (File.Exists(ENVPATH + "FWUpdateTool.exe"))
                    {
                        File.Delete(ENVPATH + "FWUpdateTool.exe");
                    }
                    if (File.Exists(ENVPATH + "Info.log"))
                    {
                        File.Delete(ENVPATH + "Info.log");
                    }
                    if (File.Exists(ENVPATH + "VersionInformation.xml"))
                    {
                        File.Delete(ENVPATH + "VersionInformation.xml");
                    }

                    //執行命令
                    Cmdreturn cmdreturn = fun.CmdProcess(ENVPATH, ENVPATH + args[0].Replace("/", "").Trim(), args.Length > 1 ? args[1] : null);
                    // The executable just run is args[0] with every '/' removed and trimmed, taken
                    // as a file inside the base directory; for example, "/Tool.exe" runs ENVPATH +
                    // "Tool.exe". args[1], when present, is the whole argument string, and any
                    // later arguments are ignored.
                    ExitCode = cmdreturn.ExitCode;//回傳的錯誤碼
                    // Prints the child's text, read from the temp file, with surrounding
                    // whitespace trimmed; it is empty if no such file was written.
                    Console.WriteLine(cmdreturn.OutputString.Trim());
                }
                else
                {
                    // No matching device: the child is not started and nothing is deleted.
                    ExitCode = -1;
                }
            }
            // Ends the process immediately with ExitCode as its exit status.
            Environment.Exit(ExitCode);//回傳錯誤碼
        }
        /// <summary>
        /// Enumerates Win32_PnPEntity through WMI and returns true once any HardwareID of a device
        /// contains one of three fixed ID strings. Entries with no Caption or no HardwareID are
        /// skipped. Any exception while reading one entry is swallowed, so the search moves on to
        /// the next entry.
        /// </summary>
        public static bool IsDeviceExist()//確認電腦是否有接 YangTze Dock或 Fujin Dock或是ThinkPad Dock
        {
            bool IsExist = false;
            ManagementObjectSearcher deviceSearcher = new ManagementObjectSearcher("Select * From Win32_PnPEntity");
            foreach (ManagementBaseObject device in deviceSearcher.Get())
            {
                if (!IsExist)
                {
                    try
                    {
                        if (device.GetPropertyValue("Caption") == null)
                        {
                            continue;
                        }

                        string[] ids = (string[])(device.GetPropertyValue("HardwareID")); //HardwareID
                        if (ids == null)
                        {
                            continue;
                        }
                        foreach (string id in ids)
                        {
                            //Yantze Dock
                            if ((id.Contains("USB\\VID_17EF&PID_A396")) || (id.Contains("USB\\VID_17EF&PID_A387&REV_3103")) || (id.Contains("USB\\VID_17EF&PID_30D1&MI_00")))
                            {
                                IsExist = true;
                                break;
                            }
                        }
                    }
                    catch (Exception)
                    {

                    }
                }
                else
                {
                    // After a match, the loop ends at the next device instead of scanning the
                    // rest.
                    break;
                }
            }
            return IsExist;
        }
    }
}
