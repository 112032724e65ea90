/*
 * Serves IoDService over Thrift on a loopback port, with buffered transport and binary protocol,
 * and keeps each received vehicle and face in queues that tests inspect. The constructor binds the
 * port before it returns and serves on a thread-pool task until Dispose cancels the token and
 * stops the server. FreePort helps tests pick ports and WaitFor polls for records that arrive
 * asynchronously. Tests in this assembly run one at a time.
 */
using JalnoNor.DAQ.ThriftSDK.Model;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Thrift;
using Thrift.Protocol;
using Thrift.Server;
using Thrift.Transport;
using Thrift.Transport.Server;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace JalnoNor.DAQ.Core.Tests
{
    /// <summary>
    /// An IoDService served on loopback that keeps what it receives.
    /// </summary>
    class IoDTestServer : IoDService.IAsync, IDisposable
    {
        public readonly int Port;
        public readonly ConcurrentQueue<VehicleInfo> Vehicles = new ConcurrentQueue<VehicleInfo>();
        public readonly ConcurrentQueue<FaceInfo> Faces = new ConcurrentQueue<FaceInfo>();
        private readonly CancellationTokenSource cancel = new CancellationTokenSource();
        private readonly TThreadPoolAsyncServer server;

        public IoDTestServer(int port)
        {
            Port = port;
            TServerSocketTransport transport = new TServerSocketTransport(new TcpListener(IPAddress.Loopback, port), new TConfiguration());
            // Listening starts here rather than in the background task, so a client that connects
            // as soon as the constructor returns finds the port open.
            transport.Listen();
            server = new TThreadPoolAsyncServer(new IoDService.AsyncProcessor(this), transport, new TBufferedTransport.Factory(), new TBinaryProtocol.Factory());
            Task.Run(() => server.ServeAsync(cancel.Token));
        }

        public IoDTestServer() : this(FreePort()) { }

        public static int FreePort()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>
        /// Checks the condition up to 100 times, 100 ms apart, about 10 s in all, then asserts it
        /// once more, so the test fails only if it is still false after that wait.
        /// </summary>
        public static void WaitFor(Func<bool> condition)
        {
            for (int i = 0; i < 100 && !condition(); i++)
                Thread.Sleep(100);
            Assert.True(condition());
        }

        public Task<int> onUploadVehicleInfos(List<VehicleInfo> vehicleInfos, CancellationToken cancellationToken = default)
        {
            vehicleInfos.ForEach(Vehicles.Enqueue);
            return Task.FromResult(200);
        }

        public Task<int> onUploadFaceInfos(List<FaceInfo> faceInfos, CancellationToken cancellationToken = default)
        {
            faceInfos.ForEach(Faces.Enqueue);
            return Task.FromResult(200);
        }

        public void Dispose()
        {
            cancel.Cancel();
            server.Stop();
        }
    }
}
