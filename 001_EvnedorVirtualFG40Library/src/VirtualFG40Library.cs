using System;
using System.Runtime.InteropServices;
using System.Text;

namespace Evnedor.VirtualFG40Library
{
    //=====================================================
    //== Define Function ==================================
    //=====================================================
    public class VirtualFG40Library    //--- 20/12/18 modify ----------------
    {
        //=====================================================
        //== Event =============================================
        //=====================================================

        /// <summary>
        /// A new fabricated image from the virtual device is received
        /// </summary>
        public const int EVENT_NEW_IMAGE = (0);

        /// <summary>
        /// Image grab is failed by specific reason.
        /// </summary>
        public const int EVENT_GRAB_ERROR = (1);

        /// <summary>
        /// The exposure has been ended and the device module is outputting video data to the physical transmission media
        /// </summary>
        public const int EVENT_EXPOSURE_END = (16);

        /// <summary>
        /// Device has disconnected.
        /// </summary>
        public const int EVENT_DEVICE_DISCONNECT = (32);

        //=====================================================
        //== Return  ==========================================
        //=====================================================

        /// <summary>
        /// No error.
        /// </summary>
        public const int MCAM_ERR_SUCCESS = (0);

        /// <summary>
        /// Unspecified error.
        /// </summary>
        public const int MCAM_ERR_ERROR = (-1001);

        /// <summary>
        /// Function or Object has not been initialized.
        /// </summary>
        public const int MCAM_ERR_NOT_INITIALIZED = (-1002);

        /// <summary>
        /// Function not implemented.
        /// </summary>
        public const int MCAM_ERR_NOT_IMPLEMENTED = (-1003);

        /// <summary>
        /// Resource is already in use.
        /// </summary>
        public const int MCAM_ERR_RESOURCE_IN_USE = (-1004);

        /// <summary>
        /// Access permission has not.
        /// </summary>
        public const int MCAM_ERR_ACCESS_DENIED = (-1005);

        /// <summary>
        /// Handle is invalid.
        /// </summary>
        public const int MCAM_ERR_INVALID_HANDLE = (-1006);

        /// <summary>
        /// ID of device is invalid.
        /// </summary>
        public const int MCAM_ERR_INVALID_ID = (-1007);

        /// <summary>
        /// Data is not exist.
        /// </summary>
        public const int MCAM_ERR_NO_DATA = (-1008);

        /// <summary>
        /// One or more argument is invalid.
        /// </summary>
        public const int MCAM_ERR_INVALID_PARAMETER = (-1009);

        /// <summary>
        /// There are input or output error.
        /// </summary>
        public const int MCAM_ERR_IO = (-1010);

        /// <summary>
        /// Working is not complete and is overtime.
        /// </summary>
        public const int MCAM_ERR_TIMEOUT = (-1011);

        /// <summary>
        /// Working is aborted by user.
        /// </summary>
        public const int MCAM_ERR_ABORT = (-1012);

        /// <summary>
        /// Specified buffer is invalid.
        /// </summary>
        public const int MCAM_ERR_INVALID_BUFFER = (-1013);

        /// <summary>
        /// Resource is unavailable.
        /// </summary>
        public const int MCAM_ERR_NOT_AVAILABLE = (-1014);

        /// <summary>
        /// Register address is invalid.
        /// </summary>
        public const int MCAM_ERR_INVALID_ADDRESS = (-1015);

        /// <summary>
        /// Device cannot opened.
        /// </summary>
        public const int MCAM_ERR_NOT_OPEN_DEVICE = (-10000);

        /// <summary>
        /// Device is not exist.
        /// </summary>
        public const int MCAM_ERR_NO_DEVICE = (-10001);

        /// <summary>
        /// Resource is already used.
        /// </summary>
        public const int MCAM_ERR_RESOURCE_USED = (-10002);

        /// <summary>
        /// Not exist valid system.
        /// </summary>
        public const int MCAM_ERR_NO_SYSTEM = (-10003);

        /// <summary>
        /// System cannot initialized.
        /// </summary>
        public const int MCAM_ERR_NOT_OPEN_SYSTEM = (-10004);

        /// <summary>
        /// Image buffer size is invalid.
        /// </summary>
        public const int MCAM_ERR_INVALID_BUFFER_SIZE = (-10005);

        /// <summary>
        /// Parsing of the device XML was failed.
        /// </summary>
        public const int MCAM_ERR_XML_PARSE = (-10006);

        /// <summary>
        /// Linked library in external could not be found.
        /// </summary>
        public const int MCAM_ERR_EXTERNAL_LOAD_LIBRARY = (-10007);

        //========================================================
        //== Device Info ==========================================
        //========================================================


        /// <summary>
        /// ID of user defined in application.
        /// </summary>
        public const int MCAM_DEVICEINFO_USER_ID = (10000);

        /// <summary>
        /// Model name describing the device.
        /// </summary>
        public const int MCAM_DEVICEINFO_MODEL_NAME = (10001);

        /// <summary>
        /// Serial-Number assigned uniquely to the device.
        /// </summary>
        public const int MCAM_DEVICEINFO_SERIAL_NUMBER = (10002);

        /// <summary>
        /// Device version which form is defined by manufacture.
        /// </summary>
        public const int MCAM_DEVICEINFO_DEVICE_VERSION = (10003);

        /// <summary>
        /// MAC (Media Access Control) address of the device.
        /// </summary>
        public const int MCAM_DEVICEINFO_MAC_ADDRESS = (10004);

        /// <summary>
        /// IP (Internet Protocol) address of the device.
        /// </summary>
        public const int MCAM_DEVICEINFO_IP_ADDRESS = (10005);

        /// <summary>
        /// Disable for MCAM_CONTINUOUS_GRABBING.
        /// </summary>
        public const int MCAMU_CONTINUOUS_GRABBING_DISAABLE = (0);

        /// <summary>
        /// Enable for MCAM_CONTINUOUS_GRABBING.
        /// </summary>
        public const int MCAMU_CONTINUOUS_GRABBING_ENABLE = (1);

        // ------------------------------------------------------------------------------------
        // Device Control
        // ------------------------------------------------------------------------------------

        /// <summary>
        /// ID of device.
        /// </summary>
        public const string MCAM_DEVICE_ID = ("DeviceID");

        /// <summary>
        /// Name of the device manufacturer.
        /// </summary>
        public const string MCAM_DEVICE_VENDOR_NAME = ("DeviceVendorName");

        /// <summary>
        /// Name of the device model.
        /// </summary>
        public const string MCAM_DEVICE_MODEL_NAME = ("DeviceModelName");

        /// <summary>
        /// Manufacturer information about the device.
        /// </summary>
        public const string MCAM_DEVICE_MANUFACTURER_INFO = ("DeviceManufacturerInfo");

        /// <summary>
        /// OverRide version of the device.
        /// </summary>
        public const string MCAM_DEVICE_VERSION = ("DeviceVersion");

        /// <summary>
        /// Device defined name.
        /// </summary>
        public const string MCAM_DEVICE_USER_ID = ("DeviceUserID");

        /// <summary>
        /// View mode of device.
        /// </summary>
        public const string MCAM_DEVICE_SCANTYPE = ("DeviceScanType");

        // ------------------------------------------------------------------------------------
        // Image Format Control
        // ------------------------------------------------------------------------------------

        /// <summary>
        /// Width of the area retrieved from the sensor.
        /// </summary>
        public const string MCAM_WIDTH = ("Width");

        /// <summary>
        /// Height of the area retrieved from the sensor.
        /// </summary>
        public const string MCAM_HEIGHT = ("Height");

        /// <summary>
        /// Format of captured image data.
        /// </summary>
        public const string MCAM_PIXEL_FORMAT = ("PixelFormat");

        /// <summary>
        /// Maximum width of image data that produced by device.
        /// </summary>
        public const string MCAM_WIDTH_MAX = ("WidthMax");

        /// <summary>
        /// Maximum height of image data that produced by device.
        /// </summary>
        public const string MCAM_HEIGHT_MAX = ("HeightMax");

        /// <summary>
        /// Horizontal offset from the origin to the area of interest (in pixels).
        /// </summary>
        public const string MCAM_OFFSET_X = ("OffsetX");

        /// <summary>
        /// Vertical offset from the origin to the area of interest (in pixels).
        /// </summary>
        public const string MCAM_OFFSET_Y = ("OffsetY");

        /// <summary>
        /// Form for increasing sensitivity by grouping.
        /// Pixels located side by side in a horizontal array.
        /// </summary>
        public const string MCAM_BINNING_HORIZONTAL = ("BinningHorizontal");

        /// <summary>
        /// Form for increasing sensitivity by grouping.
        /// Pixels located side by side in a vertical array.
        /// </summary>
        public const string MCAM_BINNING_VERTICAL = ("BinningVertical");

        /// <summary>
        /// Select the type of test image that appears in the device.
        /// </summary>
        public const string MCAM_TEST_PATTERN = ("TestPattern");

        // ------------------------------------------------------------------------------------
        // Acquisition Control
        // ------------------------------------------------------------------------------------

        /// <summary>
        /// Start acquisition of the device.
        /// </summary>
        public const string MCAM_ACQUISITION_START = ("AcquisitionStart");

        /// <summary>
        /// Stop acquisition of the device.
        /// </summary>
        public const string MCAM_ACQUISITION_STOP = ("AcquisitionStop");

        /// <summary>
        /// Select Acquisition mode
        /// - Continuous : Acquires image continuously until Acquisition Stop command be executed.
        /// - Here is only single frame.
        /// - Single Frame : Acquires one image.
        /// - Multi Frame : Acquires multi-images by set sequence.
        /// </summary>
        public const string MCAM_ACQUISITION_MODE = ("AcquisitionMode");

        /// <summary>
        /// Number of frames to acquire in MultiFrame Acquisition mode.
        /// </summary>
        public const string MCAM_ACQUISITION_FRAME_COUNT = ("AcquisitionFrameCount");

        /// <summary>
        /// Type of signal
        /// </summary>
        public const string MCAM_TRIGGER_SELECTOR = ("TriggerSelector");

        /// <summary>
        /// This applies to the trigger chosen by MCAM_TRIGGER_SELECTOR, so write the selector
        /// first. It takes TRIGGER_MODE_OFF or TRIGGER_MODE_ON.
        /// </summary>
        public const string MCAM_TRIGGER_MODE = ("TriggerMode");

        /// <summary>
        /// This is per selected trigger. With TRIGGER_SOURCE_SOFTWARE, frames start on the
        /// MCAM_TRIGGER_SOFTWARE command. With TRIGGER_SOURCE_LINE1, they start on the input line.
        /// </summary>
        public const string MCAM_TRIGGER_SOURCE = ("TriggerSource");

        /// <summary>
        /// This is per selected trigger. It takes the TRIGGER_ACTIVATION_ edge or level entries.
        /// </summary>
        public const string MCAM_TRIGGER_ACTIVATION = ("TriggerActivation");

        /// <summary>
        /// Generates a software trigger signal to the device (Active the frame trigger).
        /// </summary>
        public const string MCAM_TRIGGER_SOFTWARE = ("TriggerSoftware");

        /// <summary>
        /// Specifies the delay in microseconds (us) as float value 
        /// to apply after a Frame Start trigger (internal or external).
        /// The delay will apply before the actual start of the exposure.
        /// </summary>
        public const string MCAM_TRIGGER_DELAY = ("TriggerDelay");

        /// <summary>
        /// Set the Exposure mode for the camera.
        /// Timed : Image is acquired with an exposure time corresponding to the value of the Exposure Time Control feature.
        ///          Only used if the TriggerSelector feature is set to FrameStart.
        /// TriggerWidth : The pulse width applied on a configurable Line external physical input line 
        ///                determines the duration of the exposure.
        /// </summary>
        public const string MCAM_EXPOSURE_MODE = ("ExposureMode");

