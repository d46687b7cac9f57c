/*
 * Lists the Ethernet adapters and the cameras SphinxLib discovers behind each one in a tree. It
 * shows the selected entry's addressing and applies new settings to it. GetNetworkInterface
 * rebuilds deviceInfoList and the tree on every refresh: it adds each adapter and then its
 * matching cameras under increasing keys, so the other handlers look an entry up by
 * treeListView.SelectedIndex. Adapters are reconfigured by running netsh. Cameras are reached
 * through the shared s2iConnection, which btn_save_Click and btn_auto_Click fill before SetForceIP
 * and before SetDHCP, SetStaticIP or SetLLA open the device, write to it and close it. The key and
 * text handlers at the end filter the octet boxes and move focus between them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Imaging;

using S2ILibrary;
using System.ComponentModel;
using System.Net.NetworkInformation;
using System.Diagnostics;

namespace MVIpConfig
{
    /// <summary>
    /// MainWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class MainWindow : INotifyPropertyChanged
    {
        /// <summary>
        /// Result of the last NetworkInterface.GetAllNetworkInterfaces call, replaced on every
        /// refresh.
        /// </summary>
        NetworkInterface[] networkInterfaces = null;

        /// <summary>
        /// Filled by SphinxLib.Discovery once per refresh; param[0..Count-1] describe the found
        /// cameras and their adapters.
        /// </summary>
        SphinxLib.DISCOVERY s2iDiscovery;
        /// <summary>
        /// Connection settings shared by every camera operation. AdapterIP, AdapterMask, the ports
        /// and IP_CANCam must be assigned before SetDHCP, SetStaticIP or SetLLA pass it by ref to
        /// SphinxLib.Init.
        /// </summary>
        SphinxLib.CONNECTION s2iConnection;

        BitmapImage _image = null;
        /// <summary>
        /// Bound warning icon; assigning it raises PropertyChanged so the view updates, and null
        /// hides it.
        /// </summary>
        public BitmapImage WarningImage
        {
            get { return _image; }
            set
            {
                _image = value;
                OnPropertyChanged("WarningImage");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Copies the event to a local first so a handler removed between the null check and the
        /// call cannot cause a null invocation.
        /// </summary>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// One entry per tree row, keyed by a counter that grows in the order rows are added
        /// (adapter, then its cameras, then the next adapter). Values[SelectedIndex] therefore
        /// relies on the tree numbering rows in that same order.
        /// </summary>
        SortedList<int, DeviceInfo> deviceInfoList = new SortedList<int, DeviceInfo>();

        public MainWindow()
        {
            InitializeComponent();

            // The first scan runs before DataContext is set; bindings read WarningImage when the
            // context is assigned, so any image chosen during this scan still appears.
            GetNetworkInterface();
            this.DataContext = this;
        }
        /// <summary>
        /// Rebuilds everything from scratch: clears deviceInfoList, runs one discovery, then for
        /// each Ethernet adapter adds an adapter row and a child row per camera whose adapter name
        /// matches the interface Id. Afterwards it installs the new tree model and raises at most
        /// one IP-conflict warning.
        /// </summary>
        public void GetNetworkInterface()
        {
            // Running key for deviceInfoList and the camera number handed to SphinxLib; it grows
            // by one per adapter and per camera.
            int cap_cnt = 0;
            // Set when at least one camera row is added, to pick the "No device Found" text
            // afterwards.
            bool bCamera = false;

            tb_hyperlink.Visibility = Visibility.Hidden;

            networkInterfaces = NetworkInterface.GetAllNetworkInterfaces();
            DeviceListViewModel deviceListViewModel = new DeviceListViewModel();


            deviceInfoList.Clear();

            // The list is already cleared here, so an early return leaves deviceInfoList empty
            // while the previous tree model stays on screen.
            if (networkInterfaces == null)
            {
                return;
            }

            Mouse.OverrideCursor = Cursors.Wait;


            // Discovery runs once before the loop; every adapter then scans the same s2iDiscovery
            // result for its own cameras.
            SphinxLib.Discovery(out s2iDiscovery, null, 200, true);


            foreach (NetworkInterface n in networkInterfaces)
            {
                // Only Ethernet interfaces become rows; wireless, loopback and other types are
                // skipped entirely.
                if (n.NetworkInterfaceType != NetworkInterfaceType.Ethernet)
                {
                    continue;
                }

                DeviceInfo adapterInfo = new DeviceInfo();

                adapterInfo.Name = n.Name;
                adapterInfo.NIC_description = n.Description;
                adapterInfo.State = DeviceInfoState.NetworkAdaptor;
                adapterInfo.NIC_id = n.Id;

                IPInterfaceProperties IPInterProp = n.GetIPProperties();
                UnicastIPAddressInformationCollection AddrCollections = IPInterProp.UnicastAddresses;

                // InterfaceInfo is looked up by the adapter Id and supplies the DHCP flag and, for
                // static adapters, the configured address, mask and gateway.
                InterfaceInfo nic = new InterfaceInfo(adapterInfo.NIC_id);

                // Every IPv4 unicast address overwrites the adapter's fields, so with several IPv4
                // addresses the last one listed wins; an adapter with none keeps empty address
                // fields.
                foreach (UnicastIPAddressInformation uni in AddrCollections)
                {
                    if (uni.Address.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
                    {
                        adapterInfo.NIC_ipConfiguration = nic.EnableDHCP;
                        // With DHCP the address and mask come from the live unicast entry;
                        // otherwise they come from InterfaceInfo, which also supplies the gateway.
                        if (adapterInfo.NIC_ipConfiguration == true)
                        {
                            adapterInfo.NIC_ip = uni.Address.ToString();
                            if (uni.IPv4Mask != null)
                            {
                                adapterInfo.NIC_subnet = uni.IPv4Mask.ToString();
                            }
                        }
                        else
                        {
                            adapterInfo.NIC_ip = nic.IPAddress;
                            adapterInfo.NIC_subnet = nic.SubnetMask;
                            adapterInfo.NIC_gateway = nic.DefaultGateway;
                        }
                    }
                }

                // Saved before adapterInfo is reused for cameras, because every camera entry
                // carries a copy of its parent adapter's address and mask.
                string adapterIP = adapterInfo.NIC_ip;
                string adapterSubnet = adapterInfo.NIC_subnet;

                // A null parent Id marks this entry as an adapter rather than a camera.
                adapterInfo.Cam_parentID = null;


                DeviceListView item_parent = new DeviceListView()
                {
                    Name = adapterInfo.Name,
                    status = adapterInfo.State
                };
                deviceListViewModel.Root.Children.Add(item_parent);

                // The adapter is stored before its cameras so that the keys follow the tree order:
                // adapter, children, next adapter.
                deviceInfoList.Add(cap_cnt, adapterInfo);

                cap_cnt++;



                for (int i = 0; i < s2iDiscovery.Count; i++)
                {
                    // A discovered camera belongs to this adapter only if its NUL-terminated
                    // adapter name equals the interface Id and its manufacturer string equals the
                    // fixed name; other devices are not listed.
                    if (ChartoString(s2iDiscovery.param[i].adapter_name) == n.Id && ByteToString(s2iDiscovery.param[i].manuf) == "Evnedor Co., LTD")
                    {
                        // The IP is formatted with isLittleEndian true while the subnet uses
                        // false, so the two raw fields are read in opposite byte orders. The
                        // discovery status is shifted by one before the cast to DeviceInfoState.
                        adapterInfo = new DeviceInfo(ByteToString(s2iDiscovery.param[i].model),
                                   ByteToString(s2iDiscovery.param[i].userdef_name),
                                   ByteToString(s2iDiscovery.param[i].serial),
                                   ByteToStringForMAC(s2iDiscovery.param[i].Mac),
                                   ToIPString(s2iDiscovery.param[i].IP, true),
                                   ToIPString(s2iDiscovery.param[i].subnet, false),
                                   s2iDiscovery.param[i].IP_config_current,
                                   (DeviceInfoState)s2iDiscovery.param[i].status + 1);

                        adapterInfo.Cam_vendor = ByteToString(s2iDiscovery.param[i].manuf);
                        adapterInfo.Cam_gateway = ToIPString(s2iDiscovery.param[i].gateway, false);
                        adapterInfo.Cam_szMac = s2iDiscovery.param[i].Mac;

                        adapterInfo.Cam_version = ByteToString(s2iDiscovery.param[i].version);
                        adapterInfo.Cam_parentID = n.Id;
                        adapterInfo.Cam_parentName = n.Name;
                        adapterInfo.Cam_IsDuplicateIP = s2iDiscovery.param[i].bDuplicateIP;
                        // The number is the current counter value, which becomes this camera's key
                        // in deviceInfoList two steps later; the byte cast wraps past 255.
                        adapterInfo.Cam_nr = (byte)cap_cnt;

                        // Each camera keeps its adapter's address, mask and DHCP flag, so range
                        // checks and force-IP calls can work from the camera entry alone.
                        adapterInfo.NIC_ip = adapterIP;
                        adapterInfo.NIC_subnet = adapterSubnet;
                        adapterInfo.NIC_ipConfiguration = nic.EnableDHCP;

                        // When the adapter uses DHCP and the camera holds the value that the
                        // selection handler maps to the static-IP button, the camera is marked as
                        // unreachable.
                        if (nic.EnableDHCP == true && adapterInfo.Cam_ipConfiguration == 0x05000000u)
                        {
                            adapterInfo.State = DeviceInfoState.NotSameSubnet;
                        }


                        // A duplicate-IP flag from discovery overrides the previous state and
                        // shows the camera as "In use"; later button rules for AlreadyOpen then
                        // apply to it.
                        if (adapterInfo.Cam_IsDuplicateIP == true)
                        {
                            adapterInfo.State = DeviceInfoState.AlreadyOpen;
                        }

                        // 디바이스 어뎁터에 대한 장치 정보 
                        // 디바이스 리스트에 추가 
                        string status = "";
                        // Adapter rows and any unlisted state keep the empty status text.
                        switch (adapterInfo.State)
                        {
                            case DeviceInfoState.Success:
                                {
                                    status = "OK";
                                    break;
                                }
                            case DeviceInfoState.AlreadyOpen:
                                {
                                    status = "In use";
                                    break;
                                }
                            case DeviceInfoState.NotSameSubnet:
                                {
                                    status = "Not Reachable";
                                    break;
                                }
                            case DeviceInfoState.NetworkAdaptor:
                                {
                                    break;
                                }
                        }

                        DeviceListView item = new DeviceListView()
                        {
                            Name = adapterInfo.Name,
                            UserID = adapterInfo.Cam_userID,
                            Serial = adapterInfo.Cam_serial,
                            Status = status,
                            Version = adapterInfo.Cam_version,
                            MAC = adapterInfo.Cam_mac,
                            IP = adapterInfo.Cam_ip,
                            Subnet = adapterInfo.Cam_subnet,
                            Configuration = adapterInfo.Cam_StrIpConfiguration,
                            status = adapterInfo.State
                        };

                        item_parent.Children.Add(item);

                        deviceInfoList.Add(cap_cnt, adapterInfo);

                        cap_cnt++;

                        bCamera = true;
                    }
                }

                // Runs once per Ethernet adapter, clearing the detail panel and disabling the
                // editing controls until a row is selected again.
                ResetControlUI();
            }

            // The new model replaces the old tree only after the whole scan, so a partially built
            // list is never shown.
            treeListView.Model = deviceListViewModel;

            WarningImage = null;

            // Every top-level node is expanded so each camera row is visible under its adapter.
            foreach (TreeListview.TreeNode node in treeListView.Nodes)
            {
                node.IsExpanded = true;
            }

            // Without any camera the warning icon and a hint to refresh are shown; adapters are
            // still listed.
            if (bCamera == false)
            {
                WarningImage = new BitmapImage(new Uri("pack://application:,,,/Images/warning3.png"));
                lbl_status.Content = "No device Found!!\n\nClick \"Refresh\" or press \"F5\"\nto search for devices.";
            }

            // Walks the entries in key order and reports only the first conflict: either the
            // discovery duplicate flag, or a camera using the same address as its adapter.
            foreach(var dev in deviceInfoList)
            {
                if(dev.Value.Cam_IsDuplicateIP == true)
                {
                    WarningImage = new BitmapImage(new Uri("pack://application:,,,/Images/warning3.png"));
                    string strTitle = "Detected an IP address conflict.";
                    lbl_inofBody.Text = "Device with same IP address was existed in network.\n\nPlease check the IP address of \"" + dev.Value.Name + "_" + dev.Value.Cam_serial + "\"";

                    lbl_status.Content = "";

                    MessageBox.Show(strTitle, "Warning", MessageBoxButton.OK, MessageBoxImage.Warning);
                    break;
                }
                else if(dev.Value.NIC_ip == dev.Value.Cam_ip)
                {
                    WarningImage = new BitmapImage(new Uri("pack://application:,,,/Images/warning3.png"));
                    string strTitle = "Detected an IP address conflict.";
                    lbl_inofBody.Text = "Device IP address was the same as the IP address of the Network adapter.\n\nPlease check the IP address of \"" + dev.Value.Name + "_" + dev.Value.Cam_serial + "\"";

                    lbl_status.Content = "";

                    MessageBox.Show(strTitle, "Warning", MessageBoxButton.OK, MessageBoxImage.Warning);
                    break;
                }
            }

            // Restores the cursor set before discovery; the early null return above leaves before
            // the wait cursor is set.
            Mouse.OverrideCursor = null;
        }

        /// <summary>
        /// Returns the detail panel to its idle state: texts cleared, all three address modes
        /// unchecked and disabled, octets empty and disabled, and the option, save and auto buttons
        /// off.
        /// </summary>
        void ResetControlUI()
        {
            lbl_status.Content = "";
            lbl_infoHeader.Text = "";

            lbl_name.Content = "";


            lbl_userID.IsEnabled = true;
            tb_userID.IsEnabled = false;
            tb_userID.Text = "";

            rb_lla.IsChecked = false;
            rb_lla.IsEnabled = false;

            rb_dhcp.IsChecked = false;
            rb_dhcp.IsEnabled = false;

            rb_staticIP.IsChecked = false;
            rb_staticIP.IsEnabled = false;

            lbl_ip.IsEnabled = true;
            octet_ip0.IsEnabled = false; octet_ip0.Text = ""; 
            octet_ip1.IsEnabled = false; octet_ip1.Text = "";
            octet_ip2.IsEnabled = false; octet_ip2.Text = "";
            octet_ip3.IsEnabled = false; octet_ip3.Text = "";

            lbl_subnet.IsEnabled = true;
            octet_subnet0.IsEnabled = false; octet_subnet0.Text = "";
            octet_subnet1.IsEnabled = false; octet_subnet1.Text = "";
            octet_subnet2.IsEnabled = false; octet_subnet2.Text = "";
            octet_subnet3.IsEnabled = false; octet_subnet3.Text = "";

            lbl_gateway.IsEnabled = true;
            octet_gateway0.IsEnabled = false; octet_gateway0.Text = "";
            octet_gateway1.IsEnabled = false; octet_gateway1.Text = "";
            octet_gateway2.IsEnabled = false; octet_gateway2.Text = "";
            octet_gateway3.IsEnabled = false; octet_gateway3.Text = "";

            btn_option.IsEnabled = false;
            btn_save.IsEnabled = false;
            btn_auto.IsEnabled = false;
        }

        /// <summary>
        /// Collects characters up to the first NUL, or the whole array if none; an empty array
        /// gives "".
        /// </summary>
        string ChartoString(char[] szchar)
        {
            string strSN = "";

            foreach (char c in szchar)
            {
                if (c == 0)
                {
                    break;
                }
                strSN += c;
            }
            return strSN;
        }

        /// <summary>
        /// Decodes the bytes with the system default code page, then cuts the text at the first NUL
        /// so fixed-size padded fields become plain strings.
        /// </summary>
        public static string ByteToString(byte[] szchar)
        {
            string strSN = System.Text.Encoding.Default.GetString(szchar);

            int count = 0;
            for (int i = 0; i < strSN.Length; i++)
            {
                if (strSN[i] == '\0')
                {
                    break;
                }
                count++;
            }

            return strSN.Substring(0, count);
        }
        /// <summary>
        /// Formats the first six bytes as uppercase hex pairs joined by colons, e.g.
        /// {0x00,0x1A,0x2B,0x3C,0x4D,0x5E} gives "00:1A:2B:3C:4D:5E"; fewer than six bytes throws
        /// IndexOutOfRangeException.
        /// </summary>
        private static string ByteToStringForMAC(byte[] szMac)
        {
            string strMAC = string.Format("{0:X2}:{1:X2}:{2:X2}:{3:X2}:{4:X2}:{5:X2}", szMac[0], szMac[1], szMac[2], szMac[3], szMac[4], szMac[5]);

            return strMAC;
        }

        /// <summary>
        /// Joins the value's bytes as decimal numbers with no separator. On a little-endian machine
        /// 0x0A000001 gives bytes {1,0,0,10}, which are reversed to "10001" unless isLittleEndian
        /// is true.
        /// </summary>
        private static string UintToString(uint value, bool isLittleEndian = false)
        {
            byte[] tmp = BitConverter.GetBytes(value);

            if (!isLittleEndian)
            {
                Array.Reverse(tmp);
            }

            return string.Join("", tmp);
        }
        static string ToIPString(uint value, bool isLittleEndian = false)
        {
            uint tmp = 0xFF000000;
            string[] values = new string[4];
            for (int i = 0; i < 4; i++)
            {
                // The mask starts at the top byte and moves right by eight bits each round; the
                // shift brings that byte down to 0..255.
                uint val = (value & tmp) >> ((3 - i) * 8);
                tmp = tmp >> 8;
                values[i] = val.ToString(System.Globalization.CultureInfo.InvariantCulture);
            }
            if (isLittleEndian)
            {
                Array.Reverse(values);
            }
            return String.Join(".", values);
        }
        public static uint ParseIP(string value, bool isLittleEndian = false)
        {
            // set up default in case of failure
            if (String.IsNullOrEmpty(value))
            {
                return 0;
            }
            var tables = value.Split('.');

            uint ret = 0;


            if (!isLittleEndian)
            {
                for (int i = 0; i < 4; i++)
                {
                    ret = (ret << 8) + uint.Parse(tables[i]);
                }
            }
            else
            {
                for (int i = 3; i >= 0; i--)
                {
                    ret = (ret << 8) + uint.Parse(tables[i]);
                }
            }

            return ret;
        }

        private uint[] GetIPRange(string strIP, string strSubnet)
        {
            uint ipValue = ParseIP(strIP);
            uint subnetValue = ParseIP(strSubnet);

            uint startAdress = ipValue & subnetValue;
            // OR-ing the inverted mask sets every host bit, which gives the broadcast address.
            uint endAdress = startAdress | (UInt32.MaxValue & ~subnetValue);

            uint[] possibleValue = new uint[2];
            possibleValue[0] = startAdress + 1;
            possibleValue[1] = endAdress - 1;

            return possibleValue;
        }

        /// <summary>
        /// Fills the detail panel for the newly selected row. Adapter rows allow only DHCP or
        /// static choices and the save button. Camera rows also allow LLA, and their button set
        /// depends on the discovered state.
        /// </summary>
        private void treeListView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            lbl_status.Content = "";
            lbl_inofBody.Text = "";
            WarningImage = null;

            if (treeListView.SelectedIndex >= 0)
            {
                rb_dhcp.IsEnabled = true;
                rb_staticIP.IsEnabled = true;
                

                // The row index is used directly as the position in deviceInfoList, relying on the
                // insertion order set up in GetNetworkInterface.
                DeviceInfo deviceInfo = deviceInfoList.Values[treeListView.SelectedIndex];

                if (deviceInfo.State == DeviceInfoState.NetworkAdaptor)
                {
                    LabelContentNetInfo(deviceInfo);
                    tb_hyperlink.Visibility = Visibility.Visible;

                    // disable Device information Grid
                    lbl_userID.IsEnabled = false;
                    tb_userID.IsEnabled = false;
                    tb_userID.Text = "";

                    lbl_name.Content = deviceInfo.Name;

                    // Checking a radio button here can run its Checked handler, which fills the
                    // octets through SetDHCPAddress; GetCurrentNetAddress runs last, so the
                    // entry's own values are what remains.
                    if (deviceInfo.NIC_ipConfiguration == true)
                    {
                        rb_dhcp.IsChecked = true;
                    }
                    else
                    {
                        rb_staticIP.IsChecked = true;
                    }

                    btn_save.IsEnabled = true;
                    btn_option.IsEnabled = false;
                    btn_auto.IsEnabled = false;
                    rb_lla.IsEnabled = false;
                    GetCurrentNetAddress(deviceInfo);

                    // 상태정보 텍스트 리셋
                    lbl_status.Content = "";
                }
                else
                {
                    LabelContentDeviceInfo(deviceInfo);
                    LabelContentDeviceStatus(deviceInfo);
                    tb_hyperlink.Visibility = Visibility.Hidden;

                    // enable Device information Grid
                    lbl_userID.IsEnabled = true;
                    tb_userID.IsEnabled = true;

                    tb_userID.Text = deviceInfo.Cam_userID;
                    lbl_name.Content = deviceInfo.Name;

                    rb_lla.IsEnabled = true;
                    // The three configuration codes select DHCP, static IP or LLA in that order;
                    // any other code leaves all three unchecked.
                    if (deviceInfo.Cam_ipConfiguration == 0x06000000u)
                    {
                        rb_dhcp.IsChecked = true;
                    }
                    else if (deviceInfo.Cam_ipConfiguration == 0x05000000u)
                    {
                        rb_staticIP.IsChecked = true;
                    }
                    else if (deviceInfo.Cam_ipConfiguration == 0x04000000u)
                    {
                        rb_lla.IsChecked = true;
                    }
                    else
                    {
                        rb_dhcp.IsChecked = false;
                        rb_staticIP.IsChecked = false;
                        rb_lla.IsChecked = false;
                    }

                    // Success enables everything. A duplicate-IP camera is editable only when its
                    // adapter uses DHCP. An unreachable camera can be saved or auto-configured but
                    // offers no options. Any other state keeps the buttons as ResetControlUI left
                    // them.
                    switch (deviceInfo.State)
                    {
                        case DeviceInfoState.Success:
                            btn_save.IsEnabled = true;
                            btn_option.IsEnabled = true;
                            btn_auto.IsEnabled = true;
                            break;
                        case DeviceInfoState.AlreadyOpen:
                            if (deviceInfo.NIC_ipConfiguration == false)
                            {
                                btn_save.IsEnabled = false;
                                btn_option.IsEnabled = false;
                                btn_auto.IsEnabled = false;
                            }
                            else
                            {
                                btn_save.IsEnabled = true;
                                btn_option.IsEnabled = true;
                                btn_auto.IsEnabled = true;
                            }
                            
                            break;
                        case DeviceInfoState.NotSameSubnet:
                            btn_save.IsEnabled = true;
                            btn_option.IsEnabled = false;
                            btn_auto.IsEnabled = true;
                            break;
                    }
                    lbl_userID.IsEnabled = true;
                    GetCurrentNetAddress(deviceInfo);
                }
            }
        }

        /// <summary>
        /// Loads the octet boxes for the entry: blanks for DHCP, and the stored address, mask and
        /// gateway for static adapters and cameras. Any other camera configuration leaves the
        /// arrays holding nulls.
        /// </summary>
        void GetCurrentNetAddress(DeviceInfo deviceInfo)
        {
            string[] octetIP = new string[4];
            string[] octetSubnet = new string[4];
            string[] octetGateway = new string[4];
            string IP, Subnet;

            // adapterConfigure
            if (deviceInfo.State == DeviceInfoState.NetworkAdaptor)
            {
                if (deviceInfo.NIC_ipConfiguration == true)
                {
                    octetIP[0] = "";
                    octetIP[1] = "";
                    octetIP[2] = "";
                    octetIP[3] = "";

                    octetSubnet[0] = "";
                    octetSubnet[1] = "";
                    octetSubnet[2] = "";
                    octetSubnet[3] = "";

                    octetGateway[0] = "";
                    octetGateway[1] = "";
                    octetGateway[2] = "";
                    octetGateway[3] = "";
                }
                else if (deviceInfo.NIC_ipConfiguration == false)
                {
                    IP = deviceInfo.NIC_ip;
                    Subnet = deviceInfo.NIC_subnet;

                    // A missing address or mask is replaced by "...", which splits into four empty
                    // strings, e.g. an unset mask fills all four subnet boxes with "".
                    if (String.IsNullOrEmpty(deviceInfo.NIC_ip))
                    {
                        IP = "...";
                    }

                    if (String.IsNullOrEmpty(deviceInfo.NIC_subnet))
                    {
                        Subnet = "...";
                    }

                    octetIP = IP.Split('.');
                    octetSubnet = Subnet.Split('.');
                    // Without a stored gateway the gateway array stays as four nulls; the gateway
                    // boxes are disabled for adapters by enableControlOctet anyway.
                    if (!String.IsNullOrEmpty(deviceInfo.NIC_gateway))
                    {
                        octetGateway = deviceInfo.NIC_gateway.Split('.');
                    }

                    enableControlOctet();
                }
            }
            // deviceConfigure
            else if (deviceInfo.Cam_StrIpConfiguration == "DHCP")
            {
                octetIP[0] = "";
                octetIP[1] = "";
                octetIP[2] = "";
                octetIP[3] = "";

                octetSubnet[0] = "";
                octetSubnet[1] = "";
                octetSubnet[2] = "";
                octetSubnet[3] = "";

                octetGateway[0] = "";
                octetGateway[1] = "";
                octetGateway[2] = "";
                octetGateway[3] = "";
            }
            else if (deviceInfo.Cam_StrIpConfiguration == "Static IP")
            {
                octetIP = deviceInfo.Cam_ip.Split('.');
                octetSubnet = deviceInfo.Cam_subnet.Split('.');
                octetGateway = deviceInfo.Cam_gateway.Split('.');

                // For a reachable static camera the status text also shows the usable host range
                // of the adapter's subnet, taken from GetIPRange.
                if(deviceInfo.State == DeviceInfoState.Success)
                {
                    uint[] possibleValue = GetIPRange(deviceInfo.NIC_ip, deviceInfo.NIC_subnet);
                    lbl_status.Content = "Possible address are :\n" + ToIPString(possibleValue[0]) + " - " + ToIPString(possibleValue[1]);
                }
                enableControlOctet();
            }

            // The arrays are read at indexes 0 to 3, so each split above must yield at least four
            // parts.
            octet_ip0.Text = octetIP[0];
            octet_ip1.Text = octetIP[1];
            octet_ip2.Text = octetIP[2];
            octet_ip3.Text = octetIP[3];

            octet_subnet0.Text = octetSubnet[0];
            octet_subnet1.Text = octetSubnet[1];
            octet_subnet2.Text = octetSubnet[2];
            octet_subnet3.Text = octetSubnet[3];

            octet_gateway0.Text = octetGateway[0];
            octet_gateway1.Text = octetGateway[1];
            octet_gateway2.Text = octetGateway[2];
            octet_gateway3.Text = octetGateway[3];
        }

        /// <summary>
        /// Writes the adapter summary and sets the hyperlink text that opens the adapter's
        /// properties.
        /// </summary>
        void LabelContentNetInfo(DeviceInfo deviceInfo)
        {
            lbl_infoHeader.Text = deviceInfo.Name;
            lbl_inofBody.Text = "-  " + deviceInfo.NIC_description +
                                "\n\n   IP Address :\t\t" + deviceInfo.NIC_ip +
                                "\n   Subnet Mask :\t\t" + deviceInfo.NIC_subnet +
                                "\n   DHCP :\t\t" + deviceInfo.NIC_strIpConfiguration +
                                "\n\n-  Configure network adapter ";

            hyperlink_config.Text = deviceInfo.Name;


        }
        /// <summary>
        /// Header combines model name, serial and user ID; the body lists every discovered camera
        /// field.
        /// </summary>
        void LabelContentDeviceInfo(DeviceInfo deviceInfo)
        {
            lbl_infoHeader.Text = deviceInfo.Name + "_" + deviceInfo.Cam_serial + "( " + deviceInfo.Cam_userID + " )";
            lbl_inofBody.Text =
                "\n   Vendor :\t\t" + deviceInfo.Cam_vendor +
                "\n   Model Name :\t\t" + deviceInfo.Name +
                "\n   Device User ID :\t" + deviceInfo.Cam_userID +
                "\n   Serial Nuber :\t\t" + deviceInfo.Cam_serial +
                "\n   Device Version :\t" + deviceInfo.Cam_version +
                "\n   Mac Address :\t\t" + deviceInfo.Cam_mac +
                "\n   IP Configuration :\t" + deviceInfo.Cam_StrIpConfiguration +
                "\n   IP Address :\t\t" + deviceInfo.Cam_ip +
                "\n   Subnet Mask :\t\t" + deviceInfo.Cam_subnet +
                "\n   Gateway :\t\t" + deviceInfo.Cam_gateway +
                "\n";
        }
        /// <summary>
        /// Only the warning states set a message; Success clears the icon and status text, and
        /// other states leave both unchanged.
        /// </summary>
        void LabelContentDeviceStatus(DeviceInfo deviceInfo)
        {
            switch (deviceInfo.State)
            {
                case DeviceInfoState.Success:
                    WarningImage = null;
                    lbl_status.Content = "";
                    break;

                case DeviceInfoState.AlreadyOpen:
                    WarningImage = new BitmapImage(new Uri("pack://application:,,,/Images/warning3.png"));
                    lbl_status.Content = "The device is currently in use.\n\nPlease close any application\nin use and click \"Refresh\" or\npress \"F5\" to check the status.";
                    break;

                case DeviceInfoState.NotSameSubnet:
                    WarningImage = new BitmapImage(new Uri("pack://application:,,,/Images/warning3.png"));
                    // When the adapter uses DHCP it has no fixed range to suggest, so only the
                    // general subnet message is shown; a static adapter's host range is added to
                    // the text.
                    if (deviceInfo.NIC_ipConfiguration == true)
                    {
                        lbl_status.Content = "There are different subnet\nbetween network adapter and\nthe device.\nAs a result the device can not\nwork properly.\n\nPlease make sure that device\nand network adapter have the\nsame prefix and subnet mask.";
                    }
                    else
                    {
                        uint[] possibleValue = GetIPRange(deviceInfo.NIC_ip, deviceInfo.NIC_subnet);
                        lbl_status.Content = "You can not use the device because\nit is unreachable.\n\nPlease make sure that IP address\nhas same subnet when the device\nis connected to between camera\nand adapter.\n\nPossible address are :\n" + ToIPString(possibleValue[0]) + " - " + ToIPString(possibleValue[1]);
                    }
                    break;
            }
        }


        /// <summary>
        /// Opens the modal options dialog only for a camera in the Success state, passing this
        /// window and the selected entry; any exception is shown in a message box.
        /// </summary>
        private void btn_option_Click(object sender, RoutedEventArgs e)
        {

            if (treeListView.SelectedIndex < 0)
            {
                return;
            }

            try
            {
                DeviceInfo deviceInfo = deviceInfoList.Values[treeListView.SelectedIndex];

                if (deviceInfo.State == DeviceInfoState.Success)
                {
                    OptionWindow optionWindow = new OptionWindow();
                    optionWindow.MainWindow = this;
                    optionWindow._deviceInfo = deviceInfo;
                    optionWindow.ShowDialog();

                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }

        }

        /// <summary>
        /// Applies the panel's settings to the selected row. For adapters it runs netsh and rolls
        /// back on failure. For cameras it fills s2iConnection, force-assigns an address if the
        /// camera is not directly reachable, then calls the setter for the checked mode. A refresh
        /// follows on success.
        /// </summary>
        private void btn_save_Click(object sender, RoutedEventArgs e)
        {
            uint forceIP = 0;
            if (treeListView.SelectedIndex < 0)
            {
                return;
            }


            try
            {
                Mouse.OverrideCursor = Cursors.Wait;

                // Each address is assembled from its four boxes, so an empty box gives a part such
                // as "192.168..1", which VerificationAddress rejects.
                string ip = octet_ip0.Text + "." + octet_ip1.Text + "." + octet_ip2.Text + "." + octet_ip3.Text;
                string subnet = octet_subnet0.Text + "." + octet_subnet1.Text + "." + octet_subnet2.Text + "." + octet_subnet3.Text;
                string gateway = octet_gateway0.Text + "." + octet_gateway1.Text + "." + octet_gateway2.Text + "." + octet_gateway3.Text;

                DeviceInfo deviceInfo = deviceInfoList.Values[treeListView.SelectedIndex];
                
                if (deviceInfo.State == DeviceInfoState.NetworkAdaptor)
                {
                    // NetworkAdapter configure
                    string strCommand = "";
                    if (rb_dhcp.IsChecked == true)
                    {
                        strCommand = "netsh interface ip set address \"" + deviceInfo.Name + "\" dhcp";
                    }
                    else
                    {
                        // Validation throws on a bad address, so the catch below reports it and
                        // netsh is never run.
                        VerificationAddress(deviceInfo, ip, subnet);
                        // "none" sets no gateway for the adapter.
                        strCommand = "netsh interface ip set address \"" + deviceInfo.Name + "\" static " + ip + " " + subnet + " none";
                    }

                    // On failure the previous mode is restored from the stored entry and the list
                    // is rebuilt before the exception reaches the catch.
                    if (ProcessNetsh(strCommand) == false)
                    {
                        // configure rollback
                       
                        if (deviceInfo.NIC_ipConfiguration == true)
                        {
                            strCommand = "netsh interface ip set address \"" + deviceInfo.Name + "\" dhcp";
                        }
                        else
                        {
                            strCommand = "netsh interface ip set address \"" + deviceInfo.Name + "\" static " + deviceInfo.NIC_ip + " " + deviceInfo.NIC_subnet + " none";
                        }

                        ProcessNetsh(strCommand);
                        GetNetworkInterface();

                        throw new Exception("Network adapter update was falied.");
                    }
                    MessageBox.Show("The network adapter information has been updated.\nAfter a while, please click the refresh button.", "Inforamtiton", MessageBoxButton.OK, MessageBoxImage.Information);
                }
                else
                {
                    // Only a static choice has typed values to check; DHCP and LLA carry no
                    // address from the boxes.
                    if(rb_staticIP.IsChecked == true)
                    {
                        VerificationAddress(deviceInfo, ip, subnet);
                    }


                    // deviceConfigure
                    s2iConnection.AdapterIP = ParseIP(deviceInfo.NIC_ip, true);
                    // AdapterIP, AdapterMask and later IP_CANCam are parsed with isLittleEndian
                    // true, the byte order the connection structure is filled with here.
                    s2iConnection.AdapterMask = ParseIP(deviceInfo.NIC_subnet, true);
                    s2iConnection.PortCtrl = 2000; s2iConnection.PortData = 2001;


                    // Connect camera using force IP
                    if (deviceInfo.State != DeviceInfoState.Success)
                    {
                        SetForceIP(deviceInfo, ip, out forceIP);
                        // forceIP is a plain big-endian value, so formatting it normally and
                        // parsing it back with isLittleEndian swaps its byte order, e.g.
                        // 0xC0A801FD becomes 0xFD01A8C0.
                        s2iConnection.IP_CANCam = ParseIP(ToIPString(forceIP), true);
                    }
                    else
                    {
                        s2iConnection.IP_CANCam = ParseIP(deviceInfo.Cam_ip, true);
                    }



                    // Only one mode is applied; with no radio button checked no camera call is
                    // made, but the completion message still appears.
                    if (rb_dhcp.IsChecked == true)
                    {
                        SetDHCP(deviceInfo);
                    }
                    else if( rb_staticIP.IsChecked == true)
                    {
                        SetStaticIP(deviceInfo, ip, subnet, gateway);
                    }
                    else if(rb_lla.IsChecked == true)
                    {
                        SetLLA(deviceInfo);
                    }



                    MessageBox.Show("Camera setting was complete.\nAfter a while, please click the refresh button.", "Inforamtiton", MessageBoxButton.OK, MessageBoxImage.Information);

                }

                // Also reached after a successful adapter update, so the tree always reflects the
                // new state before the cursor is restored.
                GetNetworkInterface();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Chooses settings for the selected camera automatically: with a DHCP adapter it switches
        /// the camera to DHCP, otherwise it gives the camera the lowest free host address in the
        /// adapter's subnet with the adapter as gateway.
        /// </summary>
        private void btn_auto_Click(object sender, RoutedEventArgs e)
        {
            uint forceIP = 0;
            if (treeListView.SelectedIndex < 0)
            {
                return;
            }
            uint[] possibleValue;

            try
            {
                DeviceInfo deviceInfo = deviceInfoList.Values[treeListView.SelectedIndex];


                if (deviceInfo.State == DeviceInfoState.NetworkAdaptor)
                {
                    // Adapter rows are ignored; the return is inside try, so the finally block
                    // still resets the cursor.
                    return;
                }
                Mouse.OverrideCursor = Cursors.Wait;

                // not same subnet
                // forceIP
                s2iConnection.AdapterIP = ParseIP(deviceInfo.NIC_ip, true);
                s2iConnection.AdapterMask = ParseIP(deviceInfo.NIC_subnet, true);
                s2iConnection.PortCtrl = 2000; s2iConnection.PortData = 2001;



                if (deviceInfo.NIC_ipConfiguration == true)
                {
                    if (deviceInfo.State != DeviceInfoState.Success)
                    {
                        // The adapter's own address is passed as the address to avoid, so the
                        // temporary address cannot equal it.
                        SetForceIP(deviceInfo, deviceInfo.NIC_ip, out forceIP);
                        s2iConnection.IP_CANCam = ParseIP(ToIPString(forceIP), true);
                    }
                    else
                    {
                        s2iConnection.IP_CANCam = ParseIP(deviceInfo.Cam_ip, true);
                    }

                    SetDHCP(deviceInfo);
                }
                else
                {
                    // The search starts at the first host of the adapter's subnet and moves upward
                    // past addresses already held by listed adapters and cameras.
                    possibleValue = GetIPRange(deviceInfo.NIC_ip, deviceInfo.NIC_subnet);
                    uint value = possibleValue[0];

                    List<uint> HostList = new List<uint>();
                    // Adapter entries contribute their NIC address and camera entries their camera
                    // address; empty ones parse to 0, sort first and never equal the candidate,
                    // which starts at the network address plus one.
                    foreach (var dev in deviceInfoList)
                    {
                        if (dev.Value.State == DeviceInfoState.NetworkAdaptor)
                        {
                            HostList.Add(ParseIP(dev.Value.NIC_ip));
                        }
                        else
                        {
                            HostList.Add(ParseIP(dev.Value.Cam_ip));
                        }
                    }
                    HostList.Sort();

                    // Because the list is sorted, each match pushes the candidate up by one.
                    // Example: adapter .1, cameras .2 and .5 (this one): .1 moves it to .2, .2
                    // moves it to .3, .5 does not match, result 192.168.0.3. It stops early once
                    // the candidate equals this camera's current address.
                    foreach (uint ip in HostList)
                    {
                        if (ip == value)
                        {
                            value++;
                        }
                        if (deviceInfo.Cam_ip == ToIPString(value))
                        {
                            break;
                        }
                    }

                    // Rejects the candidate if it falls outside the adapter's host range or equals
                    // the adapter address, before anything is written to the camera.
                    VerificationAddress(deviceInfo, ToIPString(value), deviceInfo.NIC_subnet);

                    // Connect camera using force IP
                    if (deviceInfo.State != DeviceInfoState.Success)
                    {
                        SetForceIP(deviceInfo, ToIPString(value), out forceIP);
                        s2iConnection.IP_CANCam = ParseIP(ToIPString(forceIP), true);
                    }
                    else
                    {
                        s2iConnection.IP_CANCam = ParseIP(deviceInfo.Cam_ip, true);
                    }

                    // The adapter's address is written as the camera's gateway.
                    SetStaticIP(deviceInfo, ToIPString(value), deviceInfo.NIC_subnet, deviceInfo.NIC_ip);
                }

                MessageBox.Show("Camera setting was complete.\nAfter a while, please click the refresh button.", "Inforamtiton", MessageBoxButton.OK, MessageBoxImage.Information);
                GetNetworkInterface();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Gives the camera, addressed by MAC, a temporary address: the highest host of the
        /// adapter's subnet, stepped down when it equals the adapter's address and then when it
        /// equals ip. A non-zero status becomes an exception.
        /// </summary>
        void SetForceIP(DeviceInfo deviceInfo, string ip, out uint forceIp)
        {
            ushort status = 0;
            string strError;
            UInt32 subnet;
            UInt32 gateway;   // NIC gateway

            // ForceIP
            uint[] possibleValue = GetIPRange(deviceInfo.NIC_ip, deviceInfo.NIC_subnet);

            if (ToIPString(possibleValue[1]) == deviceInfo.NIC_ip)
                possibleValue[1] = possibleValue[1] - 1;

            if (ToIPString(possibleValue[1]) == ip)
                possibleValue[1] = possibleValue[1] - 1;

            forceIp = possibleValue[1];

            subnet = ParseIP(deviceInfo.NIC_subnet);
            // The adapter's own address is sent as the camera's gateway.
            gateway = ParseIP(deviceInfo.NIC_ip);

            status = SphinxLib.ForceIp(forceIp, subnet, gateway, deviceInfo.Cam_szMac);

            if (status != 0)
            {
                SphinxLib.GetErrorString(deviceInfo.Cam_nr, status, out strError);
                throw new Exception("Error GEVForceIp" + "[" + " 0x" + status.ToString("X") + " ] : " + strError);
            }

        }
        void SetNIC()
        {
        }

        /// <summary>
        /// Opens the camera, refuses to continue when the license register's top bit is set, writes
        /// the user ID, switches the camera to DHCP unless it already reports DHCP, then closes it.
        /// Any non-zero status throws with the library's error text.
        /// </summary>
        void SetDHCP(DeviceInfo deviceInfo)
        {
            ushort status = 0;
            string strError;

            status = SphinxLib.Init(deviceInfo.Cam_nr, ref s2iConnection, null, 0, 1);

            if (status != 0)
            {
                SphinxLib.GetErrorString(deviceInfo.Cam_nr, status, out strError);
                throw new Exception("Error GEVInit" + "[" + " 0x" + status.ToString("X") + " ] : " + strError);
            }

            uint address = 0x00000A00; //LicenseStatus
            uint[] data_word = new uint[1];
            status = SphinxLib.ReadRegister(deviceInfo.Cam_nr, address, 1, data_word);

            if (status != 0)
            {
                SphinxLib.GetErrorString(deviceInfo.Cam_nr, status, out strError);
                throw new Exception("Error Read LicenseStatus" + "[" + " 0x" + status.ToString("X") + " ] : " + strError);
            }
            // Only bit 31 of the register is tested; the lower bits are ignored.
            uint StatusLicense = data_word[0] >> 31;
            if (StatusLicense != 0)
            {
                throw new Exception(string.Format("Camera has a problem, please contact to Evnedor or Distributors."));
            }

            // tb_userID is limited to 16 characters in the XAML, and 16 is the length passed here.
            // The text is padded with NULs to 16 characters and encoded with Encoding.Default.
            status = SphinxLib.WriteMemory(deviceInfo.Cam_nr, 0xe8, 16, Encoding.Default.GetBytes(tb_userID.Text.PadRight(16, '\0')));

            if (status != 0)
            {
                SphinxLib.GetErrorString(deviceInfo.Cam_nr, status, out strError);
                throw new Exception("Error Write DeviceUserID" + "[" + " 0x" + status.ToString("X") + " ] : " + strError);
            }


            byte flag_persistent_ipAddress = 1;
            // A camera already in DHCP mode skips the network-config call, so only the user ID is
            // rewritten.
            if (deviceInfo.Cam_StrIpConfiguration != "DHCP")
            {
                // Persistent flag 1 with zero address, mask and gateway is the form used here for
                // DHCP; SetStaticIP passes 0 with real values.
                status = SphinxLib.SetNetConfig(deviceInfo.Cam_nr, flag_persistent_ipAddress, 0, 0, 0);

                if (status != 0)
                {
                    SphinxLib.GetErrorString(deviceInfo.Cam_nr, status, out strError);
                    throw new Exception("Error Set DHCP" + "[" + " 0x" + status.ToString("X") + " ] : " + strError);
                }
            }

            status = SphinxLib.Close(deviceInfo.Cam_nr);

            if (status != 0)
            {
                SphinxLib.GetErrorString(deviceInfo.Cam_nr, status, out strError);
                throw new Exception("Error GEVClose" + "[" + " 0x" + status.ToString("X") + " ] : " + strError);
            }
        }

        /// <summary>
        /// Same open, license check and user-ID write as SetDHCP. It then stores the address, mask
        /// and gateway with SetNetConfig, closes the camera, and finally sends ForceIp with the
        /// same values by MAC.
        /// </summary>
        void SetStaticIP(DeviceInfo deviceInfo, string ip, string subnet, string gateway)
        {
            ushort status = 0;
            string strError;

            status = SphinxLib.Init(deviceInfo.Cam_nr, ref s2iConnection, null, 0, 1);

            if (status != 0)
            {
                SphinxLib.GetErrorString(deviceInfo.Cam_nr, status, out strError);
                throw new Exception("Error GEVInit" + "[" + " 0x" + status.ToString("X") + " ] : " + strError);
            }

            uint address = 0x00000A00; //LicenseStatus
            uint[] data_word = new uint[1];
            status = SphinxLib.ReadRegister(deviceInfo.Cam_nr, address, 1, data_word);
            if (status != 0)
            {
                SphinxLib.GetErrorString(deviceInfo.Cam_nr, status, out strError);
                throw new Exception("Error Read LicenseStatus" + "[" + " 0x" + status.ToString("X") + " ] : " + strError);
            }

            uint StatusLicense = data_word[0] >> 31;
            if (StatusLicense != 0)
            {
                throw new Exception(string.Format("Camera has a problem, please contact to Evnedor or Distributors."));
            }


            status = SphinxLib.WriteMemory(deviceInfo.Cam_nr, 0xe8, 16, Encoding.Default.GetBytes(tb_userID.Text.PadRight(16, '\0')));

            if (status != 0)
            {
                SphinxLib.GetErrorString(deviceInfo.Cam_nr, status, out strError);
                throw new Exception("Error Write DeviceUserID" + "[" + " 0x" + status.ToString("X") + " ] : " + strError);
            }

            byte flag_persistent_ipAddress = 0;
            // The three strings are parsed with the default big-endian order, unlike the
            // byte-swapped connection fields.
            status = SphinxLib.SetNetConfig(deviceInfo.Cam_nr, flag_persistent_ipAddress, ParseIP(ip), ParseIP(subnet), ParseIP(gateway));

            if (status != 0)
            {
                SphinxLib.GetErrorString(deviceInfo.Cam_nr, status, out strError);
                throw new Exception("Error Set StaticIP #1" + "[" + " 0x" + status.ToString("X") + " ] : " + strError);
            }

            status = SphinxLib.Close(deviceInfo.Cam_nr);

            if (status != 0)
            {
                SphinxLib.GetErrorString(deviceInfo.Cam_nr, status, out strError);
                throw new Exception("Error GEVClose" + "[" + " 0x" + status.ToString("X") + " ] : " + strError);
            }


            // Sent after Close and addressed by MAC rather than through the open connection.
            status = SphinxLib.ForceIp(ParseIP(ip), ParseIP(subnet), ParseIP(gateway), deviceInfo.Cam_szMac);

            if (status != 0)
            {
                SphinxLib.GetErrorString(deviceInfo.Cam_nr, status, out strError);
                throw new Exception("Error Set StaticIP #2" + "[" + " 0x" + status.ToString("X") + " ] : " + strError);

            }
        }

        /// <summary>
        /// Same open, license check and user-ID write as SetDHCP; register 0x14 is written with
        /// 0x04 only when the camera does not already report "LLA", then the camera is closed.
        /// </summary>
        void SetLLA(DeviceInfo deviceInfo)
        {
            ushort status = 0;
            string strError;

            status = SphinxLib.Init(deviceInfo.Cam_nr, ref s2iConnection, null, 0, 1);

            if (status != 0)
            {
                SphinxLib.GetErrorString(deviceInfo.Cam_nr, status, out strError);
                throw new Exception("Error GEVInit" + "[" + " 0x" + status.ToString("X") + " ] : " + strError);
            }

            uint address = 0x00000A00; //LicenseStatus
            uint[] data_word = new uint[1];
            status = SphinxLib.ReadRegister(deviceInfo.Cam_nr, address, 1, data_word);
            if (status != 0)
            {
                SphinxLib.GetErrorString(deviceInfo.Cam_nr, status, out strError);
                throw new Exception("Error Read LicenseStatus" + "[" + " 0x" + status.ToString("X") + " ] : " + strError);
            }

            uint StatusLicense = data_word[0] >> 31;
            if (StatusLicense != 0)
            {
                throw new Exception(string.Format("Camera has a problem, please contact to Evnedor or Distributors."));
            }


            status = SphinxLib.WriteMemory(deviceInfo.Cam_nr, 0xe8, 16, Encoding.Default.GetBytes(tb_userID.Text.PadRight(16, '\0')));

            if (status != 0)
            {
                SphinxLib.GetErrorString(deviceInfo.Cam_nr, status, out strError);
                throw new Exception("Error Write DeviceUserID" + "[" + " 0x" + status.ToString("X") + " ] : " + strError);
            }

            if (deviceInfo.Cam_StrIpConfiguration != "LLA")
            {
                address = 0x14;
                data_word[0] = 0x04;
                status = SphinxLib.WriteRegister(deviceInfo.Cam_nr, address, 1, data_word);

                if (status != 0)
                {
                    SphinxLib.GetErrorString(deviceInfo.Cam_nr, status, out strError);
                    throw new Exception("Error Set LLA" + "[" + " 0x" + status.ToString("X") + " ] : " + strError);
                }
            }

            status = SphinxLib.Close(deviceInfo.Cam_nr);

            if (status != 0)
            {
                SphinxLib.GetErrorString(deviceInfo.Cam_nr, status, out strError);
                throw new Exception("Error GEVClose" + "[" + " 0x" + status.ToString("X") + " ] : " + strError);
            }
        }

        // NetworkAdapter config.
        private bool ProcessNetsh(string command)
        {
            // Runs netsh.exe without a window and reports success only when stderr is empty and
            // the exit code is 0.
            bool bError = false;
            ProcessStartInfo processStartInfo = new ProcessStartInfo("netsh.exe");
            Process process = new Process();

            processStartInfo.LoadUserProfile = true;
            processStartInfo.UseShellExecute = false;
            processStartInfo.RedirectStandardError = true;
            processStartInfo.RedirectStandardOutput = true;
            processStartInfo.CreateNoWindow = true;



            // A leading "netsh " is removed because the executable is already named, so callers
            // may pass full command lines.
            processStartInfo.Arguments = command.StartsWith("netsh ") ? command.Substring("netsh ".Length) : command;
            process.StartInfo = processStartInfo;
            process.Start();

            // Both streams are read to the end before waiting, so the call blocks until netsh
            // closes its output.
            string stdout = process.StandardOutput.ReadToEnd();
            string stderr = process.StandardError.ReadToEnd();
            // The streams can close just before netsh has exited, and ExitCode is only set after.
            process.WaitForExit();

            // The combined output is not part of the result; only the error test below is.
            string result = stdout + Environment.NewLine + stderr;

            if (!string.IsNullOrEmpty(stderr) || process.ExitCode != 0)
            {
                bError = true;
            }
            else
            {
                bError = false;
            }
            process.Dispose();

            return !bError;
        }


        // netsh interface set interface "Local Area Connection 4" disable
        // netsh interface set interface "Local Area Connection 4" enable
        void NetworkAdapterReConnect()
        {
            // Disables and re-enables the selected camera's parent adapter by name; either netsh
            // failure throws, and a failure while disabling skips the enable step.
            string strCmd = "";

            if (treeListView.SelectedIndex < 0)
            {
                return;
            }

            DeviceInfo deviceInfo = deviceInfoList.Values[treeListView.SelectedIndex];

            strCmd = "netsh interface set interface \"" + deviceInfo.Cam_parentName + "\" disable";
            if (ProcessNetsh(strCmd) == false)
            {
                throw new Exception("Camera setting was not complete.");
            }

            strCmd = "netsh interface set interface \"" + deviceInfo.Cam_parentName + "\" enable";
            if (ProcessNetsh(strCmd) == false)
            {
                throw new Exception("Camera setting was not complete.");
            }
        }

       
        /// <summary>
        /// Throws with a user-facing message when the typed address or mask is unusable. Every
        /// dot-separated part must be non-empty. An adapter needs a contiguous mask and an address
        /// that is a host of its own subnet; a camera needs an address that differs from its
        /// adapter and lies in the adapter's host range.
        /// </summary>
        void VerificationAddress(DeviceInfo deviceInfo, string ip, string subnet)
        {
            string[] tmp = ip.Split('.');

            foreach (string str in tmp)
            {
                if (String.IsNullOrEmpty(str))
                {
                    throw new Exception("The IP address is invalid. Please check the IP address.");
                }
            }
            tmp = subnet.Split('.');
            foreach (string str in tmp)
            {
                if (String.IsNullOrEmpty(str))
                {
                    throw new Exception("The subnet mask is invalid. Please check the subnet mask.");
                }
            }

            if (deviceInfo.State == DeviceInfoState.NetworkAdaptor)
            {
                // subnet이 맞는지 연속된 비트인지 검사
                if (VerificationSubnet(subnet) == false)
                {
                    throw new Exception("You entered an invalid subnet mask. The subnet mask has to be configuous. Please enter a valid mask.");
                }

                // IP 와 SubnetMask를 이용해 주소의 유효성 검사
                if (VerificationIP(ip, subnet, ip) == false)
                {
                    throw new Exception("The combination of IP Address and subnet mask is invalid. All of the bit in the host address portion of the IP address are set to 0. Please enter a valid combination of IP address and subnet mask.");
                }
            }
            else
            {
                if (deviceInfo.NIC_ip == ip)
                {
                    throw new Exception("The IP address you entered is the same as the IP address of the Network adapter. Please check the IP address.");
                }

                // IP 와 SubnetMask를 이용해 주소의 유효성 검사
                if (VerificationIP(deviceInfo.NIC_ip, deviceInfo.NIC_subnet, ip) == false)
                {
                    throw new Exception("The combination of IP Address and subnet mask is invalid. All of the bit in the host address portion of the IP address are set to 0. Please enter a valid combination of IP address and subnet mask.");
                }
            }
        }

        bool VerificationSubnet(string subnet)
        {
            bool result = false;

            uint sMask = UInt32.MaxValue;//0xFFFF FFFF;
            int cnt = 32;

            while (sMask != 0)
            {

                if (sMask == ParseIP(subnet))
                {
                    result = true;
                    break;
                }

                sMask = sMask << 1;
                cnt--;
            }

            return result;
        }

        /// <summary>
        /// True only when Cam_ip is one of the host addresses enumerated by Hosts; the scan is
        /// linear, e.g. up to 65,534 values for a /16 mask.
        /// </summary>
        bool VerificationIP(string NIC_ip, string NIC_subnet, string Cam_ip)
        {
            bool result = false;

            foreach (var item in Hosts(NIC_ip, NIC_subnet))
            {
                if (ParseIP(Cam_ip) == item)
                {
                    result = true;
                    break;
                }
                else
                {
                    result = false;
                }
            }
            return result;

        }
        /// <summary>
        /// Lazily yields every address strictly between the network and broadcast addresses, e.g.
        /// .1 to .254 for a /24; a /31 or /32 mask yields nothing.
        /// </summary>
        IEnumerable<uint> Hosts(string strIP, string strSubnet)
        {
            uint value = ParseIP(strIP);
            uint subnet = ParseIP(strSubnet);

            uint startAdress = value & subnet;
            uint endAdress = startAdress | (UInt32.MaxValue & ~subnet);

            for (uint i = startAdress + 1; i < endAdress; i++)
            {
                yield return i;
            }
        }
        /// <summary>
        /// Manual refresh, same as pressing F5.
        /// </summary>
        private void btn_refresh_Click(object sender, RoutedEventArgs e)
        {
            GetNetworkInterface();
        }

        /// <summary>
        /// Opens the shell properties page for the selected adapter by building a shell namespace
        /// path that ends with the adapter's Id. Any failure is only written to the console.
        /// </summary>
        private void hyperlink_config_Click(object sender, RoutedEventArgs e)
        {
            // The hyperlink is visible only while an adapter row is selected, which is when this
            // index points at an adapter entry.
            string id = deviceInfoList.Values[treeListView.SelectedIndex].NIC_id;

            try
            {
                string path = @"::{208D2C60-3AEA-1069-A2D7-08002B30309D}\::{7007ACC7-3202-11D1-AAD2-00805FC1270E}\::" + id + "";
                ProcessStartInfo pInfo = new ProcessStartInfo();
                pInfo.FileName = path;
                pInfo.UseShellExecute = true;
                pInfo.WorkingDirectory = path;
                pInfo.Verb = "properties";

                Process process = new Process();
                process.StartInfo = pInfo;
                process.Start();

            }
            catch (Exception exception)
            {
                Console.WriteLine(exception.Message);
            }
        }
        // ip configre
        private void rb_dhcp_Checked(object sender, RoutedEventArgs e)
        {
            octet_ip0.IsEnabled = false;
            octet_ip1.IsEnabled = false;
            octet_ip2.IsEnabled = false;
            octet_ip3.IsEnabled = false;
            octet_subnet0.IsEnabled = false;
            octet_subnet1.IsEnabled = false;
            octet_subnet2.IsEnabled = false;
            octet_subnet3.IsEnabled = false;
            octet_gateway0.IsEnabled = false;
            octet_gateway1.IsEnabled = false;
            octet_gateway2.IsEnabled = false;
            octet_gateway3.IsEnabled = false;
            lbl_ip.IsEnabled = false;
            lbl_subnet.IsEnabled = false;
            lbl_gateway.IsEnabled = false;

            SetDHCPAddress();
        }

        /// <summary>
        /// Enables address and mask entry; the gateway stays disabled for adapters because netsh is
        /// given no gateway in btn_save_Click.
        /// </summary>
        private void rb_staticIP_Checked(object sender, RoutedEventArgs e)
        {
            lbl_ip.IsEnabled = true;
            octet_ip0.IsEnabled = true;
            octet_ip1.IsEnabled = true;
            octet_ip2.IsEnabled = true;
            octet_ip3.IsEnabled = true;
            lbl_subnet.IsEnabled = true;
            octet_subnet0.IsEnabled = true;
            octet_subnet1.IsEnabled = true;
            octet_subnet2.IsEnabled = true;
            octet_subnet3.IsEnabled = true;
            // The row index is read without a range check.
            DeviceInfo deviceInfo = deviceInfoList.Values[treeListView.SelectedIndex];
            if (deviceInfo.State == DeviceInfoState.NetworkAdaptor)
            {
                lbl_gateway.IsEnabled = false;
                octet_gateway0.IsEnabled = false;
                octet_gateway1.IsEnabled = false;
                octet_gateway2.IsEnabled = false;
                octet_gateway3.IsEnabled = false;
            }
            else
            {
                lbl_gateway.IsEnabled = true;
                octet_gateway0.IsEnabled = true;
                octet_gateway1.IsEnabled = true;
                octet_gateway2.IsEnabled = true;
                octet_gateway3.IsEnabled = true;
            }
            SetDHCPAddress();
        }

        /// <summary>
        /// Same enabling rules as rb_staticIP_Checked without refilling the boxes, for use after
        /// GetCurrentNetAddress has filled them.
        /// </summary>
        void enableControlOctet()
        {
            lbl_ip.IsEnabled = true;
            octet_ip0.IsEnabled = true;
            octet_ip1.IsEnabled = true;
            octet_ip2.IsEnabled = true;
            octet_ip3.IsEnabled = true;
            lbl_subnet.IsEnabled = true;
            octet_subnet0.IsEnabled = true;
            octet_subnet1.IsEnabled = true;
            octet_subnet2.IsEnabled = true;
            octet_subnet3.IsEnabled = true;


            DeviceInfo deviceInfo = deviceInfoList.Values[treeListView.SelectedIndex];
            if (deviceInfo.State == DeviceInfoState.NetworkAdaptor)
            {
                lbl_gateway.IsEnabled = false;
                octet_gateway0.IsEnabled = false;
                octet_gateway1.IsEnabled = false;
                octet_gateway2.IsEnabled = false;
                octet_gateway3.IsEnabled = false;
            }
            else
            {
                lbl_gateway.IsEnabled = true;
                octet_gateway0.IsEnabled = true;
                octet_gateway1.IsEnabled = true;
                octet_gateway2.IsEnabled = true;
                octet_gateway3.IsEnabled = true;
            }
        }
        void SetDHCPAddress()
        {
            string[] octetIP = new string[4];
            string[] octetSubnet = new string[4];
            string[] octetGateway = new string[4];
            // 현재 선택된 장치 정보 
            if (treeListView.SelectedIndex < 0)
            {
                return;
            }

            DeviceInfo deviceInfo = deviceInfoList.Values[treeListView.SelectedIndex];
            if (deviceInfo.State == DeviceInfoState.NetworkAdaptor)
            {
                octetIP[0] = "";
                octetIP[1] = "";
                octetIP[2] = "";
                octetIP[3] = "";

                octetSubnet[0] = "";
                octetSubnet[1] = "";
                octetSubnet[2] = "";
                octetSubnet[3] = "";

                octetGateway[0] = "";
                octetGateway[1] = "";
                octetGateway[2] = "";
                octetGateway[3] = "";

            }
            else
            {
                // With neither DHCP nor static checked the arrays keep their null elements.
                if (rb_dhcp.IsChecked == true)
                {
                    octetIP[0] = "";
                    octetIP[1] = "";
                    octetIP[2] = "";
                    octetIP[3] = "";

                    octetSubnet[0] = "";
                    octetSubnet[1] = "";
                    octetSubnet[2] = "";
                    octetSubnet[3] = "";

                    octetGateway[0] = "";
                    octetGateway[1] = "";
                    octetGateway[2] = "";
                    octetGateway[3] = "";
                }
                else if (rb_staticIP.IsChecked == true)
                {
                    octetIP = deviceInfo.NIC_ip.Split('.');
                    octetIP[3] = "";
                    octetSubnet = deviceInfo.NIC_subnet.Split('.');
                    octetGateway = deviceInfo.NIC_ip.Split('.');
                }
            }

            octet_ip0.Text = octetIP[0];
            octet_ip1.Text = octetIP[1];
            octet_ip2.Text = octetIP[2];
            octet_ip3.Text = octetIP[3];

            octet_subnet0.Text = octetSubnet[0];
            octet_subnet1.Text = octetSubnet[1];
            octet_subnet2.Text = octetSubnet[2];
            octet_subnet3.Text = octetSubnet[3];

            octet_gateway0.Text = octetGateway[0];
            octet_gateway1.Text = octetGateway[1];
            octet_gateway2.Text = octetGateway[2];
            octet_gateway3.Text = octetGateway[3];
        }

        /// <summary>
        /// Selecting the whole octet on focus lets typing replace it rather than append to it.
        /// </summary>
        private void octet_GotFocus(object sender, RoutedEventArgs e)
        {
            TextBox tb = (TextBox)sender;

            tb.SelectAll();
        }

        // decimal , backspace
        private void ip0_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Delete All has no number
            string dest = string.Empty;
            // Splitting on an empty pattern yields each character plus empty strings at the ends;
            // the empty strings pass the digit test and add nothing.
            string[] chars = System.Text.RegularExpressions.Regex.Split(((TextBox)sender).Text, "");
            foreach (string c in chars)
            {
                if (!System.Text.RegularExpressions.Regex.IsMatch(c, "[^0-9]"))
                {
                    dest += c;
                }
            }

            // Text with no digits at all is cleared.
            if (string.IsNullOrEmpty(dest))
            {
                dest = "";
                ((TextBox)sender).Text = dest;
                return;
            }


            if (dest.Length > 2)
            {
                TraversalRequest tRequest = new TraversalRequest(FocusNavigationDirection.Next);
                UIElement keyboardFocus = Keyboard.FocusedElement as UIElement;
                if (keyboardFocus != null)
                {
                    keyboardFocus.MoveFocus(tRequest);
                }
                    
                if (int.Parse(dest) > 223)
                {
                    return ;
                }

                if (int.Parse(dest) == 127)
                {
                    return;
                }
            }

            ((TextBox)sender).Text = dest;
        }
        // decimal , arrow, backspace
        private void octet_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            // The selected entry decides the last box: octet_ip3 for cameras and octet_subnet3 for
            // adapters, whose gateway boxes are disabled.
            DeviceInfo deviceInfo = deviceInfoList.Values[treeListView.SelectedIndex];
            if (deviceInfo.State != DeviceInfoState.NetworkAdaptor)
            {
                if (e.Key == Key.Decimal)
                {

                    TraversalRequest tRequest = new TraversalRequest(FocusNavigationDirection.Next);
                    UIElement keyboardFocus = Keyboard.FocusedElement as UIElement;
                    if (keyboardFocus != null)
                    {
                        keyboardFocus.MoveFocus(tRequest);
                    }

                    e.Handled = true;
                    return;
                }
                else if (e.Key == Key.Right)
                {
                    if (((TextBox)sender).Name != "octet_ip3")
                    {
                        if (((TextBox)sender).CaretIndex == ((TextBox)sender).Text.Length)
                        {
                            TraversalRequest tRequest = new TraversalRequest(FocusNavigationDirection.Next);
                            UIElement keyboardFocus = Keyboard.FocusedElement as UIElement;
                            if (keyboardFocus != null)
                            {
                                keyboardFocus.MoveFocus(tRequest);
                            }
                            e.Handled = true;
                            return;
                        }
                    }

                }
                else if (e.Key == Key.Left)
                {
                    if (((TextBox)sender).Name != "octet_ip0")
                    {
                        if (((TextBox)sender).CaretIndex == 0)
                        {
                            TraversalRequest tRequest = new TraversalRequest(FocusNavigationDirection.Previous);
                            UIElement keyboardFocus = Keyboard.FocusedElement as UIElement;
                            if (keyboardFocus != null)
                            {
                                keyboardFocus.MoveFocus(tRequest);
                            }
                            e.Handled = true;
                            return;
                        }
                    }
                }

            }
            else
            {
                if (e.Key == Key.Decimal)
                {

                    TraversalRequest tRequest = new TraversalRequest(FocusNavigationDirection.Next);
                    UIElement keyboardFocus = Keyboard.FocusedElement as UIElement;
                    if (keyboardFocus != null)
                    {
                        keyboardFocus.MoveFocus(tRequest);
                    }

                    e.Handled = true;
                    return;
                }
                else if (e.Key == Key.Right)
                {
                    if (((TextBox)sender).Name != "octet_subnet3")
                    {
                        if (((TextBox)sender).CaretIndex == ((TextBox)sender).Text.Length)
                        {
                            TraversalRequest tRequest = new TraversalRequest(FocusNavigationDirection.Next);
                            UIElement keyboardFocus = Keyboard.FocusedElement as UIElement;
                            if (keyboardFocus != null)
                            {
                                keyboardFocus.MoveFocus(tRequest);
                            }
                            e.Handled = true;
                            return;
                        }
                    }

                }
                else if (e.Key == Key.Left)
                {
                    if (((TextBox)sender).Name != "octet_ip0")
                    {
                        if (((TextBox)sender).CaretIndex == 0)
                        {
                            TraversalRequest tRequest = new TraversalRequest(FocusNavigationDirection.Previous);
                            UIElement keyboardFocus = Keyboard.FocusedElement as UIElement;
                            if (keyboardFocus != null)
                            {
                                keyboardFocus.MoveFocus(tRequest);
                            }
                            e.Handled = true;
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Corrects the first octet when focus leaves it. 0 becomes 1, values above 223 become 223
        /// and 127 becomes 1; the offending value is carried as the exception message to choose the
        /// warning text, and focus returns to octet_ip0.
        /// </summary>
        private void ip0_LostFocus(object sender, RoutedEventArgs e)
        {
            string dest = string.Empty;
            string[] chars = System.Text.RegularExpressions.Regex.Split(((TextBox)sender).Text, "");
            foreach (string c in chars)
            {
                if (!System.Text.RegularExpressions.Regex.IsMatch(c, "[^0-9]"))
                {
                    dest += c;
                }
            }

            if (string.IsNullOrEmpty(dest))
            {
                return;
            }


            // The digit string is parsed as an int, so a very long run of digits throws
            // OverflowException here.
            int all = int.Parse(dest);

            try
            {
                if (all == 0)
                {
                    ((TextBox)sender).Text = "1";
                    throw new Exception(all.ToString());
                }
                if (all > 223)
                {
                    ((TextBox)sender).Text = "223";
                    throw new Exception(all.ToString());
                }
                if (all == 127)
                {
                    ((TextBox)sender).Text = "1";
                    throw new Exception(all.ToString());
                }

            }
            catch (Exception ex)
            {
                string strError = "Error";
                // Example: 250 leaves "223" in the box and reports "250 is not a valid entry"; 127
                // gets the loopback message instead.
                if (ex.Message != "127")
                {
                    strError = ex.Message + " is not a valid entry. Please specify a value between 1 and 223.";
                }
                    
                else if (ex.Message == "127")
                {
                    strError = "IP addresses starting with " + ex.Message + " are not valid because they are reserved for loopback addresses. Please specify some other valid value between 1 and 223.";
                }
                MessageBox.Show(strError, "Error", MessageBoxButton.OK, MessageBoxImage.Warning);
                octet_ip0.Focus();
            }
        }

        // decimal , backspace
        private void octet_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Delete All has no number
            string dest = string.Empty;
            string[] chars = System.Text.RegularExpressions.Regex.Split(((TextBox)sender).Text, "");
            foreach (string c in chars)
            {
                if (!System.Text.RegularExpressions.Regex.IsMatch(c, "[^0-9]"))
                {
                    dest += c;
                }
            }

            if (string.IsNullOrEmpty(dest))
            {
                dest = "";
                ((TextBox)sender).Text = dest;
                return;
            }

            if(int.Parse(dest) > 255)
            {
                dest = "255";
            }
            else if (dest.Length > 2)
            {
                TraversalRequest tRequest = new TraversalRequest(FocusNavigationDirection.Next);
                UIElement keyboardFocus = Keyboard.FocusedElement as UIElement;
                if (keyboardFocus != null)
                {
                    keyboardFocus.MoveFocus(tRequest);
                }
            }

            ((TextBox)sender).Text = dest;
        }

        /// <summary>
        /// F5 anywhere in the window runs the same full rescan as the refresh button.
        /// </summary>
        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            if(e.Key == Key.F5)
            {
                GetNetworkInterface();
            }
        }
    }
}
