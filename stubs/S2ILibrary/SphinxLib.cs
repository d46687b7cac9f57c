// Stand-in for the GigE Vision library S2ILibrary and its cameras, which can't be had here. It
// keeps, in memory for the life of the process, one virtual camera on each Ethernet adapter that
// NetworkInterface reports, and computes every answer from that state: discovery, sessions,
// registers, memory, force-IP and the IP configuration. No packet goes on the network.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Text;

namespace S2ILibrary
{
    /// <summary>
    /// The statuses the stand-in returns; 0 is success.
    /// </summary>
    public enum EnumErrorCode : ushort
    {
        ERROR_CODE_SUCCESS = 0,
        ERROR_CODE_NO_CAMERA = 1,
        ERROR_CODE_NOT_OPEN = 2,
        ERROR_CODE_INVALID_ADDRESS = 3,
        ERROR_CODE_WRITE_PROTECT = 4,
    }

    public static class SphinxLib
    {
        /// <summary>
        /// One camera found by Discovery. IP is stored with its first octet in the low byte;
        /// subnet and gateway with their first octet in the high byte.
        /// </summary>
        public struct DISCOVERY_PARAM
        {
            public char[] adapter_name;
            public byte[] manuf;
            public byte[] model;
            public byte[] serial;
            public byte[] version;
            public byte[] userdef_name;
            public byte[] Mac;
            public uint IP;
            public uint subnet;
            public uint gateway;
            public uint IP_config_current;
            public ushort status;
            public bool bDuplicateIP;
        }

        public struct DISCOVERY
        {
            public int Count;
            public DISCOVERY_PARAM[] param;
        }

        /// <summary>
        /// The session's addresses, each with its first octet in the low byte.
        /// </summary>
        public struct CONNECTION
        {
            public uint AdapterIP;
            public uint AdapterMask;
            public uint IP_CANCam;
            public ushort PortCtrl;
            public ushort PortData;
        }

        const uint LLA = 0x04000000, STATIC_IP = 0x05000000, DHCP = 0x06000000;
        const uint UserSetSelector = 0xB078, UserSetLoad = 0xB07C, UserSetSave = 0xB080, IpConfiguration = 0x14;
        const uint UserIdAddress = 0xE8;

        // The registers a camera starts with; other addresses read 0.
        static readonly Dictionary<uint, uint> StartRegisters = new Dictionary<uint, uint>
        {
            { 0xA00, 0x80000000 },          // LicenseStatus: bit 31, no licence
            { 0x10000, 1 },                 // heartbeat on
            { 0x940, 3000 },                // heartbeat timeout, ms
            { 0xD04, 0x40000000 | 1436 },   // do not fragment, packet size 1436
            { 0xD08, 0 },                   // packet delay
            { UserSetSelector, 0 },
            { 0xE038, 50000000 },           // tick frequency, Hz
            { 0xA004, 1280 },               // Width
            { 0xA008, 1024 },               // Height
            { 0xB000, 1 },                  // BinningVertical
            { 0xA018, 0x01080001 },         // PixelFormat Mono8
            { 0xA02C, 1 },                  // AcquisitionFrameCount
            { 0xA030, 500000 },             // ExposureTime, ticks (10 ms)
            { 0xC800, 128 },                // AutoExposureTarget
            { 0xE030, 1666667 },            // AcquisitionFrameRate, period in ticks (30 fps)
        };

        class Camera
        {
            public string AdapterId;
            public byte[] Mac;
            public string Serial;
            public uint Lla;
            public uint Ip, Subnet, Gateway;     // first octet in the high byte
            public uint Configuration = LLA;
            public Dictionary<uint, uint> Registers = new Dictionary<uint, uint>(StartRegisters);
            public Dictionary<uint, uint>[] UserSets = new Dictionary<uint, uint>[4];
            public byte[] Memory = new byte[0x10000];
        }

        static readonly object sync = new object();
        static readonly List<Camera> cameras = new List<Camera>();
        static readonly Dictionary<byte, Camera> sessions = new Dictionary<byte, Camera>();

        static uint Swap(uint value)
        {
            return (value >> 24) | ((value >> 8) & 0xFF00) | ((value << 8) & 0xFF0000) | (value << 24);
        }