        /// <summary>
        /// Options:
        /// 1. Off
        /// When Exposure Mode is set to Timed, the exposure time must be set by the user
        /// using the Exposure Time feature.
        /// 2. Once
        /// The exposure time is adjusted once and is then automatically set back to Off.
        /// The exposure time will be adjusted until offset the value to Auto Exposure Target.
        /// If Exposure Auto is set to Continuous, it is not possible to set the Exposure Time value.
        /// 3. Continuous
        /// The exposure time is continuously adjusted by the device.
        /// The exposure time will be adjusted until offset the value to Auto Exposure Target.
        /// </summary>
        public const string MCAM_EXPOSURE_AUTO = ("ExposureAuto");

        /// <summary>
        /// Set the exposure time when ExposureMode is Timed. The exposure time is set in microseconds (us).
        /// </summary>
        public const string MCAM_EXPOSURE_TIME = ("ExposureTime");

        /// <summary>
        /// Controls the delay in microseconds (μs) between the exposure of an image 
        /// and the beginning of the readout of this image from the sensor.
        /// </summary>
        public const string MCAM_TRANSFER_DELAY = ("TransferDelay");

        /// <summary>
        /// Enable fixed acquisition frame rate.
        /// </summary>
        public const string MCAM_ACQUISITION_FRAMERATE_ENABLE = ("AcquisitionFrameRateEnable");

        /// <summary>
        /// The desired frame rate in Hertz (Hz) when the acquisition frame rate is set to Enabled.
        /// </summary>
        public const string MCAM_ACQUISITIONF_RAMERATE = ("AcquisitionFrameRate");

        /// <summary>
        /// The target brightness step for one-time automatic exposure control.
        /// This value is the desired average brightness for the whole image rescaled from a 0 to 100 % range to allow the target to be set by users independent of the intrinsic pixel depth of the camera.
        /// </summary>
        public const string MCAM_AUTO_EXPOSURE_TARGET = ("AutoExposureTarget");

        // ------------------------------------------------------------------------------------
        // Digital IO 
        // ------------------------------------------------------------------------------------

        /// <summary>
        /// Acquires and selects the IO Lines.
        /// </summary>
        public const string MCAM_LINE_SELECTOR = ("LineSelector");

        /// <summary>
        /// Setting type of IO Lines.
        /// </summary>
        public const string MCAM_LINE_MODE = ("LineMode");

        /// <summary>
        /// Setting invert signal of IO Lines.
        /// </summary>
        public const string MCAM_LINE_INVERTER = ("LineInverter");

        /// <summary>
        /// Acquires state of lines.
        /// </summary>
        public const string MCAM_LINE_STATUS = ("LineStatus");

        /// <summary>
        /// Output source selection at any output line of the camera.
        /// The list of sources available is available in the camera documentation.
        /// </summary>
        public const string MCAM_LINE_SOURCE = ("LineSource");

        /// <summary>
        /// Choose the user output with this before writing MCAM_USER_OUTPUT_VALUE, which acts on
        /// whichever output is selected.
        /// </summary>
        public const string MCAM_USER_OUTPUT_SELECTOR = ("UserOutputSelector");

        /// <summary>
        /// This is a boolean node, written with SetBoolReg, for the output chosen by
        /// MCAM_USER_OUTPUT_SELECTOR.
        /// </summary>
        public const string MCAM_USER_OUTPUT_VALUE = ("UserOutputValue");

        /// <summary>
        /// Write this first. MCAM_TIMER_DURATION and MCAM_TIMER_DELAY act on the timer it selects.
        /// </summary>
        public const string MCAM_TIMER_SELECTOR = ("TimerSelector");

        /// <summary>
        /// Specifies the duration in microseconds (μs) of the pulse generated by the Timer.
        /// </summary>
        public const string MCAM_TIMER_DURATION = ("TimerDuration");

        /// <summary>
        /// Specifies the delay to apply at the reception of a trigger before starting the Timer.
        /// </summary>
        public const string MCAM_TIMER_DELAY = ("TimerDelay");

        // ------------------------------------------------------------------------------------
        // Analog Control
        // ------------------------------------------------------------------------------------

        /// <summary>
        /// Selects which gain to control. Use Selector = All to control all analog channels.
        /// </summary>
        public const string MCAM_GAIN_SELECTOR = ("GainSelector");

        /// <summary>
        /// Sets the gain of a video amplifier.
        /// </summary>
        public const string MCAM_GAIN_RAW = ("GainRaw");

        /// <summary>
        /// Options:
        /// 1. Off
        /// Gain adjustment controlled by user.
        /// 2. Once
        /// Gain control is automatically adjusted until it reaches its target brightness value. Once the target brigtness value is reached, Gain Auto is set back to Off by the device.
        /// 3. Continuous
        /// Gain is continuously adjusted by the device, even if the target brightness value is reached.
        /// </summary>
        public const string MCAM_GAIN_AUTO = ("GainAuto");

        /// <summary>
        /// Selects which Black level to control.
        /// </summary>
        public const string MCAM_BLACK_LEVEL_SELECTOR = ("BlackLevelSelector");

        /// <summary>
        /// Controls the analog black level.
        /// </summary>
        public const string MCAM_BLACK_LEVEL_RAW = ("BlackLevelRaw");

        /// <summary>
        /// Selects which Balance Ratio to control.
        /// </summary>
        public const string MCAM_BALANCE_RATIO_SELECTOR = ("BalanceRatioSelector");

        /// <summary>
        /// Controls ratio of the selected color component
        /// to a reference color component.
        /// </summary>
        public const string MCAM_BALANCE_RATIO = ("BalanceRatio");

        /// <summary>
        /// Options:
        /// 1. Off
        /// Balance ratio is selected and adjusted by user.
        /// 2. Once
        /// Balance ratio value is automatically adjusted until meeting
        /// equal balancing condition between color components and it is then
        /// automatically set back to Off.
        /// 3. Continuous
        /// Balance ratio value continuously changes by device until meeting
        /// equal balancing condition between color components.
        /// </summary>
        public const string MCAM_BALANCE_WHITE_AUTO = ("BalanceWhiteAuto");

        // ------------------------------------------------------------------------------------
        // LUT Control
        // ------------------------------------------------------------------------------------

        // Not Implemented
        /// <summary>
        /// Activates or deactivates the selected LUT.
        /// </summary>
        public const string MCAM_LUT_ENABLE = ("LUTEnable");

        // Not Implemented
        /// <summary>
        /// Control the index (offset) of the coefficient to access in the selected LUT.
        /// </summary>
        public const string MCAM_LUT_INDEX = ("LUTIndex");

        // Not Implemented
        /// <summary>
        /// Represents the value of the coefficient selected.
        /// </summary>
        public const string MCAM_LUT_VALUE = ("LUTValue");

        // ------------------------------------------------------------------------------------
        // Transport Layer Control
        // ------------------------------------------------------------------------------------

        /// <summary>
        /// Size (in bytes) of the image data.
        /// </summary>
        public const string MCAM_PAYLOAD_SIZE = ("PayloadSize");

        /// <summary>
        /// Major version of the GEV specification with which the device is compliant.
        /// </summary>
        public const string GEV_VERSION_MAJOR = ("GevVersionMajor");

        /// <summary>
        /// Minor version of the GigE Vision Specification with which the device is compliant.
        /// </summary>
        public const string GEV_VERSION_MINOR = ("GevVersionMinor");

        /// <summary>
        /// Returns whether the device is BigEndian.
        /// </summary>
        public const string GEV_DEVICE_MODE_IS_BIGENDIAN = ("GevDeviceModeIsBigEndian");

        /// <summary>
        /// Returns the code of the character set used by the device.
        /// </summary>
        public const string GEV_DEVICE_MODE_CHARACTER_SET = ("GevDeviceModeCharacterSet");

        /// <summary>
        /// Acquires network adapter.
        /// </summary>
        public const string GEV_INTERFACE_SELECTOR = ("GevInterfaceSelector");

        /// <summary>
        /// Device MAC address on the currently selected physical interface.
        /// </summary>
        public const string GEV_MAC_ADDRESS = ("GevMACAddress");

        /// <summary>
        /// Indicate additional supported options.
        /// </summary>
        public const string GEV_SUPPORTED_OPTION_SELECTOR = ("GevSupportedOptionSelector");

        /// <summary>
        /// Returns if the device supports the capabilities referred to by the selector.
        /// </summary>
        public const string GEV_SUPPORTED_OPTION = ("GevSupportedOption");

        /// <summary>
        /// Controls whether the device IP configuration scheme include LLA.
        /// </summary>
        public const string GEV_CURRENT_IP_CONFIGURATION_LLA = ("GevCurrentIPConfigurationLLA");

        /// <summary>
        /// Controls whether the device IP configuration scheme include DHCP.
        /// </summary>
        public const string GEV_CURRENT_IP_CONFIGURATION_DHCP = ("GevCurrentIPConfigurationDHCP");

        /// <summary>
        /// Controls whether the device IP configuration scheme include Persistent IP.
        /// </summary>
        public const string GEV_CURRENT_IP_CONFIGURATION_PERSISTENT_IP = ("GevCurrentIPConfigurationPersistentIP");

        /// <summary>
        /// Reports the currently used IP address of the device.
        /// </summary>
        public const string GEV_CURRENT_IP_ADDRESS = ("GevCurrentIPAddress");

        /// <summary>
        /// Reports the currently used subnet mask of the device.
        /// </summary>
        public const string GEV_CURRENT_SUBNETMASK = ("GevCurrentSubnetMask");

        /// <summary>
        /// Reports the currently used default gateway IP address of the device.
        /// </summary>
        public const string GEV_CURRENT_DEFAULT_GATEWAY = ("GevCurrentDefaultGateway");

        // Not Implemented
        /// <summary>
        /// The first (or only) URL to the GenICam XML device description file.
        /// </summary>
        public const string GEV_FIRST_URL = ("GevFirstURL");

        // Not Implemented
        /// <summary>
        /// The second URL to the GenICam XML device description file.
        /// </summary>
        public const string GEV_SECOND_URL = ("GevSecondURL");

        /// <summary>
        /// Reports the number of physical network interfaces on the device.
        /// </summary>
        public const string GEV_NUMBER_OF_INTERFACES = ("GevNumberOfInterfaces");

        /// <summary>
        /// Indicates the persistent IP address of the currently selected physical interface, if it has one.
        /// </summary>
        public const string GEV_PERSISTENT_IP_ADDRESS = ("GevPersistentIPAddress");

        /// <summary>
        /// Indicates the persistent subnet mask of the currently selected physical interface, if it has one.
        /// </summary>
        public const string GEV_PERSISTENT_SUBNETMASK = ("GevPersistentSubnetMask");

        /// <summary>
        /// Indicates the persistent default gateway IP address of the device, if it has one.
        /// </summary>
        public const string GEV_PERSISTENT_DEFAULT_GATEWAY = ("GevPersistentDefaultGateway");

        // Not Implemented
        /// <summary>
        /// Indicates the number of message channels supported by the device.
        /// Message channels are primarily used for event transmissions and commands.
        /// </summary>
        public const string GEV_MESSAGE_CHANNEL_COUNT = ("GevMessageChannelCount");

        /// <summary>
        /// Indicates the number of stream channels supported by the device.
        /// These channels are also referred to as data stream only.
        /// </summary>
        public const string GEV_STREAM_CHANNEL_COUNT = ("GevStreamChannelCount");

        /// <summary>
        /// Timestamp tick frequency (in Hz).
        /// </summary>
        public const string GEV_TIME_STAMP_TICK_FREQUENCY = ("GevTimestampTickFrequency");

        // Not Implemented
        /// <summary>
        /// Used to latch the current timestamp.
        /// </summary>
        public const string GEV_TIME_STAMP_CONTROL_LATCH = ("GevTimestampControlLatch");

