/*
 * Drives CoreService through three starts: with an empty process info, then with the resource, a
 * camera root named captures and an IoD test server, then with no camera root. The second start
 * should log in the ITS device and upload two vehicles and one face from the capture files, with
 * fields mapped and the panorama image before the feature image, and StopServer should then mark
 * the device logged out. The third start captures console output to count scan failures.
 */
using JalnoNor.DAQ.Core.Model;
using JalnoNor.DAQ.Core.Service;
using JalnoNor.DAQ.ThriftSDK.Model;
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

namespace JalnoNor.DAQ.Core.Tests
{
    public class ServerTests
    {
        [Fact]
        public void StartServerRunsThePluginAndStopServerLogsItOut()
        {
            CoreService core = CoreService.GetInstance();
            core.ProcessInfo = new DAQProcessInfo();
            core.StartServer();
            // With an empty process info, StartServer sets no ITS parameters.
            Assert.Null(core.ITSParamInfo);

            using (IoDTestServer iod = new IoDTestServer())
            {
                Assert.True(KeyMapperService.getInstance().AnalyzeProc(ResourceTests.Resource()));
                core.ProcessInfo.DAQServerInfo.accessParams = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "captures");
                core.ProcessInfo.IoDIp = "127.0.0.1";
                core.ProcessInfo.IoDPort = iod.Port;
                core.StartServer();

                Assert.Equal(50, core.ITSParamInfo.PerSize);
                Assert.False(core.ITSParamInfo.IsIPC);
                Assert.Equal("plateNo", core.VehicleFieldInfo.PlateNumber);
                IoDTestServer.WaitFor(() => iod.Vehicles.Count == 2 && iod.Faces.Count == 1);
                VehicleInfo vehicle = iod.Vehicles.Single(v => v.Guid == "veh-0001");
                // Fields arrive mapped to platform keys by the resource, and DeviceCode is the
                // code of the camera that delivered the record.
                Assert.Equal(new[] { "A12345", "02", "ch-1", "road-1", "ITS001" }, new[] { vehicle.PlateNumber, vehicle.PlateColor, vehicle.ChannelCode, vehicle.RoadCode, vehicle.DeviceCode });
                Assert.Equal(new[] { core.panoramaImgFlag, core.featureImgFlag }, vehicle.ImageList.Select(i => i.ImgType));
                Assert.Equal("face-0001", iod.Faces.Single().Guid);
                ITSInfo its = core.ProcessInfo.ITSInfoList.Single();
                Assert.True(its.state);

                core.StopServer();
                Assert.False(its.state);

                // restarted with no camera root, each scan fails: it is tried once, then waits for the next round
                core.ProcessInfo.DAQServerInfo.accessParams = null;
                TextWriter stdout = Console.Out;
                StringWriter console = new StringWriter();
                Console.SetOut(console);
                core.StartServer();
                Thread.Sleep(1000);
                core.StopServer();
                Console.SetOut(stdout);
                // With a null root, the plug-in's Path.Combine throws ArgumentNullException, and
                // exactly one line reporting that failure must appear within the second the server
                // ran.
                Assert.Single(Regex.Matches(console.ToString(), "the real Data scan failed:System.ArgumentNullException"));
            }
        }
    }
}
