namespace MVIpConfig
{
    /// <summary>
    /// What a row of the list is. The camera values follow the discovery status 0, 1, 2 plus one,
    /// so this order has to stay.
    /// </summary>
    public enum DeviceInfoState
    {
        NetworkAdaptor,
        Success,
        AlreadyOpen,
        NotSameSubnet
    }

    /// <summary>
    /// One network adapter (NIC_ members) or one camera found on it (Cam_ members, with the
    /// adapter's address and configuration copied in).
    /// </summary>
    public class DeviceInfo
    {
        public DeviceInfo()
        {
        }

        public DeviceInfo(string modelName, string userID, string serial, string mac, string ip, string subnet, uint ipConfiguration, DeviceInfoState state)
        {
            Name = modelName;
            Cam_userID = userID;
            Cam_serial = serial;
            Cam_mac = mac;
            Cam_ip = ip;
            Cam_subnet = subnet;
            Cam_ipConfiguration = ipConfiguration;
            State = state;
        }

        public string Name { get; set; }
        public DeviceInfoState State { get; set; }

        public string NIC_id { get; set; }
        public string NIC_description { get; set; }
        public bool NIC_ipConfiguration { get; set; }
        public string NIC_ip { get; set; }
        public string NIC_subnet { get; set; }
        public string NIC_gateway { get; set; }

        /// <summary>
        /// Whether the adapter uses DHCP, for the adapter panel.
        /// </summary>
        public string NIC_strIpConfiguration
        {
            get { return NIC_ipConfiguration ? "Enabled" : "Disabled"; }
        }

        public byte Cam_nr { get; set; }
        public string Cam_parentID { get; set; }
        public string Cam_parentName { get; set; }
        public string Cam_vendor { get; set; }
        public string Cam_userID { get; set; }
        public string Cam_serial { get; set; }
        public string Cam_version { get; set; }
        public string Cam_mac { get; set; }
        public byte[] Cam_szMac { get; set; }
        public string Cam_ip { get; set; }
        public string Cam_subnet { get; set; }
        public string Cam_gateway { get; set; }
        public bool Cam_IsDuplicateIP { get; set; }
        public uint Cam_ipConfiguration { get; set; }

        /// <summary>
        /// The camera's IP configuration word as the window shows and compares it.
        /// </summary>
        public string Cam_StrIpConfiguration
        {
            get
            {
                switch (Cam_ipConfiguration)
                {
                    case 0x06000000u: return "DHCP";
                    case 0x05000000u: return "Static IP";
                    case 0x04000000u: return "LLA";
                    default: return "";
                }
            }
        }
    }
}
