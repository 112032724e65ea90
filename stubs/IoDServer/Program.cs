// Stand-in for the IoD server: serves IoDService on 127.0.0.1:<port> (TBufferedTransport, TBinaryProtocol),
// prints a line per record received and answers 200. It runs until it is killed.
using JalnoNor.DAQ.ThriftSDK.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Thrift;
using Thrift.Protocol;
using Thrift.Server;
using Thrift.Transport;
using Thrift.Transport.Server;

namespace IoDServer
{
    class IoDHandler : IoDService.IAsync
    {
        public Task<int> onUploadVehicleInfos(List<VehicleInfo> vehicleInfos, CancellationToken cancellationToken = default)
        {
            foreach (VehicleInfo v in vehicleInfos)
                Console.WriteLine("vehicle {0} plate {1} at {2} plateColor {3} channel {4} road {5} images {6} ({7} bytes)",
                    v.Guid, v.PlateNumber, v.AccessTime, v.PlateColor, v.ChannelCode, v.RoadCode, v.ImageList.Count, v.ImageList.Sum(i => i.ImgData.Length));
            return Task.FromResult(200);
        }

        public Task<int> onUploadFaceInfos(List<FaceInfo> faceInfos, CancellationToken cancellationToken = default)
        {
            foreach (FaceInfo f in faceInfos)
                Console.WriteLine("face {0} device {1} at {2} images {3} ({4} bytes)",
                    f.Guid, f.DeviceCode, f.AccessTime, f.ImageList.Count, f.ImageList.Sum(i => i.ImgData.Length));
            return Task.FromResult(200);
        }
    }

    class Program
    {
        static void Main(string[] args)
        {
            int port = int.Parse(args[0]);
            TServerSocketTransport transport = new TServerSocketTransport(new TcpListener(IPAddress.Loopback, port), new TConfiguration());
            TThreadPoolAsyncServer server = new TThreadPoolAsyncServer(new IoDService.AsyncProcessor(new IoDHandler()), transport,
                new TBufferedTransport.Factory(), new TBinaryProtocol.Factory());
            Console.WriteLine("IoD stand-in listening on 127.0.0.1:" + port);
            server.ServeAsync(CancellationToken.None).Wait();
        }
    }
}
