/*
 * Abstract base for thermal cash drawers that adds network-port handling and status polling to
 * CashDrawerCommon. For a network port, Claim on a disabled device checks the connection and
 * registers a status object with the port monitor. DoDeviceEnabled(true) either acknowledges the
 * claimed device or, when unclaimed, pings, opens the port and registers the status object itself.
 * Release stops that polling thread and closes the port, and Close unregisters the port monitor.
 * ReadConfigurationProperties sets OnTimeCD and Pin3: subclasses build drawer commands from
 * OnTimeCD, and Pin3 is copied into every status object created here.
 */
using System;
using System.Text;
using System.Threading;
using System.Diagnostics;
using Microsoft.PointOfService;
using PriraVex;

namespace DALRATIX {
	/// <summary>
	/// ThermalCashDrawerFamily Class（Abstract class）
	/// </summary>
	public abstract class ThermalCashDrawerFamily : CashDrawerCommon
	{
		/// <summary>
		/// Class name
		/// </summary>
		private	const string ClassName = "ThermalCashDrawerFamily";

		/// <summary>
		/// Drive-time value that subclasses put into their drawer command; starts at 10 and is
		/// normalized by ReadConfigurationProperties.
		/// </summary>
		protected				int		OnTimeCD;
		/// <summary>
		/// Copied into each ThermalCDStatusObjectCommand that Claim or DoDeviceEnabled creates, so
		/// a changed value only takes effect for status objects created afterwards.
		/// </summary>
		private					int		Pin3;

		/// <summary>
		/// ThermalCashDrawerFamily class's constructor
		/// </summary>
		public ThermalCashDrawerFamily()
		{
			try {
				// initialize properties
				OnTimeCD = 10;
				// Defaults used when the configuration has no usable OnTime or Pin3 entry.
				Pin3= 1;

			}
			catch(PosControlException e) {
				eventLog.Logput	(
								TraceLogLevel.ERROR, "DALRATIX.dll", ClassName,
								ClassName, e.Message 
							);
				throw e;
			}
			catch(Exception e) {
				eventLog.Logput	(
								TraceLogLevel.ERROR, "DALRATIX.dll", ClassName,
								ClassName, e.Message 
							);
				throw new PosControlException("", ErrorCode.Illegal);
			}
		}

		/// <summary>
		/// ThermalCashDrawerFamily class's destructor
		/// </summary>
		~ThermalCashDrawerFamily()
		{
			try {
				
				// Release object
				base.Dispose(false);
			}
			catch(PosControlException e) {
				eventLog.Logput	(
								TraceLogLevel.ERROR, "DALRATIX.dll", ClassName,
								"~ThermalCashDrawerFamily", e.Message 
							);
			}
			catch(Exception e) {
				eventLog.Logput	(
								TraceLogLevel.ERROR, "DALRATIX.dll", ClassName,
								"~ThermalCashDrawerFamily", e.Message 
							);
			}
		}

