using JalnoNor.DAQ.ThriftSDK.Model;
using Newtonsoft.Json;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Timers;

namespace JalnoNor.DAQ.Core.Model
{
    [Serializable]
    public class BufferSignInfo
    {
        /// <summary>
        /// 缓存文件发送的行数
        /// </summary>
        public long SendLines { get; set; }
    }

    public class ChannelInfo
    {
        /// <summary>
        /// id
        /// </summary>
        public string id { get; set; }

        /// <summary>
        /// code
        /// </summary>
        public string code { get; set; }

        /// <summary>
        /// name
        /// </summary>
        public string name { get; set; }

        /// <summary>
        /// type
        /// </summary>
        public string type { get; set; }

        /// <summary>
        /// minSpeed
        /// </summary>
        public double minSpeed { get; set; }

        /// <summary>
        /// maxSpeed
        /// </summary>
        public double maxSpeed { get; set; }

        /// <summary>
        /// direction
        /// </summary>
        public string direction { get; set; }

        /// <summary>
        /// 状态
        /// </summary>
        public string status { get; set; }

        /// <summary>
        /// sortNumber
        /// </summary>
        public int sortNumber { get; set; }

        /// <summary>
        /// 路口ID
        /// </summary>
        public string roadMonitorId { get; set; }

        /// <summary>
        /// 设备ID
        /// </summary>
        public string deviceId { get; set; }

        /// <summary>
        /// mappingId
        /// </summary>
        public string mappingId { get; set; }

        /// <summary>
        /// 计重方向
        /// </summary>
        public string JC_Direction { get; set; }

        /// <summary>
        /// 图片编码
        /// </summary>
        public string channelCode { get; set; }
    }

    public class DAQFieldInfo
    {
        /// <summary>
        /// 车辆对象中的属性名
        /// </summary>
        public string beanValue { get; set; }
        /// <summary>
        /// 外部抽取的存储过程名/字段名
        /// </summary>
        public string externalValue { get; set; }

        /// <summary>
        /// 转换类型：CAB  依赖对象/函数 OBJ  包含逻辑
        /// </summary>
        public string transformClass { get; set; }

        /// <summary>
        /// 图片类型
        /// </summary>
        public string imgType { get; set; }

        /// <summary>
        /// 字典属性
        /// </summary>
        public Dictionary<string, string> dicFieldMap { get; set; }
    }

    public class DAQMapperInfo
    {
        /// <summary>
        /// 厂商名
        /// </summary>
        public string manufactuer { get; set; }
        /// <summary>
        /// 实体名称
        /// </summary>
        public string bean { get; set; }
        /// <summary>
        /// 路口数据接收程序库（服务端程序库）
        /// </summary>
        public string dllName { get; set; }

        /// <summary>
        /// 设备驱动程序包（服务端依赖程序库）
        /// </summary>
        public string sdkPath { get; set; }
    }

    public class DAQServerInfo
    {
        /// <summary>
        /// id
        /// </summary>
        public string id { get; set; }
        /// <summary>
        /// code
        /// </summary>
        public string code { get; set; }
        /// <summary>
        /// name
        /// </summary>
        public string name { get; set; }
        /// <summary>
        /// ip
        /// </summary>
        public string ip { get; set; }
        /// <summary>
        /// port
        /// </summary>
        public string port { get; set; }
        /// <summary>
        /// command
        /// </summary>
        public string command { get; set; }
        /// <summary>
        /// status
        /// </summary>
        public string status { get; set; }
        /// <summary>
        /// 是否是天网标识
        /// </summary>
        public string manufactuerId { get; set; }
        /// <summary>
        /// 采集方式  file 文件采集  socket 长连接接收
        /// </summary>
        public string accessType { get; set; }
        /// <summary>
        /// 接口获取的地址
        /// </summary>
        public string accessParams { get; set; }
        /// <summary>
        /// 配置映射
        /// </summary>
        public string configMap { get; set; }
    }

