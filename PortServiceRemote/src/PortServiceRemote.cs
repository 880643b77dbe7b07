using System;
namespace PortServiceRemote
{

	// Classes declaration

	/// <summary>
	/// PortServiceRemote object that manages remote Port service call
	/// </summary>
	/// <seealso cref="PortServiceLocal">PortServiceLocal</seealso>
	/// <seealso cref="PortService">PortService</seealso>
	public class PortServiceRemoteObject : System.MarshalByRefObject
	{
		// Constants declaration

		/// <summary>
		/// IPC port name for PortServiceRemote used by PortServiceLocalRemote 
		/// </summary>
		public const string IpcPortName = "PortService";

		/// <summary>
		/// URI to connect to PortServiceRemote from PortServiceLocalRemote
		/// </summary>
		public const string IpcPortUri = "PortServiceUri";

		// EventHandlers declaration

		public delegate int PSOpenPortEventHandler(PSOpenPortEventArgs e, ref IntPtr portHandleid);
		/// <summary>
		/// Each wrapper below raises its event with no null check, so the hosting service must
		/// attach a handler to every event before clients call in. A call on an event with no
		/// handler throws NullReferenceException, which the remoting channel passes back to the
		/// client. If several handlers are attached, all of them run in order, the ref arguments
		/// are threaded through each one, and only the last handler's return value reaches the
		/// caller.
		/// </summary>
		public event PSOpenPortEventHandler PSOpenPortEvent;

		/// <summary>
		/// Open, read and write handlers return int codes and are described as
		/// PortServiceCallResult values. The configuration, close, ping and status handlers return
		/// bool. Keep each wrapper's return type in line with its delegate.
		/// </summary>
		public delegate int PSReadPortEventHandler(PSReadPortEventArgs e, ref byte[] readBuffer, ref uint numberOfBytesRead);
		public event PSReadPortEventHandler PSReadPortEvent;

		public delegate int PSWritePortEventHandler(PSWritePortEventArgs e, ref uint numberOfBytesWrite);
		public event PSWritePortEventHandler PSWritePortEvent;

		public delegate bool PSClosePortEventHandler(PSClosePortEventArgs e);
		public event PSClosePortEventHandler PSClosePortEvent;

		public delegate bool PSGetPortPropertiesEventHandler(PSGetPortPropertiesEventArgs e, ref DCB dcb);
		public event PSGetPortPropertiesEventHandler PSGetPortPropertiesEvent;

		public delegate bool PSSetPortPropertiesEventHandler(PSSetPortPropertiesEventArgs e);
		public event PSSetPortPropertiesEventHandler PSSetPortPropertiesEvent;

		public delegate bool PSGetPortTimeOutsEventHandler(PSGetPortTimeOutsEventArgs e, ref COMMTIMEOUTS commTimeOuts);
		public event PSGetPortTimeOutsEventHandler PSGetPortTimeOutsEvent;

		public delegate bool PSSetPortTimeOutsEventHandler(PSSetPortTimeOutsEventArgs e);
		public event PSSetPortTimeOutsEventHandler PSSetPortTimeOutsEvent;

		public delegate bool PSGetReadPortTimeOutsEventHandler(PSGetReadPortTimeOutsEventArgs e, ref uint rIntervalTimeout, ref uint rTotalTimeoutMultiplier, ref uint rTotalTimeoutConstant);
		public event PSGetReadPortTimeOutsEventHandler PSGetReadPortTimeOutsEvent;

		public delegate bool PSSetReadPortTimeOutsEventHandler(PSSetReadPortTimeOutsEventArgs e);
		public event PSSetReadPortTimeOutsEventHandler PSSetReadPortTimeOutsEvent;

		public delegate bool PSSetWritePortTimeOutsEventHandler(PSSetWritePortTimeOutsEventArgs e);
		public event PSSetWritePortTimeOutsEventHandler PSSetWritePortTimeOutsEvent;

		public delegate int PSUsbReadPortEventHandler(PSUsbReadPortEventArgs e, ref byte[] readBuffer, ref uint numberOfBytesRead);
		public event PSUsbReadPortEventHandler PSUsbReadPortEvent;

		public delegate int PSUsbWritePortEventHandler(PSUsbWritePortEventArgs e, ref uint numberOfBytesWrite);
		public event PSUsbWritePortEventHandler PSUsbWritePortEvent;

		public delegate int PSUsbGetOverlappedReadResultEventHandler(PSUsbGetOverlappedReadResultEventArgs e, ref byte[] readBuffer, ref uint numberOfBytesTransferred);
		public event PSUsbGetOverlappedReadResultEventHandler PSUsbGetOverlappedReadResultEvent;

