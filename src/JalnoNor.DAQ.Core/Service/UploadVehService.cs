/*
 * Batches queued vehicle records and uploads them to IoDService over Thrift, falling back to a
 * file buffer when the queue overflows or a send fails. AddQueue enqueues records, and the
 * parameterless SendIoDInfo loop drains them while isRunning holds. Start creates buffService from
 * manufacturer-specific file names before base.Start, because both paths write through it.
 */
using JalnoNor.DAQ.Core.FileBuffer;
using JalnoNor.DAQ.Core.Model;
using JalnoNor.DAQ.ThriftSDK.Model;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using Thrift.Protocol;

namespace JalnoNor.DAQ.Core.Service
{
    public class UploadVehService : AbsUploadService
    {
        private ConcurrentQueue<VehicleInfo> vehicleInfosQueue = new ConcurrentQueue<VehicleInfo>();
        public override void Start(string iodIp, int iodPort, string manufactuerId)
        {
            // With manufacturer id A1, the files are A1VehicleBuffer.txt and A1VehicleSign.txt in
            // folderPath.
            string vehName = manufactuerId + "VehicleBuffer.txt";
            string vehSign = manufactuerId + "VehicleSign.txt";
            buffService = new BufferService(folderPath, vehName, vehSign);
            base.Start(iodIp, iodPort, manufactuerId);
        }
        public override void Stop()
        {
            base.Stop();
        }
        public override void SendIoDInfo()
        {
            List<VehicleInfo> iodInfoList = new List<VehicleInfo>();
            while (isRunning) {
                // Everything currently queued is collected into one batch. When nothing arrived,
                // the loop sleeps 100 ms before checking again.
                while (!vehicleInfosQueue.IsEmpty)
                {
                    VehicleInfo vehInfo;
                    var isOk = vehicleInfosQueue.TryDequeue(out vehInfo);
                    if (!isOk) continue;
                    iodInfoList.Add(vehInfo);
                }
                if (iodInfoList.Count == 0)
                {
                    Thread.Sleep(100);
                    continue;
                }
                bool isSuccess = IoDService.SendVehiclesThrift(iodInfoList);
                // Failure writes the batch to the buffer file and records whether that worked.
                // Success replays any buffered records. Clearing afterwards drops the in-memory
                // batch in both cases.
                if (!isSuccess)
                {
                    this.isBuffered = this.buffService.WriteBuffInfo<VehicleInfo>(iodInfoList);
                }
                else if (isBuffered)
                {
                    buffService.ReadBuffInfo<VehicleInfo>(IoDService);
                }
                iodInfoList.Clear();
            }
        }

        public override bool AddQueue(TBase iodInfo)
        {
            // Above defaultPerSize queued records, each new record bypasses memory and is buffered
            // to file. True is returned regardless.
            if (vehicleInfosQueue.Count > defaultPerSize)
            {
                this.isBuffered = this.buffService.WriteBuffInfo<TBase>(iodInfo);
                return true;
            }
            VehicleInfo model = iodInfo as VehicleInfo;
            vehicleInfosQueue.Enqueue(model);
            return true;
        }
        /// <summary>
        /// Uploads the given list immediately, skipping the queue and the buffer.
        /// </summary>
        public bool SendIoDInfo(List<VehicleInfo> iodInfoList)
        {
            return IoDService.SendVehiclesThrift(iodInfoList);
        }
    }
}
