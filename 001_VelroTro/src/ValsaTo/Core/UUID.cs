using System;
using System.Linq;
using System.Management;

namespace ValsaTo.Core
{
    /// <summary>
    /// Hardware and installation facts, read over WMI, that the licence's installation id is made from.
    /// Where WMI is not implemented (Mono) the values are empty.
    /// </summary>
    public static class UUID
    {
        public static DiskInfo GetDiskInfo()
        {
            var disk = Query("Win32_DiskDrive WHERE Index = 0");
            return new DiskInfo { VendorId = Value(disk, "Manufacturer"), ProductId = Value(disk, "Model"), SerialNumber = Value(disk, "SerialNumber") };
        }

        public static DiskInfo2 GetDiskInfo2()
        {
            return new DiskInfo2(Value(Query("Win32_DiskDrive WHERE Index = 0"), "Model"), Value(Query("Win32_OperatingSystem"), "InstallDate"));
        }

        private static ManagementBaseObject Query(string wmiClass)
        {
            try
            {
                using (var searcher = new ManagementObjectSearcher("SELECT * FROM " + wmiClass))
                    return searcher.Get().Cast<ManagementBaseObject>().FirstOrDefault();
            }
            catch (NotImplementedException)
            {
                return null;
            }
        }

        private static string Value(ManagementBaseObject item, string property) => item?[property]?.ToString().Trim() ?? string.Empty;
    }
}
