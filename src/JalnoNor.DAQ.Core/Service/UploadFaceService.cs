/*
 * Batches queued face records and uploads them to IoDService over Thrift, spilling to a file
 * buffer when the queue is full or a send fails. AddQueue is the producer side, and the
 * parameterless SendIoDInfo is the consumer loop, which runs while isRunning is set. buffService
 * must exist before either runs, so Start builds it before calling base.Start.
 */
using JalnoNor.DAQ.Core.FileBuffer;
using JalnoNor.DAQ.Core.Service;
using JalnoNor.DAQ.ThriftSDK.Model;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using Thrift.Protocol;

namespace JalnoNor.DAQ.Core.Service
{
    public class UploadFaceService : AbsUploadService
    {
        private ConcurrentQueue<FaceInfo> faceInfosQueue = new ConcurrentQueue<FaceInfo>();
        public override void Start(string iodIp, int iodPort, string manufactuerId)
        {
            // For manufacturer id A1, the files are A1faceBuffer.txt and A1faceSign.txt under
            // folderPath.
            string faceName = manufactuerId + "faceBuffer.txt";
            string faceSign = manufactuerId + "faceSign.txt";
            buffService = new BufferService(folderPath, faceName, faceSign);
            base.Start(iodIp, iodPort, manufactuerId);
        }
        public override void Stop()
        {
            base.Stop();
        }
        public override void SendIoDInfo()
        {
            List<FaceInfo> iodInfoList = new List<FaceInfo>();
            // Each pass drains everything queued into one batch. An empty batch sleeps 100 ms and
            // polls again.
            while (isRunning) {
                while (!faceInfosQueue.IsEmpty)
                {
                    FaceInfo faceInfo;
                    bool isOk = faceInfosQueue.TryDequeue(out faceInfo);
                    if (!isOk) continue;
                    iodInfoList.Add(faceInfo);
                }
                if (iodInfoList.Count == 0)
                {
                    Thread.Sleep(100);
                    continue;
                }

                bool isSuccess = IoDService.SendFaceInfosThrift(iodInfoList);
                // A failed batch goes to the buffer file. After a successful send, earlier
                // buffered records are replayed through IoDService. The batch is cleared either
                // way, so a failed batch is not retried from memory.
                if (!isSuccess)
                {
                    this.isBuffered = this.buffService.WriteBuffInfo<FaceInfo>(iodInfoList);
                }
                else if (isBuffered)
                {
                    buffService.ReadBuffInfo<FaceInfo>(IoDService);
                    
                }
                iodInfoList.Clear();
            }
        }

        public override bool AddQueue(TBase iodInfo)
        {
            // Once more than defaultPerSize records are waiting, new records are written to the
            // buffer file instead. The call returns true on both paths.
            if (faceInfosQueue.Count > defaultPerSize)
            {
                this.isBuffered = this.buffService.WriteBuffInfo<TBase>(iodInfo);
                return true;
            }
            FaceInfo model = iodInfo as FaceInfo;
            faceInfosQueue.Enqueue(model);
            return true;
        }

        /// <summary>
        /// Sends a caller-supplied batch directly, without the queue or the file buffer.
        /// </summary>
        public bool SendIoDInfo(List<FaceInfo> iodInfoList)
        {
            return IoDService.SendFaceInfosThrift(iodInfoList);
        }
    }
}
