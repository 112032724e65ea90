/*
 * Holds the settings of one DAQ process: its name, address and server record, plus road monitors
 * and channels keyed by string, and thread-safe queues of field mappings, ITS devices and IPC
 * devices.
 */
using JalnoNor.DAQ.ThriftSDK.Model;
using Newtonsoft.Json;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Timers;

namespace JalnoNor.DAQ.Core.Model
{
    public class DAQProcessInfo
    {
        /// <summary>
        /// 名称
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// DAQ的IP地址
        /// </summary>
        public string IoDIp { get; set; }
        /// <summary>
        /// DAQ的端口
        /// </summary>
        public int IoDPort { get; set; }

        private DAQServerInfo _DAQServerInfo;

        public DAQServerInfo DAQServerInfo
        {
            get
            {
                // Creates an empty server record on first read, so the getter never returns null,
                // even after null is assigned through the setter.
                if (_DAQServerInfo == null)
                {
                    _DAQServerInfo = new DAQServerInfo();
                }
                return _DAQServerInfo;
            }
            set
            {
                _DAQServerInfo = value;
            }
        }

        public Dictionary<string, RoadMonitorInfo> RoadMonitors { get; set; }

        public Dictionary<string, ChannelInfo> Channels { get; set; }

        /// <summary>
        /// Concurrent queues let several threads add and remove entries without extra locking.
        /// </summary>
        public ConcurrentQueue<DAQFieldInfo> FieldMapper { get; set; }

        public ConcurrentQueue<ITSInfo> ITSInfoList { get; set; }

        public ConcurrentQueue<IPCInfo> IPCInfoList { get; set; }
        /// <summary>
        /// 配置字符串
        /// </summary>
        private string StrParams { get; set; }
    }
}
