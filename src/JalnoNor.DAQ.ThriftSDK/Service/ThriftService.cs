/*
 * Builds IoD Thrift clients that use a socket, framed or buffered transport and the binary
 * protocol, and wraps each one in an IoDServiceClient. A lazily created shared ThriftService
 * creates and disposes these clients.
 */
using JalnoNor.DAQ.ThriftSDK.Model;
using Thrift;
using Thrift.Protocol;
using Thrift.Transport;
using Thrift.Transport.Client;

namespace JalnoNor.DAQ.ThriftSDK.Service
{
    /// <summary>
    /// IoD 服务的 Thrift 客户端
    /// </summary>
    public class IoDServiceClient
    {
        public IoDService.Client client;
    }

    public class ThriftService
    {
        /// <summary>
        /// Created on the first GetInstance call and reused afterwards.
        /// </summary>
        private static ThriftService s_Service = null;
        #region - 构造单例 -
        public static ThriftService GetInstance()
        {
            if (s_Service == null)
            {
                s_Service = new ThriftService();
            }
            return s_Service;
        }
        #endregion

        /// <summary>
        /// 连接 IoD 服务，连接失败时抛出异常
        /// </summary>
        public IoDServiceClient CreateIoDClient(string ip, int port, bool isFramed)
        {
            // The last argument sets a timeout of 10000 milliseconds.
            TTransport transport = new TSocketTransport(ip, port, new TConfiguration(), 10000);
            // The framing choice must match the server's transport, or neither side can read the
            // other's messages.
            if (isFramed)
                transport = new TFramedTransport(transport);
            else
                transport = new TBufferedTransport(transport);
            return new IoDServiceClient { client = new IoDService.Client(new TBinaryProtocol(transport)) };
        }

        public void DestroyIoDClient(IoDServiceClient iodClient)
        {
            if (iodClient != null)
            {
                // A null wrapper is skipped.
                iodClient.client.Dispose();
            }
        }
    }
}
