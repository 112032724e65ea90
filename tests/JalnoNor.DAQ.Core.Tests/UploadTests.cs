/*
 * Tests the vehicle and face upload services and the file buffer against IoDTestServer. Records
 * sent while the server listens arrive with their fields and image bytes intact. A vehicle sent to
 * a port with no server is buffered on disk, its image as a .jpeg file and the record in a text
 * file, and the next successful send replays it and removes the buffer folder. A replay that fails
 * keeps every record, and buffers that share a folder replay only their own records.
 */
using JalnoNor.DAQ.Core.FileBuffer;
using JalnoNor.DAQ.Core.Service;
using JalnoNor.DAQ.ThriftSDK.Model;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

namespace JalnoNor.DAQ.Core.Tests
{
    public class UploadTests
    {
        /// <summary>
        /// Builds a vehicle with plate "P" plus its guid and one image of type "0" holding the
        /// given bytes, so Vehicle("v1", 1, 2, 3) has plate "Pv1" and image bytes {1, 2, 3}.
        /// </summary>
        private static VehicleInfo Vehicle(string guid, params byte[] image)
        {
            return new VehicleInfo { Guid = guid, PlateNumber = "P" + guid, ImageList = new List<ImageContent> { new ImageContent { ImgType = "0", ImgData = image } } };
        }

        [Fact]
        public void VehiclesAndFacesReachIoD()
        {
            using (IoDTestServer iod = new IoDTestServer())
            {
                UploadVehService vehicles = new UploadVehService();
                UploadFaceService faces = new UploadFaceService();
                vehicles.Start("127.0.0.1", iod.Port, "upload");
                faces.Start("127.0.0.1", iod.Port, "upload");

                vehicles.AddQueue(Vehicle("v1", 1, 2, 3));
                faces.AddQueue(new FaceInfo { Guid = "f1", DeviceCode = "IPC001", AccessTime = "2026-12-11 09:31:05", ImageList = new List<ImageContent> { new ImageContent { ImgType = "1", ImgData = new byte[] { 4, 5 } } } });
                IoDTestServer.WaitFor(() => iod.Vehicles.Count == 1 && iod.Faces.Count == 1);
                vehicles.Stop();
                faces.Stop();

                VehicleInfo vehicle = iod.Vehicles.Single();
                Assert.Equal("Pv1", vehicle.PlateNumber);
                Assert.Equal(new byte[] { 1, 2, 3 }, vehicle.ImageList.Single().ImgData);
                FaceInfo face = iod.Faces.Single();
                Assert.Equal(new[] { "f1", "IPC001", "2026-12-11 09:31:05" }, new[] { face.Guid, face.DeviceCode, face.AccessTime });
                Assert.Equal(new byte[] { 4, 5 }, face.ImageList.Single().ImgData);
            }
        }

        [Fact]
        public void AFailedSendIsBufferedAndReplayedByTheNextSend()
        {
            // The buffer folder is named from the service name given to Start, "replay", plus
            // VehicleBuffer, under BuffFile beside the test assembly.
            string buffer = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "BuffFile", "replayVehicleBuffer");
            // No server listens on this port yet, so the first send fails and its record goes to
            // the buffer.
            int port = IoDTestServer.FreePort();
            UploadVehService vehicles = new UploadVehService();
            vehicles.Start("127.0.0.1", port, "replay");

            vehicles.AddQueue(Vehicle("v1", 1, 2, 3));
            IoDTestServer.WaitFor(() => Directory.Exists(buffer) && Directory.GetFiles(buffer, "*.jpeg").Length == 1
                && File.ReadAllText(Path.Combine(buffer, "replayVehicleBuffer.txt")).Contains("v1"));

            using (IoDTestServer iod = new IoDTestServer(port))
            {
                vehicles.AddQueue(Vehicle("v2", 4));
                // Two arrivals mean v1 was replayed along with v2, and the folder is gone once the
                // buffer is emptied.
                IoDTestServer.WaitFor(() => iod.Vehicles.Count == 2 && !Directory.Exists(buffer));
                vehicles.Stop();

                Assert.Equal(new byte[] { 1, 2, 3 }, iod.Vehicles.Single(v => v.Guid == "v1").ImageList.Single().ImgData);
            }
        }

        [Fact]
        public void AReplayThatFailsHalfwayKeepsEveryRecordForTheNext()
        {
            BufferService buffer = new BufferService(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "BuffTest/"), "halfVehicleBuffer.txt", "halfVehicleSign.txt");
            buffer.WriteBuffInfo(Enumerable.Range(1, 60).Select(i => Vehicle("v" + i, (byte)i)).ToList());
            // Replaying to a port with no server returns false and, as the assertions below show,
            // keeps all 60 records.
            Assert.False(buffer.ReadBuffInfo<VehicleInfo>(new SendIoDService("127.0.0.1", IoDTestServer.FreePort())));
            // A record added after the failed replay must join the earlier ones, not replace them.
            buffer.WriteBuffInfo(Vehicle("v61", 61));

            using (IoDTestServer iod = new IoDTestServer())
            {
                Assert.True(buffer.ReadBuffInfo<VehicleInfo>(new SendIoDService("127.0.0.1", iod.Port)));
                Assert.Equal(Enumerable.Range(1, 61).Select(i => "v" + i), iod.Vehicles.Select(v => v.Guid));
                // Each image byte equals its record's number, so images must stay with their own
                // records through buffering and replay.
                Assert.Equal(Enumerable.Range(1, 61).Select(i => (byte)i), iod.Vehicles.Select(v => v.ImageList.Single().ImgData.Single()));
            }
        }

        [Fact]
        public void VehicleAndFaceBuffersInOneFolderAreReplayedApart()
        {
            string folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "BuffTest/");
            BufferService vehicles = new BufferService(folder, "apartVehicleBuffer.txt", "apartVehicleSign.txt");
            BufferService faces = new BufferService(folder, "apartFaceBuffer.txt", "apartFaceSign.txt");
            vehicles.WriteBuffInfo(Vehicle("v1", 1));
            faces.WriteBuffInfo(new FaceInfo { Guid = "f1", ImageList = new List<ImageContent> { new ImageContent { ImgType = "1", ImgData = new byte[] { 2 } } } });

            using (IoDTestServer iod = new IoDTestServer())
            {
                SendIoDService send = new SendIoDService("127.0.0.1", iod.Port);
                // One SendIoDService serves both replays; replaying faces must not send the
                // buffered vehicle, which arrives only once, from its own buffer.
                Assert.True(faces.ReadBuffInfo<FaceInfo>(send));
                Assert.True(vehicles.ReadBuffInfo<VehicleInfo>(send));
                Assert.Equal(new byte[] { 1 }, iod.Vehicles.Single().ImageList.Single().ImgData);
                // Nothing is left in the folder after both replays; the folder is shared with the
                // halfway replay test, whose files must be gone as well.
                Assert.Empty(Directory.GetFileSystemEntries(folder));
            }
        }
    }
}
