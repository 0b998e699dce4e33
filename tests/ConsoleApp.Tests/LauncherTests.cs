using System;
using System.Diagnostics;
using System.IO;
using Xunit;

// The launcher and the readers share the program's folder (VersionInformation.xml) and the fixed temp file.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ConsoleApp
{
    public class LauncherTests
    {
        // The program's own BaseDirectory ends with '/'; the test host's has none.
        static readonly string AppDir = AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/') + "/";

        static int Launch(string devices, string toolExit, out string output, params string[] args)
        {
            ProcessStartInfo info = new ProcessStartInfo("mono", "ConsoleApp.exe " + string.Join(" ", args));
            info.WorkingDirectory = AppDir;
            info.UseShellExecute = false;
            info.RedirectStandardOutput = true;
            // An inherited PNP_DEVICES is removed so that a null devices argument really means no
            // device: the searcher lists nothing when the variable is unset.
            info.EnvironmentVariables.Remove("PNP_DEVICES");
            if (devices != null)
            {
                string file = Path.Combine(Path.GetTempPath(), "ConsoleApp.Tests.devices.txt");
                File.WriteAllText(file, devices);
                info.EnvironmentVariables["PNP_DEVICES"] = file;
            }
            info.EnvironmentVariables["DOCKTOOL_EXIT"] = toolExit;
            using (Process p = Process.Start(info))
            {
                // Output is read to the end before WaitForExit, so a full pipe buffer cannot block
                // the child while the test waits for it.
                output = p.StandardOutput.ReadToEnd();
                p.WaitForExit();
                return p.ExitCode;
            }
        }

        static void MakeLeftovers()
        {
            Directory.CreateDirectory(AppDir + "Audio/Sub");
            // The file is only written when missing, because rewriting a read-only file fails, and
            // the second test leaves it in place.
            if (!File.Exists(AppDir + "Audio/Sub/fw.bin"))
            {
                File.WriteAllText(AppDir + "Audio/Sub/fw.bin", "x");
                File.SetAttributes(AppDir + "Audio/Sub/fw.bin", FileAttributes.ReadOnly);
            }
            Directory.CreateDirectory(AppDir + "TBT_Force_Power_Control");
            File.WriteAllText(AppDir + "FWUpdateTool.exe", "x");
            File.WriteAllText(AppDir + "VersionInformation.xml", "<Root />");
        }

        [Fact]
        public void WithDockClearsLeftoversRunsToolAndReturnsItsExitCode()
        {
            MakeLeftovers();
            string output;
            // The expected output shows the leading '/' gone from the tool name and /SHOWVER not
            // passed on to the tool.
            int code = Launch("Keyboard|USB\\VID_046D&PID_C31C\nUSB-C Dock|USB\\VID_17EF&PID_A396&REV_0100\n", "0", out output, "/DockTool.sh", "/update", "/SHOWVER");

            Assert.Equal(0, code);
            Assert.Equal("DockTool.sh ran with: /update", output.Trim());
            Assert.False(Directory.Exists(AppDir + "Audio"));
            Assert.False(Directory.Exists(AppDir + "TBT_Force_Power_Control"));
            Assert.False(File.Exists(AppDir + "FWUpdateTool.exe"));
            Assert.False(File.Exists(AppDir + "VersionInformation.xml"));

            // A dock ID with a different PID and an interface suffix also runs the tool, and its
            // exit code 7 comes back unchanged.
            Assert.Equal(7, Launch("Dock|USB\\VID_17EF&PID_30D1&MI_00\n", "7", out output, "DockTool.sh"));
        }

        [Fact]
        public void WithoutDockOrArgumentsTheToolIsNotRun()
        {
            MakeLeftovers();
            string output;
            // A device with no Caption is skipped, even with a dock's ID.
            Assert.Equal(255, Launch("Keyboard|USB\\VID_046D&PID_C31C\n|USB\\VID_17EF&PID_A396\n", "0", out output, "DockTool.sh", "/showver"));
            // Without a dock nothing is printed and the leftovers stay.
            Assert.Equal("", output);
            Assert.True(File.Exists(AppDir + "Audio/Sub/fw.bin"));
            Assert.True(File.Exists(AppDir + "VersionInformation.xml"));

            // No devices and no arguments give exit code 231.
            Assert.Equal(231, Launch(null, "0", out output));
        }
    }
}