		public delegate int  PSUsbGetOverlappedWriteResultEventHandler(PSUsbGetOverlappedWriteResultEventArgs e, ref uint numberOfBytesTransferred);
		public event PSUsbGetOverlappedWriteResultEventHandler PSUsbGetOverlappedWriteResultEvent;

		public delegate int PSNetOpenSocketEventHandler(PSNetOpenSocketEventArgs e, ref IntPtr socketHandleId);
		public event PSNetOpenSocketEventHandler PSNetOpenSocketEvent;

		public delegate int PSNetConnectSocketEventHandler(PSNetConnectSocketEventArgs e);
		public event PSNetConnectSocketEventHandler PSNetConnectSocketEvent;

		public delegate int PSNetSetSocketOptionEventHandler(PSNetSetSocketOptionEventArgs e);
		public event PSNetSetSocketOptionEventHandler PSNetSetSocketOptionEvent;

		public delegate int PSNetReadSocketEventHandler(PSNetReadSocketEventArgs e, ref byte[] readBuffer, ref uint numberOfBytesRead);
		public event PSNetReadSocketEventHandler PSNetReadSocketEvent;

		public delegate int PSNetWriteSocketEventHandler(PSNetWriteSocketEventArgs e, ref uint numberOfBytesWrite);
		public event PSNetWriteSocketEventHandler PSNetWriteSocketEvent;

		public delegate bool PSNetChkExistReadDataEventHandler(PSNetChkExistReadDataEventArgs e);
		public event PSNetChkExistReadDataEventHandler PSNetChkExistReadDataEvent;

		public delegate bool PSNetCloseSocketEventHandler(PSNetCloseSocketEventArgs e);
		public event PSNetCloseSocketEventHandler PSNetCloseSocketEvent;

		public delegate bool PSNetSnmPingEventHandler(PSNetSnmPingEventArgs e);
		public event PSNetSnmPingEventHandler PSNetSnmPingEvent;

		public delegate bool PSNetIcmPingEventHandler(PSNetIcmPingEventArgs e);
		public event PSNetIcmPingEventHandler PSNetIcmPingEvent;

		public delegate bool PSStartStatusThreadEventHandler(PSStartStatusThreadEventArgs e);
		public event PSStartStatusThreadEventHandler PSStartStatusThreadEvent;

		public delegate bool PSStartStatusThreadNetEventHandler(PSStartStatusThreadNetEventArgs e);
		public event PSStartStatusThreadNetEventHandler PSStartStatusThreadNetEvent;

		public delegate bool PSTerminateStatusThreadEventHandler(PSTerminateStatusThreadEventArgs e);
		public event PSTerminateStatusThreadEventHandler PSTerminateStatusThreadEvent;

		public delegate bool PSGetStatusResponseEventHandler(PSGetStatusResponseEventArgs e, ref byte[] statusResponse, ref uint statusResponseSize, ref int writeError, ref int readError);
		public event PSGetStatusResponseEventHandler PSGetStatusResponseEvent;

		/// <summary>
		/// PortServiceRemoteObject Constructor
		/// </summary>
		public PortServiceRemoteObject()
		{
		}

		/// <summary>
		/// Destructor
		/// </summary>
		~PortServiceRemoteObject()
		{
		}

