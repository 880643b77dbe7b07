/*
 * Hosts a port-sharing service that clients reach over .NET Remoting IPC. The constructor
 * publishes a PortServiceRemoteObject and binds each of its events to a private handler here.
 * Those handlers open, read, write and close serial, parallel, USB and TCP printer ports for the
 * clients. Every open port or socket gets a small integer handle id, and about twenty dictionaries
 * keyed by that id hold its handle, open counts, unmanaged I/O buffers, log level and latest
 * status reply, all guarded by the static DictionaryLock. Optional background status threads, one
 * per id, send a poll sequence, read the reply, pass it through AnalyzeResponse and store the
 * result for PSGetStatusResponse. Closing the last open id, or a status thread finding no open id
 * left, disconnects the remote object and raises TerminatePortServiceEvent.
 */
using System;
using System.Threading;
using System.Text;
using System.Runtime.InteropServices;
using Microsoft.Win32.SafeHandles;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Net.NetworkInformation;
using System.Diagnostics;
using System.Drawing.Printing;
using System.Security.Principal;
using System.Windows.Forms;
using PriraVex;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;

namespace PortService
{
    /// <summary>
    /// One instance serves all open ports and sockets. Its handlers run on Remoting threads and on
    /// the status threads it starts, so they take DictionaryLock, a Monitor the same thread may
    /// re-enter, before touching the per-id dictionaries. The serial, parallel and socket handlers
    /// release the lock before device I/O, while the USB handlers keep it for the whole call.
    /// </summary>
    internal class PortServiceSubProcess 
    {
        /// <summary>
        /// Raised when no id is left open, from PSClosePort, PSNetCloseSocket or a status thread.
        /// It is invoked without a null check; with no subscriber the call throws, and the
        /// surrounding catch then reports the close as failed.
        /// </summary>
        public delegate void TerminatePortServiceEventHandler();
        public event TerminatePortServiceEventHandler TerminatePortServiceEvent;
        /// <summary>
        /// Static lock object for the per-id dictionaries. The constructor creates it, so it exists
        /// only once the first instance has been built.
        /// </summary>
        private static object DictionaryLock =null;
        /// <summary>
        /// Maps a port name, or "address_port" for sockets, to its handle id. A second open of the
        /// same name therefore gets the existing id instead of a new native handle.
        /// </summary>
        private Dictionary<string, IntPtr> IdDictionary = null;
        /// <summary>
        /// Maps each handle id to a SafeFileHandle for ports or a Socket for network entries.
        /// GetPortHandle and GetSocketHandle tell them apart by casting, and GetHandleId hands out
        /// the lowest id that is not yet a key here.
        /// </summary>
        private Dictionary<IntPtr, Object> HandleDictionary = null;
        /// <summary>
        /// Total number of opens of each id across all client processes. A close frees the id's
        /// resources only when this count is 1 or less; otherwise it just decrements the count.
        /// </summary>
        private Dictionary<IntPtr, Int32> AccessDictionary = null;
        /// <summary>
        /// Reverse of IdDictionary. It is used to find the name on close and to rebuild the
        /// endpoint in PSNetConnectSocket.
        /// </summary>
        private Dictionary<IntPtr, String> NameDictionary = null;
        /// <summary>
        /// Per-id NativeOverlapped blocks on the unmanaged heap for overlapped reads and writes.
        /// They must keep a fixed address while an I/O is pending, which a managed struct cannot
        /// promise. Socket entries store IntPtr.Zero.
        /// </summary>
        private Dictionary<IntPtr, IntPtr> ReadOverlappedDictionary = null;
        private Dictionary<IntPtr, IntPtr> WriteOverlappedDictionary = null;
        /// <summary>
        /// Trace level chosen at the first open of the id. Each handler passes it to LogInit, so
        /// logging is switched on or off per handle.
        /// </summary>
        private Dictionary<IntPtr, TraceLogLevel> LogLevelDictionary = null;
        /// <summary>
        /// Unmanaged data buffers for USB overlapped I/O: reads use CHUNKSIZE (64) bytes and writes
        /// use BlockSize + 1 (513) bytes. Other port kinds store IntPtr.Zero, which FreeHGlobal
        /// ignores on close.
        /// </summary>
        private Dictionary<IntPtr, IntPtr> ReadBufferDictionary = null;
        private Dictionary<IntPtr, IntPtr> WriteBufferDictionary = null;
        /// <summary>
        /// The Remoting object that clients call; the constructor binds its events to the PS*
        /// handlers below.
        /// </summary>
        PortServiceRemote.PortServiceRemoteObject remoteObject = null;
        Dictionary<IntPtr, int> ReadResultDictionary = null;
        Dictionary<IntPtr, uint> ReadNumberOfBytesTransferredDictionary = null;
        Dictionary<IntPtr, int> WriteResultDictionary = null;
        Dictionary<IntPtr, uint> WriteNumberOfBytesTransferredDictionary = null;
        /// <summary>
        /// Status thread per id. Port entries are created on open but started only by
        /// PSStartStatusThread; socket entries are added by PSStartStatusThreadNet.
        /// </summary>
        Dictionary<IntPtr, Thread> StatusThreadDictionary = null;
        /// <summary>
        /// Set by a status thread just before it ends. PSTerminateStatusThread waits on it after
        /// asking the thread to stop.
        /// </summary>
        Dictionary<IntPtr, AutoResetEvent> StatusThreadTerminatingDictionary = null;
        /// <summary>
        /// Signalled to ask the status thread to stop. On final close PSClosePort also closes this
        /// event, and the thread ends when it sees the closed handle at the top of its next cycle.
        /// </summary>
        Dictionary<IntPtr, AutoResetEvent> TerminateStatusThreadDictionary = null;
        /// <summary>
        /// Latest status reply per id, held in a CHUNKSIZE-byte array whose valid length is in
        /// StatusResponseSizeDictionary. The status threads write it, and PSGetStatusResponse reads
        /// and optionally clears it.
        /// </summary>
        Dictionary<IntPtr, byte[]> StatusResponseDictionary = null;
        Dictionary<IntPtr, UInt32> StatusResponseSizeDictionary = null;
        /// <summary>
        /// Read and write results of the last status cycle, returned to clients together with the
        /// reply.
        /// </summary>
        Dictionary<IntPtr, Int32> StatusReadErrorDictionary = null;
        Dictionary<IntPtr, Int32> StatusWriteErrorDictionary = null;
        /// <summary>
        /// Process id -&gt; (handle id -&gt; number of opens by that process). The status threads
        /// scan its keys each cycle and, for a process that no longer runs, close its opens of
        /// their own id.
        /// </summary>
        Dictionary<Int32, Dictionary<IntPtr, Int32>> ProcessIdDictionary = null;
        /// <summary>
        /// IPC server channel; a status thread unregisters it when it shuts the service down.
        /// </summary>
        IpcChannel servChannel = null;
        /// <summary>
        /// Set once TerminatePortServiceEvent has been raised, so the status threads do not raise
        /// it a second time.
        /// </summary>
        private bool TerminatePortServiceEventCalled = false;
        /// <summary>
        /// 32-bit status word per id, built by AnalyzeResponse from replies and starting at 0. The
        /// status threads compare its ASBOFFLINE bit between cycles.
        /// </summary>
        private Dictionary<IntPtr, UInt32> ASBDataDictionary = null;
        
        /// <summary>
        /// Creates every dictionary before any remote call can arrive, then opens the IPC channel
        /// and publishes the remote object. RegisterChannel throws if a channel with the same name
        /// is already registered in the process, so only one instance can be built.
        /// </summary>
        public PortServiceSubProcess()
        {
            DictionaryLock = new object();
            IdDictionary = new Dictionary<string, IntPtr>();
            HandleDictionary = new Dictionary<IntPtr, object>();
            AccessDictionary = new Dictionary<IntPtr, Int32>();
            NameDictionary = new Dictionary<IntPtr, String>();
            ReadOverlappedDictionary = new Dictionary<IntPtr, IntPtr>();
            WriteOverlappedDictionary = new Dictionary<IntPtr, IntPtr>();
            LogLevelDictionary = new Dictionary<IntPtr, TraceLogLevel>();
            ReadBufferDictionary = new Dictionary<IntPtr, IntPtr>();
            WriteBufferDictionary = new Dictionary<IntPtr, IntPtr>();
            ReadResultDictionary = new Dictionary<IntPtr, int>();
            ReadNumberOfBytesTransferredDictionary = new Dictionary<IntPtr, uint>();
            WriteResultDictionary = new Dictionary<IntPtr, int>();
            WriteNumberOfBytesTransferredDictionary = new Dictionary<IntPtr, uint>();
            StatusThreadDictionary = new Dictionary<IntPtr, Thread>();
            StatusThreadTerminatingDictionary = new Dictionary<IntPtr, AutoResetEvent>();
            TerminateStatusThreadDictionary = new Dictionary<IntPtr, AutoResetEvent>();
            StatusResponseDictionary = new Dictionary<IntPtr, byte[]>();
            StatusResponseSizeDictionary = new Dictionary<IntPtr, uint>();
            StatusWriteErrorDictionary = new Dictionary<IntPtr, int>();
            StatusReadErrorDictionary = new Dictionary<IntPtr, int>();
            ProcessIdDictionary = new Dictionary<int, Dictionary<IntPtr, int>>();
            ASBDataDictionary = new Dictionary<IntPtr, UInt32>();

            // Clients connect to the IPC port named "PortService", and the binary server formatter
            // decodes their calls.
            IDictionary properties = new Hashtable();
            properties["portName"] = "PortService";
            properties["exclusiveAddressUse"] = false; // オブジェクト利用の許可
            servChannel = new IpcChannel(properties, null, new BinaryServerFormatterSinkProvider());
            ChannelServices.RegisterChannel(servChannel, false);
            // Binds each event of the remote object to the matching PS* handler of this instance.
            remoteObject = new PortServiceRemote.PortServiceRemoteObject();
            remoteObject.PSOpenPortEvent += new PortServiceRemote.PortServiceRemoteObject.PSOpenPortEventHandler(this.PSOpenPort);
            remoteObject.PSReadPortEvent += new PortServiceRemote.PortServiceRemoteObject.PSReadPortEventHandler(this.PSReadPort);
            remoteObject.PSWritePortEvent += new PortServiceRemote.PortServiceRemoteObject.PSWritePortEventHandler(this.PSWritePort);
            remoteObject.PSClosePortEvent += new PortServiceRemote.PortServiceRemoteObject.PSClosePortEventHandler(this.PSClosePort);
            remoteObject.PSGetPortPropertiesEvent += new PortServiceRemote.PortServiceRemoteObject.PSGetPortPropertiesEventHandler(this.PSGetPortProperties);
            remoteObject.PSSetPortPropertiesEvent += new PortServiceRemote.PortServiceRemoteObject.PSSetPortPropertiesEventHandler(this.PSSetPortProperties);
            remoteObject.PSGetPortTimeOutsEvent += new PortServiceRemote.PortServiceRemoteObject.PSGetPortTimeOutsEventHandler(this.PSGetPortTimeOuts);
            remoteObject.PSSetPortTimeOutsEvent += new PortServiceRemote.PortServiceRemoteObject.PSSetPortTimeOutsEventHandler(this.PSSetPortTimeOuts);
            remoteObject.PSGetReadPortTimeOutsEvent += new PortServiceRemote.PortServiceRemoteObject.PSGetReadPortTimeOutsEventHandler(this.PSGetReadPortTimeOuts);
            remoteObject.PSSetReadPortTimeOutsEvent += new PortServiceRemote.PortServiceRemoteObject.PSSetReadPortTimeOutsEventHandler(this.PSSetReadPortTimeOuts);
            remoteObject.PSSetWritePortTimeOutsEvent += new PortServiceRemote.PortServiceRemoteObject.PSSetWritePortTimeOutsEventHandler(this.PSSetWritePortTimeOuts);
            remoteObject.PSUsbReadPortEvent += new PortServiceRemote.PortServiceRemoteObject.PSUsbReadPortEventHandler(this.PSUsbReadPort);
            remoteObject.PSUsbWritePortEvent += new PortServiceRemote.PortServiceRemoteObject.PSUsbWritePortEventHandler(this.PSUsbWritePort);
            remoteObject.PSUsbGetOverlappedReadResultEvent += new PortServiceRemote.PortServiceRemoteObject.PSUsbGetOverlappedReadResultEventHandler(this.PSUsbGetOverlappedReadResult);
            remoteObject.PSUsbGetOverlappedWriteResultEvent += new PortServiceRemote.PortServiceRemoteObject.PSUsbGetOverlappedWriteResultEventHandler(this.PSUsbGetOverlappedWriteResult);
            remoteObject.PSNetOpenSocketEvent += new PortServiceRemote.PortServiceRemoteObject.PSNetOpenSocketEventHandler(this.PSNetOpenSocket);
            remoteObject.PSNetConnectSocketEvent += new PortServiceRemote.PortServiceRemoteObject.PSNetConnectSocketEventHandler(this.PSNetConnectSocket);
            remoteObject.PSNetSetSocketOptionEvent += new PortServiceRemote.PortServiceRemoteObject.PSNetSetSocketOptionEventHandler(this.PSNetSetSocketOption);
            remoteObject.PSNetReadSocketEvent += new PortServiceRemote.PortServiceRemoteObject.PSNetReadSocketEventHandler(this.PSNetReadSocket);
            remoteObject.PSNetWriteSocketEvent += new PortServiceRemote.PortServiceRemoteObject.PSNetWriteSocketEventHandler(this.PSNetWriteSocket);
            remoteObject.PSNetChkExistReadDataEvent += new PortServiceRemote.PortServiceRemoteObject.PSNetChkExistReadDataEventHandler(this.PSNetChkExistReadData);
            remoteObject.PSNetCloseSocketEvent += new PortServiceRemote.PortServiceRemoteObject.PSNetCloseSocketEventHandler(this.PSNetCloseSocket);
            remoteObject.PSNetSnmPingEvent += new PortServiceRemote.PortServiceRemoteObject.PSNetSnmPingEventHandler(this.PSNetSnmPing);
            remoteObject.PSNetIcmPingEvent += new PortServiceRemote.PortServiceRemoteObject.PSNetIcmPingEventHandler(this.PSNetIcmPing);
            remoteObject.PSStartStatusThreadEvent += new PortServiceRemote.PortServiceRemoteObject.PSStartStatusThreadEventHandler(this.PSStartStatusThread);
            remoteObject.PSStartStatusThreadNetEvent += new PortServiceRemote.PortServiceRemoteObject.PSStartStatusThreadNetEventHandler(this.PSStartStatusThreadNet);
            remoteObject.PSTerminateStatusThreadEvent += new PortServiceRemote.PortServiceRemoteObject.PSTerminateStatusThreadEventHandler(this.PSTerminateStatusThread);
            remoteObject.PSGetStatusResponseEvent += new PortServiceRemote.PortServiceRemoteObject.PSGetStatusResponseEventHandler(this.PSGetStatusResponse);
            
            // Publishing comes last, after every handler is attached, so the first client call
            // already finds its handler. The object is reachable at URI "PortServiceUri" on the
            // channel above.
            RemotingServices.Marshal(remoteObject, "PortServiceUri", typeof(PortServiceRemote.PortServiceRemoteObject));
        }

        /// <summary>
        /// Does nothing: native handles and unmanaged buffers are released only by PSClosePort and
        /// PSNetCloseSocket.
        /// </summary>
        ~PortServiceSubProcess()
        {
        }
    
        /****************************************************************************/
        /* OPOSポート制御機能 */
        /****************************************************************************/
        private const int STANDARD_RIGHTS_REQUIRED = 983040;

        /// <summary>
        /// Printer access rights for OpenPrinter. Standard rights 983040 plus 4 plus 8 gives
        /// PRINTER_ALL_ACCESS, 983052.
        /// </summary>
        private const int PRINTER_ACCESS_ADMINISTER = 4;
        private const int PRINTER_ACCESS_USE = 8;
        private const int PRINTER_ALL_ACCESS = 983052;

        /// <summary>
        /// Win32 error codes that the handlers return as they are. StatusThreadUSB reopens the port
        /// when a write or read ends with most of these codes.
        /// </summary>
        private const int ERROR_INVALID_FUNCTION = 1;
        private const int ERROR_PATH_NOT_FOUND = 3;
        private const int ERROR_ACCESS_DENIED = 5;
        private const int ERROR_INVALID_HANDLE = 6;
        private const int ERROR_CRC = 23;
        private const int ERROR_GEN_FAILURE = 31;
        private const int ERROR_INVALID_PARAMETER = 87;
        private const int ERROR_BUSY = 170;
        /// <summary>
        /// StatusThreadNet also uses ERROR_MORE_DATA as an internal marker meaning a full chunk was
        /// read and another read follows.
        /// </summary>
        private const int ERROR_MORE_DATA = 234;
        private const int ERROR_DEVICE_NOT_CONNECTED = 1167;
        /// <summary>
        /// Returned by PSUsbWritePort and PSNetWriteSocket when their write time budget runs out.
        /// </summary>
        private const int ERROR_TIMEOUT = 1460;
        private const int ERROR_IO_INCOMPLETE = 996;
        private const int ERROR_IO_PENDING = 997;
        private const int ERROR_IO_DEVICE = 1117;

        /// <summary>
        /// WritePort sends at most this many bytes per WriteFile call.
        /// </summary>
        private const int PORT_BUF_SIZE = 1024;

        /// <summary>
        /// PSNetWriteSocket sends at most this many bytes per Send call.
        /// </summary>
        private const int SOCK_BUF_SIZE = 1024;

        /// <summary>
        /// Appended to the application start-up folder to form the log path that LogInit passes to
        /// EventTraceLog.Init.
        /// </summary>
        private const string LogFileName = @"\PortServiceLog.txt";
        private const int DeleteLogSize = 1024000;

        private const string DllName = "PortService.exe";
        private const string ClassName = "PortServiceSubProcess";

        private const int UsbGetOverlappedThreadWait = 5000;

        /// <summary>
        /// Size of every status buffer: the USB read buffer, the stored reply array and each read
        /// request a status thread makes.
        /// </summary>
        private const uint CHUNKSIZE = 64;
        private const int PortServiceException = -1;

        private const char GS = '\u001D';
        /// <summary>
        /// DLE and EOT become the first two bytes of the eotData poll that each status thread
        /// builds with MAKEWORD.
        /// </summary>
        private const char DLE = '\u0010';
        private const char EOT = '\u0004';

        /// <summary>
        /// Win32 CreateFile values. PSOpenPort uses read|write access and OPEN_EXISTING, with
        /// FILE_FLAG_OVERLAPPED for USB and FILE_ATTRIBUTE_NORMAL for other kinds.
        /// </summary>
        enum DesiredAccess : uint
        {
            GENERIC_READ = 0x80000000,
            GENERIC_WRITE = 0x40000000,
            GENERIC_EXECUTE = 0x20000000,
            GENERIC_ALL = 0x10000000,
        };
        enum CreationDisposition : uint
        {
            CREATE_NEW = 1,
            CREATE_ALWAYS = 2,
            OPEN_EXISTING = 3,
            OPEN_ALWAYS = 4,
            TRUNCATE_EXISTING = 5,
        };
        enum FlagsAndAttributes : uint
        {
            FILE_FLAG_WRITE_THROUGH = 0x80000000,
            FILE_FLAG_OVERLAPPED = 0x40000000,
            FILE_FLAG_NO_BUFFERING = 0x20000000,
            FILE_FLAG_RANDOM_ACCESS = 0x10000000,
            FILE_FLAG_SEQUENTIAL_SCAN = 0x08000000,
            FILE_FLAG_DELETE_ON_CLOSE = 0x04000000,
            FILE_FLAG_BACKUP_SEMANTICS = 0x02000000,
            FILE_FLAG_POSIX_SEMANTICS = 0x01000000,
            FILE_FLAG_OPEN_REPARSE_POINT = 0x00200000,
            FILE_FLAG_OPEN_NO_RECALL = 0x00100000,
            FILE_FLAG_FIRST_PIPE_INSTANCE = 0x00080000,
            FILE_ATTRIBUTE_READONLY = 0x00000001,
            FILE_ATTRIBUTE_HIDDEN = 0x00000002,
            FILE_ATTRIBUTE_SYSTEM = 0x00000004,
            FILE_ATTRIBUTE_DIRECTORY = 0x00000010,
            FILE_ATTRIBUTE_ARCHIVE = 0x00000020,
            FILE_ATTRIBUTE_DEVICE = 0x00000040,
            FILE_ATTRIBUTE_NORMAL = 0x00000080,
            FILE_ATTRIBUTE_TEMPORARY = 0x00000100,
            FILE_ATTRIBUTE_SPARSE_FILE = 0x00000200,
            FILE_ATTRIBUTE_REPARSE_POINT = 0x00000400,
            FILE_ATTRIBUTE_COMPRESSED = 0x00000800,
            FILE_ATTRIBUTE_OFFLINE = 0x00001000,
            FILE_ATTRIBUTE_NOT_CONTENT_INDEXED = 0x00002000,
            FILE_ATTRIBUTE_ENCRYPTED = 0x00004000,											
        }
        /// <summary>
        /// PurgeComm flags. The handlers pass all four before closing a handle, to abort and clear
        /// both directions.
        /// </summary>
        enum PurgeFlags : uint
        {
            PURGE_RXABORT = 0x00000002,
            PURGE_RXCLEAR = 0x00000008,
            PURGE_TXABORT = 0x00000001,
            PURGE_TXCLEAR = 0x00000004
        }

        /// <summary>
        /// Result of PortCheck, taken from the port name's prefix. PSOpenPort opens USB kinds
        /// overlapped and COM through a \\.\ path, and every other kind (LPT, NET, ILLEGAL) through
        /// the printer-port swap.
        /// </summary>
        enum PortType : int
        {
            ILLEGAL,	
            PnPUSB,	
            NoPnPUSB,
            LPT,
            COM,
            NET
        }

        /// <summary>
        /// Same field order and sizes as the Win32 COMMTIMEOUTS structure, so it can be passed by
        /// ref to GetCommTimeouts and SetCommTimeouts; all values are milliseconds.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct COMMTIMEOUTS
        {
            public uint ReadIntervalTimeout;
            public uint ReadTotalTimeoutMultiplier;
            public uint ReadTotalTimeoutConstant;
            public uint WriteTotalTimeoutMultiplier;
            public uint WriteTotalTimeoutConstant;
        };

        /// <summary>
        /// Opens the device. On failure the returned SafeFileHandle is invalid, and SetLastError =
        /// true lets Marshal.GetLastWin32Error read the reason.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true)]
        static extern SafeFileHandle CreateFile(
            string lpFileName,
            uint dwDesiredAccess,
            uint dwShareMode,
            IntPtr lpSecurityAttributes,
            uint dwCreationDisposition,
            uint dwFlagsAndAttributes,
            IntPtr hTemplateFile);
        
        /// <summary>
        /// Synchronous form: the managed array is pinned only for the duration of the call, which
        /// is enough when lpOverlapped is IntPtr.Zero.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true)]
        static extern bool ReadFile(
            SafeFileHandle hFile,
            [MarshalAs(UnmanagedType.LPArray)]Byte[] lpBuffer,
            uint nNumberOfBytesToRead,
            out uint lpNumberOfBytesRead,
            IntPtr lpOverlapped);

        /// <summary>
        /// Same ReadFile entry with a raw pointer, for overlapped reads whose buffer must stay
        /// valid after the call returns pending. Callers pass an AllocHGlobal block.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "ReadFile", SetLastError = true)]
        static extern bool ReadFileOverlapped(
            SafeFileHandle hFile,
            IntPtr lpBuffer,
            uint nNumberOfBytesToRead,
            out uint lpNumberOfBytesRead,
            IntPtr lpOverlapped);

        /// <summary>
        /// Synchronous write from a managed array, used by WritePort for non-USB ports.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true)]
        static extern bool WriteFile(
            SafeFileHandle hFile,
            [MarshalAs(UnmanagedType.LPArray)]Byte[] lpBuffer,
            uint nNumberOfBytesToWrite,
            out uint lpNumberOfBytesWritten,
            IntPtr lpOverlapped);

        /// <summary>
        /// Overlapped form of WriteFile, fed with the unmanaged write buffer kept for each USB id.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "WriteFile", SetLastError = true)]
        static extern bool WriteFileOverlapped(
            SafeFileHandle hFile,
            IntPtr lpBuffer,
            uint nNumberOfBytesToWrite,
            out uint lpNumberOfBytesWritten,
            IntPtr lpOverlapped);

        /// <summary>
        /// Reports the outcome of the overlapped operation whose OVERLAPPED block is passed. With
        /// bWait false it returns at once and, while the I/O is still running, fails with
        /// ERROR_IO_INCOMPLETE.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true)]
        static extern bool GetOverlappedResult(
            SafeFileHandle hFile,
            IntPtr lpOverlapped,
            out uint lpNumberOfBytesTransferred,
            bool bWait);

        [DllImport("kernel32", SetLastError = true)]
        private static extern int CloseHandle(
            SafeFileHandle hObject);

        /// <summary>
        /// Declared without SetLastError, so its failures leave no readable error code; callers
        /// ignore its result.
        /// </summary>
        [DllImport("kernel32.dll")]
        static extern bool PurgeComm(SafeFileHandle hFile,
                 uint dwFlags);

        /// <summary>
        /// The Set*TimeOuts handlers and WritePort use this pair as a read-modify-write of the
        /// whole five-field block.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true)]
        static extern bool GetCommTimeouts(SafeFileHandle hFile,
                ref COMMTIMEOUTS lpCommTimeouts);

        [DllImport("kernel32.dll", SetLastError = true)]
        static extern bool SetCommTimeouts(SafeFileHandle hFile,
                ref COMMTIMEOUTS lpCommTimeouts);

        /// <summary>
        /// DCB is the device control block type shared with the remote interface; clients read and
        /// write it as a whole.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true)]
        static extern bool GetCommState(SafeFileHandle hFile,
                ref PortServiceRemote.DCB lpDCB);

        [DllImport("kernel32.dll", SetLastError = true)]
        static extern bool SetCommState(SafeFileHandle hFile,
                ref PortServiceRemote.DCB lpDCB);

        /// <summary>
        /// RtlZeroMemory clears size bytes at dest. It resets unmanaged OVERLAPPED blocks and USB
        /// buffers before they are reused.
        /// </summary>
        [DllImport("Kernel32.dll", EntryPoint = "RtlZeroMemory")]
        static extern void ZeroMemory(IntPtr dest, IntPtr size);

        /****************************************************************************/
        /* NETポート制御機能 */
        /****************************************************************************/
        private const int PingInterval = 1000;
        /// <summary>
        /// Write budget in milliseconds that the net status thread passes to WriteSocket for each
        /// poll.
        /// </summary>
        private const int DefaultWriteTimeOut = 2000;
        private const int OposStatChkWaitTime = 2000;

        /// <summary>
        /// USB write buffers are BlockSize + 1 bytes, which limits how many bytes one
        /// PSUsbWritePort call can copy in.
        /// </summary>
        private const int BlockSize = 512;
        /// <summary>
        /// The type tag put into the request varbind's value and the request type passed to
        /// SnmpMgrRequest in PSNetSnmPing.
        /// </summary>
        private const byte ASN_NULL = 5;
        private const byte SNMP_PDU_GET = 160;
        /// <summary>
        /// Bit of the ASBDataDictionary word that the status threads compare between cycles.
        /// </summary>
        private const uint ASBOFFLINE = 0x8;

