/*
 * Sends batches of vehicle and face records to an IoD server over one Thrift client. The client is
 * created lazily on the first send. A reply code of 200 counts as success and adds the batch size
 * to a running total. Any exception discards the client, so the next send opens a new connection.
 */
using JalnoNor.DAQ.Core.Model;
using JalnoNor.DAQ.ThriftSDK.Model;
using JalnoNor.DAQ.ThriftSDK.Service;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;

namespace JalnoNor.DAQ.Core.Service
{
    public class SendIoDService
    {
        String IoDIp;
        int IoDPort;
        private IoDServiceClient IoDClient = null;
        /// <summary>
        /// One running total covers both vehicles and faces. It grows only on a 200 reply; for
        /// example, batches of 5 vehicles and then 3 faces bring it to 8.
        /// </summary>
        private long sendCount = 0;
        public SendIoDService(String ip, int port)
        {
            this.IoDIp = ip;
            this.IoDPort = port;
        }
        /// <summary>
        /// An empty list returns true before any connection is tried. The face method, by contrast,
        /// connects first and checks emptiness afterwards.
        /// </summary>
        public bool SendVehiclesThrift(List<VehicleInfo> vehicleList)
        {
            if (vehicleList.Count == 0)
            {
                return true;
            }
            try
            {
                bool isSuccess = false;
                if (IoDClient == null)
                {
                    if (!linkThriftServer())
                    {
                        return isSuccess;
                    }
                }
                if (vehicleList == null || vehicleList.Count == 0)
                {
                    return true;
                }

                int sendLength = vehicleList.Count;
                // .Result blocks until the upload finishes. A failure surfaces as an exception,
                // and the catch below handles it.
                int retCode= IoDClient.client.onUploadVehicleInfos(vehicleList).Result;
                String showMsg = null;
                if (retCode == 200)
                {
                    sendCount+= sendLength;
                    showMsg = string.Format("send {0}:{1} number of vehicles {2} success.send count{3}", IoDIp, IoDPort, sendLength, sendCount);
                    isSuccess = true;
                }
                else
                {
                    // A non-200 code returns false but keeps the client for the next call.
                    showMsg = string.Format("send {0}:{1} number of vehicles {2} failed:{3}", IoDIp, IoDPort, sendLength, retCode);
                }
                Console.WriteLine(showMsg);
                return isSuccess;
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                // The broken client is dropped so the next send reconnects, followed by a brief 30
                // ms pause.
                DestroyClient();
                Thread.Sleep(30);
                return false;
            }
        }
        public bool SendFaceInfosThrift(List<FaceInfo> faceInfoList)
        {
            try
            {
                bool isSuccess = false;
                if (IoDClient == null)
                {
                    if (!linkThriftServer())
                    {
                        return isSuccess;

                    }
                }
                // This check runs after connecting, so even an empty batch opens a connection when
                // none exists.
                if (faceInfoList == null || faceInfoList.Count == 0)
                {
                    return true;
                }



                int sendLength = faceInfoList.Count;
                int retCode = IoDClient.client.onUploadFaceInfos(faceInfoList).Result;

                String showMsg = null;
                if (retCode == 200)
                {
                    sendCount += sendLength;
                    showMsg = string.Format("send [{0}:{1}] number of faceInfos [{2}] success.send count [{3}]", IoDIp, IoDPort, sendLength, sendCount);
                    isSuccess = true;
                }
                else
                {
                    showMsg = string.Format("send [{0}:{1}] number of faceInfos [{2}] failed: [{3}]", IoDIp, IoDPort, sendLength, retCode);
                }

                Console.WriteLine(showMsg);
                return isSuccess;
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                DestroyClient();
                Thread.Sleep(30);
                return false;
            }

        }

        /// <summary>
        /// Hands the client back to ThriftService and clears the field. The next send then goes
        /// through linkThriftServer again.
        /// </summary>
        public void DestroyClient()
        {
            ThriftService.GetInstance().DestroyIoDClient(IoDClient);
            IoDClient = null;
        }

        /// <summary>
        /// Stores the new client in IoDClient and returns whether one was created. A null result or
        /// an exception gives false and leaves IoDClient null, since the method is only reached
        /// while IoDClient is null.
        /// </summary>
        private bool linkThriftServer()
        {
            bool isSuccess = false;
            try
            {
                String showMsg = "";
                IoDClient = ThriftService.GetInstance().CreateIoDClient(IoDIp, IoDPort, false);
                if (IoDClient != null)
                {
                    showMsg = string.Format("create thrift connect {0}:{1} success", IoDIp, IoDPort);
                    isSuccess = true;
                }
                else
                {
                    showMsg = string.Format("create thrift connect {0}:{1} failed", IoDIp, IoDPort);
                    isSuccess = false;
                }
                Console.WriteLine(showMsg);
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                isSuccess = false;
            }
            return isSuccess;
        }
    }
}