		/// <summary>
		/// Overrided method for Remotig object lifetime permanent
		/// </summary>
		/// <returns>object for Remoting object lifetime</returns>
		public override object InitializeLifetimeService()
		{
			// Returning null gives this object an infinite remoting lease, so the lease manager
			// never disconnects it while idle. Clients can therefore hold their proxy between
			// calls without renewing a sponsor, and the object stays alive for as long as the
			// hosting service keeps it registered.
			return null;
		}
		/// <summary>
		/// Open serial port using PSOpenPort method in PortService.dll
		/// </summary>
		/// <param name="portName">serial, parallel, usb port names</param>
		/// <param name="portHandleId">port handle</param>
		/// <param name="reOpenFlg">reopen flag after SetPortProperties</param>
		/// <param name="logLevel">print log output level</param>
		/// <param name="processId">process id of calling process</param>
		/// <returns>PortServiceCallResult error code</returns>
		public int PSOpenPort(string portName, ref IntPtr portHandleId, bool reOpenFlg, PriraVex.TraceLogLevel logLevel, int processId)
		{
			// The initial 0 is never returned. The handler's result replaces it, or the call
			// throws.
			int returnResult = 0;
			//open port remotely by PortService
			returnResult = PSOpenPortEvent(new PSOpenPortEventArgs(portName, reOpenFlg, logLevel, processId), ref portHandleId);

			//return if remote Port service call success or fail
			return returnResult;
		}
		/// <summary>
		/// Read bytes from serial port using PSReadPort method in PortService.dll
		/// </summary>
		/// <param name="portHandleId">port handle</param>
		/// <param name="readBuffer">read buffer</param>
		/// <param name="numberOfBytesToRead">number of bytes request to read</param>
		/// <param name="numberOfBytesRead">real number of bytes read</param>
		/// <returns>PortServiceCallResult error code</returns>
		public int PSReadPort(IntPtr portHandleId, ref byte[] readBuffer, uint numberOfBytesToRead, ref uint numberOfBytesRead)
		{
			// The caller's readBuffer is passed to the handler as it is, and the array the handler
			// leaves in it is what the caller receives. Across the remoting channel a ref array is
			// serialized both ways, so both replacing the array and writing into it are returned.
			// The actual count comes back in numberOfBytesRead, not through the array's length.
			int returnResult = 0;
			//read bytes remotely by PortService
			returnResult = PSReadPortEvent(new PSReadPortEventArgs(portHandleId, numberOfBytesToRead), ref readBuffer, ref numberOfBytesRead);

			//return if remote Port service call success or fail
			return returnResult;

		}
		/// <summary>
		/// Write bytes to serial port using PSWritePort method in PortService.dll
		/// </summary>
		/// <param name="portHandleId">port handle</param>
		/// <param name="writeBuffer">write buffer</param>
		/// <param name="numberOfBytesToWrite">number of bytes request to write</param>
		/// <param name="numberOfBytesWrite">real number of bytes written</param>
		/// <returns>PortServiceCallResult error code</returns>
		public int PSWritePort(IntPtr portHandleId, byte[] writeBuffer, uint numberOfBytesToWrite, ref uint numberOfBytesWrite)
		{
			// This wrapper does not compare numberOfBytesToWrite with writeBuffer.Length. Any
			// bound on that count is left to the handler.
			int returnResult = 0;
			//write bytes remotely by PortService
			returnResult = PSWritePortEvent(new PSWritePortEventArgs(portHandleId, writeBuffer, numberOfBytesToWrite), ref numberOfBytesWrite);

			//return if remote Port service call success or fail
			return returnResult;

		}
		/// <summary>
		/// Close port using PSClosePort method in PortService.dll
		/// </summary>
		/// <param name="portHandleID">port handle</param>
		/// <param name="processId">process id of calling process</param>
		/// <returns>PortServiceCallResult error code</returns>
		public bool PSClosePort(IntPtr portHandleID, int processId)
		{
			// The initial false is never returned. The handler's result replaces it, or the call
			// throws.
			bool result = false;
			//close port remotely by PortService
			result = PSClosePortEvent(new PSClosePortEventArgs(portHandleID, processId));

			//return if remote Port service call success or fail
			return result;
		}
		/// <summary>
		/// Get port properties using PSGetPortProperties method in PortService.dll
		/// </summary>
		/// <param name="portHandleId">port handle</param>
		/// <param name="DCBlength">size of DCB structure</param>
		/// <param name="BaudRate">port baud rate</param>
		/// <param name="flags">flags property is a bitfields</param>
		/// <param name="wReserved">not used; must be zero</param>
		/// <param name="XonLim">minimum number of bytes in use allowed in the input buffer before the XON character is sent</param>
		/// <param name="XoffLim">maximum number of free bytes allowed in the input buffer before the XOFF character is sent</param>
		/// <param name="ByteSize">number of bits in the bytes transmitted and received</param>
		/// <param name="Parity">parity scheme to be used</param>
		/// <param name="StopBits">number of stop bits to be used</param>
		/// <param name="XonChar">value of the XON character for both transmission and reception</param>
		/// <param name="XoffChar">value of the XOFF character for both transmission and reception</param>
		/// <param name="ErrorChar">value of the character used to replace bytes with parity errors</param>
		/// <param name="EofChar">value of the character used to signal the end of data.</param>
		/// <param name="EvtChar">value of the character used to signal an event</param>
		/// <param name="wReserved1">reserved; do not use</param>
		/// <returns>PortServiceCallResult error code</returns>
		public bool PSGetPortProperties(IntPtr portHandleId, ref uint DCBlength, ref uint BaudRate, ref uint flags, ref ushort wReserved, ref ushort XonLim, ref ushort XoffLim,
		   ref byte ByteSize, ref byte Parity, ref byte StopBits, ref sbyte XonChar, ref sbyte XoffChar, ref sbyte ErrorChar, ref sbyte EofChar, ref sbyte EvtChar, ref ushort wReserved1)
		{
			// The initial false is never returned. The handler's result replaces it, or the call
			// throws.
			bool result = false;

			// The DCB starts with every field zero. The handler fills it through ref, and any
			// field the handler leaves untouched reaches the caller as 0.
			DCB dcb = new PortServiceRemote.DCB();

			//get port properties remotely by PortService
			result = this.PSGetPortPropertiesEvent(new PSGetPortPropertiesEventArgs(portHandleId), ref dcb);

			// These fields are copied out whether or not the handler returned true. On a failed
			// call, the caller's ref arguments are still overwritten, with zeros or whatever the
			// handler left, so check the return value before using them.
			DCBlength = dcb.DCBlength;
			BaudRate = dcb.BaudRate;
			flags = dcb.flags;
			wReserved = dcb.wReserved;
			XonLim = dcb.XonLim;
			XoffLim = dcb.XoffLim;
			ByteSize = dcb.ByteSize;
			Parity = dcb.Parity;
			StopBits = dcb.StopBits;
			XonChar = dcb.XonChar;
			XoffChar = dcb.XoffChar;
			ErrorChar = dcb.ErrorChar;
			EofChar = dcb.EofChar;
			EvtChar = dcb.EvtChar;
			wReserved1 = dcb.wReserved1;

			//return if remote Port service call success or fail
			return result;
		}
		/// <summary>
		/// Set port properties using PSSetPortProperties method in PortService.dll
		/// </summary>
		/// <param name="portHandleID">port handle</param>
		/// <param name="dcb">port properties (DCB structure)</param>
		/// <returns>PortServiceCallResult error code</returns>
		public bool PSSetPortProperties(IntPtr portHandleID, DCB dcb)
		{
			// The DCB is passed by value inside the event args, so the handler works on a copy and
			// nothing is written back to the caller.
			bool result = false;
			//set port properties remotely by PortService
			result = PSSetPortPropertiesEvent(new PSSetPortPropertiesEventArgs(portHandleID, dcb));

			//return if remote Port service call success or fail
			return result;
		}

