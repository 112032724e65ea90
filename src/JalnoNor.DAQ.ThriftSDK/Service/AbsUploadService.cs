/*
 * Base class for services that send Thrift messages through a SendIoDService connection on a
 * background thread. Subclasses take items in through AddQueue and send them in SendIoDInfo, which
 * runs on the thread that Start creates. Start sets isRunning and Stop clears it, and both share
 * the sendThread and IoDService fields. Start also reads the batch size from CoreService's
 * ITSParamInfo.
 */
using JalnoNor.DAQ.Core.FileBuffer;
using System;
using System.IO;
using System.Threading;
using Thrift.Protocol;

namespace JalnoNor.DAQ.Core.Service
{
    public abstract class AbsUploadService
    {
        protected SendIoDService IoDService = null;
        protected Thread sendThread;
        protected BufferService buffService = null;
        protected bool isRunning = true;
        protected int defaultPerSize = 50;
        protected bool isBuffered = true;
        protected string folderPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "BuffFile/");
        public abstract void SendIoDInfo();

        public abstract bool AddQueue(TBase iodInfo);

        public virtual void Start(string iodIp, int iodPort, string manufactuerId)
        {
            IoDService = new SendIoDService(iodIp, iodPort);
            // Stop clears isRunning, aborts and drops any earlier thread so only one sending
            // thread is kept, and calls DestroyClient on the client created just above.
            Stop();
            if (sendThread==null)
            {
                isRunning = true;
                sendThread = new Thread(SendIoDInfo);
                sendThread.Start();
            }

            if (CoreService.GetInstance().ITSParamInfo!=null)
            {
                // A PerSize of zero or less falls back to 50, so PerSize 200 gives 200 and PerSize
                // 0 gives 50.
                this.defaultPerSize = CoreService.GetInstance().ITSParamInfo.PerSize>0?CoreService.GetInstance().ITSParamInfo.PerSize:50;
            }
        }

        public  virtual void Stop()
        {   isRunning = false;
            try
            {
                if (sendThread != null)
                {
                    sendThread.Abort();
                    sendThread = null;
                }
                if (IoDService!=null)
                {
                    IoDService.DestroyClient();
                }              
            }
            finally
            {
            }
        }
    }
}