		/// <summary>
		/// Claim
		/// </summary>
		/// <param name="timeout">Time out</param>
		public override void Claim(Int32 timeout)
		{
			ErrorInfo	errorinfo = new ErrorInfo();
			try {
				eventLog.Logput	(
								TraceLogLevel.OUTPUT, "DALRATIX.dll", ClassName,
								"Claim", "timeout:" + timeout.ToString()
							);

				// A second Claim while already claimed returns at once, without logging an EXIT
				// line or touching the port.
				if (Claimed) {
					return;
				}
				Stopwatch sw = new Stopwatch();
				sw.Start();
				base.Claim(timeout);
				CheckCommon.PortType portType = checkCommon.PortCheck(PortName);

				// Status polling starts here only for a network port whose device is not yet
				// enabled; other ports get their status object when DoDeviceEnabled(true) runs.
				if (base.DeviceEnabled == false	&&
					portType == CheckCommon.PortType.NET) {

					errorinfo = checkCommon.CheckIsDeviceConnected(portMonitor,
																PortRef,
																SkipVendorCheck,
																WTotalTimeoutConstant
														 );
					if (errorinfo.errorCode != ErrorCode.Success) {
						// The claim is given up before throwing. The four network-reachability
						// extended codes are reported as Illegal while keeping their extended
						// code, and any other failure keeps the code CheckIsDeviceConnected
						// returned.
						Release();
						switch(errorinfo.errorExtendedCode) {
						case ErrorCodeExtended.InvalidIPAddress:
						case ErrorCodeExtended.PingCheck:
						case ErrorCodeExtended.PortCheck:
						case ErrorCodeExtended.PortHandle:
							errorinfo.errorCode	= ErrorCode.Illegal;
						break;
						default:
						break;
						}
						throw new PosControlException("", errorinfo.errorCode, errorinfo.errorExtendedCode);
					}

					try {
						// Failure to build the status object is reported as ErrorCode.Failure,
						// which the outer catch then logs and rethrows after releasing the claim.
						myStatus = new ThermalCDStatusObjectCommand();
						myStatus.Pin3 = Pin3;
						myStatus.CapStatus = Properties.CapStatus;
					}
					catch (Exception e2) {
						throw new PosControlException(e2.Message, ErrorCode.Failure);
					}
					// Drawer status changes detected by the status object are delivered to
					// SetDeviceStatusCashDrawerStatus.
					myStatus.CashDrawerStatusEvent += new StatusObject.SetDeviceStatusCashDrawerStatusEventHandler(SetDeviceStatusCashDrawerStatus);

					// Transmit status command
					myStatus.StatusCmd	 = new byte[3];
					myStatus.StatusCmd[0] = 0x10;
					myStatus.StatusCmd[1] = 0x04;
					myStatus.StatusCmd[2] = 0x01;
					myStatus.StatusCmdSize = 3;

					// The flag stays false after Claim; DoDeviceEnabled(true) sets it to true only
					// after the device has answered the acknowledge.
					portMonitor.SituateStatusThreadNet = false;
					portMonitor.PMSetStatusObject(PortRef, myStatus, (Int32)StatusBackInterval);
					// Waits at most 1500 ms for the status thread; the result of WaitOne is not
					// checked, so Claim also succeeds after a timeout.
					portMonitor.StatusThreadReady.WaitOne(1500);

				}
			}
			catch (PosControlException e2) {
				// Claimed is rechecked so that a second Release happens only if the claim is still
				// held after the earlier one.
				if (Claimed) {
					Release();
				}

				eventLog.Logput	(
								TraceLogLevel.ERROR, "DALRATIX.dll", ClassName,
								"Claim", e2.Message
							);
				eventLog.Logput	(
								TraceLogLevel.DEBUG, "DALRATIX.dll", ClassName,
								"Claim", e2.StackTrace
							);

				eventLog.Logput	(
								TraceLogLevel.EXIT, "DALRATIX.dll", ClassName,
								"Claim",
								"ErrorCode:" +
								System.Enum.GetName(typeof(ErrorCode),
								e2.ErrorCode) + "(" +
								(int)e2.ErrorCode + "),Extended:" +
								e2.ErrorCodeExtended.ToString()
							);
				throw e2;
			}
			catch (Exception e) {
				if (Claimed) {
					Release();
				}

				eventLog.Logput	(
								TraceLogLevel.ERROR, "DALRATIX.dll", ClassName,
								"Claim", e.Message
							);
				eventLog.Logput	(
								TraceLogLevel.DEBUG, "DALRATIX.dll", ClassName,
								"Claim", e.StackTrace
							);
				eventLog.Logput	(
								TraceLogLevel.EXIT, "DALRATIX.dll", ClassName,
								"Claim", "ErrorCode:Illegal(106),Extended:0"
							);
				throw new PosControlException("",ErrorCode.Illegal);
			}
			eventLog.Logput	(
							TraceLogLevel.EXIT, "DALRATIX.dll", ClassName,
							"Claim", "ErrorCode:Success(0),Extended:0"
						);
		}

		/// <summary>
		/// Close
		/// </summary>
		public override void Close()
		{
			try {

				eventLog.Logput	(
								TraceLogLevel.OUTPUT, "DALRATIX.dll", ClassName,
								"Close", ""
							);

				base.Close();

				if (portMonitor != null) {
					// The monitor reference is cleared after unregistering, so a later Close skips
					// this step.
					portMonitor.PMUnRegisterChannel();
					portMonitor = null;
				}
			}
			catch (PosControlException e) {
				eventLog.Logput	(
								TraceLogLevel.ERROR, "DALRATIX.dll", ClassName,
								"Close", e.Message
							);
				eventLog.Logput	(
								TraceLogLevel.DEBUG, "DALRATIX.dll", ClassName,
								"Close", e.StackTrace
							);

				eventLog.Logput	(
								TraceLogLevel.EXIT, "DALRATIX.dll", ClassName,
								"Close",
								"ErrorCode:" +
								System.Enum.GetName(typeof(ErrorCode),
								e.ErrorCode) + "(" +
								(int)e.ErrorCode + "),Extended:" +
								e.ErrorCodeExtended.ToString()
							);
				throw e;
			}
			catch (Exception e) {
				eventLog.Logput	(
								TraceLogLevel.ERROR, "DALRATIX.dll", ClassName,
								"Close", e.Message
							);
				eventLog.Logput	(
								TraceLogLevel.DEBUG, "DALRATIX.dll", ClassName,
								"Close", e.StackTrace
							);

				eventLog.Logput	(
								TraceLogLevel.EXIT, "DALRATIX.dll", ClassName,
								"Close", "ErrorCode:Illegal(106),Extended:0"
							);
				throw new PosControlException("", ErrorCode.Illegal);
			}
			eventLog.Logput	(
							TraceLogLevel.EXIT, "DALRATIX.dll", ClassName, "Close",
							"ErrorCode:Success(0),Extended:0"
						);
		}