        // Not Implemented
        /// <summary>
        /// Used to reset the timestamp counter.
        /// </summary>
        public const string GEV_TIME_STAMP_CONTROLRE_SET = ("GevTimestampControlReset");

        /// <summary>
        /// Latched value of the device's timestamp.
        /// </summary>
        public const string GEV_TIME_STAMP_VALUE = ("GevTimestampValue");

        /// <summary>
        /// Heartbeat timeout in milliseconds.
        /// Timeout must be greater than or equal to 500 ms.
        /// GVCP messages from a controller will reset the timer to the current timeout value.
        /// </summary>
        public const string GEV_HEARTBEAT_TIMEOUT = ("GevHeartbeatTimeout");

        // Not Implemented
        /// <summary>
        /// Enable GVCP heartbeat.
        /// When this feature is false, the device will not require any GVCP heartbeat.
        /// If supported and when applicable, the device will use an alternate, implementation specific, procedure for control channel closure detection.
        /// </summary>
        public const string GEV_GVCP_HEARTBEAT_DISABLE = ("GevGVCPHeartbeatDisable");

        /// <summary>
        /// This feature is the representation of three registers Grab.
        /// Exclusive : True if the device is NOT available for read or read/write access.
        /// ExclusiveMode : True if the device is NOT available for read or read/write access and if no controller is currently registered as the steaming controller.
        /// OpenAccess : True if at least the device is available for read or read/write access.
        /// </summary>
        public const string GEV_CCP = ("GevCCP");

        /// <summary>
        /// Reports the port to which a remote application should send Message Chanel commands.
        /// </summary>
        public const string GEV_MCP_HOST_PORT = ("GevMCPHostPort");

        /// <summary>
        /// Report the time in ticks of the last transmission on the Message Channel.
        /// </summary>
        public const string GEV_MCTT = ("GevMCTT");

        //Not Implemented
        /// <summary>
        /// Report the number of retransmissions since bootup on the Message Channel.
        /// </summary>
        public const string GEV_MCRC = ("GevMCRC");

        /// <summary>
        /// Selection a Stream Channel.
        /// </summary>
        public const string GEV_STREAM_CHANNEL_SELECTOR = ("GevStreamChannelSelector");

        /// <summary>
        /// Control the physical network interface on which the Stream Channel is allowed to transmit.
        /// </summary>
        public const string GEV_SCP_INTERFACE_INDEX = ("GevSCPInterfaceIndex");

        /// <summary>
        /// Port to which the device must send the Stream Channel packets.
        /// </summary>
        public const string GEV_SCP_HOST_PORT = ("GevSCPHostPort");

        // Not Implemented
        /// <summary>
        /// Generate a test packet for Stream Channel. Data field of this packet is invalid.
        /// </summary>
        public const string GEV_SCPS_FIRE_TEST_PACKET = ("GevSCPSFireTestPacket");

        /// <summary>
        /// Control the state of the DoNotFragment bits of the Stream Channel IP Header.
        /// </summary>
        public const string GEV_SCPS_DO_NOT_FRAGMENT = ("GevSCPSDoNotFragment");

        /// <summary>
        /// Control the endianess of multi-byte pixel data for this Stream Channel.
        /// </summary>
        public const string GEV_SCPS_BIG_ENDIAN = ("GevSCPSBigEndian");

        /// <summary>
        /// Maximum size of the UDP payload in a data packet sent onto this stream channel.
        /// </summary>
        public const string GEV_SCPS_PACKETSIZE = ("GevSCPSPacketSize");

        // Not Implemented
        /// <summary>
        /// Report the last packet transmitted on the Stream Channel.
        /// </summary>
        public const string GEV_SCPD = ("GevSCPD");

        /// <summary>
        /// Get or set the IP address of the destination for stream channel packets.
        /// </summary>
        public const string GEV_SCDA = ("GevSCDA");

        // ------------------------------------------------------------------------------------
        // Save and Load Attribute Control
        // ------------------------------------------------------------------------------------

        /// <summary>
        /// Options:
        /// 1. User Set 1
        /// 2. User Set 2
        /// 3. User Set 3
        /// 4. Default
        /// </summary>
        public const string MCAM_USER_SET_SELECTOR = ("UserSetSelector");

        /// <summary>
        /// Loads the feature values from the currently selected user set into the device's volatile memory. 
        /// </summary>
        public const string MCAM_USER_SET_LOAD = ("UserSetLoad");

        /// <summary>
        /// Save the features setting values of device's volatile memory into the currently selected user set's define.
        /// </summary>
        public const string MCAM_USER_SET_SAVE = ("UserSetSave");

        // ------------------------------------------------------------------------------------
        // Color Transformation
        // ------------------------------------------------------------------------------------

        /// <summary>
        /// Controls whether the Device Color Space Transformation matrix is applied.
        /// </summary>
        public const string MCAM_COLOR_TRANS_FORMATION_ENABLE = ("ColorTransformationEnable");

        /// <summary>
        /// Represents the tunable values of the Color Transformation matrix.
        /// </summary>
        public const string MCAM_COLOR_TRANS_FORMATION_VALUE_SELECTOR = ("ColorTransformationValueSelector");

        /// <summary>
        /// Value of the selected Gain factor inside the Color Transformation Matrix.
        /// </summary>
        public const string MCAM_COLOR_TRANS_FORMATION_VALUE = ("ColorTransformationValue");

        // ------------------------------------------------------------------------------------
        // device driver set
        // ------------------------------------------------------------------------------------

        public const string MCAM_DEVICE_FILTER_DRIVER_MODE = ("DeviceFilterDriverMode");

        /// <summary>
        /// The units and accepted range come from the device description. Read them with
        /// GetIntRegRange or GetFloatRegRange before writing.
        /// </summary>
        public const string MCAM_DEVICE_COMMAND_TIMEOUT = ("DeviceCommandTimeout");

        /// <summary>
        /// This is an integer node. Check the limits with GetIntRegRange before writing.
        /// </summary>
        public const string MCAM_DEVICE_COMMAND_RETRY_NUMBER = ("DeviceCommandRetryNumber");

        /// <summary>
        /// Look up the units and range from the node itself before changing it.
        /// </summary>
        public const string MCAM_DEVICE_STREAM_TIMEOUT = ("DeviceStreamTimeout");

        /// <summary>
        /// This takes the string entries DEVICE_MISSING_PACKET_RECEIVE_OFF or
        /// DEVICE_MISSING_PACKET_RECEIVE_ON through SetEnumReg.
        /// </summary>
        public const string MCAM_DEVICE_MISSING_PACKET_RECEIVE = ("DeviceMissingPacketReceive");

        // Not Implemented
        public const string MCAM_DEVICE_PACKET_RESEND = ("DevicePacketResend");

        // Not Implemented
        public const string MCAM_DEVICE_MAX_PACKET_RESEND_COUNT = ("DeviceMaxPacketResendCount");

        // NotImplemented
        public const string MCAM_DEVICE_FIND_MAX_PACKET_SIZE = ("DeviceFindMaxPacketSize");

        /// <summary>
        /// This is an integer node. Write only values within the range from GetIntRegRange.
        /// </summary>
        public const string MCAM_DEVICE_MAX_PACKET_SIZE = ("DeviceMaxPacketSize");

        //--- 20/12/18 modify ----------------
        // Supports the below entrys of MCAM_ PIXEL_FORMAT. 
        /// <summary>
        /// Mono 8 bit
        /// </summary>
        public const string PIXEL_FORMAT_MONO8 = ("Mono8");
        /// <summary>
        /// Mono 10 bit
        /// </summary>
       public const string PIXEL_FORMAT_MONO10 = ("Mono10");
        /// <summary>
        /// Mono 12 bit
        /// </summary>
        public const string PIXEL_FORMAT_MONO12 = ("Mono12");
        /// <summary>
        /// Mono 14 bit
        /// </summary>
       public const string PIXEL_FORMAT_MONO14 = ("Mono14");
        /// <summary>
        /// Mono 10 bit packed
        /// </summary>
        public const string PIXEL_FORMAT_MONO10PACKED = ("Mono10Packed");
        /// <summary>
        /// Mono 12 bit packed
        /// </summary>
        public const string PIXEL_FORMAT_MONO12PACKED = ("Mono12Packed");

        /// <summary>
        /// Per GenICam pixel-format naming, the two letters give the colours of the first two
        /// pixels of the first row. BayerBG starts with blue, then green.
        /// </summary>
        public const string PIXEL_FORMAT_BAYERBG8 = ("BayerBG8");
        /// <summary>
        /// Unpacked 10-bit and 12-bit formats use two bytes per pixel, so a 1280-pixel row takes
        /// 2,560 bytes.
        /// </summary>
        public const string PIXEL_FORMAT_BAYERBG10 = ("BayerBG10");
        public const string PIXEL_FORMAT_BAYERBG12 = ("BayerBG12");
        // Packed
        public const string PIXEL_FORMAT_BAYERBG10PACKED = ("BayerBG10Packed");
        /// <summary>
        /// Packed 12-bit stores two pixels in three bytes, so a 1280-pixel row takes 1,920 bytes
        /// instead of 2,560.
        /// </summary>
        public const string PIXEL_FORMAT_BAYERBG12PACKED = ("BayerBG12Packed");

        /// <summary>
        /// The first row starts red, then green.
        /// </summary>
        public const string PIXEL_FORMAT_BAYERRG8 = ("BayerRG8");
        public const string PIXEL_FORMAT_BAYERRG10 = ("BayerRG10");
        public const string PIXEL_FORMAT_BAYERRG12 = ("BayerRG12");

        // Packed
        public const string PIXEL_FORMAT_BAYERRG10PACKED = ("BayerRG10Packed");
        public const string PIXEL_FORMAT_BAYERRG12PACKED = ("BayerRG12Packed");

        /// <summary>
        /// The first row starts green, then red.
        /// </summary>
        public const string PIXEL_FORMAT_BAYERGR8 = ("BayerGR8");
        public const string PIXEL_FORMAT_BAYERGR10 = ("BayerGR10");
        public const string PIXEL_FORMAT_BAYERGR12 = ("BayerGR12");

        // Packed
        public const string PIXEL_FORMAT_BAYERGR10PACKED = ("BayerGR10Packed");
        public const string PIXEL_FORMAT_BAYERGR12PACKED = ("BayerGR12Packed");

        /// <summary>
        /// The first row starts green, then blue.
        /// </summary>
        public const string PIXEL_FORMAT_BAYERGB8 = ("BayerGB8");
        public const string PIXEL_FORMAT_BAYERGB10 = ("BayerGB10");
        public const string PIXEL_FORMAT_BAYERGB12 = ("BayerGB12");
        
        // Packed
        public const string PIXEL_FORMAT_BAYERGB10PACKED = ("BayerGB10Packed");
        public const string PIXEL_FORMAT_BAYERGB12PACKED = ("BayerGB12Packed");


        /// <summary>
        /// 4:2:2 data is two bytes per pixel on average. A 640-pixel row takes 1,280 bytes, and
        /// each horizontal pair of pixels shares one chroma pair.
        /// </summary>
        public const string PIXEL_FORMAT_YUV422PACKED = ("YUV422Packed");

        /// <summary>
        /// Three bytes per pixel in R, G, B order. A 640 × 480 frame is 921,600 bytes.
        /// </summary>
        public const string PIXEL_FORMAT_RGB8PACKED = ("RGB8Packed");
        /// <summary>
        /// Same size as RGB8Packed, with B and R swapped. CV_BGR2RGB converts between the two.
        /// </summary>
        public const string PIXEL_FORMAT_BGR8PACKED = ("BGR8Packed");
        //--- 20/12/18 modify ----------------


        public const string TEST_PATTERN_OFF = ("Off");

        /// <summary>
        /// These are entries of MCAM_TEST_PATTERN. Writing TEST_PATTERN_OFF returns the device to
        /// sensor data.
        /// </summary>
        public const string TEST_PATTERN_GREY_HORIZONTAL_RAMP = ("GreyHorizontalRamp");