		/// <summary>
		/// Get port timeouts of read/write command using PSGetPortTimeOuts method in PortService.dll
		/// </summary>
		/// <param name="portHandleId">port handle</param>
		/// <param name="ReadIntervalTimeout">timeout value between two read bytes</param>
		/// <param name="ReadTotalTimeoutMultiplier">multiplier of ReadTotalTimeoutConstant used to calculate total time-out period for read operations</param>
		/// <param name="ReadTotalTimeoutConstant">constant used to calculate total time-out period for read operations</param>
		/// <param name="WriteTotalTimeoutMultiplier">multiplier of WriteTotalTimeoutConstant used to calculate total time-out period for write operations</param>
		/// <param name="WriteTotalTimeoutConstant">constant used to calculate total time-out period for write operations</param>
		/// <returns>PortServiceCallResult error code</returns>
		public bool PSGetPortTimeOuts(IntPtr portHandleId,
   ref uint ReadIntervalTimeout,
   ref uint ReadTotalTimeoutMultiplier,
   ref uint ReadTotalTimeoutConstant,
   ref uint WriteTotalTimeoutMultiplier,
   ref uint WriteTotalTimeoutConstant)
		{
			bool result = false;

			// All five timeouts start at zero, and any field the handler leaves unset comes back
			// as 0.
			COMMTIMEOUTS commTimeOuts = new PortServiceRemote.COMMTIMEOUTS();

			//get port timeouts remotely by PortService
			result = PSGetPortTimeOutsEvent(new PSGetPortTimeOutsEventArgs(portHandleId), ref commTimeOuts);

			// The values are copied out even when the handler reports failure, so the caller's
			// previous values are always replaced. Read the return value before trusting these.
			ReadIntervalTimeout = commTimeOuts.ReadIntervalTimeout;
			ReadTotalTimeoutMultiplier = commTimeOuts.ReadTotalTimeoutMultiplier;
			ReadTotalTimeoutConstant = commTimeOuts.ReadTotalTimeoutConstant;
			WriteTotalTimeoutMultiplier = commTimeOuts.WriteTotalTimeoutMultiplier;
			WriteTotalTimeoutConstant = commTimeOuts.WriteTotalTimeoutConstant;

			//return if remote Port service call success or fail
			return result;
		}

