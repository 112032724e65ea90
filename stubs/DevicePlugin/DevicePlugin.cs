// Stand-in for a vendor SDK plug-in and its cameras. A camera is a folder of capture files,
// <ServerInfo.accessParams>/<camera code>/: it logs in when its folder exists, and each *.json
// capture in it is delivered once (a file named face* as a FaceInfo, any other as a VehicleInfo).
using JalnoNor.DAQ.Core.Model;
using JalnoNor.DAQ.Core.Service;
using JalnoNor.DAQ.ThriftSDK.Model;
using JalnoNor.DAQ.Utils;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace DevicePlugin
{
    public class DevicePlugin : AbsSDKPlugin
    {
        private HashSet<string> delivered = new HashSet<string>();

        private List<IDeviceInfo> LoginedDevices()
        {
            return loginedITSList.Values.Cast<IDeviceInfo>().Concat(loginedIPCList.Values).ToList();
        }

        public override bool ScanDeviceInfo()
        {
            string root = CoreService.GetInstance().ProcessInfo.DAQServerInfo.accessParams;
            int waiting = LoginFailureQueue.Count;
            for (int i = 0; i < waiting && LoginFailureQueue.TryDequeue(out IDeviceInfo device); i++)
            {
                if (!Directory.Exists(Path.Combine(root, device.code)))
                {
                    Console.WriteLine("login " + device.code + " failed: no camera at " + Path.Combine(root, device.code));
                    LoginFailureQueue.Enqueue(device);
                    continue;
                }
                device.state = true;
                if (device.isIpc)
                    loginedIPCList[device.id] = (IPCInfo)device;
                else
                    loginedITSList[device.id] = (ITSInfo)device;
                Console.WriteLine("login " + device.code + " success");
            }
            foreach (IDeviceInfo device in LoginedDevices())
            {
                foreach (string file in Directory.GetFiles(Path.Combine(root, device.code), "*.json").OrderBy(f => f))
                {
                    if (delivered.Add(file))
                        Deliver(device, file);
                }
            }
            return true;
        }

        private void Deliver(IDeviceInfo device, string file)
        {
            JObject record = JObject.Parse(FileHelper.ReadFile(file));
            VehicleFieldInfo names = CoreService.GetInstance().VehicleFieldInfo;
            string folder = Path.GetDirectoryName(file);
            if (Path.GetFileName(file).StartsWith("face"))
            {
                FaceInfo face = new FaceInfo { Guid = (string)record[names.Guid], DeviceCode = device.code, AccessTime = (string)record[names.AccessTime], ImageList = new List<ImageContent>() };
                AddImage(face.ImageList, folder, (string)record[names.FeatureImgUrl], CoreService.GetInstance().featureImgFlag);
                UploadFace.AddQueue(face);
                return;
            }
            VehicleInfo vehicle = new VehicleInfo { ImageList = new List<ImageContent>() };
            foreach (PropertyInfo field in typeof(VehicleFieldInfo).GetProperties())
            {
                string recordName = (string)field.GetValue(names);
                string value = recordName == null ? null : (string)record[recordName];
                if (value == null)
                    continue;
                if (field.Name.StartsWith("PanoramaImgUrl"))
                    AddImage(vehicle.ImageList, folder, value, CoreService.GetInstance().panoramaImgFlag);
                else if (field.Name.StartsWith("FeatureImgUrl"))
                    AddImage(vehicle.ImageList, folder, value, CoreService.GetInstance().featureImgFlag);
                else
                    typeof(VehicleInfo).GetProperty(field.Name).SetValue(vehicle, KeyMapperService.getInstance().getMapperKey(field.Name, value));
            }
            vehicle.DeviceCode = device.code;
            UploadVehicle.AddQueue(vehicle);
        }

        private void AddImage(List<ImageContent> imageList, string folder, string fileName, string imgType)
        {
            if (!string.IsNullOrEmpty(fileName))
                imageList.Add(new ImageContent { ImgType = imgType, ImgData = ImageHelper.ReadImageFile(Path.Combine(folder, fileName)) });
        }

        public override void LoginOut()
        {
            foreach (IDeviceInfo device in LoginedDevices())
            {
                device.state = false;
                Console.WriteLine("logout " + device.code);
            }
            loginedITSList.Clear();
            loginedIPCList.Clear();
        }
    }
}
