using System;
using System.Management;

namespace BRASATEC.Application.Licensing
{
    /// <summary>
    /// This class MUST be kept in sync with BRASATECInstaller!
    /// </summary>
    internal static class SystemIdentifiers
    {
        /// <summary>
        /// This method returns the volume serial number of a hard drive.
        /// </summary>
        /// <returns></returns>
        public static string GetVolumeSerial()
        {
            // With no letter given, the system-drive letter C is used.
            return GetVolumeSerial("C");
        }
        public static string GetVolumeSerial(string strDriveLetter)
        {
            //check if strDriveLetter parameter is valid
            if ((strDriveLetter == "") || (strDriveLetter == null))
                strDriveLetter = "C";

            //create a disk object based on the given partition
            ManagementObject dsk = new ManagementObject(@"win32_logicaldisk.deviceid=""" + strDriveLetter + @":""");
            // Get loads the WMI instance and throws if the drive does not exist.
            dsk.Get();
            // Throws if the volume reports no serial number.
            return (dsk["VolumeSerialNumber"].ToString());
        }

        /// <summary>
        /// This method returns the MAC Address of the first IP enabled network adapter.
        /// </summary>
        /// <returns>
        /// A string containing the MAC address of the first found IP enabled network adapter, without colons.
        /// </returns>
        public static string GetMACAddress()
        {
            string strNetworkInterface = string.Empty; // The network interface we want.
            ManagementClass objMC = new ManagementClass("Win32_NetworkAdapterConfiguration");

            foreach (ManagementObject objMO in objMC.GetInstances())
            {
                // Only the first IP-enabled adapter in enumeration order is kept; later ones are
                // still enumerated so each can be disposed.
                if (strNetworkInterface == string.Empty)
                {
                    if ((bool)objMO["IPEnabled"])
                    {
                        strNetworkInterface = objMO["MacAddress"].ToString();
                    }
                }
                objMO.Dispose();
            }

            // With no IP-enabled adapter the result is an empty string; colons are removed, so
            // "00:11:22:33:44:55" becomes "001122334455".
            return strNetworkInterface.Replace(":", "");
        }

        /// <summary>
        /// This method returns the CPU Identifier.
        /// </summary>
        /// <returns></returns>
        public static string GetCPUId()
        {
            string strResult = string.Empty;
            ManagementClass objMC = new ManagementClass("Win32_Processor");

            foreach (ManagementObject objMO in objMC.GetInstances())
            {
                // On multi-processor machines only the first processor's ID is used.
                if (strResult == string.Empty)
                {
                    strResult = objMO.Properties["ProcessorId"].Value.ToString();
                }
            }

            return strResult;
        }

        /// <summary>
        /// This method returns the Windows install date read from the registry.
        /// This can be used as redundancy checking if for some reason the volume serial number
        /// and MAC address cannot be used.
        /// </summary>
        /// <returns></returns>
        public static string GetInstallDate()
        {
            string registryKey = @"SOFTWARE\Microsoft\Windows NT\CurrentVersion";
            Microsoft.Win32.RegistryKey localMachineKey = Microsoft.Win32.Registry.LocalMachine;
            Microsoft.Win32.RegistryKey openedKey = localMachineKey.OpenSubKey(registryKey, Microsoft.Win32.RegistryKeyPermissionCheck.ReadSubTree);
            // Throws if the key or value is absent, since openedKey or key would be null.
            object key = openedKey.GetValue("InstallDate");
            // InstallDate is a DWORD of seconds since 1970-01-01; for example 1000000000 gives
            // 2001-09-09 01:46:40.
            int epoch = (int)key;
            DateTime origin = new DateTime(1970, 1, 1, 0, 0, 0);
            origin = origin.AddSeconds(epoch);
            // The text depends on the current culture, so the same install date can print
            // differently on machines set to other cultures.
            return origin.ToString();
        }
    }
}