		/// <summary>
		/// Set port timeouts of read/write command using PSSetPortTimeOuts method in PortService.dll
		/// </summary>
		/// <param name="portHandleId">port handle</param>
		/// <param name="rIntervalTimeout">timeout value between two read bytes</param>
		/// <param name="rTotalTimeoutMultiplier">multiplier of RTotalTimeoutConstant used to calculate total time-out period for read operations</param>
		/// <param name="rTotalTimeoutConstant">constant used to calculate total time-out period for read operations</param>
		/// <param name="wTotalTimeoutMultiplier">multiplier of WTotalTimeoutConstant used to calculate total time-out period for write operations</param>
		/// <param name="wTotalTimeoutConstant">constant used to calculate total time-out period for write operations</param>
		/// <returns>PortServiceCallResult error code</returns>
		public bool PSSetPortTimeOuts(IntPtr portHandleId, uint rIntervalTimeout, uint rTotalTimeoutMultiplier, uint rTotalTimeoutConstant, uint wTotalTimeoutMultiplier, uint wTotalTimeoutConstant)
		{
			bool result = false;
			//set port timeouts remotely by PortService
			result = PSSetPortTimeOutsEvent(new PSSetPortTimeOutsEventArgs(portHandleId, rIntervalTimeout, rTotalTimeoutMultiplier, rTotalTimeoutConstant, wTotalTimeoutMultiplier, wTotalTimeoutConstant));

			//return if remote Port service call success or fail
			return result;
		}
		/// <summary>
		/// Get port timeouts of read command using PSGetReadPortTimeOuts method in PortService.dll
		/// </summary>
		/// <param name="portHandleId">port handle</param>
		/// <param name="rIntervalTimeout">timeout value between two read bytes</param>
		/// <param name="rTotalTimeoutMultiplier">multiplier of rTotalTimeoutConstant used to calculate total time-out period for read operations</param>
		/// <param name="rTotalTimeoutConstant">constant used to calculate total time-out period for read operations</param>
		/// <returns>PortServiceCallResult error code</returns>
		public bool PSGetReadPortTimeOuts(IntPtr portHandleId, ref uint rIntervalTimeout, ref uint rTotalTimeoutMultiplier, ref uint rTotalTimeoutConstant)
		{
			// Unlike PSGetPortTimeOuts, the three ref values go straight to the handler. Values
			// the handler does not set keep whatever the caller passed in.
			bool result = false;

			//get port timeouts of read command remotely by PortService
			result = PSGetReadPortTimeOutsEvent(new PSGetReadPortTimeOutsEventArgs(portHandleId), ref rIntervalTimeout, ref rTotalTimeoutMultiplier, ref rTotalTimeoutConstant);

			//return if remote Port service call success or fail
			return result;
		}

