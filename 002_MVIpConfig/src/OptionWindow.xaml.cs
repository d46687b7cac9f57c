/*
 * Lets the user view and change settings of one camera through SphinxLib register reads and
 * writes. When the window loads, it opens a connection built from the device's adapter and camera
 * addresses. LoadRegister then copies the heartbeat, packet size, packet delay and user-set
 * selector values into the controls; Set writes the edited values back, and the user-set buttons
 * write to the selector and write 1 to two other registers. Export reads a fixed list of registers
 * into xmlDataList through the Get*Register methods, and SaveXML writes them to a file. Import
 * fills the same list from a file through LoadXML and writes each entry back through the
 * Set*Register method chosen by its type. The isOpen flag keeps the button and selector handlers
 * idle until the connection and first read have succeeded, and closing the window closes the
 * connection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

using S2ILibrary;
using System.Xml;

namespace MVIpConfig
{
    /// <summary>
    /// OptionWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class OptionWindow : Window
    {
        /// <summary>
        /// Set in OptionWindow_Loaded to the device name and camera serial joined by an underscore,
        /// so "CamA" and "1234" give "CamA_1234", and shown as the window title.
        /// </summary>
        private string strDeviceID = "";

        public MainWindow MainWindow;
        /// <summary>
        /// InitDevice fills the adapter address, mask, camera address and the two ports, then
        /// passes it by reference to SphinxLib.Init.
        /// </summary>
        public SphinxLib.CONNECTION s2iConnection;
        /// <summary>
        /// Supplies the name, serial, camera number and the camera and adapter addresses. It must
        /// be assigned before the window loads, because OptionWindow_Loaded reads it before its try
        /// block. Cam_nr is the handle passed to every SphinxLib call in this class.
        /// </summary>
        public DeviceInfo _deviceInfo;
        /// <summary>
        /// Shared buffer of register entries. Export fills it through the Get*Register methods
        /// before SaveXML writes it, and import fills it through LoadXML before the Set*Register
        /// methods read it. Each export and import clears it first, so entries never carry over
        /// from one run to the next.
        /// </summary>
        private List<XmlData> xmlDataList = new List<XmlData>();

        /// <summary>
        /// Becomes true only after both InitDevice and the first LoadRegister succeed, and false
        /// after CloseDevice succeeds. The handlers return at once while it is false, which also
        /// keeps the selector handler from writing back while the first LoadRegister sets the combo
        /// box.
        /// </summary>
        private Boolean isOpen = false;

        public OptionWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Opens the camera and fills the controls. If either step throws, the error is shown and
        /// isOpen stays false, so the window stays open but its buttons do nothing.
        /// </summary>
        private void OptionWindow_Loaded(object sender, RoutedEventArgs e)
        {
            strDeviceID = _deviceInfo.Name + "_" + _deviceInfo.Cam_serial;
            Option.Title = strDeviceID;

            try
            {
                // The wait cursor is cleared in finally, so a failed open does not leave it set.
                Mouse.OverrideCursor = Cursors.Wait;

                InitDevice();
                LoadRegister();

                isOpen = true;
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
        /// Closes the connection whether or not isOpen is true. A failure is only shown; e.Cancel
        /// is not set, so the window still closes.
        /// </summary>
        private void Option_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                CloseDevice();

                isOpen = false;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Writes the values on the form through SaveRegister. The first failing step throws and
        /// stops the rest, while the writes already done stay on the camera.
        /// </summary>
        private void btn_set_Click(object sender, RoutedEventArgs e)
        {
            if (!isOpen) return;

            try
            {
                Mouse.OverrideCursor = Cursors.Wait;

                SaveRegister();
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

        private void btn_close_Click(object sender, RoutedEventArgs e)
        {
            // Closing raises Option_Closing, which closes the camera connection.
            this.Close();
        }

        /// <summary>
        /// Builds the connection settings and opens the camera. A non-success status becomes an
        /// exception whose text holds the status in hex and the library's message; a status of 26
        /// gives "Error GEVInit[ 0x1A ] : " followed by that message. Every register call in this
        /// class reports failures in the same pattern.
        /// </summary>
        private void InitDevice()
        {
            UInt16 ReturnStatus = (ushort)EnumErrorCode.ERROR_CODE_SUCCESS;
            string strErrMsg = "";

            s2iConnection.AdapterIP = MainWindow.ParseIP(_deviceInfo.NIC_ip, true);
            s2iConnection.AdapterMask = MainWindow.ParseIP(_deviceInfo.NIC_subnet, true);

            s2iConnection.IP_CANCam = MainWindow.ParseIP(_deviceInfo.Cam_ip, true);
            // The control and data ports are fixed at 2000 and 2001 for every device.
            s2iConnection.PortCtrl = 2000;
            s2iConnection.PortData = 2001;

            ReturnStatus = SphinxLib.Init(_deviceInfo.Cam_nr, ref s2iConnection, null, 0, 1);
            if (ReturnStatus != (ushort)EnumErrorCode.ERROR_CODE_SUCCESS)
            {
                SphinxLib.GetErrorString(_deviceInfo.Cam_nr, ReturnStatus, out strErrMsg);
                throw new Exception("Error GEVInit[ 0x" + ReturnStatus.ToString("X") + " ] : " + strErrMsg);
            }
        }

        /// <summary>
        /// Releases the connection opened by InitDevice; a non-success status throws with the
        /// library's message.
        /// </summary>
        private void CloseDevice()
        {
            UInt16 ReturnStatus = (ushort)EnumErrorCode.ERROR_CODE_SUCCESS;

            ReturnStatus = SphinxLib.Close(_deviceInfo.Cam_nr);
            if (ReturnStatus != (ushort)EnumErrorCode.ERROR_CODE_SUCCESS)
            {
                string strErrMsg;
                SphinxLib.GetErrorString(_deviceInfo.Cam_nr, ReturnStatus, out strErrMsg);
                throw new Exception("Error GEVClose[ 0x" + ReturnStatus.ToString("X") + " ] : " + strErrMsg);
            }
        }

        /// <summary>
        /// Writes, in this order, the heartbeat flag, the heartbeat timeout, the packet size and
        /// the packet delay. Text is parsed with UInt32.Parse, so empty, non-numeric or negative
        /// text throws before its own write but after the earlier values have reached the camera.
        /// </summary>
        private void SaveRegister()
        {
            UInt16 ReturnStatus = (ushort)EnumErrorCode.ERROR_CODE_SUCCESS;
            string strErrMsg;
            UInt32 address;
            UInt32[] data = new UInt32[1];

            //GevHeartbeatDisable
            address = 0x10000;
            // The checkbox is inverted: checked writes 0 and unchecked writes 1. This matches
            // LoadRegister, which checks the box when it reads 0.
            data[0] = Convert.ToUInt32(!chk_heartbeatDisable.IsChecked);

            ReturnStatus = SphinxLib.WriteRegister(_deviceInfo.Cam_nr, address, 1, data);
            if (ReturnStatus != (ushort)EnumErrorCode.ERROR_CODE_SUCCESS)
            {
                SphinxLib.GetErrorString(_deviceInfo.Cam_nr, ReturnStatus, out strErrMsg);
                throw new Exception("Error GEVWriteRegister[ 0x" + address.ToString("X") + " ] : " + strErrMsg);
            }
            //GevHeartbeatTimeout
            data[0] = UInt32.Parse(tb_heartbeatTimeout.Text.ToString());
            address = 0x940;

            ReturnStatus = SphinxLib.WriteRegister(_deviceInfo.Cam_nr, address, 1, data);
            if (ReturnStatus != (ushort)EnumErrorCode.ERROR_CODE_SUCCESS)
            {
                SphinxLib.GetErrorString(_deviceInfo.Cam_nr, ReturnStatus, out strErrMsg);
                throw new Exception("Error GEVWriteRegister[ 0x" + address.ToString("X") + " ] : " + strErrMsg);
            }
            //GevSCPSPacketSize
            UInt32 tmpValue;
            // Shifting right and then left by 10 clears the low 10 bits, which rounds down to a
            // multiple of 1024: 3000 becomes 2048 and 1500 becomes 1024.
            tmpValue = UInt32.Parse(tb_packetSize.Text.ToString()) >> 10 << 10;
            // The rounded value is clamped to the range 1436 to 8192 and written back into the
            // text box, so 1500 ends as 1436 and 9000 as 8192. 1436 itself rounds to 1024 and is
            // restored by the lower clamp. Changing the text also resyncs the radio buttons
            // through tb_packetSize_TextChanged.
            if (tmpValue < 1436)
            {
                tb_packetSize.Text = "1436";
            }
            else if (tmpValue > 8192)
            {
                tb_packetSize.Text = "8192";
            }
            else
            {
                tb_packetSize.Text = tmpValue.ToString();
            }
            address = 0xD04;
            // The register is read first so that its upper 16 bits can be kept while the lower 16
            // bits take the packet size.
            ReturnStatus = SphinxLib.ReadRegister(_deviceInfo.Cam_nr, address, 1, data);
            //GevSCPSFireTestPacket Bitfield
            UInt32 tmp;
            // If the read returns 0x400005DC and the box holds 2048, the upper half 0x40000000 is
            // kept and 0x40000800 is written. The size is parsed from the text box, so it is the
            // clamped value set above.
            tmp = 0xFFFF0000 & data[0];
            data[0] = tmp + UInt32.Parse(tb_packetSize.Text.ToString());
            if (ReturnStatus != (ushort)EnumErrorCode.ERROR_CODE_SUCCESS)
            {
                SphinxLib.GetErrorString(_deviceInfo.Cam_nr, ReturnStatus, out strErrMsg);
                throw new Exception("Error GEVReadRegister[ 0x" + address.ToString("X") + " ] : " + strErrMsg);
            }

            ReturnStatus = SphinxLib.WriteRegister(_deviceInfo.Cam_nr, address, 1, data);
            if (ReturnStatus != (ushort)EnumErrorCode.ERROR_CODE_SUCCESS)
            {
                SphinxLib.GetErrorString(_deviceInfo.Cam_nr, ReturnStatus, out strErrMsg);
                throw new Exception("Error GEVWriteRegister[ 0x" + address.ToString("X") + " ] : " + strErrMsg);
            }

            //GevSCPD
            address = 0xD08;
            // The delay text is written unchanged as one 32-bit word.
            data[0] = UInt32.Parse(tb_packetDelay.Text.ToString());
            ReturnStatus = SphinxLib.WriteRegister(_deviceInfo.Cam_nr, address, 1, data);
            if (ReturnStatus != (ushort)EnumErrorCode.ERROR_CODE_SUCCESS)
            {
                SphinxLib.GetErrorString(_deviceInfo.Cam_nr, ReturnStatus, out strErrMsg);
                throw new Exception("Error GEVWriteRegister[ 0x" + address.ToString("X") + " ] : " + strErrMsg);
            }
        }

        /// <summary>
        /// Reads the heartbeat flag, heartbeat timeout, packet size, packet delay and user-set
        /// selector in that order and shows each in its control. A failed read throws at once, so
        /// the controls for earlier registers are already updated and the later ones keep their old
        /// contents.
        /// </summary>
        private void LoadRegister()
        {
            UInt16 ReturnStatus = (ushort)EnumErrorCode.ERROR_CODE_SUCCESS;
            string strErrMsg;
            UInt32 address = 0x10000;
            UInt32[] data = new UInt32[1];

            ReturnStatus = SphinxLib.ReadRegister(_deviceInfo.Cam_nr, address, 1, data);
            if (ReturnStatus != (ushort)EnumErrorCode.ERROR_CODE_SUCCESS)
            {
                SphinxLib.GetErrorString(_deviceInfo.Cam_nr, ReturnStatus, out strErrMsg);
                throw new Exception("Error GEVReadRegister[ 0x" + address.ToString("X") + " ] : " + strErrMsg);
            }

            // 0 checks the heartbeat box, and any other value clears it.
            if (data[0] == 0)
            {
                chk_heartbeatDisable.IsChecked = true;
            }
            else
            {
                chk_heartbeatDisable.IsChecked = false;
            }

            address = 0x940;
            ReturnStatus = SphinxLib.ReadRegister(_deviceInfo.Cam_nr, address, 1, data);
            if (ReturnStatus != (ushort)EnumErrorCode.ERROR_CODE_SUCCESS)
            {
                SphinxLib.GetErrorString(_deviceInfo.Cam_nr, ReturnStatus, out strErrMsg);
                throw new Exception("Error GEVReadRegister[ 0x" + address.ToString("X") + " ] : " + strErrMsg);
            }
            tb_heartbeatTimeout.Text = data[0].ToString();

            address = 0xD04;
            ReturnStatus = SphinxLib.ReadRegister(_deviceInfo.Cam_nr, address, 1, data);
            if (ReturnStatus != (ushort)EnumErrorCode.ERROR_CODE_SUCCESS)
            {
                SphinxLib.GetErrorString(_deviceInfo.Cam_nr, ReturnStatus, out strErrMsg);
                throw new Exception("Error GEVReadRegister[ 0x" + address.ToString("X") + " ] : " + strErrMsg);
            }
            UInt32 capturePacketSize;
            // Only the lower 16 bits hold the packet size; SaveRegister preserves the upper bits
            // when it writes.
            capturePacketSize = 0x0000FFFF & data[0];
            tb_packetSize.Text = capturePacketSize.ToString();

            // If the text changed above, tb_packetSize_TextChanged has already matched the radios.
            // Here they are cleared and matched again, and a size other than 1436, 2048, 4096 or
            // 8192 leaves none checked.
            rb_packetSizeDefault.IsChecked = false;
            rb_packetSize2K.IsChecked = false;
            rb_packetSize4K.IsChecked = false;
            rb_packetSize8K.IsChecked = false;

            switch (capturePacketSize)
            {
                case 1436:
                    rb_packetSizeDefault.IsChecked = true;
                    break;
                case 2048:
                    rb_packetSize2K.IsChecked = true;
                    break;
                case 4096:
                    rb_packetSize4K.IsChecked = true;
                    break;
                case 8192:
                    rb_packetSize8K.IsChecked = true;
                    break;
            }

            address = 0xD08;
            ReturnStatus = SphinxLib.ReadRegister(_deviceInfo.Cam_nr, address, 1, data);
            if (ReturnStatus != (ushort)EnumErrorCode.ERROR_CODE_SUCCESS)
            {
                SphinxLib.GetErrorString(_deviceInfo.Cam_nr, ReturnStatus, out strErrMsg);
                throw new Exception("Error GEVReadRegister[ 0x" + address.ToString("X") + " ] : " + strErrMsg);
            }
            tb_packetDelay.Text = data[0].ToString();

            // UserSetSelector
            address = 0xB078;
            ReturnStatus = SphinxLib.ReadRegister(_deviceInfo.Cam_nr, address, 1, data);
            if (ReturnStatus != (ushort)EnumErrorCode.ERROR_CODE_SUCCESS)
            {
                SphinxLib.GetErrorString(_deviceInfo.Cam_nr, ReturnStatus, out strErrMsg);
                throw new Exception("Error GEVReadRegister[ 0x" + address.ToString("X") + " ] : " + strErrMsg);
            }
            // The register value is used directly as the combo index. When isOpen is true and the
            // index changes, the selection handler runs and writes the same index back to 0xB078.
            cb_userSetSelector.SelectedIndex = (int)data[0];
            // Index 0 disables the user-set save and import buttons; any other index enables them.
            switch (cb_userSetSelector.SelectedIndex)
            {
                case 0:
                    btn_userSetSave.IsEnabled = false;
                    btn_userSetImport.IsEnabled = false;
                    break;
                default:
                    btn_userSetSave.IsEnabled = true;
                    btn_userSetImport.IsEnabled = true;
                    break;
            }
        }

        /// <summary>
        /// Writes the chosen index to 0xB078 and updates the save and import buttons. A failed
        /// write is shown, and the combo box keeps the new selection.
        /// </summary>
        private void cb_userSetSelector_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!isOpen) return;

            try
            {
                UInt16 ReturnStatus = (ushort)EnumErrorCode.ERROR_CODE_SUCCESS;
                string strErrMsg;
                UInt32[] data = new UInt32[1];

                // With no selection the index is -1, so data[0] keeps 0 and 0 is written.
                if (cb_userSetSelector.SelectedIndex >= 0)
                    data[0] = (UInt32)cb_userSetSelector.SelectedIndex;

                UInt32 address = 0xB078;
                ReturnStatus = SphinxLib.WriteRegister(_deviceInfo.Cam_nr, address, 1, data);
                if (ReturnStatus != (ushort)EnumErrorCode.ERROR_CODE_SUCCESS)
                {
                    SphinxLib.GetErrorString(_deviceInfo.Cam_nr, ReturnStatus, out strErrMsg);
                    throw new Exception("Error GEVWriteRegister[ 0x" + address.ToString("X") + " ] : " + strErrMsg);
                }

                // Only indexes 0 to 3 change the buttons; any other index leaves them as they
                // were.
                switch (cb_userSetSelector.SelectedIndex)
                {
                    case 0:
                        btn_userSetSave.IsEnabled = false;
                        btn_userSetImport.IsEnabled = false;
                        break;
                    case 1:
                    case 2:
                    case 3:
                        btn_userSetSave.IsEnabled = true;
                        btn_userSetImport.IsEnabled = true;
                        break;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Writes 1 to 0xB07C through UserSetLoad, then rereads the registers so the controls show
        /// the camera's new values. If the write fails, LoadRegister is skipped.
        /// </summary>
        private void btn_userSetLoad_Click(object sender, RoutedEventArgs e)
        {
            if (!isOpen) return;

            try
            {
                UserSetLoad();
                LoadRegister();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// SaveRegister runs first, so the values on the form reach the camera before UserSetSave
        /// writes 1 to 0xB080. If SaveRegister throws, UserSetSave does not run.
        /// </summary>
        private void btn_userSetSave_Click(object sender, RoutedEventArgs e)
        {
            if (!isOpen) return;

            try
            {
                SaveRegister();
                UserSetSave();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Runs the same steps as the load button and then exports. The file therefore holds the
        /// registers as they read after 1 is written to 0xB07C, not the unsaved values on the form.
        /// </summary>
        private void btn_userSetExport_Click(object sender, RoutedEventArgs e)
        {
            if (!isOpen) return;

            try
            {
                UserSetLoad();
                LoadRegister();
                UserSetExport();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        private void btn_userSetImport_Click(object sender, RoutedEventArgs e)
        {
            if (!isOpen) return;

            try
            {
                // UserSetImport shows its own errors. The save runs only when the import
                // completed, so a cancelled or failed import leaves the slot as it was.
                if (!UserSetImport()) return;
                UserSetSave();
                // Refreshes the controls from the registers the import has just written.
                LoadRegister();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Writes 1 to 0xB07C and throws with the library's message if the status is not success.
        /// </summary>
        private void UserSetLoad()
        {
            UInt16 ReturnStatus = (ushort)EnumErrorCode.ERROR_CODE_SUCCESS;
            string strErrMsg;
            UInt32[] data = new UInt32[1];
            UInt32 address;

            data[0] = 1;
            address = 0xB07C;
            ReturnStatus = SphinxLib.WriteRegister(_deviceInfo.Cam_nr, address, 1, data);
            if (ReturnStatus != (ushort)EnumErrorCode.ERROR_CODE_SUCCESS)
            {
                SphinxLib.GetErrorString(_deviceInfo.Cam_nr, ReturnStatus, out strErrMsg);
                throw new Exception("Error GEVWriteRegister[ 0x" + address.ToString("X") + " ] : " + strErrMsg);
            }
        }

        /// <summary>
        /// Writes 1 to 0xB080; a non-success status throws with the library's message.
        /// </summary>
        private void UserSetSave()
        {
            UInt16 ReturnStatus = (ushort)EnumErrorCode.ERROR_CODE_SUCCESS;
            string strErrMsg;
            UInt32[] data = new UInt32[1];
            UInt32 address;

            data[0] = 1;
            address = 0xB080;
            ReturnStatus = SphinxLib.WriteRegister(_deviceInfo.Cam_nr, address, 1, data);
            if (ReturnStatus != (ushort)EnumErrorCode.ERROR_CODE_SUCCESS)
            {
                SphinxLib.GetErrorString(_deviceInfo.Cam_nr, ReturnStatus, out strErrMsg);
                throw new Exception("Error GEVReadRegister[ 0x" + address.ToString("X") + " ] : " + strErrMsg);
            }
        }

        /// <summary>
        /// Shared Checked handler of the four packet-size radio buttons, keyed on the button's
        /// content text. When the text changes, tb_packetSize_TextChanged rechecks the matching
        /// button. Content other than the four listed strings changes nothing.
        /// </summary>
        private void rb_packetSize_Checked(object sender, RoutedEventArgs e)
        {
            RadioButton tmp = sender as RadioButton;

            // Only a button that is now checked sets the text.
            if (tmp.IsChecked == false) return;

            switch (tmp.Content.ToString())
            {
                case "Default":
                    tb_packetSize.Text = "1436";
                    break;
                case "2K":
                    tb_packetSize.Text = "2048";
                    break;
                case "4K":
                    tb_packetSize.Text = "4096";
                    break;
                case "8K":
                    tb_packetSize.Text = "8192";
                    break;
            }
        }

        /// <summary>
        /// Clears all four radios, then checks the one whose size equals the text exactly: "2048"
        /// checks 2K, but "02048" or "2048 " leaves none checked. It also runs when code sets the
        /// text, as in LoadRegister and SaveRegister.
        /// </summary>
        private void tb_packetSize_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox tmp = sender as TextBox;

            rb_packetSizeDefault.IsChecked = false;
            rb_packetSize2K.IsChecked = false;
            rb_packetSize4K.IsChecked = false;
            rb_packetSize8K.IsChecked = false;

            switch (tmp.Text)
            {
                case "1436":
                    rb_packetSizeDefault.IsChecked = true;
                    break;
                case "2048":
                    rb_packetSize2K.IsChecked = true;
                    break;
                case "4096":
                    rb_packetSize4K.IsChecked = true;
                    break;
                case "8192":
                    rb_packetSize8K.IsChecked = true;
                    break;
            }

        }

        /// <summary>
        /// Asks for a file name, reads the listed registers into xmlDataList and saves them as XML.
        /// If the dialog is cancelled, the path stays empty: the registers are still read, the save
        /// on the empty path throws, and the error is shown here rather than passed to the caller.
        /// </summary>
        private void UserSetExport()
        {
            string path = "";

            using (System.Windows.Forms.SaveFileDialog saveFileDialog = new System.Windows.Forms.SaveFileDialog())
            {
                saveFileDialog.Filter = "xml files (*.xml)|*.xml";
                saveFileDialog.FilterIndex = 1;
                saveFileDialog.RestoreDirectory = true;

                if (saveFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    path = saveFileDialog.FileName;
                }
            }

            xmlDataList.Clear();
            try
            {
                // The call order becomes the order of the Parameter elements, and therefore the
                // order in which import writes them. BinningVertical precedes Height, so on import
                // the binning check in SetIntRegister for Height sees the binning value already
                // written from the file. A register whose read fails is left out of the file
                // without an error.
                GetStrRegister("DeviceUserID", 0x00E8);
                GetIntRegister("Width", 0xA004);
                GetIntRegister("BinningVertical", 0xB000);
                GetIntRegister("Height", 0xA008);
                GetIntRegister("OffsetX", 0xA00C);
                GetIntRegister("OffsetY", 0xA010);
                GetEnumRegister("PixelFormat", 0xA018);
                GetEnumRegister("TestPattern", 0xB004);
                GetEnumRegister("AcquisitionMode", 0xA028);
                GetIntRegister("AcquisitionFrameCount", 0xA02C);
                GetEnumRegister("TriggerMode", 0xC080);
                GetEnumRegister("TriggerSource", 0xC088);
                GetEnumRegister("TriggerActivation", 0xC08C);
                GetFloatRegister("TriggerDelay", 0xC090);
                GetIntRegister("TransferDelay", 0xF020);
                GetEnumRegister("ExposureMode", 0xB01C);
                GetFloatRegister("ExposureTime", 0xA030);
                GetEnumRegister("ExposureAuto", 0xA038);
                GetIntRegister("AutoExposureTarget", 0xC800);
                GetEnumRegister("AcquisitionFrameRateEnable", 0xE020);
                GetFloatRegister("AcquisitionFrameRate", 0xE030);
                GetFloatRegister("LineDebouncerTime", 0xA810);
                // The second argument here is a line index, not an address. GetEnumRegister stores
                // it as the value of "LineSelector" with address 0, without reading the register,
                // and on import SetEnumRegister skips address 0.
                GetEnumRegister("LineSelector", 0x0);
                // LineInverter is exported twice, at 0xD004 after LineSelector 0 and at 0xD014
                // after LineSelector 1, so each value follows the selector entry carrying its line
                // index.
                GetBoolRegister("LineInverter", 0xD004);
                GetEnumRegister("LineSelector", 0x1);
                GetBoolRegister("LineInverter", 0xD014);
                GetEnumRegister("LineSource", 0xD01C);
                GetBoolRegister("UserOutputValue", 0xD200);
                GetFloatRegister("TimerDuration", 0xC060);
                GetFloatRegister("TimerDelay", 0xC064);
                GetIntRegister("GainRaw", 0xC400);
                GetEnumRegister("GainAuto", 0xA034);
                GetIntRegister("BlackLevelRaw", 0xC500);
                GetIntRegister("GevHeartbeatTimeout", 0x0940);
                GetBoolRegister("GevGVCPHeartbeatDisable", 0x10000);
                GetIntRegister("GevSCPD", 0x0D08);
                // UserSetSelector is the last entry, so on import it is written after every other
                // value.
                GetEnumRegister("UserSetSelector", 0xB078);

                SaveXML(path);

                // Reached only after SaveXML succeeds; the message begins with the combo box text.
                MessageBox.Show(cb_userSetSelector.Text + " Export Complte.", "Information", MessageBoxButton.OK, MessageBoxImage.Information);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
        /// <summary>
        /// Returns true only when the file loaded and every entry was written. Errors, including
        /// the one from a cancelled dialog, are shown here and give false.
        /// </summary>
        private bool UserSetImport()
        {
            string path = "";

            using (System.Windows.Forms.OpenFileDialog openFileDialog = new System.Windows.Forms.OpenFileDialog())
            {
                openFileDialog.Filter = "xml files (*.xml)|*.xml";
                openFileDialog.FilterIndex = 1;
                openFileDialog.RestoreDirectory = true;

                if (openFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    path = openFileDialog.FileName;
                }
            }

            // If the dialog is cancelled, path stays empty and xmlDocument.Load throws. The error
            // is reported below, nothing is written to the camera, and false is returned.
            xmlDataList.Clear();
            try
            {
                LoadXML(path);

                // Entries are written in file order, and writes done before a failure are not
                // undone. A type other than the five listed is skipped without an error.
                foreach (XmlData data in xmlDataList)
                {
                    switch (data.type)
                    {
                        case "STRING":
                            SetStrRegister(data);
                            break;
                        case "INTEGER":
                            SetIntRegister(data);
                            break;
                        case "ENUM":
                            SetEnumRegister(data);
                            break;
                        case "FLOAT":
                            SetFloatRegister(data);
                            break;
                        case "BOOL":
                            SetBoolRegister(data);
                            break;
                    }
                }

                MessageBox.Show(cb_userSetSelector.Text + " Import Complte.", "Information", MessageBoxButton.OK, MessageBoxImage.Information);
                return true;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                return false;
            }
        }

        /// <summary>
        /// Reads 16 bytes of device memory at the address and stores the converted text as a STRING
        /// entry whose length is one more than the text, so "Cam1" is stored with length 5. A
        /// failed read returns without adding an entry.
        /// </summary>
        private void GetStrRegister(string registerName, UInt32 address)
        {
            UInt16 ReturnStatus = (ushort)EnumErrorCode.ERROR_CODE_SUCCESS;
            byte[] data = new byte[16];

            ReturnStatus = SphinxLib.ReadMemory(_deviceInfo.Cam_nr, address, 16, data);
            if (ReturnStatus != (ushort)EnumErrorCode.ERROR_CODE_SUCCESS) return;

            String value = MainWindow.ByteToString(data);

            xmlDataList.Add(new XmlData
            {
                name = registerName,
                type = "STRING",
                address = address,
                value = value,
                length = value.Length + 1,
                option = 0
            });
        }

        /// <summary>
        /// Adds an INTEGER entry of length 4. Three names are stored as 0 without a read, two take
        /// a bit field out of the word read, and every other name stores the whole word. A failed
        /// read returns without adding an entry.
        /// </summary>
        private void GetIntRegister(string registerName, UInt32 address)
        {
            UInt16 ReturnStatus = (ushort)EnumErrorCode.ERROR_CODE_SUCCESS;
            UInt32[] data = new UInt32[1];
            UInt32 value = 0;

            switch (registerName)
            {
                case "LUTIndex":
                case "GevInterfaceSelector":
                case "GevStreamChannelSelector":
                    value = 0;
                    break;
                case "GevMCPHostPort":
                    ReturnStatus = SphinxLib.ReadRegister(_deviceInfo.Cam_nr, address, 1, data);
                    if (ReturnStatus != (ushort)EnumErrorCode.ERROR_CODE_SUCCESS) return;

                    // Keeps the lower 16 bits, so 0x12345678 gives 0x5678.
                    value = 0x0000FFFF & data[0];
                    break;
                case "GevSCPInterfaceIndex":
                    ReturnStatus = SphinxLib.ReadRegister(_deviceInfo.Cam_nr, address, 1, data);
                    if (ReturnStatus != (ushort)EnumErrorCode.ERROR_CODE_SUCCESS) return;

                    // Takes bits 16 to 19, so 0x00030000 gives 3.
                    value = (0x000F0000 & data[0]) >> 16;
                    break;
                default:
                    ReturnStatus = SphinxLib.ReadRegister(_deviceInfo.Cam_nr, address, 1, data);
                    if (ReturnStatus != (ushort)EnumErrorCode.ERROR_CODE_SUCCESS) return;

                    value = data[0];
                    break;
            }

            xmlDataList.Add(new XmlData
            {
                name = registerName,
                type = "INTEGER",
                address = address,
                value = value,
                length = 4,
                option = 0
            });
        }

        /// <summary>
        /// Adds an ENUM entry of length 4 holding the register word for ordinary names. A failed
        /// read returns without adding an entry.
        /// </summary>
        private void GetEnumRegister(string registerName, UInt32 address)
        {
            UInt16 ReturnStatus = (ushort)EnumErrorCode.ERROR_CODE_SUCCESS;
            UInt32[] data = new UInt32[1];
            UInt32 value = 0;

            // The selector names are exported with the index passed in place of the address as
            // their value and with address 0, without reading the register, so the file records
            // which index the following entries belong to, and import writes nothing for them.
            switch (registerName)
            {
                case "TriggerSelector":
                case "UserOutputSelector":
                case "TimerSelector":
                case "GainSelector":
                case "BlackLevelSelector":
                case "GevSupportedOptionSelector":
                case "LineSelector":
                    value = address;
                    address = 0;
                    break;
                default:
                    ReturnStatus = SphinxLib.ReadRegister(_deviceInfo.Cam_nr, address, 1, data);
                    if (ReturnStatus != (ushort)EnumErrorCode.ERROR_CODE_SUCCESS) return;

                    value = data[0];
                    break;
            }

            xmlDataList.Add(new XmlData
            {
                name = registerName,
                type = "ENUM",
                address = address,
                value = value,
                length = 4,
                option = 0
            });
        }
        /// <summary>
        /// Converts the register word to a value and adds a FLOAT entry rounded to six decimals.
        /// The five time names scale the word by the value read from 0xE038 into freq, the frame
        /// rate divides freq by the word, GainAbs divides the word read from 0xC400 by 65536, and
        /// other names store the word as it is.
        /// </summary>
        private void GetFloatRegister(string registerName, UInt32 address)
        {
            UInt16 ReturnStatus = (ushort)EnumErrorCode.ERROR_CODE_SUCCESS;
            UInt32[] data = new UInt32[1];
            double value = 0;
            UInt32[] freq = new UInt32[1];

            switch (registerName)
            {
                case "ExposureTime":
                case "TriggerDelay":
                case "LineDebouncerTime":
                case "TimerDuration":
                case "TimerDelay":
                    SphinxLib.ReadRegister(_deviceInfo.Cam_nr, 0xE038, 1, freq);
                    ReturnStatus = SphinxLib.ReadRegister(_deviceInfo.Cam_nr, address, 1, data);
                    if (ReturnStatus != (ushort)EnumErrorCode.ERROR_CODE_SUCCESS) return;

                    // Each count is worth 1e6 / freq: with freq at 25,000,000, a word of 250 gives
                    // 250 × 0.04 = 10.
                    value = data[0] * (1e6 / freq[0]);
                    break;
                case "AcquisitionFrameRate":
                    SphinxLib.ReadRegister(_deviceInfo.Cam_nr, 0xE038, 1, freq);
                    ReturnStatus = SphinxLib.ReadRegister(_deviceInfo.Cam_nr, address, 1, data);
                    if (ReturnStatus != (ushort)EnumErrorCode.ERROR_CODE_SUCCESS) return;

                    // With freq at 25,000,000, a word of 1,000,000 gives 25,000,000 / 1,000,000 =
                    // 25.
                    value = (double)freq[0] / data[0];
                    break;
                case "GainAbs":
                    // Reads 0xC400 whatever address was passed, while the entry still records the
                    // passed address. A word of 131072 gives 131072 / 65536 = 2.
                    ReturnStatus = SphinxLib.ReadRegister(_deviceInfo.Cam_nr, 0xC400, 1, data);
                    if (ReturnStatus != (ushort)EnumErrorCode.ERROR_CODE_SUCCESS) return;

                    value = data[0] / 65536d;
                    break;
                default:
                    ReturnStatus = SphinxLib.ReadRegister(_deviceInfo.Cam_nr, address, 1, data);
                    if (ReturnStatus != (ushort)EnumErrorCode.ERROR_CODE_SUCCESS) return;

                    value = data[0];
                    break;
            }

            xmlDataList.Add(new XmlData
            {
                name = registerName,
                type = "FLOAT",
                address = address,
                value = Math.Round(value, 6),
                length = 4,
                option = 0
            });
        }

        /// <summary>
        /// Adds a BOOL entry of length 4. The two IP configuration names take a single bit; other
        /// names store the whole word, so a value other than 0 or 1 is kept as read. A failed read
        /// returns without adding an entry.
        /// </summary>
        private void GetBoolRegister(string registerName, UInt32 address)
        {
            UInt16 ReturnStatus = (ushort)EnumErrorCode.ERROR_CODE_SUCCESS;
            UInt32[] data = new UInt32[1];
            UInt32 value = 0;

            switch (registerName)
            {
                case "GevCurrentIPConfigurationDHCP":
                    ReturnStatus = SphinxLib.ReadRegister(_deviceInfo.Cam_nr, address, 1, data);
                    if (ReturnStatus != (ushort)EnumErrorCode.ERROR_CODE_SUCCESS) return;

                    // Bit 1: a word of 0x3 gives 1 here and 1 for PersistentIP, and 0x2 gives 1
                    // here and 0 there.
                    value = (0x00000002 & data[0]) >> 1;
                    break;
                case "GevCurrentIPConfigurationPersistentIP":
                    ReturnStatus = SphinxLib.ReadRegister(_deviceInfo.Cam_nr, address, 1, data);
                    if (ReturnStatus != (ushort)EnumErrorCode.ERROR_CODE_SUCCESS) return;

                    value = 0x00000001 & data[0];
                    break;
                default:
                    ReturnStatus = SphinxLib.ReadRegister(_deviceInfo.Cam_nr, address, 1, data);
                    if (ReturnStatus != (ushort)EnumErrorCode.ERROR_CODE_SUCCESS) return;

                    value = data[0];
                    break;
            }

            xmlDataList.Add(new XmlData
            {
                name = registerName,
                type = "BOOL",
                address = address,
                value = value,
                length = 4,
                option = 0
            });
        }

        /// <summary>
        /// Writes the text back to 16 bytes of device memory and skips entries at address 0.
        /// </summary>
        private void SetStrRegister(XmlData xmlData)
        {
            if (xmlData.address == 0x00)
                return;

            UInt16 ReturnStatus = (ushort)EnumErrorCode.ERROR_CODE_SUCCESS;
            string strErrMsg;
            String data = (string)xmlData.value;

            // A failed write in any Set*Register method throws, and that ends the import. A
            // string shorter than 16 characters is padded with NULs, so the buffer covers the
            // length passed.
            ReturnStatus = SphinxLib.WriteMemory(_deviceInfo.Cam_nr, xmlData.address, 16, Encoding.Default.GetBytes(data.PadRight(16, '\0')));
            if (ReturnStatus != (ushort)EnumErrorCode.ERROR_CODE_SUCCESS)
            {
                SphinxLib.GetErrorString(_deviceInfo.Cam_nr, ReturnStatus, out strErrMsg);
                throw new Exception("Error GEVWriteMemory[ 0x" + xmlData.address.ToString("X") + " ] : " + strErrMsg);
            }
        }

        /// <summary>
        /// Parses the entry's value text as an unsigned integer and writes it. Entries at address 0
        /// are skipped, and text that does not parse throws, which ends the import.
        /// </summary>
        private void SetIntRegister(XmlData xmlData)
        {
            if (xmlData.address == 0x00)
                return;

            UInt16 ReturnStatus = (ushort)EnumErrorCode.ERROR_CODE_SUCCESS;
            string strErrMsg;
            UInt32[] data = new UInt32[1];
            data[0] = Convert.ToUInt32(xmlData.value);

            switch (xmlData.name)
            {
                // If 0xB000, exported as BinningVertical, reads 2, Height is halved before the
                // write, so 960 in the file is written as 480. The register is read on each call,
                // so it reflects what the import wrote for BinningVertical earlier in the file.
                case "Height":
                    UInt32[] tmp = new UInt32[1];
                    ReturnStatus = SphinxLib.ReadRegister(_deviceInfo.Cam_nr, 0xB000, 1, tmp);
                    if (tmp[0] == 2) data[0] = data[0] / 2;
                    break;
            }

            ReturnStatus = SphinxLib.WriteRegister(_deviceInfo.Cam_nr, xmlData.address, 1, data);
            if (ReturnStatus != (ushort)EnumErrorCode.ERROR_CODE_SUCCESS)
            {
                SphinxLib.GetErrorString(_deviceInfo.Cam_nr, ReturnStatus, out strErrMsg);
                throw new Exception("Error GEVWriteRegister[ 0x" + xmlData.address.ToString("X") + " ] : " + strErrMsg);
            }
        }

        /// <summary>
        /// Writes the entry's value as one word. Selector entries were exported with address 0 and
        /// are skipped here, so the selector indexes in the file are never written.
        /// </summary>
        private void SetEnumRegister(XmlData xmlData)
        {
            if (xmlData.address == 0x00)
                return;

            UInt16 ReturnStatus = (ushort)EnumErrorCode.ERROR_CODE_SUCCESS;
            string strErrMsg;
            UInt32[] data = new UInt32[1];
            data[0] = Convert.ToUInt32(xmlData.value);

            ReturnStatus = SphinxLib.WriteRegister(_deviceInfo.Cam_nr, xmlData.address, 1, data);
            if (ReturnStatus != (ushort)EnumErrorCode.ERROR_CODE_SUCCESS)
            {
                SphinxLib.GetErrorString(_deviceInfo.Cam_nr, ReturnStatus, out strErrMsg);
                throw new Exception("Error GEVWriteRegister[ 0x" + xmlData.address.ToString("X") + " ] : " + strErrMsg);
            }
        }

        /// <summary>
        /// Turns the value text back into a register word by inverting the conversions in
        /// GetFloatRegister, reading freq from 0xE038 again for the time and frame rate names.
        /// Convert.ToUInt32 rounds to the nearest integer and throws on a negative or too large
        /// result.
        /// </summary>
        private void SetFloatRegister(XmlData xmlData)
        {
            UInt16 ReturnStatus = (ushort)EnumErrorCode.ERROR_CODE_SUCCESS;
            string strErrMsg;
            UInt32[] data = new UInt32[1];
            // SaveXML wrote the value text in the current culture's number format, and it is
            // parsed the same way here.
            Double value = Convert.ToDouble(xmlData.value);

            UInt32[] freq = new UInt32[1];

            switch (xmlData.name)
            {
                case "ExposureTime":
                case "TriggerDelay":
                case "LineDebouncerTime":
                case "TimerDuration":
                case "TimerDelay":
                    SphinxLib.ReadRegister(_deviceInfo.Cam_nr, 0xE038, 1, freq);
                    // With freq at 25,000,000, a value of 10 becomes 10 / 0.04 = 250.
                    data[0] = Convert.ToUInt32(value / (1e6 / freq[0]));
                    break;
                case "AcquisitionFrameRate":
                    SphinxLib.ReadRegister(_deviceInfo.Cam_nr, 0xE038, 1, freq);
                    // With freq at 25,000,000, a rate of 25 becomes 25,000,000 / 25 = 1,000,000.
                    data[0] = Convert.ToUInt32(freq[0] / value);
                    break;
                case "GainAbs":
                    // A value of 2 becomes 2 × 65536 = 131072.
                    data[0] = Convert.ToUInt32(value * 65536);
                    break;
            }
            
            ReturnStatus = SphinxLib.WriteRegister(_deviceInfo.Cam_nr, xmlData.address, 1, data);
            if (ReturnStatus != (ushort)EnumErrorCode.ERROR_CODE_SUCCESS)
            {
                SphinxLib.GetErrorString(_deviceInfo.Cam_nr, ReturnStatus, out strErrMsg);
                throw new Exception("Error GEVWriteRegister[ 0x" + xmlData.address.ToString("X") + " ] : " + strErrMsg);
            }
        }

        /// <summary>
        /// Writes the entry's value as one word and skips entries at address 0.
        /// </summary>
        private void SetBoolRegister(XmlData xmlData)
        {
            if (xmlData.address == 0x00)
                return;

            UInt16 ReturnStatus = (ushort)EnumErrorCode.ERROR_CODE_SUCCESS;
            string strErrMsg;
            UInt32[] data = new UInt32[1];
            data[0] = Convert.ToUInt32(xmlData.value);

            ReturnStatus = SphinxLib.WriteRegister(_deviceInfo.Cam_nr, xmlData.address, 1, data);
            if (ReturnStatus != (ushort)EnumErrorCode.ERROR_CODE_SUCCESS)
            {
                SphinxLib.GetErrorString(_deviceInfo.Cam_nr, ReturnStatus, out strErrMsg);
                throw new Exception("Error GEVWriteRegister[ 0x" + xmlData.address.ToString("X") + " ] : " + strErrMsg);
            }
        }

        /// <summary>
        /// Builds a UTF-8 XML document with a Device root whose DeviceName attribute is the device
        /// name, plus one Parameter element per list entry holding addr, value, len and option. It
        /// then saves the document to path, replacing any existing file.
        /// </summary>
        private void SaveXML(string path)
        {
            XmlDocument xmlDocument = new XmlDocument();

            XmlDeclaration xmlDeclaration = xmlDocument.CreateXmlDeclaration("1.0", null, null);
            xmlDeclaration.Encoding = "UTF-8";
            XmlElement root = xmlDocument.DocumentElement;
            // DocumentElement is still null here, so the declaration becomes the first node.
            xmlDocument.InsertBefore(xmlDeclaration, root);

            XmlNode device = xmlDocument.CreateElement("Device");
            XmlAttribute deviceName = xmlDocument.CreateAttribute("DeviceName");
            deviceName.Value = _deviceInfo.Name;
            device.Attributes.Append(deviceName);
            xmlDocument.AppendChild(device);

            foreach (XmlData data in xmlDataList)
            {
                XmlNode parameter = xmlDocument.CreateElement("Parameter");

                XmlAttribute parameterName = xmlDocument.CreateAttribute("Name");
                parameterName.Value = data.name;
                parameter.Attributes.Append(parameterName);

                XmlAttribute type = xmlDocument.CreateAttribute("type");
                type.Value = data.type;
                parameter.Attributes.Append(type);

                device.AppendChild(parameter);

                XmlNode address = xmlDocument.CreateElement("addr");
                // X4 pads to at least four hex digits: 0xE8 is written as 0x00E8 and 0x10000 as
                // 0x10000. LoadXML parses it back in base 16, which accepts the 0x prefix.
                address.InnerText = "0x" + data.address.ToString("X4");
                parameter.AppendChild(address);

                XmlNode value = xmlDocument.CreateElement("value");
                // For exported entries, value is a string, an integer or a rounded double;
                // ToString uses the current culture.
                value.InnerText = data.value.ToString();
                parameter.AppendChild(value);

                XmlNode length = xmlDocument.CreateElement("len");
                length.InnerText = data.length.ToString();
                parameter.AppendChild(length);

                XmlNode option = xmlDocument.CreateElement("option");
                option.InnerText = data.option.ToString();
                parameter.AppendChild(option);
            }
            xmlDocument.Save(path);
        }
        /// <summary>
        /// Reads a file written by SaveXML into xmlDataList, keeping each value as text for the
        /// Set*Register methods to convert. The file's DeviceName must equal the device name,
        /// otherwise it throws before any entry is added.
        /// </summary>
        private void LoadXML(string path)
        {
            XmlDocument xmlDocument = new XmlDocument();
            // A null resolver keeps the load from fetching external resources that the file refers
            // to.
            xmlDocument.XmlResolver = null;

            // Load runs outside the try, so a missing file or malformed XML reaches UserSetImport
            // as its own exception.
            xmlDocument.Load(path);
            try
            {
                XmlNode deviceNode = xmlDocument.SelectSingleNode("Device");
                // A file without a Device root or without a DeviceName attribute throws a
                // NullReferenceException here, which is rewrapped below.
                if (_deviceInfo.Name != deviceNode.Attributes.GetNamedItem("DeviceName").Value)
                    throw new Exception("The information of the camera and the xml file is not the same.");

                XmlNodeList paramNodeList = deviceNode.SelectNodes("Parameter");
                foreach (XmlNode paramNode in paramNodeList)
                {
                    xmlDataList.Add(new XmlData
                    {
                        name = paramNode.Attributes.GetNamedItem("Name").Value,
                        type = paramNode.Attributes.GetNamedItem("type").Value,
                        address = Convert.ToUInt32(paramNode.SelectSingleNode("addr").InnerText, 16),
                        value = paramNode.SelectSingleNode("value").InnerText,
                        length = Convert.ToInt32(paramNode.SelectSingleNode("len").InnerText),
                        option = Convert.ToInt32(paramNode.SelectSingleNode("option").InnerText)
                    });
                }
            }
            catch (Exception ex)
            {
                // Rethrows with the same message and the original exception as the inner one, so
                // UserSetImport shows the same text.
                throw new Exception(ex.Message, ex);
            }
        }
    }
}
