/*
 * Base class for device SDK plugins. Subclasses implement device scanning and logout. InitData
 * puts every configured IPC and ITS device from CoreService's ProcessInfo into LoginFailureQueue,
 * so each one starts out waiting for a login. The protected dictionaries keyed by string are for
 * subclasses to fill, since nothing in this class writes to them.
 */
using JalnoNor.DAQ.Core.Model;
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace JalnoNor.DAQ.Core.Service
{
    public abstract class AbsSDKPlugin
    {
        protected Dictionary<string, IPCInfo> loginedIPCList = new Dictionary<string, IPCInfo>();
        protected Dictionary<string, ITSInfo> loginedITSList = new Dictionary<string, ITSInfo>();

        private ConcurrentQueue<IDeviceInfo> _loginFailureQueue=null;

        public UploadVehService UploadVehicle { get => uploadVehicle; set => uploadVehicle = value; }
        public UploadFaceService UploadFace { get => uploadFace; set => uploadFace = value; }
        /// <summary>
        /// Creates the queue on first read if InitData has not run yet. InitData then replaces it,
        /// so a reference taken earlier still points to the old queue.
        /// </summary>
        public ConcurrentQueue<IDeviceInfo> LoginFailureQueue {
            get {
                if (_loginFailureQueue == null)
                {
                    _loginFailureQueue = new ConcurrentQueue<IDeviceInfo>();
                }
                return _loginFailureQueue;
            }
        }

        public abstract bool ScanDeviceInfo();
        public virtual bool InitData()
        {
            // Each call starts a fresh queue, so calling InitData again discards anything already
            // queued instead of adding the devices twice.
            _loginFailureQueue = new ConcurrentQueue<IDeviceInfo>();
            // A null device list is skipped and an empty one adds nothing; IPC devices are queued
            // ahead of ITS devices.
            if (CoreService.GetInstance().ProcessInfo.IPCInfoList != null)
            {
                foreach (var dataItem in CoreService.GetInstance().ProcessInfo.IPCInfoList)
                {
                   _loginFailureQueue.Enqueue(dataItem);
                }
            }

            if (CoreService.GetInstance().ProcessInfo.ITSInfoList != null)
            {
                foreach (var dataItem in CoreService.GetInstance().ProcessInfo.ITSInfoList)
                {
                    _loginFailureQueue.Enqueue(dataItem);
                }
            }
            // In this base version the method returns true whatever the lists contained.
            return true;
        }

        public abstract void LoginOut();

        private UploadVehService uploadVehicle ;
        private UploadFaceService uploadFace;
    }
}