		/// <summary>
		/// Set port timeouts of read command using PSSetReadPortTimeOuts method in PortService.dll
		/// </summary>
		/// <param name="portHandleId">port handle</param>
		/// <param name="rIntervalTimeout">timeout value between two read bytes</param>
		/// <param name="rTotalTimeoutMultiplier">multiplier of rTotalTimeoutConstant used to calculate total time-out period for read operations</param>
		/// <param name="rTotalTimeoutConstant">constant used to calculate total time-out period for read operations</param>
		/// <returns>PortServiceCallResult error code</returns>
		public bool PSSetReadPortTimeOuts(IntPtr portHandleId, uint rIntervalTimeout, uint rTotalTimeoutMultiplier, uint rTotalTimeoutConstant)
		{
			bool result = false;
			//set port timeouts of read command remotely by PortService
			result = PSSetReadPortTimeOutsEvent(new PSSetReadPortTimeOutsEventArgs(portHandleId, rIntervalTimeout, rTotalTimeoutMultiplier, rTotalTimeoutConstant));

			//return if remote Port service call success or fail
			return result;
		}
		/// <summary>
		/// Set port timeouts of write command using PSSetWritePortTimeOuts method in PortService.dll
		/// </summary>
		/// <param name="portHandleId">port handle</param>
		/// <param name="wTotalTimeoutMultiplier">multiplier of wTotalTimeoutConstant used to calculate total time-out period for write operations</param>
		/// <param name="wTotalTimeoutConstant">constant used to calculate total time-out period for write operations</param>
		/// <returns>PortServiceCallResult error code</returns>
		public bool PSSetWritePortTimeOuts(IntPtr portHandleId, uint wTotalTimeoutMultiplier, uint wTotalTimeoutConstant)
		{
			bool result = false;
			//set port timeouts of write command remotely by PortService
			result = PSSetWritePortTimeOutsEvent(new PSSetWritePortTimeOutsEventArgs(portHandleId, wTotalTimeoutMultiplier, wTotalTimeoutConstant));

			//return if remote Port service call success or fail
			return result;
		}
		/// <summary>
		/// Read bytes from usb port using PSUsbReadPort method in PortService.dll
		/// </summary>
		/// <param name="portHandleId">port handle</param>
		/// <param name="readBuffer">read buffer</param>
		/// <param name="numberOfBytesToRead">number of bytes request to read</param>
		/// <param name="numberOfBytesRead">real number of bytes read</param>
		/// <returns>PortServiceCallResult error code</returns>
		public int PSUsbReadPort(IntPtr portHandleId, ref byte[] readBuffer, uint numberOfBytesToRead, ref uint numberOfBytesRead)
		{
			int returnResult = 0;
			//read bytes remotely by PortService
			returnResult = PSUsbReadPortEvent(new PSUsbReadPortEventArgs(portHandleId, numberOfBytesToRead), ref readBuffer, ref numberOfBytesRead);

			//return if remote Port service call success or fail
			return returnResult;
		}
		/// <summary>
		/// Write bytes to usb port using PSUsbWritePort method in PortService.dll
		/// </summary>
		/// <param name="portHandleId">port handle</param>
		/// <param name="writeBuffer">write buffer</param>
		/// <param name="numberOfBytesToWrite">number of bytes request to write</param>
		/// <param name="numberOfBytesWrite">real number of bytes written</param>
		/// <param name="writeTimeout">maximum time to write (millisecond)</param>
		/// <returns>PortServiceCallResult error code</returns>
		public int PSUsbWritePort(IntPtr portHandleId, byte[] writeBuffer, uint numberOfBytesToWrite, ref uint numberOfBytesWrite, uint writeTimeout)
		{
			// writeTimeout travels inside the event args. This wrapper gives its millisecond value
			// no meaning of its own.
			int returnResult = 0;
			//write bytes remotely by PortService
			returnResult = PSUsbWritePortEvent(new PSUsbWritePortEventArgs(portHandleId, writeBuffer, numberOfBytesToWrite, writeTimeout), ref numberOfBytesWrite);

			//return if remote Port service call success or fail
			return returnResult;
		}
		/// <summary>
		/// Read result of overlapped read file by UsbReadPort method in PortService.dll
		/// </summary>
		/// <param name="portHandleId">port handle</param>
		/// <param name="readBuffer">read buffer</param>
		/// <param name="numberOfBytesTransferred">number of bytes transferred</param>
		/// <param name="wait">whether to wait for operation complete or not</param>
		/// <returns>PortServiceCallResult error code</returns>
		public int PSUsbGetOverlappedReadResult(IntPtr portHandleId, ref byte[] readBuffer, ref uint numberOfBytesTransferred, bool wait)
		{
			// The handle should be the one used in an earlier PSUsbReadPort, since this call
			// collects the result of that overlapped read. With wait false, the handler may report
			// that the operation is still pending instead of blocking.
			int returnResult = 0;
			//Read result of overlapped read remotely by PortService
			returnResult = PSUsbGetOverlappedReadResultEvent(new PSUsbGetOverlappedReadResultEventArgs(portHandleId, wait), ref readBuffer, ref numberOfBytesTransferred);

			//return if remote Port service call success or fail
			return returnResult;
		}
		/// <summary>
		/// Read result of overlapped write file by WriteFile method in PortService.dll
		/// </summary>
		/// <param name="portHandleId">port handle</param>
		/// <param name="numberOfBytesTransferred">number of bytes transferred</param>
		/// <param name="wait">whether to wait for operation complete or not</param>
		/// <returns>PortServiceCallResult error code</returns>
		public int PSUsbGetOverlappedWriteResult(IntPtr portHandleId, ref uint numberOfBytesTransferred, bool wait)
		{
			// The handle should be the one used in an earlier PSUsbWritePort. With wait false, the
			// handler may return before the transfer completes.
			int returnResult = 0;
			//Read result of overlapped write remotely by PortService
			returnResult = PSUsbGetOverlappedWriteResultEvent(new PSUsbGetOverlappedWriteResultEventArgs(portHandleId, wait), ref numberOfBytesTransferred);

			//return if remote Port service call success or fail
			return returnResult;
		}

