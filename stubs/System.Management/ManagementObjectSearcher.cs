// Stand-in for Windows' WMI searcher, which is not here: only what Program.IsDeviceExist calls.
// Whatever the query, it lists the PnP devices in the text file named by the environment variable
// PNP_DEVICES, one device a line: its Caption, then each of its hardware IDs, separated by '|'.
// An empty Caption stands for a device that has none. With PNP_DEVICES unset no device is listed.
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace System.Management
{
    public class ManagementObjectSearcher
    {
        public ManagementObjectSearcher(string queryString)
        {
        }

        public IEnumerable<ManagementBaseObject> Get()
        {
            string file = Environment.GetEnvironmentVariable("PNP_DEVICES");
            if (string.IsNullOrEmpty(file))
            {
                return Enumerable.Empty<ManagementBaseObject>();
            }
            return File.ReadAllLines(file)
                .Where(line => line.Trim().Length != 0)
                .Select(line => line.Split('|'))
                .Select(fields => new ManagementBaseObject(fields[0].Length == 0 ? null : fields[0], fields.Skip(1).ToArray()))
                .ToList();
        }
    }
}