		/// <summary>
		/// Open
		/// </summary>
		public override void Open()
		{
			base.Open();
		}

		/// <summary>
		/// Release
		/// </summary>
		public override void Release()
		{
			try {
				
				eventLog.Logput	(
								TraceLogLevel.OUTPUT, "DALRATIX.dll", ClassName,
								"Release", ""
							);

				base.Release();

				CheckCommon.PortType portType = checkCommon.PortCheck(PortName);

				// This mirrors Claim: only a network port on a disabled device had its status
				// thread started there, so only that case is torn down.
				if (base.DeviceEnabled == false		&&
					portType == CheckCommon.PortType.NET) {

					// The status thread is stopped before the port it uses is closed.
					portMonitor.PMTerminateStatusThread(PortRef);
					portMonitor.PMClosePort(PortRef);

					// Handle and socket ids are zeroed so PortRef no longer refers to the closed
					// connection.
					PortRef.PortHandleId = IntPtr.Zero;
					PortRef.SocketId	 = IntPtr.Zero;

					if(myStatus != null) {
						myStatus = null;
					}
				}
			}
			catch (PosControlException e) {
				eventLog.Logput	(
								TraceLogLevel.ERROR, "DALRATIX.dll", ClassName,
								"Release", e.Message
							);
				eventLog.Logput	(
								TraceLogLevel.DEBUG, "DALRATIX.dll", ClassName,
								"Release", e.StackTrace
							);

				eventLog.Logput	(
								TraceLogLevel.EXIT, "DALRATIX.dll", ClassName,
								"Release",
								"ErrorCode:" +
								System.Enum.GetName(typeof(ErrorCode),
								e.ErrorCode) + "(" +
								(int)e.ErrorCode + "),Extended:" +
								e.ErrorCodeExtended.ToString()
							);
				throw e;
			}
			catch (Exception e) {
				eventLog.Logput	(
								TraceLogLevel.ERROR, "DALRATIX.dll", ClassName,
								"Release", e.Message
							);
				eventLog.Logput	(
								TraceLogLevel.DEBUG, "DALRATIX.dll", ClassName,
								"Release", e.StackTrace
							);

				eventLog.Logput	(
								TraceLogLevel.EXIT, "DALRATIX.dll", ClassName,
								"Release", "ErrorCode:Illegal(106),Extended:0"
							);
				throw new PosControlException("", ErrorCode.Illegal);
			}
			eventLog.Logput	(
							TraceLogLevel.EXIT, "DALRATIX.dll", ClassName,
							"Release", "ErrorCode:Success(0),Extended:0"
						);
		}

		/// <summary>
		/// DeviceEnabled
		/// </summary>
		public override bool DeviceEnabled
		{
			get {

				try {
					// The getter only logs and returns the base value; a logging failure is logged
					// again as an EXIT line and rethrown.
					Logput	(
							TraceLogLevel.OUTPUT, "DALRATIX.dll", ClassName,
							"DeviceEnabled",
							"Get:" + base.DeviceEnabled.ToString()
						);
				}
				catch (PosControlException e) {
					Logput	(
							TraceLogLevel.EXIT, "DALRATIX.dll", ClassName,
							"DeviceEnabled", "ErrorCode:" +
							System.Enum.GetName(typeof(ErrorCode), e.ErrorCode)
							+ "(" + (int)e.ErrorCode + "),Extended:" +
							e.ErrorCodeExtended.ToString()
						);
					throw e;
				}

				return base.DeviceEnabled;
			}
			set {
				ErrorInfo	errorinfo = new ErrorInfo();

				Logput	(
						TraceLogLevel.OUTPUT, "DALRATIX.dll", ClassName,
						"DeviceEnabled", "Set:" + value.ToString()
					);

				// Setting the current value does nothing, so repeated sets cause no hardware
				// traffic; a failed change throws with the codes from DoDeviceEnabled.
				if (value != base.DeviceEnabled) {

					// Connect to hardware
					errorinfo = DoDeviceEnabled(value);
					if (errorinfo.errorCode != ErrorCode.Success) {
						Logput	(
								TraceLogLevel.EXIT, "DALRATIX.dll", ClassName,
								"DeviceEnabled",
								"ErrorCode:" +
								System.Enum.GetName(typeof(ErrorCode),
								errorinfo.errorCode) + "(" + (int)errorinfo.errorCode +
								"),Extended:" + errorinfo.errorExtendedCode.ToString()
							);
						throw new PosControlException(
													"",
													errorinfo.errorCode,
													errorinfo.errorExtendedCode
											);
					}
				}
			}
		}