        /// <summary>
        /// This is the vertical counterpart of the ramp above, set through SetEnumReg on
        /// MCAM_TEST_PATTERN.
        /// </summary>
        public const string TEST_PATTERN_GREY_VERTICAL_RAMP = ("GreyVerticalRamp");

        /// <summary>
        /// Images keep coming until MCAM_ACQUISITION_STOP or AcqStop is issued.
        /// </summary>
        public const string ACQUISITION_MODE_CONTINUOUS = ("Continuous");

        /// <summary>
        /// One image per MCAM_ACQUISITION_START.
        /// </summary>
        public const string ACQUISITION_MODE_SINGLE_FRAME = ("SingleFrame");

        /// <summary>
        /// The number of frames comes from MCAM_ACQUISITION_FRAME_COUNT. Set that before starting.
        /// </summary>
        public const string ACQUISITION_MODE_MULTI_FRAME = ("MultiFrame");

        /// <summary>
        /// This is the value for MCAM_TRIGGER_SELECTOR. The mode, source and activation written
        /// after it then apply to frame start.
        /// </summary>
        public const string TRIGGER_SELECTOR_FRAME_START = ("FrameStart");

        /// <summary>
        /// Several entry constants share the string "Off". The node name passed with it decides
        /// which feature it switches.
        /// </summary>
        public const string TRIGGER_MODE_OFF = ("Off");

        /// <summary>
        /// With triggering on, no frame is produced until a trigger from the configured source
        /// arrives.
        /// </summary>
        public const string TRIGGER_MODE_ON = ("On");

        /// <summary>
        /// "Line1" is also used by LINE_SELECTOR_LINE1, but as an entry of a different node.
        /// </summary>
        public const string TRIGGER_SOURCE_LINE1 = ("Line1");

        /// <summary>
        /// Pair this with SetCmdReg on MCAM_TRIGGER_SOFTWARE to fire each frame.
        /// </summary>
        public const string TRIGGER_SOURCE_SOFTWARE = ("Software");

        /// <summary>
        /// The edge entries start a frame on a transition. The level entries act while the line
        /// holds that level.
        /// </summary>
        public const string TRIGGER_ACTIVATION_RISING_EDGE = ("RisingEdge");

        /// <summary>
        /// The falling-edge counterpart of TRIGGER_ACTIVATION_RISING_EDGE.
        /// </summary>
        public const string TRIGGER_ACTIVATION_FALLING_EDGE = ("FallingEdge");

        /// <summary>
        /// Level activation is what EXPOSURE_MODE_TRIGGER_WIDTH relies on, since the pulse width
        /// sets the exposure.
        /// </summary>
        public const string TRIGGER_ACTIVATION_LEVEL_LOW = ("LevelLow");

        /// <summary>
        /// The active-high counterpart of TRIGGER_ACTIVATION_LEVEL_LOW.
        /// </summary>
        public const string TRIGGER_ACTIVATION_LEVEL_HIGH = ("LevelHigh");

        /// <summary>
        /// The exposure length is taken from MCAM_EXPOSURE_TIME in microseconds.
        /// </summary>
        public const string EXPOSURE_MODE_TIMED = ("Timed");

        /// <summary>
        /// MCAM_EXPOSURE_TIME is not the source of the duration in this mode. The input pulse width
        /// is.
        /// </summary>
        public const string EXPOSURE_MODE_TRIGGER_WIDTH = ("TriggerWidth");

        /// <summary>
        /// With auto exposure off, MCAM_EXPOSURE_TIME is the value used.
        /// </summary>
        public const string EXPOSURE_AUTO_OFF = ("Off");

        /// <summary>
        /// The device adjusts once and then returns MCAM_EXPOSURE_AUTO to Off. Read it back to see
        /// when the adjustment has finished.
        /// </summary>
        public const string EXPOSURE_AUTO_ONCE = ("Once");

        // Not Implemented
        public const string EXPOSURE_AUTO_CONTINUOUS = ("Continuous");

        // Not Implemented
        public const string ACQUISITION_FRAMERATE_ENABLE_OFF = ("Off");

        // Not Implemented
        public const string ACQUISITION_FRAMERATE_ENABLE_ON = ("On");

        /// <summary>
        /// Line settings apply to the selected line, so write MCAM_LINE_SELECTOR before mode,
        /// inverter or source.
        /// </summary>
        public const string LINE_SELECTOR_LINE1 = ("Line1");

        /// <summary>
        /// Select this line before changing MCAM_LINE_MODE, MCAM_LINE_INVERTER or MCAM_LINE_SOURCE
        /// for it.
        /// </summary>
        public const string LINE_SELECTOR_LINE2 = ("Line2");

        /// <summary>
        /// An input line can serve as a trigger source, as TRIGGER_SOURCE_LINE1 does.
        /// </summary>
        public const string LINE_MODE_INPUT = ("Input");

        /// <summary>
        /// MCAM_LINE_SOURCE decides what an output line carries.
        /// </summary>
        public const string LINE_MODE_OUTPUT = ("Output");

        // Not Implemented
        public const string LINE_SOURCE_OFF = ("Off");

        /// <summary>
        /// The output follows the exposure period.
        /// </summary>
        public const string LINE_SOURCE_EXPOSURE_ACTIVE = ("ExposureActive");

        /// <summary>
        /// The output follows the timer chosen by MCAM_TIMER_SELECTOR.
        /// </summary>
        public const string LINE_SOURCE_TIMER_ACTIVE = ("TimerActive");

        /// <summary>
        /// This string equals USER_OUTPUT_SELECTOR_USER_OUTPUT_1. Here it is an entry of
        /// MCAM_LINE_SOURCE, not of the selector.
        /// </summary>
        public const string LINE_SOURCE_USER_OUTPUT_1 = ("UserOutput1");

        /// <summary>
        /// Entry for MCAM_USER_OUTPUT_SELECTOR. Select it before writing MCAM_USER_OUTPUT_VALUE.
        /// </summary>
        public const string USER_OUTPUT_SELECTOR_USER_OUTPUT_1 = ("UserOutput1");

        /// <summary>
        /// Entry for MCAM_TIMER_SELECTOR.
        /// </summary>
        public const string TIMER_SELECTOR_TIMER_1 = ("Timer1");

        /// <summary>
        /// With this selector, MCAM_GAIN_RAW applies to all channels together.
        /// </summary>
        public const string GAIN_SELECTOR_ALL = ("All");

        /// <summary>
        /// MCAM_GAIN_RAW is the value used while this is set.
        /// </summary>
        public const string GAIN_AUTO_OFF = ("Off");

        // Not Implemented
       
        public const string GAIN_AUTO_ONCE = ("Once");
        
        
        // Not Implemented
        public const string GAIN_AUTO_CONTINUOUS = ("Continuous");

        // Not Implemented
        public const string BLACK_LEVEL_SELECTOR_ALL = ("All");

        // Not Implemented
        public const string BALANCE_RATIO_SELECTOR_RED = ("Red");

        // Not Implemented
        public const string BALANCE_RATIO_SELECTOR_GREEN = ("Green");

        // Not Implemented
        public const string BALANCE_RATIO_SELECTOR_BLUE = ("Blue");

        /// <summary>
        /// With automatic white balance off, MCAM_BALANCE_RATIO written by the user is kept.
        /// </summary>
        public const string BALANCE_WHITE_AUTO_OFF = ("Off");

        // Not Implemented
        public const string BALANCE_WHITE_AUTO_ONCE = ("Once");

        // Not Implemented
        public const string BALANCE_WHITE_AUTO_CONTINUOUS = ("Continuous");

        // Not Implemented
        public const string GEV_DEVICE_MODE_CHARACTER_SET_UTF8 = ("UTF8");

        // Not Implemented
        public const string GEV_SUPPORTED_OPTION_SELECTOR_USER_DEFINED_NAME = ("UserDefinedName");

        // Not Implemented
        public const string GEV_SUPPORTED_OPTION_SELECTOR_SERIAL_NUMBER = ("SerialNumber");

        // Not Implemented
        public const string GEV_SUPPORTED_OPTION_SELECTOR_HEART_BEAT_DISABLE = ("HeartbeatDisable");

        // Not Implemented
        public const string GEV_SUPPORTED_OPTION_SELECTOR_LINK_SPEED = ("LinkSpeed");

        // Not Implemented
        public const string GEV_SUPPORTED_OPTION_SELECTOR_CCP_APPLICATION_SOCKET = ("CCPApplicationSocket");

        // Not Implemented
        public const string GEV_SUPPORTED_OPTION_SELECTOR_MANIFEST_TABLE = ("ManifestTable");

        // Not Implemented
        public const string GEV_SUPPORTED_OPTION_SELECTOR_TEST_DATA = ("TestData");

        // Not Implemented
        public const string GEV_SUPPORTED_OPTION_SELECTOR_DISCOVERY_ACK_DELAY = ("DiscoveryAckDelay");

        // Not Implemented
        public const string GEV_SUPPORTED_OPTION_SELECTOR_DISCOVERY_ACK_DELAY_WRITABLE = ("DiscoveryAckDelayWritable");

        // Not Implemented
        public const string GEV_SUPPORTED_OPTION_SELECTOR_EXTENDED_STATUS_CODES = ("ExtendedStatusCodes");

        // Not Implemented
        public const string GEV_SUPPORTED_OPTION_SELECTOR_PRIMARY_APPLICATION_SWITCH_OVER = ("PrimaryApplicationSwitchover");

        // Not Implemented
        public const string GEV_SUPPORTED_OPTION_SELECTOR_ACTION = ("Action");

        // Not Implemented
        public const string GEV_SUPPORTED_OPTION_SELECTOR_PENDING_ACK = ("PendingAck");

        // Not Implemented
        public const string GEV_SUPPORTED_OPTION_SELECTOR_EVENT_DATA = ("EventData");

        // Not Implemented
        public const string GEV_SUPPORTED_OPTION_SELECTOR_EVENT = ("Event");

        // Not Implemented
        public const string GEV_SUPPORTED_OPTION_SELECTOR_PACKET_RESEND = ("PacketResend");

        // Not Implemented
        public const string GEV_SUPPORTED_OPTION_SELECTOR_WRITE_MEM = ("WriteMem");

        // Not Implemented
        public const string GEV_SUPPORTED_OPTION_SELECTOR_COMMANDS_CONCATENATION = ("CommandsConcatenation");

        // Not Implemented
        public const string GEV_SUPPORTED_OPTION_SELECTOR_IP_CONFIGURATION_LLA = ("IPConfigurationLLA");

        // Not Implemented
        public const string GEV_SUPPORTED_OPTION_SELECTOR_IP_CONFIGURATION_DHCP = ("IPConfigurationDHCP");

        // Not Implemented
        public const string GEV_SUPPORTED_OPTION_SELECTOR_IP_CONFIGURATION_PERSISTENT_IP = ("IPConfigurationPersistentIP");

        // Not Implemented
        public const string GEV_SUPPORTED_OPTION_SELECTOR_STREAM_CHANNEL_SOURCE_SOCKET = ("StreamChannelSourceSocket");

        // Not Implemented
        public const string GEV_SUPPORTED_OPTION_SELECTOR_MESSAGE_CHANNEL_SOURCE_SOCKET = ("MessageChannelSourceSocket");

        // Not Implemented
        public const string GEV_SUPPORTED_OPTION_SELECTOR_STREAM_CHANNEL_0_BIG_AND_LITTLE_ENDIAN = ("StreamChannel0BigAndLittleEndian");

        // Not Implemented
        public const string GEV_SUPPORTED_OPTION_SELECTOR_STREAM_CHANNEL_0_IP_REASSEMBLY = ("StreamChannel0IPReassembly");

