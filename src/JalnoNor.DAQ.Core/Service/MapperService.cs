/*
 * Parses one resource JSON document and stores its parts on the shared CoreService ProcessInfo:
 * server info, road monitors, channels, field mappings, and the optional IPC and ITS lists. Each
 * field mapping loaded by CoreService gets its dicFieldMap filled from one source. If the field's
 * beanValue names a ChannelInfo property, the channel ids are used. Otherwise, if it names a
 * RoadMonitorInfo property, the road ids are used. Otherwise the matching entry in the
 * "dictMapping" section is used. getMapperKey then reads ProcessInfo.FieldMapper, so AnalyzeProc
 * must have succeeded first.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using JalnoNor.DAQ.Core.Model;
using JalnoNor.DAQ.Utils;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace JalnoNor.DAQ.Core.Service
{
    public class KeyMapperService
    {
        private static KeyMapperService s_Service = null;
        #region - 构造单例 -
        /// <summary>
        /// Creates the instance on the first call and returns that same instance on every later
        /// call.
        /// </summary>
        public static KeyMapperService getInstance()
        {
            if (s_Service == null)
            {
                s_Service = new KeyMapperService();
            }

            return s_Service;
        }
        #endregion
       
       
        /// <summary>
        /// Returns true once every section is stored, or false after logging any exception, such as
        /// a missing "monitor", "channel" or "dictMapping" key. Sections are written to ProcessInfo
        /// as they are parsed, so a failure partway through leaves the earlier sections replaced
        /// and the later ones unchanged.
        /// </summary>
        public bool AnalyzeProc(String strJson)
        {
            try
            {
                Console.WriteLine("the resource is analyzing");
                JObject jsonAllObject = JObject.Parse(strJson);
                JObject jsonServerInfoObject = (JObject)jsonAllObject["ServerInfo"];

                CoreService.GetInstance().ProcessInfo.DAQServerInfo = ReflectionHelper.Instance().SetEntityPropertyInfo<DAQServerInfo>(jsonServerInfoObject, null);
                #region - path list -
                string strMonitorListValue = jsonAllObject["monitor"].ToString();
                List<RoadMonitorInfo> roadMonitorInfoList = JsonConvert.DeserializeObject<List<RoadMonitorInfo>>(strMonitorListValue);
                Dictionary<string, RoadMonitorInfo> roadMonitorInfoDict = new Dictionary<string, RoadMonitorInfo>();
                foreach (RoadMonitorInfo roadMonitor in roadMonitorInfoList)
                {
                    // The first entry for an id wins. For example, two monitors with id "A" keep
                    // only the first. A null id makes the dictionary throw, and the catch turns
                    // that into false.
                    if (roadMonitorInfoDict.ContainsKey(roadMonitor.id))
                        continue;
                    else
                        roadMonitorInfoDict.Add(roadMonitor.id, roadMonitor);

                }
                CoreService.GetInstance().ProcessInfo.RoadMonitors = roadMonitorInfoDict;

                #endregion
                #region - channel list -
                string strChannelListValue = jsonAllObject["channel"].ToString();
                List<ChannelInfo> channelInfoList = JsonConvert.DeserializeObject<List<ChannelInfo>>(strChannelListValue);
                Dictionary<string, ChannelInfo> channelInfoDict = new Dictionary<string, ChannelInfo>();
                foreach (ChannelInfo channelInfo in channelInfoList)
                {
                    if (channelInfoDict.ContainsKey(channelInfo.id))
                        continue;
                    else
                        channelInfoDict.Add(channelInfo.id, channelInfo);

                }
                CoreService.GetInstance().ProcessInfo.Channels = channelInfoDict;

                #endregion
                List<DAQFieldInfo> fieldMapper = CoreService.GetInstance().LoadFieldMapping();
                #region - field mapper -
                string strFieldMapperValue = jsonAllObject["dictMapping"].ToString();
                Dictionary<string, object> dicFieldMapping = JsonConvert.DeserializeObject<Dictionary<string, object>>(strFieldMapperValue);
                ConcurrentQueue<DAQFieldInfo> mapperQueue = new ConcurrentQueue<DAQFieldInfo>();
                // Every field is queued, even one that matches no source. Such a field keeps the
                // empty dicFieldMap that getChannelMapper created.
                foreach (DAQFieldInfo item in fieldMapper)
                {
                    mapperQueue.Enqueue(item);
                    // The order of these checks sets the precedence: a channel property match,
                    // then a road property match, then dictMapping.
                    if (getChannelMapper(item.beanValue, item, channelInfoList))
                    {
                        continue;
                    }
                    else if (getRoadMapper(item.beanValue, item, roadMonitorInfoList))
                    {
                        continue;
                    }

                    else if (dicFieldMapping.ContainsKey(item.beanValue))
                    {
                        if (item.dicFieldMap == null)
                            item.dicFieldMap = new Dictionary<string, string>();
                        object jsonValue = null;
                        dicFieldMapping.TryGetValue(item.beanValue, out jsonValue);
                        // The nested object is re-serialised and parsed again to get its key/value
                        // pairs. A null value is stored as "".
                        Dictionary<string, object> dicThirdValueMapper = JsonConvert.DeserializeObject<Dictionary<string, object>>(jsonValue.ToString());
                        foreach (var itemNew in dicThirdValueMapper)
                        {
                            String apValue = "";
                            if (itemNew.Value != null)
                            {
                                apValue = itemNew.Value.ToString();
                            }
                            // Add throws if the key is already present; the catch then makes the
                            // whole analysis return false.
                            item.dicFieldMap.Add(itemNew.Key, apValue);
                        }
                    }
                }
                CoreService.GetInstance().ProcessInfo.FieldMapper = mapperQueue;
                #endregion

                #region -  IPC -

                // The IPC section is optional. When it is present but its text is empty, an empty
                // queue is still assigned.
                if (jsonAllObject["IPC"] != null)
                {
                    string strIpc = jsonAllObject["IPC"].ToString();
                    ConcurrentQueue<IPCInfo> ipcInfoQueue = new ConcurrentQueue<IPCInfo>();
                    List<IPCInfo> ipcInfos = null;
                    if (!string.IsNullOrEmpty(strIpc))
                    {
                        ipcInfos = JsonConvert.DeserializeObject<List<IPCInfo>>(strIpc);
                        foreach (IPCInfo item in ipcInfos)
                        {
                            ipcInfoQueue.Enqueue(item);
                        }
                    }
                    CoreService.GetInstance().ProcessInfo.IPCInfoList = ipcInfoQueue;
                }

                #endregion
                #region - ITS -
                // The ITS section is optional. When its text is empty, the method returns true at
                // once, since ITS is the last section.
                if (jsonAllObject["ITS"] != null)
                {
                    string strITS = jsonAllObject["ITS"].ToString();
                    if (string.IsNullOrEmpty(strITS))
                    {
                        Console.WriteLine("the ITS is empty, allot resource succed");
                        return true;
                    }
                    List<ITSInfo> itsInfos = JsonConvert.DeserializeObject<List<ITSInfo>>(strITS);
                    ConcurrentQueue<ITSInfo> itsInfoQueue = new ConcurrentQueue<ITSInfo>();
                    foreach (ITSInfo item in itsInfos)
                    {
                        List<IPCInfo> ipclist = new List<IPCInfo>();
                        // Keeps only the IPCs whose terminalId equals the trimmed ITS id, using a
                        // case-sensitive comparison. For example, an ITS id " T1 " keeps an IPC
                        // with terminalId "T1". A null ipcInfoList throws and the method returns
                        // false.
                        foreach (IPCInfo iPCInfo in item.ipcInfoList)
                        {
                            if (iPCInfo.terminalId == item.id.Trim())
                            {
                                ipclist.Add(iPCInfo);
                            }
                        }
                        item.ipcInfoList= ipclist;
                        itsInfoQueue.Enqueue(item);
                    }
                    CoreService.GetInstance().ProcessInfo.ITSInfoList = itsInfoQueue;
                }
                #endregion
                Console.WriteLine("the resource allot success");
                return true;
            }
            catch (Exception ex)
            {
                LogHelper.Instance().WriteDebug(ex);
                return false;
            }
        }
        /// <summary>
        /// These property lists are read by reflection on first use and reused for every field
        /// after that.
        /// </summary>
        private PropertyInfo[] channelFields = null;
        private PropertyInfo[] roadFields = null;
        /// <summary>
        /// Returns true when fieldName matches, ignoring case, any property name of ChannelInfo. It
        /// then maps each channel id to that channel's mappingId. For example, channels {c1, "7"}
        /// and {c2, null} give {c1:"7", c2:""}. Ids already in the map are skipped. A null
        /// mappingId is also replaced with "" on the channel object itself. dicFieldMap is created
        /// even when nothing matches.
        /// </summary>
        private bool getChannelMapper(string fieldName, DAQFieldInfo item, List<ChannelInfo> channelList)
        {
            if (item.dicFieldMap == null)
                item.dicFieldMap = new Dictionary<string, string>();
            if (channelFields == null)
            {
                channelFields = typeof(ChannelInfo).GetProperties();
            }
            bool isChannel = false;
            foreach (PropertyInfo variant in channelFields)
            {
                if (variant.Name.ToLower() != fieldName.ToLower())
                    continue;
                isChannel = true;
                foreach (ChannelInfo channel in channelList)
                {
                    if (item.dicFieldMap.ContainsKey(channel.id))
                        continue;
                    if (channel.mappingId == null)
                        channel.mappingId = "";
                    item.dicFieldMap.Add(channel.id, channel.mappingId);
                }
                break;
            }
            return isChannel;
        }
        /// <summary>
        /// This mirrors getChannelMapper for RoadMonitorInfo. It returns true on a case-insensitive
        /// property-name match and fills road id to mappingId, turning null into "" on the road
        /// object.
        /// </summary>
        private bool getRoadMapper(string fieldName, DAQFieldInfo item, List<RoadMonitorInfo> roadList)
        {
            if (item.dicFieldMap == null)
                item.dicFieldMap = new Dictionary<string, string>();
            if (roadFields == null)
            {
                roadFields = typeof(RoadMonitorInfo).GetProperties();
            }
            bool isRoad = false;
            foreach (PropertyInfo variant in roadFields)
            {
                if (variant.Name.ToLower() != fieldName.ToLower())
                    continue;
                isRoad = true;
                foreach (RoadMonitorInfo road in roadList)
                {
                    if (item.dicFieldMap.ContainsKey(road.id))
                        continue;
                    if (road.mappingId == null)
                        road.mappingId = "";
                    item.dicFieldMap.Add(road.id, road.mappingId);
                }
                break;
            }
            return isRoad;
        }
        /// <summary>
        /// Does a reverse lookup: it finds the first field whose beanValue equals fieldName
        /// exactly, then returns the key of the first entry whose value equals thirdValue. With
        /// {c1:"7", c2:""}, thirdValue "7" gives "c1". A value that is not found gives a null key,
        /// because the default KeyValuePair has a null Key. An unknown field is logged and
        /// thirdValue is returned unchanged.
        /// </summary>
        public string getMapperKey(string fieldName, string thirdValue)
        {
            DAQFieldInfo model = CoreService.GetInstance().ProcessInfo.FieldMapper.FirstOrDefault(t => t.beanValue == fieldName);
            if (model != null)
            {
                KeyValuePair<string, string> key = model.dicFieldMap.FirstOrDefault(t => t.Value == thirdValue);
                return key.Key;
            }
            else
            {
                LogHelper.Instance().WriteDebug(string.Format("not find {0}", fieldName));
                return thirdValue;
            }
        }
    }
}
