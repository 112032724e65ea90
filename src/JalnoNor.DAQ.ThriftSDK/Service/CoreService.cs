/*
 * Holds one process-wide instance that turns the settings in ProcessInfo into a running collection
 * pipeline. StartServer parses DAQServerInfo.configMap into ITSParamInfo, loads the field mapper
 * from Config/DAQFieldInfo.json, and picks the plugin class for the configured manufacturer from
 * Config/ITSConfig.json. It then starts an SDKPluginService with the IoD address, followed by a
 * SysMemoryService. ProcessInfo must be filled in before StartServer runs. AbsUploadService.Start
 * reads ITSParamInfo through GetInstance and keeps its default batch size while that value is
 * null. StopServer stops both services and clears the running flag.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using JalnoNor.DAQ.Core.Model;
using JalnoNor.DAQ.Utils;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace JalnoNor.DAQ.Core.Service
{
    public class CoreService
    {
        /// <summary>
        /// Creates the instance on first call and returns the same one afterwards.
        /// </summary>
        public static CoreService GetInstance()
        {
            if (s_coreService == null)
            {
                s_coreService = new CoreService();
            }
            return s_coreService;
        }

        private DAQProcessInfo _ProcessInfo;

        public DAQProcessInfo ProcessInfo
        {
            get
            {
                // Never returns null: an empty DAQProcessInfo is created on first read, and a null
                // set is replaced the same way on the next read.
                if (_ProcessInfo == null)
                {
                    _ProcessInfo = new DAQProcessInfo();
                }
                return _ProcessInfo;
            }
            set
            {
                _ProcessInfo = value;
            }
        }

        public ITSParamInfo ITSParamInfo { get => iTSParamInfo; set => iTSParamInfo = value; }
        public VehicleFieldInfo VehicleFieldInfo { get => vehicleFieldInfo; set => vehicleFieldInfo = value; }

        public void StartServer()
        {
            // isRunning is set only at the very end, so any early return below leaves the server
            // stopped and a later call can try again.
            if (isRunning)
                return;
            if (string.IsNullOrEmpty(ProcessInfo.DAQServerInfo.configMap))
            {
                Console.WriteLine("ProcessInfo.DAQServerInfo.configMap is empty.");
                return;
            }
          
            JObject jObject = JObject.Parse(ProcessInfo.DAQServerInfo.configMap);
            if (jObject == null)
            {
                Console.WriteLine("the JObject parse ProcessInfo.DAQServerInfo.configMap failed.");
                return;
            }
            // ReflectionHelper fills the ITSParamInfo properties from the parsed JSON, and a null
            // result stops startup.
            ITSParamInfo = ReflectionHelper.Instance().SetEntityPropertyInfo<ITSParamInfo>(jObject, null);
            if (ITSParamInfo == null)
            {
                Console.WriteLine("the JObject parse ProcessInfo.DAQServerInfo.configMap failed.");
                return;
            }
            // Access type "003" (ipcCode) marks video access, so accessType "003" gives IsIPC true
            // and any other value gives false.
            ITSParamInfo.IsIPC = ProcessInfo.DAQServerInfo.accessType == ipcCode;//设置接入方式 是否是视频接入
            VehicleFieldInfo = GetVehicleFieldInfo();
            if (VehicleFieldInfo == null)
            {
                Console.WriteLine("the VehicleFieldInfo mapper is null");
                return;
            }

            // The plugin is looked up only after ITSParamInfo and VehicleFieldInfo are set, so
            // both are in place before the plugin service starts.
            AbsSDKPlugin dataScan = this.GetDataScan();

            if (dataScan==null)
            {
                Console.WriteLine("the AbsSDKPlugin is null.please check manufactuerId [" + ProcessInfo.DAQServerInfo.manufactuerId + "] config");
                return;
            }

            pluginService = new SDKPluginService();
            pluginService.AbsSDKPlugin = dataScan;
            pluginService.IoDIp = ProcessInfo.IoDIp;
            pluginService.IoDPort = ProcessInfo.IoDPort;
            pluginService.ManufactuerId = ProcessInfo.DAQServerInfo.manufactuerId;
            // Start is called only after the plugin, IoD address and manufacturer id have been
            // assigned.
            pluginService.Start();


            //启动内存通知 
            memoryService = new SysMemoryService();
            memoryService.Start();

            isRunning = true;
        }
        /// <summary>
        /// 加载采集的字段映射配置
        /// </summary>
        /// <returns></returns>
        private VehicleFieldInfo GetVehicleFieldInfo()
        {
            VehicleFieldInfo info = null;

            try
            {
                // configPath is the Config folder under the application base directory.
                string filePath = configPath + "DAQFieldInfo.json";
                if (!File.Exists(filePath))
                {
                    Console.WriteLine("the FieldInfo.json is not exists: " + filePath);
                    return info;
                }
                string jsonString = FileHelper.ReadFile(filePath);
               
                JObject jObject = JObject.Parse(jsonString);
                // A missing "VehicleFieldInfo" key or invalid JSON throws, and the exception is
                // printed below, so the method returns null and StartServer stops.
                string mapperInfo = jObject["VehicleFieldInfo"].ToString();
                info = JsonConvert.DeserializeObject<VehicleFieldInfo>(mapperInfo);
              
            }
            catch (Exception ex)
            {
                
                Console.WriteLine(ex);
            }
            return info;
        }
        //加载字段映射数组
        public List<DAQFieldInfo> LoadFieldMapping()
        {
            // The empty list is returned if reading or parsing throws, while a missing file
            // returns null, so callers can get either one.
            List<DAQFieldInfo> lstDAQMapperInfo = new List<DAQFieldInfo>();
            try
            {
               
                string filePath = configPath + "DAQFieldMapping.json";
                if (!File.Exists(filePath))
                {
                    Console.WriteLine("the DAQFieldMapping.json is not exists: " + filePath);
                    return null;
                }
                string jsonString = FileHelper.ReadFile(filePath);
                JObject jObject = JObject.Parse(jsonString);
                string mapperInfo = jObject["DAQFieldMapping"].ToString();
                lstDAQMapperInfo = JsonConvert.DeserializeObject<List<DAQFieldInfo>>(mapperInfo);
                Console.WriteLine("the DAQFieldMapping loaded succed");
            }
            catch (Exception ex)
            {

                Console.WriteLine(ex);
            }
            return lstDAQMapperInfo;
        }

        /// <summary>
        /// 获取当前数据采集厂商配置
        /// </summary>
        /// <returns></returns>
        private AbsSDKPlugin GetDataScan()
        {
            AbsSDKPlugin service = null;
            try
            {
                
                string filePath = configPath + "ITSConfig.json";
                if (!File.Exists(filePath))
                {
                    Console.WriteLine("the ITSConfig is not exists. " + filePath);
                    return service;
                }
                string jsonString = FileHelper.ReadFile(filePath);
                JObject jObject = JObject.Parse(jsonString);
                string mapperInfo = jObject["DAQMapperInfo"].ToString();
                // Each entry maps a manufacturer id to an assembly name (dllName) and a full type
                // name (bean).
                List<DAQMapperInfo> lstDAQMapperInfo = JsonConvert.DeserializeObject<List<DAQMapperInfo>>(mapperInfo);
               
                foreach (var item in lstDAQMapperInfo)
                {
                    // Only the first entry whose manufacturer equals DAQServerInfo.manufactuerId
                    // is used, and later duplicates are ignored.
                    if (item.manufactuer != ProcessInfo.DAQServerInfo.manufactuerId)
                    {
                        continue;
                    }
                    // The type name is matched case-sensitively. If the type is not found or is
                    // not an AbsSDKPlugin, service becomes null.
                    service = Assembly.Load(item.dllName).CreateInstance(item.bean, false) as AbsSDKPlugin;
                    break;
                }

            }
            catch (Exception ex)
            {

                Console.WriteLine(ex);
            }
            return service;
        }

        /// <summary>
        /// Each service is stopped only if StartServer got far enough to create it.
        /// </summary>
        public void StopServer()
        {
            if (pluginService!=null)
            {
                pluginService.Stop();
            }
           
            if (memoryService!=null)
            {
                memoryService.Stop();
            }
            // Clearing the flag lets StartServer run the whole start sequence again.
            isRunning = false;
        }

        /// <summary>
        /// Value of DAQServerInfo.accessType that means video access.
        /// </summary>
        public   string ipcCode = "003";
        public   string panoramaImgFlag = "0";
        public   string featureImgFlag = "1";

        private static CoreService s_coreService = null;       
        private SDKPluginService pluginService = null;
        private SysMemoryService memoryService = null;
        private string configPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Config/");
        private ITSParamInfo iTSParamInfo;
        private VehicleFieldInfo vehicleFieldInfo;
        private bool isRunning = false;
    }
}