        // Not Implemented
        public const string GEV_SUPPORTED_OPTION_SELECTOR_STREAM_CHANNEL_0_UNCONDITIONAL_STREAMING = ("StreamChannel0UnconditionalStreaming");

        // Not Implemented
        public const string GEV_SUPPORTED_OPTION_SELECTOR_STREAM_CHANNEL_0_EXTENDED_CHUNK_DATA = ("StreamChannel0ExtendedChunkData");

        // Not Implemented
        public const string GEV_CCP_OPEN_ACCESS = ("OpenAccess");

        // Not Implemented
        public const string GEV_CCP_EXCLUSIVE_ACCESS = ("ExclusiveAccess");

        // Not Implemented
        public const string GEV_CCP_CONTROL_ACCESS = ("ControlAccess");

        // Not Implemented
        public const string USER_SET_SELECTOR_DEFAULT = ("Default");

        // Not Implemented
        public const string USER_SET_SELECTOR_USER_SET_1 = ("UserSet1");

        // Not Implemented
        public const string USER_SET_SELECTOR_USER_SET_2 = ("UserSet2");

        // Not Implemented
        public const string USER_SET_SELECTOR_USER_SET_3 = ("UserSet3");

        // Not Implemented
        public const string COLOR_TRANSFORMATION_VALUE_SELECTOR_HUEBYGP = ("HUEBYGP");

        // Not Implemented
        public const string COLOR_TRANSFORMATION_VALUE_SELECTOR_HUEBYGN = ("HUEBYGN");

        // Not Implemented
        public const string COLOR_TRANSFORMATION_VALUE_SELECTOR_HUEBYHP = ("HUEBYHP");

        // Not Implemented
        public const string COLOR_TRANSFORMATION_VALUE_SELECTOR_HUEBYHN = ("HUEBYHN");

        // Not Implemented
        public const string COLOR_TRANSFORMATION_VALUE_SELECTOR_HUERYGP = ("HUERYGP");

        // Not Implemented
        public const string COLOR_TRANSFORMATION_VALUE_SELECTOR_HUERYGN = ("HUERYGN");

        // Not Implemented
        public const string COLOR_TRANSFORMATION_VALUE_SELECTOR_HUERYHP = ("HUERYHP");

        // Not Implemented
        public const string COLOR_TRANSFORMATION_VALUE_SELECTOR_HUERYHN = ("HUERYHN");

        // Not Implemented
        public const string COLOR_TRANSFORMATION_VALUE_SELECTOR_HUECG = ("HUECG");

        // Not Implemented
        public const string DEVICE_FILTER_DRIVER_MODE_OFF = ("Off");

        // Not Implemented
        public const string DEVICE_FILTER_DRIVER_MODE_ON = ("On");

        // Not Implemented
        public const string DEVICE_MISSING_PACKET_RECEIVE_OFF = ("Off");

        // Not Implemented
        public const string DEVICE_MISSING_PACKET_RECEIVE_ON = ("On");

        ////================================================
        //// - Convert Color 
        ////================================================
        public const int CV_BGR2RGB = 4;
        /// <summary>
        /// Swapping the first and third byte of each pixel is its own inverse, so BGR to RGB and
        /// RGB to BGR share code 4.
        /// </summary>
        public const int CV_RGB2BGR = 4;
        /// <summary>
        /// The Bayer codes are named by the source mosaic. Pick the one whose two letters match the
        /// PIXEL_FORMAT_BAYER entry the camera is set to.
        /// </summary>
        public const int CV_BayerBG2RGB = 48;
        public const int CV_BayerGB2RGB = 49;
        public const int CV_BayerRG2RGB = 46;
        public const int CV_BayerGR2RGB = 47;
        /// <summary>
        /// Each YUV layout has an RGB code and a BGR code that differ by one, for example 107 and
        /// 108. The layout part must match the byte order of the source.
        /// </summary>
        public const int CV_YUV2RGB_UYVY = 107;
        public const int CV_YUV2BGR_UYVY = 108;
        public const int CV_YUV2RGB_YVYU = 117;
        public const int CV_YUV2BGR_YVYU = 118;
        public const int CV_YUV2RGB_YUYV = 115;
        public const int CV_YUV2BGR_YUYV = 116;

        //-------------------------------------

        [DllImport("VirtualFG40.dll", CharSet = CharSet.Ansi)]
        private static extern int ST_InitSystem();

        /// <summary>
        /// FreeSystem releases the runtime that InitSystem set up. Close open devices before
        /// calling it.
        /// </summary>
        [DllImport("VirtualFG40.dll", CharSet = CharSet.Ansi)]
        private static extern int ST_FreeSystem();

        /// <summary>
        /// bool is marshalled as a 4-byte Win32 BOOL, so the native flag must be that size.
        /// </summary>
        [DllImport("VirtualFG40.dll", CharSet = CharSet.Ansi)]
        private static extern int ST_IsInitSystem(ref bool pFlag);

        /// <summary>
        /// The count is an unsigned 32-bit value written through the reference.
        /// </summary>
        [DllImport("VirtualFG40.dll", CharSet = CharSet.Ansi)]
        private static extern int ST_GetAvailableCameraNum(ref uint pNum);

        /// <summary>
        /// Refresh the device list with this before reading the count or enumerating, so the
        /// indices reflect connected cameras.
        /// </summary>
        [DllImport("VirtualFG40.dll", CharSet = CharSet.Ansi)]
        private static extern int ST_UpdateDevice();

        /// <summary>
        /// The byte array is not affected by CharSet.Ansi. The caller decodes the returned bytes.
        /// pSize is by reference, so the driver can both read and update it.
        /// </summary>
        [DllImport("VirtualFG40.dll", CharSet = CharSet.Ansi)]
        private static extern int ST_GetEnumDeviceID(uint nEnumNum, byte[] pDeviceID, ref uint pSize);

        /// <summary>
        /// DeviceInfoCmd takes the MCAM_DEVICEINFO_ values, 10000 to 10005. The buffer and size
        /// follow the same rules as ST_GetEnumDeviceID.
        /// </summary>
        [DllImport("VirtualFG40.dll", CharSet = CharSet.Ansi)]
        private static extern int ST_GetEnumDeviceInfo(uint nEnumNum, int DeviceInfoCmd, byte[] pDeviceInfo, ref uint pSize);

        /// <summary>
        /// The device handle is a 32-bit int written by the driver. isDetailedLog crosses as a
        /// 4-byte BOOL.
        /// </summary>
        [DllImport("VirtualFG40.dll", CharSet = CharSet.Ansi)]
        private static extern int ST_OpenDevice(uint nEnumNum, ref int hDevice, bool isDetailedLog);

        /// <summary>
        /// pFlag is a 4-byte BOOL on the native side.
        /// </summary>
        [DllImport("VirtualFG40.dll", CharSet = CharSet.Ansi)]
        private static extern int ST_IsOpenDevice(int hDevice, ref bool pFlag);

        /// <summary>
        /// After this returns, the handle must not be passed to any other call.
        /// </summary>
        [DllImport("VirtualFG40.dll", CharSet = CharSet.Ansi)]
        private static extern int ST_CloseDevice(int hDevice);

        [DllImport("VirtualFG40.dll", CharSet = CharSet.Ansi)]
        private static extern int ST_AcqStart(int hDevice);

        [DllImport("VirtualFG40.dll", CharSet = CharSet.Ansi)]
        private static extern int ST_AcqStop(int hDevice);

        [DllImport("VirtualFG40.dll", CharSet = CharSet.Ansi)]
        private static extern int ST_DoAbortGrab(int hDevice);

        /// <summary>
        /// nTime is unsigned, so negative values cannot be expressed.
        /// </summary>
        [DllImport("VirtualFG40.dll", CharSet = CharSet.Ansi)]
        private static extern int ST_SetAcqInvalidTime(int hDevice, uint nTime);

        [DllImport("VirtualFG40.dll", CharSet = CharSet.Ansi)]
        private static extern int ST_GetAcqInvalidTime(int hDevice, ref uint pTime);

        /// <summary>
        /// nFlag takes MCAMU_CONTINUOUS_GRABBING_DISAABLE (0) or MCAMU_CONTINUOUS_GRABBING_ENABLE
        /// (1).
        /// </summary>
        [DllImport("VirtualFG40.dll", CharSet = CharSet.Ansi)]
        private static extern int ST_SetContinuousGrabbing(int hDevice, uint nFlag);

        [DllImport("VirtualFG40.dll", CharSet = CharSet.Ansi)]
        private static extern int ST_GetContinuousGrabbing(int hDevice, ref uint pFlag);

        /// <summary>
        /// The timeout is an unsigned 32-bit count of milliseconds, at most 4,294,967,295.
        /// </summary>
        [DllImport("VirtualFG40.dll", CharSet = CharSet.Ansi)]
        private static extern int ST_SetGrabTimeout(int hDevice, uint nTimeout);

        [DllImport("VirtualFG40.dll", CharSet = CharSet.Ansi)]
        private static extern int ST_GetGrabTimeout(int hDevice, ref uint pTimeout);

        [DllImport("VirtualFG40.dll", CharSet = CharSet.Ansi)]
        private static extern int ST_GrabStartAsync(int hDevice, uint nMaxDelay);

        /// <summary>
        /// The pointer is passed through unchanged. The caller owns the memory, for example from
        /// Marshal.AllocHGlobal, and must keep it valid and at least nBuffsize bytes long.
        /// </summary>
        [DllImport("VirtualFG40.dll", CharSet = CharSet.Ansi)]
        private static extern int ST_GrabImage(int hDevice, [MarshalAs(UnmanagedType.SysInt)] IntPtr pImage, uint nBuffsize);

        /// <summary>
        /// The array is pinned while the call runs, and its length is not passed. nBuffsize is the
        /// only bound the driver sees.
        /// </summary>
        [DllImport("VirtualFG40.dll", CharSet = CharSet.Ansi)]
        private static extern int ST_GrabImage(int hDevice, [MarshalAs(UnmanagedType.LPArray)] byte[] pImage, uint nBuffsize);

        /// <summary>
        /// The caller owns the unmanaged buffer, as with ST_GrabImage. It must stay allocated and
        /// at least nBuffsize bytes long.
        /// </summary>
        [DllImport("VirtualFG40.dll", CharSet = CharSet.Ansi)]
        private static extern int ST_GrabImageAsync(int hDevice, [MarshalAs(UnmanagedType.SysInt)] IntPtr pImage, uint nBuffsize, uint nMaxDelay);

        /// <summary>
        /// The byte array is pinned only for the duration of this call. The driver receives just a
        /// pointer, so the array must hold at least nBuffsize bytes.
        /// </summary>
        [DllImport("VirtualFG40.dll", CharSet = CharSet.Ansi)]
        private static extern int ST_GrabImageAsync(int hDevice, [MarshalAs(UnmanagedType.LPArray)] byte[] pImage, uint nBuffsize, uint nMaxDelay);

        [DllImport("VirtualFG40.dll", CharSet = CharSet.Ansi)]
        private static extern int ST_GetImageAvailable(int hDevice, ref uint pFlag);

        /// <summary>
        /// Both counters are 64-bit and written through the references.
        /// </summary>
        [DllImport("VirtualFG40.dll", CharSet = CharSet.Ansi)]
        private static extern int ST_GetTotalPacketCount(int hDevice, ref UInt64 nTotalPacketCount, ref UInt64 nTotalLostPacketCount);

        [DllImport("VirtualFG40.dll", CharSet = CharSet.Ansi)]
        private static extern int ST_GetLastError(int hDevice, StringBuilder ErrorString);

        [DllImport("VirtualFG40.dll", CharSet = CharSet.Ansi)]
        private static extern int ST_GetLastErrorDescription(int hDevice, StringBuilder DescriptionString);

        [DllImport("VirtualFG40.dll", CharSet = CharSet.Ansi)]
        private static extern int ST_SetDetailedLog(int hDevice, bool bFlag);