		/// <summary>
		/// Actual form of the connection demand
		/// </summary>
		/// <returns>Results</returns>
		protected override ErrorInfo DoDeviceEnabled(bool enabled)
		{
			ErrorInfo errorinfo = new ErrorInfo();
			byte[] tempArray = new byte[2];
			Boolean retPingCheck = false;
			CheckCommon.PortType portType = CheckCommon.PortType.ILLEGAL;

			try {
				portType = checkCommon.PortCheck(PortName);

				if (enabled == true) {
					// The base enable runs first, and the extra network and status-object steps
					// happen only when it succeeds.
					errorinfo = base.DoDeviceEnabled(enabled);
					if (errorinfo.errorCode == ErrorCode.Success) {
						// Was after claiming is finish, and print port is NET port
						if (portType == CheckCommon.PortType.NET	&&
							Claimed	== true) {

							// Timeout of acknowledge command is set up short
							portMonitor.PMSetWritePortTimeOuts(
																PortRef,
																0,
																(UInt32)500
													);
							// Acknowledge
							errorinfo = checkCommon.SendPrinterStatus(portMonitor, PortRef);

							// Timeout of send data is set up default value
							portMonitor.PMSetWritePortTimeOuts(
																PortRef,
																0,
																WTotalTimeoutConstant
													);

							// If the acknowledge fails, the base enable is undone before throwing.
							// The catch below then finds base.DeviceEnabled false and does not
							// roll back a second time.
							if (errorinfo.errorCode != ErrorCode.Success) {
								base.DoDeviceEnabled(false);
								throw new PosControlException("", ErrorCode.NoHardware);
							}

							// Status is reset before the polling flag is raised, so the first
							// reports after enabling start from a clean state.
							myStatus.ResetAllStatus();

							portMonitor.SituateStatusThreadNet = true;
						} else {

							// An unclaimed network port is connected here. Address, port number,
							// ping mode and equipment type are copied into PortRef before use.
							if (Claimed == false	&&
								portType == CheckCommon.PortType.NET) {

								PortRef.IPAddr		= IPAddr;
								PortRef.PortNo		= PortNo;
								PortRef.PingCheck	= PingCheck;
								PortRef.EquipType	= EquipType;

								if (PortRef.PingCheck == true) {
									// PingCheck true uses PMNetIcmPing, otherwise PMNetSnmPing; a
									// false result skips opening the port and reports Extended
									// with PingCheck.
									retPingCheck = portMonitor.PMNetIcmPing(PortRef.IPAddr);
								} else {
									retPingCheck = portMonitor.PMNetSnmPing(PortRef.IPAddr);
								}

								if (retPingCheck == true) {

									errorinfo = portMonitor.PMOpenPort(
																	PortName,
                                                                    AccessMode,
                                                                    PortRef,
                                                                    PhysicalDeviceID
																);

									if (errorinfo.errorCode == ErrorCode.Success) {

										errorinfo = SetPortTimeOuts();

										if (errorinfo.errorCode != ErrorCode.Success) {
											// An opened port whose timeouts cannot be set is
											// closed again before the error is thrown.
											portMonitor.PMClosePort(PortRef);
										}
									}
								} else {
									errorinfo.errorCode		= ErrorCode.Extended;
									errorinfo.errorExtendedCode = ErrorCodeExtended.PingCheck;
								}

								if (errorinfo.errorCode != ErrorCode.Success) {
									throw new PosControlException(
																"",
																errorinfo.errorCode,
																errorinfo.errorExtendedCode
														 );
								}
							} else {
								// Every non-network port is checked with CheckIsDeviceConnected,
								// whether or not it is claimed.
								errorinfo = checkCommon.CheckIsDeviceConnected(portMonitor,
																			PortRef,
																			SkipVendorCheck,
																			WTotalTimeoutConstant
																 );
							}

							if (errorinfo.errorCode != ErrorCode.Success) {
								throw new PosControlException("",
															errorinfo.errorCode,
															errorinfo.errorExtendedCode
													 );
							}

							// Every path that reaches this point registers a fresh status object,
							// built the same way as in Claim.
							try {
								myStatus = new ThermalCDStatusObjectCommand();
								myStatus.Pin3 = Pin3;
								myStatus.CapStatus = Properties.CapStatus;
							}
							catch (Exception e2) {
								throw new PosControlException(e2.Message, ErrorCode.Failure);
							}
							myStatus.CashDrawerStatusEvent += new StatusObject.SetDeviceStatusCashDrawerStatusEventHandler(SetDeviceStatusCashDrawerStatus);

							// Transmit status command
							myStatus.StatusCmd	 = new byte[3];
							// The first two command bytes come from the converted word, and the
							// third is set directly.
							tempArray			 = BitConverter.GetBytes(ConstManager.MAKEWORD('\x10', '\x04'));
							tempArray.CopyTo(myStatus.StatusCmd, 0);
							myStatus.StatusCmd[2] = 0x01;
							myStatus.StatusCmdSize = 3;

							if (portType == CheckCommon.PortType.NET) {
								// Only network ports raise the polling flag; for other port types
								// it is left as it is.
								portMonitor.SituateStatusThreadNet = true;
							}

							portMonitor.PMSetStatusObject(PortRef, myStatus, (Int32)StatusBackInterval);
							portMonitor.StatusThreadReady.WaitOne(1500);
						}
					}
				} else {
					// Disabling only calls the base; its result is not copied into errorinfo.
					base.DoDeviceEnabled(enabled);
				}
			}
			catch (PosControlException e2) {
				// Rollback: if the base already reached the requested state before the failure,
				// the opposite state is requested again. For example, enable succeeds in the base,
				// the unclaimed ping then fails, and DoDeviceEnabled(false) undoes the enable.
				if (base.DeviceEnabled == enabled) {
					DoDeviceEnabled(!enabled);
				}
				eventLog.Logput	(
								TraceLogLevel.ERROR, "DALRATIX.dll", ClassName,
								"DoDeviceEnabled", e2.Message
							);
				eventLog.Logput	(
								TraceLogLevel.DEBUG, "DALRATIX.dll", ClassName,
								"DoDeviceEnabled", e2.StackTrace
							);
				throw e2;
			}
			catch (Exception e) {
				if (base.DeviceEnabled == enabled) {
					DoDeviceEnabled(!enabled);
				}

				eventLog.Logput	(
								TraceLogLevel.ERROR, "DALRATIX.dll", ClassName,
								"DoDeviceEnabled", e.Message
							);
				eventLog.Logput	(
								TraceLogLevel.DEBUG, "DALRATIX.dll", ClassName,
								"DoDeviceEnabled", e.StackTrace
							);

				// Non-POS failures are reported as Illegal after the same rollback.
				throw new PosControlException("", ErrorCode.Illegal);
			}
			return errorinfo;
		}

		/// <summary>
		/// Acquisition of configuration file
		/// </summary>
		protected override void ReadConfigurationProperties()
		{
			String strBuf = String.Empty;
			Int32 iBuf;

			base.ReadConfigurationProperties();

			// Conduction time

			strBuf = GetConfigurationProperty("OnTime");

			if (!String.IsNullOrEmpty(strBuf)) {
				if(Int32.TryParse(strBuf, out iBuf)) {
					OnTimeCD = iBuf;
				}
			}

			// OnTime values 10 and 13 both become 12. For example, the default 10 or an entry "13"
			// yields 12, "20" yields 20, and a non-numeric entry keeps the earlier value, which is
			// 10 and so becomes 12.
			if(OnTimeCD == 10 ||
			   OnTimeCD == 13) {
				OnTimeCD = 12;
			}

			// Pin3

			strBuf = GetConfigurationProperty("Pin3");

			// A non-numeric or empty Pin3 entry leaves the default of 1.
			if (!String.IsNullOrEmpty(strBuf)) {
				if(Int32.TryParse(strBuf, out iBuf)) {
					Pin3 = iBuf;
				}
			}
		}
		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
		}
	}
}
