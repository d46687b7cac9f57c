/*
 * Checks starting and freeing the camera runtime, finding the two cameras and their details,
 * opening and closing handles, raw device memory and last-error reporting. OpenCamera is the
 * shared base: its constructor runs InitSystem, UpdateDevice and OpenDevice(0) in that order, and
 * Dispose calls FreeSystem. SystemTests builds no such base and drives the runtime itself, so it
 * covers the calls made before any device is open. Text and the calls that return a size share one
 * rule: the reported size counts the closing NUL.
 */
using System;
using System.Text;
using Evnedor.VirtualFG40Library;
using Xunit;
using L = Evnedor.VirtualFG40Library.VirtualFG40Library;

// The runtime is one per process, so the tests take it in turn.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace VirtualFG40Library.Tests
{
    /// <summary>Starts the runtime, finds the cameras and opens the first one for each test.</summary>
    public abstract class OpenCamera : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so each test gets its own library object and
        /// a freshly opened camera 0.
        /// </summary>
        protected readonly L lib = new L();
        protected int hDevice;

        protected OpenCamera()
        {
            Assert.Equal(L.MCAM_ERR_SUCCESS, lib.InitSystem());
            Assert.Equal(L.MCAM_ERR_SUCCESS, lib.UpdateDevice());
            Assert.Equal(L.MCAM_ERR_SUCCESS, lib.OpenDevice(0, ref hDevice));
        }

        public void Dispose()
        {
            // HandleErrors shows that FreeSystem releases a handle that is still open, so the next
            // test can open camera 0 again instead of getting RESOURCE_IN_USE.
            lib.FreeSystem();
        }

        internal static string Text(byte[] buffer, uint size)
        {
            // size includes the closing NUL, so the text is the first size - 1 bytes; for a
            // 17-character MAC address, size is 18.
            return Encoding.ASCII.GetString(buffer, 0, (int)size - 1);
        }

        protected string Enum(string node)
        {
            byte[] buffer = new byte[64];
            uint size = (uint)buffer.Length;
            // The full 64 bytes are offered, and on success the call rewrites size to the bytes it
            // used.
            Assert.Equal(L.MCAM_ERR_SUCCESS, lib.GetEnumReg(hDevice, node, buffer, ref size));
            return Text(buffer, size);
        }

        protected int Int(string node)
        {
            int value = 0;
            Assert.Equal(L.MCAM_ERR_SUCCESS, lib.GetIntReg(hDevice, node, ref value));
            return value;
        }
    }

    public class SystemTests
    {
        readonly L lib = new L();

        [Fact]
        public void InitAndFreeSystem()
        {
            // flag and count start at values the calls must overwrite, so the asserts prove that
            // each call wrote its result.
            bool flag = true;
            uint count = 0;
            Assert.Equal(L.MCAM_ERR_SUCCESS, lib.IsInitSystem(ref flag));
            Assert.False(flag);
            // Before InitSystem, the device calls report NOT_INITIALIZED rather than an empty
            // list.
            Assert.Equal(L.MCAM_ERR_NOT_INITIALIZED, lib.UpdateDevice());
            Assert.Equal(L.MCAM_ERR_NOT_INITIALIZED, lib.GetAvailableCameraNum(ref count));

            Assert.Equal(L.MCAM_ERR_SUCCESS, lib.InitSystem());
            Assert.Equal(L.MCAM_ERR_SUCCESS, lib.IsInitSystem(ref flag));
            Assert.True(flag);

            Assert.Equal(L.MCAM_ERR_SUCCESS, lib.FreeSystem());
            Assert.Equal(L.MCAM_ERR_SUCCESS, lib.IsInitSystem(ref flag));
            Assert.False(flag);
        }

        [Fact]
        public void FindsTheCamerasAndTheirInfo()
        {
            lib.InitSystem();
            try
            {
                uint count = 5;
                Assert.Equal(L.MCAM_ERR_SUCCESS, lib.GetAvailableCameraNum(ref count));
                // The camera list stays empty until UpdateDevice fills it; after that, two cameras
                // are found.
                Assert.Equal(0u, count);
                Assert.Equal(L.MCAM_ERR_SUCCESS, lib.UpdateDevice());
                Assert.Equal(L.MCAM_ERR_SUCCESS, lib.GetAvailableCameraNum(ref count));
                Assert.Equal(2u, count);

                byte[] buffer = new byte[64];
                uint size = (uint)buffer.Length;
                Assert.Equal(L.MCAM_ERR_SUCCESS, lib.GetEnumDeviceID(1, buffer, ref size));
                string id = OpenCamera.Text(buffer, size);
                size = (uint)buffer.Length;
                Assert.Equal(L.MCAM_ERR_SUCCESS, lib.GetEnumDeviceInfo(1, L.MCAM_DEVICEINFO_SERIAL_NUMBER, buffer, ref size));
                // The enumerated ID of camera 1 equals its serial number.
                Assert.Equal(id, OpenCamera.Text(buffer, size));
                size = (uint)buffer.Length;
                Assert.Equal(L.MCAM_ERR_SUCCESS, lib.GetEnumDeviceInfo(0, L.MCAM_DEVICEINFO_IP_ADDRESS, buffer, ref size));
                // Camera 0 reports a loopback address.
                Assert.StartsWith("127.", OpenCamera.Text(buffer, size));

                // Each camera reports its own model, serial, version and MAC address.
                foreach (int cmd in new[] { L.MCAM_DEVICEINFO_MODEL_NAME, L.MCAM_DEVICEINFO_SERIAL_NUMBER,
                                            L.MCAM_DEVICEINFO_DEVICE_VERSION, L.MCAM_DEVICEINFO_MAC_ADDRESS })
                {
                    size = (uint)buffer.Length;
                    Assert.Equal(L.MCAM_ERR_SUCCESS, lib.GetEnumDeviceInfo(0, cmd, buffer, ref size));
                    string first = OpenCamera.Text(buffer, size);
                    size = (uint)buffer.Length;
                    Assert.Equal(L.MCAM_ERR_SUCCESS, lib.GetEnumDeviceInfo(1, cmd, buffer, ref size));
                    Assert.NotEqual(first, OpenCamera.Text(buffer, size));
                }
            }
            finally
            {
                lib.FreeSystem();
            }
        }

        [Fact]
        public void DeviceListErrors()
        {
            lib.InitSystem();
            try
            {
                lib.UpdateDevice();
                byte[] buffer = new byte[64];
                uint size = (uint)buffer.Length;
                int hDevice = 0;
                // With two cameras, index 2 is one past the end for every enumeration call and for
                // OpenDevice.
                Assert.Equal(L.MCAM_ERR_INVALID_ID, lib.GetEnumDeviceID(2, buffer, ref size));
                Assert.Equal(L.MCAM_ERR_INVALID_ID, lib.GetEnumDeviceInfo(2, L.MCAM_DEVICEINFO_MODEL_NAME, buffer, ref size));
                Assert.Equal(L.MCAM_ERR_INVALID_ID, lib.OpenDevice(2, ref hDevice));
                // A valid index with an info code the call does not accept gives INVALID_PARAMETER
                // instead of INVALID_ID.
                Assert.Equal(L.MCAM_ERR_INVALID_PARAMETER, lib.GetEnumDeviceInfo(0, 10006, buffer, ref size));

                // A buffer too small for the text and its NUL gives the size that it needs.
                size = 10;
                // Trace: size 10 is too small, so the call refuses and sets size to 18, the
                // 17-character text plus its NUL. The retry then reuses 18 as the buffer length.
                Assert.Equal(L.MCAM_ERR_INVALID_BUFFER_SIZE, lib.GetEnumDeviceInfo(0, L.MCAM_DEVICEINFO_MAC_ADDRESS, buffer, ref size));
                Assert.Equal(18u, size);
                Assert.Equal(L.MCAM_ERR_SUCCESS, lib.GetEnumDeviceInfo(0, L.MCAM_DEVICEINFO_MAC_ADDRESS, buffer, ref size));
                Assert.Equal(17, OpenCamera.Text(buffer, size).Length);
            }
            finally
            {
                lib.FreeSystem();
            }
        }
    }

    public class DeviceTests : OpenCamera
    {
        [Fact]
        public void OpenAndCloseDevice()
        {
            bool flag = false;
            Assert.Equal(L.MCAM_ERR_SUCCESS, lib.IsOpenDevice(hDevice, ref flag));
            Assert.True(flag);
            Assert.Equal(L.MCAM_ERR_SUCCESS, lib.GetDetailedLog(hDevice, ref flag));
            Assert.False(flag);
            Assert.Equal(L.MCAM_ERR_SUCCESS, lib.SetDetailedLog(hDevice, true));
            Assert.Equal(L.MCAM_ERR_SUCCESS, lib.GetDetailedLog(hDevice, ref flag));
            Assert.True(flag);

            int second = 0;
            // With the third argument true, the new handle reads its detailed log as on, and its
            // handle value differs from the first.
            Assert.Equal(L.MCAM_ERR_SUCCESS, lib.OpenDevice(1, ref second, true));
            Assert.NotEqual(hDevice, second);
            Assert.Equal(L.MCAM_ERR_SUCCESS, lib.GetDetailedLog(second, ref flag));
            Assert.True(flag);

            // Closing one handle leaves the other open.
            Assert.Equal(L.MCAM_ERR_SUCCESS, lib.CloseDevice(hDevice));
            Assert.Equal(L.MCAM_ERR_SUCCESS, lib.IsOpenDevice(hDevice, ref flag));
            Assert.False(flag);
            Assert.Equal(L.MCAM_ERR_SUCCESS, lib.IsOpenDevice(second, ref flag));
            Assert.True(flag);
        }

        [Fact]
        public void HandleErrors()
        {
            int other = 0, value = 0;
            // Camera 0 is already open through hDevice, so a second open is refused.
            Assert.Equal(L.MCAM_ERR_RESOURCE_IN_USE, lib.OpenDevice(0, ref other));
            Assert.Equal(L.MCAM_ERR_INVALID_HANDLE, lib.GetIntReg(12345, L.MCAM_WIDTH, ref value));
            lib.CloseDevice(hDevice);
            Assert.Equal(L.MCAM_ERR_INVALID_HANDLE, lib.GetIntReg(hDevice, L.MCAM_WIDTH, ref value));
            Assert.Equal(L.MCAM_ERR_INVALID_HANDLE, lib.AcqStart(hDevice));
            // A closed handle stays invalid for every call, including a second CloseDevice.
            Assert.Equal(L.MCAM_ERR_INVALID_HANDLE, lib.CloseDevice(hDevice));

            // FreeSystem closes what is still open.
            Assert.Equal(L.MCAM_ERR_SUCCESS, lib.OpenDevice(0, ref hDevice));
            lib.FreeSystem();
            lib.InitSystem();
            lib.UpdateDevice();
            // This open succeeds because FreeSystem released camera 0; the handle stays open for
            // Dispose to free.
            Assert.Equal(L.MCAM_ERR_SUCCESS, lib.OpenDevice(0, ref hDevice));
        }

        [Fact]
        public void DeviceMemory()
        {
            byte[] data = { 1, 2, 3, 4, 5 };
            Assert.Equal(L.MCAM_ERR_SUCCESS, lib.WriteParam(hDevice, data, 0x100, data.Length));
            byte[] read = new byte[7];
            // A 7-byte read from 0xFF surrounds the 5 bytes written at 0x100 with one zero byte on
            // each side.
            Assert.Equal(L.MCAM_ERR_SUCCESS, lib.ReadParam(hDevice, read, 0xFF, read.Length));
            Assert.Equal(new byte[] { 0, 1, 2, 3, 4, 5, 0 }, read);

            // A 7-byte read from 0x10000 - 6 would end past 0x10000, and a negative write address
            // is also refused.
            Assert.Equal(L.MCAM_ERR_INVALID_ADDRESS, lib.ReadParam(hDevice, read, 0x10000 - 6, read.Length));
            Assert.Equal(L.MCAM_ERR_INVALID_ADDRESS, lib.WriteParam(hDevice, data, -1, data.Length));
        }

        [Fact]
        public void LastError()
        {
            StringBuilder name = new StringBuilder(256), text = new StringBuilder(256);
            Assert.Equal(L.MCAM_ERR_SUCCESS, lib.GetLastError(hDevice, name));
            Assert.Equal("MCAM_ERR_SUCCESS", name.ToString());

            Assert.Equal(L.MCAM_ERR_INVALID_ADDRESS, lib.SetIntReg(hDevice, "NoSuchNode", 1));
            Assert.Equal(L.MCAM_ERR_SUCCESS, lib.SetIntReg(hDevice, L.MCAM_WIDTH, 640));
            // The successful SetIntReg in between does not clear the last error, which still names
            // the earlier unknown node.
            Assert.Equal(L.MCAM_ERR_SUCCESS, lib.GetLastError(hDevice, name.Clear()));
            Assert.Equal(L.MCAM_ERR_SUCCESS, lib.GetLastErrorDescription(hDevice, text));
            Assert.Equal("MCAM_ERR_INVALID_ADDRESS", name.ToString());
            Assert.Equal("Register address is invalid.", text.ToString());

            // 650 is refused where 640 was accepted, and the last error now follows this newer
            // failure.
            Assert.Equal(L.MCAM_ERR_INVALID_PARAMETER, lib.SetIntReg(hDevice, L.MCAM_WIDTH, 650));
            lib.GetLastError(hDevice, name.Clear());
            Assert.Equal("MCAM_ERR_INVALID_PARAMETER", name.ToString());
        }
    }
}