        [DllImport("VirtualFG40.dll", CharSet = CharSet.Ansi)]
        private static extern int ST_GetDetailedLog(int hDevice, ref bool pFlag);

        /// <summary>
        /// The value is a 32-bit int, so device integers outside -2,147,483,648 to 2,147,483,647
        /// cannot be set through this call.
        /// </summary>
        [DllImport("VirtualFG40.dll", CharSet = CharSet.Ansi)]
        private static extern int ST_SetIntReg(int hDevice, string NodeName, int Val);

        /// <summary>
        /// Reads are limited to the 32-bit int range for the same reason.
        /// </summary>
        [DllImport("VirtualFG40.dll", CharSet = CharSet.Ansi)]
        private static extern int ST_GetIntReg(int hDevice, string NodeName, ref int pVal);

        [DllImport("VirtualFG40.dll", CharSet = CharSet.Ansi)]
        private static extern int ST_SetFloatReg(int hDevice, string NodeName, double fVal);

        [DllImport("VirtualFG40.dll", CharSet = CharSet.Ansi)]
        private static extern int ST_GetFloatReg(int hDevice, string NodeName, ref double pFval);

        /// <summary>
        /// bVal crosses as a 4-byte BOOL.
        /// </summary>
        [DllImport("VirtualFG40.dll", CharSet = CharSet.Ansi)]
        private static extern int ST_SetBoolReg(int hDevice, string NodeName, bool bVal);

        [DllImport("VirtualFG40.dll", CharSet = CharSet.Ansi)]
        private static extern int ST_GetBoolReg(int hDevice, string NodeName, ref bool pBval);

        /// <summary>
        /// NodeName and val go as ANSI strings. val is an entry name such as
        /// ACQUISITION_MODE_CONTINUOUS, not its index.
        /// </summary>
        [DllImport("VirtualFG40.dll", CharSet = CharSet.Ansi)]
        private static extern int ST_SetEnumReg(int hDevice, string NodeName, string val);

        /// <summary>
        /// The entry name comes back as raw bytes in pInfo. The caller decodes them.
        /// </summary>
        [DllImport("VirtualFG40.dll", CharSet = CharSet.Ansi)]
        private static extern int ST_GetEnumReg(int hDevice, string NodeName, byte[] pInfo, ref uint pSize);

        [DllImport("VirtualFG40.dll", CharSet = CharSet.Ansi)]
        private static extern int ST_SetStrReg(int hDevice, string NodeName, string val);

        [DllImport("VirtualFG40.dll", CharSet = CharSet.Ansi)]
        private static extern int ST_GetStrReg(int hDevice, string NodeName, byte[] pInfo, ref uint pSize);

        /// <summary>
        /// This runs a command node such as MCAM_ACQUISITION_START, MCAM_TRIGGER_SOFTWARE or
        /// MCAM_USER_SET_LOAD. There is no value to pass.
        /// </summary>
        [DllImport("VirtualFG40.dll", CharSet = CharSet.Ansi)]
        private static extern int ST_SetCmdReg(int hDevice, string NodeName);

        /// <summary>
        /// Valid values are min + k × inc. With min 16, max 1280 and inc 16, 992 is accepted but
        /// 1000 is not.
        /// </summary>
        [DllImport("VirtualFG40.dll", CharSet = CharSet.Ansi)]
        private static extern int ST_GetIntRegRange(int hDevice, string NodeName, ref int pMin, ref int pMax, ref int pInc);

        [DllImport("VirtualFG40.dll", CharSet = CharSet.Ansi)]
        private static extern int ST_GetFloatRegRange(int hDevice, string NodeName, ref double pMin, ref double pMax);

        [DllImport("VirtualFG40.dll", CharSet = CharSet.Ansi)]
        private static extern int ST_GetEnumEntrySize(int hDevice, string NodeName, ref int pVal);

        [DllImport("VirtualFG40.dll", CharSet = CharSet.Ansi)]
        private static extern int ST_GetEnumEntryIntValue(int hDevice, string NodeName, int nEntryIdx, ref int pVal);

        [DllImport("VirtualFG40.dll", CharSet = CharSet.Ansi)]
        private static extern int ST_GetEnumEntryValue(int hDevice, string NodeName, int nEntryIdx, byte[] pInfo, ref uint pSize);

        /// <summary>
        /// Both arrays are pinned only during the call, and neither length is passed. pDest must
        /// already be large enough for the output. For an 8-bit three-channel result at 640 × 480,
        /// that is 640 × 480 × 3 = 921,600 bytes.
        /// </summary>
        [DllImport("VirtualFG40.dll", CharSet = CharSet.Ansi)]
        private static extern int ST_CvtColor([MarshalAs(UnmanagedType.LPArray)] byte[] pSrc, [MarshalAs(UnmanagedType.LPArray)] byte[] pDest, int nWidth, int nHeight, int nCode);

        /// <summary>
        /// Both pointers are caller-owned unmanaged memory and are not checked against nWidth and
        /// nHeight. The caller must size them for the chosen nCode.
        /// </summary>
        [DllImport("VirtualFG40.dll", CharSet = CharSet.Ansi)]
        private static extern int ST_CvtColor([MarshalAs(UnmanagedType.SysInt)] IntPtr pSrc, [MarshalAs(UnmanagedType.SysInt)] IntPtr pDest, int nWidth, int nHeight, int nCode);

        /// <summary>
        /// The native side keeps only a raw function pointer made from this delegate, and that
        /// pointer does not keep the delegate alive. The caller must hold the delegate in a field
        /// for as long as it is registered. If the garbage collector reclaims it, the next native
        /// call lands on freed code.
        /// </summary>
        [DllImport("VirtualFG40.dll", CharSet = CharSet.Ansi)]
        public static extern int ST_SetCallbackFunction(int hDevice, int nEventID, CallbackFunc callback, IntPtr pUserData);

        /// <summary>
        /// The marshaller builds the function pointer from the runtime type of the delegate passed
        /// in. That type's signature decides how the native arguments are read, so pass an instance
        /// of CallbackGrabIntptr, CallbackFunc or CallbackEvent whose parameters match what the
        /// driver sends. The lifetime rule of the overload above applies here too.
        /// </summary>
        [DllImport("VirtualFG40.dll", CharSet = CharSet.Ansi)]
        public static extern int ST_SetCallbackFunction(int hDevice, int nEventID, MulticastDelegate callback, IntPtr pUserData);

        /// <summary>
        /// This is a separate export from ST_SetCallbackFunction, so image callbacks and
        /// device-event callbacks are registered through different entry points. The same rule
        /// applies: the delegate must stay referenced while registered.
        /// </summary>
        [DllImport("VirtualFG40.dll", CharSet = CharSet.Ansi)]
        public static extern int ST_SetEventCallbackFunction(int hDevice, int nEventID, MulticastDelegate callback, IntPtr pUserData);

        /// <summary>
        /// The driver reads nLength bytes into pBuffer, and the array length is not passed. It must
        /// hold at least nLength bytes.
        /// </summary>
        [DllImport("VirtualFG40.dll", CharSet = CharSet.Ansi)]
        private static extern int ST_ReadParam(int hDevice, [MarshalAs(UnmanagedType.LPArray)] byte[] pBuffer, Int64 nAddress, Int64 nLength);

        /// <summary>
        /// Exactly nLength bytes are taken from pBuffer and written starting at nAddress.
        /// </summary>
        [DllImport("VirtualFG40.dll", CharSet = CharSet.Ansi)]
        private static extern int ST_WriteParam(int hDevice, [MarshalAs(UnmanagedType.LPArray)] byte[] pBuffer, Int64 nAddress, Int64 nLength);

        /// <summary>
        /// Constructor
        /// </summary>
        public VirtualFG40Library()
        {
        }

        /// <summary>
        /// Destructor
        /// </summary>
        ~VirtualFG40Library()
        {
        }

        /// <summary>
        /// Initialize MCAM runtime library.
        /// </summary>
        /// <returns>If the function fails, the return value is error code.</returns>
        public int InitSystem()
        {
            // Every wrapper returns the driver code unchanged. MCAM_ERR_SUCCESS is 0 and every
            // listed failure is negative. A missing VirtualFG40.dll surfaces as
            // DllNotFoundException on the first call.
            return ST_InitSystem();
        }

        /// <summary>
        /// Free MCAM runtime library.
        /// </summary>
        /// <returns>If the function fails, the return value is error code.</returns>
        public int FreeSystem()
        {
            // Open handles should be closed with CloseDevice before the runtime is freed.
            return ST_FreeSystem();
        }

        /// <summary>
        /// Query the status of system released.
        /// </summary>
        /// <param name="pFlag"></param>
        /// <returns>If the function fails, the return value is error code.</returns>
        public int IsInitSystem(ref bool pFlag)
        {
            // The flag is valid only when the returned code is MCAM_ERR_SUCCESS.
            return ST_IsInitSystem(ref pFlag);
        }

        /// <summary>
        /// Gets the count of available camera.
        /// </summary>
        /// <param name="pNum"></param>
        /// <returns>If the function fails, the return value is error code.</returns>
        public int GetAvailableCameraNum(ref UInt32 pNum)
        {
            // Call UpdateDevice first so the count matches the cameras currently connected.
            return ST_GetAvailableCameraNum(ref pNum);
        }

        /// <summary>
        /// Update cameras which are connected.
        /// </summary>
        /// <returns>If the function fails, the return value is error code.</returns>
        public int UpdateDevice()
        {
            return ST_UpdateDevice();
        }

        /// <summary>
        /// Gets unique ID of device index that required.
        /// </summary>
        /// <param name="EnumNum"></param>
        /// <param name="pDeviceID"></param>
        /// <param name="pSize"></param>
        /// <returns>If the function fails, the return value is error code.</returns>
        public int GetEnumDeviceID(uint EnumNum, byte[] pDeviceID, ref uint pSize)
        {
            // The index comes from the enumeration built by UpdateDevice.
            return ST_GetEnumDeviceID(EnumNum, pDeviceID, ref pSize);
        }

        /// <summary>
        /// Gets related information of device index that required.
        /// </summary>
        /// <param name="EnumNum"></param>
        /// <param name="DeviceInfoCmd"></param>
        /// <param name="pDeviceInfo"></param>
        /// <param name="pSize"></param>
        /// <returns>If the function fails, the return value is error code.</returns>
        public int GetEnumDeviceInfo(uint EnumNum, int DeviceInfoCmd, byte[] pDeviceInfo, ref uint pSize)
        {
            // Pass one of the MCAM_DEVICEINFO_ constants as DeviceInfoCmd.
            return ST_GetEnumDeviceInfo(EnumNum, DeviceInfoCmd, pDeviceInfo, ref pSize);
        }

        /// <summary>
        /// Opens a device using index of device.
        /// </summary>
        /// <param name="EnumNum"></param>
        /// <param name="hDevice"></param>
        /// <returns>If the function fails, the return value is error code.</returns>
        public int OpenDevice(uint EnumNum, ref int hDevice)
        {
            // This overload always opens with detailed logging off. Check the returned code before
            // using hDevice.
            return ST_OpenDevice(EnumNum, ref hDevice, false);
        }

        /// <summary>
        /// Opens a device using index of device.
        /// </summary>
        /// <param name="EnumNum"></param>
        /// <param name="hDevice"></param>
        /// <returns>If the function fails, the return value is error code.</returns>
        public int OpenDevice(uint EnumNum, ref int hDevice, bool isDetailedLog)
        {
            // Detailed logging can also be toggled later through SetDetailedLog.
            return ST_OpenDevice(EnumNum, ref hDevice, isDetailedLog);
        }

        /// <summary>
        /// Query if device has opened.
        /// </summary>
        /// <param name="hDevice"></param>
        /// <param name="pFlag"></param>
        /// <returns>If the function fails, the return value is error code.</returns>
        public int IsOpenDevice(int hDevice, ref bool pFlag)
        {
            return ST_IsOpenDevice(hDevice, ref pFlag);
        }

