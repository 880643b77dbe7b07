/*
 * Keeps a table of printer ports and forwards every open, read, write, close, timeout and status
 * call to a separate port service process over a .NET Remoting proxy, launching that process when
 * it is missing. Callers opening the same name (and address, for network ports) share one entry,
 * and close releases the handle only when no device bits or status groups remain. Writes go out in
 * blocks, with status read back between them and decoded into the shared ASBdata word.
 * PMSetStatusObject starts one polling thread per port that forwards status, recovers a lost
 * service and gathers statistics. PMRegisterChannel must run first, as PortService stays null
 * until then.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Reflection;
using System.Threading;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using Microsoft.PointOfService;

namespace DALRATIX
{
    /// <summary>
    /// Keeps the table of open ports (PortQueue) and sends every port operation to the port service
    /// process over .NET Remoting. A port entry is shared by all callers that open the same name
    /// (and, for network ports, the same IP address). NumberOfObjectsAttached counts those callers,
    /// and ConnEquipments holds the devices attached to the port as a bit set.
    /// </summary>
    public class PortMonitor
    {
        /// <summary>
        /// Signature of the statistics handler. A status thread passes an array of three replies,
        /// in the order they were requested. If the handler returns true, the statistics are marked
        /// finished and GetStatisticsInfo is cleared. If it returns false, the request stays set,
        /// so the thread's next pass asks the printer again.
        /// </summary>
        public delegate Boolean SetStatisticsInfoEventHandler(byte[][] statisticsInfo);
        /// <summary>
        /// Raised only through SetStatisticsInfo, on a status thread that holds the port's PSLock
        /// at the time. With several handlers attached, a multicast delegate returns the value of
        /// the last one invoked, so only that handler's answer decides whether the statistics are
        /// marked finished.
        /// </summary>
        public event SetStatisticsInfoEventHandler SetStatisticsInfoEvent;
        /// <summary>
        /// Each nonzero value is a single bit, so several devices can be combined in one byte.
        /// PMOpenPort ORs the caller's EquipType into an entry's ConnEquipments and PMClosePort
        /// masks it out again. The port handle is closed only once that byte is back to 0 and no
        /// status groups remain.
        /// </summary>
        public const byte OposFlgETypeNonConnect = 0x00;    //非接続
        public const byte OposFlgETypePrinter = 0x01;       //プリンタデバイス
        public const byte OposFlgETypeDrawer1 = 0x02;       //ドロワ１
        public const byte OposFlgETypeDrawer2 = 0x04;       //ドロワ２

        /// <summary>
        /// Windows system error codes as returned by the port service. PMWritePort turns a few of
        /// them into POS error codes. Each of the three status threads maps them to numeric status
        /// events with its own case list, so the same code can lead to a different event or
        /// recovery step depending on the kind of port.
        /// </summary>
        private const int ERROR_INVALID_FUNCTION = 1;
        private const int ERROR_PATH_NOT_FOUND = 3;
        private const int ERROR_ACCESS_DENIED = 5;
        private const int ERROR_INVALID_HANDLE = 6;
        private const int ERROR_NOT_READY = 21;
        private const int ERROR_CRC = 23;
        private const int ERROR_OUT_OF_PAPER = 28;
        private const int ERROR_GEN_FAILURE = 31;   // ERROR_WRITE_FAULT = 29,ERROR_READ_FAULT = 30
        private const int ERROR_BUSY = 170;
        private const int ERROR_MORE_DATA = 234;
        private const int ERROR_IO_INCOMPLETE = 996;
        private const int ERROR_IO_PENDING = 997;
        private const int ERROR_IO_DEVICE = 1117;
        private const int ERROR_DEVICE_NOT_CONNECTED = 1167;
        private const int ERROR_TIMEOUT = 1460;
        /// <summary>
        /// Milliseconds ProcessAccessStart sleeps after it has launched the service executable,
        /// before control goes back to the remoting call that needed the service. The wait happens
        /// only when a launch took place; if the process is already running there is no delay.
        /// </summary>
        private const int ProcessBeginWait = 1000;

        /// <summary>
        /// This one name is used three ways: as the process name searched for, as the executable
        /// file name started from this assembly's folder, and as the host part of the ipc URI built
        /// in PMRegisterChannel. Changing it changes all three together.
        /// </summary>
        private const string PortServiceName = "PortService";
        /// <summary>
        /// Size of the pieces USBWritePort hands to the service. This split comes after the
        /// caller's own block split in PMWritePort, so with WriteBufferSize 1000 each 1000-byte
        /// block leaves as 512 and 488 bytes.
        /// </summary>
        private const int BlockSize = 512;
        private const int PingInterval = 1000;

        /// <summary>
        /// Write timeout, in ms, for two short commands: the 3-byte status request sent after a
        /// network write, and the command the network status thread sends when a not-ready spell
        /// ends. Ordinary data blocks use the entry's TOwrite instead.
        /// </summary>
        private const int DefaultWriteTimeOut = 2000;

        private const int OposStatChkWaitTime = 2000;

        /// <summary>
        /// Static, so every PortMonitor instance shares it. Each successful open replaces it with a
        /// named mutex whose name is the socket or port handle value, so any process using the same
        /// handle waits on the same lock. Read, write, close and the status threads all use
        /// whichever port was opened most recently.
        /// </summary>
        public static PriraVex.NamedMutex ReadWrite = null;
        /// <summary>
        /// Receive buffer size for GetPrinterInfoForStatistics. Each poll reads at most 64 bytes,
        /// so a longer statistics reply is gathered over several polls and appended piece by piece
        /// until the 0x00 terminator turns up.
        /// </summary>
        private const uint CHUNKSIZE = 64;

        /// <summary>
        /// Stored in an error code when a remoting call throws. Because it is negative, it cannot
        /// equal a Windows error code. The status threads use it to tell a lost service, which they
        /// restart, from an error the service reported. PMWritePort maps it to Failure through its
        /// default case.
        /// </summary>
        private const int PortServiceException = -1;
        private PriraVex.EventTraceLog eventLog;
        private const string ClassName = "PortMonitor";
        /// <summary>
        /// Pause in milliseconds after a PMWritePort call whose blocks were all written. The pause
        /// is taken while the port mutex is still held, so other users of the port wait through it
        /// too. A value of 0, which the constructor sets, turns the pause off.
        /// </summary>
        public int SleepAfterWrite;
        //PortService Remoting
        private PortServiceRemote.PortServiceRemoteObject PortService = null;
        /// <summary>
        /// Only the caller's threads and the status threads read or change this list. The list
        /// itself is never locked; PSLock is per port entry and guards only the status object
        /// lists.
        /// </summary>
        private List<PortSpecification> PortQueue = null;
        /// <summary>
        /// Statistics request flag shared by the status threads. A thread checks it once per pass
        /// after polling its groups. It clears the flag through GetStatisticsInfo only when all
        /// three replies were gathered and the handler accepted them, so a failed attempt is tried
        /// again on the next pass.
        /// </summary>
        private bool getStatisticsInfo = false;
        /// <summary>
        /// Set to false when a status thread starts a statistics attempt, and to true only when
        /// that attempt succeeds and the handler accepts it. A caller polling SetStatisticsFinished
        /// therefore reads false while an attempt is still in progress.
        /// </summary>
        private bool setStatisticsFinished = false;
        /// <summary>
        /// Gate for the network status thread only. While it is false, that thread still polls,
        /// reopens a lost socket and resends its command when a not-ready spell ends. It does not
        /// send status or events to subscribers, and errors do not set bit 0x08 in ASBdata.
        /// </summary>
        private bool situateStatusThreadNet = false;
        /// <summary>
        /// Classifies port names. Every branch in this class that picks the network, USB, parallel
        /// or serial path gets its port kind from CheckCommon.PortCheck on a name.
        /// </summary>
        private CheckCommon checkCommon = null;
        // .Net Remoting Classes
        private System.Runtime.Remoting.Channels.Ipc.IpcClientChannel clientChannel = null;
        /// <summary>
        /// The device name passed to the constructor, used as the name of the IPC client channel.
        /// PMRegisterChannel registers the channel under this name, and both channel methods look
        /// the channel up by it before unregistering.
        /// </summary>
        private string ipcClientChannelName = null;

        //スレッド通知用
        public System.Threading.AutoResetEvent StatusThreadReady = null;

        /// <summary>
        /// The last status word, carried over between calls to AnalyzeResponse. The status threads
        /// set bit 0x08 in it after a not-ready or failure event, and the network thread clears its
        /// memory of that bit to decide when to resend the status setup command.
        /// </summary>
        public uint ASBdata = 0;
        /// <summary>
        /// Status bytes that PMWritePort read between blocks and that AnalyzeAsbData has not
        /// consumed yet; StatusDataSize gives their count. After each decode the write rebuilds the
        /// array so that it holds only the unconsumed tail.
        /// </summary>
        public Byte[] StatusData = null;
        public uint StatusDataSize = 0;

        //サーバにステータス取得要求を出したかどうか
        public bool GetResponseFlg = false;
        /// <summary>
        /// Lock object the status threads take around the test and reset of GetResponseFlg at the
        /// end of a pass. Clearing the flag and clearing the pass's record that it saw the flag set
        /// then happen as one step.
        /// </summary>
        public object GetResponseFlgLock = null;

        /// <summary>
        /// Only prepares fields and events; it neither starts the service nor connects to it.
        /// PortService stays null until PMRegisterChannel succeeds, so port calls made before that
        /// cannot reach the service.
        /// </summary>
        public PortMonitor(PriraVex.EventTraceLog eventTraceLog, string devicename)
        {
            PortQueue = new List<PortSpecification>();
            checkCommon = new CheckCommon();
            eventLog = eventTraceLog;
            SleepAfterWrite = 0;
            ipcClientChannelName = devicename;

            getStatisticsInfo = false;
            setStatisticsFinished = false;
            situateStatusThreadNet = false;
            // Auto-reset, so each Set from a status thread releases a single waiter. A pass that
            // ends while nobody waits is remembered only until the next WaitOne. Every status
            // thread of this instance signals the same event, so when several ports are open a
            // waiter cannot tell which port finished.
            StatusThreadReady = new System.Threading.AutoResetEvent(false);
            ASBdata = 0;
            StatusData = null;
            StatusDataSize = 0;
            GetResponseFlgLock = new object();
            GetResponseFlg = false;
        }
        /// <summary>
        /// The finalizer only writes a trace line. It closes no port, stops no status thread and
        /// leaves the IPC channel registered, so that cleanup relies on PMClosePort,
        /// PMTerminateStatusThread and PMUnRegisterChannel being called explicitly.
        /// </summary>
        ~PortMonitor()
        {
            eventLog.Logput(PriraVex.TraceLogLevel.DeviceCalled, "DALRATIX.dll", ClassName, "~PortMonitor", "");
        }
        /// <summary>
        /// Opens the port or attaches to an existing entry. On success, portInfo gets the handle,
        /// the socket id, the stored port name and a RefID. RefID is the entry's attach count after
        /// this caller is added, so the first opener gets 1 and the second gets 2. Fails if
        /// accessMode is AMNone or portName is null.
        /// </summary>
        public ErrorInfo PMOpenPort(string portName, ConstManager.AccessMode accessMode, PortInfo portInfo, string physicalDeviceId)
        {
            ErrorInfo errInfo = new ErrorInfo();
            int result = 0;
            bool bFind = false;
            PortSpecification nodePort = null;
            CheckCommon.PortType type;
            System.Collections.IEnumerator ie = null;
            int cnt = 0;
            int tryCount = 0;
            int retValue = 0;

            // The search below compares portInfo.PortName, while a new entry is stored under
            // portName, so both are expected to name the same port. During the search the port
            // kind also comes from portInfo.PortName, but when opening it comes from portName.
            if ((accessMode == ConstManager.AccessMode.AMNone) || (portName == null))
            {
                eventLog.Logput(PriraVex.TraceLogLevel.ClassOut, "DALRATIX.dll", ClassName, "PMOpenPort", "accessMode:" + System.Enum.GetName(typeof(ConstManager.AccessMode), accessMode) +
                                        ((portName == null) ? ", portName:null" : ""));
                errInfo.errorCode = ErrorCode.Failure;
                return errInfo;
            }

            /********************** 接続一覧の検索 ************************/
            ie = PortQueue.GetEnumerator();
            // cnt ends as the 1-based position of the last entry looked at. Names are compared
            // case-insensitively. A network entry also has to match the IP address, so two
            // printers on the same network port name stay separate entries.
            while(ie.MoveNext()){
                cnt++;
                nodePort = ie.Current as PortSpecification;
                if ((nodePort != null) && (string.Compare(nodePort.PortName, portInfo.PortName, true) == 0))
                {
                    type = checkCommon.PortCheck(portInfo.PortName);
                    if (type == CheckCommon.PortType.NET)
                    {
                        if(nodePort.IPAddr.CompareTo(portInfo.IPAddr) != 0)
                        {
                            continue;
                        }
                    }
                    bFind = true;
                    break;
                }
            }

            // bFind is checked because nodePort still holds the last entry looked at even when
            // none matched.
            if ((nodePort != null) && bFind)
            {//対象の接続が存在すれば

                // The open is refused only when both the stored entry and this caller want
                // exclusive access. A shared open can still attach to an exclusive entry.
                if ((nodePort.AccessMode == ConstManager.AccessMode.AMExclusive) &&
                    (accessMode == ConstManager.AccessMode.AMExclusive))
                {//共に排他利用モードであれば
                    eventLog.Logput(PriraVex.TraceLogLevel.ClassOut, "DALRATIX.dll", ClassName, "PMOpenPort", "nodePort.AccessMode:" + System.Enum.GetName(typeof(ConstManager.AccessMode), nodePort.AccessMode) +
                                                                                                                ", accessMode:" + System.Enum.GetName(typeof(ConstManager.AccessMode), accessMode));
                    errInfo.errorCode = ErrorCode.Claimed;
                    return errInfo;
                }
                // Attaching sends nothing to the service. The existing handle and socket are
                // handed back, the attach count rises and the caller's device bit is ORed in. For
                // example, a third caller that shares a port gets RefID 3 and the same
                // PortHandleId as the first caller.
                nodePort.NumberOfObjectsAttached++;
                portInfo.PortHandleId = nodePort.PortId;
                // This class never lowers NumberOfObjectsAttached, so RefIDs on one entry stay
                // unique even after callers detach. PMClosePort and PMTerminateStatusThread remove
                // status objects by RefID, so each caller has to keep the value it was given.
                portInfo.RefID = nodePort.NumberOfObjectsAttached;
                portInfo.PortName = nodePort.PortName;
                portInfo.SocketId = nodePort.SocketId;
                // The same bit from two callers ORs to one bit. ConnEquipments therefore records
                // which kinds of device are attached, not how many callers, and PMClosePort clears
                // the bit on the first close by either caller.
                nodePort.ConnEquipments |= portInfo.EquipType;
            }
            else
            {//対象の接続が存在しなければ

                /********************** 新規接続の作成 ************************/
                PortSpecification newPort = null;
                // A constructor exception is logged and turned into Failure below; it is not
                // passed on to the caller.
                try{
                    newPort = new PortSpecification();
                }
                catch (System.Exception ex)
                {
                    eventLog.Logput(PriraVex.TraceLogLevel.Information, "DALRATIX.dll", ClassName, "PMOpenPort", ex.Message);
                    newPort = null;
                }

                if (newPort == null)
                {
                    eventLog.Logput(PriraVex.TraceLogLevel.ClassOut, "DALRATIX.dll", ClassName, "PMOpenPort", "newPort:null");
                    errInfo.errorCode = ErrorCode.Failure;
                    return errInfo;
                }

                newPort.PortName = portName;
                newPort.PhysicalDeviceID = physicalDeviceId;
                newPort.AccessMode = accessMode;
                // The entry starts with only the caller's device bit. Its name, device id and
                // access mode are kept for later searches, for reopening after a lost service, and
                // for the exclusive-access check of later opens.
                newPort.ConnEquipments = portInfo.EquipType;

                type = checkCommon.PortCheck(portName);
                if (type == CheckCommon.PortType.NET)
                {
                    // Up to three tries. Only an exception from the remoting call leads to another
                    // try, after 100 ms. A nonzero result from the service ends the loop at once
                    // and is checked below. If the third try also throws, the method returns
                    // Failure from inside the loop.
                    tryCount = 0;
                    //最大３回
                    for (; tryCount < 3; tryCount++)
                    {
                        // Starts the service process if it is not running, so a service that has
                        // died is restarted before each try.
                        ProcessAccessStart();
                        try
                        {
                            //ポートオープン要求実行
                            retValue = PortService.PSNetOpenSocket(portInfo.IPAddr, portInfo.PortNo, ref portInfo.SocketId, false, eventLog.TraceLogLevel, System.Diagnostics.Process.GetCurrentProcess().Id);
                        }
                        catch (System.Exception ex)
                        {
                            eventLog.Logput(PriraVex.TraceLogLevel.DeviceCalled, "DALRATIX.dll", ClassName, "PMOpenPort", ex.Message);
                            if (tryCount == 2)
                            {
                                errInfo.errorCode = ErrorCode.Failure;
                                return errInfo;
                            }
                            System.Threading.Thread.Sleep(100);
                            continue;
                        }
                        break;
                    }
                    
                    // retValue here comes from the one try that did not throw, since every path
                    // that threw three times has already returned.
                    if (retValue != 0)
                    {
                        eventLog.Logput(PriraVex.TraceLogLevel.ClassOut, "DALRATIX.dll", ClassName, "PMOpenPort", "PSNetOpenSocket Failed");
                        errInfo.errorCode = ErrorCode.Failure;
                        return (errInfo);
                    }

                    // The mutex is named after the new socket id, so connect and set-option are
                    // serialised with every other user of that socket, including other processes.
                    ReadWrite = new PriraVex.NamedMutex(false, portInfo.SocketId.ToString());
                    // The mutex is named after the socket id the service just returned, and the
                    // static field now points to it. From here on, reads, writes and status polls
                    // of every port in the process wait on this socket's lock.
                    ReadWrite.WaitOne(System.Threading.Timeout.Infinite, false);
                    try
                    {
                        //ポート接続要求実行
                        retValue = PortService.PSNetConnectSocket(portInfo.SocketId);
                        if (retValue != 0)
                        {
                            errInfo.errorCode = ErrorCode.Failure;
                            return errInfo;
                        }
                    }
                    catch (System.Exception ex)
                    {
                        eventLog.Logput(PriraVex.TraceLogLevel.Information, "DALRATIX.dll", ClassName, "PMOpenPort", ex.Message);
                        eventLog.Logput(PriraVex.TraceLogLevel.DeviceCalled, "DALRATIX.dll", ClassName, "PMOpenPort", "\r\n" + ex.StackTrace);
                        errInfo.errorCode = ErrorCode.Failure;
                        return errInfo;
                    }
                    finally
                    {
                        ReadWrite.ReleaseMutex();
                    }

                    // Connect and set-option each take and release the mutex on their own, so
                    // another user of the same socket name can run between the two steps.
                    ReadWrite.WaitOne(System.Threading.Timeout.Infinite, false);
                    try
                    {
                        //ポートプロパティ設定要求実行
                        retValue = PortService.PSNetSetSocketOption(portInfo.SocketId);
                        if (retValue != 0)
                        {
                            errInfo.errorCode = ErrorCode.Failure;
                            return errInfo;
                        }
                    }
                    catch (System.Exception ex)
                    {
                        eventLog.Logput(PriraVex.TraceLogLevel.Information, "DALRATIX.dll", ClassName, "PMOpenPort", ex.Message);
                        eventLog.Logput(PriraVex.TraceLogLevel.DeviceCalled, "DALRATIX.dll", ClassName, "PMOpenPort", "\r\n" + ex.StackTrace);
                        errInfo.errorCode = ErrorCode.Failure;
                        return errInfo;
                    }
                    finally
                    {
                        ReadWrite.ReleaseMutex();
                    }
                    
                    // For a network port, the handle that callers see is the socket id. Read,
                    // write and close choose the network path because SocketId is nonzero.
                    portInfo.PortHandleId = portInfo.SocketId;

                    // The address, TCP port number and ping mode stay on the entry for two uses.
                    // The network status thread reopens the socket from them after a lost service,
                    // and WriteSocket checks reachability with them before every write.
                    newPort.IPAddr = portInfo.IPAddr;
                    newPort.PortNo = portInfo.PortNo;
                    newPort.SocketId = portInfo.SocketId;
                    newPort.PingCheck = portInfo.PingCheck;

                    newPort.PortId = portInfo.PortHandleId;

                    newPort.ConnEquipments |= portInfo.EquipType;

                    // The entry joins the queue only after connect and set-option succeeded. The
                    // attach count rises after the entry is added, so the RefID returned already
                    // counts this caller.
                    PortQueue.Add(newPort);

                    newPort.NumberOfObjectsAttached++;
                    portInfo.RefID = newPort.NumberOfObjectsAttached;
                    portInfo.PortName = newPort.PortName;
                }
                else
                {
                    // As in the network loop, only a thrown exception leads to another try after
                    // 100 ms, and a nonzero result is handled after the loop.
                    tryCount = 0;
                    //最大３回
                    for (; tryCount < 3; tryCount++)
                    {
                        ProcessAccessStart();
                        try
                        {
                            //ポートオープン要求実行
                            if (type == CheckCommon.PortType.NoPnPUSB)
                            {
                                string symbolicName = string.Empty;
                                // A missing symbolic name, or a print queue found by
                                // CheckUSBPrinterDriver, returns from inside the retry loop, so
                                // neither case is tried again. Only exceptions, including one
                                // thrown by the registry lookup, lead to a retry.
                                bool SymbolicNameRet = GetSymbolicName(ref symbolicName, physicalDeviceId, portName);
                                if (SymbolicNameRet == true)
                                {
                                    // Returns Extended 60004 when a print queue in the registry
                                    // uses this port and has attribute bit 0x800 set. In that case
                                    // the port is not opened.
                                    if(CheckUSBPrinterDriver(portName) == true)
                                    {
                                        errInfo.errorCode = ErrorCode.Extended;
                                        errInfo.errorExtendedCode = 60004;
                                        return errInfo;
                                    }
                                    eventLog.Logput(PriraVex.TraceLogLevel.DeviceCalled, "DALRATIX.dll", ClassName, "PMOpenPort", "SymbolicName:" + symbolicName);
                                    // Non-PnP USB is opened by the device's symbolic link path
                                    // from the registry, not by the port name.
                                    result = PortService.PSOpenPort(symbolicName, ref portInfo.PortHandleId, false, eventLog.TraceLogLevel, System.Diagnostics.Process.GetCurrentProcess().Id);
                                }
                                else
                                {
                                    errInfo.errorCode = ErrorCode.Failure;
                                    return errInfo;
                                }
                            }
                            else
                            {
                                // Serial, parallel and PnP USB ports are all opened under the name
                                // the caller passed.
                                result = PortService.PSOpenPort(portName, ref portInfo.PortHandleId, false, eventLog.TraceLogLevel, System.Diagnostics.Process.GetCurrentProcess().Id);
                            }
                        }
                        catch (System.Exception ex)
                        {
                            eventLog.Logput(PriraVex.TraceLogLevel.DeviceCalled, "DALRATIX.dll", ClassName, "PMOpenPort", ex.Message);
                            eventLog.Logput(PriraVex.TraceLogLevel.DeviceCalled, "DALRATIX.dll", ClassName, "PMOpenPort", "\r\n" + ex.StackTrace);
                            if (tryCount == 2)
                            {
                                errInfo.errorCode = ErrorCode.Failure;
                                return errInfo;
                            }
                            System.Threading.Thread.Sleep(100);
                            continue;
                        }
                        break;

                    }

                    // The entry joins the queue only after a successful open, so a failed open
                    // leaves nothing to clean up.
                    if (result == 0)
                    {
                        newPort.PortId = portInfo.PortHandleId;
                        PortQueue.Add(newPort);

                        newPort.NumberOfObjectsAttached++;
                        portInfo.RefID = newPort.NumberOfObjectsAttached;
                        portInfo.PortName = newPort.PortName;

                        // The mutex gets the handle value as its name only after the open
                        // succeeded. A failed open leaves the previous port's mutex in the static
                        // field.
                        ReadWrite = new PriraVex.NamedMutex(false, newPort.PortId.ToString());

                        //以下、USBの場合、初回読み取りを行っておく
                        if (type == CheckCommon.PortType.NoPnPUSB || type == CheckCommon.PortType.PnPUSB)
                        {
                            // This first read is queued in the background into the entry's
                            // BufferBG. USBReadPort later waits for the outstanding read and
                            // queues the next one, so this call starts the chain that every USB
                            // read depends on.
                            ReadWrite.WaitOne(System.Threading.Timeout.Infinite, false);
                            try
                            {
                                uint readCount = 0;
                                // UseUSB is the flag PMReadPort, PMWritePort and the timeout
                                // setters test, so from here on this entry takes the USB paths. It
                                // is set for PnP and non-PnP USB alike. The read's result is
                                // ignored and an exception is only logged, so the open succeeds
                                // even if this first read could not be queued.
                                newPort.UseUSB = true;

                                //戻り値は見ない
                                PortService.PSUsbReadPort(
                                    newPort.PortId,
                                    ref newPort.BufferBG,
                                    Convert.ToUInt32(newPort.BufferBG.Length),
                                    ref readCount);
                            }
                            catch (System.Exception ex)
                            {
                                eventLog.Logput(PriraVex.TraceLogLevel.Information, "DALRATIX.dll", ClassName, "PMOpenPort", ex.Message);
                                eventLog.Logput(PriraVex.TraceLogLevel.DeviceCalled, "DALRATIX.dll", ClassName, "PMOpenPort", "\r\n" + ex.StackTrace);
                            }
                            finally
                            {
                                ReadWrite.ReleaseMutex();
                            }
                        }

                    }
                    else
                    {
                        eventLog.Logput(PriraVex.TraceLogLevel.ClassOut, "DALRATIX.dll", ClassName, "PMOpenPort", "PSOpenPort Failed");
                        errInfo.errorCode = ErrorCode.Failure;
                        return errInfo;
                    }
                }
            }
            return errInfo;
        }
        /// <summary>
        /// Reads at most sizeToRead bytes and sets sizeToRead to the count actually read, even on
        /// failure. Fails without a read if the handle is zero, sizeToRead is 0 or the buffer is
        /// null. Returns Illegal when the port is not in the queue.
        /// </summary>
        public ErrorInfo PMReadPort(PortInfo portInfo, ref byte[] binaryStr, ref uint sizeToRead)
       {
            ErrorInfo errInfo = new ErrorInfo();
            int result = 0;
            PortSpecification nodePort = null;
            uint read = 0;

            // These checks fail early instead of calling the service with a zero handle, a zero
            // size or no buffer. The handle is only checked for being nonzero, because the entry
            // itself is found by name below.
            if ((portInfo.PortHandleId == System.IntPtr.Zero) || (sizeToRead == 0) || (binaryStr == null))
            {
                eventLog.Logput(PriraVex.TraceLogLevel.ClassOut, "DALRATIX.dll", ClassName, "PMReadPort", "PortHandleId:" + portInfo.PortHandleId +
                                                                   "sizeToRead:" + sizeToRead.ToString() +
                                                                   ((binaryStr == null) ? "binaryStr:null" : ""));
                errInfo.errorCode = ErrorCode.Failure;
                return errInfo;
            }

            // The lookup is by name, plus IP address for network ports, not by handle.
            // portInfo.PortName has to be filled in, and a stale handle with a valid name still
            // finds the entry.
            nodePort = SearchPortInQueue(portInfo);

            if (nodePort == null)
            {
                eventLog.Logput(PriraVex.TraceLogLevel.ClassOut, "DALRATIX.dll", ClassName, "PMReadPort", "nodePort:null");
                errInfo.errorCode = ErrorCode.Illegal;
                return errInfo;
            }

            read = 0;

            // The path is chosen by port kind: a socket id means network, UseUSB means USB, and
            // anything else is a local serial or parallel port. Each path holds the shared port
            // mutex for the whole call.
            if (nodePort.SocketId != System.IntPtr.Zero)
            {
                // The network read waits up to the entry's TOread ms. The caller sets this value
                // with PMSetSocketTO, and PMWritePort sets it to 0 while it writes. TOread is cast
                // to int for the service, so a value above int.MaxValue turns negative.
                ReadWrite.WaitOne(System.Threading.Timeout.Infinite, false);
                try
                {
                    result = PortService.PSNetReadSocket(nodePort.SocketId, (int)nodePort.TOread, ref binaryStr, sizeToRead, ref read);
                }
                catch (System.Exception ex)
                {
                    eventLog.Logput(PriraVex.TraceLogLevel.Information, "DALRATIX.dll", ClassName, "PMReadPort", ex.Message);
                    eventLog.Logput(PriraVex.TraceLogLevel.DeviceCalled, "DALRATIX.dll", ClassName, "PMReadPort", "\r\n" + ex.StackTrace);
                    errInfo.errorCode = ErrorCode.Failure;
                    return errInfo;
                }
                finally
                {
                    ReadWrite.ReleaseMutex();
                }
            }
            else if (nodePort.UseUSB)
            {
                ReadWrite.WaitOne(System.Threading.Timeout.Infinite, false);
                try
                {
                    // USB reads go through USBReadPort instead of a direct read call. USBReadPort
                    // collects the background read started earlier and queues the next one.
                    result = USBReadPort(nodePort, ref binaryStr, sizeToRead, ref read);
                }
                catch (System.Exception ex)
                {
                    eventLog.Logput(PriraVex.TraceLogLevel.Information, "DALRATIX.dll", ClassName, "PMReadPort", ex.Message);
                    eventLog.Logput(PriraVex.TraceLogLevel.DeviceCalled, "DALRATIX.dll", ClassName, "PMReadPort", "\r\n" + ex.StackTrace);
                    errInfo.errorCode = ErrorCode.Failure;
                    return errInfo;
                }
                finally
                {
                    ReadWrite.ReleaseMutex();
                }
            }
            else
            {
                ReadWrite.WaitOne(System.Threading.Timeout.Infinite, false);
                try
                {
                    // Serial and parallel reads use the entry's PortId and whatever read timeouts
                    // the service holds for that handle. PMWritePort's local path changes those
                    // timeouts for the length of a write.
                    result = PortService.PSReadPort(nodePort.PortId, ref binaryStr, sizeToRead, ref read);
                }
                catch (System.Exception ex)
                {
                    eventLog.Logput(PriraVex.TraceLogLevel.Information, "DALRATIX.dll", ClassName, "PMReadPort", ex.Message);
                    eventLog.Logput(PriraVex.TraceLogLevel.DeviceCalled, "DALRATIX.dll", ClassName, "PMReadPort", "\r\n" + ex.StackTrace);
                    errInfo.errorCode = ErrorCode.Failure;
                    return errInfo;
                }
                finally
                {
                    ReadWrite.ReleaseMutex();
                }
            }


            eventLog.Logput(PriraVex.TraceLogLevel.DeviceCalled, "DALRATIX.dll", ClassName, "PMReadPort", "retValue:" + result.ToString());
            switch (result)
            {
                case 0: // ERROR_SUCCESS
                    errInfo.errorCode = ErrorCode.Success;
                    break;
                // ERROR_MORE_DATA counts as success. The caller gets the bytes that fit, and the
                // rest stays for the next read.
                case 234: // ERROR_MORE_DATA
                    errInfo.errorCode = ErrorCode.Success;
                    break;
                default: // ERROR_INVALID_HANDLE, ERROR_GEN_FAILURE
                    eventLog.Logput(PriraVex.TraceLogLevel.ClassOut, "DALRATIX.dll", ClassName, "PMReadPort", "retValue:" + result.ToString());
                    errInfo.errorCode = ErrorCode.Failure;
                    break;
            }
            // The exception paths above return before this assignment, so on those paths
            // sizeToRead keeps the value the caller passed. On every other path it becomes the
            // count from the service, which can be less than requested.
            sizeToRead = read;
            eventLog.Logput(PriraVex.TraceLogLevel.DeviceCalled, "DALRATIX.dll", ClassName, "PMReadPort", "sizeToRead:" + sizeToRead.ToString());
            return errInfo;
        }

        /// <summary>
        /// Writes dataSize bytes in blocks. Between blocks it reads back automatic status and stops
        /// early with the decoded error if the printer reports cover open, paper out or offline. A
        /// dataSize of 0 writes nothing and still reports success. Any status bytes left undecoded
        /// are kept in StatusData.
        /// </summary>
        public ErrorInfo PMWritePort(PortInfo portInfo, byte[] binaryStr, uint dataSize)
        {
            ErrorInfo errInfo = new ErrorInfo();
            int result = 0;
            PortSpecification nodePort = null;
            uint writeBlockSize = 0;
            uint i = 0;
            uint bytes = 0;
            uint cBuf = 0;
            uint cBufAll = 0;
            byte[] localWrBufStr = null;//ライトバッファ
            //ステータス受取
            uint nowSeq = 1;
            ErrorInfo tmpErr = new ErrorInfo();

            ErrorInfo checkStatusErr = new ErrorInfo();
            byte[] tmpLocalWrBufStr = null;
            uint cbStatus = 0;
            // Passed to AnalyzeResponse as its power flag. Because it starts at -1, that method
            // skips the power-byte check and leaves the value as it is, so during a write the call
            // only refreshes ASBdata.
            int errCode = -1;

            //複写状態データ
            uint backupTOread = 0;
            uint backupTOwrite = 0;
            uint tmpStatusDataSize;
            byte[] backupStr = null;

            // With WriteBufferSize 0 and dataSize 0 the step is 0, but none of the block loops run
            // when dataSize is 0, so a zero step never repeats a block.
            uint writeSize = dataSize;

            if ((portInfo.PortHandleId == System.IntPtr.Zero) || (binaryStr == null))
            {
                eventLog.Logput(PriraVex.TraceLogLevel.ClassOut, "DALRATIX.dll", ClassName, "PMWritePort",
                        "PortHandleId:" + portInfo.PortHandleId + ((binaryStr == null) ? "binaryStr:null" : ""));
                errInfo.errorCode = ErrorCode.Failure;
                return errInfo;
            }

            nodePort = SearchPortInQueue(portInfo);
            if (nodePort == null)
            {
                eventLog.Logput(PriraVex.TraceLogLevel.ClassOut, "DALRATIX.dll", ClassName, "PMWritePort", "nodePort:null");
                errInfo.errorCode = ErrorCode.Illegal;
                return errInfo;
            }

            // StatusData is reset on every write, so undecoded status never carries over from one
            // write to the next.
            StatusData = null;
            StatusDataSize = 0;

            // WriteBufferSize 0 means the data is sent as a single block. For example, 1000 bytes
            // with a buffer size of 400 go out as blocks of 400, 400 and 200.
            if (nodePort.WriteBufferSize != 0)
                writeSize = nodePort.WriteBufferSize;

            // The branches test the port kind in the same order as PMReadPort, so the status reads
            // between blocks take the same kind of path as the writes they follow.
            if (nodePort.SocketId != System.IntPtr.Zero)
            {
                ReadWrite.WaitOne(System.Threading.Timeout.Infinite, false);
                try
                {
                    #region【書込み】
                    // The read timeout is 0 while writing, so the status reads between blocks
                    // return at once. It is put back on normal exit and when a status error ends
                    // the write.
                    backupTOread = nodePort.TOread;
                    nodePort.TOread = 0;

                    //dataSizeが0の場合は無視する。
                    for (i = 0; i < dataSize; i += writeSize)
                    {
                        // Make write block
                        bytes = dataSize - i;
                        if (bytes > writeSize) bytes = writeSize;

                        localWrBufStr = new byte[bytes];

                        // Each block gets its own array because the write calls take their data
                        // from index 0 with an explicit length. WriteSocket then pings the printer
                        // before sending, so a long job costs one reachability check per block.
                        Array.Copy(binaryStr, i, localWrBufStr, 0, bytes);

                        //指定の大きさ（ライトバッファ）で送信
                        result = WriteSocket(nodePort, nodePort.TOwrite, localWrBufStr, bytes, ref writeBlockSize);
                        // A failed block ends the loop, and the earlier blocks have already been
                        // sent. The code in result is mapped to a POS error after the mutex is
                        // released, and SleepAfterWrite and the trailing status request are both
                        // skipped.
                        if (result != 0)
                        {
                            break;
                        }
                        cBufAll += writeBlockSize;

                        // Status is read once the running total passes nowSeq blocks. With full
                        // 400-byte blocks, the total after block 1 is 400 (not above 400). After
                        // block 2 it is 800, above 400, so a read happens and nowSeq becomes 2.
                        // After block 3 it is 1200, above 800. So a read follows every block from
                        // the second on. A short write can skip a read.
                        cBuf = nowSeq * writeSize;
                        if (cBufAll > cBuf)
                        {
                            // Each read needs a fresh 256-byte buffer and a reset cbStatus,
                            // because PMReadPort replaces cbStatus with the count it read.
                            // PMReadPort finds the entry again and waits on ReadWrite from this
                            // thread while the write still holds it. With TOread at 0, it returns
                            // what has already arrived instead of waiting.
                            tmpLocalWrBufStr = new byte[256];
                            cbStatus = Convert.ToUInt32(tmpLocalWrBufStr.Length);

                            //ステータス受信
                            tmpErr = PMReadPort(portInfo, ref tmpLocalWrBufStr, ref cbStatus);
                            if (tmpErr.errorCode == ErrorCode.Success)
                            {
                                //２回目以降の場合、それを保持しつつ新たに受信したデータの末尾に連結する。
                                ConstManager.AppendChunk(ref StatusData, ref StatusDataSize, tmpLocalWrBufStr, cbStatus);

                                //受信データ有り
                                if (0 < StatusDataSize)
                                {
                                    //解析実行
                                    backupTOwrite = 0;
                                    // On return, backupTOwrite holds the number of bytes
                                    // AnalyzeAsbData decoded, counted in whole 4-byte steps. The
                                    // name refers to a timeout, but here it only holds that count.
                                    checkStatusErr = AnalyzeAsbData(StatusData, (uint)StatusDataSize, ref backupTOwrite);
                                    // The return value is ignored. AnalyzeResponse is called only
                                    // to fold the new status into ASBdata, which the status
                                    // threads later send to subscribers.
                                    AnalyzeResponse(StatusData, StatusDataSize, ref errCode);

                                    //解析済みのデータは除去する。
                                    tmpStatusDataSize = StatusDataSize - backupTOwrite;

                                    // The kept count computed above cannot wrap. AnalyzeAsbData
                                    // adds 4 only after finding a block start at or before the
                                    // last four bytes, so its count never exceeds StatusDataSize.
                                    // For example, 10 status bytes with two blocks checked give a
                                    // count of 8, leaving 2 bytes to keep.
                                    StatusDataSize = 0;
                                    // The copy is needed because StatusData is set to null next
                                    // and then rebuilt by AppendChunk from the copy's unconsumed
                                    // tail.
                                    backupStr = (byte[])StatusData.Clone();
                                    StatusData = null;

                                    ConstManager.AppendChunk(ref StatusData, ref StatusDataSize, backupStr, backupTOwrite, tmpStatusDataSize);

                                    if (checkStatusErr.errorCode != ErrorCode.Success)
                                    {
                                        // Returning inside try still runs the finally, so the
                                        // mutex is released. On this path the 3-byte status
                                        // request after the loop and SleepAfterWrite are both
                                        // skipped.
                                        nodePort.TOread = backupTOread;
                                        return checkStatusErr;
                                    }
                                }
                            }
                            // nowSeq rises even when the status read failed or returned nothing,
                            // so the read schedule depends only on how many bytes were written.
                            nowSeq++;
                        }

                    }//end of for (i = 0; i < dataSize; i += writeSize)

                    // Restored before the pause, so reads during and after the pause use the
                    // caller's timeout again.
                    nodePort.TOread = backupTOread;
                    if (result == 0 && SleepAfterWrite != 0)
                    {
                        System.Threading.Thread.Sleep(SleepAfterWrite);
                    }
                    #endregion
                }
                catch (System.Exception ex)
                {
                    eventLog.Logput(PriraVex.TraceLogLevel.Information, "DALRATIX.dll", ClassName, "PMWritePort", ex.Message);
                    eventLog.Logput(PriraVex.TraceLogLevel.DeviceCalled, "DALRATIX.dll", ClassName, "PMWritePort", "\r\n" + ex.StackTrace);
                    errInfo.errorCode = ErrorCode.Failure;
                    return errInfo;
                }
                finally
                {
                    ReadWrite.ReleaseMutex();
                }
                #region【CT-S2000以外のプリンタへのステータス要求】
                // Once a network write succeeds, a 3-byte status request is sent, taken from the
                // low bytes of the packed integer. The one device id skipped here does not get it.
                if (result == 0)
                {
                    // PhysicalDeviceID is the value given to PMOpenPort. It must not be null here,
                    // since CompareTo is called on it, and the comparison is case-sensitive.
                    if (nodePort.PhysicalDeviceID.CompareTo("CITIZENCT-S2000") != 0)
                    {
                        // result first holds the packed request and is then replaced by the code
                        // WriteSocket returns. The POS error mapped below therefore comes from
                        // this request, not from the data blocks, which all succeeded if the code
                        // got this far.
                        result = ConstManager.MAKELONG(ConstManager.MAKEWORD((char)0x10, (char)0x04), (ushort)ConstManager.MAKELONG(1, 0));
                        localWrBufStr = BitConverter.GetBytes(result);
                        ReadWrite.WaitOne(System.Threading.Timeout.Infinite, false);
                        try
                        {
                            result = WriteSocket(nodePort, DefaultWriteTimeOut, localWrBufStr, 3, ref writeBlockSize);
                        }
                        catch (System.Exception ex)
                        {
                            eventLog.Logput(PriraVex.TraceLogLevel.Information, "DALRATIX.dll", ClassName, "PMWritePort", ex.Message);
                            eventLog.Logput(PriraVex.TraceLogLevel.DeviceCalled, "DALRATIX.dll", ClassName, "PMWritePort", "\r\n" + ex.StackTrace);
                            errInfo.errorCode = ErrorCode.Failure;
                            return errInfo;
                        }
                        finally
                        {
                            ReadWrite.ReleaseMutex();
                        }
                    }
                }
                #endregion

            }
            else if (nodePort.UseUSB)
            {
                ReadWrite.WaitOne(System.Threading.Timeout.Infinite, false);
                try
                {
                    #region【USB書込み】
                    // Set back on normal exit and when a status error ends the write.
                    backupTOread = nodePort.ToutUsbR;
                    // Same scheme as the network path, except that the value saved and zeroed is
                    // ToutUsbR, which USBReadPort uses as the limit of its polling loop.
                    nodePort.ToutUsbR = 0;

                    //dataSizeが0の場合は無視する。
                    for (i = 0; i < dataSize; i += writeSize)
                    {
                        // Make write block
                        bytes = dataSize - i;
                        if (bytes > writeSize) bytes = writeSize;

                        localWrBufStr = new byte[bytes];
                        // USBWritePort cuts each block again into 512-byte transfers, so when
                        // WriteBufferSize is above 512 one block still leaves as several USB
                        // writes.
                        Array.Copy(binaryStr, i, localWrBufStr, 0, bytes);

                        //指定の大きさ（ライトバッファ）で送信
                        result = USBWritePort(nodePort, localWrBufStr, bytes, ref writeBlockSize);
                        if (result != 0)
                        {
                            break;
                        }
                        cBufAll += writeBlockSize;

                        cBuf = nowSeq * writeSize;
                        if (cBufAll > cBuf)
                        {
                            tmpLocalWrBufStr = new byte[256];
                            cbStatus = Convert.ToUInt32(tmpLocalWrBufStr.Length);

                            //ステータス受信
                            tmpErr = PMReadPort(portInfo, ref tmpLocalWrBufStr, ref cbStatus);
                            if (tmpErr.errorCode == ErrorCode.Success)
                            {
                                //２回目以降の場合、それを保持しつつ新たに受信したデータの末尾に連結する。
                                ConstManager.AppendChunk(ref StatusData, ref StatusDataSize, tmpLocalWrBufStr, cbStatus);

                                //受信データ有り
                                if (0 < StatusDataSize)
                                {
                                    //解析実行
                                    backupTOwrite = 0;
                                    checkStatusErr = AnalyzeAsbData(StatusData, (uint)StatusDataSize, ref backupTOwrite);
                                    AnalyzeResponse(StatusData, StatusDataSize, ref errCode);

                                    //解析済みのデータは除去する。
                                    tmpStatusDataSize = StatusDataSize - backupTOwrite;
                                    StatusDataSize = 0;
                                    backupStr = (byte[])StatusData.Clone();
                                    StatusData = null;

                                    ConstManager.AppendChunk(ref StatusData, ref StatusDataSize, backupStr, backupTOwrite, tmpStatusDataSize);

                                    if (checkStatusErr.errorCode != ErrorCode.Success)
                                    {
                                        nodePort.ToutUsbR = backupTOread;
                                        return checkStatusErr;
                                    }
                                }
                            }
                            nowSeq++;
                        }

                    }//end of for (i = 0; i < dataSize; i += writeSize)

                    nodePort.ToutUsbR = backupTOread;
                    if (result == 0 && SleepAfterWrite != 0)
                    {
                        System.Threading.Thread.Sleep(SleepAfterWrite);
                    }
                    #endregion
                }
                catch (System.Exception ex)
                {
                    eventLog.Logput(PriraVex.TraceLogLevel.Information, "DALRATIX.dll", ClassName, "PMWritePort", ex.Message);
                    eventLog.Logput(PriraVex.TraceLogLevel.DeviceCalled, "DALRATIX.dll", ClassName, "PMWritePort", "\r\n" + ex.StackTrace);
                    errInfo.errorCode = ErrorCode.Failure;
                    return errInfo;
                }
                finally
                {
                    ReadWrite.ReleaseMutex();
                }
            }
            else
            {
                ReadWrite.WaitOne(System.Threading.Timeout.Infinite, false);
                try
                {
                    #region【ローカル書込み】
                    // Local port: the read timeouts are saved and then set to MaxValue, 0, 0 for
                    // the write. These values are restored before every return that does not come
                    // from an exception.
                    uint Timeout1 = 0;
                    uint Timeout2 = 0;
                    uint Timeout3 = 0;
                    // If PMGetReadPortTimeOuts fails, the three variables stay 0, and those zeros
                    // are what gets restored after the write.
                    PMGetReadPortTimeOuts(portInfo, ref Timeout1, ref Timeout2, ref Timeout3);
                    PMSetReadPortTimeOuts(portInfo,uint.MaxValue,0,0);

                    //dataSizeが0の場合は無視する。
                    for (i = 0; i < dataSize; i += writeSize)
                    {
                        // Make write block
                        bytes = dataSize - i;
                        if (bytes > writeSize) bytes = writeSize;

                        localWrBufStr = new byte[bytes];

                        // Unlike the network and USB paths, a local block goes straight to the
                        // service, with no reachability check and no further split.
                        Array.Copy(binaryStr, i, localWrBufStr, 0, bytes);

                        //指定の大きさ（ライトバッファ）で送信
                        result = PortService.PSWritePort(nodePort.PortId, localWrBufStr, bytes, ref writeBlockSize);
                        if (result != 0)
                        {
                            break;
                        }
                        cBufAll += writeBlockSize;

                        cBuf = nowSeq * writeSize;
                        if (cBufAll > cBuf)
                        {
                            //同一ポートに継続して書込むと送信完了前にステータスリードを開始してしまうため、待ちを入れる。
                            if (checkCommon.PortCheck(nodePort.PortName) == CheckCommon.PortType.LPT)
                            {
                                System.Threading.Thread.Sleep(50);
                            }
                            
                            tmpLocalWrBufStr = new byte[256];
                            cbStatus = Convert.ToUInt32(tmpLocalWrBufStr.Length);
                            //ステータス受信
                            tmpErr = PMReadPort(portInfo, ref tmpLocalWrBufStr, ref cbStatus);
                            if (tmpErr.errorCode == ErrorCode.Success)
                            {
                                //２回目以降の場合、それを保持しつつ新たに受信したデータの末尾に連結する。
                                ConstManager.AppendChunk(ref StatusData, ref StatusDataSize, tmpLocalWrBufStr, cbStatus);

                                //受信データ有り
                                if (0 < StatusDataSize)
                                {
                                    //解析実行
                                    backupTOwrite = 0;
                                    checkStatusErr = AnalyzeAsbData(StatusData, (uint)StatusDataSize, ref backupTOwrite);
                                    AnalyzeResponse(StatusData, StatusDataSize, ref errCode);

                                    //解析済みのデータは除去する。
                                    tmpStatusDataSize = StatusDataSize - backupTOwrite;
                                    StatusDataSize = 0;
                                    backupStr = (byte[])StatusData.Clone();
                                    StatusData = null;

                                    ConstManager.AppendChunk(ref StatusData, ref StatusDataSize, backupStr, backupTOwrite, tmpStatusDataSize);

                                    if (checkStatusErr.errorCode != ErrorCode.Success)
                                    {
                                        PMSetReadPortTimeOuts(portInfo,Timeout1,Timeout2,Timeout3);
                                        return checkStatusErr;
                                    }
                                }
                                // Another 50 ms after a successful status read, before the next
                                // parallel block.
                                if (checkCommon.PortCheck(nodePort.PortName) == CheckCommon.PortType.LPT)
                                {
                                    System.Threading.Thread.Sleep(50);
                                }
                            }
                            nowSeq++;
                        }

                    }//end of for (i = 0; i < dataSize; i += writeSize)
                    PMSetReadPortTimeOuts(portInfo, Timeout1, Timeout2, Timeout3);
                    if (result == 0 && SleepAfterWrite != 0)
                    {
                        System.Threading.Thread.Sleep(SleepAfterWrite);
                    }
                    #endregion
                }
                catch (System.Exception ex)
                {
                    eventLog.Logput(PriraVex.TraceLogLevel.Information, "DALRATIX.dll", ClassName, "PMWritePort", ex.Message);
                    eventLog.Logput(PriraVex.TraceLogLevel.DeviceCalled, "DALRATIX.dll", ClassName, "PMWritePort", "\r\n" + ex.StackTrace);
                    errInfo.errorCode = ErrorCode.Failure;
                    return errInfo;
                }
                finally
                {
                    ReadWrite.ReleaseMutex();
                }
            }


            eventLog.Logput(PriraVex.TraceLogLevel.DeviceCalled, "DALRATIX.dll", ClassName, "PMWritePort", "retValue:" + result.ToString());

            // Windows error codes are mapped to POS error codes: busy and timeout become Timeout,
            // not ready becomes Offline, not connected becomes NoHardware, and anything else
            // becomes Failure.
            switch (result)
            {
                case 0: // ERROR_SUCCESS
                    errInfo.errorCode = ErrorCode.Success;
                    break;
                case ERROR_BUSY: // ERROR_BUSY
                case ERROR_TIMEOUT: // ERROR_TIMEOUT
                    eventLog.Logput(PriraVex.TraceLogLevel.ClassOut, "DALRATIX.dll", ClassName, "PMWritePort", "retValue:" + result.ToString());
                    errInfo.errorCode = ErrorCode.Timeout;
                    break;
                case ERROR_NOT_READY: // ERROR_NOT_READY
                    // インタフェースエラーは基本オフラインの時
                    eventLog.Logput(PriraVex.TraceLogLevel.ClassOut, "DALRATIX.dll", ClassName, "PMWritePort", "retValue:" + result.ToString());
                    errInfo.errorCode = ErrorCode.Offline;
                    break;
                case ERROR_DEVICE_NOT_CONNECTED: // ERROR_DEVICE_NOT_CONNECTED
                    eventLog.Logput(PriraVex.TraceLogLevel.ClassOut, "DALRATIX.dll", ClassName, "PMWritePort", "retValue:" + result.ToString());
                    errInfo.errorCode = ErrorCode.NoHardware;
                    break;
                default: // ERROR_INVALID_HANDLE, ERROR_GEN_FAILURE
                    eventLog.Logput(PriraVex.TraceLogLevel.ClassOut, "DALRATIX.dll", ClassName, "PMWritePort", "retValue:" + result.ToString());
                    errInfo.errorCode = ErrorCode.Failure;
                    break;
            }
            return errInfo;
        }
        /// <summary>
        /// Detaches the caller identified by portInfo.RefID. The port itself is closed and removed
        /// from the queue only when no status objects and no attached devices are left. Returns
        /// Illegal if the port is not found.
        /// </summary>
        public ErrorInfo PMClosePort(PortInfo portInfo)
        {
            ErrorInfo errInfo = new ErrorInfo();
            bool bFind = false;
            PortSpecification nodePort = null;
            int cnt = 0;

            PMStatusObject nodePMStatus = null;
            StatusObject nodeSO = null;
            CheckCommon.PortType type;
            // An empty IPAddr marks a local or USB port; any other value marks a network port.
            if (portInfo.IPAddr == "")
            {
                if (portInfo.PortHandleId == System.IntPtr.Zero)
                {
                    try
                    {
                        PortService.PSClosePort(portInfo.PortHandleId, System.Diagnostics.Process.GetCurrentProcess().Id);
                    }
                    catch (System.Exception ex)
                    {
                        eventLog.Logput(PriraVex.TraceLogLevel.Information, "DALRATIX.dll", ClassName, "PMClosePort", ex.Message);
                        eventLog.Logput(PriraVex.TraceLogLevel.DeviceCalled, "DALRATIX.dll", ClassName, "PMClosePort", "\r\n" + ex.StackTrace);
                    }
                }
            }
            else
            {
                //ソケットID指定
                if (portInfo.SocketId == System.IntPtr.Zero)
                {
                    try
                    {
                        PortService.PSNetCloseSocket(portInfo.SocketId, System.Diagnostics.Process.GetCurrentProcess().Id);
                    }
                    catch (System.Exception ex)
                    {
                        eventLog.Logput(PriraVex.TraceLogLevel.Information, "DALRATIX.dll", ClassName, "PMClosePort", ex.Message);
                        eventLog.Logput(PriraVex.TraceLogLevel.DeviceCalled, "DALRATIX.dll", ClassName, "PMClosePort", "\r\n" + ex.StackTrace);
                    }
                }
            }

            /********************** 接続一覧の検索 ************************/
            System.Collections.IEnumerator ie = null;
            // The search is the same as PMOpenPort's. cnt again ends as the 1-based position of
            // the entry found, and the RemoveAt at the end relies on it.
            ie = PortQueue.GetEnumerator();
            while(ie.MoveNext())
            {
                cnt++;
                nodePort = ie.Current as PortSpecification;
                if ((nodePort != null) && (string.Compare(nodePort.PortName, portInfo.PortName, true) == 0))
                {
                    type = checkCommon.PortCheck(portInfo.PortName);
                    if (type == CheckCommon.PortType.NET)
                    {
                        if(nodePort.IPAddr.CompareTo(portInfo.IPAddr) != 0)
                        {
                            continue;
                        }
                    }
                    bFind = true;
                    break;
                }
            }

            if ((nodePort == null) || !bFind)
            {//対象の接続が存在しない場合
                eventLog.Logput(PriraVex.TraceLogLevel.ClassOut, "DALRATIX.dll", ClassName, "PMClosePort", ((nodePort == null) ? "nodePort:null, " : "") +
                                                                                                            "Found:" + bFind.ToString());

                errInfo.errorCode = ErrorCode.Illegal;
                return errInfo;
            }

            /********************** 接続の解放 ************************/
            nodePort.ConnEquipments &= (byte)~portInfo.EquipType;

            // The caller's device bit was cleared just before this, so even when status groups
            // keep the port open, this caller's device no longer counts. PSLock is held while the
            // lists change, and a status thread holds the same lock for its whole pass, so this
            // wait can last one poll.
            Monitor.Enter(nodePort.PSLock);
            if ((nodePort.PMStatusObjList != null ) && 0 < nodePort.PMStatusObjList.Count)
            {
                int cnt1 = nodePort.PMStatusObjList.Count;
                // Both loops run backwards, so RemoveAt does not shift items that have not been
                // visited yet.
                for (int i = cnt1 - 1; i >= 0; i--)
                {
                    nodePMStatus = nodePort.PMStatusObjList[i];

                    if ((nodePMStatus != null) && (nodePMStatus.StatusObjectList != null) && 0 < nodePMStatus.StatusObjectList.Count)
                    {
                        int cnt2 = nodePMStatus.StatusObjectList.Count;
                        for (int j = cnt2 - 1; j >= 0; j--)
                        {
                            nodeSO = nodePMStatus.StatusObjectList[j];
                            if (nodeSO != null)
                            {
                                // Only status objects registered under this caller's RefID are
                                // removed. Other callers' subscriptions in the same group stay, so
                                // a shared group lasts until its last subscriber closes.
                                if(nodeSO.RefID == portInfo.RefID)
                                {
                                    eventLog.Logput(PriraVex.TraceLogLevel.DeviceCalled, "DALRATIX.dll", ClassName, "PMClosePort", "nodePMStatus.StatusObjectList.RemoveAt:" + j);
                                    nodePMStatus.StatusObjectList.RemoveAt(j);
                                }
                            }
                        }
                        // A status group with no subscribers left is dropped. The status thread
                        // then stops polling its command.
                        if (nodePMStatus.StatusObjectList.Count == 0)
                        {
                            eventLog.Logput(PriraVex.TraceLogLevel.DeviceCalled, "DALRATIX.dll", ClassName, "PMClosePort", "nodePort.PMStatusObjList.RemoveAt:" + i);
                            nodePort.PMStatusObjList.RemoveAt(i);

                            if (nodePMStatus.StatusCmd != null)
                            {
                                nodePMStatus.StatusCmd = null;
                            }
                            nodePMStatus = null;
                        }
                    }
                }
            }
            Monitor.Exit(nodePort.PSLock);

            // When devices or status groups remain, the method ends here with Success, and the
            // handle stays open for the other callers.
            if ((nodePort.PMStatusObjList != null) && (nodePort.PMStatusObjList.Count == 0) && (nodePort.ConnEquipments == 0))
            {//StatusObjectは無く、装置も使っていなければ、ポートを閉じる。

                //スレッドの解放をはかる
                if(nodePort.StatusThreadHandle != null)
                {
                    // Tells the status thread to stop and waits until it confirms. The thread's
                    // poll loop ends and it calls PSTerminateStatusThread before the socket or
                    // port is closed below. Without this wait, the thread could still use the
                    // handle while it is closed.
                    nodePort.TerminateStatusThread.Set();
                    nodePort.StatusThreadTerminating.WaitOne(System.Threading.Timeout.Infinite);
                    nodePort.StatusThreadHandle = null;
                }

                if (nodePort.StatusThreadTerminating != null)
                {
                    // The events are closed only while their handles are still valid, so closing
                    // twice is avoided when PMTerminateStatusThread has already closed them.
                    if (!nodePort.StatusThreadTerminating.SafeWaitHandle.IsInvalid && !nodePort.StatusThreadTerminating.SafeWaitHandle.IsClosed)
                    {
                        nodePort.StatusThreadTerminating.Close();
                    }
                }
                if (nodePort.TerminateStatusThread != null)
                {
                    if (!nodePort.TerminateStatusThread.SafeWaitHandle.IsInvalid && !nodePort.TerminateStatusThread.SafeWaitHandle.IsClosed)
                    {
                        nodePort.TerminateStatusThread.Close();
                    }
                }

                // A network entry closes its socket and zeroes both stored ids. A local or USB
                // entry closes its handle and zeroes the caller's PortHandleId instead.
                if (nodePort.SocketId != System.IntPtr.Zero)
                {
                    ReadWrite.WaitOne(System.Threading.Timeout.Infinite, false);
                    try
                    {
                        PortService.PSNetCloseSocket(nodePort.SocketId, System.Diagnostics.Process.GetCurrentProcess().Id);
                    }
                    catch (System.Exception ex)
                    {
                        eventLog.Logput(PriraVex.TraceLogLevel.Information, "DALRATIX.dll", ClassName, "PMClosePort", ex.Message);
                        eventLog.Logput(PriraVex.TraceLogLevel.DeviceCalled, "DALRATIX.dll", ClassName, "PMClosePort", "\r\n" + ex.StackTrace);
                        // A close that throws returns Failure before the entry leaves PortQueue.
                        // The entry, whose events are already closed, is still found by later
                        // searches.
                        errInfo.errorCode = ErrorCode.Failure;
                        return errInfo;
                    }
                    finally
                    {
                        ReadWrite.ReleaseMutex();
                    }
                    nodePort.PortId = System.IntPtr.Zero;
                    nodePort.SocketId = System.IntPtr.Zero;
                }
                else
                {
                    ReadWrite.WaitOne(System.Threading.Timeout.Infinite, false);
                    try
                    {
                        PortService.PSClosePort(nodePort.PortId, System.Diagnostics.Process.GetCurrentProcess().Id);
                    }
                    catch (System.Exception ex)
                    {
                        eventLog.Logput(PriraVex.TraceLogLevel.Information, "DALRATIX.dll", ClassName, "PMClosePort", ex.Message);
                        eventLog.Logput(PriraVex.TraceLogLevel.DeviceCalled, "DALRATIX.dll", ClassName, "PMClosePort", "\r\n" + ex.StackTrace);
                        errInfo.errorCode = ErrorCode.Failure;
                        return errInfo;
                    }
                    finally
                    {
                        ReadWrite.ReleaseMutex();
                    }

                    portInfo.PortHandleId = System.IntPtr.Zero;
                }
                // The index comes from the search at the top, so PortQueue must not change between
                // that search and this removal.
                if (PortQueue.Count != 0)
                {
                    // cnt - 1 is the index of the entry found by the search above.
                    PortQueue.RemoveAt(cnt - 1);
                }
                nodePort = null;
            }
            return errInfo;

        }
        /// <summary>
        /// Fills dcb with the handle's serial settings. The service takes each DCB member as a
        /// separate ref argument, so the structure comes back field by field. false means the
        /// service returned false or the call threw.
        /// </summary>
        public bool PMGetPortProperties(PortInfo portInfo, ref PortServiceRemote.DCB dcb)
        {
            // This local mutex hides the static one. It is opened by the name of this port's
            // handle, so it is the same system lock as the port's own mutex, whichever port was
            // opened last.
            PriraVex.NamedMutex ReadWrite = null;
            ReadWrite = new PriraVex.NamedMutex(false, portInfo.PortHandleId.ToString());
            ReadWrite.WaitOne(System.Threading.Timeout.Infinite, false);
            try
            {
                return PortService.PSGetPortProperties(portInfo.PortHandleId, ref dcb.DCBlength, ref dcb.BaudRate, ref dcb.flags, ref dcb.wReserved, ref dcb.XonLim, ref dcb.XoffLim, ref dcb.ByteSize, ref dcb.Parity, ref dcb.StopBits, ref dcb.XonChar, ref dcb.XoffChar, ref dcb.ErrorChar, ref dcb.EofChar, ref dcb.EvtChar, ref dcb.wReserved1);
            }
            catch (System.Exception ex)
            {
                eventLog.Logput(PriraVex.TraceLogLevel.Information, "DALRATIX.dll", ClassName, "PMGetPortProperties", ex.Message);
                eventLog.Logput(PriraVex.TraceLogLevel.DeviceCalled, "DALRATIX.dll", ClassName, "PMGetPortProperties", "\r\n" + ex.StackTrace);
                return false;
            }
            finally
            {
                ReadWrite.ReleaseMutex();
            }
        }
        /// <summary>
        /// Sends the whole DCB to the service under the handle's mutex. Nothing here checks that
        /// the port is in PortQueue, so any handle value is passed on as given.
        /// </summary>
        public bool PMSetPortProperties(PortInfo portInfo, PortServiceRemote.DCB dcb)
        {
            PriraVex.NamedMutex ReadWrite = null;
            ReadWrite = new PriraVex.NamedMutex(false, portInfo.PortHandleId.ToString());
            ReadWrite.WaitOne(System.Threading.Timeout.Infinite, false);
            try
            {
                return PortService.PSSetPortProperties(portInfo.PortHandleId, dcb);
            }
            catch (System.Exception ex)
            {
                eventLog.Logput(PriraVex.TraceLogLevel.Information, "DALRATIX.dll", ClassName, "PMSetPortProperties", ex.Message);
                eventLog.Logput(PriraVex.TraceLogLevel.DeviceCalled, "DALRATIX.dll", ClassName, "PMSetPortProperties", "\r\n" + ex.StackTrace);
                return false;
            }
            finally
            {
                ReadWrite.ReleaseMutex();
            }

        }
        /// <summary>
        /// For a USB port, only the two constant timeouts are used, each raised to at least 100 ms:
        /// 50 becomes 100, and 250 stays 250. The multipliers and the interval are ignored. Other
        /// ports pass all five values to the service.
        /// </summary>
        public ErrorInfo PMSetPortTimeOuts(PortInfo portInfo, UInt32 rIntervalTimeout, UInt32 rTotalTimeoutMultiplier, UInt32 rTotalTimeoutConstant, UInt32 wTotalTimeoutMultiplier, UInt32 wTotalTimeoutConstant)
        {
            ErrorInfo errInfo = new ErrorInfo();
            bool result = false;
            PortSpecification nodePort = null;
            PriraVex.NamedMutex ReadWrite = null;

            nodePort = SearchPortInQueue(portInfo);
            if (nodePort == null)
            {
                // Unlike read and write, a port missing from the queue gives Failure here rather
                // than Illegal.
                errInfo.errorCode = ErrorCode.Failure;
                return errInfo;
            }

            if (nodePort.UseUSB)
            {
                if (wTotalTimeoutConstant > 100)
                {
                    nodePort.ToutUsbW = wTotalTimeoutConstant;
                }
                else
                {
                    nodePort.ToutUsbW = 100;
                }
                if (rTotalTimeoutConstant > 100)
                {
                    nodePort.ToutUsbR = rTotalTimeoutConstant;
                }
                else
                {
                    nodePort.ToutUsbR = 100;
                }
                result = true;
            }
            else
            {
                ReadWrite = new PriraVex.NamedMutex(false, portInfo.PortHandleId.ToString());
                ReadWrite.WaitOne(System.Threading.Timeout.Infinite, false);
                try
                {
                    result = PortService.PSSetPortTimeOuts(portInfo.PortHandleId, rIntervalTimeout, rTotalTimeoutMultiplier, rTotalTimeoutConstant, wTotalTimeoutMultiplier, wTotalTimeoutConstant);
                }
                catch (System.Exception ex)
                {
                    eventLog.Logput(PriraVex.TraceLogLevel.Information, "DALRATIX.dll", ClassName, "PMSetPortTimeOuts", ex.Message);
                    eventLog.Logput(PriraVex.TraceLogLevel.DeviceCalled, "DALRATIX.dll", ClassName, "PMSetPortTimeOuts", "\r\n" + ex.StackTrace);
                    errInfo.errorCode = ErrorCode.Failure;
                    return errInfo;
                }
                finally
                {
                    ReadWrite.ReleaseMutex();
                }
            }

            if (!result)
            {
                errInfo.errorCode = ErrorCode.Failure;
                return errInfo;
            }
            return errInfo;
        }
        /// <summary>
        /// Reads the three read timeouts the service holds for the handle. USB is not handled
        /// separately, so for a USB entry it still asks the service and does not return ToutUsbR.
        /// PMWritePort calls this only on its local path.
        /// </summary>
        public ErrorInfo PMGetReadPortTimeOuts(PortInfo portInfo, ref UInt32 rIntervalTimeout, ref UInt32 rTotalTimeoutMultiplier, ref UInt32 rTotalTimeoutConstant)
        {
            ErrorInfo errInfo = new ErrorInfo();
            bool result = false;
            PortSpecification nodePort = null;
            PriraVex.NamedMutex ReadWrite = null;

            nodePort = SearchPortInQueue(portInfo);
            if (nodePort == null)
            {
                errInfo.errorCode = ErrorCode.Failure;
                return errInfo;
            }
            ReadWrite = new PriraVex.NamedMutex(false, portInfo.PortHandleId.ToString());
            ReadWrite.WaitOne(System.Threading.Timeout.Infinite, false);
            try
            {
                result = PortService.PSGetReadPortTimeOuts(portInfo.PortHandleId, ref rIntervalTimeout, ref rTotalTimeoutMultiplier, ref rTotalTimeoutConstant);
            }
            catch (System.Exception ex)
            {
                eventLog.Logput(PriraVex.TraceLogLevel.Information, "DALRATIX.dll", ClassName, "PMGetReadPortTimeOuts", ex.Message);
                eventLog.Logput(PriraVex.TraceLogLevel.DeviceCalled, "DALRATIX.dll", ClassName, "PMGetReadPortTimeOuts", "\r\n" + ex.StackTrace);
                errInfo.errorCode = ErrorCode.Failure;
                return errInfo;
            }
            finally
            {
                ReadWrite.ReleaseMutex();
            }
            if (!result)
            {
                errInfo.errorCode = ErrorCode.Failure;
                return errInfo;
            }
            else
            {
                errInfo.errorCode = ErrorCode.Success;
                return errInfo;
            }
        }
        /// <summary>
        /// 読取り用のタイムアウト時間を設定する
        /// </summary>
        /// <param name="portInfo"></param>
        /// <param name="rIntervalTimeout">文字受信間隔の最大時間(ms)</param>
        /// <param name="rTotalTimeoutMultiplier">読込文字数ごとの総タイムアウト時間(ms)</param>
        /// <param name="rTotalTimeoutConstant">タイムアウト時間近似値(ms)</param>
        /// <returns></returns>
        public ErrorInfo PMSetReadPortTimeOuts(PortInfo portInfo, UInt32 rIntervalTimeout, UInt32 rTotalTimeoutMultiplier, UInt32 rTotalTimeoutConstant)
        {
            ErrorInfo errInfo = new ErrorInfo();
            bool result = false;
            PortSpecification nodePort = null;
            PriraVex.NamedMutex ReadWrite = null;
            nodePort = SearchPortInQueue(portInfo);
            if (nodePort == null)
            {
                errInfo.errorCode = ErrorCode.Failure;
                return errInfo;
            }

            // For USB, the value stored as the read timeout is rTotalTimeoutConstant, and the
            // other two arguments are ignored. PMWritePort relies on the USB path to pass 0 here
            // when it restores values.
            if (nodePort.UseUSB)
            {
                nodePort.ToutUsbR = rTotalTimeoutConstant;
            }
            else
            {
                ReadWrite = new PriraVex.NamedMutex(false, portInfo.PortHandleId.ToString());
                ReadWrite.WaitOne(System.Threading.Timeout.Infinite, false);
                try
                {
                    result = PortService.PSSetReadPortTimeOuts(portInfo.PortHandleId, rIntervalTimeout, rTotalTimeoutMultiplier, rTotalTimeoutConstant);
                }
                catch (System.Exception ex)
                {
                    eventLog.Logput(PriraVex.TraceLogLevel.Information, "DALRATIX.dll", ClassName, "PMSetReadPortTimeOuts", ex.Message);
                    eventLog.Logput(PriraVex.TraceLogLevel.DeviceCalled, "DALRATIX.dll", ClassName, "PMSetReadPortTimeOuts", "\r\n" + ex.StackTrace);
                    errInfo.errorCode = ErrorCode.Failure;
                    return errInfo;
                }
                finally
                {
                    ReadWrite.ReleaseMutex();
                }
                if (!result)
                {
                    errInfo.errorCode = ErrorCode.Failure;
                    return errInfo;
                }
            }
            errInfo.errorCode = ErrorCode.Success;
            return errInfo;
        }

        public ErrorInfo PMSetWritePortTimeOuts(PortInfo portInfo, UInt32 wTotalTimeoutMultiplier, UInt32 wTotalTimeoutConstant)
        {
            ErrorInfo errInfo = new ErrorInfo();
            bool result = false;
            PortSpecification nodePort = null;
            PriraVex.NamedMutex ReadWrite = null;

            nodePort = SearchPortInQueue(portInfo);
            if (nodePort == null)
            {
                errInfo.errorCode = ErrorCode.Failure;
                return errInfo;
            }

            // For USB, only wTotalTimeoutConstant is stored. There is no 100 ms floor here, unlike
            // PMSetPortTimeOuts.
            if (nodePort.UseUSB)
            {
                nodePort.ToutUsbW = wTotalTimeoutConstant;
            }
            else
            {
                // The mutex is created on each call with the handle value as its name, so it is
                // the same named lock that other users of this handle wait on.
                ReadWrite = new PriraVex.NamedMutex(false, portInfo.PortHandleId.ToString());
                ReadWrite.WaitOne(System.Threading.Timeout.Infinite, false);
                try
                {
                    result = PortService.PSSetWritePortTimeOuts(portInfo.PortHandleId, wTotalTimeoutMultiplier, wTotalTimeoutConstant);
                }
                catch (System.Exception ex)
                {
                    eventLog.Logput(PriraVex.TraceLogLevel.Information, "DALRATIX.dll", ClassName, "PMSetWritePortTimeOuts", ex.Message);
                    eventLog.Logput(PriraVex.TraceLogLevel.DeviceCalled, "DALRATIX.dll", ClassName, "PMSetWritePortTimeOuts", "\r\n" + ex.StackTrace);
                    errInfo.errorCode = ErrorCode.Failure;
                    return errInfo;
                }
                finally
                {
                    ReadWrite.ReleaseMutex();
                }

                if (!result)
                {
                    errInfo.errorCode = ErrorCode.Failure;
                    return errInfo;
                }
            }
            errInfo.errorCode = ErrorCode.Success;
            return errInfo;
        }
        /// <summary>
        /// ステータス問い合わせを行うよう設定する。
        /// </summary>
        /// <param name="portInfo"></param>
        /// <param name="so"></param>
        /// <param name="statusTimeInterval"></param>
        /// <returns></returns>
        public ErrorInfo PMSetStatusObject(PortInfo portInfo, StatusObject so, int statusTimeInterval)
        {
            ErrorInfo errInfo = new ErrorInfo();
            PortSpecification nodePort = null;
            PMStatusObject nodePMStatus = null;
            bool bFind = false;
            System.Collections.IEnumerator ie = null;
            int cnt = 0;
            // A zero handle fails at once. After that the entry is found by name, a thread is
            // started if the port has none, and the subscriber joins a status group. All group
            // handling happens under PSLock.
            if (portInfo.PortHandleId == System.IntPtr.Zero)
            {
                errInfo.errorCode = ErrorCode.Failure;
                return errInfo;
            }

            nodePort = SearchPortInQueue(portInfo);
            if (nodePort == null)
            {
                errInfo.errorCode = ErrorCode.Failure;
                return errInfo;
            }

            // The events are created only when no thread exists yet. A thread that is already
            // running keeps the events it was given.
            bool startThread = (nodePort.StatusThreadHandle == null);
            if (nodePort.StatusThreadHandle == null)
            {
                nodePort.StatusThreadTerminating = new System.Threading.AutoResetEvent(false);
                nodePort.TerminateStatusThread = new System.Threading.AutoResetEvent(false);
            }

            CheckCommon.PortType type = checkCommon.PortCheck(nodePort.PortName);
            
            // Stored even when a thread already runs. The local and USB threads read
            // StatusTimeInterval for their sleep after each pass, but their stop-event wait uses
            // the interval copied when they started, so a later change affects only part of the
            // timing.
            nodePort.StatusTimeInterval = statusTimeInterval;

            // The switch runs only for a new thread. A port that already has a thread keeps that
            // kind of thread, whatever the caller passes now.
            if (startThread)
            switch (type)
            {
                case CheckCommon.PortType.NET:
                    nodePort.StatusThreadHandle = new System.Threading.Thread(new System.Threading.ParameterizedThreadStart(StatusThreadNet));
                    break;
                case CheckCommon.PortType.PnPUSB:
                case CheckCommon.PortType.NoPnPUSB:
                    nodePort.StatusThreadHandle = new System.Threading.Thread(new System.Threading.ParameterizedThreadStart(StatusThreadUSB));
                    break;
				//LPT,COMを指定できる様にしているので、default/LocalどちらにせよLocalスレッドを指定でOK
                case CheckCommon.PortType.LPT:
                case CheckCommon.PortType.COM:
                default:
                    nodePort.StatusThreadHandle = new System.Threading.Thread(new System.Threading.ParameterizedThreadStart(StatusThreadLocal));
                    break;
            }

            if (nodePort.StatusThreadHandle == null)
            {
                errInfo.errorCode = ErrorCode.Failure;
                if (!nodePort.StatusThreadTerminating.SafeWaitHandle.IsInvalid && !nodePort.StatusThreadTerminating.SafeWaitHandle.IsClosed)
                {
                    nodePort.StatusThreadTerminating.Close();
                }
                if (!nodePort.StatusThreadTerminating.SafeWaitHandle.IsInvalid && !nodePort.StatusThreadTerminating.SafeWaitHandle.IsClosed)
                {
                    nodePort.TerminateStatusThread.Close();
                }
                return errInfo;
            }

            // The thread starts before the object is added. It waits on PSLock, so it sees the
            // list either without the new object or with it complete.
            if (startThread)
                nodePort.StatusThreadHandle.Start(nodePort);

            bFind = false;

            Monitor.Enter(nodePort.PSLock);
            if ((nodePort.PMStatusObjList != null) && (nodePort.PMStatusObjList.Count != 0))
            {
                ie = nodePort.PMStatusObjList.GetEnumerator();
                while(ie.MoveNext())
                {
                    cnt++;
                    nodePMStatus = ie.Current as PMStatusObject;
                    if (nodePMStatus != null)
                    {
                        if (nodePMStatus.StatusCmdSize == so.StatusCmdSize)
                        {
                            // The arrays are compared by reference. A group is shared only when
                            // the caller passes the same array instance, not just the same bytes.
                            if(nodePMStatus.StatusCmd == so.StatusCmd)
                            {
                                bFind = true;
                                break;
                            }
                        }
                    }
                }
            }

            // When no group matched, nodePMStatus still holds the last group visited, so bFind is
            // what decides whether a new group is created.
            if ((nodePMStatus == null) || !bFind)
            {
                PMStatusObject newPMStatus = new PMStatusObject();
                if (newPMStatus == null)
                {
                    Monitor.Exit(nodePort.PSLock);
                    errInfo.errorCode = ErrorCode.Failure;
                    return errInfo;
                }
                if (so.StatusCmdSize != 0)
                    newPMStatus.StatusCmd = new Byte[so.StatusCmdSize + 1];
                // A zero-length command is refused, because StatusCmd is allocated only for a
                // nonzero size and is still null at this test.
                if ((so.StatusCmdSize == 0) && (newPMStatus.StatusCmd == null))
                {
                    Monitor.Exit(nodePort.PSLock);
                    errInfo.errorCode = ErrorCode.Failure;
                    return errInfo;
                }

                // RefID must be set before the object becomes visible to the status thread and to
                // close.
                so.RefID = portInfo.RefID;

                // One byte larger than the command. The copy needs so.StatusCmd to be no longer
                // than StatusCmdSize + 1.
                newPMStatus.StatusCmd = new Byte[so.StatusCmdSize + 1];
                if (so.StatusCmd != null)
                {
                    so.StatusCmd.CopyTo(newPMStatus.StatusCmd,0);
                    newPMStatus.StatusCmdSize = so.StatusCmdSize;
                }

                // This relies on a new PMStatusObject already having a StatusObjectList, since the
                // list is used without a null test.
                newPMStatus.StatusObjectList.Add(so);
                // ASBFlag comes from the group's first subscriber. Subscribers that join later
                // through the other branch do not change it.
                newPMStatus.ASBFlag = so.ASBFlag;
                nodePort.PMStatusObjList.Add(newPMStatus);

            }
            else
            {
                so.RefID = portInfo.RefID;
                nodePMStatus.StatusObjectList.Add(so);
            }
            Monitor.Exit(nodePort.PSLock);

            return errInfo;
        }
        /// <summary>
        /// ポートをロックする
        /// </summary>
        /// <param name="portInfo"></param>
        /// <returns></returns>
        public ErrorInfo PMLockPort(PortInfo portInfo)
        {
            ErrorInfo errInfo = new ErrorInfo();
            PortSpecification nodePort = null;
            if (portInfo.PortHandleId == System.IntPtr.Zero)
            {
                errInfo.errorCode = ErrorCode.Failure;
                return errInfo;
            }

            nodePort = SearchPortInQueue(portInfo);
            if (nodePort == null)
            {
                errInfo.errorCode = ErrorCode.Illegal;
                return errInfo;
            }
            // PortSpecificationのロックオブジェクトをロック
            // 他スレッドからの待機が発生
            Monitor.Enter(nodePort.PSLock);
            // The lock is still held when this returns. Monitor locks belong to a thread, so
            // PMUnlockPort must be called on the same thread, once for each call here. While the
            // lock is held, status passes, status registration and close cleanup for this port all
            // wait.
            return errInfo;
        }
        /// <summary>
        /// ポートのロック解除をする
        /// </summary>
        /// <param name="portInfo"></param>
        /// <returns></returns>
        public ErrorInfo PMUnlockPort(PortInfo portInfo)
        {
            ErrorInfo errInfo = new ErrorInfo();
            PortSpecification nodePort = null;
            if (portInfo.PortHandleId == System.IntPtr.Zero)
            {
                errInfo.errorCode = ErrorCode.Failure;
                return errInfo;
            }

            // Monitor.Exit below throws SynchronizationLockException when this thread does not
            // hold PSLock, for example after an unmatched call.
            nodePort = SearchPortInQueue(portInfo);
            if (nodePort == null)
            {
                errInfo.errorCode = ErrorCode.Illegal;
                return errInfo;
            }
            // PortSpecificationのロックオブジェクトをアンロック
            // 他スレッドからの待機解除
            Monitor.Exit(nodePort.PSLock);
            return errInfo;
        }

        /// <summary>
        /// Sets only the stored network timeouts, which the next read or write uses. A port that is
        /// not found is reported as Timeout, not as Illegal.
        /// </summary>
        public ErrorInfo PMSetSocketTO(PortInfo portInfo, UInt32 writeTO, UInt32 readTO)
        {
            ErrorInfo errInfo = new ErrorInfo();
            PortSpecification nodePort = null;

            nodePort = SearchPortInQueue(portInfo);
            if (nodePort == null)
            {
                errInfo.errorCode = ErrorCode.Timeout;
                return errInfo;
            }

            // TOwrite is used for data blocks and statistics commands sent through WriteSocket.
            // TOread is used for PMReadPort's network read and for the statistics read. Neither
            // value goes to the service until one of those calls passes it.
            nodePort.TOwrite = writeTO;
            nodePort.TOread = readTO;

            return errInfo;
        }
        /// <summary>
        /// writeBufferSize sets the block size for PMWritePort, where 0 means one block.
        /// sendBufferClearAtError is passed to the service when a status thread starts, and the
        /// network thread uses it to pick its setup command.
        /// </summary>
        public ErrorInfo PMSetPortOther(PortInfo portInfo, UInt32 writeBufferSize, Boolean sendBufferClearAtError)
        {
            ErrorInfo errInfo = new ErrorInfo();
            PortSpecification nodePort = null;
            nodePort = SearchPortInQueue(portInfo);
            if (nodePort == null)
            {
                errInfo.errorCode = ErrorCode.Timeout;
                return errInfo;
            }

            nodePort.WriteBufferSize = writeBufferSize;
            nodePort.SendBufferClearAtError = sendBufferClearAtError;

            return errInfo;
        }

        /// <summary>
        /// Removes this caller's status objects and stops the port's status thread once no groups
        /// are left. The port stays open.
        /// </summary>
        public ErrorInfo PMTerminateStatusThread(PortInfo portInfo)
        {
            ErrorInfo errInfo = new ErrorInfo();
            PortSpecification nodePort = null;
            PMStatusObject nodePMStatus = null;
            StatusObject nodeSO = null;
            bool bFind = false;
            System.Collections.IEnumerator ie = null;
            CheckCommon.PortType type;

            int cnt = 0;

            if (portInfo.PortHandleId == System.IntPtr.Zero)
            {
                errInfo.errorCode = ErrorCode.Failure;
                return errInfo;
            }
            // Same name and address search as PMClosePort. Only status objects are removed; the
            // handle, the attach count and ConnEquipments stay as they are.
            ie = PortQueue.GetEnumerator();
            while(ie.MoveNext())
            {
                cnt++;
                nodePort = ie.Current as PortSpecification;
                if((nodePort!=null)&&(string.Compare(nodePort.PortName, portInfo.PortName, true) == 0))
                {
                    type = checkCommon.PortCheck(portInfo.PortName);
                    if (type == CheckCommon.PortType.NET)
                    {
                        if(nodePort.IPAddr.CompareTo(portInfo.IPAddr) != 0)
                        {
                            continue;
                        }
                    }
                    bFind = true;
                    break;
                }

            }

            if ((nodePort == null) || !bFind)
            {
                errInfo.errorCode = ErrorCode.Illegal;
                return errInfo;
            }

            Monitor.Enter(nodePort.PSLock);

            if ((nodePort.PMStatusObjList != null) && 0 < nodePort.PMStatusObjList.Count)
            {
                int cnt1 = nodePort.PMStatusObjList.Count;
                for (int i = cnt1 - 1; i >= 0; i--)
                {
                    nodePMStatus = nodePort.PMStatusObjList[i];
                    if(nodePMStatus != null && nodePMStatus.StatusObjectList != null && 0 < nodePMStatus.StatusObjectList.Count)
                    {
                        int cnt2 = nodePMStatus.StatusObjectList.Count;

                        for (int j = cnt2 - 1; j >= 0; j--)
                        {
                            // 発見できれば該当ステータスオブジェクト削除
                            nodeSO = nodePMStatus.StatusObjectList[j];
                            if (nodeSO != null)
                            {
                                if (nodeSO.RefID == portInfo.RefID)
                                {
                                    eventLog.Logput(PriraVex.TraceLogLevel.DeviceCalled, "DALRATIX.dll", ClassName, "PMTerminateStatusThread", "nodePMStatus.StatusObjectList.RemoveAt:" + j);
                                    nodePMStatus.StatusObjectList.RemoveAt(j);
                                }
                            }
                        }
                        // StatusObjectが設定されていないステータスマネージャオブジェクトを削除
                        if (nodePMStatus.StatusObjectList.Count == 0)
                        {
                            eventLog.Logput(PriraVex.TraceLogLevel.DeviceCalled, "DALRATIX.dll", ClassName, "PMTerminateStatusThread", "nodePort.PMStatusObjList.RemoveAt:" + i);
                            nodePort.PMStatusObjList.RemoveAt(i);

                            if (nodePMStatus.StatusCmd != null)
                            {
                                nodePMStatus.StatusCmd = null;
                            }
                            nodePMStatus = null;
                        }
                    }
                }
            }
            Monitor.Exit(nodePort.PSLock);


            // This is read after PSLock is released. With no groups left, the thread is told to
            // stop and waited for exactly as in PMClosePort, and then its events are closed.
            if (nodePort.PMStatusObjList.Count == 0)
            {// ステータスオブジェクトが存在しない時はスレッドを解放する

                //スレッドの解放をはかる
                if (nodePort.StatusThreadHandle != null)
                {
                    // The thread notices the stop event at the top of its loop, so this wait can
                    // last for the rest of the current pass plus the thread's sleep.
                    nodePort.TerminateStatusThread.Set();
                    nodePort.StatusThreadTerminating.WaitOne(System.Threading.Timeout.Infinite);

                    // With the handle null again, a later PMSetStatusObject creates new events and
                    // a new thread for this port.
                    nodePort.StatusThreadHandle = null;
                }

                if (nodePort.StatusThreadTerminating != null)
                {
                    if (!nodePort.StatusThreadTerminating.SafeWaitHandle.IsInvalid && !nodePort.StatusThreadTerminating.SafeWaitHandle.IsClosed)
                    {
                        nodePort.StatusThreadTerminating.Close();
                    }
                }
                if (nodePort.TerminateStatusThread != null)
                {
                    if (!nodePort.TerminateStatusThread.SafeWaitHandle.IsInvalid && !nodePort.TerminateStatusThread.SafeWaitHandle.IsClosed)
                    {
                        nodePort.TerminateStatusThread.Close();
                    }
                }
            }
            errInfo.errorCode = ErrorCode.Success;
            return errInfo;
        }
        /// <summary>
        /// Returns false after three tries that all throw, with no wait between them. A false
        /// result from the service ends the loop after the first try.
        /// </summary>
        public bool PMNetSnmPing(string ipAddress)
        {
            bool SnmpRet = false;

                // The service is started once before the loop, not before each try, so a service
                // that dies between tries is not launched again here.
                ProcessAccessStart();
                int tryCount = 0;
                for (; tryCount < 3; tryCount++)
                {
                    try
                    {
                        SnmpRet = PortService.PSNetSnmPing(ipAddress);
                    }
                    catch (System.Exception ex)
                    {
                        eventLog.Logput(PriraVex.TraceLogLevel.DeviceCalled, "DALRATIX.dll", ClassName, "PMNetSnmPing", ex.Message);
                        eventLog.Logput(PriraVex.TraceLogLevel.DeviceCalled, "DALRATIX.dll", ClassName, "PMNetSnmPing", "\r\n" + ex.StackTrace);
                        SnmpRet = false;
                        if (tryCount == 2)
                        {
                            return SnmpRet;
                        }
                        continue;
                    }
                    break;
                }

            return SnmpRet;
        }


        /// <summary>
        /// Same retry rule as PMNetSnmPing, with PSNetIcmPing as the check. WriteSocket chooses
        /// between the two checks using the entry's PingCheck.
        /// </summary>
        public bool PMNetIcmPing(string ipAddress)
        {
            bool SnmpRet = false;
                ProcessAccessStart();
                int tryCount = 0;
                for (; tryCount < 3; tryCount++)
                {
                    try
                    {
                        SnmpRet = PortService.PSNetIcmPing(ipAddress);
                    }
                    catch (System.Exception ex)
                    {
                        eventLog.Logput(PriraVex.TraceLogLevel.DeviceCalled, "DALRATIX.dll", ClassName, "PMNetIcmPing", ex.Message);
                        eventLog.Logput(PriraVex.TraceLogLevel.DeviceCalled, "DALRATIX.dll", ClassName, "PMNetIcmPing", "\r\n" + ex.StackTrace);
                        SnmpRet = false;
                        if (tryCount == 2)
                        {
                            return SnmpRet;
                        }
                        continue;
                    }
                    break;
                }
            return SnmpRet;
        }

        //RemotingのIpcChannel設定用メソッド
        public void PMRegisterChannel()
        {
            eventLog.Logput(PriraVex.TraceLogLevel.DeviceCalled, "DALRATIX.dll", ClassName, "PMRegisterChannel", "start");
            // The client channel is registered first. If anything below throws, the outer catch
            // unregisters it and rethrows, so a failed call leaves no channel registered under
            // this name.
            clientChannel = new System.Runtime.Remoting.Channels.Ipc.IpcClientChannel(ipcClientChannelName, new BinaryClientFormatterSinkProvider());
            System.Runtime.Remoting.Channels.ChannelServices.RegisterChannel(clientChannel, false);
            try
            {
                System.Text.StringBuilder ipcClientUri = new System.Text.StringBuilder();
                ipcClientUri.Append(@"ipc://");
                ipcClientUri.Append(PortMonitor.PortServiceName);
                ipcClientUri.Append(@"/");
                ipcClientUri.Append("PortServiceUri");
                int tryCount = 0;
                //最大３回試行する
                for ( ;tryCount < 3; tryCount++)
                {
                    try
                    {
                        // パスに指定したパスが正しくないときに　System.Runtime.Remoting.RemotingException
                        if (!RemotingConfiguration.GetRegisteredWellKnownServiceTypes().Any(t => t.ObjectUri == ipcClientUri.ToString())) RemotingConfiguration.RegisterWellKnownServiceType(typeof(PortServiceRemote.PortServiceRemoteObject), ipcClientUri.ToString(), System.Runtime.Remoting.WellKnownObjectMode.Singleton);
                        break;
                    }
                    catch (Exception ex)
                    {
                        //最後の試行で失敗した場合は上位へ通知する
                        if (tryCount == 2)
                        {
                            throw(ex);
                        }
                    }
                }

                // GetObject only builds a proxy for the URI, and no message reaches the service
                // yet. A service that is not running shows up on the first real call.
                PortService = (PortServiceRemote.PortServiceRemoteObject)Activator.GetObject(typeof(PortServiceRemote.PortServiceRemoteObject), ipcClientUri.ToString());
            }
            catch (System.Exception ex)
            {
                eventLog.Logput(PriraVex.TraceLogLevel.Information, "DALRATIX.dll", ClassName, "PMRegisterChannel", ex.Message);
                eventLog.Logput(PriraVex.TraceLogLevel.DeviceCalled, "DALRATIX.dll", ClassName, "PMRegisterChannel", "\r\n" + ex.StackTrace);

                if (ChannelServices.GetChannel(ipcClientChannelName) != null)
                {
                    ChannelServices.UnregisterChannel(clientChannel);
                }
                throw ex;
            }
        }
        //RemotingのIpcChannel解除用メソッド
        public void PMUnRegisterChannel()
        {
            try
            {
                // Looking the channel up by name means a second call, or a call after a failed
                // register, does not try to unregister a channel that is not there.
                if (ChannelServices.GetChannel(ipcClientChannelName) != null)
                {
                    eventLog.Logput(PriraVex.TraceLogLevel.DeviceCalled, "DALRATIX.dll", ClassName, "PMUnRegisterChannel", "UnregisterChannel");
                    ChannelServices.UnregisterChannel(clientChannel);
                }
            }
            catch(System.Exception ex)
            {
                eventLog.Logput(PriraVex.TraceLogLevel.Information, "DALRATIX.dll", ClassName, "PMUnRegisterChannel", ex.Message);
                eventLog.Logput(PriraVex.TraceLogLevel.DeviceCalled, "DALRATIX.dll", ClassName, "PMUnRegisterChannel", "\r\n" + ex.StackTrace);
            }
        }

        /// <summary>
        /// 統計情報設定
        /// 呼び元
        /// ・StatusThreadLocal
        /// ・StatusThreadNet ・StatusThreadUSB
        /// </summary>
        /// <param name="statisticsInfo"></param>
        /// <returns></returns>
        public bool SetStatisticsInfo(byte[][] statisticsInfo)
        {
            // Returns false when no handler is attached. The status threads then do not mark the
            // statistics as finished, so they ask again on the next pass.
            if (SetStatisticsInfoEvent != null)
            {
                return SetStatisticsInfoEvent(statisticsInfo);
            }
            else
                return false;
        }
        /// <summary>
        /// Setting this to true asks the status threads for statistics on their next pass. A thread
        /// sets it back to false once the handler has accepted the result.
        /// </summary>
        public bool GetStatisticsInfo { get { return getStatisticsInfo; } set { getStatisticsInfo = value; } }
        public bool SetStatisticsFinished
        {
            get
            {
                return this.setStatisticsFinished;
            }
            set
            {
                this.setStatisticsFinished = value;
            }
        }

        public bool SituateStatusThreadNet
        {
            get
            {
                return situateStatusThreadNet;
            }
            set
            {
                situateStatusThreadNet = value;
            }
        }

        /// <summary>
        /// Decodes a status reply into ASBdata. It finds the last byte that matches mask 0x93 to
        /// value 0x12, and the last 4-byte block that matches mask 0x90909093 to value 0x10. The
        /// block becomes the new status word, or the previous ASBdata is kept. If flagPower is not
        /// -1 on entry, it is set to 1 when the bytes 0x3B, 0x31 appear and to 0 otherwise. The
        /// result is the OR of the found flags.
        /// </summary>
        public int AnalyzeResponse(Byte[] recBuf, uint recBytes, ref int flagPower)
        {
            uint chkCount;
            // The flags hold 0 or 1 as int rather than bool, so the result can be ORed with
            // flagPower at the end.
            int asbFlg = Convert.ToInt32(false);
            uint statusLen, asbLen;
            int firstPos, firstFlg, asbPos;

            if ((recBuf == null) || recBytes == 0)
            {
                return Convert.ToInt32(false);
            }

            // The search starts at the last byte and walks backwards, so the marker kept is the
            // latest one in the reply. For a 6-byte reply, indexes 5 down to 0 are tested.
            chkCount = recBytes;
            while (chkCount != 0)
            {
                chkCount--;
                // A marker byte has bits 0x10 and 0x02 set and bits 0x80 and 0x01 clear.
                // AnalyzeAsbData looks for block start bytes with 0x02 clear, so a marker byte is
                // never taken as the start of a status block.
                if ((recBuf[chkCount] & 0x93) == 0x12) //所定のマスク処理を行い、0x12の場合
                {
                    asbFlg = Convert.ToInt32(true);
                }
                else
                {
                    asbFlg = Convert.ToInt32(false);
                }
                if (asbFlg == Convert.ToInt32(true))
                {
                    break;
                }
            }

            // If no byte matched, chkCount is 0 here and firstFlg is false, so firstPos is only
            // used when firstFlg is true.
            firstPos = (int)chkCount;
            firstFlg = asbFlg;
            
            chkCount = 0;
            asbFlg = Convert.ToInt32(false);
            if (firstFlg == Convert.ToInt32(false))
            {
                statusLen = 4;
            }
            else
            {
                statusLen = 5;
            }

            // With 4 bytes, a 5-byte reply cannot be complete, so a single marker byte needs at
            // least 5 bytes before the block search runs.
            if (recBytes >= statusLen)
            {
                // Starting at recBytes - 4 keeps chkCount + 3 inside the buffer. For example, an
                // 8-byte reply tests blocks starting at 4, 3, 2, 1 and 0, and the latest match
                // wins.
                chkCount = recBytes - 4;
                // chkCount is unsigned, so the >= 0 test is always true. The loop ends on a match
                // or through the chkCount == 0 check.
                for (; chkCount >= 0; chkCount--)
                {
                    // A match needs the packed value's low byte to have 0x10 set and 0x80, 0x02
                    // and 0x01 clear, and its three higher bytes to have both 0x80 and 0x10 clear.
                    if (((uint)ConstManager.MAKELONG(ConstManager.MAKEWORD((Char)recBuf[chkCount], (Char)recBuf[chkCount + 1]), ConstManager.MAKEWORD((Char)recBuf[chkCount + 2], (Char)recBuf[chkCount + 3]))
                        & 0x90909093) == 0x10)
                    {
                        asbFlg = Convert.ToInt32(true);
                    }
                    else
                    {
                        asbFlg = Convert.ToInt32(false);
                    }

                    if (asbFlg == Convert.ToInt32(true))
                    {
                        break;
                    }
                    if (chkCount == 0)
                    {
                        break;
                    }
                
                }

            }

            // When no block matched, asbPos is 0 but asbFlg is false, so that position is never
            // read.
            asbPos = (int)chkCount;

            if (asbFlg == Convert.ToInt32(true))
            {
                asbLen = (uint)ConstManager.MAKELONG(ConstManager.MAKEWORD((Char)recBuf[asbPos], (Char)recBuf[asbPos + 1]), ConstManager.MAKEWORD((Char)recBuf[asbPos + 2], (Char)recBuf[asbPos + 3]));
            }
            else
            {
                // With no block in this reply, the previous word carries over. A reply that holds
                // only a marker byte therefore changes just the low-byte bits handled below.
                asbLen = ASBdata;
            }

            // A marker byte found after the last status block, or found with no block at all,
            // overwrites part of the low byte of the status word. Bits 0x6C are used when the
            // byte's bit 0x08 is clear, and bits 0x4C otherwise.
            if (((asbFlg == Convert.ToInt32(true)) && (firstFlg == Convert.ToInt32(true)) && asbPos < firstPos) ||
                ((asbFlg == Convert.ToInt32(false)) && (firstFlg == Convert.ToInt32(true))))
            {

                if ((firstFlg == Convert.ToInt32(true)) && ((recBuf[firstPos] & 0x08) == 0x00))
                {
                    // For example, marker 0x16 has bit 0x08 clear, so bits 0x6C are cleared and
                    // then set from 0x16 & 0x6C, which is 0x04.
                    asbLen &= (uint)~ConstManager.MAKELONG4((char)0x6C, (char)0x00, (char)0x00, (char)0x00);
                    asbLen |= (uint)ConstManager.MAKELONG4((char)(recBuf[firstPos] & 0x6C), (char)0x00, (char)0x00, (char)0x00);
                }
                else
                {
                    asbLen &= (uint)~ConstManager.MAKELONG4((char)0x4C, (char)0x00, (char)0x00, (char)0x00);
                    asbLen |= (uint)ConstManager.MAKELONG4((char)(recBuf[firstPos] & 0x4C), (char)0x00, (char)0x00, (char)0x00);

                }
            }
            // Every call with a non-empty reply writes ASBdata, whether it comes from PMWritePort
            // or from a status thread, so they all update one shared word.
            ASBdata = asbLen;

            // Runs once at most. It is a while only so that break can end the check early. With
            // fewer than 3 bytes, flagPower is set to 0.
            while (flagPower != -1)
            {
                if (recBytes < 3)
                {
                    flagPower = Convert.ToInt32(false);
                    break;
                }

                flagPower = Convert.ToInt32(false);

                // The loop stops before recBytes - 2. With 4 bytes, only pairs starting at 0 and 1
                // are tested, and a pair in the last two bytes is not tested. chkCount + 1 always
                // stays in range.
                for (chkCount = 0; chkCount < recBytes - 2; chkCount++)
                {
                    if (recBuf[chkCount] == 0x3B)
                    {
                        if (recBuf[chkCount + 1] == 0x31) 
                        {
                            flagPower = Convert.ToInt32(true);
                            break;
                        }
                    } 
                }
                break;
            }

            // For example, no marker, a block found and flagPower 0 give 0 | 1 | 0, so the result
            // is 1.
            firstFlg = firstFlg | asbFlg;

            if (flagPower != -1)
            {
                firstFlg = firstFlg | flagPower;
            }

            return firstFlg;
        }

        /// <summary>
        /// Goes through the buffer from checkedCnt and stops at the first 4-byte status block that
        /// reports an error. Cover open (0x20) gives Extended 201. Paper bits 0xC0000 give Extended
        /// 203. Bit 0x08, or bit 0x800 with 0x30000 clear, gives Offline. checkedCnt goes up by 4
        /// per block looked at, not to the block's position, and the caller uses it as the number
        /// of bytes decoded. Fewer than 4 bytes gives Success.
        /// </summary>
        public ErrorInfo AnalyzeAsbData(byte[] recBuf, uint recBytes, ref uint checkedCnt)
        {
            ErrorInfo errInfo = new ErrorInfo();
            uint pos = 0;
            uint asbValue = 0;

            if ((recBuf == null) || (recBytes < 4))
            {
                return errInfo;
            }

            // checkedCnt is both input and output, so decoding could resume from an earlier
            // stopping point. PMWritePort always passes 0 and uses the final value as the number
            // of bytes to drop.
            while (checkedCnt < recBytes)
            {
                //ASBの先頭バイトを探す
                for (pos = checkedCnt; pos < recBytes; pos++)
                {
                    // This is the same mask and value the packed test below applies to its low
                    // byte. A start found here is only a candidate until the other three bytes
                    // have been checked.
                    if ((recBuf[pos] & 0x93) == 0x10)
                    {
                        break;
                    }
                }
                // A block has to fit within the buffer. recBytes is at least 4 here, so recBytes -
                // 4 cannot underflow.
                if (pos > recBytes - 4)
                {
                    break;
                }

                asbValue = (uint)ConstManager.MAKELONG(ConstManager.MAKEWORD((char)recBuf[pos], (char)recBuf[pos + 1]), ConstManager.MAKEWORD((char)recBuf[pos + 2], (char)recBuf[pos + 3]));
                // The next search starts at checkedCnt, not after the block. A block found further
                // ahead can therefore be examined again in the next round, where it gives the same
                // result.
                if ((asbValue & 0x90909093) == 0x10)
                {
                    // The checks run in a fixed order, so a status with several errors reports
                    // only the first one: cover open before paper, and paper before either offline
                    // test.
                    if ((asbValue & 0x20) != 0)
                    {
                        //カバーオープン
                        errInfo.errorCode = ErrorCode.Extended;
                        errInfo.errorExtendedCode = 201;
                    }
                    else if ((asbValue & 0xC0000) != 0)
                    {
                        //用紙なし
                        errInfo.errorCode = ErrorCode.Extended;
                        errInfo.errorExtendedCode = 203;
                    }
                    else if ((asbValue & 0x08) != 0)
                    {
                        errInfo.errorCode = ErrorCode.Offline;
                    }
                    else if (((asbValue & 0x30000) == 0) && ((asbValue & 0x800) != 0))
                    {
                        // For example, 0x0810 passes the block test, has 0x800 set and 0x30000
                        // clear, and so gives Offline. 0x10810 has bit 0x10000 set and gives
                        // Success.
                        errInfo.errorCode = ErrorCode.Offline;
                    }
                }
                checkedCnt = checkedCnt + 4;
                if (errInfo.errorCode != ErrorCode.Success)
                {
                    break;
                }
            }
            return errInfo;
        }
        //スレッド類
        //スレッド：ローカル
        private void StatusThreadLocal( object args )
        {
            // Status thread for serial and parallel ports; args is the PortSpecification it
            // serves. Each pass waits on the stop event for one interval. Then, under PSLock, it
            // fetches one reply per status group from the service's poller, maps errors to events,
            // forwards the decoded status, gathers statistics if asked, and signals
            // StatusThreadReady.
            int result = 0;
            PMStatusObject nodePMSTatus = null;
            int TimeInterval = 0;
            int errCode = 0;
            int errCode2 = ERROR_GEN_FAILURE;
            uint statusEvent = 0;
            int flag = 0;
            bool bTerminateStatusThread;
            //更新対象統計情報
            Byte[][] statisticsInfoArray = new Byte[3][];
            // statisticsInfoArray's three slots are reused across passes. Each successful request
            // replaces its slot, and a failed request stops the rest before the handler sees any
            // of them.
            bool getStatResult = false;
            bool setStatisticsResult = false;
            bool getResponseFlgOn = false;
            bool ReadWrite_WaitOne = false;
            bool threadStarted = false;

            PortSpecification portSpec = args as PortSpecification;
            if (portSpec == null)
            {
                return;
            }
            TimeInterval = portSpec.StatusTimeInterval;
            try
            {
                // A local port passes 0 for both USB timeouts. The USB thread passes ToutUsbW and
                // ToutUsbR in the same positions.
                PortService.PSStartStatusThread(portSpec.PortId, TimeInterval, 0, 0, portSpec.PhysicalDeviceID, portSpec.SendBufferClearAtError);
                Thread.Sleep(100);
                threadStarted = true;
            }
            catch (Exception ex)
            {
                eventLog.Logput(PriraVex.TraceLogLevel.Information, "DALRATIX.dll", ClassName, "StatusThreadLocal", ex.Message);
                eventLog.Logput(PriraVex.TraceLogLevel.DeviceCalled, "DALRATIX.dll", ClassName, "StatusThreadLocal", "\r\n" + ex.StackTrace);
            }

            // The loop never runs if the service's poller could not be started, and
            // StatusThreadTerminating is still set at the end so that waiters are released.
            for (; threadStarted && !portSpec.StatusThreadTerminating.SafeWaitHandle.IsInvalid; )
            {
                // The stop wait also serves as a pause, and the Sleep at the end adds another
                // interval, so one loop takes about two intervals plus the time the pass itself
                // needs.
                bTerminateStatusThread = portSpec.TerminateStatusThread.WaitOne(TimeInterval, false);
                if (bTerminateStatusThread) break;

                eventLog.Logput(PriraVex.TraceLogLevel.DeviceCalled, "DALRATIX.dll", ClassName, "StatusThreadLocal", "LOOP Start");

                // PSLock is held for the whole pass, including the statistics exchange.
                // PMSetStatusObject, PMClosePort, PMLockPort and PMTerminateStatusThread on this
                // port wait until the pass is over.
                Monitor.Enter(portSpec.PSLock);
                if ((portSpec.PMStatusObjList != null) && (0 < portSpec.PMStatusObjList.Count))
                {
                    System.Collections.IEnumerator ie = portSpec.PMStatusObjList.GetEnumerator();
                    while(ie.MoveNext())
                    {
                        nodePMSTatus = ie.Current as PMStatusObject;
                        if (nodePMSTatus == null)
                        {
                            continue;
                        }

                        errCode = 0;
                        errCode2 = 0;

                        // The port mutex is skipped when another caller has already taken it for a
                        // status request. getResponseFlgOn records this so that the flag is reset
                        // at the end of the pass.
                        if (GetResponseFlg == false)
                        {
                            ReadWrite.WaitOne(System.Threading.Timeout.Infinite, false);
                            ReadWrite_WaitOne = true;
                        }
                        else
                        {
                            getResponseFlgOn = true;
                        }
                       
                        // The reply fields are cleared before each call, so a call that throws
                        // leaves no earlier reply to be forwarded below.
                        nodePMSTatus.StatusResponseStr = null;
                        nodePMSTatus.StatusResponseStrSize = 0;

                        try
                        {
                            eventLog.Logput(PriraVex.TraceLogLevel.DeviceCalled, "DALRATIX.dll", ClassName, "StatusThreadLocal", "PSGetStatusResponse Start");
                            // GetResponseFlg is also passed to the service, in addition to
                            // deciding whether the mutex was taken above.
                            PortService.PSGetStatusResponse(portSpec.PortId, ref nodePMSTatus.StatusResponseStr, ref nodePMSTatus.StatusResponseStrSize, ref errCode, ref errCode2, GetResponseFlg);
                            if (nodePMSTatus.StatusResponseStr != null)
                            {
                                eventLog.Logput(PriraVex.TraceLogLevel.DeviceCalled, "DALRATIX.dll", ClassName, "StatusThreadLocal", "Size:" + nodePMSTatus.StatusResponseStrSize.ToString() + " Str:" + BitConverter.ToString(nodePMSTatus.StatusResponseStr, 0));
                            }
                            //レスポンス取得に成功した場合は、ステータス解析を実行する
                            if (errCode2 == 0)
                            {
                                // Only a reply with a clean read side is decoded. flag is not -1,
                                // so AnalyzeResponse also sets it from the power bytes, though
                                // this thread does not read it afterwards.
                                AnalyzeResponse(nodePMSTatus.StatusResponseStr, nodePMSTatus.StatusResponseStrSize, ref flag);
                            }
                        }
                        catch (System.Exception ex)
                        {
                            eventLog.Logput(PriraVex.TraceLogLevel.Information, "DALRATIX.dll", ClassName, "StatusThreadLocal", ex.Message);
                            eventLog.Logput(PriraVex.TraceLogLevel.DeviceCalled, "DALRATIX.dll", ClassName, "StatusThreadLocal", "\r\n" + ex.StackTrace);
                            // Any exception, such as the proxy losing the service, becomes
                            // PortServiceException, which the switch below treats as a lost
                            // service.
                            errCode = PortServiceException;
                        }
                        finally
                        {
                            if (ReadWrite_WaitOne)
                            {
                                ReadWrite.ReleaseMutex();
                                ReadWrite_WaitOne = false;
                            }
                        }
                        eventLog.Logput(PriraVex.TraceLogLevel.DeviceCalled, "DALRATIX.dll", ClassName, "StatusThreadLocal", "PSGetStatusResponse End");

                        // A read-side error is used only when the write side reported none.
                        if (errCode2 != 0 && errCode == 0)
                        {
                            eventLog.Logput(PriraVex.TraceLogLevel.DeviceCalled, "DALRATIX.dll", ClassName, "StatusThreadLocal", "errorCodeR:" + errCode2.ToString());
                            errCode = errCode2;
                        }

                        eventLog.Logput(PriraVex.TraceLogLevel.DeviceCalled, "DALRATIX.dll", ClassName, "StatusThreadLocal", "errorCodeW:" + errCode.ToString());
                        // The final code picks the event. For example, ERROR_NOT_READY gives 592,
                        // and the check below then also sets bit 0x08 in ASBdata before the event
                        // is sent.
                        switch (errCode)
                        {
                            case 0: // ERROR_SUCCESS
                            {
                                statusEvent = 0;  //InBuffer消去はしない
                                break;
                            }
                            case ERROR_BUSY:
                            {
                                // Busy with a good read-side reply still counts as success, and no
                                // event is sent.
                                if ((errCode2 == 0) && (nodePMSTatus.StatusResponseStrSize != 0))
                                {
                                    errCode = errCode2;
                                    statusEvent = 0;
                                }
                                else
                                {
                                    statusEvent = 768;
                                }
                                break;
                            }
                            case ERROR_OUT_OF_PAPER:
                            {
                                statusEvent = 8;
                                break;
                            }
                            case ERROR_NOT_READY:
                            case ERROR_TIMEOUT:
                            {
                                statusEvent = 592;
                                break;
                            }
                            case ERROR_INVALID_FUNCTION:
                            case ERROR_PATH_NOT_FOUND:
                            case ERROR_ACCESS_DENIED:
                            case ERROR_INVALID_HANDLE:
                            case ERROR_CRC:
                            case ERROR_GEN_FAILURE:
                            case ERROR_IO_DEVICE: 
                            case ERROR_DEVICE_NOT_CONNECTED: 
                            {
                                statusEvent = 768;
                                break;
                            }
                            // The call to the service threw, so the service may have exited. The
                            // code restarts it, reopens the port by name and restarts the
                            // service's poller. The mutex is taken only for the poller restart.
                            case PortServiceException:
                            {
                                //PortServiceを起動し直してポートを再オープンする
                                statusEvent = 768;
                                ProcessAccessStart();
                                try
                                {
                                    // The new handle is written into portSpec.PortId, which is the
                                    // object PortQueue holds, so reads, writes and the next pass
                                    // all use it. If the reopen fails, only the event is sent.
                                    result = PortService.PSOpenPort(portSpec.PortName, ref portSpec.PortId, false, eventLog.TraceLogLevel, System.Diagnostics.Process.GetCurrentProcess().Id);
                                    if (result == 0)
                                    {
                                        //統計情報設定中(スレッド退避実行中)でない場合
                                        if (!GetResponseFlg)
                                        {
                                            ReadWrite.WaitOne(System.Threading.Timeout.Infinite, false);
                                            ReadWrite_WaitOne = true;
                                        }

                                        //ポートのオープンを行ったので、ステータスを発行させておく
                                        try
                                        {
                                            PortService.PSStartStatusThread(portSpec.PortId, TimeInterval, 0, 0, portSpec.PhysicalDeviceID, portSpec.SendBufferClearAtError);
                                            Thread.Sleep(100);
                                        }
                                        catch (Exception ex)
                                        {
                                            eventLog.Logput(PriraVex.TraceLogLevel.Information, "DALRATIX.dll", ClassName, "StatusThreadLocal", ex.Message);
                                            eventLog.Logput(PriraVex.TraceLogLevel.DeviceCalled, "DALRATIX.dll", ClassName, "StatusThreadLocal", "\r\n" + ex.StackTrace);
                                        }
                                        finally
                                        {
                                            if (ReadWrite_WaitOne)
                                            {
                                                ReadWrite.ReleaseMutex();
                                                ReadWrite_WaitOne = false;
                                            }
                                        }
                                    }
                                }
                                catch (System.Exception ex)
                                {
                                    eventLog.Logput(PriraVex.TraceLogLevel.Information, "DALRATIX.dll", ClassName, "StatusThreadLocal", ex.Message);
                                    eventLog.Logput(PriraVex.TraceLogLevel.DeviceCalled, "DALRATIX.dll", ClassName, "StatusThreadLocal", "\r\n" + ex.StackTrace);
                                }
                                break;
                            }
                            default:
                            {
                                try
                                {
                                    // Any other error code reopens the port with the third
                                    // argument set to true, unlike the restart path.
                                    result = PortService.PSOpenPort(portSpec.PortName, ref portSpec.PortId, true, eventLog.TraceLogLevel, System.Diagnostics.Process.GetCurrentProcess().Id);
                                }
                                catch (System.Exception ex)
                                {
                                    eventLog.Logput(PriraVex.TraceLogLevel.Information, "DALRATIX.dll", ClassName, "StatusThreadLocal", ex.Message);
                                    eventLog.Logput(PriraVex.TraceLogLevel.DeviceCalled, "DALRATIX.dll", ClassName, "StatusThreadLocal", "\r\n" + ex.StackTrace);
                                }
                                // Event 256 is sent whether or not the reopen worked.
                                statusEvent = 256;
                                break;
                            }
                        }

                        if (statusEvent != 0)
                        {
                            switch (statusEvent)
                            {
                                case 592:
                                case 768:
                                    // Not-ready and failure events set bit 0x08 in the saved
                                    // status word, so the next status sent carries that bit.
                                    ASBdata |= 8;
                                    break;
                                default:
                                    break;
                            }

                            // The status word is sent as 0 and the event value carries the error.
                            // It goes to every subscriber in this group.
                            nodePMSTatus.SendStatusToAll(0, statusEvent);
                        }

                        // After a write-side error event, a clean read-side reply is still
                        // forwarded with the saved word, which may now carry bit 0x08.
                        if (errCode2 == 0)
                        {
                            if ((nodePMSTatus.StatusResponseStr != null) &&
                               (nodePMSTatus.StatusResponseStrSize != 0))
                            {
                                nodePMSTatus.SendStatusToAll(ASBdata, 0);
                            }
                        }
                        // Set for every group on every pass from PowerOffFlag; neither flag is
                        // changed anywhere else in this class.
                        nodePMSTatus.ASBWrittenOnce = !nodePMSTatus.PowerOffFlag;
                    }//end of while(ie.MoveNext())

                    try
                    {
                        // Runs once per pass for the port, after all groups and still under
                        // PSLock. "LOCAL" selects the serial or parallel path in
                        // GetPrinterInfoForStatistics.
                        if (getStatisticsInfo)
                        {
                            setStatisticsFinished = false;
                            // The three counter requests run in order, and a failed one stops the
                            // rest. Statistics are handed over only when all three succeed, and
                            // GetStatisticsInfo is cleared only when the handler accepts them.
                            getStatResult = GetPrinterInfoForStatistics("LOCAL", 0x41, ref statisticsInfoArray[0], portSpec);
                            if (getStatResult)
                            {
                                getStatResult = GetPrinterInfoForStatistics("LOCAL", 0x42, ref statisticsInfoArray[1], portSpec);
                                if (getStatResult)
                                {
                                    getStatResult = GetPrinterInfoForStatistics("LOCAL", 0x43, ref statisticsInfoArray[2], portSpec);
                                }
                            }
                            if (getStatResult)
                            {
                                setStatisticsResult = SetStatisticsInfo(statisticsInfoArray);
                                if (setStatisticsResult)
                                {
                                    setStatisticsFinished = true;
                                    GetStatisticsInfo = false;
                                }
                            }
                        }
                    }
                    catch (System.Exception ex)
                    {
                        eventLog.Logput(PriraVex.TraceLogLevel.Information, "DALRATIX.dll", ClassName, "StatusThreadLocal", ex.Message);
                        eventLog.Logput(PriraVex.TraceLogLevel.DeviceCalled, "DALRATIX.dll", ClassName, "StatusThreadLocal", "\r\n" + ex.StackTrace);
                    }
                    // The flag is cleared only if this pass saw it set, so a request raised after
                    // the last group of a pass stays in force through the next pass.
                    Monitor.Enter(GetResponseFlgLock);
                    if (GetResponseFlg && getResponseFlgOn)
                    {
                        GetResponseFlg = false;
                        getResponseFlgOn = false;
                    }

                    Monitor.Exit(GetResponseFlgLock);
                }
                Monitor.Exit(portSpec.PSLock);
                // Released after every pass, including passes with no status objects, so a waiter
                // learns that one poll has finished.
                StatusThreadReady.Set();
                eventLog.Logput(PriraVex.TraceLogLevel.DeviceCalled, "DALRATIX.dll", ClassName, "StatusThreadLocal", "LOOP End");
                Thread.Sleep(portSpec.StatusTimeInterval);
            } 

            GetResponseFlg = false;
            try
            {
                // Stops the service's poller for this handle. In PMClosePort this happens before
                // the handle is closed, because close first waits for StatusThreadTerminating.
                PortService.PSTerminateStatusThread(portSpec.PortId);
            }
            catch (System.Exception ex)
            {
                eventLog.Logput(PriraVex.TraceLogLevel.Information, "DALRATIX.dll", ClassName, "StatusThreadLocal", ex.Message);
                eventLog.Logput(PriraVex.TraceLogLevel.DeviceCalled, "DALRATIX.dll", ClassName, "StatusThreadLocal ", "\r\n" + ex.StackTrace);
            }

            // Skipped if the event is already closed. Otherwise this releases the waiter in
            // PMClosePort or PMTerminateStatusThread.
            if (!portSpec.StatusThreadTerminating.SafeWaitHandle.IsInvalid)
            {
                portSpec.StatusThreadTerminating.Set();
            }
        }
        //スレッド：NET
        private void StatusThreadNet( object args)
        {
            // Status thread for network ports. It polls by SocketId with no read-side code and
            // sends status and events only while SituateStatusThreadNet is true. It reopens the
            // socket after a lost service and resends a command when bit 0x08 of ASBdata clears.
            // There is no sleep after a pass, so the stop wait alone sets the pace.
            bool bTerminateStatusThread;
            PMStatusObject nodePMSTatus = null;
            int errCode = ERROR_GEN_FAILURE;
            uint statusEvent2 = 0;
            // Starts with bit 0x08 set, so the first pass where that bit is clear counts as a
            // recovery and sends the setup command.
            uint bitmap2 = 8;
            uint statusEvent = 0;
            int flag = 0;
            int TimeInterval = 0;
            //更新対象統計情報
            Byte[][] statisticsInfoArray = new Byte[3][];
            bool getStatResult = false;
            bool setStatisticsResult = false;
            bool getResponseFlgOn = false;
            bool ReadWrite_WaitOne = false;
            bool threadStarted = false;
            //ステータス自動送信設定コマンド
            byte[] asbCmd = new byte[] { 0x1D, 0x61, 0x0F };
            //エラー時バッファクリア付きコマンド
            byte[] clearErrBuffCmd = new byte[] { 0x1D, 0x61, 0x0F, 0x10, 0x10, 0x06, 0x7E, 0x5E, 0x7B, 0x7D, 0x28, 0x35 };
            PortSpecification portSpec = args as PortSpecification;
            if (portSpec == null)
            {
                return;
            }
            TimeInterval = portSpec.StatusTimeInterval;

            try
            {
                // The poller gets the stored IP address and ping mode along with the socket id.
                PortService.PSStartStatusThreadNet(portSpec.SocketId, TimeInterval, portSpec.IPAddr, portSpec.PingCheck);
                Thread.Sleep(100);
                threadStarted = true;
            }
            catch (Exception ex)
            {
                eventLog.Logput(PriraVex.TraceLogLevel.Information, "DALRATIX.dll", ClassName, "StatusThreadNet", ex.Message);
                eventLog.Logput(PriraVex.TraceLogLevel.DeviceCalled, "DALRATIX.dll", ClassName, "StatusThreadNet", "\r\n" + ex.StackTrace);
            }

            for (; threadStarted && !portSpec.StatusThreadTerminating.SafeWaitHandle.IsInvalid; )
            {
                bTerminateStatusThread = portSpec.TerminateStatusThread.WaitOne(TimeInterval, false);
                if (bTerminateStatusThread) break;

                eventLog.Logput(PriraVex.TraceLogLevel.DeviceCalled, "DALRATIX.dll", ClassName, "StatusThreadNet", "LOOP Start");

                Monitor.Enter(portSpec.PSLock);
                if ((portSpec.PMStatusObjList != null) && (0 < portSpec.PMStatusObjList.Count))
                {
                    System.Collections.IEnumerator ie = portSpec.PMStatusObjList.GetEnumerator();
                    while(ie.MoveNext())
                    {
                        nodePMSTatus = ie.Current as PMStatusObject;
                        // 管理クラスが無ければ
                        if (nodePMSTatus == null)
                        {
                            continue;
                        }

                        errCode = 0;

                        if (GetResponseFlg == false)
                        {
                            ReadWrite.WaitOne(System.Threading.Timeout.Infinite, false);
                            ReadWrite_WaitOne = true;
                        }
                        else
                        {
                            getResponseFlgOn = true;
                        }

                        nodePMSTatus.StatusResponseStr = null;
                        nodePMSTatus.StatusResponseStrSize = 0;
                        try
                        {
                            // The read-side code goes into dummy and is discarded, so only errCode
                            // decides what happens next.
                            int dummy = 0;

                            eventLog.Logput(PriraVex.TraceLogLevel.DeviceCalled, "DALRATIX.dll", ClassName, "StatusThreadNet", "PSGetStatusResponse Start");
                            // The reply is requested with SocketId, which is updated when the
                            // socket is reopened.
                            PortService.PSGetStatusResponse(portSpec.SocketId, ref nodePMSTatus.StatusResponseStr, ref nodePMSTatus.StatusResponseStrSize, ref errCode, ref dummy, GetResponseFlg);
                            if (nodePMSTatus.StatusResponseStr != null)
                            {
                                eventLog.Logput(PriraVex.TraceLogLevel.DeviceCalled, "DALRATIX.dll", ClassName, "StatusThreadNet", "Size:" + nodePMSTatus.StatusResponseStrSize.ToString() + " Str:" + BitConverter.ToString(nodePMSTatus.StatusResponseStr, 0));
                            }

                            //レスポンス取得に成功した場合は、ステータス解析を実行する
                            if (errCode == 0)
                            {
                                AnalyzeResponse(nodePMSTatus.StatusResponseStr, nodePMSTatus.StatusResponseStrSize, ref flag);
                            }
                        }
                        catch (System.Exception ex)
                        {
                            eventLog.Logput(PriraVex.TraceLogLevel.Information, "DALRATIX.dll", ClassName, "StatusThreadNet", ex.Message);
                            eventLog.Logput(PriraVex.TraceLogLevel.DeviceCalled, "DALRATIX.dll", ClassName, "StatusThreadNet", "\r\n" + ex.StackTrace);
                            errCode = PortServiceException;
                        }
                        finally
                        {
                            if (ReadWrite_WaitOne)
                            {
                                ReadWrite.ReleaseMutex();
                                ReadWrite_WaitOne = false;
                            }
                        }
                        eventLog.Logput(PriraVex.TraceLogLevel.DeviceCalled, "DALRATIX.dll", ClassName, "StatusThreadNet", "PSGetStatusResponse End");
                        if (errCode != 0) // エラー発生時
                        {
                            statusEvent = 0;

                            switch (errCode)
                            {
                                // The service threw. The code restarts it, opens a new socket into
                                // portSpec.SocketId, then connects, sets options and restarts the
                                // poller, each step under the mutex on its own. Failures in those
                                // steps are only logged.
                                case PortServiceException:
                                {
                                    int tempResult = 0;
                                    statusEvent = 768;
                                    //PortServiceを起動し直してソケットを再オープンする
                                    ProcessAccessStart();
                                    try
                                    {
                                        // portSpec.SocketId is overwritten in place, and PortQueue
                                        // holds this same object, so PMReadPort and PMWritePort
                                        // move to the new socket too. The SocketId values in
                                        // callers' PortInfo objects keep the old id.
                                        tempResult = PortService.PSNetOpenSocket(portSpec.IPAddr, portSpec.PortNo, ref portSpec.SocketId, false, eventLog.TraceLogLevel, System.Diagnostics.Process.GetCurrentProcess().Id);
                                    }
                                    catch (System.Exception ex)
                                    {
                                        eventLog.Logput(PriraVex.TraceLogLevel.Information, "DALRATIX.dll", ClassName, "StatusThreadNet", ex.Message);
                                        eventLog.Logput(PriraVex.TraceLogLevel.DeviceCalled, "DALRATIX.dll", ClassName, "StatusThreadNet", "\r\n" + ex.StackTrace);
                                    }
                                    if (tempResult == 0)
                                    {
                                        //統計情報設定中(スレッド退避実行中)でない場合
                                        if (!GetResponseFlg)
                                        {
                                            ReadWrite.WaitOne(System.Threading.Timeout.Infinite, false);
                                            ReadWrite_WaitOne = true;
                                        }
                                        try
                                        {
                                            PortService.PSNetConnectSocket(portSpec.SocketId);
                                        }
                                        catch (System.Exception ex)
                                        {
                                            eventLog.Logput(PriraVex.TraceLogLevel.Information, "DALRATIX.dll", ClassName, "StatusThreadNet", ex.Message);
                                            eventLog.Logput(PriraVex.TraceLogLevel.DeviceCalled, "DALRATIX.dll", ClassName, "StatusThreadNet", "\r\n" + ex.StackTrace);
                                        }
                                        finally
                                        {
                                            if (ReadWrite_WaitOne)
                                            {
                                                ReadWrite.ReleaseMutex();
                                                ReadWrite_WaitOne = false;
                                            }
                                        }

                                        if (!GetResponseFlg)
                                        {
                                            ReadWrite.WaitOne(System.Threading.Timeout.Infinite, false);
                                            ReadWrite_WaitOne = true;
                                        }
                                        try
                                        {
                                            PortService.PSNetSetSocketOption(portSpec.SocketId);
                                        }
                                        catch (System.Exception ex)
                                        {
                                            eventLog.Logput(PriraVex.TraceLogLevel.Information, "DALRATIX.dll", ClassName, "StatusThreadNet", ex.Message);
                                            eventLog.Logput(PriraVex.TraceLogLevel.DeviceCalled, "DALRATIX.dll", ClassName, "StatusThreadNet", "\r\n" + ex.StackTrace);
                                        }
                                        finally
                                        {
                                            if (ReadWrite_WaitOne)
                                            {
                                                ReadWrite.ReleaseMutex();
                                                ReadWrite_WaitOne = false;
                                            }
                                        }

                                        if (!GetResponseFlg)
                                        {
                                            ReadWrite.WaitOne(System.Threading.Timeout.Infinite, false);
                                            ReadWrite_WaitOne = true;
                                        }
                                        //ソケットを開き直したので、ステータス取得を再開させる
                                        try
                                        {
                                            PortService.PSStartStatusThreadNet(portSpec.SocketId, TimeInterval, portSpec.IPAddr, portSpec.PingCheck);
                                            Thread.Sleep(100);
                                        }
                                        catch (Exception ex)
                                        {
                                            eventLog.Logput(PriraVex.TraceLogLevel.Information, "DALRATIX.dll", ClassName, "StatusThreadNet", ex.Message);
                                            eventLog.Logput(PriraVex.TraceLogLevel.DeviceCalled, "DALRATIX.dll", ClassName, "StatusThreadNet", "\r\n" + ex.StackTrace);
                                        }
                                        finally
                                        {
                                            if (ReadWrite_WaitOne)
                                            {
                                                ReadWrite.ReleaseMutex();
                                                ReadWrite_WaitOne = false;
                                            }
                                        }
                                    }
                                    break;
                                }
                                case ERROR_INVALID_FUNCTION:
                                case ERROR_DEVICE_NOT_CONNECTED:
                                    statusEvent = 768;
                                    break;
                                case ERROR_NOT_READY:
                                    statusEvent = 592;
                                    break;
                                case ERROR_OUT_OF_PAPER:
                                    statusEvent = 8;
                                    break;
                                default:
                                    break;
                            }
                            // Both the event and the bit 0x08 update depend on
                            // SituateStatusThreadNet, so while it is false, errors leave ASBdata
                            // unchanged. The event is sent before the bit is set, the opposite
                            // order to the local thread.
                            if ((statusEvent != 0) && SituateStatusThreadNet == true)
                            {
                                nodePMSTatus.SendStatusToAll(0, statusEvent);

                                switch (statusEvent)
                                {
                                    case 592:
                                    case 768:
                                        ASBdata |= 8;
                                        break;
                                    default:
                                        break;
                                }
                            }
                        }
                        else
                        {
                            if (SituateStatusThreadNet == true)
                            {
                                if ((nodePMSTatus.StatusResponseStr != null) &&
                                   (nodePMSTatus.StatusResponseStrSize != 0))
                                {
                                    // The second argument is the reply length here, whereas the
                                    // local and USB threads pass 0.
                                    nodePMSTatus.SendStatusToAll(ASBdata, nodePMSTatus.StatusResponseStrSize);
                                }
                            }
                        }
                        nodePMSTatus.ASBWrittenOnce = !nodePMSTatus.PowerOffFlag;

                        //ノットレディから復帰した時は、ステータス要求コマンドを送り直す
                        if (((ASBdata & 8) == 0) && ((bitmap2 & 8) != 0))
                        {
                            flag = Convert.ToInt32(true);
                        }
                        // bitmap2 keeps this pass's word, so the recovery is seen once each time
                        // bit 0x08 goes from set to clear.
                        bitmap2 = ASBdata;

                        // flag can also be 1 because AnalyzeResponse found the power bytes, and
                        // only AnalyzeResponse sets it back to 0. Once it is set, the command is
                        // sent on every pass until a clean reply is decoded.
                        if (flag != 0)
                        {
                            if (!GetResponseFlg)
                            {
                                ReadWrite.WaitOne(System.Threading.Timeout.Infinite, false);
                                ReadWrite_WaitOne = true;
                            }
                            try
                            {
                                // SendBufferClearAtError, set through PMSetPortOther, picks which
                                // of the two byte arrays above is sent.
                                if(portSpec.SendBufferClearAtError)
                                {
                                    // errCode and statusEvent2 are scratch values here; neither
                                    // the result nor the count written is checked.
                                    errCode = WriteSocket(portSpec, DefaultWriteTimeOut, clearErrBuffCmd, (uint)clearErrBuffCmd.Length, ref statusEvent2);
                                }
                                else
                                {
                                    errCode = WriteSocket(portSpec, DefaultWriteTimeOut, asbCmd, (uint)asbCmd.Length, ref statusEvent2);
                                }
                            }
                            catch (System.Exception ex)
                            {
                                eventLog.Logput(PriraVex.TraceLogLevel.Information, "DALRATIX.dll", ClassName, "StatusThreadNet", ex.Message);
                                eventLog.Logput(PriraVex.TraceLogLevel.DeviceCalled, "DALRATIX.dll", ClassName, "StatusThreadNet", "\r\n" + ex.StackTrace);
                            }
                            finally
                            {
                                if (ReadWrite_WaitOne)
                                {
                                    ReadWrite.ReleaseMutex();
                                    ReadWrite_WaitOne = false;
                                }
                            }
                        }
                    }//end of while (ie.MoveNext())

                    try
                    {
                        if (getStatisticsInfo)
                        {
                            setStatisticsFinished = false;
                            getStatResult = GetPrinterInfoForStatistics("NET", 0x41, ref statisticsInfoArray[0], portSpec);
                            if (getStatResult)
                            {
                                getStatResult = GetPrinterInfoForStatistics("NET", 0x42, ref statisticsInfoArray[1], portSpec);
                                if (getStatResult)
                                {
                                    getStatResult = GetPrinterInfoForStatistics("NET", 0x43, ref statisticsInfoArray[2], portSpec);
                                }
                            }
                            if (getStatResult)
                            {
                                setStatisticsResult = SetStatisticsInfo(statisticsInfoArray);
                                if (setStatisticsResult)
                                {
                                    setStatisticsFinished = true;
                                    GetStatisticsInfo = false;
                                }
                            }
                        }
                    }
                    catch (System.Exception ex)
                    {
                        eventLog.Logput(PriraVex.TraceLogLevel.Information, "DALRATIX.dll", ClassName, "StatusThreadNet", ex.Message);
                        eventLog.Logput(PriraVex.TraceLogLevel.DeviceCalled, "DALRATIX.dll", ClassName, "StatusThreadNet", "\r\n" + ex.StackTrace);
                    }
                    Monitor.Enter(GetResponseFlgLock);
                    if (GetResponseFlg && getResponseFlgOn)
                    {
                        GetResponseFlg = false;
                        getResponseFlgOn = false;
                    }

                    Monitor.Exit(GetResponseFlgLock);
                }
                Monitor.Exit(portSpec.PSLock);
                StatusThreadReady.Set();
                eventLog.Logput(PriraVex.TraceLogLevel.DeviceCalled, "DALRATIX.dll", ClassName, "StatusThreadNet", "LOOP End");
            }

            GetResponseFlg = false;
            try
            {
                // Stopped by SocketId, which may be a socket reopened during recovery rather than
                // the one PMOpenPort opened.
                PortService.PSTerminateStatusThread(portSpec.SocketId);
            }
            catch (System.Exception ex)
            {
                eventLog.Logput(PriraVex.TraceLogLevel.Information, "DALRATIX.dll", ClassName, "StatusThreadNet", ex.Message);
                eventLog.Logput(PriraVex.TraceLogLevel.DeviceCalled, "DALRATIX.dll", ClassName, "StatusThreadLocal ", "\r\n" + ex.StackTrace);
            }

            if (!portSpec.StatusThreadTerminating.SafeWaitHandle.IsInvalid)
            {
                portSpec.StatusThreadTerminating.Set();
            }
        }
        //スレッド：USB
        private void StatusThreadUSB( object args )
        {
            // Status thread for USB ports. Its pass works like the local thread's, with three
            // differences. A wider set of errors triggers a reopen with up to three tries. A
            // successful reopen queues a new background read and clears the event. The service is
            // restarted only after an exception.
            bool bTerminateStatusThread;
            int result = 0;
            PMStatusObject nodePMSTatus = null;

            int errCode = 0;
            int errCode2 = ERROR_GEN_FAILURE;
            uint statusEvent = 0;
            uint cBufAll = 0;
            int flag = 0;
            int TimeInterval = 0;
            //更新対象統計情報
            Byte[][] statisticsInfoArray = new Byte[3][];
            bool getStatResult = false;
            bool setStatisticsResult = false;
            bool getResponseFlgOn = false;
            bool ReadWrite_WaitOne = false;
            bool threadStarted = false;
            PortSpecification portSpec = args as PortSpecification;
            if (portSpec == null)
            {
                return;
            }
            TimeInterval = portSpec.StatusTimeInterval;

            try
            {
                // The USB timeouts are passed with their current values. Later changes through the
                // timeout setters reach the service's poller only if it is started again after a
                // lost service.
                PortService.PSStartStatusThread(portSpec.PortId, TimeInterval, portSpec.ToutUsbW, portSpec.ToutUsbR, portSpec.PhysicalDeviceID, portSpec.SendBufferClearAtError);
                Thread.Sleep(100);
                threadStarted = true;
            }
            catch (Exception ex)
            {
                eventLog.Logput(PriraVex.TraceLogLevel.Information, "DALRATIX.dll", ClassName, "StatusThreadUSB", ex.Message);
                eventLog.Logput(PriraVex.TraceLogLevel.DeviceCalled, "DALRATIX.dll", ClassName, "StatusThreadUSB", "\r\n" + ex.StackTrace);
            }

            // The sleep is in the loop's step, so it runs after each pass and not before the first
            // one.
            for (; threadStarted && !portSpec.StatusThreadTerminating.SafeWaitHandle.IsInvalid; Thread.Sleep(portSpec.StatusTimeInterval))
            {
                // As in the local thread, the stop wait plus the Sleep in the loop step make each
                // loop about two intervals long.
                bTerminateStatusThread = portSpec.TerminateStatusThread.WaitOne(TimeInterval, false);
                if (bTerminateStatusThread) break;

                eventLog.Logput(PriraVex.TraceLogLevel.DeviceCalled, "DALRATIX.dll", ClassName, "StatusThreadUSB", "LOOP Start");
                
                // errCode is reset here and again after each group, so each group starts with no
                // write-side error.
                errCode = 0;

                Monitor.Enter(portSpec.PSLock);
                if ((portSpec.PMStatusObjList != null) && (0 < portSpec.PMStatusObjList.Count))
                {
                    System.Collections.IEnumerator ie = portSpec.PMStatusObjList.GetEnumerator();
                    while(ie.MoveNext())
                    {
                        nodePMSTatus = ie.Current as PMStatusObject;
                        //管理クラスがnull？
                        if (nodePMSTatus == null)
                        {
                            continue;
                        }

                        errCode2 = 0;

                        if (GetResponseFlg == false)
                        {
                            ReadWrite.WaitOne(System.Threading.Timeout.Infinite, false);
                            ReadWrite_WaitOne = true;
                        }
                        else
                        {
                            getResponseFlgOn = true;
                        }

                        nodePMSTatus.StatusResponseStr = null;
                        nodePMSTatus.StatusResponseStrSize = 0;
                        try
                        {
                            eventLog.Logput(PriraVex.TraceLogLevel.DeviceCalled, "DALRATIX.dll", ClassName, "StatusThreadUSB", "PSGetStatusResponse Start");
                            PortService.PSGetStatusResponse(portSpec.PortId, ref nodePMSTatus.StatusResponseStr, ref nodePMSTatus.StatusResponseStrSize, ref errCode, ref errCode2, GetResponseFlg);
                            if (nodePMSTatus.StatusResponseStr != null)
                            {
                                eventLog.Logput(PriraVex.TraceLogLevel.DeviceCalled, "DALRATIX.dll", ClassName, "StatusThreadUSB", "Size:" + nodePMSTatus.StatusResponseStrSize.ToString() + " Str:" + BitConverter.ToString(nodePMSTatus.StatusResponseStr, 0));
                            }

                            //レスポンス取得に成功した場合は、ステータス解析を実行する
                            if (errCode2 == 0)
                            {
                                AnalyzeResponse(nodePMSTatus.StatusResponseStr, nodePMSTatus.StatusResponseStrSize, ref flag);
                            }
                        }
                        catch (System.Exception ex)
                        {
                            eventLog.Logput(PriraVex.TraceLogLevel.Information, "DALRATIX.dll", ClassName, "StatusThreadUSB", ex.Message);
                            eventLog.Logput(PriraVex.TraceLogLevel.DeviceCalled, "DALRATIX.dll", ClassName, "StatusThreadUSB", "\r\n" + ex.StackTrace);
                            errCode = PortServiceException;
                        }
                        finally
                        {
                            if (ReadWrite_WaitOne)
                            {
                                ReadWrite.ReleaseMutex();
                                ReadWrite_WaitOne = false;
                            }
                        }
                        eventLog.Logput(PriraVex.TraceLogLevel.DeviceCalled, "DALRATIX.dll", ClassName, "StatusThreadUSB", "PSGetStatusResponse End");

                        if (errCode2 != 0 && errCode == 0)
                        {
                            eventLog.Logput(PriraVex.TraceLogLevel.DeviceCalled, "DALRATIX.dll", ClassName, "StatusThreadUSB", "errorCodeR:" + errCode2.ToString());
                            errCode = errCode2;
                        }

                        if (errCode != 0)
                        {
                            eventLog.Logput(PriraVex.TraceLogLevel.DeviceCalled, "DALRATIX.dll", ClassName, "StatusThreadUSB", "errorCodeW:" + errCode.ToString());
                            switch (errCode)
                            {
                                case ERROR_OUT_OF_PAPER:
                                {
                                    statusEvent = 8;
                                    break;
                                }
                                case ERROR_NOT_READY:
                                case ERROR_TIMEOUT:
                                {
                                    statusEvent = 592;
                                    break;
                                }
                                case PortServiceException:
                                case ERROR_INVALID_FUNCTION:
                                case ERROR_PATH_NOT_FOUND:
                                case ERROR_ACCESS_DENIED:
                                case ERROR_INVALID_HANDLE:
                                case ERROR_CRC:
                                case ERROR_GEN_FAILURE:
                                case ERROR_BUSY:
                                case ERROR_IO_INCOMPLETE:
                                case ERROR_IO_DEVICE:
                                case ERROR_DEVICE_NOT_CONNECTED:
                                {
                                    //PortServiceの例外時はPortServiceを起動し直してから再オープンする
                                    bool serviceLost = (errCode == PortServiceException);
                                    statusEvent = 768;
                                    // The service is restarted only when the call threw. Other
                                    // errors reopen the port in the running service, with the
                                    // third argument set to true.
                                    if (serviceLost)
                                    {
                                        ProcessAccessStart();
                                    }
                                    // Only exceptions lead to another try; a nonzero result ends
                                    // the loop after one try.
                                    int i = 0;
                                    while (i < 3)
                                    {
                                        try
                                        {
                                            eventLog.Logput(PriraVex.TraceLogLevel.DeviceCalled, "DALRATIX.dll", ClassName, "StatusThreadUSB", "Port Re Open");
                                            CheckCommon.PortType type = checkCommon.PortCheck(portSpec.PortName);
                                            if (type == CheckCommon.PortType.NoPnPUSB)
                                            {
                                                string symbolicName = string.Empty;
                                                bool SymbolicNameRet = GetSymbolicName(ref symbolicName, portSpec.PhysicalDeviceID, portSpec.PortName);
                                                if (SymbolicNameRet == true)
                                                {
                                                    result = PortService.PSOpenPort(symbolicName, ref portSpec.PortId, !serviceLost, eventLog.TraceLogLevel, System.Diagnostics.Process.GetCurrentProcess().Id);
                                                }
                                                else
                                                {
                                                    // A missing symbolic name counts as
                                                    // ERROR_INVALID_HANDLE. The background read below is
                                                    // then not queued, and the failure event is sent.
                                                    result = ERROR_INVALID_HANDLE;
                                                }
                                            }
                                            else
                                            {
                                                result = PortService.PSOpenPort(portSpec.PortName, ref portSpec.PortId, !serviceLost, eventLog.TraceLogLevel, System.Diagnostics.Process.GetCurrentProcess().Id);
                                            }
                                        }
                                        catch (System.Exception ex)
                                        {
                                            eventLog.Logput(PriraVex.TraceLogLevel.DeviceCalled, "DALRATIX.dll", ClassName, "StatusThreadUSB", ex.Message);
                                            eventLog.Logput(PriraVex.TraceLogLevel.DeviceCalled, "DALRATIX.dll", ClassName, "StatusThreadUSB", "\r\n" + ex.StackTrace);
                                            if (i == 2)
                                            {
                                                break;
                                            }
                                            i++;
                                            continue;
                                        }
                                        break;
                                    }

                                    //再オープンが成功したらEP1受信用の準備をしておく
                                    if (result == 0)
                                    {
                                        //統計情報設定中(スレッド退避実行中)でない場合
                                        if (!GetResponseFlg)
                                        {
                                            ReadWrite.WaitOne(System.Threading.Timeout.Infinite, false);
                                            ReadWrite_WaitOne = true;
                                        }
                                        try
                                        {
                                            // The read is queued on the reopened handle, so
                                            // USBReadPort again has an outstanding read to
                                            // collect. cBufAll only receives the count and is
                                            // cleared right after.
                                            PortService.PSUsbReadPort(portSpec.PortId, ref portSpec.BufferBG, Convert.ToUInt32(portSpec.BufferBG.Length), ref cBufAll);
                                        }
                                        catch (System.Exception ex)
                                        {
                                            eventLog.Logput(PriraVex.TraceLogLevel.Information, "DALRATIX.dll", ClassName, "StatusThreadUSB", ex.Message);
                                            eventLog.Logput(PriraVex.TraceLogLevel.DeviceCalled, "DALRATIX.dll", ClassName, "StatusThreadUSB", "\r\n" + ex.StackTrace);
                                        }
                                        finally
                                        {
                                            if (ReadWrite_WaitOne)
                                            {
                                                ReadWrite.ReleaseMutex();
                                                ReadWrite_WaitOne = false;
                                            }
                                        }
                                        //EP1での読込は行わない
                                        cBufAll = 0;
                                        // Clearing statusEvent after a successful reopen means the
                                        // notice below goes out with event 0 instead of 768.
                                        statusEvent = 0;

                                        // PSStartStatusThread is called again only after a service
                                        // restart. A reopen inside a running service leaves the
                                        // poller as it was.
                                        if (serviceLost)
                                        {
                                            if (!GetResponseFlg)
                                            {
                                                ReadWrite.WaitOne(System.Threading.Timeout.Infinite, false);
                                                ReadWrite_WaitOne = true;
                                            }
                                            //ポートを開き直したので、ステータス取得を再開させる
                                            try
                                            {
                                                PortService.PSStartStatusThread(portSpec.PortId, TimeInterval, portSpec.ToutUsbW, portSpec.ToutUsbR, portSpec.PhysicalDeviceID, portSpec.SendBufferClearAtError);
                                                Thread.Sleep(100);
                                            }
                                            catch (Exception ex)
                                            {
                                                eventLog.Logput(PriraVex.TraceLogLevel.Information, "DALRATIX.dll", ClassName, "StatusThreadUSB", ex.Message);
                                                eventLog.Logput(PriraVex.TraceLogLevel.DeviceCalled, "DALRATIX.dll", ClassName, "StatusThreadUSB", "\r\n" + ex.StackTrace);
                                            }
                                            finally
                                            {
                                                if (ReadWrite_WaitOne)
                                                {
                                                    ReadWrite.ReleaseMutex();
                                                    ReadWrite_WaitOne = false;
                                                }
                                            }
                                        }
                                    }
                                    break;
                                }
                                default:
                                {
                                    // Codes not listed above send event 256 without reopening the
                                    // port.
                                    statusEvent = 256;
                                    break;
                                }
                            }
                        }

                        // A good reply is forwarded. If there is none, the error event is sent,
                        // and not-ready and failure also set bit 0x08 in the saved status word.
                        if ((errCode2 == 0) && (nodePMSTatus.StatusResponseStr != null) &&
                           (nodePMSTatus.StatusResponseStrSize != 0))
                        {
                            nodePMSTatus.SendStatusToAll(ASBdata, 0);
                        }
                        else if (errCode != 0)
                        {
                            nodePMSTatus.SendStatusToAll(0, statusEvent);
                            switch (statusEvent)
                            {
                                case 592:
                                case 768:
                                    ASBdata |= 8;
                                    break;
                                default:
                                    break;
                            }
                        }
                        errCode = 0;
                        nodePMSTatus.ASBWrittenOnce = !nodePMSTatus.PowerOffFlag;
                    }

                    try
                    {
                        if (getStatisticsInfo)
                        {
                            setStatisticsFinished = false;
                            getStatResult = GetPrinterInfoForStatistics("USB", 0x41, ref statisticsInfoArray[0], portSpec);
                            if (getStatResult)
                            {
                                getStatResult = GetPrinterInfoForStatistics("USB", 0x42, ref statisticsInfoArray[1], portSpec);
                                if (getStatResult)
                                {
                                    getStatResult = GetPrinterInfoForStatistics("USB", 0x43, ref statisticsInfoArray[2], portSpec);
                                }
                            }
                            if (getStatResult)
                            {
                                setStatisticsResult = SetStatisticsInfo(statisticsInfoArray);
                                if (setStatisticsResult)
                                {
                                    setStatisticsFinished = true;
                                    GetStatisticsInfo = false;
                                }
                            }
                        }
                    }
                    catch (System.Exception ex)
                    {
                        eventLog.Logput(PriraVex.TraceLogLevel.Information, "DALRATIX.dll", ClassName, "StatusThreadUSB", ex.Message);
                        eventLog.Logput(PriraVex.TraceLogLevel.DeviceCalled, "DALRATIX.dll", ClassName, "StatusThreadUSB", "\r\n" + ex.StackTrace);
                    }
                    Monitor.Enter(GetResponseFlgLock);
                    if (GetResponseFlg && getResponseFlgOn)
                    {
                        GetResponseFlg = false;
                        getResponseFlgOn = false;
                    }
                    Monitor.Exit(GetResponseFlgLock);
                }
                Monitor.Exit(portSpec.PSLock);
                StatusThreadReady.Set();
                eventLog.Logput(PriraVex.TraceLogLevel.DeviceCalled, "DALRATIX.dll", ClassName, "StatusThreadUSB", "LOOP End");
            }

            GetResponseFlg = false;
            try
            {
                PortService.PSTerminateStatusThread(portSpec.PortId);
            }
            catch (System.Exception ex)
            {
                eventLog.Logput(PriraVex.TraceLogLevel.Information, "DALRATIX.dll", ClassName, "StatusThreadUSB", ex.Message);
                eventLog.Logput(PriraVex.TraceLogLevel.DeviceCalled, "DALRATIX.dll", ClassName, "StatusThreadUSB", "\r\n" + ex.StackTrace);
            } 
            if (!portSpec.StatusThreadTerminating.SafeWaitHandle.IsInvalid)
            {
                portSpec.StatusThreadTerminating.Set();
            }
        }

        /// <summary>
        /// Waits for the read that was queued in the background, checking every 50 ms until
        /// ToutUsbR ms have passed. An error code other than pending or incomplete is returned at
        /// once. When data arrives, it queues the next read into BufferBG, so there is always one
        /// read outstanding. With ToutUsbR set to 0 (during a write), it checks at most twice.
        /// </summary>
        private int USBReadPort(PortSpecification portSpec, ref byte[] buffer, uint bytes, ref uint read)
        {
            uint length = 0;
            int resultReadPort;
            int tickCount;
            System.Diagnostics.Stopwatch sw = new System.Diagnostics.Stopwatch();

            if (portSpec.PortId == System.IntPtr.Zero)
            {
                eventLog.Logput(PriraVex.TraceLogLevel.ClassOut, "DALRATIX.dll", ClassName, "USBReadPort", "portSpec.PortId==IntPtr.Zero");
                // These early returns use Windows codes, as the service does, so PMReadPort maps
                // them the same way.
                return 6; // ERROR_INVALID_HANDLE;
            }

            if (buffer == null)
            {
                eventLog.Logput(PriraVex.TraceLogLevel.ClassOut, "DALRATIX.dll", ClassName, "USBReadPort", "buffer==null");
                return 31; // ERROR_GEN_FAILURE;
            }

            read = 0;
            sw.Start();
            // tickCount is the deadline in stopwatch time. For example, with ToutUsbR 200, checks
            // come at about 0, 50, 100, 150 and 200 ms, and the check at about 250 ms returns the
            // pending code.
            tickCount = (int)(portSpec.ToutUsbR + sw.ElapsedMilliseconds);

            while (true)
            {
                // false means do not block. The wait is done by this loop.
                resultReadPort = PortService.PSUsbGetOverlappedReadResult(portSpec.PortId, ref buffer, ref length, false);
                if (resultReadPort == 0)
                {
                    break;
                }
                if (resultReadPort != ERROR_IO_PENDING && resultReadPort != ERROR_IO_INCOMPLETE)
                {
                    return resultReadPort;
                }

                if (tickCount - sw.ElapsedMilliseconds < 0)
                {
                    // The last pending or incomplete code is returned, and PMReadPort maps it to
                    // Failure through its default case.
                    return resultReadPort;
                }
                Thread.Sleep(50);
            }

            if (0 < length)
            {
                // The data for this call arrived in buffer. The next read is queued into BufferBG
                // with bytes as both the size and the count output, so the service overwrites
                // bytes.
                read = length;
                //戻り値は見ない
                PortService.PSUsbReadPort(portSpec.PortId, ref portSpec.BufferBG, bytes, ref bytes);
            }
            return 0; // ERROR_SUCCESS
        }

        /// <summary>
        /// Writes one block using ToutUsbW. If the service throws, it returns PortServiceException,
        /// and the status thread treats that as a lost service. cbWritten changes only on success.
        /// </summary>
        private int USBWriteBlock(PortSpecification portSpec, byte[] buffer, uint cbBuf, ref uint cbWritten)
        {
            uint bytes = 0;
            int result;

            if (portSpec.PortId == System.IntPtr.Zero)
            {
                return 6; // ERROR_INVALID_HANDLE;
            }
            if (buffer == null)
            {
                return 31; // ERROR_GEN_FAILURE;
            }
            try
            {
                // ToutUsbW is passed to the service as the write timeout for this block.
                result = PortService.PSUsbWritePort(portSpec.PortId, buffer, cbBuf, ref bytes, portSpec.ToutUsbW);
            }
            catch (System.Exception ex)
            {
                eventLog.Logput(PriraVex.TraceLogLevel.Information, "DALRATIX.dll", ClassName, "USBWriteBlock", ex.Message);
                eventLog.Logput(PriraVex.TraceLogLevel.DeviceCalled, "DALRATIX.dll", ClassName, "USBWriteBlock", "\r\n" + ex.StackTrace);
                return PortServiceException;
            }
            if (result != 0)
            {//失敗時
                eventLog.Logput(PriraVex.TraceLogLevel.DeviceCalled, "DALRATIX.dll", ClassName, "USBReadPort", "Result=" + result.ToString());
            }
            else
            {//成功時
                cbWritten = bytes;
            }

            return result;
        }

        /// <summary>
        /// Splits the data into 512-byte USB blocks and stops at the first block that fails. For
        /// example, 1300 bytes go out as 512, 512 and 276. cbWritten is the total of the blocks
        /// that were accepted.
        /// </summary>
        private int USBWritePort(PortSpecification portSpec, byte[] buffer, uint cbBuf, ref uint cbWritten)
        {
            uint i;
            uint size;
            uint totalSize = 0;
            uint blockSize = 0;
            int result = 0;
            byte[] newBuffer = null;

            if (cbBuf == 0)
            {
                cbWritten = 0;
                return 0; // ERROR_SUCCESS;
            }
            for (i = 0; i < cbBuf; i += BlockSize)
            {
                size = cbBuf - i;
                if (size > BlockSize)
                {
                    size = BlockSize;
                }

                newBuffer = new byte[size];
                Array.Copy(buffer, i, newBuffer, 0, size);

                result = USBWriteBlock(portSpec, newBuffer, size, ref blockSize);

                if (result != 0)
                {
                    break;
                }
                totalSize += blockSize;
            }
            // Set on both success and failure, unlike in USBWriteBlock. After a failed block it
            // holds only the bytes of the earlier blocks.
            cbWritten = totalSize;
            return result;
        }

        /// <summary>
        /// Each network write first checks that the printer is reachable: by ICMP when PingCheck is
        /// set, otherwise by SNMP. If the check fails, nothing is sent and
        /// ERROR_DEVICE_NOT_CONNECTED is returned. This method takes the port mutex itself. Callers
        /// often already hold it, which works because a Windows mutex can be taken again by the
        /// thread that owns it, as long as each WaitOne has its own ReleaseMutex.
        /// </summary>
        private int WriteSocket(PortSpecification portSpec, uint writeTo, byte[] wData, uint wSize, ref uint cbWrittenSz)
        {
            // ProcessAccessStart runs on every call, so a data block or a status-thread command
            // can also launch the service.
            ProcessAccessStart();
            bool pingResult;
            if (portSpec.PingCheck)
            {
                try
                {
                    //PING
                    pingResult = PortService.PSNetIcmPing(portSpec.IPAddr);
                }
                catch (System.Exception ex)
                {
                    eventLog.Logput(PriraVex.TraceLogLevel.Information, "DALRATIX.dll", ClassName, "WriteSocket", ex.Message);
                    // An exception in the check returns PortServiceException without writing, and
                    // PMWritePort maps that to Failure.
                    return PortServiceException;
                }
            }
            else
            {
                try
                {
                    //SNMP
                    pingResult = PortService.PSNetSnmPing(portSpec.IPAddr);
                }
                catch (System.Exception ex)
                {
                    eventLog.Logput(PriraVex.TraceLogLevel.Information, "DALRATIX.dll", ClassName, "WriteSocket", ex.Message);
                    return PortServiceException;
                }
            }

            if (pingResult == false)
            {
                // PMWritePort maps this to NoHardware, so an unreachable printer is reported
                // before any data is sent.
                return ERROR_DEVICE_NOT_CONNECTED;
            }

            int result;
            try
            {
                ReadWrite.WaitOne(System.Threading.Timeout.Infinite, false);
                // writeTo is cast to int, so a value above int.MaxValue reaches the service as a
                // negative number.
                result = PortService.PSNetWriteSocket(portSpec.SocketId, (int)writeTo, wData, wSize, ref cbWrittenSz);
            }  
            catch (System.Exception ex)
            {
                eventLog.Logput(PriraVex.TraceLogLevel.Information, "DALRATIX.dll", ClassName, "WriteSocket", ex.Message);
                return PortServiceException;
            }
            finally
            {
                ReadWrite.ReleaseMutex();
            }
            return result;
        }
        /// <summary>
        /// 接続一覧からポートを検索する
        /// </summary>
        /// <param name="portInfo"></param>
        /// <returns></returns>
        public PortSpecification SearchPortInQueue(PortInfo portInfo)
        {
            // ポート一覧を検索し、ポート名（NETの場合はIPアドレスも）が一致するポートを取得

            PortSpecification nodePort = null;
            System.Collections.IEnumerator ie = null;
            // PMOpenPort attaches to a match instead of adding another entry, so at most one entry
            // matches and the first match is the only one.
            ie = PortQueue.GetEnumerator();
            while(ie.MoveNext())
            {
                nodePort = ie.Current as PortSpecification;
                if ((nodePort != null) && (string.Compare(nodePort.PortName, portInfo.PortName, true) == 0))
                {
                    CheckCommon.PortType type = checkCommon.PortCheck(portInfo.PortName);
                    if (type == CheckCommon.PortType.NET)
                    {
                        if (nodePort.IPAddr.CompareTo(portInfo.IPAddr) != 0)
                        {
                            continue;
                        }
                    }

                    return nodePort;
                }
            }
            // 検索失敗
            return null;
        }
        /// <summary>
        /// Finds the device path for a non-PnP USB printer from the registry. It finds the USBPRINT
        /// instance whose PortName equals portName, then the USB parent whose ParentIdPrefix starts
        /// that instance name, and reads the parent's SymbolicName. Returns false when the device
        /// id is not in the known list or nothing matches.
        /// </summary>
        private bool GetSymbolicName(ref string symbolicName, string deviceID, string portName)
        {
            bool result = false;
            Microsoft.Win32.RegistryKey key1 = null;                //SYSTEM\\CurrentControlSet\\Enum
            Microsoft.Win32.RegistryKey key2 = Microsoft.Win32.Registry.LocalMachine;

            Microsoft.Win32.RegistryKey key3 = null;                //索引対象の親キー
            Microsoft.Win32.RegistryKey key4 = null;                //索引対象の子キー
            bool chk = false;
            string[] sKeyNames1;
            string[] sKeyNames2;

            string portNameBuffer = string.Empty;

            string usbInfo = string.Empty;                          //USB側のサブキーと一致させるための文字列
            int i = 0;
            int k2 = 0;

            StringBuilder sb = new StringBuilder();

            // Each step uses OpenSubKey, which returns null for a missing key, so a missing key
            // ends that branch and result stays false.
            if ((key1 = key2.OpenSubKey("SYSTEM\\CurrentControlSet\\Enum")) != null)
            {
                // key2 starts as HKEY_LOCAL_MACHINE and is reused for this device id's USBPRINT
                // key.
                if ((key2 = key1.OpenSubKey("USBPRINT\\" + deviceID)) != null)
                {
                    // i walks the USBPRINT instance subkeys. The loop ends after the last one, or
                    // as soon as a symbolic name has been built.
                    if ((sKeyNames1 = key2.GetSubKeyNames()) != null)
                    {
                        //対象のUSBデバイスによって、複数レジストリがあるため、ループさせる
                        //"\\Device Parameters\"にポート名が記載されているキーと一致するまで続ける

                        while ((i + 1 <= sKeyNames1.Length) && (!result))
                        {
                            if ((key3 = key2.OpenSubKey(sKeyNames1[i])) != null)
                            {
                                if ((key3 = key3.OpenSubKey("Device Parameters")) != null)
                                {
                                    // GetValue returns null when the value is missing. ToString()
                                    // then throws before the null test can run.
                                    if (((portNameBuffer = key3.GetValue("PortName").ToString()) != null))
                                    {
                                        if (portNameBuffer.CompareTo(portName) == 0)
                                        {
                                            //USBの様々なデバイスに対応
                                            if ((key3 = key1.OpenSubKey("USB")) != null)
                                            {
                                                // Only the device ids listed here have a USB
                                                // hardware key to search. Any other id leaves chk
                                                // false, and the search moves on to the next
                                                // instance.
                                                if (deviceID.CompareTo("CITIZENCT-S2000") == 0)
                                                {
                                                    if ((key3 = key3.OpenSubKey("Vid_2730&Pid_2002")) != null)
                                                    {
                                                        chk = true;
                                                    }
                                                }
                                                else if (deviceID.CompareTo("CITIZENCT-S310") == 0)
                                                {
                                                    if ((key3 = key3.OpenSubKey("Vid_2730&Pid_200f")) != null)
                                                    {
                                                        chk = true;
                                                    }
                                                }
                                                else if (deviceID.CompareTo("CITIZENCT-S801") == 0)
                                                {
                                                    if ((key3 = key3.OpenSubKey("Vid_1d90&Pid_201f")) != null)
                                                    {
                                                        chk = true;
                                                    }
                                                }
                                                else if (deviceID.CompareTo("CITIZENCT-S851") == 0)
                                                {
                                                    if ((key3 = key3.OpenSubKey("Vid_1d90&Pid_2026")) != null)
                                                    {
                                                        chk = true;
                                                    }
                                                }
                                                else if (deviceID.CompareTo("CITIZENCT-S601") == 0)
                                                {
                                                    if ((key3 = key3.OpenSubKey("Vid_1d90&Pid_2027")) != null)
                                                    {
                                                        chk = true;
                                                    }
                                                }
                                                else if (deviceID.CompareTo("CITIZENCT-S651") == 0)
                                                {
                                                    if ((key3 = key3.OpenSubKey("Vid_1d90&Pid_2028")) != null)
                                                    {
                                                        chk = true;
                                                    }
                                                }
                                                else if (deviceID.CompareTo("CITIZENCT-S401") == 0)
                                                {
                                                    if ((key3 = key3.OpenSubKey("Vid_1d90&Pid_205f")) != null)
                                                    {
                                                        chk = true;
                                                    }
                                                }
                                                else if (deviceID.CompareTo("CITIZENCT-S310II") == 0)
                                                {
                                                    if ((key3 = key3.OpenSubKey("Vid_1d90&Pid_2060")) != null)
                                                    {
                                                        chk = true;
                                                    }
                                                }
                                                if (chk)
                                                {
                                                    // k2 walks the hardware instances under that key and
                                                    // is reset after the inner loop, so the next
                                                    // USBPRINT instance searches them from the start.
                                                    if ((sKeyNames2 = key3.GetSubKeyNames()) != null)
                                                    {
                                                        //親デバイスの情報からParentIdPrefixが一致するものを検索
                                                        while (!(k2 + 1 > sKeyNames2.Length))
                                                        {
                                                            if ((key4 = key3.OpenSubKey(sKeyNames2[k2])) != null)
                                                            {
                                                                // as string gives null for a missing or non-string
                                                                // value, so such a parent is skipped.
                                                                if ((portNameBuffer = key4.GetValue("ParentIdPrefix") as string) != null)
                                                                {
                                                                    try
                                                                    {
                                                                        // Substring throws when the prefix is longer than
                                                                        // the instance name. That parent is skipped.
                                                                        usbInfo = sKeyNames1[i].Substring(0, portNameBuffer.Length);
                                                                    }
                                                                    catch (System.Exception ex)
                                                                    {
                                                                        eventLog.Logput(PriraVex.TraceLogLevel.Information, "DALRATIX.dll", ClassName, "GetSymbolicName", ex.Message);
                                                                        eventLog.Logput(PriraVex.TraceLogLevel.DeviceCalled, "DALRATIX.dll", ClassName, "GetSymbolicName", "\r\n" + ex.StackTrace);
                                                                        k2++;
                                                                        continue;
                                                                    }
                                                                    // A print instance is tied to a parent by requiring
                                                                    // the instance name to start with that parent's
                                                                    // ParentIdPrefix.
                                                                    if (portNameBuffer.CompareTo(usbInfo) == 0)
                                                                    {
                                                                        if ((key4 = key4.OpenSubKey("Device Parameters")) != null)
                                                                        {
                                                                            Object tmp = key4.GetValue("SymbolicName");
                                                                            if (tmp != null)
                                                                            {
                                                                                // Replaces the first three characters with "\\."
                                                                                // after the first one. For example, \??\USB#x
                                                                                // becomes \\.\USB#x.
                                                                                sb.Append(tmp.ToString()[0]);
                                                                                sb.Append("\\.");
                                                                                sb.Append(tmp.ToString().Substring(3));

                                                                                symbolicName = sb.ToString();

                                                                                // The last character is dropped unless the first "}"
                                                                                // is the last character.
                                                                                if (symbolicName.IndexOf("}") != (symbolicName.Length - 1))
                                                                                {
                                                                                    symbolicName = symbolicName.Substring(0, (symbolicName.Length - 1));
                                                                                }
                                                                                result = true;
                                                                                // break leaves the parent loop, and result being
                                                                                // true then ends the instance loop as well.
                                                                                break;
                                                                            }
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                            k2++;
                                                        }
                                                        k2 = 0;
                                                        chk = false;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            i++;
                        }
                    }
                }
            }
            return result;
        }
        //USB用OPENPORT時にドライバ存在チェック
        private bool CheckUSBPrinterDriver(string portName)
        {
            // Scans the print queues in the registry for one whose Port value equals portName
            // exactly, comparing case-sensitively, and asks PrtInfoAccess for that queue's
            // attributes. true means the bidirectional attribute bit is set.
            bool ret = false;
            Microsoft.Win32.RegistryKey key1 = null;                //SYSTEM\\CurrentControlSet\\Control\\Print\\Printers
            Microsoft.Win32.RegistryKey key2 = Microsoft.Win32.Registry.LocalMachine;

            Microsoft.Win32.RegistryKey key3 = null;                //索引対象のキー

            string[] sKeyNames1;

            string portNameBuffer = string.Empty;

            int i = 0;

            string printerName = string.Empty;

            if ((key1 = key2.OpenSubKey("SYSTEM\\CurrentControlSet\\Control\\Print\\Printers")) != null)
            {
                if ((sKeyNames1 = key1.GetSubKeyNames()) != null)
                {
                    //登録されているプリンタから、ポート名が一致するものを探す

                    while ((i + 1 <= sKeyNames1.Length) && (!ret))
                    {
                        if ((key3 = key1.OpenSubKey(sKeyNames1[i])) != null)
                        {
                            if (((portNameBuffer = key3.GetValue("Port").ToString()) != null))
                            {
                                if (portNameBuffer.CompareTo(portName) == 0)
                                {
                                    printerName = sKeyNames1[i];
                                    try
                                    {
                                        // An exception while reading a queue's attributes is
                                        // ignored, and that queue counts as no match; the loop
                                        // then goes on to the next queue.
                                        if ((PrtInfoAccess.GetPrinterInfo(printerName).Attributes & PrtInfoAccess.PRINTER_ATTRIBUTE_ENABLE_BIDI) 
                                            != 0)
                                        {
                                            ret = true;
                                        }
                                    }
                                    catch
                                    {
                                        ;
                                    }


                                }
                            }

                        }
                        i++;
                    }
                }
            }
            return ret;
        }
        /// <summary>
        /// Starts the port service executable from this assembly's folder when no process with that
        /// name is running (under Mono, whose processes all go by mono-sgen, none with PortService.exe on its command line), then
        /// waits 1000 ms for it to come up. Errors are only logged, so the
        /// remoting call that follows is what fails.
        /// </summary>
        private void ProcessAccessStart()
        {
            try
            {
                // The first test is by process name. The second goes through processes named
                // mono-sgen and reads each one's /proc command line; a process whose command line
                // cannot be read does not count as the service.
                if (System.Diagnostics.Process.GetProcessesByName(PortServiceName).Length.CompareTo(0) == 0 && !System.Diagnostics.Process.GetProcessesByName("mono-sgen").Any(p => { try { return System.IO.File.ReadAllText("/proc/" + p.Id + "/cmdline").Contains(PortServiceName + ".exe"); } catch { return false; } }))
                {
                    //"PortService"の取得（起動していない時のみ起動）
                    eventLog.Logput(PriraVex.TraceLogLevel.DeviceCalled, "DALRATIX.dll", ClassName, "ProcessAccessStart", "PortService Start");
                    // The path is built from this assembly's location, so the service executable
                    // has to be in the same folder.
                    System.Diagnostics.Process.Start(System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetAssembly(this.GetType()).Location) + System.IO.Path.DirectorySeparatorChar + PortMonitor.PortServiceName + ".exe");
                    System.Threading.Thread.Sleep(PortMonitor.ProcessBeginWait);
                }
            }
            catch (System.Exception ex)
            {
                eventLog.Logput(PriraVex.TraceLogLevel.Information, "DALRATIX.dll", ClassName, "ProcessAccessStart", ex.Message);
            }
        }
        /****************************	  統計収集コマンド	****************************/
        //GS I nを送信し、'_'以降から0x00までの応答をprinterInfoに格納する
        private bool GetPrinterInfoForStatistics(string portName, byte printerId, ref byte[] printerInfo, PortSpecification portSpec)
        {
            byte[] statisticsCmd = null;
            uint statisticsCmdSize = 0;
            int errCode = 0;
            uint cbSnt = 0, cbRed = 0;
            byte[] recBuf = new byte[CHUNKSIZE];
            uint recBufLen = 0;
            uint totalRecSize = 0;

            PriraVex.EventTraceLog statLog = new PriraVex.EventTraceLog();
            System.Diagnostics.Stopwatch sw = new System.Diagnostics.Stopwatch();
            long tick = 0;
            bool infoStartFound = false;
            bool chkRet = false;
            int infoStart = 0;
            int printerInfoLen = 0;

            // The port mutex is held for the whole exchange, which can include about two seconds
            // of polling. The status threads call this while still holding PSLock, so registration
            // and close on this port wait for it as well.
            ReadWrite.WaitOne(System.Threading.Timeout.Infinite, false);
            try
            {
                //コマンド発行
                // GS			I	n
                //[1D			49,	n    ]
                statisticsCmd =
                new byte[] {
                    0x1D,
                    0x49,
                    printerId
                };

                statisticsCmdSize = 3;
                // portName here only selects the path: USB, LOCAL or NET. Any other value returns
                // true at once without sending anything and leaves printerInfo unchanged.
                switch (portName)
                {
                    case "USB":

                        try
                        {                                                       
                            errCode = USBWritePort(portSpec, statisticsCmd, statisticsCmdSize, ref cbSnt);
                        }
                        catch (Exception ex)
                        {
                            statLog.Logput(PriraVex.TraceLogLevel.Information, "DALRATIX.dll", ClassName, "GetPrinterInfoForStatistics", ex.Message);
                            statLog.Logput(PriraVex.TraceLogLevel.DeviceCalled, "DALRATIX.dll", ClassName, "GetPrinterInfoForStatistics", "\r\n" + ex.StackTrace);
                            return false;
                        }                        
                        
                        break;

                    case "LOCAL":
                        
                        try
                        {
                            errCode = PortService.PSWritePort(portSpec.PortId, statisticsCmd, statisticsCmdSize, ref cbSnt);                            
                        }
                        catch (Exception ex)
                        {
                            statLog.Logput(PriraVex.TraceLogLevel.Information, "DALRATIX.dll", ClassName, "GetPrinterInfoForStatistics", ex.Message);
                            statLog.Logput(PriraVex.TraceLogLevel.DeviceCalled, "DALRATIX.dll", ClassName, "GetPrinterInfoForStatistics", "\r\n" + ex.StackTrace);
                            return false;
                        }                      
                        break;

                    case "NET":

                        try
                        {
                            // NET goes through WriteSocket, so the printer is pinged first, and an
                            // unreachable printer means the read is skipped.
                            errCode = WriteSocket(portSpec, portSpec.TOwrite, statisticsCmd, statisticsCmdSize, ref cbSnt);
                        }
                        catch (Exception ex)
                        {
                            statLog.Logput(PriraVex.TraceLogLevel.Information, "DALRATIX.dll", ClassName, "GetPrinterInfoForStatistics", ex.Message);
                            statLog.Logput(PriraVex.TraceLogLevel.DeviceCalled, "DALRATIX.dll", ClassName, "GetPrinterInfoForStatistics", "\r\n" + ex.StackTrace);
                            return false;
                        }                      
                        break;

                    default:
                        return true;

                }

                // A failed send skips the read and still returns true.
                if (errCode == 0)
                {
                    try
                    {
                        // データ読み込み			
                        tick = 2000;
                        // The 2000 ms budget starts before the first poll. Each poll sleeps 150 ms
                        // first, so roughly 13 polls fit before the time runs out.
                        sw.Start();

                        while (true)
                        {
                            //タイムアウト時間を過ぎていれば終了
                            if (tick - sw.ElapsedMilliseconds <= 0)
                            {
                                // A timeout drops everything gathered so far by setting
                                // printerInfo to null.
                                printerInfo = null;
                                sw.Reset();
                                eventLog.Logput(PriraVex.TraceLogLevel.DeviceCalled, "DALRATIX.dll", ClassName, "GetPrinterInfoForStatistics", "Timeout");
                                return false;
                            }
                            System.Threading.Thread.Sleep(150);

                            switch (portName)
                            {
                                case "USB":

                                    try
                                    {                                        
                                        errCode = USBReadPort(portSpec, ref recBuf, Convert.ToUInt32(recBuf.Length), ref cbRed);                        
                                    }
                                    catch (Exception ex)
                                    {
                                        printerInfo = null;
                                        sw.Reset();
                                        statLog.Logput(PriraVex.TraceLogLevel.Information, "DALRATIX.dll", ClassName, "GetPrinterInfoForStatistics", ex.Message);
                                        statLog.Logput(PriraVex.TraceLogLevel.DeviceCalled, "DALRATIX.dll", ClassName, "GetPrinterInfoForStatistics", "\r\n" + ex.StackTrace);
                                        return false;
                                    }                      
                                    break;

                                case "LOCAL":
                                    try
                                    {                                        
                                        errCode = PortService.PSReadPort(portSpec.PortId, ref recBuf, (UInt32)recBuf.Length, ref cbRed);                                        
                                    }
                                    catch (Exception ex)
                                    {
                                        printerInfo = null;
                                        sw.Reset();
                                        statLog.Logput(PriraVex.TraceLogLevel.Information, "DALRATIX.dll", ClassName, "GetPrinterInfoForStatistics", ex.Message);
                                        statLog.Logput(PriraVex.TraceLogLevel.DeviceCalled, "DALRATIX.dll", ClassName, "GetPrinterInfoForStatistics", "\r\n" + ex.StackTrace);
                                        return false;
                                    }                      
                                    break;

                                case "NET":
                                    try
                                    {                                        
                                        errCode = PortService.PSNetReadSocket(portSpec.SocketId, (int)portSpec.TOread, ref recBuf, (UInt32)recBuf.Length, ref cbRed);                                       
                                    }
                                    catch (Exception ex)
                                    {
                                        printerInfo = null;
                                        sw.Reset();
                                        statLog.Logput(PriraVex.TraceLogLevel.Information, "DALRATIX.dll", ClassName, "GetPrinterInfoForStatistics", ex.Message);
                                        statLog.Logput(PriraVex.TraceLogLevel.DeviceCalled, "DALRATIX.dll", ClassName, "GetPrinterInfoForStatistics", "\r\n" + ex.StackTrace);
                                        return false;
                                    }                        
                                    break;

                                default:
                                    break;

                            }

                            // A nonzero read code is not treated as an error here; the loop just
                            // polls again until the time runs out.
                            if (errCode == 0)
                            {
                                 // An empty read goes on to the next poll without resetting the
                                 // timer.
                                 if (cbRed == 0)
                                {
                                    continue; //空読込(0byte)なら処理を先へ進めず待つ
                                }
                                else if (infoStartFound == false)
                                {
                                    // For example, a chunk with '_' at index 4 gives infoStart 5,
                                    // and the terminator search starts there.
                                    infoStart = 0;
                                    //'_'を探し、その次のバイトからを統計情報とする
                                    for (infoStart = 0; infoStart < cbRed; infoStart++)
                                    {
                                        if (recBuf[infoStart] == 0x5F) // '_'
                                        {
                                            infoStart = infoStart + 1;
                                            infoStartFound = true;   //先頭発見のフラグ
                                            break;
                                        }
                                    }

                                    // No '_' in this chunk: the chunk is cleared and the search
                                    // goes on with the next read.
                                    if (infoStart == cbRed)
                                    {
                                        // If '_' is the chunk's last byte, infoStart also equals
                                        // cbRed. The start then counts as found, but nothing is
                                        // copied from this chunk, and the next chunk is scanned
                                        // from index 0.
                                        infoStart = 0;
                                        System.Array.Clear(recBuf, 0, Convert.ToInt32(cbRed));//初期化
                                        continue;   //まだ先頭位置が分からない場合
                                    }
                                }

                                //終端(0x00)を探す
                                for (printerInfoLen = infoStart; printerInfoLen < cbRed; printerInfoLen++)
                                {
                                    // Once the start has been found, later chunks are scanned for
                                    // 0x00 from index 0, since infoStart was reset to 0 after each
                                    // chunk.
                                    if (recBuf[printerInfoLen] == 0x00) //バイナリ0x00発見のフラグ
                                    {
                                        chkRet = true;
                                        break;
                                    }
                                }

                                // Length of the data between the start offset and the terminator.
                                // For example, '_' at 4 and 0x00 at 9 gives bytes 5 to 8, which is
                                // 4 bytes.
                                recBufLen = (uint)(printerInfoLen - infoStart);
                                                               
                                //printerInfoの末尾に詰める
                                ConstManager.AppendChunk(ref printerInfo, ref totalRecSize, recBuf, (uint)infoStart, recBufLen);

                                System.Array.Clear(recBuf, 0, Convert.ToInt32(cbRed));//初期化

                                infoStart = 0;
                                
                                //'\0'を見つけたら終了
                                if (chkRet == true)
                                {
                                    break;
                                }
                            }
                        }//while
                    }
                    catch (Exception ex)
                    {
                        printerInfo = null;
                        sw.Reset();
                        statLog.Logput(PriraVex.TraceLogLevel.Information, "DALRATIX.dll", ClassName, "GetPrinterInfoForStatistics", ex.Message);
                        statLog.Logput(PriraVex.TraceLogLevel.DeviceCalled, "DALRATIX.dll", ClassName, "GetPrinterInfoForStatistics", "\r\n" + ex.StackTrace);
                        return false;
                    }                 

                }//if (errCode == 0)

            }
            catch (Exception ex)
            {
                printerInfo = null;
                sw.Reset();
                statLog.Logput(PriraVex.TraceLogLevel.Information, "DALRATIX.dll", ClassName, "GetPrinterInfoForStatistics", ex.Message);
                statLog.Logput(PriraVex.TraceLogLevel.DeviceCalled, "DALRATIX.dll", ClassName, "GetPrinterInfoFforStatistics", "\r\n" + ex.StackTrace);
                return false;
            }
            finally
            {
                ReadWrite.ReleaseMutex();
            }

            // true also covers a send that failed. In that case no read was made and printerInfo
            // is left as the caller passed it.
            return true;
        }
    }
}
