/*
 * Drives the library through one full session and prints what each step returns. Check turns any
 * status other than MCAM_ERR_SUCCESS into an exception, so the first failing call ends the run
 * before later calls see a half-set device. The handle from OpenDevice is shared by every
 * register, acquisition and packet-count call. Acquisition is started before each grab and stopped
 * after it.
 */
using System;
using System.Text;
using Evnedor.VirtualFG40Library;

// Lists the cameras, sets up the first one and grabs a Mono8 and a BayerRG8 frame from it.
class Program
{
    static readonly VirtualFG40Library lib = new VirtualFG40Library();

    /// <summary>
    /// Reads one info string for a camera index. size goes in as the buffer length and comes back
    /// as the count written; its last byte is dropped as the string terminator.
    /// </summary>
    static string Info(uint index, int cmd)
    {
        byte[] buffer = new byte[64];
        uint size = (uint)buffer.Length;
        lib.GetEnumDeviceInfo(index, cmd, buffer, ref size);
        return Encoding.ASCII.GetString(buffer, 0, (int)size - 1);
    }

    static void Check(string what, int rc)
    {
        if (rc != VirtualFG40Library.MCAM_ERR_SUCCESS)
            throw new InvalidOperationException(what + " failed: " + rc);
    }

    static int Main()
    {
        Check("InitSystem", lib.InitSystem());
        Check("UpdateDevice", lib.UpdateDevice());
        uint count = 0;
        Check("GetAvailableCameraNum", lib.GetAvailableCameraNum(ref count));
        Console.WriteLine("Cameras: " + count);
        for (uint i = 0; i < count; i++)
        {
            Console.WriteLine("  {0}: {1} serial {2} version {3} user ID {4} MAC {5} IP {6}", i,
                Info(i, VirtualFG40Library.MCAM_DEVICEINFO_MODEL_NAME), Info(i, VirtualFG40Library.MCAM_DEVICEINFO_SERIAL_NUMBER),
                Info(i, VirtualFG40Library.MCAM_DEVICEINFO_DEVICE_VERSION), Info(i, VirtualFG40Library.MCAM_DEVICEINFO_USER_ID),
                Info(i, VirtualFG40Library.MCAM_DEVICEINFO_MAC_ADDRESS), Info(i, VirtualFG40Library.MCAM_DEVICEINFO_IP_ADDRESS));
        }

        int hDevice = 0;
        Check("OpenDevice", lib.OpenDevice(0, ref hDevice));
        Check("Width", lib.SetIntReg(hDevice, VirtualFG40Library.MCAM_WIDTH, 640));
        Check("Height", lib.SetIntReg(hDevice, VirtualFG40Library.MCAM_HEIGHT, 480));
        Check("PixelFormat", lib.SetEnumReg(hDevice, VirtualFG40Library.MCAM_PIXEL_FORMAT, VirtualFG40Library.PIXEL_FORMAT_MONO8));
        int payload = 0;
        Check("PayloadSize", lib.GetIntReg(hDevice, VirtualFG40Library.MCAM_PAYLOAD_SIZE, ref payload));
        Console.WriteLine("640 x 480 Mono8: PayloadSize " + payload);

        // Width 650 is sent without Check, so the failure status can be printed with the error
        // name and description read from the device instead of ending the run.
        int rc = lib.SetIntReg(hDevice, VirtualFG40Library.MCAM_WIDTH, 650);
        StringBuilder name = new StringBuilder(256), text = new StringBuilder(256);
        lib.GetLastError(hDevice, name);
        lib.GetLastErrorDescription(hDevice, text);
        Console.WriteLine("Width 650 (off the increment): {0}, {1}: {2}", rc, name, text);

        Check("TestPattern", lib.SetEnumReg(hDevice, VirtualFG40Library.MCAM_TEST_PATTERN, VirtualFG40Library.TEST_PATTERN_GREY_HORIZONTAL_RAMP));
        Check("AcqStart", lib.AcqStart(hDevice));
        // payload was read for 640 x 480 Mono8, one byte per pixel, so in row 0 each x is its own
        // byte offset.
        byte[] mono = new byte[payload];
        Check("GrabImage", lib.GrabImage(hDevice, mono, (uint)mono.Length));
        Console.WriteLine("Mono8 GreyHorizontalRamp, row 0 at x = 0, 160, 320, 639: {0} {1} {2} {3}", mono[0], mono[160], mono[320], mono[639]);
        Check("AcqStop", lib.AcqStop(hDevice));

        Check("PixelFormat", lib.SetEnumReg(hDevice, VirtualFG40Library.MCAM_PIXEL_FORMAT, VirtualFG40Library.PIXEL_FORMAT_BAYERRG8));
        Check("TestPattern", lib.SetEnumReg(hDevice, VirtualFG40Library.MCAM_TEST_PATTERN, VirtualFG40Library.TEST_PATTERN_GREY_VERTICAL_RAMP));
        Check("AcqStart", lib.AcqStart(hDevice));
        // BayerRG8 also holds one byte per pixel, so the payload read for Mono8 still sizes this
        // buffer.
        byte[] bayer = new byte[payload];
        Check("GrabImage", lib.GrabImage(hDevice, bayer, (uint)bayer.Length));
        Check("AcqStop", lib.AcqStop(hDevice));
        // CvtColor writes three bytes per pixel: 640 * 480 * 3 = 921600.
        byte[] rgb = new byte[640 * 480 * 3];
        Check("CvtColor", lib.CvtColor(bayer, rgb, 640, 480, VirtualFG40Library.CV_BayerRG2RGB));
        // The byte offset of pixel (x, y) is (y * 640 + x) * 3. For (320, 240) that is 153920 * 3
        // = 461760, and for (320, 479) it is 306880 * 3 = 920640.
        int middle = (240 * 640 + 320) * 3, last = (479 * 640 + 320) * 3;
        Console.WriteLine("BayerRG8 GreyVerticalRamp as RGB, x = 320 at y = 240: ({0}, {1}, {2}), at y = 479: ({3}, {4}, {5})",
            rgb[middle], rgb[middle + 1], rgb[middle + 2], rgb[last], rgb[last + 1], rgb[last + 2]);

        ulong packets = 0, lost = 0;
        Check("GetTotalPacketCount", lib.GetTotalPacketCount(hDevice, ref packets, ref lost));
        Console.WriteLine("Packets: {0}, lost: {1}", packets, lost);

        // Closes the handle before freeing the system, undoing OpenDevice and InitSystem in
        // reverse order.
        Check("CloseDevice", lib.CloseDevice(hDevice));
        Check("FreeSystem", lib.FreeSystem());
        return 0;
    }
}
