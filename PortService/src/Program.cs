/*
 * Runs one instance of a process that starts a PortServiceSubProcess and blocks the main thread
 * until that object raises TerminatePortServiceEvent. A named mutex stops a second copy, and the
 * handler signals a static AutoResetEvent that Main waits on. Exceptions are logged to
 * PortServiceLog.txt in the startup folder.
 */
using System;

using System.Threading;
using System.Windows.Forms;


using PriraVex;


namespace PortService
{
    internal class PortServiceMainProcess
    {
        private const int SubProcessEndWait = 100;
        private const int DeleteLogSize = 1024000;
        private static AutoResetEvent TerminateThreadEvent;

        static void Main()
        {
            Mutex mu = null;
            try
            {
                mu = new Mutex(false, "PortService");
                // A zero timeout makes this a non-blocking check: if another process already owns
                // the "PortService" mutex, this instance exits at once without logging.
                if (!mu.WaitOne(0, false))
                {
                    return;
                }
            }
            catch (Exception ex)
            {

                PriraVex.EventTraceLog LogT = new PriraVex.EventTraceLog();
                LogT.Init(Application.StartupPath + "\\" + "PortServiceLog.txt",
                        TraceLogLevel.LogLevel1 | TraceLogLevel.LogLevel2 | TraceLogLevel.LogLevel3 | TraceLogLevel.LogLevel4 | TraceLogLevel.LogLevel5 | TraceLogLevel.LogLevel6,
                    DeleteLogSize);
                LogT.Logput(TraceLogLevel.LogLevel1 | TraceLogLevel.LogLevel2 | TraceLogLevel.LogLevel3 | TraceLogLevel.LogLevel4 | TraceLogLevel.LogLevel5 | TraceLogLevel.LogLevel6,
                    "PortService.exe",
                    "PortServiceMainProcess",
                    "Main",
                    ex.Message);

                // Returning here skips the later finally block, so ReleaseMutex is never called on
                // a mutex this process did not acquire.
                return;
            }
            try
            {
                // Created before the handler is subscribed, so TerminatePortService never sees a
                // null event.
                TerminateThreadEvent = new AutoResetEvent(false);

                PortServiceSubProcess proc = new PortServiceSubProcess();

                proc.TerminatePortServiceEvent += new PortServiceSubProcess.TerminatePortServiceEventHandler(TerminatePortService);

                TerminateThreadEvent.WaitOne();
                // Waits SubProcessEndWait (100 ms) after the signal before Main returns and
                // releases the mutex.
                Thread.Sleep(SubProcessEndWait);
            }
            catch (Exception ex)
            {

                PriraVex.EventTraceLog LogT = new PriraVex.EventTraceLog();
                LogT.Init(Application.StartupPath + "\\PortServiceLog.txt",
                    TraceLogLevel.LogLevel1 | TraceLogLevel.LogLevel2 | TraceLogLevel.LogLevel3 | TraceLogLevel.LogLevel4 | TraceLogLevel.LogLevel5 | TraceLogLevel.LogLevel6,
                    DeleteLogSize);
                LogT.Logput(TraceLogLevel.LogLevel1 | TraceLogLevel.LogLevel2 | TraceLogLevel.LogLevel3 | TraceLogLevel.LogLevel4 | TraceLogLevel.LogLevel5 | TraceLogLevel.LogLevel6,
                    "PortService.exe",
                    "PortServiceMainProcess",
                    "Main",
                    ex.Message);
            }
            finally
            {
                mu.ReleaseMutex();
            }
        }

        private static void TerminatePortService()
        {
            // Wakes the WaitOne in Main, and the AutoResetEvent resets itself after releasing that
            // single waiter.
            TerminateThreadEvent.Set();
        }
    }
}
