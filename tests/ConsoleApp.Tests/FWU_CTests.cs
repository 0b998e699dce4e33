/*
 * Unit tests for FWU_C, run against one shared instance. The report parsers get text shaped like
 * tool output, joined with CRLF. The XML readers read VersionInformation.xml, which the tests
 * write into the base directory and later delete, so the steps in that test must stay in order.
 * Log and DeleteDirectory work on temporary files and folders.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Xunit;

namespace ConsoleApp
{
    public class FWU_CTests
    {
        readonly FWU_C fun = new FWU_C();

        /// <summary>
        /// Joins the lines with CRLF and ends with a trailing CRLF, e.g. Report("a", "b") gives
        /// "a\r\nb\r\n", so every parsed line ends the way a captured report does.
        /// </summary>
        static string Report(params string[] lines)
        {
            return string.Join("\r\n", lines) + "\r\n";
        }

        static void Check(VersionObject result, bool isget, string version)
        {
            Assert.Equal(isget, result.Isget);
            Assert.Equal(version, result.version);
        }

        [Fact]
        public void ParsersReadTheirLineOfAReport()
        {
            Check(fun.GetFWpointer(Report("Active Firmware\t      : Bank1 : 1.2.3", "Active Firmware\t      : 9")), true, "1.2.3");
            Check(fun.GetFWpointer(Report("Active Firmware\t      :", "Active Firmware\t      : 9")), false, "");
            Check(fun.GetFWpointer(Report("Active Firmware : 9")), false, "00000");
            Check(fun.GetDPVersion(Report("Original version: 5.06.002")), true, "5.06.002");
            Check(fun.GetDPVersion(Report("Current version: 5.06.002")), false, "00000");
            Check(fun.GetBillBoardVersion(Report("Version               : 1.0.8")), true, "1.0.8");
            Check(fun.GetBillBoardVersion(Report("Version               :   ")), true, "");
            // GetPDVersion is expected to take the second matching line, so 2.2 is returned out of
            // 1.1, 2.2 and 3.3. A single match counts as not found.
            Check(fun.GetPDVersion(Report("Application Version   : 1.1", "Application Version   : 2.2", "Application Version   : 3.3")), true, "2.2");
            Check(fun.GetPDVersion(Report("Application Version   : 1.1")), false, "00000");
            // From "0x12 = 07.23" only the last field, 07.23, is expected.
            Check(fun.GetAudioVersion(Report("CURRENT_VERSION = 0x12 = 07.23")), true, "07.23");
            Check(fun.GetAudioVersion(Report("CURRENT_VERSION = ", "CURRENT_VERSION = 1")), false, "");
            // GetUSBVersion joins the first two "FW Version" values with a comma and fills a
            // missing second with "00000", reporting false. A third value is ignored.
            Check(fun.GetUSBVersion(Report("FW Version = 0101")), false, "0101,00000");
            Check(fun.GetUSBVersion(Report("FW Version = 0101", "FW Version = 0201")), true, "0101,0201");
            Check(fun.GetUSBVersion(Report("FW Version = 0101", "FW Version = 0201", "FW Version = 0301")), true, "0101,0201");
        }

        // Written where FWU_C's readers look for it: BaseDirectory plus the name, as they join them.
        static void WriteVersionInformation(string body)
        {
            File.WriteAllText(AppDomain.CurrentDomain.BaseDirectory + "VersionInformation.xml", "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<Root>\n" + body + "</Root>\n");
        }

        /// <summary>
        /// Builds one element whose attribute values carry a per-attribute prefix, e.g.
        /// Versions("Version", "1", "t1") gives DP="dp1", HUBI="h11" and HUBII="h21", so a swapped
        /// attribute shows up in the joined strings. A null fwutool leaves FWUTool out.
        /// </summary>
        static string Versions(string element, string version, string fwutool)
        {
            return "<" + element + " version=\"" + version + "\" DP=\"dp" + version + "\" HUBI=\"h1" + version + "\" HUBII=\"h2" + version + "\" PDBillboard=\"bb" + version
                + "\" PDCCG4=\"pd" + version + "\" Audio=\"au" + version + "\"" + (fwutool == null ? "" : " FWUTool=\"" + fwutool + "\"") + " />\n";
        }

        [Fact]
        public void ReadersReadVersionInformation()
        {
            // Two Version and two TargetVersion elements, so the asserts can show that history
            // keeps both in order while the target takes only the first, 3, not 4.
            WriteVersionInformation(Versions("Version", "1", "t1") + Versions("Version", "2", "t2") + Versions("TargetVersion", "3", "t3") + Versions("TargetVersion", "4", "t4")
                + "<Sequence First=\"DP\" Second=\"HUBI\" Third=\"PD\" Fourth=\"Audio\" />\n<StartDelay SecsTime=\"15\" />\n<FlashBlock IsBlock=\"False\" />\n");

            foreach (List<versClass> history in new[] { fun.GetHistoryVersions(), fun.GetHistoryVers() })
            {
                Assert.Equal(new[] { "1|dp1|h11|h21|bb1|pd1|au1|t1", "2|dp2|h12|h22|bb2|pd2|au2|t2" },
                    history.ConvertAll(v => string.Join("|", v.ver, v.DP, v.HUBI, v.HUBII, v.PDBillboard, v.PDCCG4, v.Audio, v.FWUTool)));
            }
            versClass target = fun.GetTargetVersions();
            Assert.Equal("3|dp3|h13|h23|bb3|pd3|au3|t3", string.Join("|", target.ver, target.DP, target.HUBI, target.HUBII, target.PDBillboard, target.PDCCG4, target.Audio, target.FWUTool));
            // The package versions are the target's seven values, without FWUTool.
            Assert.Equal(new[] { "3", "dp3", "h13", "h23", "bb3", "pd3", "au3" }, fun.GetPackageVersions());
            Assert.Equal(new[] { "DP", "HUBI", "PD", "Audio" }, fun.GetFWUSequence());
            Assert.Equal("15", fun.GetStartDelay());
            Assert.False(fun.GetFlashBlock());

            // With one Version lacking FWUTool and no other elements, the expected results are: a
            // throw from history, nulls from the target, package and sequence readers, "0" for the
            // delay, and true for flash block.
            WriteVersionInformation(Versions("Version", "1", null));
            Assert.Throws<NullReferenceException>(() => fun.GetHistoryVersions());
            Assert.Null(fun.GetTargetVersions());
            Assert.Null(fun.GetPackageVersions());
            Assert.Null(fun.GetFWUSequence());
            Assert.Equal("0", fun.GetStartDelay());
            Assert.True(fun.GetFlashBlock());

            // An IsBlock value other than True/False is expected to raise FormatException.
            WriteVersionInformation("<FlashBlock IsBlock=\"yes\" />\n");
            Assert.Throws<FormatException>(() => fun.GetFlashBlock());

            // Once the file is gone the reader throws, which shows the file is read again on each
            // call.
            File.Delete(AppDomain.CurrentDomain.BaseDirectory + "VersionInformation.xml");
            Assert.Throws<FileNotFoundException>(() => fun.GetStartDelay());
        }

        [Fact]
        public void LogAppendsEntriesWithoutBlankLines()
        {
            string file = Path.GetTempFileName();
            fun.Log("first\n\n   \nsecond", file);
            fun.Log("third", file);

            // The lines are read before the null call, so the counts below cover only the two good
            // entries.
            string[] lines = File.ReadAllLines(file);
            Assert.Throws<NullReferenceException>(() => fun.Log(null, file));
            // Deleted before the asserts, so a failing assert leaves no temp file behind.
            File.Delete(file);
            // 9 = 5 lines for the first entry (two header lines, first, second, closing "╚") + 4
            // for the second (two header lines, third, closing). The blank and whitespace-only
            // lines are dropped.
            Assert.Equal(9, lines.Length);
            Assert.EndsWith(" ▼", lines[0]);
            Assert.Equal(new[] { "║  first", "║  second" }, new[] { lines[2], lines[3] });
            Assert.StartsWith("╚", lines[4]);
            Assert.Equal("║  third", lines[7]);
        }

        [Fact]
        public void DeleteDirectoryRemovesNestedFoldersWithReadOnlyFiles()
        {
            string dir = Path.Combine(Path.GetTempPath(), "ConsoleApp.Tests.delete");
            Directory.CreateDirectory(Path.Combine(dir, "a", "b"));
            File.WriteAllText(Path.Combine(dir, "top.txt"), "x");
            File.WriteAllText(Path.Combine(dir, "a", "b", "locked.bin"), "x");
            // The read-only file sits two levels down, so the recursive delete must clear the
            // attribute at depth.
            File.SetAttributes(Path.Combine(dir, "a", "b", "locked.bin"), FileAttributes.ReadOnly);

            fun.DeleteDirectory(dir);
            Assert.False(Directory.Exists(dir));
        }
    }
}
