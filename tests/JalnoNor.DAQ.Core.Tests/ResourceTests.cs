/*
 * Checks that KeyMapperService.AnalyzeProc reads the resource.json beside the test assembly into
 * CoreService's process info, that getMapperKey maps record values to platform keys, that a
 * resource lacking its channel section is refused, and that an IPCInfo countdown ends by calling
 * Runtimes.
 */
using JalnoNor.DAQ.Core.Model;
using JalnoNor.DAQ.Core.Service;
using Newtonsoft.Json.Linq;
using System;
using System.IO;
using System.Linq;
using System.Threading;
using Xunit;

namespace JalnoNor.DAQ.Core.Tests
{
    public class ResourceTests
    {
        public static string Resource()
        {
            return File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "resource.json"));
        }

        [Fact]
        public void AnalyzeProcFillsTheProcessInfo()
        {
            Assert.True(KeyMapperService.getInstance().AnalyzeProc(Resource()));

            DAQProcessInfo info = CoreService.GetInstance().ProcessInfo;
            Assert.Equal("stub", info.DAQServerInfo.manufactuerId);
            Assert.Equal(new[] { "road-1", "road-2" }, info.RoadMonitors.Keys);
            Assert.Equal(new[] { "ch-1", "ch-2" }, info.Channels.Keys);
            // The PlateColor field mapper maps key "02" to "blue"; getMapperKey in the next test
            // goes the other way, from "blue" to "02".
            Assert.Equal("blue", info.FieldMapper.Single(f => f.beanValue == "PlateColor").dicFieldMap["02"]);
            Assert.Equal("ipc-1", info.IPCInfoList.Single().id);
            Assert.Equal("ipc-1", info.ITSInfoList.Single().ipcInfoList.Single().id);
        }

        [Fact]
        public void GetMapperKeyGivesThePlatformKey()
        {
            KeyMapperService mapper = KeyMapperService.getInstance();
            Assert.True(mapper.AnalyzeProc(Resource()));

            Assert.Equal("02", mapper.getMapperKey("PlateColor", "blue"));
            Assert.Equal("ch-2", mapper.getMapperKey("ChannelCode", "2"));
            Assert.Equal("road-1", mapper.getMapperKey("RoadCode", "C01"));
            // A plate number has no mapping, so the value is expected back exactly as given.
            Assert.Equal("A12345", mapper.getMapperKey("PlateNumber", "A12345"));
        }

        [Fact]
        public void AResourceWithAPartMissingIsRefused()
        {
            JObject resource = JObject.Parse(Resource());
            resource.Remove("channel");

            Assert.False(KeyMapperService.getInstance().AnalyzeProc(resource.ToString()));
        }

        [Fact]
        public void IpcCountdownEndsInRuntimes()
        {
            IPCInfo ipc = new IPCInfo();
            ManualResetEventSlim ranOut = new ManualResetEventSlim();
            ipc.Runtimes = i => ranOut.Set();

            ipc.StartTime();
            // The count is set after StartTime; the test expects it to reach 0 and fire Runtimes
            // within 10 s.
            ipc.times = 2;

            Assert.True(ranOut.Wait(10000));
            Assert.Equal(0, ipc.times);
        }
    }
}