        static byte[] Text(string text, int size)
        {
            byte[] bytes = new byte[size];
            Encoding.ASCII.GetBytes(text, 0, Math.Min(text.Length, size - 1), bytes, 0);
            return bytes;
        }

        /// <summary>
        /// The Ethernet adapters with their IPv4 addresses and masks, first octet in the high byte.
        /// </summary>
        static Dictionary<string, List<uint[]>> Adapters()
        {
            var adapters = new Dictionary<string, List<uint[]>>();
            foreach (NetworkInterface n in NetworkInterface.GetAllNetworkInterfaces())
            {
                if (n.NetworkInterfaceType != NetworkInterfaceType.Ethernet)
                    continue;
                var addresses = new List<uint[]>();
                foreach (UnicastIPAddressInformation uni in n.GetIPProperties().UnicastAddresses)
                {
                    if (uni.Address.AddressFamily == AddressFamily.InterNetwork && uni.IPv4Mask != null)
                    {
                        addresses.Add(new[] { Swap(BitConverter.ToUInt32(uni.Address.GetAddressBytes(), 0)),
                                              Swap(BitConverter.ToUInt32(uni.IPv4Mask.GetAddressBytes(), 0)) });
                    }
                }
                adapters[n.Id] = addresses;
            }
            return adapters;
        }

        static bool IsHost(uint ip, uint network, uint mask)
        {
            uint host = ip & ~mask;
            return mask != 0 && (ip & mask) == (network & mask) && host != 0 && host != ~mask;
        }

        /// <summary>
        /// Lists one camera for each Ethernet adapter, making the camera on first sight. A camera
        /// is reachable (status 0) when its IP is a host of its adapter's subnet, else status 2;
        /// status 1 while a session is open on it. checkDuplicateIP marks a camera whose IP
        /// another camera or its adapter has. The timeout is not used here.
        /// </summary>
        public static ushort Discovery(out DISCOVERY discovery, string adapterId, int timeout, bool checkDuplicateIP)
        {
            lock (sync)
            {
                Dictionary<string, List<uint[]>> adapters = Adapters();
                foreach (string id in adapters.Keys)
                {
                    if (cameras.Any(c => c.AdapterId == id))
                        continue;
                    int number = cameras.Count + 1;
                    Camera camera = new Camera
                    {
                        AdapterId = id,
                        Mac = new byte[] { 0x02, 0x00, 0x5E, 0x10, (byte)(number >> 8), (byte)number },
                        Serial = "VG" + number.ToString("D6"),
                        Lla = 0xA9FE0000u | (uint)((1 + number % 254) << 8) | 100u,
                    };
                    camera.Ip = camera.Lla;
                    camera.Subnet = 0xFFFF0000;
                    Encoding.ASCII.GetBytes("VirtualCam" + number).CopyTo(camera.Memory, UserIdAddress);
                    for (int i = 0; i < camera.UserSets.Length; i++)
                        camera.UserSets[i] = new Dictionary<uint, uint>(StartRegisters);
                    cameras.Add(camera);
                }

                var found = new List<DISCOVERY_PARAM>();
                foreach (Camera camera in cameras)
                {
                    if (!adapters.ContainsKey(camera.AdapterId) || (adapterId != null && adapterId != camera.AdapterId))
                        continue;
                    List<uint[]> addresses = adapters[camera.AdapterId];
                    bool reachable = addresses.Any(a => IsHost(camera.Ip, a[0], a[1]));
                    bool duplicate = cameras.Any(c => c != camera && c.Ip == camera.Ip) || addresses.Any(a => a[0] == camera.Ip);
                    found.Add(new DISCOVERY_PARAM
                    {
                        adapter_name = (camera.AdapterId + "\0").ToCharArray(),
                        manuf = Text("Evnedor Co., LTD", 32),
                        model = Text("Virtual GigE Camera", 32),
                        serial = Text(camera.Serial, 16),
                        version = Text("1.0.0", 32),
                        userdef_name = camera.Memory.Skip((int)UserIdAddress).Take(16).Concat(new byte[1]).ToArray(),
                        Mac = (byte[])camera.Mac.Clone(),
                        IP = Swap(camera.Ip),
                        subnet = camera.Subnet,
                        gateway = camera.Gateway,
                        IP_config_current = camera.Configuration,
                        status = (ushort)(sessions.ContainsValue(camera) ? 1 : reachable ? 0 : 2),
                        bDuplicateIP = checkDuplicateIP && duplicate,
                    });
                }
                discovery = new DISCOVERY { Count = found.Count, param = found.ToArray() };
                return (ushort)EnumErrorCode.ERROR_CODE_SUCCESS;
            }
        }