		/// <summary>
		/// Open a network socket to iPAddress:portNo through the handler, and return its code. The
		/// socket handle comes back through socketHandleId. Clients only hand it back to the PSNet*
		/// and status calls here, and they do not use it as a local handle.
		/// </summary>
		public int PSNetOpenSocket(string iPAddress, ushort portNo, ref IntPtr socketHandleId, bool reOpenFlg, PriraVex.TraceLogLevel loglevel, int processId)
		{
			int returnResult = 0;
			//open socket remotely by PortService
			returnResult = PSNetOpenSocketEvent(new PSNetOpenSocketEventArgs(iPAddress, portNo, reOpenFlg, loglevel, processId), ref socketHandleId);

			//return if remote Port service call success or fail
			return returnResult;
		}

		/// <summary>
		/// Connect the socket opened by PSNetOpenSocket, and return the handler's int code.
		/// </summary>
		public int PSNetConnectSocket(IntPtr socketHandleId)
		{
			int returnResult = 0;
			//connect socket using Connect method remotely by PortService
			returnResult = PSNetConnectSocketEvent(new PSNetConnectSocketEventArgs(socketHandleId));

			//return if remote Port service call success or fail
			return returnResult;
		}

		/// <summary>
		/// Pass only the socket handle, because the handler chooses the option applied.
		/// </summary>
		public int PSNetSetSocketOption(IntPtr socketHandleId)
		{
			int returnResult = 0;
			//set socket option (non-blocking mode) using WSAIoctl method remotely by PortService
			returnResult = PSNetSetSocketOptionEvent(new PSNetSetSocketOptionEventArgs(socketHandleId));

			//return if remote Port service call success or fail
			return returnResult;
		}
		/// <summary>
		/// Read from a socket through the handler, waiting up to readTimeout. The buffer and count
		/// follow the same ref rules as PSReadPort.
		/// </summary>
		public int PSNetReadSocket(IntPtr socketHandleId, int readTimeout, ref byte[] readBuffer, uint numberOfBytesToRead, ref uint numberOfBytesRead)
		{
			int returnResult = 0;
			//Read Socket port remotely by PortService
			returnResult = PSNetReadSocketEvent(new PSNetReadSocketEventArgs(socketHandleId, readTimeout, numberOfBytesToRead), ref readBuffer, ref numberOfBytesRead);

			//return if remote Port service call success or fail
			return returnResult;
		}
		/// <summary>
		/// Write to a socket through the handler, waiting up to writeTimeout. As with PSWritePort,
		/// numberOfBytesToWrite is not checked against writeBuffer.Length here.
		/// </summary>
		public int PSNetWriteSocket(IntPtr socketHandleId, int writeTimeout, byte[] writeBuffer, uint numberOfBytesToWrite, ref uint numberOfBytesWrite)
		{
			int returnResult = 0;
			//Write Socket port remotely by PortService
			returnResult = PSNetWriteSocketEvent(new PSNetWriteSocketEventArgs(socketHandleId, writeTimeout, writeBuffer, numberOfBytesToWrite), ref numberOfBytesWrite);

			//return if remote Port service call success or fail
			return returnResult;
		}
		/// <summary>
		/// Return whether the handler finds data ready to read on the socket within readTimeout.
		/// </summary>
		public bool PSNetChkExistReadData(IntPtr socketHandleId, int readTimeout)
		{
			bool result = false;
			//check reading socket data remotely by PortService
			result = PSNetChkExistReadDataEvent(new PSNetChkExistReadDataEventArgs(socketHandleId, readTimeout));

			//return if remote Port service call success or fail
			return result;
		}
		/// <summary>
		/// Close a socket through the handler. The caller's processId is sent along, as it is for
		/// PSClosePort.
		/// </summary>
		public bool PSNetCloseSocket(IntPtr socketHandleId, int processId)
		{
			bool result = false;
			//close socket remotely by PortService
			result = PSNetCloseSocketEvent(new PSNetCloseSocketEventArgs(socketHandleId, processId));

			//return if remote Port service call success or fail
			return result;
		}

		/// <summary>
		/// Return the handler's bool for an SNM ping of iPAddress. Only success or failure reaches
		/// the caller.
		/// </summary>
		public bool PSNetSnmPing(string iPAddress)
		{
			bool result = false;
			//Ping by SNM remotely by PortService
			result = PSNetSnmPingEvent(new PSNetSnmPingEventArgs(iPAddress));

			//return if remote Port service call success or fail
			return result;
		}

