// Stand-in for WMI (System.Management), which Mono does not implement. Its USB bus is the
// environment variable TRAVERSAL_USB_DEVICES: the device ids listed there, separated by ';', are
// the attached USB devices. A "Win32_USBControllerDevice" query gets one row per attached device,
// whose "Dependent" is the device's WMI reference; any other query gets no rows.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace System.Management
{
    public class ManagementObjectSearcher : IDisposable
    {
        internal const string EnvironmentVariable = "TRAVERSAL_USB_DEVICES";

        private readonly string query;

        public ManagementObjectSearcher(string queryString)
        {
            query = queryString;
        }

        /// <summary>
        /// Runs the query against the attached devices, read afresh on every call.
        /// </summary>
        public ManagementObjectCollection Get()
        {
            List<ManagementBaseObject> rows = new List<ManagementBaseObject>();
            Match match = Regex.Match(query, @"\bfrom\s+(\w+)", RegexOptions.IgnoreCase);
            string devices = Environment.GetEnvironmentVariable(EnvironmentVariable);
            if (match.Success && string.Equals(match.Groups[1].Value, "Win32_USBControllerDevice", StringComparison.OrdinalIgnoreCase)
                && !string.IsNullOrEmpty(devices))
            {
                foreach (string id in devices.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    string reference = string.Format("\\\\{0}\\root\\cimv2:Win32_PnPEntity.DeviceID=\"{1}\"",
                        Environment.MachineName, id.Trim().Replace("\\", "\\\\"));
                    rows.Add(new ManagementBaseObject("Dependent", reference));
                }
            }
            return new ManagementObjectCollection(rows);
        }

        public void Dispose()
        {
        }
    }

    public class ManagementObjectCollection : IEnumerable<ManagementBaseObject>, IDisposable
    {
        private readonly List<ManagementBaseObject> rows;

        internal ManagementObjectCollection(List<ManagementBaseObject> rows)
        {
            this.rows = rows;
        }

        public IEnumerator<ManagementBaseObject> GetEnumerator()
        {
            return rows.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public void Dispose()
        {
        }
    }

    public class ManagementBaseObject
    {
        private readonly Dictionary<string, object> properties = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        internal ManagementBaseObject(string name, object value)
        {
            properties[name] = value;
        }

        public object GetPropertyValue(string propertyName)
        {
            return properties[propertyName];
        }
    }
}
