/*
 * Exercises image acquisition on camera 0, which the OpenCamera base opens before each test and
 * frees afterwards. The constructor fixes a 64 by 32 frame. Grab sizes its buffer from the payload
 * register, so the buffer follows the pixel format. SoftwareTrigger switches the camera to
 * software triggering with a 200 ms grab timeout. The tests cover blocking grabs, the asynchronous
 * frame count, callbacks delivered on another thread, colour conversion, packet counts and the
 * grab error codes.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using Xunit;
using L = Evnedor.VirtualFG40Library.VirtualFG40Library;

namespace VirtualFG40Library.Tests
{
    public class AcquisitionTests : OpenCamera
    {
        /// <summary>
        /// A small frame keeps each grab short: 64 by 32 in Mono8 is the 2048-byte frame that
        /// PacketCount relies on.
        /// </summary>
        const int Width = 64, Height = 32;

        public AcquisitionTests()
        {
            lib.SetIntReg(hDevice, L.MCAM_WIDTH, Width);
            lib.SetIntReg(hDevice, L.MCAM_HEIGHT, Height);
        }

        byte[] Grab()
        {
            // The buffer is exactly the payload size, 2048 bytes in Mono8 and twice that in
            // Mono12; GrabErrors shows that a buffer one byte short is refused.
            byte[] image = new byte[Int(L.MCAM_PAYLOAD_SIZE)];
            Assert.Equal(L.MCAM_ERR_SUCCESS, lib.GrabImage(hDevice, image, (uint)image.Length));
            return image;
        }

        void SoftwareTrigger()
        {
            lib.SetEnumReg(hDevice, L.MCAM_TRIGGER_MODE, L.TRIGGER_MODE_ON);
            lib.SetEnumReg(hDevice, L.MCAM_TRIGGER_SOURCE, L.TRIGGER_SOURCE_SOFTWARE);
            // Grabs now wait up to 200 ms for a trigger; tests that need another wait change it
            // after this call.
            lib.SetGrabTimeout(hDevice, 200);
        }

        [Fact]
        public void SynchronousGrab()
        {
            lib.SetEnumReg(hDevice, L.MCAM_TEST_PATTERN, L.TEST_PATTERN_GREY_HORIZONTAL_RAMP);
            Assert.Equal(L.MCAM_ERR_SUCCESS, lib.AcqStart(hDevice));
            byte[] image = Grab();
            // The horizontal ramp runs from 0 at column 0 to 255 at column 63 and rises left to
            // right, and row 5 repeats row 0.
            Assert.Equal(0, image[0]);
            Assert.Equal(255, image[Width - 1]);
            Assert.True(image[10] < image[20]);
            Assert.Equal(image[20], image[5 * Width + 20]);

            // Mono12 is two bytes a pixel, little-endian; the vertical ramp grows with y.
            lib.AcqStop(hDevice);
            lib.SetEnumReg(hDevice, L.MCAM_PIXEL_FORMAT, L.PIXEL_FORMAT_MONO12);
            lib.SetEnumReg(hDevice, L.MCAM_TEST_PATTERN, L.TEST_PATTERN_GREY_VERTICAL_RAMP);
            lib.SetCmdReg(hDevice, L.MCAM_ACQUISITION_START);
            image = Grab();
            Assert.Equal(Width * Height * 2, image.Length);
            // Offset ((32 - 1) * 64 + 7) * 2 = 3982 is column 7 of the last row, which holds the
            // 12-bit maximum 4095; the same column in row 0 holds 0.
            Assert.Equal(4095, BitConverter.ToUInt16(image, ((Height - 1) * Width + 7) * 2));
            Assert.Equal(0, BitConverter.ToUInt16(image, 7 * 2));

            // With the pattern off, the frames differ.
            lib.SetEnumReg(hDevice, L.MCAM_TEST_PATTERN, L.TEST_PATTERN_OFF);
            // The two frames are taken back to back, so the camera must not return one fixed
            // image.
            Assert.NotEqual(Grab(), Grab());
        }

        [Fact]
        public void AsynchronousGrab()
        {
            SoftwareTrigger();
            lib.SetEnumReg(hDevice, L.MCAM_TEST_PATTERN, L.TEST_PATTERN_GREY_HORIZONTAL_RAMP);
            lib.AcqStart(hDevice);
            // Seeding available with 1 makes the next assert prove that the call wrote 0.
            uint available = 1;
            byte[] image = new byte[Width * Height];
            Assert.Equal(L.MCAM_ERR_SUCCESS, lib.GrabStartAsync(hDevice, 1000));
            Assert.Equal(L.MCAM_ERR_SUCCESS, lib.GetImageAvailable(hDevice, ref available));
            Assert.Equal(0u, available);
            Assert.Equal(L.MCAM_ERR_TIMEOUT, lib.GrabImageAsync(hDevice, image, (uint)image.Length, 50));

            lib.SetCmdReg(hDevice, L.MCAM_TRIGGER_SOFTWARE);
            // The frame is already counted when the trigger command returns, with no wait in
            // between.
            Assert.Equal(L.MCAM_ERR_SUCCESS, lib.GetImageAvailable(hDevice, ref available));
            Assert.Equal(1u, available);
            Assert.Equal(L.MCAM_ERR_SUCCESS, lib.GrabImageAsync(hDevice, image, (uint)image.Length, 50));
            Assert.Equal(255, image[Width - 1]);
            // Taking the frame removes it, so the count drops back to 0.
            Assert.Equal(L.MCAM_ERR_SUCCESS, lib.GetImageAvailable(hDevice, ref available));
            Assert.Equal(0u, available);
        }

        [Fact]
        public void CallbackDelivery()
        {
            // Both callbacks append from the delivering thread, so every access, including the
            // final check, takes this lock.
            var events = new List<int>();
            var done = new ManualResetEventSlim();
            int lastPixel = -1;
            L.CallbackFunc onImage = (id, buffer, user) =>
            {
                lastPixel = Marshal.ReadByte(buffer, Width - 1);
                lock (events)
                {
                    events.Add(id);
                    // The user pointer 7 given at registration must come back unchanged; with two
                    // frames, the fourth entry is the last expected event.
                    if (user == (IntPtr)7 && events.Count == 4) done.Set();
                }
                return 0;
            };
            L.CallbackEvent onEvent = (id, user) => { lock (events) events.Add(id); return 0; };
            lib.SetEnumReg(hDevice, L.MCAM_TEST_PATTERN, L.TEST_PATTERN_GREY_HORIZONTAL_RAMP);
            lib.SetEnumReg(hDevice, L.MCAM_ACQUISITION_MODE, L.ACQUISITION_MODE_MULTI_FRAME);
            // Multi-frame mode with a count of 2 must give exactly two exposure-end and two
            // new-image events.
            lib.SetIntReg(hDevice, L.MCAM_ACQUISITION_FRAME_COUNT, 2);
            Assert.Equal(L.MCAM_ERR_SUCCESS, lib.SetCallbackFunction(hDevice, L.EVENT_NEW_IMAGE, onImage, (IntPtr)7));
            Assert.Equal(L.MCAM_ERR_SUCCESS, lib.SetEventCallbackFunction(hDevice, L.EVENT_EXPOSURE_END, onEvent, IntPtr.Zero));

            Assert.Equal(L.MCAM_ERR_SUCCESS, lib.AcqStart(hDevice));
            Assert.True(done.Wait(5000));
            // The pause lets any extra event arrive before the exact sequence is checked, so a
            // surplus event would fail the test.
            Thread.Sleep(50);
            lib.AcqStop(hDevice);
            // For each frame the exposure-end event must come before the new-image callback.
            lock (events)
                Assert.Equal(new[] { L.EVENT_EXPOSURE_END, L.EVENT_NEW_IMAGE, L.EVENT_EXPOSURE_END, L.EVENT_NEW_IMAGE }, events);
            Assert.Equal(255, lastPixel);
            // Keeps the delegates reachable until acquisition has stopped, so they are not
            // collected while the library may still call them.
            GC.KeepAlive(onImage);
            GC.KeepAlive(onEvent);
        }

        [Fact]
        public void CallbackOnTriggersAndGrabError()
        {
            int images = 0, errors = 0;
            L.CallbackFunc onImage = (id, buffer, user) => { Interlocked.Increment(ref images); return 0; };
            L.CallbackEvent onError = (id, user) => { Interlocked.Increment(ref errors); return 0; };
            SoftwareTrigger();
            // With triggering on and no trigger sent, each 50 ms wait ends in a grab-error event
            // instead of an image.
            lib.SetGrabTimeout(hDevice, 50);
            lib.SetGrabCallbackFunction(hDevice, L.EVENT_NEW_IMAGE, onImage, IntPtr.Zero);
            lib.SetEventCallbackFunction(hDevice, L.EVENT_GRAB_ERROR, onError, IntPtr.Zero);
            lib.AcqStart(hDevice);
            // Two errors show that the errors repeat while acquisition runs; the 5 s limit stops a
            // stuck library from hanging the test.
            Assert.True(SpinWait.SpinUntil(() => Volatile.Read(ref errors) >= 2, 5000));
            Assert.Equal(0, Volatile.Read(ref images));
            lib.SetCmdReg(hDevice, L.MCAM_TRIGGER_SOFTWARE);
            Assert.True(SpinWait.SpinUntil(() => Volatile.Read(ref images) == 1, 5000));
            // CloseDevice stops the worker before it returns: nothing is delivered after it.
            lib.CloseDevice(hDevice);
            int delivered = Volatile.Read(ref images);
            Assert.Equal(1, delivered);
            // The count must still be 1 after the pause, so no image arrived after CloseDevice
            // returned.
            Thread.Sleep(100);
            Assert.Equal(delivered, Volatile.Read(ref images));
            GC.KeepAlive(onImage);
            GC.KeepAlive(onError);
        }

        [Fact]
        public void ColourConversion()
        {
            lib.SetEnumReg(hDevice, L.MCAM_PIXEL_FORMAT, L.PIXEL_FORMAT_BAYERRG8);
            lib.SetEnumReg(hDevice, L.MCAM_TEST_PATTERN, L.TEST_PATTERN_GREY_HORIZONTAL_RAMP);
            lib.AcqStart(hDevice);
            byte[] bayer = Grab();
            byte[] rgb = new byte[Width * Height * 3];
            Assert.Equal(L.MCAM_ERR_SUCCESS, lib.CvtColor(bayer, rgb, Width, Height, L.CV_BayerRG2RGB));
            // Pixel (row 10, column 40) starts at byte (10 * 64 + 40) * 3 = 2040 of the RGB
            // output.
            int p = (10 * Width + 40) * 3;
            // On a grey ramp, red stays within 8 of the raw Bayer value, and green and blue stay
            // within 8 of red.
            Assert.InRange(rgb[p] - bayer[10 * Width + 40], -8, 8);
            Assert.InRange(rgb[p + 1] - rgb[p], -8, 8);
            Assert.InRange(rgb[p + 2] - rgb[p], -8, 8);

            // UYVY to RGB and RGB to BGR keep a grey pixel grey; the byte order swaps in BGR2RGB.
            byte[] uyvy = { 128, 200, 128, 200 };
            byte[] grey = new byte[6];
            // U and V of 128 carry no colour and both pixels share Y = 200, so the 2 by 1 image
            // fills 6 RGB bytes with equal channels.
            Assert.Equal(L.MCAM_ERR_SUCCESS, lib.CvtColor(uyvy, grey, 2, 1, L.CV_YUV2RGB_UYVY));
            Assert.Equal(grey[0], grey[1]);
            Assert.Equal(grey[1], grey[2]);
            byte[] swapped = new byte[3];
            Assert.Equal(L.MCAM_ERR_SUCCESS, lib.CvtColor(new byte[] { 1, 2, 3 }, swapped, 1, 1, L.CV_BGR2RGB));
            Assert.Equal(new byte[] { 3, 2, 1 }, swapped);

            Assert.Equal(L.MCAM_ERR_INVALID_PARAMETER, lib.CvtColor(bayer, rgb, Width, Height, 6));
        }

        [Fact]
        public void PacketCount()
        {
            // Packets of 1000 bytes split each 2048-byte frame into 3, with the last packet partly
            // full.
            lib.SetIntReg(hDevice, L.GEV_SCPS_PACKETSIZE, 1000);
            lib.AcqStart(hDevice);
            Grab();
            Grab();
            ulong packets = 0, lost = 1;
            Assert.Equal(L.MCAM_ERR_SUCCESS, lib.GetTotalPacketCount(hDevice, ref packets, ref lost));
            Assert.Equal(2ul * 3, packets);   // 2048 bytes a frame in packets of 1000
            Assert.Equal(0ul, lost);
        }

        [Fact]
        public async Task GrabErrors()
        {
            byte[] image = new byte[Width * Height];
            // Before AcqStart, both grab calls report NOT_AVAILABLE.
            Assert.Equal(L.MCAM_ERR_NOT_AVAILABLE, lib.GrabImage(hDevice, image, (uint)image.Length));
            Assert.Equal(L.MCAM_ERR_NOT_AVAILABLE, lib.GrabStartAsync(hDevice, 100));

            lib.SetEnumReg(hDevice, L.MCAM_ACQUISITION_MODE, L.ACQUISITION_MODE_SINGLE_FRAME);
            lib.AcqStart(hDevice);
            // The short buffer is refused without using up the single frame, which the next call
            // still receives; after that, no frame remains.
            Assert.Equal(L.MCAM_ERR_INVALID_BUFFER_SIZE, lib.GrabImage(hDevice, image, (uint)image.Length - 1));
            Assert.Equal(L.MCAM_ERR_SUCCESS, lib.GrabImage(hDevice, image, (uint)image.Length));
            Assert.Equal(L.MCAM_ERR_NOT_AVAILABLE, lib.GrabImage(hDevice, image, (uint)image.Length));

            IntPtr buffer = Marshal.AllocHGlobal(image.Length);
            try
            {
                lib.SetEnumReg(hDevice, L.MCAM_ACQUISITION_MODE, L.ACQUISITION_MODE_CONTINUOUS);
                SoftwareTrigger();
                lib.AcqStart(hDevice);
                var watch = System.Diagnostics.Stopwatch.StartNew();
                Assert.Equal(L.MCAM_ERR_TIMEOUT, lib.GrabImage(hDevice, buffer, (uint)image.Length));
                // The wait is the 200 ms set by SoftwareTrigger; the check asks only for 150 ms to
                // leave a margin.
                Assert.True(watch.ElapsedMilliseconds >= 150);

                // A trigger makes one frame; DoAbortGrab ends a grab that waits for the next.
                lib.SetCmdReg(hDevice, L.MCAM_TRIGGER_SOFTWARE);
                Assert.Equal(L.MCAM_ERR_SUCCESS, lib.GrabImage(hDevice, buffer, (uint)image.Length));
                lib.SetGrabTimeout(hDevice, 5000);
                // The grab runs on another task because it blocks for up to 5 s until it gets a
                // frame or an abort.
                Task<int> waiting = Task.Run(() => lib.GrabImage(hDevice, buffer, (uint)image.Length));
                // DoAbortGrab is sent every 50 ms until the task ends, so the test does not depend
                // on the grab already waiting when the first abort goes out.
                while (await Task.WhenAny(waiting, Task.Delay(50)) != waiting)
                    Assert.Equal(L.MCAM_ERR_SUCCESS, lib.DoAbortGrab(hDevice));
                Assert.Equal(L.MCAM_ERR_ABORT, await waiting);
            }
            finally
            {
                Marshal.FreeHGlobal(buffer);
            }
        }
    }
}