		/// <summary>
		/// Return the handler's bool for an ICM ping of iPAddress.
		/// </summary>
		public bool PSNetIcmPing(string iPAddress)
		{
			bool result = false;
			//Ping by PSNetIcmPing remotely by PortService
			result = PSNetIcmPingEvent(new PSNetIcmPingEventArgs(iPAddress));

			//return if remote Port service call success or fail
			return result;
		}
		/// <summary>
		/// Ask the handler to start status monitoring on a port. The interval, the write and read
		/// timeouts, physicalDeviceID and sendBufferClearAtError are passed unchanged. Results are
		/// collected later with PSGetStatusResponse.
		/// </summary>
		public bool PSStartStatusThread(IntPtr portHandleId, int statusTimeInterval, uint writeTimeout, uint readTimeout, string physicalDeviceID, bool sendBufferClearAtError)
		{
			bool result = false;

			//Start status monitoring remotely by PortService
			result = PSStartStatusThreadEvent(new PSStartStatusThreadEventArgs(portHandleId, statusTimeInterval, writeTimeout, readTimeout, physicalDeviceID, sendBufferClearAtError));

			//return if remote Port service call success or fail
			return result;
		}
		/// <summary>
		/// Start status monitoring for a socket, polling every statusTimeInterval. pingCheck is
		/// passed on for the handler to decide whether to ping ipAddr.
		/// </summary>
		public bool PSStartStatusThreadNet(IntPtr socketHandleId, int statusTimeInterval, string ipAddr, bool pingCheck)
		{
			bool result = false;

			//Start status monitoring remotely by PortService
			result = PSStartStatusThreadNetEvent(new PSStartStatusThreadNetEventArgs(socketHandleId, statusTimeInterval, ipAddr, pingCheck));

			//return if remote Port service call success or fail
			return result;
		}
		/// <summary>
		/// Stop status monitoring for the given handle. The result is the handler's bool.
		/// </summary>
		public bool PSTerminateStatusThread(IntPtr portHandleId)
		{
			bool result = false;

			//Terminate Status monitoring remotely by PortService
			result = PSTerminateStatusThreadEvent(new PSTerminateStatusThreadEventArgs(portHandleId));

			//return if remote Port service call success or fail
			return result;
		}
		/// <summary>
		/// Fetch the latest status data, its size, and the write and read error values from the
		/// handler. dataDeleteFlg is passed on for the handler to decide whether the stored
		/// response is cleared after this read. Every ref argument keeps the caller's value
		/// wherever the handler does not set it.
		/// </summary>
		public bool PSGetStatusResponse(IntPtr portHandleId, ref byte[] statusResponse, ref uint statusResponseSize, ref int writeError, ref int readError, bool dataDeleteFlg)
		{
			bool result = false;
			//Get Status response remotely by PortService
			result = PSGetStatusResponseEvent(new PSGetStatusResponseEventArgs(portHandleId, dataDeleteFlg), ref statusResponse, ref statusResponseSize, ref writeError, ref readError);

			//return if remote Port service call success or fail
			return result;
		}
	}
	/// <summary>
	/// The five uint fields follow the Win32 COMMTIMEOUTS order, giving 5 x 4 = 20 bytes.
	/// [Serializable] lets the struct cross the remoting channel by value.
	/// </summary>
	[Serializable]
	public struct COMMTIMEOUTS
	{
		public uint ReadIntervalTimeout;
		public uint ReadTotalTimeoutMultiplier;
		public uint ReadTotalTimeoutConstant;
		public uint WriteTotalTimeoutMultiplier;
		public uint WriteTotalTimeoutConstant;
	}
	/// <summary>
	/// The field order and widths match the Win32 DCB structure: 4+4+4 bytes, then 3 ushorts (6),
	/// then 8 single bytes (8), then a final ushort (2), which gives 28 bytes. Reordering or
	/// resizing any field would break sequential marshalling of this struct to that API.
	/// [Serializable] is required so that the struct can cross the remoting channel by value.
	/// </summary>
	[Serializable]
	public struct DCB
	{
		public uint DCBlength;
		public uint BaudRate;
		public uint flags;
		public ushort wReserved;
		public ushort XonLim;
		public ushort XoffLim;
		public byte ByteSize;
		public byte Parity;
		public byte StopBits;
		public sbyte XonChar;
		public sbyte XoffChar;
		public sbyte ErrorChar;
		public sbyte EofChar;
		public sbyte EvtChar;
		public ushort wReserved1;
	}

}
#pragma warning restore 1591
