using Microsoft.Win32;

namespace MVIpConfig
{
    /// <summary>
    /// The configured TCP/IP parameters of one adapter, read from the Windows registry by its
    /// interface Id. Each address is the first of its list, empty where there is none.
    /// </summary>
    public class InterfaceInfo
    {
        public bool EnableDHCP { get; private set; }
        public string IPAddress { get; private set; }
        public string SubnetMask { get; private set; }
        public string DefaultGateway { get; private set; }

        public InterfaceInfo(string id)
        {
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\Services\Tcpip\Parameters\Interfaces\" + id))
            {
                EnableDHCP = key != null && System.Convert.ToInt32(key.GetValue("EnableDHCP", 0)) == 1;
                IPAddress = First(key, "IPAddress");
                SubnetMask = First(key, "SubnetMask");
                DefaultGateway = First(key, "DefaultGateway");
            }
        }

        static string First(RegistryKey key, string name)
        {
            string[] values = key == null ? null : key.GetValue(name) as string[];
            return values != null && values.Length > 0 ? values[0] : "";
        }
    }
}