        /// <summary>
        /// Managed mirrors of the mgmtapi and snmpapi structures, used to build one SNMP GET
        /// varbind in PSNetSnmPing.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct AsnAny
        {
            public byte asnType;
            public AsnUnion asnValue;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct AsnObjectIdentifier
        {
            public uint idLength;
            public IntPtr ids;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct AsnOctetString
        {
            public IntPtr stream;
            public uint length;
            public bool dynamic;
        }

        /// <summary>
        /// Explicit layout lets number and str share offset 0, as in the native union. PSNetSnmPing
        /// sets only the type tag and leaves the value zero.
        /// </summary>
        [StructLayout(LayoutKind.Explicit)]
        public struct AsnUnion
        {
            [FieldOffset(0)]
            public int number;
            [FieldOffset(0)]
            public AsnOctetString str;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct SnmpVarBind
        {
            public AsnObjectIdentifier name;
            public AsnAny value;
        }

        /// <summary>
        /// Points to an array of len varbinds allocated with SnmpUtilMemAlloc, so
        /// SnmpUtilVarBindListFree can release it.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct SnmpVarBindList
        {
            public IntPtr list;
            public UInt32 len;
        }

        /// <summary>
        /// mgmtapi.dll calls: parse an OID string, open a session to an agent, send a request,
        /// close the session.
        /// </summary>
        [DllImport("mgmtapi.dll", SetLastError = true)]
        public static extern bool SnmpMgrStrToOid(string str, ref AsnObjectIdentifier oid);
        [DllImport("mgmtapi.dll", SetLastError = true)]
        public static extern IntPtr SnmpMgrOpen(string lpAgentAddress, string lpAgentCommunity, int nTimeOut, int nRetries);
        [DllImport("mgmtapi.dll", SetLastError = true)]
        public static extern bool SnmpMgrClose(IntPtr session);
        [DllImport("mgmtapi.dll", SetLastError = true)]
        public static extern int SnmpMgrRequest(
            IntPtr session,
            byte requestType,
            ref SnmpVarBindList variableBindings,
            ref Int32 errorStatus,
            ref Int32 errorIndex);
        /// <summary>
        /// snmpapi.dll helpers. SnmpUtilVarBindListFree and SnmpUtilOidFree expect memory that came
        /// from SnmpUtilMemAlloc.
        /// </summary>
        [DllImport("snmpapi.dll", SetLastError = true)]
        public static extern IntPtr SnmpUtilMemAlloc(UInt32 nBytes);
        [DllImport("snmpapi.dll", SetLastError = true)]
        public static extern void SnmpUtilVarBindListFree(ref SnmpVarBindList pVbl);
        [DllImport("snmpapi.dll", SetLastError = true)]
        public static extern void SnmpUtilOidFree(ref AsnObjectIdentifier pOid);

        /// <summary>
        /// Opens a port by name, or adds a reference to one already open, and returns its id
        /// through portHandleId; the return value is 0 or a Win32 error code. The first open
        /// creates the native handle and every per-id dictionary entry. Later opens only raise
        /// AccessDictionary and the caller's ProcessIdDictionary count. With ReOpenFlg the existing
        /// handle is closed and recreated under the same id without changing any count;
        /// StatusThreadUSB uses this to recover a failed USB port.
        /// </summary>
        private int PSOpenPort(
            PortServiceRemote.PSOpenPortEventArgs e, 
            ref IntPtr portHandleId)
        {

            // No LogLevelDictionary entry exists yet for a new name, so the level comes from the
            // arguments.
            EventTraceLog eventLog = new EventTraceLog();
            LogInit(eventLog,e.Loglevel);

            SafeFileHandle porthandle = null;
            IntPtr pexistsPortHandleId = IntPtr.Zero;
            PortType type = PortType.ILLEGAL;
            int ret = 0;
            bool bRet = false;
            Dictionary<IntPtr, Int32> processIdTable = null;
            // The lock stays held through CreateFile and the printer-port swaps, so two opens of
            // the same name cannot both create a handle.
            Monitor.Enter(DictionaryLock);
            try
            {
                if (!IdDictionary.ContainsKey(e.PortName))
                {
                    // With Int32.MaxValue ids in HandleDictionary, GetHandleId has nothing left to
                    // hand out.
                    if (HandleDictionary.Count == Int32.MaxValue)
                    {
                        Logput(eventLog, TraceLogLevel.ERROR, DllName, ClassName, "PSOpenPort", "PortAccessCount==MaxValue");
                        return ERROR_INVALID_HANDLE;
                    }

                    type = PortCheck(e.PortName);
                    try
                    {
                        // USB devices are opened with FILE_FLAG_OVERLAPPED, which the overlapped
                        // ReadFile and WriteFile calls in PSUsbReadPort and PSUsbWritePort need.
                        // Share mode 0 opens every kind exclusively, so another CreateFile on the
                        // same device fails while this handle is open.
                        if (type == PortType.NoPnPUSB || type == PortType.PnPUSB)
                        {
                            porthandle = CreateFile(e.PortName,
                                                     ((uint)DesiredAccess.GENERIC_READ |
                                                      (uint)DesiredAccess.GENERIC_WRITE),
                                                     0,
                                                     IntPtr.Zero,
                                                     (uint)CreationDisposition.OPEN_EXISTING,
                                                     (uint)FlagsAndAttributes.FILE_FLAG_OVERLAPPED,
                                                     IntPtr.Zero);
                            // Read at once, before any other call can overwrite the thread's last
                            // error.
                            ret = Marshal.GetLastWin32Error();
                        }
                        else if (type == PortType.COM)
                        {
                            // COM names get the \\.\ device prefix and lose one trailing colon:
                            // "COM3:" becomes \\.\COM3, and "COM10" becomes \\.\COM10.
                            string sVal = @"\\.\" + e.PortName;
                            if (sVal.EndsWith(":")) sVal = sVal.Remove(sVal.Length - 1);

                            porthandle = CreateFile(sVal,
                                                     ((uint)DesiredAccess.GENERIC_READ |
                                                      (uint)DesiredAccess.GENERIC_WRITE),
                                                     0,
                                                     IntPtr.Zero,
                                                     (uint)CreationDisposition.OPEN_EXISTING,
                                                     (uint)FlagsAndAttributes.FILE_ATTRIBUTE_NORMAL,
                                                     IntPtr.Zero);
                            ret = Marshal.GetLastWin32Error();
                        }
                        else
                        {
                            // Every printer queue bound to this port is moved to FILE: while
                            // CreateFile runs, then moved back. printerNameList records which
                            // queues were moved, so the second call restores only those and leaves
                            // queues that were already on FILE: alone.
                            ArrayList printerNameList = new ArrayList();
                            // ChangePrinterPort also returns false when no queue uses this port,
                            // so this error entry is logged in that case as well.
                            bRet = ChangePrinterPort(e.PortName, "FILE:", ref printerNameList);
                            if (!bRet)
                            {
                                Logput(eventLog, TraceLogLevel.ERROR, DllName, ClassName, "PSOpenPort", "ChangePrinterPort(FILE:) Failed");
                            }
                            porthandle = CreateFile(e.PortName,
                                                     ((uint)DesiredAccess.GENERIC_READ |
                                                      (uint)DesiredAccess.GENERIC_WRITE),
                                                     0,
                                                     IntPtr.Zero,
                                                     (uint)CreationDisposition.OPEN_EXISTING,
                                                     (uint)FlagsAndAttributes.FILE_ATTRIBUTE_NORMAL,
                                                     IntPtr.Zero);
                            ret = Marshal.GetLastWin32Error();
                            // Restores the queues whether or not CreateFile succeeded.
                            bRet = ChangePrinterPort("FILE:", e.PortName, ref printerNameList);
                            if (!bRet)
                            {
                                Logput(eventLog, TraceLogLevel.ERROR, DllName, ClassName, "PSOpenPort", "ChangePrinterPort(" + e.PortName + ") Failed");
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        ret = Marshal.GetLastWin32Error();
                        Logput(eventLog, TraceLogLevel.FATAL, DllName, ClassName, "PSOpenPort", ex.Message);
                        return ret;
                    }
                    // A failed open leaves no dictionary entries behind. The caller gets the
                    // CreateFile error, or ERROR_INVALID_HANDLE if no error was recorded.
                    if (porthandle == null || porthandle.IsInvalid)
                    {
                        Logput(eventLog, TraceLogLevel.ERROR, DllName, ClassName, "PSOpenPort", "PortHandle : null or invalid");
                        if (ret != 0)
                        {
                            Logput(eventLog, TraceLogLevel.ERROR, DllName, ClassName, "PSOpenPort", "CreateFile:" + ret.ToString());
                            return ret;
                        }
                        return ERROR_INVALID_HANDLE;
                    }

                    // The per-id dictionaries are filled together. PSClosePort and the status
                    // threads mostly index them without ContainsKey checks, so the id must stay in
                    // each of them until close.
                    pexistsPortHandleId = GetHandleId();
                    HandleDictionary.Add(pexistsPortHandleId, porthandle);
                    NameDictionary.Add(pexistsPortHandleId, e.PortName);
                    IdDictionary.Add(e.PortName, pexistsPortHandleId);
                    AccessDictionary.Add(pexistsPortHandleId, 1);

                    // Both OVERLAPPED blocks live on the unmanaged heap so their address stays
                    // fixed during pending I/O, and a zeroed NativeOverlapped is copied in as the
                    // starting state. Non-USB ports get them too, and PSClosePort frees them for
                    // every port.
                    NativeOverlapped r_over = new NativeOverlapped();
                    ReadOverlappedDictionary.Add(pexistsPortHandleId, Marshal.AllocHGlobal(Marshal.SizeOf(typeof(NativeOverlapped))));
                    Marshal.StructureToPtr(r_over, ReadOverlappedDictionary[pexistsPortHandleId], true);

                    NativeOverlapped w_over = new NativeOverlapped();
                    WriteOverlappedDictionary.Add(pexistsPortHandleId, Marshal.AllocHGlobal(Marshal.SizeOf(typeof(NativeOverlapped))));
                    Marshal.StructureToPtr(w_over, WriteOverlappedDictionary[pexistsPortHandleId], true);

                    // Fresh per-id status state: unsignalled stop and stopped events, an empty
                    // 64-byte reply and zero error codes.
                    StatusThreadTerminatingDictionary.Add(pexistsPortHandleId, new AutoResetEvent(false));
                    TerminateStatusThreadDictionary.Add(pexistsPortHandleId, new AutoResetEvent(false));
                    StatusResponseDictionary.Add(pexistsPortHandleId, new byte[CHUNKSIZE]);
                    StatusResponseSizeDictionary.Add(pexistsPortHandleId, 0);
                    StatusReadErrorDictionary.Add(pexistsPortHandleId, 0);
                    StatusWriteErrorDictionary.Add(pexistsPortHandleId, 0);

                    LogLevelDictionary.Add(pexistsPortHandleId, e.Loglevel);

                    // USB ports get the overlapped-I/O status thread and their two unmanaged data
                    // buffers, 64 bytes for reads and 513 for writes, both zeroed.
                    if (type == PortType.NoPnPUSB || type == PortType.PnPUSB)
                    {
                        StatusThreadDictionary.Add(pexistsPortHandleId, new Thread(new ParameterizedThreadStart(StatusThreadUSB)));
                        ReadBufferDictionary.Add(pexistsPortHandleId, Marshal.AllocHGlobal((IntPtr)CHUNKSIZE));
                        ZeroMemory(ReadBufferDictionary[pexistsPortHandleId], (IntPtr)CHUNKSIZE);
                        WriteBufferDictionary.Add(pexistsPortHandleId, Marshal.AllocHGlobal(BlockSize + 1));
                        ZeroMemory(WriteBufferDictionary[pexistsPortHandleId], (IntPtr)(BlockSize + 1));
                    }
                    else
                    {
                        // Every other port kind uses the synchronous status thread and needs no
                        // unmanaged buffers. The IntPtr.Zero placeholders let the removal code in
                        // PSClosePort treat every port the same way.
                        StatusThreadDictionary.Add(pexistsPortHandleId, new Thread(new ParameterizedThreadStart(StatusThreadLocal)));
                        ReadBufferDictionary.Add(pexistsPortHandleId, IntPtr.Zero);
                        WriteBufferDictionary.Add(pexistsPortHandleId, IntPtr.Zero);
                    }


                    // Counts this open against the calling process, so a status thread can later
                    // undo it if that process disappears.
                    if (ProcessIdDictionary.ContainsKey(e.ProcessId))
                    {
                        processIdTable = (Dictionary<IntPtr, Int32>)ProcessIdDictionary[e.ProcessId];
                        if (!processIdTable.ContainsKey(pexistsPortHandleId))
                        {
                            processIdTable.Add(pexistsPortHandleId, 1);
                        }
                        else
                        {
                            processIdTable[pexistsPortHandleId]++;
                        }
                        ProcessIdDictionary[e.ProcessId] = processIdTable;
                    }
                    else
                    {
                        processIdTable = new Dictionary<IntPtr, Int32>();
                        processIdTable.Add(pexistsPortHandleId, 1);
                        ProcessIdDictionary.Add(e.ProcessId, processIdTable);
                    }

                    // The status word starts at 0 until AnalyzeResponse sees a reply.
                    ASBDataDictionary.Add(pexistsPortHandleId, 0);

                    portHandleId = pexistsPortHandleId;
                }
                else
                {
                    // Name already open: a normal open just adds one reference and returns the
                    // same id, so all clients share one native handle.
                    if (e.ReOpenFlg == false)
                    {
                        AccessDictionary[IdDictionary[e.PortName]]++;
                        if (ProcessIdDictionary.ContainsKey(e.ProcessId))
                        {
                            processIdTable = (Dictionary<IntPtr, Int32>)ProcessIdDictionary[e.ProcessId];
                            if (!processIdTable.ContainsKey(IdDictionary[e.PortName]))
                            {
                                processIdTable.Add(IdDictionary[e.PortName], 1);
                            }
                            else
                            {
                                processIdTable[IdDictionary[e.PortName]]++;
                            }
                            ProcessIdDictionary[e.ProcessId] = processIdTable;
                        }
                        else
                        {
                            processIdTable = new Dictionary<IntPtr, Int32>();
                            processIdTable.Add(IdDictionary[e.PortName], 1);
                            ProcessIdDictionary.Add(e.ProcessId, processIdTable);
                        }
                        portHandleId = IdDictionary[e.PortName];
                    }
                    else
                    {
                        // ReOpen: purge and close the current handle, then create a new one of the
                        // same kind under the same id. Counts, buffers and status state stay as
                        // they are.
                        porthandle = HandleDictionary[IdDictionary[e.PortName]] as SafeFileHandle;
                        if (porthandle != null && !porthandle.IsInvalid && !porthandle.IsClosed)
                        {
                            PurgeComm(porthandle, (uint)PurgeFlags.PURGE_RXABORT | (uint)PurgeFlags.PURGE_RXCLEAR | (uint)PurgeFlags.PURGE_TXABORT | (uint)PurgeFlags.PURGE_TXCLEAR);
                            porthandle.Close();
                        }
                        type = PortCheck(e.PortName);

                        try
                        {
                            if (type == PortType.NoPnPUSB || type == PortType.PnPUSB)
                            {
                                porthandle = CreateFile(e.PortName,
                                                 ((uint)DesiredAccess.GENERIC_READ |
                                                  (uint)DesiredAccess.GENERIC_WRITE),
                                                 0,
                                                 IntPtr.Zero,
                                                 (uint)CreationDisposition.OPEN_EXISTING,
                                                 (uint)FlagsAndAttributes.FILE_FLAG_OVERLAPPED,
                                                 IntPtr.Zero);
                                ret = Marshal.GetLastWin32Error();

                                // The USB OVERLAPPED blocks are cleared so that no later
                                // GetOverlappedResult refers to I/O on the closed handle.
                                ZeroMemory(WriteOverlappedDictionary[IdDictionary[e.PortName]], (IntPtr)Marshal.SizeOf(typeof(NativeOverlapped)));
                                ZeroMemory(ReadOverlappedDictionary[IdDictionary[e.PortName]], (IntPtr)Marshal.SizeOf(typeof(NativeOverlapped)));
                            }
                            else if (type == PortType.COM)
                            {
                                // Same transformation as on first open, except that TrimEnd
                                // removes every trailing colon, not just one.
                                porthandle = CreateFile(@"\\.\" + e.PortName.TrimEnd(':'),
                                                 ((uint)DesiredAccess.GENERIC_READ |
                                                  (uint)DesiredAccess.GENERIC_WRITE),
                                                 0,
                                                 IntPtr.Zero,
                                                 (uint)CreationDisposition.OPEN_EXISTING,
                                                 (uint)FlagsAndAttributes.FILE_ATTRIBUTE_NORMAL,
                                                 IntPtr.Zero);
                                ret = Marshal.GetLastWin32Error();
                            }
                            else
                            {
                                ArrayList printerNameList = new ArrayList();
                                bRet = ChangePrinterPort(e.PortName, "FILE:", ref printerNameList);
                                if (!bRet)
                                {
                                    Logput(eventLog, TraceLogLevel.ERROR, DllName, ClassName, "PSOpenPort", "ChangePrinterPort(FILE:) Failed");
                                }
                                porthandle = CreateFile(e.PortName,
                                                 ((uint)DesiredAccess.GENERIC_READ |
                                                  (uint)DesiredAccess.GENERIC_WRITE),
                                                 0,
                                                 IntPtr.Zero,
                                                 (uint)CreationDisposition.OPEN_EXISTING,
                                                 (uint)FlagsAndAttributes.FILE_ATTRIBUTE_NORMAL,
                                                 IntPtr.Zero);
                                ret = Marshal.GetLastWin32Error();
                                bRet = ChangePrinterPort("FILE:", e.PortName, ref printerNameList);
                                if (!bRet)
                                {
                                    Logput(eventLog, TraceLogLevel.ERROR, DllName, ClassName, "PSOpenPort", "ChangePrinterPort(" + e.PortName + ") Failed");
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            ret = Marshal.GetLastWin32Error();
                            Logput(eventLog, TraceLogLevel.FATAL, DllName, ClassName, "PSOpenPort", ex.Message);
                            return ret;
                        }
                        // If the new handle cannot be created, the id stays registered with the
                        // old, closed handle and the error is returned.
                        if (porthandle == null || porthandle.IsInvalid)
                        {
                            Logput(eventLog, TraceLogLevel.ERROR, DllName, ClassName, "PSOpenPort", "PortHandle : null or invalid");
                            if (ret != 0)
                            {
                                Logput(eventLog, TraceLogLevel.ERROR, DllName, ClassName, "PSOpenPort", "CreateFile:" + ret.ToString());
                                return ret;
                            }
                            return ERROR_INVALID_HANDLE;
                        }

                        // Replaces the stored handle in place; every other dictionary keeps using
                        // the same id.
                        HandleDictionary[IdDictionary[e.PortName]] = porthandle;

                        portHandleId = IdDictionary[e.PortName];
                    }
                }
            }
            catch (Exception ex)
            {
               // Any unexpected exception becomes ERROR_INVALID_HANDLE, and the finally releases
               // the lock on every path.
               Logput(eventLog, TraceLogLevel.FATAL, DllName, ClassName, "PSOpenPort", ex.Message);
               return ERROR_INVALID_HANDLE;
            }
            finally
            {
                Monitor.Exit(DictionaryLock);
            }
            return 0;
        }

        /// <summary>
        /// Reads synchronously from a serial or parallel port handle into the caller's array and
        /// returns 0 or the Win32 error. The lock covers only the handle lookup and the final
        /// AnalyzeResponse, so other callers can use the dictionaries while ReadFile blocks on the
        /// device. With flagPower -1, AnalyzeResponse only updates this id's ASBDataDictionary
        /// word; its result is discarded and the read still returns 0.
        /// </summary>
        private int PSReadPort(
            PortServiceRemote.PSReadPortEventArgs e, 
            ref byte[] readBuffer, 
            ref UInt32 numberOfBytesRead)
        {
            EventTraceLog eventLog = new EventTraceLog();

            SafeFileHandle portHandle = null;
            bool bRet = false;
            bool bGetrhandle = false;
            int ret = 0;

            // A null array is refused with ERROR_GEN_FAILURE before any lookup.
            if (readBuffer == null)
            {
                return ERROR_GEN_FAILURE;
            }

            Monitor.Enter(DictionaryLock);
            try
            {
                // An unknown id makes this lookup throw KeyNotFoundException, so the call ends in
                // the catch with ERROR_INVALID_HANDLE before GetPortHandle runs.
                LogInit(eventLog, LogLevelDictionary[e.PortHandleId]);
                
                bGetrhandle = GetPortHandle(e.PortHandleId, ref portHandle);
                if (!bGetrhandle)
                {
                    return ERROR_INVALID_HANDLE;
                }
            }
            catch (Exception ex)
            {
                Logput(eventLog, TraceLogLevel.FATAL, DllName, ClassName, "PSReadPort", ex.Message);
                return ERROR_INVALID_HANDLE;
            }
            finally
            {
                Monitor.Exit(DictionaryLock);
            }

            try
            {
                // ReadFile receives readBuffer as a raw pointer, so the array must be at least
                // NumberOfBytesToRead long. How long the call blocks depends on the port's
                // COMMTIMEOUTS.
                bRet = ReadFile(portHandle, readBuffer, e.NumberOfBytesToRead, out numberOfBytesRead, IntPtr.Zero);
                ret = Marshal.GetLastWin32Error();
            }
            catch (Exception ex)
            {
                ret = Marshal.GetLastWin32Error();
                Logput(eventLog, TraceLogLevel.FATAL, DllName, ClassName, "PSReadPort", ex.Message);
                return ret;
            }
            if (bRet != true)
            {
                Logput(eventLog, TraceLogLevel.ERROR, DllName, ClassName, "PSReadPort", "ReadFile:" + ret.ToString());
                return ret;
                
            }

            // The lock is taken again only for AnalyzeResponse, which writes ASBDataDictionary.
            Monitor.Enter(DictionaryLock);
            try
            {
                int power = -1;
                AnalyzeResponse(readBuffer, numberOfBytesRead, ref power, e.PortHandleId);
            }
            catch (Exception ex)
            {
                Logput(eventLog, TraceLogLevel.FATAL, DllName, ClassName, "PSReadPort", ex.Message);
            }
            finally
            {
                Monitor.Exit(DictionaryLock);
            }

            return 0;

        }


        /// <summary>
        /// Writes a client buffer to a serial or parallel port through WritePort and returns 0 or
        /// an error code. The stopwatch starts before the lock is taken, and WritePort measures
        /// stalls against it, so time spent waiting for the lock counts toward the first stall.
        /// </summary>
        private int PSWritePort(
            PortServiceRemote.PSWritePortEventArgs e, 
            ref UInt32 numberOfBytesWrite)
        {
            EventTraceLog eventLog = new EventTraceLog();
            int ret = 0;
            SafeFileHandle portHandle = null;
            bool bGetrhandle = false;
            Stopwatch sw = new Stopwatch();

            sw.Start();
            
            if (e.WriteBuffer == null) 
            {
                return ERROR_GEN_FAILURE;
            }

            Monitor.Enter(DictionaryLock);
            try
            {
                LogInit(eventLog, LogLevelDictionary[e.PortHandleId]);

                bGetrhandle = GetPortHandle(e.PortHandleId, ref portHandle);
                if (!bGetrhandle)
                {
                    return ERROR_INVALID_HANDLE;
                }
            }
            catch (Exception ex)
            {
                Logput(eventLog, TraceLogLevel.FATAL, DllName, ClassName, "PSWritePort", ex.Message);
                return ERROR_INVALID_HANDLE;
            }
            finally
            {
                Monitor.Exit(DictionaryLock);
            }

            // The write itself runs without DictionaryLock.
            ret = WritePort(portHandle, e.WriteBuffer, e.NumberOfBytesToWrite, ref numberOfBytesWrite, sw);

            return ret;
        }
        
        /// <summary>
        /// Drops one reference to a port id for the given process and returns whether the id was
        /// known and closed cleanly. When AccessDictionary shows a single remaining reference, the
        /// native handle is purged and closed, and every per-id entry and unmanaged block is
        /// removed. After that, if no id is left open, the remote object is disconnected and
        /// TerminatePortServiceEvent fires. With a higher count only the count drops. The status
        /// threads also call this, with the lock already held, to release references of processes
        /// that have exited.
        /// </summary>
        private bool PSClosePort(
            PortServiceRemote.PSClosePortEventArgs e)
        {
            EventTraceLog eventLog = new EventTraceLog();
            int portHandleAccessCount = 0;
            SafeFileHandle portHandle = null;
            String portName = string.Empty;
            bool bNowAccess = false;
            Dictionary<IntPtr, Int32> processIdTable = null;

            Monitor.Enter(DictionaryLock);
            try
            {
                if (AccessDictionary.ContainsKey(e.PortHandleId))
                {

                LogInit(eventLog, LogLevelDictionary[e.PortHandleId]);
               
                // The per-process count is adjusted separately from AccessDictionary. A process id
                // or handle id missing from ProcessIdDictionary is only logged, and the close goes
                // on.
                if (ProcessIdDictionary.ContainsKey(e.ProcessId))
                {
                    processIdTable = (Dictionary<IntPtr, Int32>)ProcessIdDictionary[e.ProcessId];

                    if (processIdTable.ContainsKey(e.PortHandleId))
                    {
                        // Example: a process that opened the id twice has count 2. Its first close
                        // makes it 1, its second removes the entry, and the process key disappears
                        // with its last entry.
                        if (processIdTable[e.PortHandleId] >= 2)
                        {
                            processIdTable[e.PortHandleId]--;
                            ProcessIdDictionary[e.ProcessId] = processIdTable;
                        }
                        else
                        {
                            processIdTable.Remove(e.PortHandleId);
                            if (processIdTable.Count == 0)
                            {
                                ProcessIdDictionary.Remove(e.ProcessId);
                            }
                            else
                            {
                                ProcessIdDictionary[e.ProcessId] = processIdTable;
                            }
                        }
                    }
                    else
                    {
                        Logput(eventLog, TraceLogLevel.ERROR, DllName, ClassName, "PSClosePort", "Invalid HandleId");
                    }
                }
                else
                {
                    Logput(eventLog, TraceLogLevel.ERROR, DllName, ClassName, "PSClosePort", "Invalid ProcessId");
                }
                portHandleAccessCount = AccessDictionary[e.PortHandleId];
                Logput(eventLog, TraceLogLevel.INFO, DllName, ClassName, "PSClosePort", "AccessNum:" + portHandleAccessCount.ToString());

              
                // AccessDictionary is 1 or less only for the final reference, so the native handle
                // is released only then.
                if (portHandleAccessCount <= 1)
                {
                    
                    portHandle = HandleDictionary[e.PortHandleId] as SafeFileHandle;
                    if (portHandle != null && !portHandle.IsInvalid && !portHandle.IsClosed)
                    {
                        Logput(eventLog, TraceLogLevel.INFO, DllName, ClassName, "PSClosePort", "Close");
                        try
                        {
                            // Pending reads and writes are aborted and buffers discarded before
                            // the handle closes. If purge or close throws, the method returns
                            // false with every entry still in place.
                            PurgeComm(portHandle, (uint)PurgeFlags.PURGE_RXABORT | (uint)PurgeFlags.PURGE_RXCLEAR | (uint)PurgeFlags.PURGE_TXABORT | (uint)PurgeFlags.PURGE_TXCLEAR);
                        }
                        catch (Exception ex)
                        {
                            Logput(eventLog, TraceLogLevel.FATAL, DllName, ClassName, "PSClosePort", ex.Message);
                            return false;
                        }
                        try
                        {
                            portHandle.Close();
                        }
                        catch (Exception ex)
                        {
                            Logput(eventLog, TraceLogLevel.FATAL, DllName, ClassName, "PSClosePort", ex.Message);
                            return false;
                        }

                    }

                    // Removes the id from every dictionary and frees the unmanaged OVERLAPPED
                    // blocks and USB buffers that PSOpenPort allocated. After this, GetHandleId
                    // can hand the id out again.
                    HandleDictionary.Remove(e.PortHandleId);
                    portName = (string)NameDictionary[e.PortHandleId];
                    NameDictionary.Remove(e.PortHandleId);
                    IdDictionary.Remove(portName);
                    AccessDictionary.Remove(e.PortHandleId);

                    Marshal.FreeHGlobal(ReadOverlappedDictionary[e.PortHandleId]);
                    ReadOverlappedDictionary.Remove(e.PortHandleId);

                    Marshal.FreeHGlobal(WriteOverlappedDictionary[e.PortHandleId]);
                    WriteOverlappedDictionary.Remove(e.PortHandleId);


                    // Closing the two events tells a running status thread about the close: at the
                    // top of its next cycle it finds TerminateStatusThread closed and ends. The
                    // checks keep an already closed handle from being closed again.
                    if (StatusThreadTerminatingDictionary[e.PortHandleId] != null &&
                        !StatusThreadTerminatingDictionary[e.PortHandleId].SafeWaitHandle.IsInvalid &&
                        !StatusThreadTerminatingDictionary[e.PortHandleId].SafeWaitHandle.IsClosed )
                    {
                        StatusThreadTerminatingDictionary[e.PortHandleId].Close();
                    }
                    if (TerminateStatusThreadDictionary[e.PortHandleId] != null &&
                        !TerminateStatusThreadDictionary[e.PortHandleId].SafeWaitHandle.IsInvalid &&
                        !TerminateStatusThreadDictionary[e.PortHandleId].SafeWaitHandle.IsClosed )
                    {
                        TerminateStatusThreadDictionary[e.PortHandleId].Close();
                    }

                    StatusThreadTerminatingDictionary.Remove(e.PortHandleId);
                    TerminateStatusThreadDictionary.Remove(e.PortHandleId);
                    StatusResponseDictionary.Remove(e.PortHandleId);
                    StatusResponseSizeDictionary.Remove(e.PortHandleId);
                    StatusReadErrorDictionary.Remove(e.PortHandleId);
                    StatusWriteErrorDictionary.Remove(e.PortHandleId);
                    // Only the dictionary entry is dropped here; a running thread is not joined.
                    StatusThreadDictionary.Remove(e.PortHandleId);
                    
                    // FreeHGlobal ignores the IntPtr.Zero stored for non-USB ports.
                    Marshal.FreeHGlobal(ReadBufferDictionary[e.PortHandleId]);
                    ReadBufferDictionary.Remove(e.PortHandleId);
                    Marshal.FreeHGlobal(WriteBufferDictionary[e.PortHandleId]);
                    WriteBufferDictionary.Remove(e.PortHandleId);

                    LogLevelDictionary.Remove(e.PortHandleId);
                    ASBDataDictionary.Remove(e.PortHandleId);

                    // Closed ids were removed from AccessDictionary above, so this search finds no
                    // open id once the last one has closed.
                    foreach (Int32 PortNum in AccessDictionary.Values)
                    {
                        if (PortNum > 0)
                        {
                            bNowAccess = true;
                            break;
                        }
                    }
                    // With nothing left open, the service stops: the remote object stops accepting
                    // calls and the owner is told through TerminatePortServiceEvent. The flag
                    // keeps the status threads from doing this again.
                    if (bNowAccess == false)
                    {
                        RemotingServices.Disconnect(remoteObject);
                        TerminatePortServiceEvent();
                        TerminatePortServiceEventCalled = true;
                    }
                }
                else
                {
                    AccessDictionary[e.PortHandleId]--;
                }
            }
            else
            {
                // An unknown id still triggers the shutdown check, so closing an id that is
                // already gone stops a service with nothing open; the call reports false.
                Logput(eventLog, TraceLogLevel.ERROR, DllName, ClassName, "PSClosePort", "PortHandleId Invalid");
                foreach (Int32 PortNum in AccessDictionary.Values)
                {
                    if (PortNum > 0)
                    {
                        bNowAccess = true;
                        break;
                    }
                }
                if (bNowAccess == false)
                {
                    RemotingServices.Disconnect(remoteObject);
                    TerminatePortServiceEvent();
                    TerminatePortServiceEventCalled = true;
                }
                return false;
            }
            }
            catch (Exception ex)
            {
                Logput(eventLog, TraceLogLevel.FATAL, DllName, ClassName, "PSClosePort", ex.Message);
                return false;
            }
            finally
            {
                Monitor.Exit(DictionaryLock);
            }

            return true;
        }

        /// <summary>
        /// Fills dcb with the port's current settings via GetCommState. Returns false for an
        /// unknown id, a socket id or a failed call, logging the Win32 error in the last case.
        /// </summary>
        private bool PSGetPortProperties(
            PortServiceRemote.PSGetPortPropertiesEventArgs e, 
            ref PortServiceRemote.DCB dcb)
        {

            EventTraceLog eventLog = new EventTraceLog();
            SafeFileHandle porthandle = null;
            bool bRet = false;
            bool bGetrhandle = false;
            int ret = 0;

            Monitor.Enter(DictionaryLock);
            try
            {
                LogInit(eventLog, LogLevelDictionary[e.PortHandleId]);

                bGetrhandle = GetPortHandle(e.PortHandleId, ref porthandle);
                if (!bGetrhandle)
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                Logput(eventLog, TraceLogLevel.FATAL, DllName, ClassName, "PSGetPortProperties", ex.Message);
                return false;
            }
            finally
            {
                Monitor.Exit(DictionaryLock);
            }

            try
            {
                bRet = GetCommState(porthandle, ref dcb);
                ret = Marshal.GetLastWin32Error();
            }
            catch (Exception ex)
            {
                ret = Marshal.GetLastWin32Error();
                Logput(eventLog, TraceLogLevel.FATAL, DllName, ClassName, "PSGetPortProperties", ex.Message);
                return false;
            }

            if (bRet != true)
            {
                Logput(eventLog, TraceLogLevel.ERROR, DllName, ClassName, "PSGetPortProperties", "GetCommState:" + ret.ToString());
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Applies the client's DCB with SetCommState. The DCB is copied from the arguments into a
        /// local first, because SetCommState takes it by ref.
        /// </summary>
        private bool PSSetPortProperties(
            PortServiceRemote.PSSetPortPropertiesEventArgs e)
        {
            EventTraceLog eventLog = new EventTraceLog();
            SafeFileHandle porthandle = null;
            bool bRet = false;
            bool bGetrhandle = false;
            int ret = 0;
            PortServiceRemote.DCB dcb = e.Dcb;
            Monitor.Enter(DictionaryLock);
            try
            {
                LogInit(eventLog, LogLevelDictionary[e.PortHandleId]);

                bGetrhandle = GetPortHandle(e.PortHandleId, ref porthandle);
                if (!bGetrhandle)
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                Logput(eventLog, TraceLogLevel.FATAL, DllName, ClassName, "PSSetPortProperties", ex.Message);
                return false;
            }
            finally
            {
                Monitor.Exit(DictionaryLock);
            }

            try
            {
                bRet = SetCommState(porthandle, ref dcb);
                ret = Marshal.GetLastWin32Error();
            }
            catch (Exception ex)
            {
                ret = Marshal.GetLastWin32Error();
                Logput(eventLog, TraceLogLevel.FATAL, DllName, ClassName, "PSSetPortProperties", ex.Message);
                return false;
            }
            if (bRet != true)
            {
                Logput(eventLog, TraceLogLevel.ERROR, DllName, ClassName, "PSSetPortProperties", "SetCommState:" + ret.ToString());
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Returns all five COMMTIMEOUTS values of a port. StatusThreadLocal also calls it to save
        /// the settings it restores after each poll.
        /// </summary>
        private bool PSGetPortTimeOuts(
            PortServiceRemote.PSGetPortTimeOutsEventArgs e, 
            ref PortServiceRemote.COMMTIMEOUTS commTimeOuts)
        {
            EventTraceLog eventLog = new EventTraceLog();
            SafeFileHandle porthandle = null;
            bool bRet = false;
            bool bGetrhandle = false;
            int ret = 0;

            Monitor.Enter(DictionaryLock);
            try
            {

                LogInit(eventLog, LogLevelDictionary[e.PortHandleId]);


                bGetrhandle = GetPortHandle(e.PortHandleId, ref porthandle);
                if (!bGetrhandle)
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                Logput(eventLog, TraceLogLevel.FATAL, DllName, ClassName, "PSGetPortTimeOuts", ex.Message);
                return false;
            }
            finally
            {
                Monitor.Exit(DictionaryLock);
            }

            try
            {

                COMMTIMEOUTS timeOuts = new COMMTIMEOUTS();
                bRet = GetCommTimeouts(porthandle, ref timeOuts);
                ret = Marshal.GetLastWin32Error();

                // The fields are copied before bRet is checked, so on failure the caller's struct
                // gets whatever timeOuts holds, and false is returned.
                commTimeOuts.ReadIntervalTimeout = timeOuts.ReadIntervalTimeout;
                commTimeOuts.ReadTotalTimeoutConstant = timeOuts.ReadTotalTimeoutConstant;
                commTimeOuts.ReadTotalTimeoutMultiplier = timeOuts.ReadTotalTimeoutMultiplier;
                commTimeOuts.WriteTotalTimeoutConstant = timeOuts.WriteTotalTimeoutConstant;
                commTimeOuts.WriteTotalTimeoutMultiplier = timeOuts.WriteTotalTimeoutMultiplier;



            }
            catch (Exception ex)
            {
                ret = Marshal.GetLastWin32Error();
                Logput(eventLog, TraceLogLevel.FATAL, DllName, ClassName, "PSGetPortTimeOuts", ex.Message);
                return false;
            }

            if (bRet != true)
            {
                Logput(eventLog, TraceLogLevel.ERROR, DllName, ClassName, "PSGetPortTimeOuts", "GetCommTimeouts:" + ret.ToString());
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Replaces all five timeout values at once.
        /// </summary>
        private bool PSSetPortTimeOuts(
            PortServiceRemote.PSSetPortTimeOutsEventArgs e)
        {
            EventTraceLog eventLog = new EventTraceLog();
            SafeFileHandle porthandle = null;
            bool bRet = false;
            bool bGetrhandle = false;
            int ret = 0;

            Monitor.Enter(DictionaryLock);
            try
            {

                LogInit(eventLog, LogLevelDictionary[e.PortHandleId]);


                bGetrhandle = GetPortHandle(e.PortHandleId, ref porthandle);
                if (!bGetrhandle)
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                Logput(eventLog, TraceLogLevel.FATAL, DllName, ClassName, "PSSetPortTimeOuts", ex.Message);
                return false;
            }
            finally
            {
                Monitor.Exit(DictionaryLock);
            }

            try
            {

                COMMTIMEOUTS timeOuts = new COMMTIMEOUTS();

                timeOuts.ReadIntervalTimeout = e.RIntervalTimeout;
                timeOuts.ReadTotalTimeoutMultiplier = e.RTotalTimeoutMultiplier;
                timeOuts.ReadTotalTimeoutConstant = e.RTotalTimeoutConstant;
                timeOuts.WriteTotalTimeoutMultiplier = e.WTotalTimeoutMultiplier;
                timeOuts.WriteTotalTimeoutConstant = e.WTotalTimeoutConstant;

                bRet = SetCommTimeouts(porthandle, ref timeOuts);
                ret = Marshal.GetLastWin32Error();

            }
            catch (Exception ex)
            {
                ret = Marshal.GetLastWin32Error();
                Logput(eventLog, TraceLogLevel.FATAL, DllName, ClassName, "PSSetPortTimeOuts", ex.Message);
                return false;
            }
            // A failure with ERROR_INVALID_PARAMETER still counts as success, as in the other
            // Set*TimeOuts handlers and in WritePort. Any other failure returns false.
            if (bRet != true && ret != ERROR_INVALID_PARAMETER)
            {
                Logput(eventLog, TraceLogLevel.ERROR, DllName, ClassName, "PSSetPortTimeOuts", "SetCommTimeouts:" + ret.ToString());
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Returns only the three read timeouts and leaves the ref arguments unchanged when
        /// GetCommTimeouts fails. Its log entries carry the name PSSetReadPortTimeOuts.
        /// </summary>
        private bool PSGetReadPortTimeOuts(
            PortServiceRemote.PSGetReadPortTimeOutsEventArgs e, 
            ref uint rIntervalTimeout, 
            ref uint rTotalTimeoutMultiplier, 
            ref uint rTotalTimeoutConstant)
        {
            EventTraceLog eventLog = new EventTraceLog();
            SafeFileHandle porthandle = null;
            bool bRet = false;
            bool bGetrhandle = false;
            int ret = 0;
            COMMTIMEOUTS timeOuts = new COMMTIMEOUTS();

            Monitor.Enter(DictionaryLock);
            try
            {
                LogInit(eventLog, LogLevelDictionary[e.PortHandleId]);

                bGetrhandle = GetPortHandle(e.PortHandleId, ref porthandle);
                if (!bGetrhandle)
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                Logput(eventLog, TraceLogLevel.FATAL, DllName, ClassName, "PSSetReadPortTimeOuts", ex.Message);
                return false;
            }
            finally
            {
                Monitor.Exit(DictionaryLock);
            }

            try
            {
                bRet = GetCommTimeouts(porthandle, ref timeOuts);
                ret = Marshal.GetLastWin32Error();

            }
            catch (Exception ex)
            {
                ret = Marshal.GetLastWin32Error();
                Logput(eventLog, TraceLogLevel.FATAL, DllName, ClassName, "PSSetReadPortTimeOuts", ex.Message);
                return false;
            }
            if (bRet != true)
            {
                Logput(eventLog, TraceLogLevel.ERROR, DllName, ClassName, "PSSetReadPortTimeOuts", "SetCommTimeouts:" + ret.ToString());
                return false;
            }
            else
            {
                rIntervalTimeout = timeOuts.ReadIntervalTimeout;
                rTotalTimeoutMultiplier = timeOuts.ReadTotalTimeoutMultiplier;
                rTotalTimeoutConstant = timeOuts.ReadTotalTimeoutConstant;
                return true;
            }
        }

        /// <summary>
        /// Changes only the read timeouts. It reads the current COMMTIMEOUTS, overwrites the three
        /// read fields and writes the block back, so the write timeouts keep their values.
        /// </summary>
        private bool PSSetReadPortTimeOuts(
            PortServiceRemote.PSSetReadPortTimeOutsEventArgs e)
        {
            EventTraceLog eventLog = new EventTraceLog();
            SafeFileHandle porthandle = null;
            bool bRet = false;
            bool bGetrhandle = false;
            int ret = 0;
            COMMTIMEOUTS timeOuts = new COMMTIMEOUTS();

            Monitor.Enter(DictionaryLock);
            try
            {

                LogInit(eventLog, LogLevelDictionary[e.PortHandleId]);

                bGetrhandle = GetPortHandle(e.PortHandleId, ref porthandle);
                if (!bGetrhandle)
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                Logput(eventLog, TraceLogLevel.FATAL, DllName, ClassName, "PSSetReadPortTimeOuts", ex.Message);
                return false;
            }
            finally
            {
                Monitor.Exit(DictionaryLock);
            }

            try
            {
                bRet = GetCommTimeouts(porthandle, ref timeOuts);
                ret = Marshal.GetLastWin32Error();
            }
            catch (Exception ex)
            {
                ret = Marshal.GetLastWin32Error();
                Logput(eventLog, TraceLogLevel.FATAL, DllName, ClassName, "PSSetReadPortTimeOuts", ex.Message);
                return false;
            }
            if (bRet != true)
            {
                Logput(eventLog, TraceLogLevel.ERROR, DllName, ClassName, "PSSetReadPortTimeOuts", "GetCommTimeouts:" + ret.ToString());
                return false;
            }

            try
            {
                timeOuts.ReadIntervalTimeout = e.RIntervalTimeout;
                timeOuts.ReadTotalTimeoutMultiplier = e.RTotalTimeoutMultiplier;
                timeOuts.ReadTotalTimeoutConstant = e.RTotalTimeoutConstant;

                bRet = SetCommTimeouts(porthandle, ref timeOuts);
                ret = Marshal.GetLastWin32Error();

            }
            catch (Exception ex)
            {
                ret = Marshal.GetLastWin32Error();
                Logput(eventLog, TraceLogLevel.FATAL, DllName, ClassName, "PSSetReadPortTimeOuts", ex.Message);
                return false;
            }
            if (bRet != true && ret != ERROR_INVALID_PARAMETER)
            {
                Logput(eventLog, TraceLogLevel.ERROR, DllName, ClassName, "PSSetReadPortTimeOuts", "SetCommTimeouts:" + ret.ToString());
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Counterpart to PSSetReadPortTimeOuts that changes only the two write timeouts, using the
        /// same read-modify-write.
        /// </summary>
        private bool PSSetWritePortTimeOuts(
            PortServiceRemote.PSSetWritePortTimeOutsEventArgs e)
        {
            EventTraceLog eventLog = new EventTraceLog();
            SafeFileHandle porthandle = null;
            bool bRet = false;
            bool bGetrhandle = false;
            int ret = 0;
            COMMTIMEOUTS timeOuts = new COMMTIMEOUTS();

            Monitor.Enter(DictionaryLock);
            try
            {

                LogInit(eventLog, LogLevelDictionary[e.PortHandleId]);

                bGetrhandle = GetPortHandle(e.PortHandleId, ref porthandle);
                if (!bGetrhandle)
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                Logput(eventLog, TraceLogLevel.FATAL, DllName, ClassName, "PSSetWritePortTimeOuts", ex.Message);
                return false;
            }
            finally
            {
                Monitor.Exit(DictionaryLock);
            }

            try
            {
                bRet = GetCommTimeouts(porthandle, ref timeOuts);
                ret = Marshal.GetLastWin32Error();
            }
            catch (Exception ex)
            {
                ret = Marshal.GetLastWin32Error();
                Logput(eventLog, TraceLogLevel.FATAL, DllName, ClassName, "PSSetWritePortTimeOuts", ex.Message);
                return false;
            }
            if (bRet != true)
            {
                Logput(eventLog, TraceLogLevel.ERROR, DllName, ClassName, "PSSetWritePortTimeOuts", "GetCommTimeouts:" + ret.ToString());
                return false;
            }

            try
            {
                
                timeOuts.WriteTotalTimeoutMultiplier = e.WTotalTimeoutMultiplier;
                timeOuts.WriteTotalTimeoutConstant = e.WTotalTimeoutConstant;

                bRet = SetCommTimeouts(porthandle, ref timeOuts);
                ret = Marshal.GetLastWin32Error();

            }
            catch (Exception ex)
            {
                ret = Marshal.GetLastWin32Error();
                Logput(eventLog, TraceLogLevel.FATAL, DllName, ClassName, "PSSetWritePortTimeOuts", ex.Message);
                return false;
            }
            if (bRet != true && ret != ERROR_INVALID_PARAMETER)
            {
                Logput(eventLog, TraceLogLevel.ERROR, DllName, ClassName, "PSSetWritePortTimeOuts", "SetCommTimeouts:" + ret.ToString());
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Starts an overlapped read on a USB handle into the id's unmanaged 64-byte buffer and
        /// returns at once. ReadFile then usually fails with ERROR_IO_PENDING, which is returned as
        /// it is. No data reaches readBuffer here; PSUsbGetOverlappedReadResult copies it once the
        /// read completes. The lock is held for the whole call.
        /// </summary>
        private int PSUsbReadPort(
            PortServiceRemote.PSUsbReadPortEventArgs e, 
            ref byte[] readBuffer, 
            ref UInt32 numberOfBytesRead)
        {

            EventTraceLog eventLog = new EventTraceLog();
            SafeFileHandle portHandle = null;
            bool bRet = false;
            bool bGetrhandle = false;
            int ret = 0;

            if (readBuffer == null)
            {
                return ERROR_GEN_FAILURE;
            }

            Monitor.Enter(DictionaryLock);
            try
            {
                try
                {
                    try
                    {
                        LogInit(eventLog, LogLevelDictionary[e.PortHandleId]);

                        bGetrhandle = GetPortHandle(e.PortHandleId, ref portHandle);
                        if (!bGetrhandle)
                        {
                            return ERROR_INVALID_HANDLE;
                        }
                    }
                    catch (Exception ex)
                    {
                        Logput(eventLog, TraceLogLevel.FATAL, DllName, ClassName, "PSUsbReadPort", ex.Message);
                        return ERROR_INVALID_HANDLE;
                    }

                    try
                    {
                        // The OVERLAPPED block and buffer are zeroed before reuse. Win32 does not
                        // allow reusing the block while an earlier read on it is still pending, so
                        // callers collect the previous result first, as USBReadPort does.
                        // NumberOfBytesToRead must not exceed CHUNKSIZE, the buffer's size.
                        ZeroMemory(ReadOverlappedDictionary[e.PortHandleId], (IntPtr)(Marshal.SizeOf(typeof(NativeOverlapped))));
                        ZeroMemory(ReadBufferDictionary[e.PortHandleId], (IntPtr)CHUNKSIZE);
                        bRet = ReadFileOverlapped(portHandle, ReadBufferDictionary[e.PortHandleId], e.NumberOfBytesToRead, out numberOfBytesRead, ReadOverlappedDictionary[e.PortHandleId]);
                        ret = Marshal.GetLastWin32Error();
                    }
                    catch (Exception ex)
                    {
                        Logput(eventLog, TraceLogLevel.FATAL, DllName, ClassName, "PSUsbReadPort", ex.Message);
                        return ERROR_INVALID_HANDLE;
                    }
                }
                catch (Exception ex)
                {
                    Logput(eventLog, TraceLogLevel.FATAL, DllName, ClassName, "PSUsbReadPort", ex.Message);
                    return ERROR_INVALID_HANDLE;
                }
            }
            finally
            {
                Monitor.Exit(DictionaryLock);
            }
            // A synchronous completion returns 0, and numberOfBytesRead then already holds the
            // count.
            if (bRet != true)
            {
                return ret;
            }

            return 0;

        }

        /// <summary>
        /// Writes up to 513 bytes to a USB handle with overlapped I/O and polls for completion
        /// within e.WriteTimeout milliseconds, measured from entry. It first waits for the id's
        /// previous overlapped write to finish, since every write shares one OVERLAPPED block and
        /// buffer. It then copies the data into the unmanaged buffer, starts the write and polls
        /// GetOverlappedResult every millisecond. Returns 0, ERROR_TIMEOUT or a Win32 error; the
        /// lock stays held for the whole call, including the polling.
        /// </summary>
        private int PSUsbWritePort(
            PortServiceRemote.PSUsbWritePortEventArgs e, 
            ref uint numberOfBytesWrite)
        {

            EventTraceLog eventLog = new EventTraceLog();
            SafeFileHandle portHandle = null;
            bool bRet = false;
            bool bGetrhandle = false;
            int ret = 0;
            int lastError = 0;
            uint numberOfBytesTransferred = 0;
            Stopwatch sw = new Stopwatch();

            sw.Start();

            if (e.WriteBuffer == null) 
            {
                return ERROR_GEN_FAILURE;
            }

            Monitor.Enter(DictionaryLock);
            try
            {
                try
                {
                    try
                    {

                        LogInit(eventLog, LogLevelDictionary[e.PortHandleId]);

                        bGetrhandle = GetPortHandle(e.PortHandleId, ref portHandle);
                        if (!bGetrhandle)
                        {
                            return ERROR_INVALID_HANDLE;
                        }
                    }
                    catch (Exception ex)
                    {
                        Logput(eventLog, TraceLogLevel.FATAL, DllName, ClassName, "PSUsbWritePort", ex.Message);
                        Logput(eventLog, TraceLogLevel.FATAL, DllName, ClassName, "PSUsbWritePort", ex.StackTrace);
                        return ERROR_INVALID_HANDLE;
                    }

                    // Drain loop: 0 means the last write is done, ERROR_IO_INCOMPLETE or
                    // ERROR_IO_DEVICE mean keep waiting, and any other code is returned. This loop
                    // spins without sleeping.
                    while (true)
                    {
                        ret = PSUsbGetOverlappedWriteResult(
                                new PortServiceRemote.PSUsbGetOverlappedWriteResultEventArgs(e.PortHandleId, false),
                                ref numberOfBytesTransferred);
                        if (ret == 0)
                        {
                            break;
                        }
                        else
                        {
                            if (ret != ERROR_IO_DEVICE && ret != ERROR_IO_INCOMPLETE)
                            {
                                return ret;
                            }
                        }
                        // Example: with WriteTimeout 1000 and 300 ms spent draining, about 700 ms
                        // are left for the new write, because both loops read the same stopwatch.
                        if (sw.ElapsedMilliseconds >= e.WriteTimeout)
                        {
                            return ERROR_TIMEOUT;
                        }
                    }

                    try
                    {
                        // The unmanaged buffer is 513 bytes (BlockSize + 1), and Marshal.Copy does
                        // not check the unmanaged side, so NumberOfBytesToWrite must not exceed
                        // 513.
                        ZeroMemory(WriteBufferDictionary[e.PortHandleId], (IntPtr)(BlockSize + 1));
                        Marshal.Copy(e.WriteBuffer, 0, WriteBufferDictionary[e.PortHandleId], (int)e.NumberOfBytesToWrite);
                        ZeroMemory(WriteOverlappedDictionary[e.PortHandleId], (IntPtr)(Marshal.SizeOf(typeof(NativeOverlapped))));
                        bRet = WriteFileOverlapped(
                                portHandle,
                                WriteBufferDictionary[e.PortHandleId],
                                e.NumberOfBytesToWrite,
                                out numberOfBytesWrite,
                                WriteOverlappedDictionary[e.PortHandleId]);
                        lastError = Marshal.GetLastWin32Error();
                    }
                    catch (Exception ex)
                    {
                        Logput(eventLog, TraceLogLevel.FATAL, DllName, ClassName, "PSUsbWritePort", ex.Message);
                        Logput(eventLog, TraceLogLevel.FATAL, DllName, ClassName, "PSUsbWritePort", ex.StackTrace);
                        return ERROR_INVALID_HANDLE;
                    }
                    

                    if (!bRet)
                    {
                        ret = lastError;
                    }
                    else
                    {
                        ret = 0;
                    }

                    switch (ret)
                    {
                        case 0:
                            numberOfBytesWrite = numberOfBytesTransferred;
                            break;
                        // Pending: poll until done. Each incomplete round leaves ret as
                        // ERROR_TIMEOUT, so running out of time returns that code. If the budget
                        // is already spent on entry, the loop body never runs and ERROR_IO_PENDING
                        // is returned.
                        case ERROR_IO_PENDING:
                            while (sw.ElapsedMilliseconds < e.WriteTimeout)
                            {
                                numberOfBytesTransferred = 0;
                                ret = PSUsbGetOverlappedWriteResult(
                                        new PortServiceRemote.PSUsbGetOverlappedWriteResultEventArgs(e.PortHandleId, false),
                                        ref numberOfBytesTransferred);
                                if (ret == 0)
                                {
                                    break;
                                }
                                else
                                {
                                    switch (ret)
                                    {
                                        case ERROR_IO_INCOMPLETE:
                                        case ERROR_IO_DEVICE:
                                            break;
                                        default:
                                            Logput(eventLog, TraceLogLevel.ERROR, DllName, ClassName, "PSUsbWritePort", "Result=" + ret.ToString());
                                            return ret;
                                    }
                                    ret = ERROR_TIMEOUT;
                                }
                                Thread.Sleep(1);
                            }

                            numberOfBytesWrite = numberOfBytesTransferred;
                            break;

                        // Any other immediate failure is logged and returned unchanged.
                        default:
                            Logput(eventLog, TraceLogLevel.ERROR, DllName, ClassName, "PSUsbWritePort", "Result=" + ret.ToString());
                            break;
                    }

                    Logput(eventLog, TraceLogLevel.INFO, DllName, ClassName, "PSUsbWritePort", "numberOfBytesWrite:" + numberOfBytesWrite);

                    return ret;
                }
                catch (Exception ex)
                {
                    Logput(eventLog, TraceLogLevel.FATAL, DllName, ClassName, "PSUsbWritePort", ex.Message);
                    Logput(eventLog, TraceLogLevel.FATAL, DllName, ClassName, "PSUsbWritePort", ex.StackTrace);
                    return ERROR_INVALID_HANDLE;
                }
            }
            finally
            {
                Monitor.Exit(DictionaryLock);
            }

        }

        /// <summary>
        /// Collects the result of the read started by PSUsbReadPort; e.Wait chooses between
        /// blocking and an immediate check. While the read is still pending it returns
        /// ERROR_IO_INCOMPLETE. On completion it copies the received bytes from the unmanaged
        /// buffer into readBuffer and runs AnalyzeResponse with flagPower -1, so the id's status
        /// word follows the data.
        /// </summary>
        private int PSUsbGetOverlappedReadResult(
            PortServiceRemote.PSUsbGetOverlappedReadResultEventArgs e, 
            ref byte[] readBuffer, 
            ref UInt32 numberOfBytesTransferred)
        {
            EventTraceLog eventLog = new EventTraceLog();
            SafeFileHandle portHandle = null;
            bool bRet = false;
            bool bGetrhandle = false;
            int ret = 0;

            Monitor.Enter(DictionaryLock);
            try
            {
                try
                {
                    try {
                        LogInit(eventLog, LogLevelDictionary[e.PortHandleId]);

                        bGetrhandle = GetPortHandle(e.PortHandleId, ref portHandle);
                        if (!bGetrhandle)
                        {
                            return ERROR_INVALID_HANDLE;
                        }
                    }
                    catch (Exception ex)
                    {
                        Logput(eventLog, TraceLogLevel.FATAL, DllName, ClassName, "PSUsbGetOverlappedReadResult", ex.Message);
                        Logput(eventLog, TraceLogLevel.INFO, DllName, ClassName, "PSUsbGetOverlappedReadResult", ex.StackTrace);
                        return ERROR_INVALID_HANDLE;
                    }
                    try
                    {
                        // A closed handle is rejected here, because GetPortHandle tests only
                        // IsInvalid.
                        if (portHandle.IsInvalid || portHandle.IsClosed)
                        {
                            return ERROR_INVALID_HANDLE;
                        }
                        // With e.Wait true, GetOverlappedResult blocks until the read finishes and
                        // the lock stays held meanwhile. USBReadPort passes false and polls
                        // instead.
                        bRet = GetOverlappedResult(portHandle, ReadOverlappedDictionary[e.PortHandleId], out numberOfBytesTransferred, e.Wait);
                        ret = Marshal.GetLastWin32Error();
                    }
                    catch (Exception ex)
                    {
                        Logput(eventLog, TraceLogLevel.FATAL, DllName, ClassName, "PSUsbGetOverlappedReadResult", ex.Message);
                        Logput(eventLog, TraceLogLevel.INFO, DllName, ClassName, "PSUsbGetOverlappedReadResult", ex.StackTrace);
                        return ERROR_INVALID_HANDLE;
                    }
                    if (!bRet)
                    {
                        return ret;
                    }

                    // Marshal.Copy throws if readBuffer is shorter than the transferred count, and
                    // the outer catch then returns ERROR_INVALID_HANDLE.
                    Marshal.Copy(ReadBufferDictionary[e.PortHandleId], readBuffer, 0, (int)numberOfBytesTransferred);

                    int power = -1;
                    AnalyzeResponse(readBuffer, numberOfBytesTransferred, ref power, e.PortHandleId);
                    return 0;
                }
                catch (Exception ex)
                {
                    Logput(eventLog, TraceLogLevel.FATAL, DllName, ClassName, "PSUsbGetOverlappedReadResult", ex.Message);
                    Logput(eventLog, TraceLogLevel.INFO, DllName, ClassName, "PSUsbGetOverlappedReadResult", ex.StackTrace);
                    return ERROR_INVALID_HANDLE;
                }
            }
            finally
            {
                Monitor.Exit(DictionaryLock);
            }
        }

        /// <summary>
        /// Reports the state of the id's last overlapped write without copying data: 0 when done,
        /// with numberOfBytesTransferred set, or a Win32 error such as ERROR_IO_INCOMPLETE. It
        /// takes no lock itself; its calls from PSUsbWritePort run with DictionaryLock already
        /// held.
        /// </summary>
        private int PSUsbGetOverlappedWriteResult(
            PortServiceRemote.PSUsbGetOverlappedWriteResultEventArgs e, 
            ref uint numberOfBytesTransferred)
        {

            EventTraceLog eventLog = new EventTraceLog();
            SafeFileHandle portHandle = null;
            bool bRet = false;
            bool bGetrhandle = false;
            int ret = 0;
            try
            {
                LogInit(eventLog, LogLevelDictionary[e.PortHandleId]);
                bGetrhandle = GetPortHandle(e.PortHandleId, ref portHandle);
                if (!bGetrhandle)
                {
                    return ERROR_INVALID_HANDLE;
                }
            }
            catch (Exception ex)
            {
                Logput(eventLog, TraceLogLevel.FATAL, DllName, ClassName, "PSUsbGetOverlappedWriteResult", ex.Message);
                return ERROR_INVALID_HANDLE;
            }
            try
            {
                if (portHandle.IsInvalid || portHandle.IsClosed)
                {
                    return ERROR_INVALID_HANDLE;
                }
                // Uses the write OVERLAPPED block, the same one PSUsbWritePort passes to
                // WriteFileOverlapped.
                bRet = GetOverlappedResult(portHandle, WriteOverlappedDictionary[e.PortHandleId], out numberOfBytesTransferred, e.Wait);
                ret = Marshal.GetLastWin32Error();
            }
            catch (Exception ex)
            {
                Logput(eventLog, TraceLogLevel.FATAL, DllName, ClassName, "PSUsbGetOverlappedWriteResult", ex.Message);
                Logput(eventLog, TraceLogLevel.FATAL, DllName, ClassName, "PSUsbGetOverlappedWriteResult", ex.StackTrace);
                return ERROR_INVALID_HANDLE;
            }
            if (!bRet)
            {
                return ret;
            }
            return 0;
        }

        /// <summary>
        /// Registers a TCP socket for an address and port under a handle id, the network
        /// counterpart of PSOpenPort. The socket is only created here; PSNetConnectSocket connects
        /// it later from the name in NameDictionary. Later opens of the same address and port share
        /// the id and raise the counts. With ReOpenFlg the socket is shut down, closed and replaced
        /// by a new unconnected one under the same id.
        /// </summary>
        private int PSNetOpenSocket(
            PortServiceRemote.PSNetOpenSocketEventArgs e, 
            ref IntPtr socketHandleId)
        {
    
            EventTraceLog eventLog = new EventTraceLog();
            LogInit(eventLog, e.Loglevel);
            
            Socket sock = null;
            IntPtr pexistsSocketHandleId = IntPtr.Zero;
            int ret = 0;
            string name = string.Empty;
            Dictionary<IntPtr, Int32> processIdTable = null;
            
            Monitor.Enter(DictionaryLock);
            try
            {

                name = e.IPAddress + "_" + e.PortNo.ToString();
                if (!IdDictionary.ContainsKey(name))
                {
                    if (HandleDictionary.Count == Int32.MaxValue)
                    {
                       Logput(eventLog, TraceLogLevel.ERROR, DllName, ClassName, "PSNetOpenSocket", "PortAccessCount==MaxValue");
                       return ERROR_INVALID_HANDLE;
                    }

                    try
                    {
                        // ProtocolType.IP lets the stack choose the default protocol for a stream
                        // socket, which is TCP.
                        sock = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.IP);
                    }
                    catch (SocketException ex)
                    {
                        Logput(eventLog, TraceLogLevel.FATAL, DllName, ClassName, "PSNetOpenSocket", ex.Message);
                        ret = ex.ErrorCode;
                        return ret;
                    }
                    catch (Exception ex)
                    {
                        Logput(eventLog, TraceLogLevel.FATAL, DllName, ClassName, "PSNetOpenSocket", ex.Message);
                        return ERROR_INVALID_HANDLE;
                    }

                    pexistsSocketHandleId = GetHandleId();
                    HandleDictionary.Add(pexistsSocketHandleId, sock);
                    NameDictionary.Add(pexistsSocketHandleId, name);
                    IdDictionary.Add(name, pexistsSocketHandleId);
                    AccessDictionary.Add(pexistsSocketHandleId, 1);
                    // Sockets need no OVERLAPPED blocks or USB buffers; the zero entries keep the
                    // removal code on close aligned with ports. No status thread is created yet;
                    // PSStartStatusThreadNet adds one.
                    ReadOverlappedDictionary.Add(pexistsSocketHandleId, IntPtr.Zero);
                    WriteOverlappedDictionary.Add(pexistsSocketHandleId, IntPtr.Zero);
                    LogLevelDictionary.Add(pexistsSocketHandleId, e.Loglevel);

                    StatusThreadTerminatingDictionary.Add(pexistsSocketHandleId, new AutoResetEvent(false));
                    TerminateStatusThreadDictionary.Add(pexistsSocketHandleId, new AutoResetEvent(false));
                    StatusResponseDictionary.Add(pexistsSocketHandleId, new byte[CHUNKSIZE]);
                    StatusResponseSizeDictionary.Add(pexistsSocketHandleId, 0);
                    StatusReadErrorDictionary.Add(pexistsSocketHandleId, 0);
                    StatusWriteErrorDictionary.Add(pexistsSocketHandleId, 0);

                    if (ProcessIdDictionary.ContainsKey(e.ProcessId))
                    {
                        processIdTable = (Dictionary<IntPtr, Int32>)ProcessIdDictionary[e.ProcessId];
                        if (!processIdTable.ContainsKey(pexistsSocketHandleId))
                        {
                            processIdTable.Add(pexistsSocketHandleId, 1);
                        }
                        else
                        {
                            processIdTable[pexistsSocketHandleId]++;
                        }
                        ProcessIdDictionary[e.ProcessId] = processIdTable;
                    }
                    else
                    {
                        processIdTable = new Dictionary<IntPtr, Int32>();
                        processIdTable.Add(pexistsSocketHandleId, 1);
                        ProcessIdDictionary.Add(e.ProcessId, processIdTable);
                    }

                    ASBDataDictionary.Add(pexistsSocketHandleId, 0);
                    
                    socketHandleId = pexistsSocketHandleId;
                }
                else
                {
                    // Existing socket name: the same reference counting as in PSOpenPort.
                    if (e.ReOpenFlg == false)
                    {
                        AccessDictionary[IdDictionary[name]]++;
                        if (ProcessIdDictionary.ContainsKey(e.ProcessId))
                        {
                            processIdTable = (Dictionary<IntPtr, Int32>)ProcessIdDictionary[e.ProcessId];
                            if (!processIdTable.ContainsKey(IdDictionary[name]))
                            {
                                processIdTable.Add(IdDictionary[name], 1);
                            }
                            else
                            {
                                processIdTable[IdDictionary[name]]++;
                            }
                            ProcessIdDictionary[e.ProcessId] = processIdTable;
                        }
                        else
                        {
                            processIdTable = new Dictionary<IntPtr, Int32>();
                            processIdTable.Add(IdDictionary[name], 1);
                            ProcessIdDictionary.Add(e.ProcessId, processIdTable);
                        }
                        socketHandleId = IdDictionary[name];
                    }
                    else
                    {
                        // Shutdown throws for a socket that is not connected, and the outer catch
                        // then returns ERROR_INVALID_HANDLE.
                        sock = HandleDictionary[IdDictionary[name]] as Socket;

                        if (sock != null)
                        {
                            sock.Shutdown(SocketShutdown.Both);
                            sock.Close();
                        }

                        try
                        {
                            sock = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.IP);
                        }
                        catch (SocketException ex)
                        {
                            ret = ex.ErrorCode;
                            Logput(eventLog, TraceLogLevel.FATAL, DllName, ClassName, "PSNetOpenSocket", ex.Message);
                            return ret;
                        }
                        catch (Exception ex)
                        {
                            Logput(eventLog, TraceLogLevel.FATAL, DllName, ClassName, "PSNetOpenSocket", ex.Message);
                            return ERROR_INVALID_HANDLE;
                        }

                        HandleDictionary[IdDictionary[name]] = sock;
                        
                        socketHandleId = IdDictionary[name];
                    }
                }
            }
            catch (Exception ex)
            {
                Logput(eventLog, TraceLogLevel.FATAL, DllName, ClassName, "PSNetOpenSocket", ex.Message);
                return ERROR_INVALID_HANDLE;
            }
            finally
            {
                Monitor.Exit(DictionaryLock);
            }

            return 0;
        }

        /// <summary>
        /// Connects the socket of an id to the address and port encoded in its name, unless it is
        /// already connected. Returns 0, the Winsock error code of a SocketException, or
        /// ERROR_INVALID_HANDLE for any other failure, including a name that does not parse.
        /// </summary>
        private int PSNetConnectSocket(
            PortServiceRemote.PSNetConnectSocketEventArgs e)
        {

            EventTraceLog eventLog = new EventTraceLog();
            Socket sock = null;
            bool bGetshandle = false;
            string sName = string.Empty;
            string ipAdd = string.Empty;
            string ipPort = string.Empty;
            byte[] ipAddArray = new byte[4];

            Monitor.Enter(DictionaryLock);
            try
            {
                LogInit(eventLog, LogLevelDictionary[e.SocketHandleId]);

                bGetshandle = GetSocketHandle(e.SocketHandleId, ref sock);
                if (!bGetshandle)
                {
                    return ERROR_INVALID_HANDLE;
                }

                sName = NameDictionary[e.SocketHandleId];

            }
            catch (Exception ex)
            {
                Logput(eventLog, TraceLogLevel.FATAL, DllName, ClassName, "PSNetConnectSocket", ex.Message);
                return ERROR_INVALID_HANDLE;
            }
            finally
            {
                Monitor.Exit(DictionaryLock);
            }

            try
            {
                Logput(eventLog, TraceLogLevel.INFO, DllName, ClassName, "PSNetConnectSocket", "iPAddressAndPortNo:" + sName);
                ipAdd = sName.Split('_')[0];
                ipPort = sName.Split('_')[1];
                ipAddArray[0] = byte.Parse(ipAdd.Split('.')[0]);
                ipAddArray[1] = byte.Parse(ipAdd.Split('.')[1]);
                ipAddArray[2] = byte.Parse(ipAdd.Split('.')[2]);
                ipAddArray[3] = byte.Parse(ipAdd.Split('.')[3]);

                IPEndPoint ep = new IPEndPoint(
                                new IPAddress(ipAddArray),
                                  Int32.Parse(ipPort)
                              );

                if (sock.Connected != true)
                {
                    // Connect blocks until the connection succeeds or fails; the lock is not held
                    // meanwhile.
                    sock.Connect(ep);
                }
            }
            catch (SocketException ex)
            {
                return ex.ErrorCode;
            }
            catch (Exception ex)
            {
                Logput(eventLog, TraceLogLevel.FATAL, DllName, ClassName, "PSNetConnectSocket", ex.Message);
                return ERROR_INVALID_HANDLE;
            }
            return 0;


        }

        /// <summary>
        /// Turns on OutOfBandInline so urgent data arrives in the normal receive stream. Returns 0
        /// or an error code, as PSNetConnectSocket does.
        /// </summary>
        private int PSNetSetSocketOption(
            PortServiceRemote.PSNetSetSocketOptionEventArgs e)
        {

            EventTraceLog eventLog = new EventTraceLog();
            Socket sock = null;
            bool bGetshandle = false;

            Monitor.Enter(DictionaryLock);
            try
            {

                LogInit(eventLog, LogLevelDictionary[e.SocketHandleId]);

                bGetshandle = GetSocketHandle(e.SocketHandleId, ref sock);
                if (!bGetshandle)
                {
                    return ERROR_INVALID_HANDLE;
                }

            }
            catch (Exception ex)
            {
                Logput(eventLog, TraceLogLevel.FATAL, DllName, ClassName, "PSNetSetSocketOption", ex.Message);
                return ERROR_INVALID_HANDLE;
            }
            finally
            {
                Monitor.Exit(DictionaryLock);
            }

            try
            {
                sock.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.OutOfBandInline, true);
            }
            catch (SocketException ex)
            {
                Logput(eventLog, TraceLogLevel.FATAL, DllName, ClassName, "PSNetSetSocketOption", ex.Message);
                return ex.ErrorCode;
            }
            catch (Exception ex)
            {
                Logput(eventLog, TraceLogLevel.FATAL, DllName, ClassName, "PSNetSetSocketOption", ex.Message);
                return ERROR_INVALID_HANDLE;
            }

            return 0;
        }

        /// <summary>
        /// Waits up to e.ReadTimeout milliseconds for data, then receives at most
        /// NumberOfBytesToRead bytes into readBuffer. No data in time is not an error: the call
        /// returns 0 with numberOfBytesRead 0. Received bytes go through AnalyzeResponse with
        /// flagPower -1 to update the id's status word. A failing Receive is reported as
        /// ERROR_DEVICE_NOT_CONNECTED.
        /// </summary>
        private int PSNetReadSocket(
            PortServiceRemote.PSNetReadSocketEventArgs e, 
            ref byte[] readBuffer, 
            ref UInt32 numberOfBytesRead)
        {
            
            EventTraceLog eventLog = new EventTraceLog();
            Socket sock = null;
            bool bGetshandle = false;
            bool canRead = false;
            int read = (int)e.NumberOfBytesToRead;

            if (readBuffer == null)
            {
                return ERROR_GEN_FAILURE;
            }

            Monitor.Enter(DictionaryLock);
            try
            {

                LogInit(eventLog, LogLevelDictionary[e.SocketHandleId]);

                bGetshandle = GetSocketHandle(e.SocketHandleId, ref sock);
                if (!bGetshandle)
                {
                    return ERROR_INVALID_HANDLE;
                }
            }
            catch (Exception ex)
            {
                Logput(eventLog, TraceLogLevel.FATAL, DllName, ClassName, "PSNetReadSocket", ex.Message);
                return ERROR_INVALID_HANDLE;
            }
            finally
            {
                Monitor.Exit(DictionaryLock);
            }

            try
            {
                // Poll takes microseconds and PingInterval is 1000, so this turns milliseconds
                // into microseconds. ReadTimeout 666 waits 666,000 µs, about 0.67 s; 0 checks
                // without waiting.
                canRead = sock.Poll(e.ReadTimeout * PingInterval, SelectMode.SelectRead);
            }
            catch (SocketException ex)
            {
                Logput(eventLog, TraceLogLevel.FATAL, DllName, ClassName, "PSNetReadSocket", ex.Message);
                Logput(eventLog, TraceLogLevel.FATAL, DllName, ClassName, "PSNetReadSocket", ex.StackTrace);
                return ex.ErrorCode;
            }
            catch (Exception ex)
            {
                Logput(eventLog, TraceLogLevel.FATAL, DllName, ClassName, "PSNetReadSocket", ex.Message);
                Logput(eventLog, TraceLogLevel.FATAL, DllName, ClassName, "PSNetReadSocket", ex.StackTrace);
                return ERROR_INVALID_HANDLE;
            }
            if (canRead != true)
            {
                numberOfBytesRead = 0;
                return 0;
            }

            try
            {
                // Receive fills the array from index 0 and throws if read exceeds its length. A
                // closed connection makes Poll succeed and Receive return 0, which skips the
                // analysis.
                numberOfBytesRead = (uint)sock.Receive(readBuffer, read, SocketFlags.None);

                Logput(eventLog, TraceLogLevel.INFO, DllName, ClassName, "PSNetReadSocket", "numberOfBytesRead:" + numberOfBytesRead.ToString());

                if (0 < numberOfBytesRead)
                {
                    Monitor.Enter(DictionaryLock);
                    try
                    {
                        int power = -1;
                        AnalyzeResponse(readBuffer, numberOfBytesRead, ref power, e.SocketHandleId);
                    }
                    catch (Exception ex)
                    {
                        Logput(eventLog, TraceLogLevel.FATAL, DllName, ClassName, "PSNetReadSocket", ex.Message);
                    }
                    finally
                    {
                        Monitor.Exit(DictionaryLock);
                    }
                }
            }
            catch (Exception ex)
            {
                Logput(eventLog, TraceLogLevel.FATAL, DllName, ClassName, "PSNetReadSocket", ex.Message);
                Logput(eventLog, TraceLogLevel.FATAL, DllName, ClassName, "PSNetReadSocket", ex.StackTrace);
                return ERROR_DEVICE_NOT_CONNECTED;
            }

            return 0;
        }

        /// <summary>
        /// Sends the buffer in chunks of at most 1024 bytes, waiting for the socket to be writable
        /// before each chunk. Returns 0, an error code, or ERROR_TIMEOUT when no byte is accepted
        /// for longer than WriteTimeout milliseconds since the last progress. numberOfBytesWrite
        /// gets the bytes actually sent, even on error.
        /// </summary>
        private int PSNetWriteSocket(
            PortServiceRemote.PSNetWriteSocketEventArgs e, 
            ref UInt32 numberOfBytesWrite)
        {
            EventTraceLog eventLog = new EventTraceLog();
            int ret = 0;
            Socket sock = null;
            bool bGetshandle = false;
            uint buffLen = e.NumberOfBytesToWrite;
            int chunk = 0;
            int writeLen = 0;
            uint retLen = 0;
            int offset = 0;
            bool selectRet = false;
            SocketError socketError = SocketError.Success;
            Stopwatch sw = new Stopwatch();

            sw.Start();

            if (e.WriteBuffer == null) 
            {
                return ERROR_GEN_FAILURE;
            }


            Monitor.Enter(DictionaryLock);
            try
            {
                LogInit(eventLog, LogLevelDictionary[e.SocketHandleId]);

                bGetshandle = GetSocketHandle(e.SocketHandleId, ref sock);
                if (!bGetshandle)
                {
                    return ERROR_INVALID_HANDLE;
                }
            }
            catch (Exception ex)
            {
                Logput(eventLog, TraceLogLevel.FATAL, DllName, ClassName, "PSNetWriteSocket", ex.Message);
                return ERROR_INVALID_HANDLE;
            }
            finally
            {
                Monitor.Exit(DictionaryLock);
            }

            // Example: 2500 bytes go out as 1024, 1024 and 452 if each Send takes its whole chunk.
            // A partial Send advances offset by the bytes taken, and the next chunk starts there.
            while (0 < buffLen)
            {
                if (buffLen < SOCK_BUF_SIZE)
                {
                    chunk = (int)buffLen;
                }
                else
                {
                    chunk = SOCK_BUF_SIZE;
                }
                try
                {
                    // 500,000,000 µs is 500 seconds. A socket that is not writable within that
                    // time ends the write with ERROR_DEVICE_NOT_CONNECTED.
                    selectRet = sock.Poll(500000000, SelectMode.SelectWrite);
                }
                catch (SocketException ex)
                {
                    Logput(eventLog, TraceLogLevel.FATAL, DllName, ClassName, "PSNetWriteSocket", ex.Message);
                    ret = ex.ErrorCode;
                    break;
                }
                catch (Exception ex)
                {
                    Logput(eventLog, TraceLogLevel.FATAL, DllName, ClassName, "PSNetWriteSocket", ex.Message);
                    ret = ERROR_INVALID_HANDLE;
                    break;
                }
                if (selectRet != true)
                {
                    Logput(eventLog, TraceLogLevel.FATAL, DllName, ClassName, "PSNetWriteSocket", "Poll Error");
                    ret = ERROR_DEVICE_NOT_CONNECTED;
                    break;
                }

                try
                {
                    writeLen = sock.Send(e.WriteBuffer, offset, chunk, SocketFlags.None, out socketError);
                }
                catch (SocketException ex)
                {
                    Logput(eventLog, TraceLogLevel.FATAL, DllName, ClassName, "PSNetWriteSocket", ex.Message);
                    ret = ex.ErrorCode;
                    break;
                }
                catch (Exception ex)
                {
                    Logput(eventLog, TraceLogLevel.FATAL, DllName, ClassName, "PSNetWriteSocket", ex.Message);
                    ret = ERROR_INVALID_HANDLE;
                    break;
                }

                // Send with an out SocketError reports failures there instead of throwing, and any
                // such error ends the write as ERROR_DEVICE_NOT_CONNECTED.
                if (socketError != SocketError.Success)
                {
                    Logput(eventLog, TraceLogLevel.FATAL, DllName, ClassName, "PSNetWriteSocket", "socketError:" + Enum.GetName(typeof(SocketError), socketError));
                    ret = ERROR_DEVICE_NOT_CONNECTED;
                    break;
                }

                // A zero-byte send retries the same chunk until WriteTimeout has passed since the
                // last progress.
                if (writeLen == 0)
                {
                    if (sw.ElapsedMilliseconds > (long)(e.WriteTimeout))
                    {
                        ret = ERROR_TIMEOUT;
                        break;
                    }
                    else
                    {
                        continue;
                    }
                }

                // Progress restarts the stall timer, so WriteTimeout limits each stall, not the
                // whole transfer.
                sw.Reset();
                sw.Start();

                offset += writeLen;
                buffLen -= (uint)writeLen;
                retLen += (uint)writeLen;

            }
            sw.Stop();
            numberOfBytesWrite = retLen;
            return ret;

        }

        /// <summary>
        /// Reports whether the socket has something to read within ReadTimeout milliseconds,
        /// without reading it; the milliseconds become microseconds as in PSNetReadSocket. Any
        /// failure, including an unknown id, returns false.
        /// </summary>
        private bool PSNetChkExistReadData(
            PortServiceRemote.PSNetChkExistReadDataEventArgs e)
        {

            EventTraceLog eventLog = new EventTraceLog();
            Socket sock = null;
            bool bGetshandle = false;
            bool canRead = false;

            
            Monitor.Enter(DictionaryLock);
            try
            {
                LogInit(eventLog, LogLevelDictionary[e.SocketHandleId]);

                bGetshandle = GetSocketHandle(e.SocketHandleId, ref sock);
                if (!bGetshandle)
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                Logput(eventLog, TraceLogLevel.FATAL, DllName, ClassName, "PSNetChkExistReadData", ex.Message);
                return false;
            }
            finally
            {
                Monitor.Exit(DictionaryLock);
            }
            
            try
            {
                canRead = sock.Poll(e.ReadTimeout * PingInterval, SelectMode.SelectRead);
            }
            catch (Exception ex)
            {
                Logput(eventLog, TraceLogLevel.FATAL, DllName, ClassName, "PSNetChkExistReadData", ex.Message);
                return false;
            }

            return canRead;
        }

        /// <summary>
        /// Socket counterpart of PSClosePort, with the same per-process and overall reference
        /// counting. Only the last reference shuts down and closes the socket and removes the id
        /// from every dictionary, and when nothing is left open the service shuts down. If Shutdown
        /// or Close throws, it returns false and leaves every entry in place.
        /// </summary>
        private bool PSNetCloseSocket(
            PortServiceRemote.PSNetCloseSocketEventArgs e)
        {
            EventTraceLog eventLog = new EventTraceLog();
            int portHandleAccessCount = 0;
            Socket sock = null;
            String name = string.Empty;
            bool bNowAccess = false;
            Dictionary<IntPtr, Int32> processIdTable = null;

            Monitor.Enter(DictionaryLock);
            try
            {
                if (AccessDictionary.ContainsKey(e.SocketHandleId))
                {

                    LogInit(eventLog, LogLevelDictionary[e.SocketHandleId]);

                    if (ProcessIdDictionary.ContainsKey(e.ProcessId))
                    {
                        processIdTable = (Dictionary<IntPtr, Int32>)ProcessIdDictionary[e.ProcessId];
                        if (processIdTable.ContainsKey(e.SocketHandleId))
                        {
                            if (processIdTable[e.SocketHandleId] >= 2)
                            {
                                processIdTable[e.SocketHandleId]--;
                                ProcessIdDictionary[e.ProcessId] = processIdTable;
                            }
                            else
                            {
                                processIdTable.Remove(e.SocketHandleId);
                                if (processIdTable.Count == 0)
                                {
                                    ProcessIdDictionary.Remove(e.ProcessId);
                                }
                                else
                                {
                                    ProcessIdDictionary[e.ProcessId] = processIdTable;
                                }
                            }
                        }
                        else
                        {
                            Logput(eventLog, TraceLogLevel.ERROR, DllName, ClassName, "PSClosePort", "Invalid HandleId");
                        }
                    }
                    else
                    {
                        Logput(eventLog, TraceLogLevel.ERROR, DllName, ClassName, "PSClosePort", "Invalid ProcessId");
                    }

                
                    portHandleAccessCount = AccessDictionary[e.SocketHandleId];
                    Logput(eventLog, TraceLogLevel.INFO, DllName, ClassName, "PSNetCloseSocket", "AccessNum:" + portHandleAccessCount.ToString());

                    if (portHandleAccessCount <= 1)
                    {
                        sock = HandleDictionary[e.SocketHandleId] as Socket;
                        if (sock != null)
                        {
                            try
                            {
                                sock.Shutdown(SocketShutdown.Both);
                            }
                            catch (Exception ex)
                            {
                                Logput(eventLog, TraceLogLevel.FATAL, DllName, ClassName, "PSNetCloseSocket", ex.Message);
                                return false;
                            }
                            try
                            {
                                sock.Close();
                            }
                            catch (Exception ex)
                            {
                                Logput(eventLog, TraceLogLevel.FATAL, DllName, ClassName, "PSNetCloseSocket", ex.Message);
                                return false;
                            }
                        }

                        HandleDictionary.Remove(e.SocketHandleId);
                        name = (string)NameDictionary[e.SocketHandleId];
                        NameDictionary.Remove(e.SocketHandleId);
                        IdDictionary.Remove(name);
                        AccessDictionary.Remove(e.SocketHandleId);

                        // Socket entries hold IntPtr.Zero in these dictionaries, so nothing needs
                        // freeing.
                        ReadOverlappedDictionary.Remove(e.SocketHandleId);
                        WriteOverlappedDictionary.Remove(e.SocketHandleId);

                        LogLevelDictionary.Remove(e.SocketHandleId);
                        if (StatusThreadTerminatingDictionary[e.SocketHandleId] != null &&
                            !StatusThreadTerminatingDictionary[e.SocketHandleId].SafeWaitHandle.IsInvalid &&
                            !StatusThreadTerminatingDictionary[e.SocketHandleId].SafeWaitHandle.IsClosed )
                        {
                            StatusThreadTerminatingDictionary[e.SocketHandleId].Close();
                        }
                        if (TerminateStatusThreadDictionary[e.SocketHandleId] != null &&
                            !TerminateStatusThreadDictionary[e.SocketHandleId].SafeWaitHandle.IsInvalid &&
                            !TerminateStatusThreadDictionary[e.SocketHandleId].SafeWaitHandle.IsClosed )
                        {
                            TerminateStatusThreadDictionary[e.SocketHandleId].Close();
                        }

                        StatusThreadDictionary.Remove(e.SocketHandleId);
                        StatusThreadTerminatingDictionary.Remove(e.SocketHandleId);
                        TerminateStatusThreadDictionary.Remove(e.SocketHandleId);
                        StatusResponseDictionary.Remove(e.SocketHandleId);
                        StatusResponseSizeDictionary.Remove(e.SocketHandleId);
                        StatusReadErrorDictionary.Remove(e.SocketHandleId);
                        StatusWriteErrorDictionary.Remove(e.SocketHandleId);
                        
                        ASBDataDictionary.Remove(e.SocketHandleId);

                        foreach (Int32 PortNum in AccessDictionary.Values)
                        {
                            if (PortNum > 0)
                            {
                                bNowAccess = true;
                                break;
                            }
                        }

                        if (bNowAccess == false)
                        {
                            RemotingServices.Disconnect(remoteObject);
                            TerminatePortServiceEvent();
                            TerminatePortServiceEventCalled = true;
                        }

                    }
                    else
                    {
                        AccessDictionary[e.SocketHandleId]--;
                    }

                }
                else
                {
                    // Unknown id: the same shutdown check as in PSClosePort, then false.
                    foreach (Int32 PortNum in AccessDictionary.Values)
                    {
                        if (PortNum > 0)
                        {
                            bNowAccess = true;
                            break;
                        }
                    }

                    if (bNowAccess == false)
                    {
                        RemotingServices.Disconnect(remoteObject);
                        TerminatePortServiceEvent();
                        TerminatePortServiceEventCalled = true;
                    }

                    return false;
                }
            }
            catch (Exception ex)
            {
                Logput(eventLog, TraceLogLevel.FATAL, DllName, ClassName, "PSNetCloseSocket", ex.Message);
                return false;
            }
            finally
            {
                Monitor.Exit(DictionaryLock);
            }

            return true;
        }

        /// <summary>
        /// Checks that an SNMP agent at the address answers a GET for the single OID in agentOid.
        /// It uses community "public", a 100 ms timeout and one retry. Returns true only when the
        /// request succeeds and the agent reports no error status. Every path after the session
        /// opens closes it.
        /// </summary>
        private bool PSNetSnmPing(
            PortServiceRemote.PSNetSnmPingEventArgs e)
        {
            
            Int32 err = 0;
            string agentOid = ".1.3.6.1.2.1.1.2.0";
            string community = "public";

            SnmpVarBindList sbl = new SnmpVarBindList();
            SnmpVarBind vb = new SnmpVarBind();

            IntPtr session;
            IntPtr statusInt = IntPtr.Zero;
            Int32 errStatus = 0;
            Int32 errIndex = 0;
            bool res = false;
            IntPtr vb_ptr = IntPtr.Zero;

            session = SnmpMgrOpen(e.IPAddress, community, 100, 1);
            if (session == IntPtr.Zero)
            {
                return false;
            }

            sbl = new SnmpVarBindList();
            vb = new SnmpVarBind();

            // Parses the dotted OID string into vb.name; that memory is released later with the
            // varbind list.
            res = SnmpMgrStrToOid(agentOid, ref vb.name);
            if (res == false)
            {
                SnmpUtilOidFree(ref vb.name);
                SnmpMgrClose(session);
                return false;
            }

            // The varbind goes into memory from SnmpUtilMemAlloc, so SnmpUtilVarBindListFree can
            // free both it and the OID it points to.
            vb_ptr = SnmpUtilMemAlloc((UInt32)Marshal.SizeOf(typeof(SnmpVarBind)));
            if (vb_ptr == IntPtr.Zero)
            {
                SnmpUtilOidFree(ref vb.name);
                SnmpMgrClose(session);
                return false;
            }

            // A GET carries a NULL-typed value; the agent returns the real value in the same
            // varbind.
            vb.value.asnType = ASN_NULL;
            Marshal.StructureToPtr(vb, vb_ptr, true);

            sbl.list = vb_ptr;
            sbl.len = 1;
            // SnmpMgrRequest returns nonzero on success, and an errStatus above zero means the
            // agent rejected the request.
            err = SnmpMgrRequest(session, SNMP_PDU_GET, ref sbl, ref errStatus, ref errIndex);

            if (0 == err)
            {
                SnmpUtilVarBindListFree(ref sbl);
                SnmpMgrClose(session);
                return false;
            }

            if (0 < errStatus)
            {
                SnmpUtilVarBindListFree(ref sbl);
                SnmpMgrClose(session);
                return false;
            }
            SnmpMgrClose(session);
            SnmpUtilVarBindListFree(ref sbl);

            return true;
        }

        /// <summary>
        /// Sends an ICMP echo to the address with a 500 ms timeout and returns true only for
        /// IPStatus.Success. Ping.Send throws for an address it cannot use, and both callers in
        /// this class catch that.
        /// </summary>
        private bool PSNetIcmPing(
            PortServiceRemote.PSNetIcmPingEventArgs e)
        {

            Ping ping = new Ping();
            PingReply pingReply = ping.Send(e.IPAddress, 500);
            if (pingReply.Status != IPStatus.Success)
            {
                return false;
            }
            
            return true;
        }
    
        /// <summary>
        /// Starts the status thread of a local or USB port id, but only while exactly one reference
        /// is open; with more references it does nothing and still returns true. A thread that is
        /// still running makes Start throw ThreadStateException, which the catch turns into false.
        /// </summary>
        private bool PSStartStatusThread(
            PortServiceRemote.PSStartStatusThreadEventArgs e)
        {
            EventTraceLog eventLog = new EventTraceLog();

            Monitor.Enter(DictionaryLock);
            try
            {
                LogInit(eventLog, LogLevelDictionary[e.PortHandleId]);

                // All four entries must exist. A socket id has no StatusThreadDictionary entry
                // until PSStartStatusThreadNet runs, so it fails this check before then.
                if (StatusThreadDictionary.ContainsKey(e.PortHandleId) &&
                    StatusThreadTerminatingDictionary.ContainsKey(e.PortHandleId) &&
                    TerminateStatusThreadDictionary.ContainsKey(e.PortHandleId) &&
                    AccessDictionary.ContainsKey(e.PortHandleId))
                {
                    // Only a single open reference starts the thread; a second client opening the
                    // same port does not start another.
                    if (AccessDictionary[e.PortHandleId] == 1)
                    {
                        StatusThreadArgs args =
                           new StatusThreadArgs(e.PortHandleId,
                                                StatusThreadTerminatingDictionary[e.PortHandleId],
                                                TerminateStatusThreadDictionary[e.PortHandleId],
                                                e.StatusTimeInterval,
                                                e.WriteTimeout,
                                                e.ReadTimeout,
                                                e.PhysicalDeviceID,
                                                e.SendBufferClearAtError);
                        // A thread that has ended cannot start again, so one of the same kind takes its place.
                        if (StatusThreadDictionary[e.PortHandleId].ThreadState == System.Threading.ThreadState.Stopped)
                        {
                            // The kind is decided again from the port name with PortCheck,
                            // matching the choice PSOpenPort made.
                            PortType type = PortCheck(NameDictionary[e.PortHandleId]);
                            StatusThreadDictionary[e.PortHandleId] = (type == PortType.NoPnPUSB || type == PortType.PnPUSB) ?
                                new Thread(new ParameterizedThreadStart(StatusThreadUSB)) : new Thread(new ParameterizedThreadStart(StatusThreadLocal));
                        }
                        StatusThreadDictionary[e.PortHandleId].Start(args);
                    }
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                Logput(eventLog, TraceLogLevel.FATAL, DllName, ClassName, "PSStartStatusThread", ex.Message);
                return false;
            }
            finally
            {
                Monitor.Exit(DictionaryLock);
            }
            return true;
        }

        /// <summary>
        /// Same rule as PSStartStatusThread for socket ids, except that a fresh thread object
        /// always replaces the stored one, so a stopped thread never blocks a restart.
        /// </summary>
        private bool PSStartStatusThreadNet(
            PortServiceRemote.PSStartStatusThreadNetEventArgs e)
        {
            EventTraceLog eventLog = new EventTraceLog();

            Monitor.Enter(DictionaryLock);
            try
            {
                LogInit(eventLog, LogLevelDictionary[e.SocketHandleId]);

                if (StatusThreadTerminatingDictionary.ContainsKey(e.SocketHandleId) &&
                    TerminateStatusThreadDictionary.ContainsKey(e.SocketHandleId) &&
                    AccessDictionary.ContainsKey(e.SocketHandleId))
                {
                    if (AccessDictionary[e.SocketHandleId] == 1)
                    {
                        StatusThreadNetArgs args =
                           new StatusThreadNetArgs(e.SocketHandleId,
                                                   StatusThreadTerminatingDictionary[e.SocketHandleId],
                                                   TerminateStatusThreadDictionary[e.SocketHandleId],
                                                   e.StatusTimeInterval,
                                                   e.IPAddr,
                                                   e.PingCheck);

                        if (StatusThreadDictionary.ContainsKey(e.SocketHandleId))
                        {
                            StatusThreadDictionary[e.SocketHandleId] =
                                new Thread(new ParameterizedThreadStart(StatusThreadNet));
                        }
                        else
                        {
                            StatusThreadDictionary.Add(e.SocketHandleId, new Thread(new ParameterizedThreadStart(StatusThreadNet)));
                        }

                        StatusThreadDictionary[e.SocketHandleId].Start(args);
                    }
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                Logput(eventLog, TraceLogLevel.FATAL, DllName, ClassName, "PSStartStatusThreadNet", ex.Message);
                Logput(eventLog, TraceLogLevel.FATAL, DllName, ClassName, "PSStartStatusThreadNet", ex.StackTrace);
                return false;
            }
            finally
            {
                Monitor.Exit(DictionaryLock);
            }
            return true;
        }

        /// <summary>
        /// Carries what a port status thread needs through ParameterizedThreadStart: the id, both
        /// events, the cycle interval in milliseconds, the USB write and read timeouts, and the
        /// flag choosing between the two execute strings.
        /// </summary>
        private class StatusThreadArgs
        {
            public IntPtr PortHandleId = IntPtr.Zero;
            public AutoResetEvent StatusThreadTerminating = null;
            public AutoResetEvent TerminateStatusThread = null;
            public int StatusTimeInterval = 0;
            public uint WriteTimeout = 0;
            public uint ReadTimeout = 0;
            public string PhysicalDeviceID = string.Empty;
            public bool SendBufferClearAtError = false;

            public StatusThreadArgs(
                IntPtr tmpPortHandleId, 
                AutoResetEvent tmpStatusThreadTerminating, 
                AutoResetEvent tmpTerminateStatusThread,
                Int32 tmpStatusTimeInterval, 
                uint tmpWriteTimeout, 
                uint tmpReadTimeout, 
                string tmpPhysicalDeviceID,
                bool tmpSendBufferClearAtError)
            {

                this.PortHandleId = tmpPortHandleId;
                this.StatusThreadTerminating = tmpStatusThreadTerminating;
                this.TerminateStatusThread = tmpTerminateStatusThread;
                this.StatusTimeInterval = tmpStatusTimeInterval;
                this.WriteTimeout = tmpWriteTimeout;
                this.ReadTimeout = tmpReadTimeout;
                this.PhysicalDeviceID = tmpPhysicalDeviceID;
                this.SendBufferClearAtError = tmpSendBufferClearAtError;


            }
        }
        /// <summary>
        /// Socket counterpart: the id, both events, the interval, the address to ping, and whether
        /// ICMP (true) or SNMP (false) is used to check that the device is reachable.
        /// </summary>
        private class StatusThreadNetArgs
        {
            public IntPtr SocketId = IntPtr.Zero;
            public AutoResetEvent StatusThreadTerminating = null;
            public AutoResetEvent TerminateStatusThread = null;
            public int StatusTimeInterval = 0;
            public string IPAddr = string.Empty;
            public bool PingCheck = false;

            public StatusThreadNetArgs(
                IntPtr tmpSocketId, 
                AutoResetEvent tmpStatusThreadTerminating, 
                AutoResetEvent tmpTerminateStatusThread,
                Int32 tmpStatusTimeInterval, 
                string tmpIPAddr, 
                bool tmpPingCheck)
            {

                this.SocketId = tmpSocketId;
                this.StatusThreadTerminating = tmpStatusThreadTerminating;
                this.TerminateStatusThread = tmpTerminateStatusThread;
                this.StatusTimeInterval = tmpStatusTimeInterval;
                this.IPAddr = tmpIPAddr;
                this.PingCheck = tmpPingCheck;
            }
        }
       
        /// <summary>
        /// Stops a status thread and blocks until it has ended, but only when the id has exactly
        /// one reference; otherwise it returns true without touching the thread. The lock is
        /// released before waiting, because the thread takes DictionaryLock during its cycle;
        /// holding it here would keep the thread from reaching its exit.
        /// </summary>
        private bool PSTerminateStatusThread(
            PortServiceRemote.PSTerminateStatusThreadEventArgs e)
        {

            EventTraceLog eventLog = new EventTraceLog();
            Int32 accessNum = 0;
            AutoResetEvent statusThreadEvent = null;
            AutoResetEvent terminateThreadEvent = null;

            Monitor.Enter(DictionaryLock);
            try
            {
                LogInit(eventLog, LogLevelDictionary[e.PortHandleId]);

                if (StatusThreadDictionary.ContainsKey(e.PortHandleId) &&
                    StatusThreadTerminatingDictionary.ContainsKey(e.PortHandleId) &&
                    TerminateStatusThreadDictionary.ContainsKey(e.PortHandleId) &&
                    AccessDictionary.ContainsKey(e.PortHandleId))
                {
                    accessNum = AccessDictionary[e.PortHandleId];
                    terminateThreadEvent = (AutoResetEvent)TerminateStatusThreadDictionary[e.PortHandleId];
                    statusThreadEvent = (AutoResetEvent)StatusThreadTerminatingDictionary[e.PortHandleId];
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                Logput(eventLog, TraceLogLevel.FATAL, DllName, ClassName, "PSTerminateStatusThread", ex.Message);
                return false;
            }
            finally
            {
                Monitor.Exit(DictionaryLock);
            }

            // With more than one reference the thread keeps running, and true is still returned.
            if (accessNum == 1)
            {
                Logput(eventLog, TraceLogLevel.INFO, DllName, ClassName, "PSTerminateStatusThread", "TerminateStatusThread Set");
                terminateThreadEvent.Set();
                // There is no timeout: the call returns only after the thread sets
                // StatusThreadTerminating on its way out, which can take a full poll cycle plus
                // its sleep.
                statusThreadEvent.WaitOne(Timeout.Infinite);
                Logput(eventLog, TraceLogLevel.INFO, DllName, ClassName, "PSTerminateStatusThread", "StatusThreadTerminating OK");
            }

            return true;
        }
        
        /// <summary>
        /// Hands the latest status reply and its read and write error codes to the client. The
        /// reply is appended to whatever the caller passes in statusResponse and
        /// statusResponseSize, so a caller that wants only the reply passes null and 0. With
        /// DataDeleteFlg the stored reply and errors are reset, and the next call sees nothing
        /// until the status thread completes another cycle.
        /// </summary>
        private bool PSGetStatusResponse(
            PortServiceRemote.PSGetStatusResponseEventArgs e, 
            ref byte[] statusResponse, 
            ref UInt32 statusResponseSize, 
            ref int writeError, 
            ref int readError)
        {
            EventTraceLog eventLog = new EventTraceLog();

            Monitor.Enter(DictionaryLock);

            try
            {
                LogInit(eventLog,LogLevelDictionary[e.PortHandleId]);

                if (StatusResponseDictionary.ContainsKey(e.PortHandleId) &&
                    StatusResponseSizeDictionary.ContainsKey(e.PortHandleId) &&
                    StatusWriteErrorDictionary.ContainsKey(e.PortHandleId) && 
                    StatusReadErrorDictionary.ContainsKey(e.PortHandleId))
                {
                    // Example: with a stored size of 6 and a caller passing null and 0, the result
                    // is a new 6-byte array and size 6; only the first 6 of the 64 stored bytes
                    // are copied.
                    AppendChunk(
                        ref statusResponse,
                        ref statusResponseSize,
                        StatusResponseDictionary[e.PortHandleId],
                        StatusResponseSizeDictionary[e.PortHandleId]);
                    writeError = StatusWriteErrorDictionary[e.PortHandleId];
                    readError = StatusReadErrorDictionary[e.PortHandleId];

                    
                    if (e.DataDeleteFlg == true)
                    {
                        StatusResponseDictionary[e.PortHandleId] = new byte[CHUNKSIZE];
                        StatusResponseSizeDictionary[e.PortHandleId] = 0;
                        StatusWriteErrorDictionary[e.PortHandleId] = 0;
                        StatusReadErrorDictionary[e.PortHandleId] = 0;
                    }
                }
                else
                {
                    Logput(eventLog, TraceLogLevel.INFO, DllName, ClassName, "PSGetStatusResponse", "ERROR_INVALID_HANDLE");
                    writeError = ERROR_INVALID_HANDLE;
                    readError = ERROR_INVALID_HANDLE;
                    return false;
                }
            }
            catch (Exception ex)
            {
                Logput(eventLog, TraceLogLevel.FATAL, DllName, ClassName, "PSGetStatusResponse", ex.Message);
                return false;
            }
            finally
            {
                Monitor.Exit(DictionaryLock);
            }
            return true;
        }
       
        /// <summary>
        /// Looks up the file handle of an id. Fails if the id is unknown, holds a Socket, or its
        /// handle is invalid. A closed handle still passes; the USB result handlers test IsClosed
        /// themselves.
        /// </summary>
        private bool GetPortHandle(
            IntPtr portHandleId, 
            ref SafeFileHandle porthandle)
        {
            if (HandleDictionary.ContainsKey(portHandleId))
            {
                porthandle = HandleDictionary[portHandleId] as SafeFileHandle;
                if (porthandle == null || porthandle.IsInvalid)
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
            return true;

        }

        /// <summary>
        /// Looks up the Socket of an id; an unknown id or a file-handle entry gives false.
        /// </summary>
        private bool GetSocketHandle(
            IntPtr sockethandleId, 
            ref Socket socket)
        {
            if (HandleDictionary.ContainsKey(sockethandleId))
            {
                socket = HandleDictionary[sockethandleId] as Socket;
                if (socket == null)
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
            return true;

        }
 
        /// <summary>
        /// Writes to a synchronous port in chunks of at most 1024 bytes. For each chunk it sets a
        /// 500 ms total write timeout, writes, then puts back the port's original
        /// WriteTotalTimeoutConstant. A chunk that writes nothing is retried until the original
        /// constant, in milliseconds, has passed since the last progress on sw; then ERROR_BUSY
        /// ends the write. Returns 0 when every byte went out, otherwise the error.
        /// numberOfBytesWrite is set only when the loop finishes or ends with ERROR_BUSY.
        /// </summary>
        private int WritePort(
            SafeFileHandle portHandle, 
            Byte[] writeBuffer, 
            UInt32 numberOfBytesToWrite, 
            ref UInt32 numberOfBytesWrite, 
            Stopwatch sw)
        {

            int ret = 0;
            bool bRet = false;
            int totalRet = 0;
            COMMTIMEOUTS timeOuts = new COMMTIMEOUTS();
            UInt32 buffLen = numberOfBytesToWrite;
            UInt32 chunk = 0;
            UInt32 canWriteBytes = 0;
            UInt32 totalWrite = 0;
            Byte[] _temp = null;

            UInt32 offset = 0;

            try
            {
                // Any failure other than ERROR_INVALID_PARAMETER ends the write before anything is
                // sent.
                bRet = GetCommTimeouts(portHandle, ref timeOuts);
                totalRet = Marshal.GetLastWin32Error();
            }
            catch
            {
                totalRet = Marshal.GetLastWin32Error();
                return totalRet;
            }

            if (bRet != true && totalRet != ERROR_INVALID_PARAMETER)
            {
                return totalRet;
            }

            // Saved so it can be restored after each chunk and used as the stall limit.
            UInt32 currentTotalTimeoutConstant = timeOuts.WriteTotalTimeoutConstant;

            // Example: 3000 bytes go out as 1024, 1024 and 952 if every WriteFile writes its whole
            // chunk. A partial write moves offset forward by the bytes taken.
            while (0 != buffLen)
            {
                if (buffLen < PORT_BUF_SIZE)
                {
                    chunk = buffLen;
                }
                else
                {
                    chunk = PORT_BUF_SIZE;
                }
                try
                {
                    // The multiplier is set to 0 and stays 0 after each chunk; only the constant
                    // is restored below.
                    timeOuts.WriteTotalTimeoutConstant = 500;
                    timeOuts.WriteTotalTimeoutMultiplier = 0;
                    bRet = SetCommTimeouts(portHandle, ref timeOuts);
                    totalRet = Marshal.GetLastWin32Error();
                }
                catch
                {
                    totalRet = Marshal.GetLastWin32Error();
                    return totalRet;
                }
                if (bRet != true && totalRet != ERROR_INVALID_PARAMETER)
                {
                    return totalRet;
                }

                try
                {
                    canWriteBytes = 0;
                    // The chunk is copied out because this WriteFile binding always starts at
                    // index 0 of the array it is given.
                    _temp = new Byte[chunk];
                    Array.Copy(writeBuffer, offset, _temp, 0, chunk);
                    bRet = WriteFile(portHandle, _temp, chunk, out canWriteBytes, IntPtr.Zero);
                    totalRet = Marshal.GetLastWin32Error();

                }
                catch
                {
                    totalRet = Marshal.GetLastWin32Error();
                    return totalRet;
                }

                if (bRet != true)
                {
                    return totalRet;
                }

                try
                {
                    timeOuts.WriteTotalTimeoutConstant = currentTotalTimeoutConstant;
                   
                    bRet = SetCommTimeouts(portHandle, ref timeOuts);
                    totalRet = Marshal.GetLastWin32Error();
                }
                catch
                {
                    totalRet = Marshal.GetLastWin32Error();
                    return totalRet;

                }
                if (bRet != true && totalRet != ERROR_INVALID_PARAMETER)
                {
                    return totalRet;
                }

                if (0 < canWriteBytes)
                {
                    offset += canWriteBytes;
                    buffLen -= canWriteBytes;
                    totalWrite += canWriteBytes;

                    sw.Reset();
                    sw.Start();

                }
                else
                {
                    // Example: with an original constant of 2000 ms, a device that accepts nothing
                    // for just over 2 seconds gives ERROR_BUSY. With a constant of 0, the first
                    // empty write after any measurable delay gives up.
                    if (currentTotalTimeoutConstant < sw.ElapsedMilliseconds)
                    {
                        ret = ERROR_BUSY;
                        break;
                    }
                    else
                    {
                        continue;
                    }
                }
            }

            sw.Stop();
            numberOfBytesWrite = totalWrite;

            // True on the normal loop exit, when every byte was written; the ERROR_BUSY exit keeps
            // its code.
            if (totalWrite == numberOfBytesToWrite)
            {
                ret = 0;
            }

            return ret;
        }

        /// <summary>
        /// Classifies a name by its prefix, tested in this order and case-sensitively: "\" means
        /// PnPUSB, then "USB", "LPT", "COM" and "NET"; anything else is ILLEGAL. Example: a device
        /// path beginning \\?\ gives PnPUSB, "USB001" gives NoPnPUSB, "COM3" gives COM, and "com3"
        /// gives ILLEGAL.
        /// </summary>
        private PortType PortCheck(
            string portName)
        {
            if (portName.StartsWith(@"\"))
            {
                return (PortType.PnPUSB);
            }
            if (portName.StartsWith("USB"))
            {
                return (PortType.NoPnPUSB);
            }
            if (portName.StartsWith("LPT"))
            {
                return (PortType.LPT);
            }
            if (portName.StartsWith("COM"))
            {
                return (PortType.COM);
            }
            if (portName.StartsWith("NET"))
            {
                return (PortType.NET);
            }
            return (PortType.ILLEGAL);
        }

        /// <summary>
        /// Returns the smallest positive integer not already used as a HandleDictionary key, so ids
        /// start at 1 and freed ids are reused; with ids 1, 2 and 4 open it returns 3. IntPtr.Zero
        /// comes back only when the dictionary is full.
        /// </summary>
        private IntPtr GetHandleId()
        {

            if (HandleDictionary.Count != Int32.MaxValue)
            {
                for (int num = 1; num <= Int32.MaxValue; num++)
                {
                    if (!HandleDictionary.ContainsKey((IntPtr)num))
                    {
                        return (IntPtr)num;
                    }
                }
            }
            return IntPtr.Zero;
        }

        /// <summary>
        /// winspool.drv calls used to read and rewrite a printer queue's level-2 settings.
        /// </summary>
        [DllImport("winspool.drv", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern bool OpenPrinter(
            String pPrinterName,
            out IntPtr hPrinter,
            ref PRINTER_DEFAULTS pDefault
            );

        /// <summary>
        /// Managed mirror of the level-2 printer record. This class changes only pPortName and
        /// writes the rest back as it was read.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct PRINTER_INFO_2
        {
            public string pServerName;
            public string pPrinterName;
            public string pShareName;
            public string pPortName;
            public string pDriverName;
            public string pComment;
            public string pLocation;
            public IntPtr pDevMode;
            public string pSepFile;
            public string pPrintProcessor;
            public string pDatatype;
            public string pParameters;
            public IntPtr pSecurityDescriptor;
            public UInt32 Attributes;
            public UInt32 Priority;
            public UInt32 DefaultPriority;
            public UInt32 StartTime;
            public UInt32 UntilTime;
            public UInt32 Status;
            public UInt32 cJobs;
            public UInt32 AveragePPM;
        }
        /// <summary>
        /// Passed to OpenPrinter; only DesiredAccess is set, and the two other fields stay 0.
        /// </summary>
        public struct PRINTER_DEFAULTS
        {
            public Int32 pDatatype;
            public Int32 pDevMode;
            public Int32 DesiredAccess;
        }

        [DllImport("winspool.drv", SetLastError=true)]
        private static extern bool GetPrinter(
            IntPtr hPrinter,
            Int32 dwLevel,
            [Out] Byte[] pPrinter,
            Int32 cbBuf,
            out Int32 pcbNeeded
            );

        [DllImport("winspool.drv", EntryPoint = "ClosePrinter", SetLastError = true)]
        private static extern bool ClosePrinter(
            IntPtr hPrinter
            );

        [DllImport("winSpool.drv", EntryPoint = "SetPrinter", SetLastError = true)]
        private static extern bool SetPrinter(
            IntPtr hPrinter,
            UInt32 Level,
            [In] Byte[] pPrinter,
            UInt32 Command
            );

        /// <summary>
        /// Moves every installed printer queue whose port equals targetName to changeName. It
        /// returns the result of the last SetPrinterInfo attempted, so it is false when no queue
        /// matched. Moving to FILE: records each moved queue in printerNameList, and moving back
        /// from FILE: touches only queues in that list. An exception stops the scan and returns
        /// false.
        /// </summary>
        private bool ChangePrinterPort(
            string targetName,
            string changeName,
            ref ArrayList printerNameList)
        {

            PRINTER_INFO_2 pinfo2 = new PRINTER_INFO_2();
            bool bGetinfo2 = false;
            bool result = false;

            // InstalledPrinters lists the queue names known to the local spooler. GetPrinterInfo
            // opens each one with full access, and queues it cannot open are skipped.
            PrinterSettings.StringCollection printers = PrinterSettings.InstalledPrinters;
            foreach (string printerName in printers)
            {
                bGetinfo2 = GetPrinterInfo(printerName, ref pinfo2);

                try
                {
                    if (bGetinfo2 == true)
                    {
                        if (pinfo2.pPortName == targetName)
                        {
                            // Example: queues A and B are on LPT1: and C is on FILE:. The first
                            // call moves A and B to FILE: and lists them. The call back from FILE:
                            // finds A, B and C there but moves only A and B back.
                            if (targetName != "FILE:" || (targetName == "FILE:" && printerNameList.Contains(pinfo2.pPrinterName)))
                            {
                                pinfo2.pPortName = changeName;
                                result = SetPrinterInfo(pinfo2);
                            }

                            if (changeName == "FILE:" && result == true)
                            {
                                printerNameList.Add(pinfo2.pPrinterName);
                            }
                        }
                    }
                }
                catch
                {
                    result = false;
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// Reads a queue's level-2 record. The first GetPrinter call, with no buffer, only reports
        /// the size needed, and the second fills a buffer of that size. The bytes are copied to
        /// unmanaged memory and converted to PRINTER_INFO_2, whose string fields the marshaler
        /// copies into managed strings. The printer handle and the unmanaged block are freed in
        /// finally on every path.
        /// </summary>
        private bool GetPrinterInfo(
            string printerName,
            ref PRINTER_INFO_2 pinfo2)
        {

            string strPrinterName = printerName;
            PRINTER_DEFAULTS pindDef = new PRINTER_DEFAULTS();

            pindDef.pDatatype = 0;
            pindDef.pDevMode = 0;
            pindDef.DesiredAccess = PRINTER_ALL_ACCESS;


            IntPtr pHandle = IntPtr.Zero;
            IntPtr pByte = IntPtr.Zero;
            Byte[] printer = null;

            try
            {
                if (!OpenPrinter(strPrinterName, out pHandle, ref pindDef))
                {
                    return false;
                }

                int _pcbNeeded;
                // Expected to fail for lack of buffer; only _pcbNeeded matters here.
                GetPrinter(pHandle, 2, null, 0, out _pcbNeeded);
                if (0 >= _pcbNeeded)
                {
                    return false;
                }
                printer = new Byte[_pcbNeeded];
                int _pcBNeeded;
                bool stat = GetPrinter(pHandle, 2, printer, _pcbNeeded, out _pcBNeeded);
                if (!stat)
                {
                    return false;
                }
                pByte = Marshal.AllocHGlobal(_pcBNeeded);
                Marshal.Copy(
                    printer,
                    0,
                    pByte,
                    _pcBNeeded);

                pinfo2 = (PRINTER_INFO_2)Marshal.PtrToStructure(pByte, typeof(PRINTER_INFO_2));
                return true;
            }
            catch
            {
                return false;
            }
            finally
            {
                if (pHandle != IntPtr.Zero)
                {
                    ClosePrinter(pHandle);
                    pHandle = IntPtr.Zero;
                }
                if (pByte != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(pByte);
                    pByte = IntPtr.Zero;
                }
            }
        }

        /// <summary>
        /// Writes a modified level-2 record back. The struct is marshalled into a block as large as
        /// the current record, so its string fields become pointers to native copies made by
        /// StructureToPtr. The bytes are then copied into an array and passed to SetPrinter. The
        /// handle and block are freed in finally.
        /// </summary>
        private bool SetPrinterInfo(PRINTER_INFO_2 pinfo2)
        {

            PRINTER_DEFAULTS pindDef = new PRINTER_DEFAULTS();

            pindDef.pDatatype = 0;
            pindDef.pDevMode = 0;
            pindDef.DesiredAccess = PRINTER_ALL_ACCESS;


            bool retnStats = false;
            IntPtr pHandle = IntPtr.Zero;
            IntPtr ptrMemPrinterInfo2 = IntPtr.Zero;
            Byte[] arrayPrinterInfo2 = null;
            int _pcbNeeded;

            try
            {
                if (!OpenPrinter(pinfo2.pPrinterName, out pHandle, ref pindDef))
                {
                    return false;
                }
                GetPrinter(pHandle, 2, null, 0, out _pcbNeeded);
                if (0 >= _pcbNeeded)
                {
                    return false;
                }

                ptrMemPrinterInfo2 = Marshal.AllocHGlobal(_pcbNeeded);
                
                // fDeleteOld is false because the block is fresh memory with no earlier structure
                // to release.
                Marshal.StructureToPtr(pinfo2, ptrMemPrinterInfo2, false); 

                arrayPrinterInfo2 = new Byte[_pcbNeeded];
                Marshal.Copy(
                    ptrMemPrinterInfo2,
                    arrayPrinterInfo2,
                    0,
                    _pcbNeeded);

                // Command 0 applies the record without pausing, resuming or purging the queue.
                retnStats = SetPrinter(pHandle, 2, arrayPrinterInfo2, 0);

                return retnStats;
            }
            catch
            {
                return false;
            }
            finally
            {
                if (pHandle != IntPtr.Zero)
                {
                    ClosePrinter(pHandle);
                    pHandle = IntPtr.Zero;
                }
                if (ptrMemPrinterInfo2 != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(ptrMemPrinterInfo2);
                    ptrMemPrinterInfo2 = IntPtr.Zero;
                }
            }
        }

        /// <summary>
        /// Status loop for serial and parallel ports. Each cycle waits StatusTimeInterval for a
        /// stop request, passes the "_" + id mutex and holds the id mutex. It may send an execute
        /// string, then sends the three-byte eotData poll with short timeouts and restores the
        /// port's timeouts. It reads up to 64 bytes in at most three tries and stores the reply and
        /// error codes for PSGetStatusResponse. It also closes this id's references held by a
        /// client process that no longer exists. It ends when the stop event is signalled or its
        /// events have been closed, and in the closed case it may shut the whole service down.
        /// </summary>
        private void StatusThreadLocal(Object args)
        {
            EventTraceLog eventLog = new EventTraceLog();
            StatusThreadArgs statusThreadArgs = (StatusThreadArgs)args;
            NamedMutex mutex = null;
            NamedMutex compMutex = null;
            byte[] wBuf = new byte[CHUNKSIZE];
            
            UInt32 cbWrittenSz = 0;
            UInt32 cbRead = 0;
            int ret = 0;
            int ret2 = 0;
            int ret3 = 0;
            int statusRetry = 1;
            // All bits are set at the start, so the first cycle treats the ASBOFFLINE bit as
            // previously set.
            UInt32 asbOfflineWork = UInt32.MaxValue;

            PortServiceRemote.COMMTIMEOUTS commTimeOuts;
            UInt32 asbData = 0;

            Boolean terminateThread = false;
            Byte[] pollWrite1Byte = new byte[2];
            Byte[] eotData = new byte[3];
            UInt32 eotDataLen = 0;

            Byte[] StatusResponse = null;
            UInt32 StatusResponseSize = 0;

            PortServiceRemote.COMMTIMEOUTS tempTimeOutData = new PortServiceRemote.COMMTIMEOUTS();
            Int32 statusTimeInterval = 0;

            bool getRet = true;

            Process serverProcess = null;
            Int32 serverId = 0;
            Int32 processAccessNo = 0;
            Dictionary<IntPtr, Int32> tableProcessAccessCount = null;
            IntPtr[] keys = null;
            Int32 i = 0;
            bool accessNow = false;

            Byte[] ExecuteString = new Byte[] { 0x1D, 0x61, 0x0F };
            Byte[] ExecuteString2 = new Byte[] { 0x1D, 0x61, 0x0F, 0x10, 0x10, 0x06, 0x7E, 0x5E, 0x7B, 0x7D, 0x28, 0x35 };

            LogInit(eventLog, LogLevelDictionary[statusThreadArgs.PortHandleId]);  

            // MAKEWORD puts DLE in the low byte and EOT in the high one. On a little-endian
            // machine GetBytes yields {0x10, 0x04}, and with the added 0x01, eotData becomes
            // {0x10, 0x04, 0x01}.
            pollWrite1Byte = BitConverter.GetBytes(MAKEWORD((char)DLE, (char)EOT));
            pollWrite1Byte.CopyTo(eotData, 0);
            eotData[2] = 0x01;
            eotDataLen = 3;

         
            statusTimeInterval = (int)statusThreadArgs.StatusTimeInterval;
            try
            {
                // The port's current timeouts are saved so they can be restored after every poll.
                // If they cannot be read, constants of 500 ms for reads and 5000 ms for writes are
                // used instead.
                getRet = PSGetPortTimeOuts(new PortServiceRemote.PSGetPortTimeOutsEventArgs(statusThreadArgs.PortHandleId), ref tempTimeOutData);
            }
            catch (Exception ex)
            {
                Logput(eventLog, TraceLogLevel.FATAL, DllName, ClassName, "StatusThreadLocal", ex.StackTrace);
                getRet = false;
            }
            if (getRet != true)
            {
                tempTimeOutData.ReadTotalTimeoutConstant = 500;
                tempTimeOutData.WriteTotalTimeoutConstant = 5000;
                tempTimeOutData.ReadTotalTimeoutMultiplier = 0;
                tempTimeOutData.WriteTotalTimeoutMultiplier = 0;
            }

            commTimeOuts = tempTimeOutData;

            // The poll exchange itself runs with a 500 ms read and 1000 ms write total timeout.
            commTimeOuts.ReadTotalTimeoutConstant = 500;
            commTimeOuts.WriteTotalTimeoutConstant = 1000;

            while (true)
            {
                // The exit checks come first; a closed or invalid TerminateStatusThread means
                // PSClosePort has removed the id.
                if (statusThreadArgs.StatusThreadTerminating.SafeWaitHandle.IsInvalid)
                {
                    Logput(eventLog, TraceLogLevel.INFO, DllName, ClassName, "StatusThreadLocal" + statusThreadArgs.PortHandleId, "StatusThreadLocal End");
                    break;
                }

                // When the id's events were closed on final close and the service has not been
                // shut down yet, the thread does it itself if no id remains open, and also
                // unregisters the IPC channel.
                if (statusThreadArgs.TerminateStatusThread.SafeWaitHandle.IsInvalid ||
                    statusThreadArgs.TerminateStatusThread.SafeWaitHandle.IsClosed)
                {
                    Logput(eventLog, TraceLogLevel.INFO, DllName, ClassName, "StatusThreadLocal" + statusThreadArgs.PortHandleId, "TerminatePortServiceEventCalled:" + TerminatePortServiceEventCalled.ToString());
                    if (TerminatePortServiceEventCalled == false)
                    {
                        // The lock keeps this scan of AccessDictionary consistent with concurrent
                        // opens and closes.
                        Monitor.Enter(DictionaryLock);
                        try
                        {
                            foreach (Int32 PortNum in AccessDictionary.Values)
                            {
                                if (PortNum > 0)
                                {
                                    accessNow = true;
                                    break;
                                }
                            }
                            if (accessNow == false)
                            {
                                Logput(eventLog, TraceLogLevel.INFO, DllName, ClassName,
                                    "StatusThreadLocal" + statusThreadArgs.PortHandleId, "TerminatePortServiceEvent Call");
                                RemotingServices.Disconnect(remoteObject);
                                ChannelServices.UnregisterChannel(servChannel);
                                TerminatePortServiceEvent();
                                TerminatePortServiceEventCalled = true;
                            }
                        }
                        catch (Exception ex)
                        {
                            Logput(eventLog, TraceLogLevel.FATAL, DllName, ClassName, "StatusThreadLocal" + statusThreadArgs.PortHandleId, ex.Message);
                            Logput(eventLog, TraceLogLevel.FATAL, DllName, ClassName, "StatusThreadLocal" + statusThreadArgs.PortHandleId, ex.StackTrace);
                        }
                        finally
                        {
                            Monitor.Exit(DictionaryLock);
                        }
                    }
                    Logput(eventLog, TraceLogLevel.INFO, DllName, ClassName, "StatusThreadLocal" + statusThreadArgs.PortHandleId, "StatusThread End TerminateStatusThread Invalid or Closed");
                    break;
                }
                else
                {
                    // Waiting here also serves as the interval delay; a signal from
                    // PSTerminateStatusThread ends the thread before the next poll.
                    terminateThread = statusThreadArgs.TerminateStatusThread.WaitOne(statusTimeInterval, false);    
                }

                if (terminateThread)
                {
                    Logput(eventLog, TraceLogLevel.INFO, DllName, ClassName, "StatusThreadLocal" + statusThreadArgs.PortHandleId, "StatusThreadLocal End");
                    break;              
                }

                // Taking and at once releasing the "_" + id mutex makes the cycle wait while
                // another holder keeps it. The id mutex is then held for the rest of the cycle, so
                // other users of that mutex cannot interleave with the poll exchange.
                compMutex = new NamedMutex(false, "_" + statusThreadArgs.PortHandleId.ToString());
                compMutex.WaitOne(Timeout.Infinite, false);
                compMutex.ReleaseMutex();

                mutex = new NamedMutex(false, statusThreadArgs.PortHandleId.ToString());
                mutex.WaitOne(Timeout.Infinite, false);
                try
                {
                    // statusRetry starts at 1. After a reply it becomes 1 again when the
                    // ASBOFFLINE bit clears or AnalyzeResponse finds its power marker, and then an
                    // execute string is sent before the poll. SendBufferClearAtError picks the
                    // longer of the two sequences.
                    if (statusRetry != 0)
                    {
                        try{
                          if (statusThreadArgs.SendBufferClearAtError == true)
                          {
                              ret3 = PSWritePort(
                                  new PortServiceRemote.PSWritePortEventArgs(statusThreadArgs.PortHandleId, ExecuteString2, (UInt32)ExecuteString2.Length),
                                  ref cbWrittenSz);
                          }
                          else
                          {
                              ret3 = PSWritePort(
                                  new PortServiceRemote.PSWritePortEventArgs(statusThreadArgs.PortHandleId, ExecuteString, (UInt32)ExecuteString.Length),
                                  ref cbWrittenSz);
                          }
                        }
                        catch (Exception ex)
                        {
                            Logput(eventLog, TraceLogLevel.FATAL, DllName, ClassName, "StatusThreadLocal" + statusThreadArgs.PortHandleId, ex.Message);
                            Logput(eventLog, TraceLogLevel.FATAL, DllName, ClassName, "StatusThreadLocal" + statusThreadArgs.PortHandleId, ex.StackTrace);
                        }
                    }

                    // Results of this cycle: ret holds the read result and ret2 the poll write
                    // result.
                    ret = 0;
                    ret2 = 0;
                    cbWrittenSz = 0;

                    try
                    {
                        // The poll timeouts are applied here, and the saved ones go back right
                        // after the poll write, before reading, so the reads below run with the
                        // port's own timeouts.
                        PSSetPortTimeOuts(
                            new PortServiceRemote.PSSetPortTimeOutsEventArgs(
                                statusThreadArgs.PortHandleId,
                                commTimeOuts.ReadIntervalTimeout,
                                commTimeOuts.ReadTotalTimeoutMultiplier,
                                commTimeOuts.ReadTotalTimeoutConstant,
                                commTimeOuts.WriteTotalTimeoutMultiplier,
                                commTimeOuts.WriteTotalTimeoutConstant));
                    }
                    catch (Exception ex)
                    {
                        Logput(eventLog, TraceLogLevel.FATAL, DllName, ClassName, "StatusThreadLocal" + statusThreadArgs.PortHandleId, ex.Message);
                        Logput(eventLog, TraceLogLevel.FATAL, DllName, ClassName, "StatusThreadLocal" + statusThreadArgs.PortHandleId, ex.StackTrace);
                    }

                    try
                    {
                        // A write that throws is recorded as -1.
                        ret2 = PSWritePort(
                            new PortServiceRemote.PSWritePortEventArgs(statusThreadArgs.PortHandleId,eotData, eotDataLen),
                            ref cbWrittenSz);
                    }
                    catch (Exception ex)
                    {
                        Logput(eventLog, TraceLogLevel.FATAL, DllName, ClassName, "StatusThreadLocal" + statusThreadArgs.PortHandleId, ex.Message);
                        Logput(eventLog, TraceLogLevel.FATAL, DllName, ClassName, "StatusThreadLocal" + statusThreadArgs.PortHandleId, ex.StackTrace);
                        ret2 = -1;
                    }

                    try
                    {
                        PSSetPortTimeOuts(
                            new PortServiceRemote.PSSetPortTimeOutsEventArgs(
                                statusThreadArgs.PortHandleId,
                                tempTimeOutData.ReadIntervalTimeout,
                                tempTimeOutData.ReadTotalTimeoutMultiplier,
                                tempTimeOutData.ReadTotalTimeoutConstant,
                                tempTimeOutData.WriteTotalTimeoutMultiplier,
                                tempTimeOutData.WriteTotalTimeoutConstant));
                    }
                    catch (Exception ex)
                    {
                        Logput(eventLog, TraceLogLevel.FATAL, DllName, ClassName, "StatusThreadLocal" + statusThreadArgs.PortHandleId, ex.Message);
                        Logput(eventLog, TraceLogLevel.FATAL, DllName, ClassName, "StatusThreadLocal" + statusThreadArgs.PortHandleId, ex.StackTrace);
                    }


                    // A short pause gives the device time to answer before the first read.
                    Thread.Sleep(50);

                    cbRead = 0;

                    // Up to three reads of 64 bytes, 50 ms apart, stopping at the first one that
                    // returns data. Each read blocks as long as the restored read timeouts allow.
                    for (i = 0; i < 3; i++)
                    {
                        try
                        {
                            ret = PSReadPort(
                                new PortServiceRemote.PSReadPortEventArgs(
                                    statusThreadArgs.PortHandleId,
                                    CHUNKSIZE),
                                ref wBuf,
                                ref cbRead);

                            Logput(eventLog, TraceLogLevel.INFO, DllName, ClassName, "StatusThreadLocal" + statusThreadArgs.PortHandleId, "cbRead:" + cbRead.ToString() + " tempStr:" + BitConverter.ToString(wBuf));
                        }
                        catch (Exception ex)
                        {
                            Logput(eventLog, TraceLogLevel.FATAL, DllName, ClassName, "StatusThreadLocal" + statusThreadArgs.PortHandleId, ex.Message);
                            Logput(eventLog, TraceLogLevel.FATAL, DllName, ClassName, "StatusThreadLocal" + statusThreadArgs.PortHandleId, ex.StackTrace);
                            ret = -1;
                        }
                        if (cbRead != 0)
                        {
                            break;
                        }
                        else
                        {
                            Thread.Sleep(50);
                        }
                    }
                    // The reply is rebuilt each cycle from this cycle's data only.
                    StatusResponse = null;
                    StatusResponseSize = 0;

                    if ((wBuf != null) && (cbRead != 0))
                    {
                        AppendChunk(
                           ref StatusResponse,
                           ref StatusResponseSize,
                           wBuf,
                           cbRead);
                    }

                    Monitor.Enter(DictionaryLock);
                    try
                    {
                        if ((cbRead != 0) && StatusResponse != null)
                        {
                            // statusRetry is passed as flagPower, so AnalyzeResponse also searches
                            // for its power marker and sets statusRetry to 0 or 1.
                            AnalyzeResponse(StatusResponse, StatusResponseSize, ref statusRetry, statusThreadArgs.PortHandleId);
                        }

                        // Edge test on the ASBOFFLINE bit. asbOfflineWork holds last cycle's bit,
                        // and clearing the bits set now leaves 0x8 only if it was set before and
                        // is clear now, or on the first cycle when it is clear. Example: last 0x8
                        // and now 0 gives 0x8 & ~0 = 0x8, so statusRetry becomes 1; last 0x8 and
                        // now 0x8 gives 0.
                        asbData = ASBDataDictionary[statusThreadArgs.PortHandleId] & ASBOFFLINE;

                        asbOfflineWork &= ~asbData;

                        if ((asbOfflineWork & ASBOFFLINE) != 0)
                        {
                            statusRetry = Convert.ToInt32(true);
                        }

                        asbOfflineWork = asbData;

                        // Errors are stored every cycle and the reply bytes only when data
                        // arrived, but the size is always stored, so a cycle without data records
                        // size 0.
                        StatusWriteErrorDictionary[statusThreadArgs.PortHandleId] = ret2;
                        StatusReadErrorDictionary[statusThreadArgs.PortHandleId] = ret;
                        
                        if ((cbRead != 0) && StatusResponse != null)
                        {
                            try
                            {
                                // The stored array is CHUNKSIZE long; a longer reply makes CopyTo
                                // throw, and the exception is logged.
                                StatusResponse.CopyTo(StatusResponseDictionary[statusThreadArgs.PortHandleId], 0);
                            }
                            catch (Exception ex)
                            {
                                Logput(eventLog, TraceLogLevel.FATAL, DllName, ClassName, "StatusThreadLocal" + statusThreadArgs.PortHandleId, ex.Message);
                                Logput(eventLog, TraceLogLevel.FATAL, DllName, ClassName, "StatusThreadLocal" + statusThreadArgs.PortHandleId, ex.StackTrace);
                            }
                        }
                        StatusResponseSizeDictionary[statusThreadArgs.PortHandleId] = StatusResponseSize;

                    }
                    catch (Exception ex)
                    {
                        Logput(eventLog, TraceLogLevel.FATAL, DllName, ClassName, "StatusThreadLocal" + statusThreadArgs.PortHandleId, ex.Message);
                        Logput(eventLog, TraceLogLevel.FATAL, DllName, ClassName, "StatusThreadLocal" + statusThreadArgs.PortHandleId, ex.StackTrace);
                    }
                    finally
                    {
                        Monitor.Exit(DictionaryLock);
                    }

                    Monitor.Enter(DictionaryLock);
                    try
                    {
                        // Process.GetProcessById throws ArgumentException for a process id that is
                        // no longer running, and serverId then names that process.
                        foreach (int id in ProcessIdDictionary.Keys)
                        {
                            serverId = id;
                            serverProcess = Process.GetProcessById(id);
                        }
                    }
                    catch (ArgumentException ex)
                    {
                        Logput(eventLog, TraceLogLevel.INFO, DllName, ClassName, "StatusThreadLocal" + statusThreadArgs.PortHandleId, ex.Message);
                        // The keys are copied into an array first because PSClosePort removes
                        // entries from this same table. Each reference to this id held by the dead
                        // process is closed one at a time; references to other ids are left to
                        // their own threads.
                        tableProcessAccessCount = (Dictionary<IntPtr, Int32>)ProcessIdDictionary[serverId];
                        keys = new IntPtr[tableProcessAccessCount.Keys.Count];
                        i = 0;
                        foreach (IntPtr key in tableProcessAccessCount.Keys)
                        {
                            keys[i] = key;
                            i++;
                        }
                        for (int y = 0; y < keys.Length; y++)
                        {
                            processAccessNo = tableProcessAccessCount[keys[y]];
                            for (int k = 0; k < processAccessNo; k++)
                            {

                                Logput(eventLog, TraceLogLevel.INFO, DllName, ClassName, "StatusThreadLocal" + statusThreadArgs.PortHandleId, "accessHandleId[k]:" + keys[y]);

                                if (keys[y] == statusThreadArgs.PortHandleId)
                                {
                                    Logput(eventLog, TraceLogLevel.INFO, DllName, ClassName, "StatusThreadLocal" + statusThreadArgs.PortHandleId, "Call PSClosePort");
                                    // PSClosePort re-enters DictionaryLock on this thread, which
                                    // Monitor allows. If it releases the final reference, the
                                    // events close and the next cycle's check ends this thread.
                                    PSClosePort(new PortServiceRemote.PSClosePortEventArgs(keys[y], serverId));
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Logput(eventLog, TraceLogLevel.FATAL, DllName, ClassName, "StatusThreadLocal" + statusThreadArgs.PortHandleId, ex.Message);
                        Logput(eventLog, TraceLogLevel.FATAL, DllName, ClassName, "StatusThreadLocal" + statusThreadArgs.PortHandleId, ex.StackTrace);
                    }
                    finally
                    {
                        Monitor.Exit(DictionaryLock);
                    }
                }
                catch (Exception ex)
                {
                    Logput(eventLog, TraceLogLevel.FATAL, DllName, ClassName, "StatusThreadLocal" + statusThreadArgs.PortHandleId, ex.Message);
                    Logput(eventLog, TraceLogLevel.FATAL, DllName, ClassName, "StatusThreadLocal" + statusThreadArgs.PortHandleId, ex.StackTrace);
                }
                finally
                {
                    mutex.ReleaseMutex();
                }

                // After releasing the mutex the thread sleeps another interval, so together with
                // the wait at the top, a quiet cycle lasts about twice StatusTimeInterval.
                Thread.Sleep(statusThreadArgs.StatusTimeInterval);
            }
            if (wBuf != null)
            {
                wBuf = null;
            }
            // Tells PSTerminateStatusThread that the thread is done, unless a final close has
            // already closed the event.
            if (statusThreadArgs.StatusThreadTerminating.SafeWaitHandle.IsInvalid == false && 
                statusThreadArgs.StatusThreadTerminating.SafeWaitHandle.IsClosed == false)
            {
                Logput(eventLog, TraceLogLevel.INFO, DllName, ClassName, "StatusThreadLocal" + statusThreadArgs.PortHandleId, "StatusThreadTerminating Set");
                statusThreadArgs.StatusThreadTerminating.Set();
            }
        }

        /// <summary>
        /// Status loop for socket ids, with the same stop, mutex and dead-process handling as
        /// StatusThreadLocal. Reachability drives it. While the connection is good, it pings and
        /// sends the poll at most once per PingInterval, then checks that a reply is readable.
        /// After a failure it pings until the device answers, then recreates, connects and
        /// configures the socket. When a poll went through, it drains the reply in 64-byte chunks,
        /// analyses it, and stores the reply plus one error code in both the read and write slots.
        /// </summary>
        private void StatusThreadNet(Object args)
        {
            
            EventTraceLog eventLog = new EventTraceLog();
            StatusThreadNetArgs statusThreadArgs = (StatusThreadNetArgs)args;
            NamedMutex mutex = null;
            NamedMutex compMutex = null;
            byte[] chunk = new byte[CHUNKSIZE];
            UInt32 sent = 0;
            UInt32 cbRead = 0;
            int ret = 0;
            bool canPing=true;
            int statusRetry = 1;
            // pingTimeout is the tick count after which the next probe may run. Starting it at
            // PingInterval lets the first cycle probe once the system has been up for more than a
            // second.
            long pingTimeout = PingInterval;
            long cbCurrent = 0; 
            // A nonzero connectRet means the connection counts as broken and is rebuilt before
            // polling again. It starts at 0, so the first cycle takes the connected path.
            int connectRet = 0;
            int loopCnt=0;
            bool getReadData=false;
            Boolean terminateThread=false;
            Boolean ChkExistPowInfo=false;
            Byte[] pollWrite1Byte = new byte[2];
            Byte[] eotData = new byte[3];
            UInt32 eotDataLen=0;

            Byte[] StatusResponse = null;
            UInt32 StatusResponseSize = 0;

            int power = 0;
            int statusTimeInterval=0;
            UInt32 asbOfflineWork = UInt32.MaxValue;
            Socket sock = null;
            
            Process serverProcess = null;
            Int32 serverId = 0;
            Int32 processAccessNo = 0;
            Dictionary<IntPtr, Int32> tableProcessAccessCount = null;
            IntPtr[] keys = null;
            Int32 i = 0;

            bool accessNow = false;

            // The log level is read once, when the thread starts.
            LogInit(eventLog, LogLevelDictionary[statusThreadArgs.SocketId]);
            pollWrite1Byte = BitConverter.GetBytes(MAKEWORD((char)DLE, (char)EOT));
            pollWrite1Byte.CopyTo(eotData, 0);
            eotData[2] = 0x01;
            eotDataLen = 3;
            statusTimeInterval=(int)statusThreadArgs.StatusTimeInterval;

            while(true){
                if (statusThreadArgs.StatusThreadTerminating.SafeWaitHandle.IsInvalid)
                {
                    break;
                }

                if (statusThreadArgs.TerminateStatusThread.SafeWaitHandle.IsInvalid ||
                    statusThreadArgs.TerminateStatusThread.SafeWaitHandle.IsClosed)
                {
                    Logput(eventLog, TraceLogLevel.INFO, DllName, ClassName, "StatusThreadNet" + statusThreadArgs.SocketId, "TerminatePortServiceEventCalled:" + TerminatePortServiceEventCalled.ToString());
                    if (TerminatePortServiceEventCalled == false)
                    {
                        Monitor.Enter(DictionaryLock);
                        try
                        {
                            foreach (Int32 PortNum in AccessDictionary.Values)
                            {
                                if (PortNum > 0)
                                {
                                    accessNow = true;
                                    break;
                                }
                            }
                            if (accessNow == false)
                            {
                                Logput(eventLog, TraceLogLevel.INFO, DllName, ClassName, 
                                    "StatusThreadNet" + statusThreadArgs.SocketId, "TerminatePortServiceEvent Call");
                                RemotingServices.Disconnect(remoteObject);
                                ChannelServices.UnregisterChannel(servChannel);
                                TerminatePortServiceEvent();
                                TerminatePortServiceEventCalled = true;
                            }
                        }
                        catch (Exception ex)
                        {
                            Logput(eventLog, TraceLogLevel.FATAL, DllName, ClassName, "StatusThreadNet" + statusThreadArgs.SocketId, ex.Message);
                            Logput(eventLog, TraceLogLevel.FATAL, DllName, ClassName, "StatusThreadNet" + statusThreadArgs.SocketId, ex.StackTrace);
                        }
                        finally
                        {
                            Monitor.Exit(DictionaryLock);
                        }
                    }
                    Logput(eventLog, TraceLogLevel.INFO, DllName, ClassName, "StatusThreadNet" + statusThreadArgs.SocketId, "StatusThread End TerminateStatusThread Invalid or Closed");
                    break;
                }
                else
                {
                    terminateThread = statusThreadArgs.TerminateStatusThread.WaitOne(statusTimeInterval, false);
                }
                if (terminateThread){
                   Logput(eventLog, TraceLogLevel.INFO, DllName, ClassName, "StatusThreadNet" + statusThreadArgs.SocketId, "StatusThreadNet End");
                   break;
                }

                compMutex = new NamedMutex(false, "_" + statusThreadArgs.SocketId.ToString());
                compMutex.WaitOne(Timeout.Infinite, false);
                compMutex.ReleaseMutex();

                mutex = new NamedMutex(false, statusThreadArgs.SocketId.ToString());
                mutex.WaitOne(Timeout.Infinite, false);
                try
                {
                    ret=0;

                    // ChkExistPowInfo is false on the first pass and loopCnt is 1 from then on, so
                    // this block runs on every cycle.
                    if(ChkExistPowInfo==false || loopCnt!=0){

                        statusRetry=1;

                        sent=0;
                        // Environment.TickCount is milliseconds since start-up, and cbCurrent > 0
                        // means the probe time stored in pingTimeout has passed. Example:
                        // TickCount 50,000 and pingTimeout 49,500 give 500, so a probe runs and
                        // pingTimeout becomes about 51,000.
                        if (System.Environment.TickCount != Int32.MaxValue)
                        {
                            cbCurrent = System.Environment.TickCount;
                        }
                        else
                        {
                            cbCurrent = 0;
                        }
                        cbCurrent = cbCurrent - pingTimeout;

                        // Broken connection: if the last ping was answered, rebuild the socket
                        // now; otherwise ping again, at most once per PingInterval.
                        if (connectRet != 0)
                        {
                            if (canPing == true)
                            {
                                Monitor.Enter(DictionaryLock);
                                try
                                {
                                    GetSocketHandle(statusThreadArgs.SocketId, ref sock);

                                    try
                                    {
                                        // The old socket is replaced by a new one under the same
                                        // id, and the thread pauses 500 ms before reconnecting.
                                        if (sock.Connected) sock.Shutdown(SocketShutdown.Both);
                                        sock.Close();
                                        sock = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.IP);

                                        HandleDictionary[statusThreadArgs.SocketId] = sock;

                                        Thread.Sleep(500);
                                    }
                                    catch (Exception ex)
                                    {
                                        Logput(eventLog, TraceLogLevel.FATAL, DllName, ClassName, "StatusThreadNet" + statusThreadArgs.SocketId, ex.Message);
                                        connectRet = 1;
                                        ret = -1;
                                    }
                                }
                                catch (Exception ex)
                                {
                                    Logput(eventLog, TraceLogLevel.FATAL, DllName, ClassName, "StatusThreadNet" + statusThreadArgs.SocketId, ex.Message);
                                    Logput(eventLog, TraceLogLevel.FATAL, DllName, ClassName, "StatusThreadNet" + statusThreadArgs.SocketId, ex.StackTrace);
                                }
                                finally
                                {
                                    Monitor.Exit(DictionaryLock);
                                }

                                try
                                {
                                    connectRet = PSNetConnectSocket(new PortServiceRemote.PSNetConnectSocketEventArgs(statusThreadArgs.SocketId));
                                }
                                catch (Exception ex)
                                {
                                    Logput(eventLog, TraceLogLevel.FATAL, DllName, ClassName, "StatusThreadNet" + statusThreadArgs.SocketId, ex.Message);
                                    connectRet = 1;
                                    ret = -1;
                                }

                                try
                                {
                                    // connectRet ends up holding the result of
                                    // PSNetSetSocketOption, the last of the three steps.
                                    connectRet = PSNetSetSocketOption(new PortServiceRemote.PSNetSetSocketOptionEventArgs(statusThreadArgs.SocketId));
                                }
                                catch (Exception ex)
                                {
                                    Logput(eventLog, TraceLogLevel.FATAL, DllName, ClassName, "StatusThreadNet" + statusThreadArgs.SocketId, ex.Message);
                                    connectRet = 1;
                                    ret = -1;
                                }
                            }
                            else
                            {
                                if (cbCurrent > 0)
                                {
                                    if (statusThreadArgs.PingCheck == true)
                                    {
                                        try
                                        {
                                            // PingCheck selects an ICMP echo; otherwise an SNMP
                                            // GET serves as the ping.
                                            canPing = PSNetIcmPing(new PortServiceRemote.PSNetIcmPingEventArgs(statusThreadArgs.IPAddr));
                                        }
                                        catch (Exception ex)
                                        {
                                            Logput(eventLog, TraceLogLevel.FATAL, DllName, ClassName, "StatusThreadNet" + statusThreadArgs.SocketId, ex.Message);
                                            canPing = false;
                                            ret = -1;
                                        }
                                    }
                                    else
                                    {
                                        try
                                        {
                                            canPing = PSNetSnmPing(new PortServiceRemote.PSNetSnmPingEventArgs(statusThreadArgs.IPAddr));
                                        }
                                        catch (Exception ex)
                                        {
                                            Logput(eventLog, TraceLogLevel.FATAL, DllName, ClassName, "StatusThreadNet" + statusThreadArgs.SocketId, ex.Message);
                                            canPing = false;
                                            ret = -1;
                                        }
                                    }
                                    // The next ping is allowed PingInterval milliseconds after
                                    // this one.
                                    if (System.Environment.TickCount != Int32.MaxValue)
                                    {
                                        pingTimeout = System.Environment.TickCount;
                                    }
                                    pingTimeout = pingTimeout + PingInterval;
                                }
                            }
                        }
                        else
                        {
                            if (cbCurrent > 0)
                            {
                                // Connected: WriteSocket pings first and sends eotData only if the
                                // device answers, with a 2000 ms write budget.
                                ret = WriteSocket(
                                    statusThreadArgs.SocketId,
                                    statusThreadArgs.IPAddr,
                                    statusThreadArgs.PingCheck,
                                    DefaultWriteTimeOut,
                                    eotData,
                                    eotDataLen,
                                    ref sent);

                                if (ret != 0)
                                {
                                    canPing = false;
                                    connectRet = 1;
                                }
                                else
                                {
                                    getReadData = false;

                                    // Up to three readability checks of 666 ms each, about two
                                    // seconds in all. Nothing readable marks the device as
                                    // disconnected, which sends the thread into the reconnect path
                                    // on the next cycle.
                                    for (i = 0; i < 3; i++)
                                    {
                                        try
                                        {
                                            getReadData = PSNetChkExistReadData(new PortServiceRemote.PSNetChkExistReadDataEventArgs(statusThreadArgs.SocketId, (Int32)666));
                                        }
                                        catch (Exception ex)
                                        {
                                            Logput(eventLog, TraceLogLevel.FATAL, DllName, ClassName, "StatusThreadNet" + statusThreadArgs.SocketId, ex.Message);
                                            Logput(eventLog, TraceLogLevel.FATAL, DllName, ClassName, "StatusThreadNet" + statusThreadArgs.SocketId, ex.StackTrace);
                                            ret = -1;
                                        }
                                        if (getReadData == true)
                                        {
                                            break;
                                        }
                                    }

                                    if (getReadData == false)
                                    {
                                        ret = ERROR_DEVICE_NOT_CONNECTED;
                                        canPing = false;
                                        connectRet = 1;
                                    }
                                }

                                if (System.Environment.TickCount != Int32.MaxValue)
                                {
                                    pingTimeout = System.Environment.TickCount + PingInterval;
                                }
                                else
                                {
                                    pingTimeout = 1000;
                                }
                            }
                            // A good connection allows a rebuild again after the next failure.
                            if (connectRet == 0)
                            {
                                canPing = true;
                            }
                        }

                        loopCnt = 1;

                        // Reply reading is switched on only after a poll was sent without error,
                        // and it stays on until the analysis below switches it off.
                        if ((ret == 0) && (sent != 0))
                        {
                            ChkExistPowInfo = true;
                        }
                    }

                    if (ret == 0)
                    {
                        if(ChkExistPowInfo){
                            // Reads with ReadTimeout 0, so each call only takes data already
                            // waiting. A full 64-byte chunk sets statusRetry to ERROR_MORE_DATA
                            // and another read follows, while a shorter chunk ends the loop.
                            // Example: 100 waiting bytes arrive as 64 and then 36, giving a
                            // 100-byte reply.
                            do
                            {
                                chunk = new byte[CHUNKSIZE];
                                cbRead=0;
                                if (ret == 0)
                                {
                                    statusRetry = 1;
                                    if (connectRet == 0)
                                    {
                                        try
                                        {
                                            ret = PSNetReadSocket(
                                                new PortServiceRemote.PSNetReadSocketEventArgs(
                                                    statusThreadArgs.SocketId,
                                                    0,
                                                    CHUNKSIZE),
                                                ref chunk,
                                                ref cbRead);
                                        }
                                        catch (Exception ex)
                                        {
                                            Logput(eventLog, TraceLogLevel.FATAL, DllName, ClassName, "StatusThreadNet" + statusThreadArgs.SocketId, ex.Message);
                                            Logput(eventLog, TraceLogLevel.FATAL, DllName, ClassName, "StatusThreadNet" + statusThreadArgs.SocketId, ex.StackTrace);
                                            connectRet = 1;
                                            ret = -1;
                                        }
                                    }
                                    else
                                    {
                                        // With a broken connection nothing is read, and ret
                                        // becomes 1.
                                        ret = 1;
                                    }
                                    if (CHUNKSIZE == cbRead)
                                    {
                                        statusRetry = ERROR_MORE_DATA;
                                    }
                                    else
                                    {
                                        statusRetry = 1;
                                    }
                                    if (cbRead != 0)
                                    {
                                        ret = 0;
                                    }
                                }

                                if ((chunk != null) && (cbRead != 0))
                                {
                                    AppendChunk(
                                        ref StatusResponse,
                                        ref StatusResponseSize,
                                        chunk,
                                        cbRead);
                                }

                            } while (statusRetry == ERROR_MORE_DATA);
                        }
                    }
                    Monitor.Enter(DictionaryLock);
                    try
                    {
                        if ((cbRead != 0) && StatusResponse != null)
                        {
                            // power starts at 0, not -1, so AnalyzeResponse also searches for its
                            // power marker and sets power to 0 or 1.
                            AnalyzeResponse(StatusResponse, StatusResponseSize, ref power, statusThreadArgs.SocketId);
                        }


                        // Same ASBOFFLINE edge test as the other status threads. Here the edge, or
                        // a found power marker, clears ChkExistPowInfo, so replies are not read
                        // again until a later poll is sent without error.
                        asbOfflineWork &= ~ASBDataDictionary[statusThreadArgs.SocketId];

                        if ((asbOfflineWork & ASBOFFLINE) != 0 || power != 0)
                        {
                            ChkExistPowInfo = false;
                        }

                        asbOfflineWork = ASBDataDictionary[statusThreadArgs.SocketId];
                        // For sockets one code serves as both the write and the read error.
                        StatusWriteErrorDictionary[statusThreadArgs.SocketId] = ret;
                        StatusReadErrorDictionary[statusThreadArgs.SocketId] = ret;
                        if ((cbRead != 0) && StatusResponse != null)
                        {
                            try
                            {
                                StatusResponse.CopyTo(StatusResponseDictionary[statusThreadArgs.SocketId], 0);
                            }
                            catch (Exception ex)
                            {
                                Logput(eventLog, TraceLogLevel.FATAL, DllName, ClassName, "StatusThreadNet" + statusThreadArgs.SocketId, ex.Message);
                                Logput(eventLog, TraceLogLevel.FATAL, DllName, ClassName, "StatusThreadNet" + statusThreadArgs.SocketId, ex.StackTrace);
                            }
                        }
                        // A cycle that neither sent, received nor lost the connection keeps the
                        // previous stored size.
                        if (sent != 0 || StatusResponseSize != 0 || connectRet != 0)
                        {
                            StatusResponseSizeDictionary[statusThreadArgs.SocketId] = StatusResponseSize;
                        }
                    }
                    catch (Exception ex)
                    {
                        Logput(eventLog, TraceLogLevel.FATAL, DllName, ClassName, "StatusThreadNet" + statusThreadArgs.SocketId, ex.Message);
                        Logput(eventLog, TraceLogLevel.FATAL, DllName, ClassName, "StatusThreadNet" + statusThreadArgs.SocketId, ex.StackTrace);
                    }
                    finally
                    {
                        Monitor.Exit(DictionaryLock);
                    }
                    // Reset here, after storing, because a reply accumulates across chunks within
                    // one cycle.
                    StatusResponse = null;
                    StatusResponseSize = 0;

                    Monitor.Enter(DictionaryLock);
                    try
                    {
                        foreach (int id in ProcessIdDictionary.Keys)
                        {
                            serverId = id;
                            serverProcess = Process.GetProcessById(id);
                        }
                    }
                    catch (ArgumentException ex)
                    {
                        Logput(eventLog, TraceLogLevel.INFO, DllName, ClassName, "StatusThreadNet" + statusThreadArgs.SocketId, ex.Message);
                        tableProcessAccessCount = (Dictionary<IntPtr, Int32>)ProcessIdDictionary[serverId];
                        keys = new IntPtr[tableProcessAccessCount.Keys.Count];
                        i = 0;
                        foreach (IntPtr key in tableProcessAccessCount.Keys)
                        {
                            keys[i] = key;
                            i++;
                        }
                        for (int y = 0; y < keys.Length; y++)
                        {
                            processAccessNo = tableProcessAccessCount[keys[y]];
                            for (int k = 0; k < processAccessNo; k++)
                            {

                                Logput(eventLog, TraceLogLevel.INFO, DllName, ClassName, "StatusThreadNet" + statusThreadArgs.SocketId, "accessHandleId[k]:" + keys[y]);

                                if (keys[y] == statusThreadArgs.SocketId)
                                {
                                    Logput(eventLog, TraceLogLevel.INFO, DllName, ClassName, "StatusThreadNet" + statusThreadArgs.SocketId, "Call PSClosePort");
                                    // Same dead-process cleanup as in StatusThreadLocal, using
                                    // PSNetCloseSocket.
                                    PSNetCloseSocket(new PortServiceRemote.PSNetCloseSocketEventArgs(keys[y], serverId));
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Logput(eventLog, TraceLogLevel.FATAL, DllName, ClassName, "StatusThreadNet" + statusThreadArgs.SocketId, ex.Message);
                        Logput(eventLog, TraceLogLevel.FATAL, DllName, ClassName, "StatusThreadNet" + statusThreadArgs.SocketId, ex.StackTrace);
                    }
                    finally
                    {
                        Monitor.Exit(DictionaryLock);
                    }

                }
                catch (Exception ex)
                {
                    Logput(eventLog, TraceLogLevel.FATAL, DllName, ClassName, "StatusThreadNet" + statusThreadArgs.SocketId, ex.Message);
                    Logput(eventLog, TraceLogLevel.FATAL, DllName, ClassName, "StatusThreadNet" + statusThreadArgs.SocketId, ex.StackTrace);
                }
                finally
                {
                    mutex.ReleaseMutex();
                }
            }
            if (chunk != null){
                chunk = null;
            }
            if (statusThreadArgs.StatusThreadTerminating.SafeWaitHandle.IsInvalid == false &&
                statusThreadArgs.StatusThreadTerminating.SafeWaitHandle.IsClosed == false)
            {
                Logput(eventLog, TraceLogLevel.INFO, DllName, ClassName, "StatusThreadNet" + statusThreadArgs.SocketId, "StatusThreadTerminating Set");
                statusThreadArgs.StatusThreadTerminating.Set();
            }
        }

        /// <summary>
        /// Pings the device, by ICMP if PingCheck is set and by SNMP otherwise, and only if it
        /// answers sends wSize bytes of wData through PSNetWriteSocket with writeTo as the timeout.
        /// Returns ERROR_DEVICE_NOT_CONNECTED when the ping fails, -1 when a call throws, or
        /// otherwise the write's result. cbWrittenSz receives the bytes sent.
        /// </summary>
        private int WriteSocket(IntPtr SocketId,
            string IPAddr,
            Boolean PingCheck,
            uint writeTo,
            byte[] wData,
            UInt32 wSize,
            ref UInt32 cbWrittenSz)
        {
            EventTraceLog eventLog = new EventTraceLog();
            // The log object follows the socket id's level.
            LogInit(eventLog, LogLevelDictionary[SocketId]);
 
            int chkWrite;
            bool canPing=false;

            if(PingCheck==true){
                try
                {
                    canPing = PSNetIcmPing(new PortServiceRemote.PSNetIcmPingEventArgs(IPAddr));
                }
                catch (Exception ex)
                {
                    Logput(eventLog, TraceLogLevel.FATAL, DllName, ClassName, "WriteSocket", ex.Message);
                    return -1;
                }
            
            }
            else{
                try
                {
                    canPing = PSNetSnmPing(new PortServiceRemote.PSNetSnmPingEventArgs(IPAddr));
                }
                catch (Exception ex)
                {
                    Logput(eventLog, TraceLogLevel.FATAL, DllName, ClassName, "WriteSocket", ex.Message);
                    return -1;
                }
            }
            if(canPing!=true){
                return ERROR_DEVICE_NOT_CONNECTED;
            }
            try
            {
                chkWrite = PSNetWriteSocket(new PortServiceRemote.PSNetWriteSocketEventArgs(SocketId,(int)writeTo,wData,wSize), ref cbWrittenSz);
            }
            catch (Exception ex)
            {
                Logput(eventLog, TraceLogLevel.FATAL, DllName, ClassName, "WriteSocket", ex.Message);
                return -1;
            }

            return chkWrite;
        }

        /// <summary>
        /// Status loop for USB ports, shaped like StatusThreadLocal but built on overlapped I/O
        /// through PSUsbWritePort and USBReadPort, with the thread's write and read timeouts. A
        /// write or read error from a fixed list of Win32 codes reopens the port under the same id
        /// through PSOpenPort's ReOpen path. The reply is analysed after the id mutex is released.
        /// The next cycle's statusRetry is set from the ASBOFFLINE edge or the power marker.
        /// </summary>
        private void StatusThreadUSB(Object args)
        {
            EventTraceLog eventLog = new EventTraceLog();
            StatusThreadArgs statusThreadArgs = (StatusThreadArgs)args;
            NamedMutex mutex = null;
            NamedMutex compMutex = null;
            byte[] wBuf = new byte[CHUNKSIZE];
            UInt32 cbWrittenSz = 0;
            UInt32 cbRead = 0;
            int ret = 0;
            int ret2 = 0;
            int power = 0;
            int statusRetry = 1;
            UInt32 asbOfflineWork = UInt32.MaxValue;



            Boolean terminateThread = false;
            Byte[] pollWrite1Byte = new byte[2];
            Byte[] eotData = new byte[3];
            UInt32 eotDataLen = 0;

            Byte[] StatusResponse = null;
            UInt32 StatusResponseSize = 0;

            Process serverProcess = null;
            Int32 serverId=0;
            Int32 processAccessNo = 0;
            Dictionary<IntPtr, Int32> tableProcessAccessCount = null;
            IntPtr[] keys = null;
            Int32 i = 0;
            bool accessNow = false;

            Byte[] ExecuteString = new Byte[] { 0x1D, 0x61, 0x0F };
            Byte[] ExecuteString2 = new Byte[] { 0x1D, 0x61, 0x0F, 0x10, 0x10, 0x06, 0x7E, 0x5E, 0x7B, 0x7D, 0x28, 0x35 };

            // threadArgs refers to the same object as statusThreadArgs.
            StatusThreadArgs threadArgs = (StatusThreadArgs)args;
            LogInit(eventLog, LogLevelDictionary[statusThreadArgs.PortHandleId]);  

            pollWrite1Byte = BitConverter.GetBytes(MAKEWORD((char)DLE, (char)EOT));
            pollWrite1Byte.CopyTo(eotData, 0);
            eotData[2] = 0x01;
            eotDataLen = 3;
  

            while (true)
            {
                if (statusThreadArgs.StatusThreadTerminating.SafeWaitHandle.IsInvalid)
                {
                    break;
                }

                if (statusThreadArgs.TerminateStatusThread.SafeWaitHandle.IsInvalid ||
                    statusThreadArgs.TerminateStatusThread.SafeWaitHandle.IsClosed)
                {
                    Logput(eventLog, TraceLogLevel.INFO, DllName, ClassName, "StatusThreadUSB" + statusThreadArgs.PortHandleId, "TerminatePortServiceEventCalled:" + TerminatePortServiceEventCalled.ToString());
                    if (TerminatePortServiceEventCalled == false)
                    {
                        Monitor.Enter(DictionaryLock);
                        try
                        {
                            foreach (Int32 PortNum in AccessDictionary.Values)
                            {
                                if (PortNum > 0)
                                {
                                    accessNow = true;
                                    break;
                                }
                            }
                            if (accessNow == false)
                            {
                                Logput(eventLog, TraceLogLevel.INFO, DllName, ClassName,
                                    "StatusThreadUSB" + statusThreadArgs.PortHandleId, "TerminatePortServiceEvent Call");
                                RemotingServices.Disconnect(remoteObject);
                                ChannelServices.UnregisterChannel(servChannel);
                                TerminatePortServiceEvent();
                                TerminatePortServiceEventCalled = true;
                            }
                        }
                        catch (Exception ex)
                        {
                            Logput(eventLog, TraceLogLevel.FATAL, DllName, ClassName, "StatusThreadUSB" + statusThreadArgs.PortHandleId, ex.Message);
                            Logput(eventLog, TraceLogLevel.FATAL, DllName, ClassName, "StatusThreadUSB" + statusThreadArgs.PortHandleId, ex.StackTrace);
                        }
                        finally
                        {
                            Monitor.Exit(DictionaryLock);
                        }   
                    }
                    Logput(eventLog, TraceLogLevel.INFO, DllName, ClassName, "StatusThreadUSB" + statusThreadArgs.PortHandleId, "StatusThread End TerminateStatusThread Invalid or Closed");
                    break;
                }

                // Waits StatusTimeInterval for a stop request; a signal ends the thread.
                terminateThread = statusThreadArgs.TerminateStatusThread.WaitOne(statusThreadArgs.StatusTimeInterval, false);

                if (terminateThread)
                {
                    Logput(eventLog, TraceLogLevel.INFO, DllName, ClassName, "StatusThreadUSB" + statusThreadArgs.PortHandleId, "StatusThreadUSB End");
                    break;
                }

                ret2 = 0;

                compMutex = new NamedMutex(false, "_" + statusThreadArgs.PortHandleId.ToString());
                compMutex.WaitOne(Timeout.Infinite, false);
                compMutex.ReleaseMutex();

                mutex = new NamedMutex(false, statusThreadArgs.PortHandleId.ToString());
                mutex.WaitOne(Timeout.Infinite, false);
                try
                {
                    // The first cycle, and any cycle after an ASBOFFLINE change or a power marker,
                    // starts with an execute string; SendBufferClearAtError picks the longer one.
                    if (statusRetry != 0)
                    {
                        try
                        {
                            if (statusThreadArgs.SendBufferClearAtError == true)
                            {
                                ret2 = PSUsbWritePort(
                                    new PortServiceRemote.PSUsbWritePortEventArgs(statusThreadArgs.PortHandleId, ExecuteString2, (UInt32)ExecuteString2.Length,statusThreadArgs.WriteTimeout),
                                    ref cbWrittenSz);
                            }
                            else
                            {
                                ret2 = PSUsbWritePort(
                                    new PortServiceRemote.PSUsbWritePortEventArgs(statusThreadArgs.PortHandleId, ExecuteString, (UInt32)ExecuteString.Length, statusThreadArgs.WriteTimeout),
                                    ref cbWrittenSz);
                            }
                        }
                        catch (Exception ex)
                        {
                            Logput(eventLog, TraceLogLevel.FATAL, DllName, ClassName, "StatusThreadUSB" + statusThreadArgs.PortHandleId, ex.Message);
                            Logput(eventLog, TraceLogLevel.FATAL, DllName, ClassName, "StatusThreadUSB" + statusThreadArgs.PortHandleId, ex.StackTrace);
                            ret2 = -1;
                        }

                        // These codes trigger a reopen under the same id, which keeps counts,
                        // buffers and status state. Other results, such as ERROR_TIMEOUT or -1,
                        // leave the handle as it is.
                        switch (ret2)
                        {
                            case 0:
                                break;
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

                                Monitor.Enter(DictionaryLock);
                                try
                                {
                                    Logput(eventLog, TraceLogLevel.INFO, DllName, ClassName, "StatusThreadUSB" + statusThreadArgs.PortHandleId, "Port Re Open");
                                    IntPtr portHandleId = IntPtr.Zero;
                                    // serverId is 0 until a dead-process scan has run, and
                                    // afterwards holds the last process id that scan visited; the
                                    // ReOpen path of PSOpenPort does not use it.
                                    int retReOUSB = PSOpenPort(new PortServiceRemote.PSOpenPortEventArgs(NameDictionary[statusThreadArgs.PortHandleId], true, LogLevelDictionary[statusThreadArgs.PortHandleId],serverId), ref portHandleId);
                                    Logput(eventLog, TraceLogLevel.INFO, DllName, ClassName, "StatusThreadUSB" + statusThreadArgs.PortHandleId, "Port Re Open:" + retReOUSB.ToString());
                                }
                                catch (Exception ex)
                                {
                                    Logput(eventLog, TraceLogLevel.FATAL, DllName, ClassName, "StatusThreadUSB" + statusThreadArgs.PortHandleId, ex.Message);
                                    Logput(eventLog, TraceLogLevel.FATAL, DllName, ClassName, "StatusThreadUSB" + statusThreadArgs.PortHandleId, ex.StackTrace);
                                }
                                finally
                                {
                                    Monitor.Exit(DictionaryLock);
                                }
                                break;
                        }
                    }
                    cbWrittenSz = 0;
                    ret = 0;
                    // The poll and read run only if the execute string, when one was sent,
                    // succeeded.
                    if (ret2 == 0)
                    {
                        try
                        {
                            ret2 = PSUsbWritePort(
                                new PortServiceRemote.PSUsbWritePortEventArgs(threadArgs.PortHandleId, eotData, eotDataLen, statusThreadArgs.WriteTimeout),
                                ref cbWrittenSz);
                        }
                        catch (Exception ex)
                        {
                            Logput(eventLog, TraceLogLevel.FATAL, DllName, ClassName, "StatusThreadUSB" + threadArgs.PortHandleId, ex.Message);
                            Logput(eventLog, TraceLogLevel.FATAL, DllName, ClassName, "StatusThreadUSB" + threadArgs.PortHandleId, ex.StackTrace);
                            ret2 = -1;
                        }

                        switch (ret2)
                        {
                            case 0:
                                break;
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

                                Monitor.Enter(DictionaryLock);
                                try
                                {
                                    Logput(eventLog, TraceLogLevel.INFO, DllName, ClassName, "StatusThreadUSB" + statusThreadArgs.PortHandleId, "Port Re Open");
                                    IntPtr portHandleId = IntPtr.Zero;
                                    int retReOUSB = PSOpenPort(new PortServiceRemote.PSOpenPortEventArgs(NameDictionary[statusThreadArgs.PortHandleId], true, LogLevelDictionary[statusThreadArgs.PortHandleId], serverId), ref portHandleId);
                                    Logput(eventLog, TraceLogLevel.INFO, DllName, ClassName, "StatusThreadUSB" + statusThreadArgs.PortHandleId, "Port Re Open:" + retReOUSB.ToString());
                                }
                                catch (Exception ex)
                                {
                                    Logput(eventLog, TraceLogLevel.FATAL, DllName, ClassName, "StatusThreadUSB" + statusThreadArgs.PortHandleId, ex.Message);
                                    Logput(eventLog, TraceLogLevel.FATAL, DllName, ClassName, "StatusThreadUSB" + statusThreadArgs.PortHandleId, ex.StackTrace);
                                }
                                finally
                                {
                                    Monitor.Exit(DictionaryLock);
                                }
                                break;
                        }


                        cbRead = 0;

                        // ERROR_GEN_FAILURE is replaced by the first read attempt's result.
                        ret = ERROR_GEN_FAILURE;

                        // Up to three attempts. Each waits for the pending overlapped read for up
                        // to ReadTimeout milliseconds, and the loop stops at the first attempt
                        // that returns data.
                        for (i = 0; i < 3; i++)
                        {
                            try
                            {

                                ret = USBReadPort(statusThreadArgs.PortHandleId, ref wBuf, CHUNKSIZE, ref cbRead, statusThreadArgs.ReadTimeout);

                                Logput(eventLog, TraceLogLevel.INFO, DllName, ClassName, "StatusThreadUSB" + statusThreadArgs.PortHandleId, "cbRead:" + cbRead.ToString() + " tempStr:" + BitConverter.ToString(wBuf));
                            }
                            catch (Exception ex)
                            {
                                Logput(eventLog, TraceLogLevel.FATAL, DllName, ClassName, "StatusThreadUSB" + statusThreadArgs.PortHandleId, ex.Message);
                                Logput(eventLog, TraceLogLevel.FATAL, DllName, ClassName, "StatusThreadUSB" + statusThreadArgs.PortHandleId, ex.StackTrace);
                                ret = -1;
                            }
                            if (cbRead != 0)
                            {
                                break;
                            }
                        }
                        // A read that timed out ends with ERROR_IO_INCOMPLETE or ERROR_IO_PENDING
                        // from USBReadPort. The first of these is in this list, so a silent device
                        // can also trigger a reopen.
                        switch (ret)
                        {
                            case 0:
                                break;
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

                                Monitor.Enter(DictionaryLock);
                                try
                                {
                                    Logput(eventLog, TraceLogLevel.INFO, DllName, ClassName, "StatusThreadUSB" + statusThreadArgs.PortHandleId, "Port Re Open");
                                    IntPtr portHandleId = IntPtr.Zero;
                                    int retReOUSB = PSOpenPort(new PortServiceRemote.PSOpenPortEventArgs(NameDictionary[statusThreadArgs.PortHandleId], true, LogLevelDictionary[statusThreadArgs.PortHandleId], serverId), ref portHandleId);
                                    Logput(eventLog, TraceLogLevel.INFO, DllName, ClassName, "StatusThreadUSB" + statusThreadArgs.PortHandleId, "Port Re Open:" + retReOUSB.ToString());
                                }
                                catch (Exception ex)
                                {
                                    Logput(eventLog, TraceLogLevel.FATAL, DllName, ClassName, "StatusThreadUSB" + statusThreadArgs.PortHandleId, ex.Message);
                                    Logput(eventLog, TraceLogLevel.FATAL, DllName, ClassName, "StatusThreadUSB" + statusThreadArgs.PortHandleId, ex.StackTrace);
                                }
                                finally
                                {
                                    Monitor.Exit(DictionaryLock);
                                }
                                break;
                        }
                        StatusResponse = null;
                        StatusResponseSize = 0;

                        if ((wBuf != null) && (cbRead != 0))
                        {
                            AppendChunk(
                               ref StatusResponse,
                               ref StatusResponseSize,
                               wBuf,
                               cbRead);
                        }
                    }
                }
                catch(Exception ex){
                    Logput(eventLog, TraceLogLevel.FATAL, DllName, ClassName, "StatusThreadUSB" + statusThreadArgs.PortHandleId, ex.Message);
                    Logput(eventLog, TraceLogLevel.FATAL, DllName, ClassName, "StatusThreadUSB" + statusThreadArgs.PortHandleId, ex.StackTrace);
                }
                finally
                {
                    try
                    {
                        // Release failures are caught so that the status is still stored below.
                        mutex.ReleaseMutex();
                    }
                    catch (Exception ex)
                    {
                        Logput(eventLog, TraceLogLevel.FATAL, DllName, ClassName, "StatusThreadUSB" + statusThreadArgs.PortHandleId, ex.Message);
                    }
                }

                // Analysis and storage run after the mutex is released, but under DictionaryLock.
                Monitor.Enter(DictionaryLock);
                try
                {
                    if ((cbRead != 0) && StatusResponse != null)
                    {
                        AnalyzeResponse(StatusResponse, StatusResponseSize, ref power, statusThreadArgs.PortHandleId);
                    }

                    asbOfflineWork &= ~ASBDataDictionary[statusThreadArgs.PortHandleId];

                    // Unlike StatusThreadLocal, statusRetry is set both ways each cycle: 1 when
                    // the ASBOFFLINE bit went from set to clear or a power marker was found,
                    // otherwise 0.
                    if ((asbOfflineWork & ASBOFFLINE) != 0 || power != 0)
                    {
                        statusRetry = Convert.ToInt32(true);
                    }
                    else{
                        statusRetry = Convert.ToInt32(false);
                    }

                    asbOfflineWork = ASBDataDictionary[statusThreadArgs.PortHandleId];
                    StatusWriteErrorDictionary[statusThreadArgs.PortHandleId] = ret2;
                    StatusReadErrorDictionary[statusThreadArgs.PortHandleId] = ret;
                    if ((cbRead != 0) && StatusResponse != null)
                    {
                        try
                        {
                            StatusResponse.CopyTo(StatusResponseDictionary[statusThreadArgs.PortHandleId], 0);
                        }
                        catch (Exception ex)
                        {
                            Logput(eventLog, TraceLogLevel.FATAL, DllName, ClassName, "StatusThreadUSB" + statusThreadArgs.PortHandleId, ex.Message);
                            Logput(eventLog, TraceLogLevel.FATAL, DllName, ClassName, "StatusThreadUSB" + statusThreadArgs.PortHandleId, ex.StackTrace);
                        }
                    }
                    StatusResponseSizeDictionary[statusThreadArgs.PortHandleId] = StatusResponseSize;
                }
                catch (Exception ex)
                {
                    Logput(eventLog, TraceLogLevel.FATAL, DllName, ClassName, "StatusThreadUSB" + statusThreadArgs.PortHandleId, ex.Message);
                    Logput(eventLog, TraceLogLevel.FATAL, DllName, ClassName, "StatusThreadUSB" + statusThreadArgs.PortHandleId, ex.StackTrace);
                }
                finally
                {
                    Monitor.Exit(DictionaryLock);
                }

                Monitor.Enter(DictionaryLock);
                try
                {
                    foreach (int id in ProcessIdDictionary.Keys)
                    {
                        serverId = id;
                        serverProcess = Process.GetProcessById(id);
                    }
                }
                catch (ArgumentException ex)
                {
                    Logput(eventLog, TraceLogLevel.INFO, DllName, ClassName, "StatusThreadUSB" + statusThreadArgs.PortHandleId, ex.Message);
                    tableProcessAccessCount = (Dictionary<IntPtr, Int32>)ProcessIdDictionary[serverId];
                    keys = new IntPtr[tableProcessAccessCount.Keys.Count];
                    i = 0;
                    foreach (IntPtr key in tableProcessAccessCount.Keys)
                    {
                        keys[i] = key;
                        i++;
                    }
                    for (int y = 0; y < keys.Length; y++)
                    {
                        processAccessNo = tableProcessAccessCount[keys[y]];
                        for (int k = 0; k < processAccessNo; k++)
                        {

                            Logput(eventLog, TraceLogLevel.INFO, DllName, ClassName, "StatusThreadUSB" + statusThreadArgs.PortHandleId, "accessHandleId[k]:" + keys[y]);

                            if (keys[y] == statusThreadArgs.PortHandleId)
                            {
                                Logput(eventLog, TraceLogLevel.INFO, DllName, ClassName, "StatusThreadUSB" + statusThreadArgs.PortHandleId, "Call PSClosePort");
                                PSClosePort(new PortServiceRemote.PSClosePortEventArgs(keys[y], serverId));
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    Logput(eventLog, TraceLogLevel.FATAL, DllName, ClassName, "StatusThreadUSB" + statusThreadArgs.PortHandleId, ex.Message);
                    Logput(eventLog, TraceLogLevel.FATAL, DllName, ClassName, "StatusThreadUSB" + statusThreadArgs.PortHandleId, ex.StackTrace);
                }
                finally
                {
                    Monitor.Exit(DictionaryLock);
                }

                // Same double-interval pacing as in StatusThreadLocal.
                Thread.Sleep(statusThreadArgs.StatusTimeInterval);
            }
            if (wBuf != null)
            {
                wBuf = null;
            }
            if (statusThreadArgs.StatusThreadTerminating.SafeWaitHandle.IsInvalid == false &&
                statusThreadArgs.StatusThreadTerminating.SafeWaitHandle.IsClosed == false)
            {
                Logput(eventLog, TraceLogLevel.INFO, DllName, ClassName, "StatusThreadUSB" + statusThreadArgs.PortHandleId, "StatusThreadTerminating Set");
                statusThreadArgs.StatusThreadTerminating.Set();
            }
        }


        /// <summary>
        /// Polls the result of the id's pending overlapped read every 50 ms for up to toutUsbR
        /// milliseconds. When the read completes with data, read gets the byte count, buffer holds
        /// the bytes, and a new overlapped read is started at once, so data arriving later is
        /// caught by the next call. Returns 0 on completion, the Win32 error on failure, or
        /// ERROR_IO_PENDING or ERROR_IO_INCOMPLETE on timeout.
        /// </summary>
        private int USBReadPort(
            IntPtr portHandleId, 
            ref byte[] buffer, 
            UInt32 bytes, 
            ref UInt32 read, 
            UInt32 toutUsbR)
        {
            UInt32 UsbrBytes = 0;
            int ret = 0;
            int timeoutUsbRead = 0;

            System.Diagnostics.Stopwatch sw = new Stopwatch();

            // Ids start at 1, so IntPtr.Zero is rejected at once.
            if (portHandleId == IntPtr.Zero)
            {
                return ERROR_INVALID_HANDLE;
            }

            if (buffer == null)
            {
                return ERROR_GEN_FAILURE;
            }

            // read stays 0 unless the pending read completes with data.
            read = 0;

            sw.Start();
            // Example: toutUsbR 200 sets a deadline of about 200 ms. Results are checked at
            // roughly 0, 50, 100, 150, 200 and 250 ms, and the method gives up after the check at
            // 250 ms.
            timeoutUsbRead = (Int32)(toutUsbR + sw.ElapsedMilliseconds);

            do
            {
                ret = PSUsbGetOverlappedReadResult(
                        new PortServiceRemote.PSUsbGetOverlappedReadResultEventArgs(portHandleId, false),
                        ref buffer,
                        ref UsbrBytes);
                if (ret == 0)
                {
                    break;
                }
                else
                {
                    // Still pending (ERROR_IO_INCOMPLETE or ERROR_IO_PENDING) means keep polling;
                    // any other error ends the call.
                    if (ret != ERROR_IO_PENDING && ret != ERROR_IO_INCOMPLETE)
                    {
                        return ret;
                    }
                }
                if ((timeoutUsbRead - sw.ElapsedMilliseconds) < 0)
                {
                    return ret;
                }
                Thread.Sleep(50);

            } while (true);

            // A completed read with 0 bytes starts no new read.
            if (0 < UsbrBytes)
            {
                read = UsbrBytes;
                // Starts the next overlapped read of bytes bytes into the id's unmanaged buffer; a
                // later call collects it.
                PSUsbReadPort(
                        new PortServiceRemote.PSUsbReadPortEventArgs(portHandleId, bytes),
                        ref buffer,
                        ref bytes);
            }

            return 0;
        }

        private UInt16 MAKEWORD(char a, char b)
        {
            return (UInt16)(((byte)(((UInt32)(a)) & 0xff)) | ((UInt16)((UInt16)((byte)(((UInt32)(b)) & 0xff))) << 8));
        }

        /// <summary>
        /// Packs four bytes, a lowest and d highest: MAKELONG4('L', 0, 0, 0) is 0x0000004C.
        /// </summary>
        private Int32 MAKELONG4(char a, char b, char c, char d)
        {
            return (MAKELONG(MAKEWORD(a, b), MAKEWORD(c, d)));
        }

        /// <summary>
        /// a forms the low 16 bits and b the high 16: MAKELONG(0x0201, 0x0403) is 0x04030201.
        /// </summary>
        private Int32 MAKELONG(UInt16 a, UInt16 b)
        {
            return ((Int32)(((UInt16)(((UInt32)(a)) & 0xffff)) | ((UInt32)((UInt16)(((UInt32)(b)) & 0xffff))) << 16));
        }

        /// <summary>
        /// Replaces dest with a new array holding dest's bytes followed by the first srcLen bytes
        /// of src, and adds srcLen to destLen. A null or empty src leaves both unchanged. dest is
        /// copied whole before src is placed at offset destLen. Example: a 3-byte dest and a
        /// 64-byte src with srcLen 10 give a 13-byte array and destLen 13.
        /// </summary>
        private void AppendChunk(
            ref byte[] dest, 
            ref UInt32 destLen, 
            byte[] src, 
            UInt32 srcLen)
        {
    
            Byte[] temp=null;
            UInt32 newSize=0;
    
            if(src==null || srcLen==0){
                return;
            }
            newSize = destLen + srcLen;
            temp=new Byte[newSize];
            if(dest!=null){
                dest.CopyTo(temp, 0);
            }
            Array.Copy(src, 0, temp, destLen, srcLen);
            dest = (Byte[])temp.Clone();
            destLen=newSize;
        }

        #region 機種依存部
        /// <summary>
        /// Extracts status information from a received block and stores the id's status word in
        /// ASBDataDictionary. It scans backward for the last byte whose bits under mask 0x93 equal
        /// 0x12, and for the last 4-byte little-endian window whose value under mask 0x90000013
        /// equals 0x10. A found window becomes the new word; otherwise the stored word is kept.
        /// When flagPower is not -1, it is also set to 1 if 0x3B is followed by 0x31. Returns 1
        /// when any of these was found, else 0. Callers hold DictionaryLock.
        /// </summary>
        public int AnalyzeResponse(
            byte[] recBuf, 
            UInt32 recBytes, 
            ref int flagPower,
            IntPtr handleId)
        {
            UInt32 startNo = 0;
            int cutASB = 0;
            UInt32 chkLoopNum = 0;
            int Error = 0;
            int ASBData = 0;
            int SCAData = 0;
            int chkRXBufError = 0;
            int chkRXBufClr = 0;
            int chkRXStockClr = 0;
            int chkRXBufStart = 0;

            // Null or empty input changes nothing and returns 0.
            if (recBuf == null || recBytes == 0)
            {
                return Convert.ToInt32(false);
            }

            // Backward scan for the single byte; if nothing matches, the loop ends at index 0 with
            // chkRXBufStart false. Example: in {0x14, 0x00, 0x12, 0x00}, index 3 fails and index 2
            // matches, because 0x12 & 0x93 = 0x12.
            startNo = recBytes;
            while (startNo != 0)
            {
                startNo--;
                if ((recBuf[startNo] & 0x93) == 0x12)
                {
                    chkRXBufStart = Convert.ToInt32(true);
                }
                else
                {
                    chkRXBufStart = Convert.ToInt32(false);
                }
                if (chkRXBufStart == Convert.ToInt32(true))
                {
                    break;
                }
            }

            // chkRXStockClr keeps the matched byte's index, or 0 when none matched.
            chkRXStockClr = (int)startNo;
            chkRXBufError = chkRXBufStart;

            startNo = 0;
            chkRXBufClr = Convert.ToInt32(false);

            // A window needs at least 4 bytes, or 5 when the single byte was found.
            if (chkRXBufError == Convert.ToInt32(false))
            {
                cutASB = 4;
            }
            else
            {
                cutASB = 5;
            }
            if (recBytes >= cutASB)
            {

                // startNo is unsigned, so the loop condition is always true; the breaks at a match
                // or at index 0 end the loop. Example: {0x10, 0, 0, 0} gives 0x00000010, and 0x10
                // & 0x90000013 = 0x10, so the window at index 0 matches.
                startNo = recBytes - 4;

                while (startNo >= 0)
                {
                    SCAData = MAKELONG(MAKEWORD((char)recBuf[startNo], (char)recBuf[startNo + 1]), MAKEWORD((char)recBuf[startNo + 2], (char)recBuf[startNo + 3]));


                    if ((SCAData & unchecked(0x90000013)) == 0x00000010)
                    {
                        chkRXBufClr = Convert.ToInt32(true);
                    }
                    else
                    {
                        chkRXBufClr = Convert.ToInt32(false);
                    }
                    if (chkRXBufClr == Convert.ToInt32(true))
                    {
                        break;
                    }
                    if (startNo == 0)
                    {
                        break;
                    }
                    startNo--;
                }
            }

            // Error records whether a window was found; without a match startNo is 0.
            chkLoopNum = startNo;
            Error = chkRXBufClr;
            if (chkRXBufClr == Convert.ToInt32(true))
            {
                ASBData = MAKELONG(MAKEWORD((char)recBuf[chkLoopNum], (char)recBuf[chkLoopNum + 1]), MAKEWORD((char)recBuf[chkLoopNum + 2], (char)recBuf[chkLoopNum + 3]));
            }
            else
            {
                // Without a window the previous status word is the starting point, so a reply
                // carrying only the single byte updates just bits 0x4C.
                ASBData = (Int32)ASBDataDictionary[handleId];
            }

            // When the single byte lies after the window, or there is no window but the byte
            // exists, bits 0x4C of the word are replaced by the same bits of that byte. Example:
            // word 0x10 and byte 0x16 give (0x10 & ~0x4C) | (0x16 & 0x4C) = 0x10 | 0x04 = 0x14.
            if ((chkRXBufClr == Convert.ToInt32(true) && chkRXBufError == Convert.ToInt32(true) && chkLoopNum < chkRXStockClr) ||
                (chkRXBufClr == Convert.ToInt32(false) && chkRXBufError == Convert.ToInt32(true)))
            {
                ASBData &= ~MAKELONG4((char)'L', (char)'\0', (char)'\0', (char)'\0');
                ASBData |= MAKELONG4((char)(recBuf[chkRXStockClr] & 0x4C), (char)'\0', (char)'\0', (char)'\0');
            }

            ASBDataDictionary[handleId] = (UInt32)ASBData;

            // The loop body runs at most once, and only when flagPower is not -1; callers that
            // want only the status word pass -1. Fewer than 3 bytes give 0.
            for (; flagPower != -1; flagPower = Convert.ToInt32(false))
            {
                if (recBytes < 3)
                {
                    flagPower = Convert.ToInt32(false);
                    break;
                }
                flagPower = Convert.ToInt32(false);
                
                startNo = 0;
                // Scans pairs starting at indexes 0 through recBytes - 3. Example: {0x00, 0x3B,
                // 0x31, 0x00} sets flagPower to 1 at index 1.
                while (startNo != ((recBytes - 2)))
                {
                    if (recBuf[startNo] == 0x3B)
                    {
                        if (recBuf[startNo + 1] == 0x31)
                        {
                            flagPower = Convert.ToInt32(true);
                            break;
                        }
                    }
                    startNo += 1;
                }
                break;
            }

            // The result is 1 if the single byte, a window or, when requested, the power pair was
            // found.
            chkRXBufError |= Error;

            if (flagPower != -1)
            {
                chkRXBufError |= flagPower;
            }

            return chkRXBufError;
        }
        #endregion

        /// <summary>
        /// Initialises the log object only for TraceLogLevel.INFO, with the log file in the
        /// start-up folder; for any other level the object is left as constructed. Assigning a new
        /// object to the parameter would not reach the caller, so callers always pass their own
        /// instance.
        /// </summary>
        private void LogInit(
            EventTraceLog eventLog, 
            TraceLogLevel traceLogLevel)
        {
            if (traceLogLevel == TraceLogLevel.INFO)
            {
                if (eventLog == null)
                {
                    eventLog = new EventTraceLog();
                }
                eventLog.Init(Application.StartupPath + LogFileName, traceLogLevel, DeleteLogSize);
            }
        }

        /// <summary>
        /// Writes an entry only when the log object reports level INFO, so with any other
        /// configured level nothing is logged, not even FATAL messages. traceLogLevel is passed on
        /// with the message.
        /// </summary>
        private void Logput(
            EventTraceLog eventLog, 
            TraceLogLevel traceLogLevel,
            string dllName,
            string className,
            string methodName, 
            string msg)
        {

            if (eventLog.TraceLogLevel == TraceLogLevel.INFO)
            {
                eventLog.Logput(traceLogLevel,dllName,className,methodName,msg);
            }
        }
    }
}
