/*
 * Takes a resource file path and an IoD address, and stores the address on the shared CoreService.
 * It then passes the file text to KeyMapperService and runs the server until Enter is pressed.
 */
using JalnoNor.DAQ.Core.Service;
using JalnoNor.DAQ.Utils;
using System;

namespace JalnoNor.DAQ.Core
{
    class Program
    {
        /// <summary>
        /// 启动一个采集进程：JalnoNor.DAQ.Core.exe &lt;资源文件&gt; &lt;IoD ip&gt; &lt;IoD port&gt;
        /// </summary>
        static void Main(string[] args)
        {
            // With fewer than three arguments, it prints usage and exits without starting
            // anything.
            if (args.Length < 3)
            {
                Console.WriteLine("usage: JalnoNor.DAQ.Core.exe <resource file> <IoD ip> <IoD port>");
                return;
            }
            CoreService.GetInstance().ProcessInfo.IoDIp = args[1];
            // int.Parse throws if the port is not numeric.
            CoreService.GetInstance().ProcessInfo.IoDPort = int.Parse(args[2]);
            KeyMapperService.getInstance().AnalyzeProc(FileHelper.ReadFile(args[0]));
            CoreService.GetInstance().StartServer();
            Console.WriteLine("press Enter to stop");
            Console.ReadLine();
            CoreService.GetInstance().StopServer();
        }
    }
}
