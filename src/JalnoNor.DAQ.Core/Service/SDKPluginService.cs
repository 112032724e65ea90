/*
 * Runs one SDK plugin. Start gives the plugin face and vehicle upload services and initialises it.
 * It then starts both uploaders against the configured IoD address and launches a background
 * thread. That thread calls ScanDeviceInfo once a minute, but only after ProcessInfo and a
 * non-empty field mapper exist. IoDIp, IoDPort, ManufactuerId and AbsSDKPlugin must be set before
 * Start.
 */
using Newtonsoft.Json;
using JalnoNor.DAQ.Core.Model;
using JalnoNor.DAQ.Utils;
using System;
using System.Collections.Concurrent;
using System.Threading;

namespace JalnoNor.DAQ.Core.Service
{
    public class SDKPluginService
    {
        public AbsSDKPlugin AbsSDKPlugin { get; set; }
        public String IoDIp { get; set; }
        public int IoDPort { get; set; }
        public String ManufactuerId { get; set; }
        private bool isRunning = true;
        /// <summary>
        /// This is the pause between scans, in milliseconds, so one minute.
        /// </summary>
        private const int SLEEP_TIME = 60000;
        private Thread scanRealThread;
        public void Start()
        {
            this.AbsSDKPlugin.UploadFace = new UploadFaceService();
            this.AbsSDKPlugin.UploadVehicle = new UploadVehService();
            bool isOK = this.AbsSDKPlugin.InitData();
            // When initialisation fails, the method prints a message and waits for console input.
            // Neither uploader nor the scan thread is started.
            if (!isOK)
            {
                Console.WriteLine("sdk iniData error");
                Console.Read();
            }
            else
            {
                this.AbsSDKPlugin.UploadFace.Start(IoDIp, IoDPort, ManufactuerId);
                this.AbsSDKPlugin.UploadVehicle.Start(IoDIp, IoDPort, ManufactuerId);
                scanRealThread = new Thread(run);
                scanRealThread.Start();
            }
        }
        public void Stop()
        {
            // The flag is cleared first so the loop stops at its next check. Abort then interrupts
            // a thread that may be inside its one-minute sleep.
            isRunning = false;
            this.AbsSDKPlugin.LoginOut();
            this.AbsSDKPlugin.UploadFace.Stop();
            this.AbsSDKPlugin.UploadVehicle.Stop();
            if (scanRealThread != null)
            {
                scanRealThread.Abort();
            }
        }
        /// <summary>
        /// A missing prerequisite triggers a retry after 5 seconds instead of the full minute. A
        /// scan exception is printed and the loop still waits the full interval before trying
        /// again.
        /// </summary>
        private void run()
        {
            while (isRunning)
            {
                try
                {
                    if (CoreService.GetInstance().ProcessInfo == null)
                    {
                        Console.WriteLine("the processInfo is null");
                        Thread.Sleep(5000);
                        continue;
                    }
                    if (CoreService.GetInstance().ProcessInfo.FieldMapper == null ||
                        CoreService.GetInstance().ProcessInfo.FieldMapper.Count == 0)
                    {
                        Console.WriteLine("the field mapper is empty");
                        Thread.Sleep(5000);
                        continue;
                    }
                    if (this.AbsSDKPlugin == null)
                    {
                        Console.WriteLine("the scanDataAbs is null");
                        Thread.Sleep(5000);
                        continue;
                    }

                    this.AbsSDKPlugin.ScanDeviceInfo();
                }
                catch (Exception e)
                {
                    Console.WriteLine("the real Data scan failed:" + e);
                }
                Thread.Sleep(SLEEP_TIME);
            }
        }
    }
}