    public class IPCInfo: IDeviceInfo
    {
        #region IoD民警身份核实
        private Timer time;
        public int times;
        public Action<IPCInfo> Runtimes;
        #endregion

        /// <summary>
        /// id
        /// </summary>
        public string id { get; set; }

        /// <summary>
        /// code
        /// </summary>
        public string code { get; set; }

        /// <summary>
        /// name
        /// </summary>
        public string name { get; set; }

        /// <summary>
        /// type
        /// </summary>
        public string type { get; set; }

        /// <summary>
        /// model
        /// </summary>
        public string model { get; set; }

        /// <summary>
        /// manufactuerId
        /// </summary>
        public string manufactuerId { get; set; }

        /// <summary>
        /// recServerId
        /// </summary>
        public string recServerId { get; set; }

        /// <summary>
        /// ip
        /// </summary>
        public string ip { get; set; }

        /// <summary>
        /// port
        /// </summary>
        public int port { get; set; }

        /// <summary>
        /// user
        /// </summary>
        public string user { get; set; }

        /// <summary>
        /// password
        /// </summary>
        public string password { get; set; }

        /// <summary>
        /// orgId
        /// </summary>
        public string orgId { get; set; }

        /// <summary>
        /// roadMonitorId
        /// </summary>
        public string roadMonitorId { get; set; }

        /// <summary>
        /// terminalId
        /// </summary>
        public string terminalId { get; set; }

        /// <summary>
        /// mappingId
        /// </summary>
        public string mappingId { get; set; }

        /// <summary>
        /// 设备登录ID
        /// </summary>
        public int lLoginID { get; set; }

        /// <summary>
        /// 布防ID
        /// </summary>
        public long lAlarmHandle { get; set; }

        /// <summary>
        /// 区分是ITS设备，还是IPC设备
        /// </summary>
        public bool isIpc
        {
            get { return true; }
        }

        public bool state { get; set; }

        public bool lTime { get; set; }

        public void StartTime()
        {
            if (time != null)
            {
                time.Close();
                time = null;
            }

            times = 300;
            time = new Timer(1000);
            time.Elapsed += new ElapsedEventHandler(time_Elapsed);
            time.Start();
        }

        private void StopTime()
        {
            if (time != null) time.Stop();
        }

        private void time_Elapsed(object sender, ElapsedEventArgs e)
        {
            times--;
            if (times == 0)
            {
                StopTime();
                ExRuntimesEvent();
            }
        }

        protected void ExRuntimesEvent()
        {
            if (Runtimes != null)
            {
                Runtimes(this);
            }
        }
    }

    public class ITSInfo: IDeviceInfo
    {
        /// <summary>
        /// id
        /// </summary>
        public string id { get; set; }

        /// <summary>
        /// code
        /// </summary>
        public string code { get; set; }

        /// <summary>
        /// name
        /// </summary>
        public string name { get; set; }

        /// <summary>
        /// type
        /// </summary>
        public string type { get; set; }

        /// <summary>
        /// model
        /// </summary>
        public string model { get; set; }

        /// <summary>
        /// manufactuerId
        /// </summary>
        public string manufactuerId { get; set; }

        /// <summary>
        /// recServerId
        /// </summary>
        public string recServerId { get; set; }

        /// <summary>
        /// ip
        /// </summary>
        public string ip { get; set; }

        /// <summary>
        /// port
        /// </summary>
        public int port { get; set; }

        /// <summary>
        /// user
        /// </summary>
        public string user { get; set; }

        /// <summary>
        /// password
        /// </summary>
        public string password { get; set; }

        /// <summary>
        /// orgId
        /// </summary>
        public string orgId { get; set; }

        /// <summary>
        /// mappingId
        /// </summary>
        public string mappingId { get; set; }

        /// <summary>
        /// 设备登录ID
        /// </summary>
        public int lLoginID { get; set; }

        public List<IPCInfo> ipcInfoList { get; set; }

        /// <summary>
        /// 区分是ITS设备，还是IPC设备
        /// </summary>
        public bool isIpc
        {
            get { return false; }
        }

        public bool state { get; set; }
    }

}
