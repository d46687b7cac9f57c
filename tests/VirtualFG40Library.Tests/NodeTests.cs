/*
 * Exercises camera 0's named registers: integer, float, string, enum, bool and command nodes,
 * their ranges and entry lists, type and access errors, and user sets. Several nodes depend on
 * others. PayloadSize follows width, height and pixel format, and the Width range narrows as
 * OffsetX grows. LineInverter keeps one value per selected line, and UserSetLoad restores the set
 * chosen by UserSetSelector. Values are checked by reading them back through the base class's Int
 * and Enum helpers or a direct getter.
 */
using Xunit;
using L = Evnedor.VirtualFG40Library.VirtualFG40Library;

namespace VirtualFG40Library.Tests
{
    public class NodeTests : OpenCamera
    {
        [Fact]
        public void NodesOfEachKind()
        {
            Assert.Equal(L.MCAM_ERR_SUCCESS, lib.SetIntReg(hDevice, L.MCAM_WIDTH, 640));
            Assert.Equal(L.MCAM_ERR_SUCCESS, lib.SetIntReg(hDevice, L.MCAM_HEIGHT, 480));
            Assert.Equal(L.MCAM_ERR_SUCCESS, lib.SetEnumReg(hDevice, L.MCAM_PIXEL_FORMAT, L.PIXEL_FORMAT_RGB8PACKED));
            Assert.Equal(640, Int(L.MCAM_WIDTH));
            Assert.Equal(L.PIXEL_FORMAT_RGB8PACKED, Enum(L.MCAM_PIXEL_FORMAT));
            // PayloadSize follows the other nodes: 640 * 480 pixels at 3 bytes each for
            // RGB8Packed.
            Assert.Equal(640 * 480 * 3, Int(L.MCAM_PAYLOAD_SIZE));

            double exposure = 0;
            Assert.Equal(L.MCAM_ERR_SUCCESS, lib.SetFloatReg(hDevice, L.MCAM_EXPOSURE_TIME, 2500.5));
            Assert.Equal(L.MCAM_ERR_SUCCESS, lib.GetFloatReg(hDevice, L.MCAM_EXPOSURE_TIME, ref exposure));
            // The float comes back exactly as written, so plain equality is used.
            Assert.Equal(2500.5, exposure);

            byte[] buffer = new byte[64];
            uint size = (uint)buffer.Length;
            Assert.Equal(L.MCAM_ERR_SUCCESS, lib.SetStrReg(hDevice, L.MCAM_DEVICE_USER_ID, "Line A"));
            Assert.Equal(L.MCAM_ERR_SUCCESS, lib.GetStrReg(hDevice, L.MCAM_DEVICE_USER_ID, buffer, ref size));
            Assert.Equal("Line A", Text(buffer, size));
            size = (uint)buffer.Length;
            Assert.Equal(L.MCAM_ERR_SUCCESS, lib.GetEnumDeviceInfo(0, L.MCAM_DEVICEINFO_USER_ID, buffer, ref size));
            // The user ID written through the node also appears in the device info for camera 0.
            Assert.Equal("Line A", Text(buffer, size));

            // LineInverter keeps a value for each line that LineSelector chooses.
            bool inverted = false;
            Assert.Equal(L.MCAM_ERR_SUCCESS, lib.SetEnumReg(hDevice, L.MCAM_LINE_SELECTOR, L.LINE_SELECTOR_LINE2));
            Assert.Equal(L.MCAM_ERR_SUCCESS, lib.SetBoolReg(hDevice, L.MCAM_LINE_INVERTER, true));
            Assert.Equal(L.MCAM_ERR_SUCCESS, lib.SetEnumReg(hDevice, L.MCAM_LINE_SELECTOR, L.LINE_SELECTOR_LINE1));
            Assert.Equal(L.MCAM_ERR_SUCCESS, lib.GetBoolReg(hDevice, L.MCAM_LINE_INVERTER, ref inverted));
            Assert.False(inverted);
            lib.SetEnumReg(hDevice, L.MCAM_LINE_SELECTOR, L.LINE_SELECTOR_LINE2);
            Assert.Equal(L.MCAM_ERR_SUCCESS, lib.GetBoolReg(hDevice, L.MCAM_LINE_INVERTER, ref inverted));
            Assert.True(inverted);

            // TriggerSoftware is accepted even though trigger mode was never turned on.
            Assert.Equal(L.MCAM_ERR_SUCCESS, lib.SetCmdReg(hDevice, L.MCAM_TRIGGER_SOFTWARE));
        }

