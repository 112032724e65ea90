/*
 * Runs a background thread that forces a full garbage collection, waits for finalizers, collects
 * again, then sleeps one minute, repeating until Stop aborts it.
 */
using System;
using System.Collections.Concurrent;
using System.Threading;

namespace JalnoNor.DAQ.Core.Service
{
    public class SysMemoryService
    {
        private Thread thread;
        public void Start() {
            thread = new Thread(delegate ()
            {
                while (true)
                {
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                    // The second collection reclaims objects whose finalizers ran during the wait.
                    GC.Collect();
                    Thread.Sleep(60000);
                }
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.IsBackground = true;
            thread.Start();
        }
        public void Stop() {
            if (thread != null) {
                thread.Abort();
            }
        }
    }
}