        /// <summary>
        /// Opens session nr to the camera at connection.IP_CANCam. A session already on that
        /// camera or under that number is replaced. The other arguments are not used here.
        /// </summary>
        public static ushort Init(byte nr, ref CONNECTION connection, string options, int timeout, int access)
        {
            lock (sync)
            {
                uint ip = Swap(connection.IP_CANCam);
                Camera camera = cameras.FirstOrDefault(c => c.Ip == ip);
                if (camera == null)
                    return (ushort)EnumErrorCode.ERROR_CODE_NO_CAMERA;
                foreach (byte other in sessions.Where(s => s.Value == camera).Select(s => s.Key).ToList())
                    sessions.Remove(other);
                sessions[nr] = camera;
                return (ushort)EnumErrorCode.ERROR_CODE_SUCCESS;
            }
        }

        public static ushort Close(byte nr)
        {
            lock (sync)
            {
                return (ushort)(sessions.Remove(nr) ? EnumErrorCode.ERROR_CODE_SUCCESS : EnumErrorCode.ERROR_CODE_NOT_OPEN);
            }
        }

        /// <summary>
        /// The camera of session nr; for a memory call, also whether length bytes from address
        /// lie in its memory.
        /// </summary>
        static ushort Session(byte nr, out Camera camera, uint address = 0, int length = 0)
        {
            if (!sessions.TryGetValue(nr, out camera))
                return (ushort)EnumErrorCode.ERROR_CODE_NOT_OPEN;
            if (length < 0 || address + (ulong)length > (ulong)camera.Memory.Length)
                return (ushort)EnumErrorCode.ERROR_CODE_INVALID_ADDRESS;
            return (ushort)EnumErrorCode.ERROR_CODE_SUCCESS;
        }

        public static ushort ReadRegister(byte nr, uint address, int count, uint[] data)
        {
            lock (sync)
            {
                Camera camera;
                ushort status = Session(nr, out camera);
                if (status != 0)
                    return status;
                for (int i = 0; i < count; i++)
                {
                    uint at = address + (uint)i * 4;
                    uint value;
                    if (at == IpConfiguration)
                        value = camera.Configuration == STATIC_IP ? 1u : camera.Configuration == DHCP ? 2u : 4u;
                    else
                        camera.Registers.TryGetValue(at, out value);
                    data[i] = value;
                }
                return (ushort)EnumErrorCode.ERROR_CODE_SUCCESS;
            }
        }

        /// <summary>
        /// Writes 32-bit registers. 1 to 0xB080 saves the registers into the user set chosen in
        /// 0xB078 (not into 0, Default), 1 to 0xB07C loads them from it; 0x14 sets the IP
        /// configuration (1 static, 2 DHCP, 4 LLA).
        /// </summary>
        public static ushort WriteRegister(byte nr, uint address, int count, uint[] data)
        {
            lock (sync)
            {
                Camera camera;
                ushort status = Session(nr, out camera);
                if (status != 0)
                    return status;
                for (int i = 0; i < count; i++)
                {
                    uint at = address + (uint)i * 4;
                    uint value = data[i];
                    if ((at == UserSetSave || at == UserSetLoad) && value == 1)
                    {
                        uint set = camera.Registers[UserSetSelector];
                        if (set >= camera.UserSets.Length || (at == UserSetSave && set == 0))
                            return (ushort)EnumErrorCode.ERROR_CODE_WRITE_PROTECT;
                        var copy = new Dictionary<uint, uint>(at == UserSetSave ? camera.Registers : camera.UserSets[set]);
                        copy[UserSetSelector] = set;
                        if (at == UserSetSave)
                            camera.UserSets[set] = copy;
                        else
                            camera.Registers = copy;
                    }
                    else if (at == IpConfiguration)
                    {
                        if ((value & 1) != 0)
                            camera.Configuration = STATIC_IP;
                        else
                            SetAutomatic(camera, (value & 2) != 0 ? DHCP : LLA);
                    }
                    else if (at != UserSetSave && at != UserSetLoad)
                    {
                        camera.Registers[at] = value;
                    }
                }
                return (ushort)EnumErrorCode.ERROR_CODE_SUCCESS;
            }
        }