        [Fact]
        public void RangesAndEntries()
        {
            int min = 0, max = 0, inc = 0, count = 0, value = 0;
            Assert.Equal(L.MCAM_ERR_SUCCESS, lib.GetIntRegRange(hDevice, L.MCAM_WIDTH, ref min, ref max, ref inc));
            Assert.Equal(Int(L.MCAM_WIDTH_MAX), max);
            // A width must be min plus a whole number of increments and no smaller than min.
            Assert.Equal(L.MCAM_ERR_SUCCESS, lib.SetIntReg(hDevice, L.MCAM_WIDTH, min + 3 * inc));
            Assert.Equal(L.MCAM_ERR_INVALID_PARAMETER, lib.SetIntReg(hDevice, L.MCAM_WIDTH, min + 3 * inc + 1));
            Assert.Equal(L.MCAM_ERR_INVALID_PARAMETER, lib.SetIntReg(hDevice, L.MCAM_WIDTH, min - inc));

            // OffsetX and Width share WidthMax.
            Assert.Equal(L.MCAM_ERR_SUCCESS, lib.SetIntReg(hDevice, L.MCAM_OFFSET_X, max - (min + 3 * inc)));
            // Trace: with WidthMax M and width w = min + 3 * inc, OffsetX is M - w, so a width of
            // M overflows. The Width range then tops out at M - (M - w) = w, the current width.
            Assert.Equal(L.MCAM_ERR_INVALID_PARAMETER, lib.SetIntReg(hDevice, L.MCAM_WIDTH, max));
            Assert.Equal(L.MCAM_ERR_SUCCESS, lib.GetIntRegRange(hDevice, L.MCAM_WIDTH, ref min, ref max, ref inc));
            Assert.Equal(Int(L.MCAM_WIDTH), max);

            // Heartbeat timeout has a minimum of 500: 499 is refused and 500 is accepted.
            Assert.Equal(L.MCAM_ERR_INVALID_PARAMETER, lib.SetIntReg(hDevice, L.GEV_HEARTBEAT_TIMEOUT, 499));
            Assert.Equal(L.MCAM_ERR_SUCCESS, lib.SetIntReg(hDevice, L.GEV_HEARTBEAT_TIMEOUT, 500));

            double fmin = 0, fmax = 0;
            Assert.Equal(L.MCAM_ERR_SUCCESS, lib.GetFloatRegRange(hDevice, L.MCAM_EXPOSURE_TIME, ref fmin, ref fmax));
            Assert.Equal(L.MCAM_ERR_INVALID_PARAMETER, lib.SetFloatReg(hDevice, L.MCAM_EXPOSURE_TIME, fmax + 1));
            Assert.Equal(L.MCAM_ERR_INVALID_PARAMETER, lib.SetFloatReg(hDevice, L.MCAM_EXPOSURE_TIME, fmin - 1));

            Assert.Equal(L.MCAM_ERR_SUCCESS, lib.GetEnumEntrySize(hDevice, L.MCAM_PIXEL_FORMAT, ref count));
            // Pixel format offers 10 entries, indexed from 0, with Mono8 first.
            Assert.Equal(10, count);
            byte[] buffer = new byte[64];
            uint size = (uint)buffer.Length;
            Assert.Equal(L.MCAM_ERR_SUCCESS, lib.GetEnumEntryValue(hDevice, L.MCAM_PIXEL_FORMAT, 0, buffer, ref size));
            Assert.Equal(L.PIXEL_FORMAT_MONO8, Text(buffer, size));
            Assert.Equal(L.MCAM_ERR_SUCCESS, lib.GetEnumEntryIntValue(hDevice, L.MCAM_PIXEL_FORMAT, 0, ref value));
            Assert.Equal(0x01080001, value);
            // Index count is one past the last entry and is refused.
            Assert.Equal(L.MCAM_ERR_INVALID_PARAMETER, lib.GetEnumEntryValue(hDevice, L.MCAM_PIXEL_FORMAT, count, buffer, ref size));
            // SetEnumReg refuses this name even though a constant exists for it.
            Assert.Equal(L.MCAM_ERR_INVALID_PARAMETER, lib.SetEnumReg(hDevice, L.MCAM_PIXEL_FORMAT, L.PIXEL_FORMAT_MONO14));
        }

