// Stand-in for one WMI object of Windows' System.Management: a PnP device with the two properties
// that Program.IsDeviceExist reads.
namespace System.Management
{
    public class ManagementBaseObject
    {
        private readonly string caption;
        private readonly string[] hardwareIds;

        internal ManagementBaseObject(string caption, string[] hardwareIds)
        {
            this.caption = caption;
            this.hardwareIds = hardwareIds;
        }

        public object GetPropertyValue(string propertyName)
        {
            switch (propertyName)
            {
                case "Caption":
                    return caption;
                case "HardwareID":
                    return hardwareIds;
                default:
                    throw new ArgumentException("Not found", nameof(propertyName));
            }
        }
    }
}
