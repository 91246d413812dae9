/*
 * Lists the devices attached to USB controllers by querying WMI associations and wrapping each
 * one's Dependent reference as a USBDeviceInfo.
 */
using System.Collections.Generic;
using System.Management;
using System.Runtime.CompilerServices;

namespace MivaToMain.Util
{
    public class USBDeviceInfo
    {
        public USBDeviceInfo(string deviceID)
        {
            this.DeviceID = deviceID;
        }
        public string DeviceID { get; private set; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<USBDeviceInfo> GetUSBDevices()
        {
            List<USBDeviceInfo> devices = new List<USBDeviceInfo>();

            ManagementObjectCollection collection;
            // The searcher is disposed as soon as Get returns, while the collection it produced is
            // still enumerated below and disposed separately.
            using (var searcher = new ManagementObjectSearcher(@"Select * From Win32_USBControllerDevice"))
                collection = searcher.Get();

            try
            {
                foreach (var device in collection)
                {
                    // Dependent is the association's device side, not the controller; the string
                    // is stored unparsed.
                    string deviceID = (string)device.GetPropertyValue("Dependent");
                    devices.Add(new USBDeviceInfo(deviceID));
                }
            }
            finally
            {
                // Runs even when enumeration throws, releasing the WMI results.
                collection.Dispose();
            }
            return devices;
        }
    }
}