        public static ushort ReadMemory(byte nr, uint address, int length, byte[] data)
        {
            lock (sync)
            {
                Camera camera;
                ushort status = Session(nr, out camera, address, length);
                if (status != 0)
                    return status;
                Array.Copy(camera.Memory, address, data, 0, Math.Min(length, data.Length));
                return (ushort)EnumErrorCode.ERROR_CODE_SUCCESS;
            }
        }

        /// <summary>
        /// Writes length bytes; a buffer shorter than that is written and the rest zero-filled.
        /// </summary>
        public static ushort WriteMemory(byte nr, uint address, int length, byte[] data)
        {
            lock (sync)
            {
                Camera camera;
                ushort status = Session(nr, out camera, address, length);
                if (status != 0)
                    return status;
                int written = Math.Min(length, data.Length);
                Array.Copy(data, 0, camera.Memory, address, written);
                Array.Clear(camera.Memory, (int)address + written, length - written);
                return (ushort)EnumErrorCode.ERROR_CODE_SUCCESS;
            }
        }

        /// <summary>
        /// The camera with this MAC takes the addresses (first octet in the high byte) at once.
        /// </summary>
        public static ushort ForceIp(uint ip, uint subnet, uint gateway, byte[] mac)
        {
            lock (sync)
            {
                Camera camera = cameras.FirstOrDefault(c => mac != null && c.Mac.SequenceEqual(mac.Take(6)));
                if (camera == null)
                    return (ushort)EnumErrorCode.ERROR_CODE_NO_CAMERA;
                SetStatic(camera, ip, subnet, gateway);
                return (ushort)EnumErrorCode.ERROR_CODE_SUCCESS;
            }
        }

        /// <summary>
        /// flag 1 is DHCP: with no DHCP server here the camera keeps an LLA address. flag 0 is a
        /// static address (first octet in the high byte). Both take effect at once.
        /// </summary>
        public static ushort SetNetConfig(byte nr, byte flag, uint ip, uint subnet, uint gateway)
        {
            lock (sync)
            {
                Camera camera;
                ushort status = Session(nr, out camera);
                if (status != 0)
                    return status;
                if (flag == 1)
                    SetAutomatic(camera, DHCP);
                else
                    SetStatic(camera, ip, subnet, gateway);
                return (ushort)EnumErrorCode.ERROR_CODE_SUCCESS;
            }
        }

        static void SetStatic(Camera camera, uint ip, uint subnet, uint gateway)
        {
            camera.Configuration = STATIC_IP;
            camera.Ip = ip;
            camera.Subnet = subnet;
            camera.Gateway = gateway;
        }

        static void SetAutomatic(Camera camera, uint configuration)
        {
            camera.Configuration = configuration;
            camera.Ip = camera.Lla;
            camera.Subnet = 0xFFFF0000;
            camera.Gateway = 0;
        }

        public static ushort GetErrorString(byte nr, ushort status, out string text)
        {
            switch ((EnumErrorCode)status)
            {
                case EnumErrorCode.ERROR_CODE_SUCCESS: text = "No error."; break;
                case EnumErrorCode.ERROR_CODE_NO_CAMERA: text = "No camera answers at that address."; break;
                case EnumErrorCode.ERROR_CODE_NOT_OPEN: text = "No session is open under this number."; break;
                case EnumErrorCode.ERROR_CODE_INVALID_ADDRESS: text = "The address is outside the camera's memory."; break;
                case EnumErrorCode.ERROR_CODE_WRITE_PROTECT: text = "That user set can't be written or doesn't exist."; break;
                default: text = "Unknown status."; break;
            }
            return (ushort)EnumErrorCode.ERROR_CODE_SUCCESS;
        }
    }
}