        [Fact]
        public void NodeErrors()
        {
            int value = 0;
            bool flag = false;
            // An unknown node name, and LUT enable used as a command, both give INVALID_ADDRESS. A
            // known node used as the wrong type gives INVALID_PARAMETER.
            Assert.Equal(L.MCAM_ERR_INVALID_ADDRESS, lib.GetIntReg(hDevice, "NoSuchNode", ref value));
            Assert.Equal(L.MCAM_ERR_INVALID_ADDRESS, lib.SetCmdReg(hDevice, L.MCAM_LUT_ENABLE));
            Assert.Equal(L.MCAM_ERR_INVALID_PARAMETER, lib.GetIntReg(hDevice, L.MCAM_PIXEL_FORMAT, ref value));
            Assert.Equal(L.MCAM_ERR_INVALID_PARAMETER, lib.GetBoolReg(hDevice, L.MCAM_WIDTH, ref flag));
            Assert.Equal(L.MCAM_ERR_INVALID_PARAMETER, lib.SetCmdReg(hDevice, L.MCAM_WIDTH));
            // Writing a read-only node gives ACCESS_DENIED.
            Assert.Equal(L.MCAM_ERR_ACCESS_DENIED, lib.SetIntReg(hDevice, L.MCAM_PAYLOAD_SIZE, 16));
            Assert.Equal(L.MCAM_ERR_ACCESS_DENIED, lib.SetStrReg(hDevice, L.MCAM_DEVICE_VENDOR_NAME, "x"));
            // A 17-character user ID is refused, although the 6-character one was accepted.
            Assert.Equal(L.MCAM_ERR_INVALID_PARAMETER, lib.SetStrReg(hDevice, L.MCAM_DEVICE_USER_ID, new string('u', 17)));

            byte[] buffer = new byte[64];
            uint size = 3;
            Assert.Equal(L.MCAM_ERR_INVALID_BUFFER_SIZE, lib.GetEnumReg(hDevice, L.MCAM_PIXEL_FORMAT, buffer, ref size));
            // The 3-byte buffer is refused and size becomes 6, the current format name plus its
            // NUL.
            Assert.Equal(6u, size);
            size = 1;
            // The refused call writes the needed size back into size, so the retry with the same
            // variable succeeds.
            Assert.Equal(L.MCAM_ERR_INVALID_BUFFER_SIZE, lib.GetStrReg(hDevice, L.MCAM_DEVICE_VENDOR_NAME, buffer, ref size));
            Assert.Equal(L.MCAM_ERR_SUCCESS, lib.GetStrReg(hDevice, L.MCAM_DEVICE_VENDOR_NAME, buffer, ref size));
        }

        [Fact]
        public void UserSets()
        {
            lib.SetIntReg(hDevice, L.MCAM_WIDTH, 320);
            lib.SetEnumReg(hDevice, L.MCAM_PIXEL_FORMAT, L.PIXEL_FORMAT_MONO12);
            // Saving is denied while the selector is on the set it starts with; choosing UserSet2
            // allows it.
            Assert.Equal(L.MCAM_ERR_ACCESS_DENIED, lib.SetCmdReg(hDevice, L.MCAM_USER_SET_SAVE));
            Assert.Equal(L.MCAM_ERR_SUCCESS, lib.SetEnumReg(hDevice, L.MCAM_USER_SET_SELECTOR, L.USER_SET_SELECTOR_USER_SET_2));
            Assert.Equal(L.MCAM_ERR_SUCCESS, lib.SetCmdReg(hDevice, L.MCAM_USER_SET_SAVE));

            lib.SetEnumReg(hDevice, L.MCAM_USER_SET_SELECTOR, L.USER_SET_SELECTOR_DEFAULT);
            Assert.Equal(L.MCAM_ERR_SUCCESS, lib.SetCmdReg(hDevice, L.MCAM_USER_SET_LOAD));
            // Loading Default restores width to WidthMax and the pixel format to Mono8.
            Assert.Equal(Int(L.MCAM_WIDTH_MAX), Int(L.MCAM_WIDTH));
            Assert.Equal(L.PIXEL_FORMAT_MONO8, Enum(L.MCAM_PIXEL_FORMAT));

            lib.SetEnumReg(hDevice, L.MCAM_USER_SET_SELECTOR, L.USER_SET_SELECTOR_USER_SET_2);
            Assert.Equal(L.MCAM_ERR_SUCCESS, lib.SetCmdReg(hDevice, L.MCAM_USER_SET_LOAD));
            Assert.Equal(320, Int(L.MCAM_WIDTH));
            Assert.Equal(L.PIXEL_FORMAT_MONO12, Enum(L.MCAM_PIXEL_FORMAT));
            // PayloadSize is recomputed from the loaded values: 320 * height * 2 bytes for Mono12.
            Assert.Equal(320 * Int(L.MCAM_HEIGHT) * 2, Int(L.MCAM_PAYLOAD_SIZE));
            // Loading a set leaves the selector where it was.
            Assert.Equal(L.USER_SET_SELECTOR_USER_SET_2, Enum(L.MCAM_USER_SET_SELECTOR));
        }
    }
}