        /// <summary>
        /// Closes device in use.
        /// </summary>
        /// <param name="hDevice"></param>
        /// <returns>If the function fails, the return value is error code.</returns>
        public int CloseDevice(int hDevice)
        {
            // Unregister or stop using callbacks before closing, since their delegates must stay
            // alive while the driver can still call them.
            return ST_CloseDevice(hDevice);
        }

        /// <summary>
        /// Start device acquisition of images.
        /// </summary>
        /// <param name="hDevice"></param>
        /// <returns>If the function fails, the return value is error code.</returns>
        public int AcqStart(int hDevice)
        {
            // The image buffers and callbacks should be ready before acquisition starts.
            return ST_AcqStart(hDevice);
        }

        /// <summary>
        /// Stop device acquisition of images.
        /// </summary>
        /// <param name="hDevice"></param>
        /// <returns>If the function fails, the return value is error code.</returns>
        public int AcqStop(int hDevice)
        {
            return ST_AcqStop(hDevice);
        }

        /// <summary>
        /// Aborts image acquisition. Use when processing of images is delayed and previous images become invalidated.
        /// </summary>
        /// <param name="hDevice"></param>
        /// <returns>If the function fails, the return value is error code.</returns>
        public int DoAbortGrab(int hDevice)
        {
            return ST_DoAbortGrab(hDevice);
        }

        /// <summary>
        /// Sets invalidation time of image.
        /// </summary>
        /// <param name="hDevice"></param>
        /// <param name="Time"></param>
        /// <returns>If the function fails, the return value is error code.</returns>
        public int SetAcqInvalidTime(int hDevice, uint Time)
        {
            // The time is unsigned, so 0 is the smallest value.
            return ST_SetAcqInvalidTime(hDevice, Time);
        }

        /// <summary>
        /// Gets invalidation time of image.
        /// </summary>
        /// <param name="hDevice"></param>
        /// <param name="pTime"></param>
        /// <returns>If the function fails, the return value is error code.</returns>
        public int GetAcqInvalidTime(int hDevice, ref uint pTime)
        {
            return ST_GetAcqInvalidTime(hDevice, ref pTime);
        }

        /// <summary>
        /// Enables continuous grabbing and sets increment mode of reference number .
        /// </summary>
        /// <param name="hDevice"></param>
        /// <param name="Flag"></param>
        /// <returns>If the function fails, the return value is error code.</returns>
        public int SetContinuousGrabbing(int hDevice, uint Flag)
        {
            // Flag is MCAMU_CONTINUOUS_GRABBING_DISAABLE (0) or MCAMU_CONTINUOUS_GRABBING_ENABLE
            // (1).
            return ST_SetContinuousGrabbing(hDevice, Flag);
        }

        /// <summary>
        /// Detects continuous grabbing and increment mode of reference number.
        /// </summary>
        /// <param name="hDevice"></param>
        /// <param name="pFlag"></param>
        /// <returns>If the function fails, the return value is error code.</returns>
        public int GetContinuousGrabbing(int hDevice, ref uint pFlag)
        {
            return ST_GetContinuousGrabbing(hDevice, ref pFlag);
        }

        /// <summary>
        /// Sets the grab timeout in milliseconds.
        /// </summary>
        /// <param name="hDevice"></param>
        /// <param name="Timeout"></param>
        /// <returns>If the function fails, the return value is error code.</returns>
        public int SetGrabTimeout(int hDevice, uint Timeout)
        {
            // The unit is milliseconds, so 1000 waits one second.
            return ST_SetGrabTimeout(hDevice, Timeout);
        }

        /// <summary>
        /// Gets the grab timeout in milliseconds.
        /// </summary>
        /// <param name="hDevice"></param>
        /// <param name="pTimeout"></param>
        /// <returns>If the function fails, the return value is error code.</returns>
        public int GetGrabTimeout(int hDevice, ref uint pTimeout)
        {
            return ST_GetGrabTimeout(hDevice, ref pTimeout);
        }

        /// <summary>
        /// Start capturing image from device in async mode.
        /// </summary>
        /// <param name="hDevice"></param>
        /// <param name="MaxDelay"></param>
        /// <returns>If the function fails, the return value is error code.</returns>
        public int GrabStartAsync(int hDevice, uint MaxDelay)
        {
            return ST_GrabStartAsync(hDevice, MaxDelay);
        }

        /// <summary>
        /// Gets captured image from device in synchronous mode. (Intptr)
        /// </summary>
        /// <param name="hDevice"></param>
        /// <param name="pImage"></param>
        /// <param name="Buffsize"></param>
        /// <returns>If the function fails, the return value is error code.</returns>
        public int GrabImage(int hDevice, IntPtr pImage, uint Buffsize)
        {
            // Size the buffer from PayloadSize (MCAM_PAYLOAD_SIZE via GetIntReg). For Mono8 at
            // 1280 × 1024 that is 1,310,720 bytes. Free the memory yourself once the image is no
            // longer needed.
            return ST_GrabImage(hDevice, pImage, Buffsize);
        }

        /// <summary>
        /// Gets captured image from device in synchronous mode. (byte array)
        /// </summary>
        /// <param name="hDevice"></param>
        /// <param name="pImage"></param>
        /// <param name="Buffsize"></param>
        /// <returns>If the function fails, the return value is error code.</returns>
        public int GrabImage(int hDevice, byte[] pImage, uint Buffsize)
        {
            // Changing PixelFormat, Width or Height changes the payload, so reallocate the array
            // after such writes. For 1280 × 1024, going from Mono8 to Mono12 grows it from
            // 1,310,720 to 2,621,440 bytes.
            return ST_GrabImage(hDevice, pImage, Buffsize);
        }

        /// <summary>
        /// Gets captured image from device in asynchronous mode. (Intptr)
        /// </summary>
        /// <param name="hDevice"></param>
        /// <param name="pImage"></param>
        /// <param name="Buffsize"></param>
        /// <param name="MaxDelay"></param>
        /// <returns>If the function fails, the return value is error code.</returns>
        public int GrabImageAsync(int hDevice, IntPtr pImage, uint Buffsize, uint MaxDelay)
        {
            // The memory must stay allocated until the grab has finished with it.
            return ST_GrabImageAsync(hDevice, pImage, Buffsize, MaxDelay);
        }

        /// <summary>
        /// Gets captured image from device in asynchronous mode. (byte array)
        /// </summary>
        /// <param name="hDevice"></param>
        /// <param name="pImage"></param>
        /// <param name="Buffsize"></param>
        /// <param name="MaxDelay"></param>
        /// <returns>If the function returns zero, it carried out successfully otherwise there was an error.</returns>
        public int GrabImageAsync(int hDevice, byte[] pImage, uint Buffsize, uint MaxDelay)
        {
            // The managed array is pinned only while this call runs.
            return ST_GrabImageAsync(hDevice, pImage, Buffsize, MaxDelay);
        }

        /// <summary>
        /// Identifies acquired image data.
        /// </summary>
        /// <param name="hDevice"></param>
        /// <param name="pFlag"></param>
        /// <returns>If the function fails, the return value is error code.</returns>
        public int GetImageAvailable(int hDevice, ref uint pFlag)
        {
            return ST_GetImageAvailable(hDevice, ref pFlag);
        }

        /// <summary>
        /// Gets count of packet and count of lost packet in preview mode.
        /// </summary>
        /// <param name="hDevice"></param>
        /// <param name="TotalPacketCount"></param>
        /// <param name="TotalLostPacketCount"></param>
        /// <returns>If the function Gets successfully, the return value is zero.
        /// If the function fails, the return value is error code.</returns>
        public int GetTotalPacketCount(int hDevice, ref UInt64 TotalPacketCount, ref UInt64 TotalLostPacketCount)
        {
            return ST_GetTotalPacketCount(hDevice, ref TotalPacketCount, ref TotalLostPacketCount);
        }

        /// <summary>
        /// Gets last error information from device in use.
        /// </summary>
        /// <param name="hDevice"></param>
        /// <param name="ErrorString"></param>
        /// <returns>If the function fails, the return value is error code.</returns>
        public int GetLastError(int hDevice, StringBuilder ErrorString)
        {
            return ST_GetLastError(hDevice, ErrorString);
        }

        /// <summary>
        /// Gets last error information from device in use. 
        /// </summary>
        /// <param name="hDevice"></param>
        /// <param name="DescriptionString"></param>
        /// <returns>If the function fails, the return value is error code.</returns>
        public int GetLastErrorDescription(int hDevice, StringBuilder DescriptionString)
        {
            return ST_GetLastErrorDescription(hDevice, DescriptionString);
        }

        /// <summary>
        /// Sets log status of device error.
        /// </summary>
        /// <param name="hDevice"></param>
        /// <param name="bFlag"></param>
        /// <returns>If the function fails, the return value is error code.</returns>
        public int SetDetailedLog(int hDevice, bool bFlag)
        {
            return ST_SetDetailedLog(hDevice, bFlag);
        }

        /// <summary>
        /// Gets log status of device error.
        /// </summary>
        /// <param name="hDevice"></param>
        /// <param name="pFlag"></param>
        /// <returns>If the function fails, the return value is error code.</returns>
        public int GetDetailedLog(int hDevice, ref bool pFlag)
        {
            return ST_GetDetailedLog(hDevice, ref pFlag);
        }

        /// <summary>
        /// Sets value of node of integer register.
        /// </summary>
        /// <param name="hDevice"></param>
        /// <param name="NodeName"></param>
        /// <param name="nVal"></param>
        /// <returns>If the function fails, the return value is error code.</returns>
        public int SetIntReg(int hDevice, string NodeName, int nVal)
        {
            // Values outside the node's range are rejected by the device. Query GetIntRegRange
            // first.
            return ST_SetIntReg(hDevice, NodeName, nVal);
        }

        /// <summary>
        /// Gets value of node of integer register.
        /// </summary>
        /// <param name="hDevice"></param>
        /// <param name="NodeName"></param>
        /// <param name="pVal"></param>
        /// <returns>If the function fails, the return value is error code.</returns>
        public int GetIntReg(int hDevice, string NodeName, ref int pVal)
        {
            return ST_GetIntReg(hDevice, NodeName, ref pVal);
        }

        /// <summary>
        /// Sets value of node of float register.
        /// </summary>
        /// <param name="hDevice"></param>
        /// <param name="NodeName"></param>
        /// <param name="fVal"></param>
        /// <returns>If the function fails, the return value is error code.</returns>
        public int SetFloatReg(int hDevice, string NodeName, double fVal)
        {
            // Exposure and trigger delays are in microseconds, so 10 ms is written as 10000.0.
            return ST_SetFloatReg(hDevice, NodeName, fVal);
        }

        /// <summary>
        /// Gets value of node of float register.
        /// </summary>
        /// <param name="hDevice"></param>
        /// <param name="NodeName"></param>
        /// <param name="pFval"></param>
        /// <returns>If the function fails, the return value is error code.</returns>
        public int GetFloatReg(int hDevice, string NodeName, ref double pFval)
        {
            return ST_GetFloatReg(hDevice, NodeName, ref pFval);
        }

        /// <summary>
        /// Sets "TRUE" or "FALSE" to value of node of boolean register.
        /// </summary>
        /// <param name="hDevice"></param>
        /// <param name="NodeName"></param>
        /// <param name="bVal"></param>
        /// <returns>If the function fails, the return value is error code.</returns>
        public int SetBoolReg(int hDevice, string NodeName, bool bVal)
        {
            return ST_SetBoolReg(hDevice, NodeName, bVal);
        }

        /// <summary>
        /// Gets "TRUE" or "FALSE" to value of node of boolean register.
        /// </summary>
        /// <param name="hDevice"></param>
        /// <param name="NodeName"></param>
        /// <param name="pBval"></param>
        /// <returns>If the function fails, the return value is error code.</returns>
        public int GetBoolReg(int hDevice, string NodeName, ref bool pBval)
        {
            return ST_GetBoolReg(hDevice, NodeName, ref pBval);
        }

        /// <summary>
        /// Sets value of string of node of enumeration register.
        /// </summary>
        /// <param name="hDevice"></param>
        /// <param name="NodeName"></param>
        /// <param name="val"></param>
        /// <returns>If the function fails, the return value is error code.</returns>
        public int SetEnumReg(int hDevice, string NodeName, string val)
        {
            // Writing MCAM_PIXEL_FORMAT changes MCAM_PAYLOAD_SIZE, so re-read it and resize the
            // grab buffers.
            return ST_SetEnumReg(hDevice, NodeName, val);
        }

        /// <summary>
        /// Gets value of string of node of enumeration register.
        /// </summary>
        /// <param name="hDevice"></param>
        /// <param name="NodeName"></param>
        /// <param name="pInfo"></param>
        /// <param name="pSize"></param>
        /// <returns>If the function fails, the return value is error code.</returns>
        public int GetEnumReg(int hDevice, string NodeName, byte[] pInfo, ref uint pSize)
        {
            // pSize is updated by reference, and the caller decodes pInfo.
            return ST_GetEnumReg(hDevice, NodeName, pInfo, ref pSize);
        }

        /// <summary>
        /// Sets value of node of character register.
        /// </summary>
        /// <param name="hDevice"></param>
        /// <param name="NodeName"></param>
        /// <param name="val"></param>
        /// <returns>If the function fails, the return value is error code.</returns>
        public int SetStrReg(int hDevice, string NodeName, string val)
        {
            return ST_SetStrReg(hDevice, NodeName, val);
        }

        /// <summary>
        /// Gets value of node of character register.
        /// </summary>
        /// <param name="hDevice"></param>
        /// <param name="NodeName"></param>
        /// <param name="pInfo"></param>
        /// <param name="pSize"></param>
        /// <returns>If the function fails, the return value is error code.</returns>
        public int GetStrReg(int hDevice, string NodeName, byte[] pInfo, ref uint pSize)
        {
            return ST_GetStrReg(hDevice, NodeName, pInfo, ref pSize);
        }

        /// <summary>
        /// Sets to command node of command register.
        /// </summary>
        /// <param name="hDevice"></param>
        /// <param name="NodeName"></param>
        /// <returns>If the function fails, the return value is error code.</returns>
        public int SetCmdReg(int hDevice, string NodeName)
        {
            // For MCAM_USER_SET_LOAD and MCAM_USER_SET_SAVE, write MCAM_USER_SET_SELECTOR first.
            return ST_SetCmdReg(hDevice, NodeName);
        }

        /// <summary>
        /// Gets min, max and inc of node of integer register.
        /// </summary>
        /// <param name="hDevice"></param>
        /// <param name="NodeName"></param>
        /// <param name="pMin"></param>
        /// <param name="pMax"></param>
        /// <param name="pInc"></param>
        /// <returns>If the function fails, the return value is error code.</returns>
        public int GetIntRegRange(int hDevice, string NodeName, ref int pMin, ref int pMax, ref int pInc)    //--- 20/12/18 modify ----------------
        {
            // A value is valid only if it lies between pMin and pMax and (value − pMin) is a
            // multiple of pInc.
            return ST_GetIntRegRange(hDevice, NodeName, ref pMin, ref pMax, ref pInc);    //--- 20/12/18 modify ----------------
        }

        /// <summary>
        /// Gets min and max of node of float register.
        /// </summary>
        /// <param name="hDevice"></param>
        /// <param name="NodeName"></param>
        /// <param name="pMin"></param>
        /// <param name="pMax"></param>
        /// <returns>If the function fails, the return value is error code.</returns>
        public int GetFloatRegRange(int hDevice, string NodeName, ref double pMin, ref double pMax)    //--- 20/12/18 modify ----------------
        {
            // No increment is returned, so any value between pMin and pMax is offered to the
            // device.
            return ST_GetFloatRegRange(hDevice, NodeName, ref pMin, ref pMax);    //--- 20/12/18 modify ----------------
        }

        /// <summary>
        /// Gets size of entry of enumeration node.
        /// </summary>
        /// <param name="hDevice"></param>
        /// <param name="NodeName"></param>
        /// <param name="pVal"></param>
        /// <returns>If the function fails, the return value is error code.</returns>
        public int GetEnumEntrySize(int hDevice, string NodeName, ref int pVal)
        {
            return ST_GetEnumEntrySize(hDevice, NodeName, ref pVal);
        }

        /// <summary>
        /// Gets value of integer type by entry index of enumeration node.
        /// </summary>
        /// <param name="hDevice"></param>
        /// <param name="NodeName"></param>
        /// <param name="EntryIdx"></param>
        /// <param name="pVal"></param>
        /// <returns>If the function fails, the return value is error code.</returns>
        public int GetEnumEntryIntValue(int hDevice, string NodeName, int EntryIdx, ref int pVal)
        {
            // EntryIdx selects an entry of the enumeration node, not a value of it.
            return ST_GetEnumEntryIntValue(hDevice, NodeName, EntryIdx, ref pVal);
        }

        /// <summary>
        /// Gets value of character by entry index of enumeration node.
        /// </summary>
        /// <param name="hDevice"></param>
        /// <param name="NodeName"></param>
        /// <param name="EntryIdx"></param>
        /// <param name="pInfo"></param>
        /// <param name="pSize"></param>
        /// <returns>If the function fails, the return value is error code.</returns>
        public int GetEnumEntryValue(int hDevice, string NodeName, int EntryIdx, byte[] pInfo, ref uint pSize)
        {
            return ST_GetEnumEntryValue(hDevice, NodeName, EntryIdx, pInfo, ref pSize);
        }

        /// <summary>
        /// Converts to color bit depth.
        /// </summary>
        /// <param name="pSrc"></param>
        /// <param name="pDest"></param>
        /// <param name="nWidth"></param>
        /// <param name="nHeight"></param>
        /// <param name="nCode"></param>
        /// <returns>If the function fails, the return value is error code.</returns>
        public int CvtColor(byte[] pSrc, byte[] pDest, int nWidth, int nHeight, int nCode)
        {
            // nCode must match the source layout. A BayerRG8 image takes CV_BayerRG2RGB. Using
            // another Bayer code still runs, but it assigns colours to the wrong pixel sites.
            return ST_CvtColor(pSrc, pDest, nWidth, nHeight, nCode);
        }

        /// <summary>
        /// Converts to color bit depth.
        /// </summary>
        /// <param name="pSrc"></param>
        /// <param name="pDest"></param>
        /// <param name="nWidth"></param>
        /// <param name="nHeight"></param>
        /// <param name="nCode"></param>
        /// <returns>If the function fails, the return value is error code.</returns>
        public int CvtColor(IntPtr pSrc, IntPtr pDest, int nWidth, int nHeight, int nCode)
        {
            // nWidth and nHeight are in pixels, not bytes. A UYVY source at 640 × 480 occupies 640
            // × 480 × 2 = 614,400 bytes.
            return ST_CvtColor(pSrc, pDest, nWidth, nHeight, nCode);
        }

        /// <summary>
        /// Sets callback functions about image of device.
        /// </summary>
        /// <param name="hDevice"></param>
        /// <param name="nEventID"></param>
        /// <param name="callback"></param>
        /// <param name="pUserData"></param>
        /// <returns>If the function fails, the return value is error code.</returns>
        public int SetCallbackFunction(int hDevice, int nEventID, CallbackFunc callback, IntPtr pUserData)
        {
            // The nEventID values are the EVENT_ constants, for example EVENT_NEW_IMAGE (0) for
            // image delivery. pUserData is passed as an opaque pointer and is not interpreted by
            // this wrapper.
            return ST_SetCallbackFunction(hDevice, nEventID, callback, pUserData);
        }

        /// <summary>
        /// Sets callback functions about image of device.
        /// </summary>
        /// <param name="hDevice"></param>
        /// <param name="nEventID"></param>
        /// <param name="callback"></param>
        /// <param name="pUserData"></param>
        /// <returns>If the function fails, the return value is error code.</returns>
        public int SetGrabCallbackFunction(int hDevice, int nEventID, MulticastDelegate callback, IntPtr pUserData)
        {
            // This routes to the same native export as SetCallbackFunction, but through the
            // MulticastDelegate overload, so any delegate type can be registered here. A
            // mismatched signature is not caught at compile time.
            return ST_SetCallbackFunction(hDevice, nEventID, callback, pUserData);
        }

        /// <summary>
        /// Sets callback functions about event of device.
        /// </summary>
        /// <param name="hDevice"></param>
        /// <param name="nEventID"></param>
        /// <param name="callback"></param>
        /// <param name="pUserData"></param>
        /// <returns>If the function fails, the return value is error code.</returns>
        public int SetEventCallbackFunction(int hDevice, int nEventID, MulticastDelegate callback, IntPtr pUserData)
        {
            // The event IDs are EVENT_GRAB_ERROR, EVENT_EXPOSURE_END and EVENT_DEVICE_DISCONNECT.
            // Keep the delegate referenced until the device is closed.
            return ST_SetEventCallbackFunction(hDevice, nEventID, callback, pUserData);
        }

        /// <summary>
        /// Reads out the values stored at memory table area.
        /// </summary>
        /// <param name="hDevice"></param>
        /// <param name="pBuffer"></param>
        /// <param name="nAddress"></param>
        /// <param name="nLength"></param>
        /// <returns>If the function fails, the return value is error code.</returns>
        public int ReadParam(int hDevice, byte[] pBuffer, Int64 nAddress, Int64 nLength)
        {
            // pBuffer must be at least nLength bytes, since only a pointer reaches the driver.
            return ST_ReadParam(hDevice, pBuffer, nAddress, nLength);
        }

        /// <summary>
        /// Writes a value at specified memory table area.
        /// </summary>
        /// <param name="hDevice"></param>
        /// <param name="pBuffer"></param>
        /// <param name="nAddress"></param>
        /// <param name="nLength"></param>
        /// <returns>If the function fails, the return value is error code.</returns>
        public int WriteParam(int hDevice, byte[] pBuffer, Int64 nAddress, Int64 nLength)
        {
            // Exactly nLength bytes from pBuffer are written at nAddress.
            return ST_WriteParam(hDevice, pBuffer, nAddress, nLength);
        }

        /// <summary>
        /// Callback function
        /// </summary>
        public delegate int CallbackEvent(int nEventID,
                                          IntPtr pUserData);
        
        /// <summary>
        /// Callback function, IntPtr Type
        /// </summary>
        /// <param name="nEventID"></param>
        /// <param name="pBuffer"></param>
        /// <param name="pUserData"></param>
        /// <returns></returns>
        public delegate int CallbackFunc(int nEventID,
                    [MarshalAs(UnmanagedType.SysInt)] IntPtr pBuffer,
                                                       IntPtr pUserData);

        /// <summary>
        /// Callback function, Byte Array Type
        /// </summary>
        /// <param name="nEventID"></param>
        /// <param name="pBuffer"></param>
        /// <param name="pUserData"></param>
        /// <returns></returns>
        public delegate int CallbackGrabByteArray(int nEventID,
        [MarshalAs(UnmanagedType.LPArray)] Byte[] pBuffer,
                                                   IntPtr pUserData);

        /// <summary>
        /// Callback function, IntPtr Type
        /// </summary>
        /// <param name="nEventID"></param>
        /// <param name="pBuffer"></param>
        /// <param name="pUserData"></param>
        /// <returns></returns>
        public delegate int CallbackGrabIntptr(int nEventID,
    [MarshalAs(UnmanagedType.SysInt)] IntPtr pBuffer, IntPtr pUserData);
}

}
