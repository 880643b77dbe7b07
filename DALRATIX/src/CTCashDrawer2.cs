/*
 * Cash drawer service object for one thermal device type, built on ThermalCashDrawerFamily. It
 * reads a CapStatus configuration entry into a private flag, which Open then copies into
 * Properties.CapStatus. Open also turns off clearing of the send buffer on errors for two specific
 * physical device IDs. It supplies the open-drawer byte sequence, whose last byte is the OnTimeCD
 * value that the base class takes from configuration.
 */
using System;
using System.Diagnostics;
using Microsoft.PointOfService;
using PriraVex;

namespace DALRATIX {
	/// <summary>
	/// CTCashDrawer2 class
	/// </summary>
	[ServiceObject(DeviceType.CashDrawer, "CTCashDrawer2", "Contoso Service Object for Cash Drawer ver ", 1, 12)]

	public class CTCashDrawer2 : ThermalCashDrawerFamily
	{
		/// <summary>
		/// Class name
		/// </summary>
		private	const string ClassName = "CTCashDrawer2";


		/// <summary>
		/// Whether the device reports drawer status; false until ReadConfigurationProperties finds
		/// a CapStatus entry of "001", and published to Properties.CapStatus by Open.
		/// </summary>
		private					Boolean	Status;

		/// <summary>
		/// Constructor
		/// </summary>
		public CTCashDrawer2()
		{
			try {
				Status			= false;

				EquipType		= (int)EQ_TYPE.EQ_TYPE_THERMAL;
				// Buffer clearing on error is the default for this class; Open switches it off
				// again for the two device IDs it checks.
				SendBufferClearAtError = true;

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
				// Any non-POS exception is logged and replaced by a PosControlException with
				// ErrorCode.Illegal, so callers only see POS errors.
				throw new PosControlException("", ErrorCode.Illegal);
			}
		}

		/// <summary>
		/// Destructor
		/// </summary>
		~CTCashDrawer2()
		{
			try {
				// Runs on the finalizer path with disposing set to false; exceptions are only
				// logged, because an exception escaping a finalizer would end the process.
				base.Dispose(false);
			}
			catch(PosControlException e) {
				eventLog.Logput	(
								TraceLogLevel.ERROR, "DALRATIX.dll", ClassName,
								"~CTCashDrawer2", e.Message 
							);
			}
			catch(Exception e) {
				eventLog.Logput	(
								TraceLogLevel.ERROR, "DALRATIX.dll", ClassName,
								"~CTCashDrawer2", e.Message 
							);
			}
		}


		/// <summary>
		/// Open method
		/// </summary>
		public override void Open()
		{
			try {
				// Status is copied into CapStatus only after base.Open returns, so any change made
				// to it during base.Open is reflected.
				eventLog.Logput	(
								TraceLogLevel.OUTPUT, "DALRATIX.dll", ClassName,
								"Open", ""
							);

				// Generic open
				base.Open();

				// Device status reporting capability
				Properties.CapStatus = Status;

				// S2000, S310
				if (String.Compare(PhysicalDeviceID, "CITIZENCT-S2000", true) == 0	||
				   String.Compare(PhysicalDeviceID, "CITIZENCT-S310",  true) == 0) {
					// The comparisons ignore case, so a lower-case ID also matches; for these
					// devices the send buffer is kept when an error occurs.
					SendBufferClearAtError = false;
				}

				eventLog.Logput	(
								TraceLogLevel.OUTDESC, "DALRATIX.dll", ClassName,
								"Open", "DeviceName:" +  Properties.DeviceName
							);
			}
			catch(PosControlException e) {
				eventLog.Logput	(
								TraceLogLevel.ERROR, "DALRATIX.dll", ClassName,
								"Open", e.Message 
							);
				eventLog.Logput	(
								TraceLogLevel.DEBUG, "DALRATIX.dll", ClassName,
								"Open", "\r\n" + e.StackTrace 
							);
				eventLog.Logput	(
								TraceLogLevel.EXIT, "DALRATIX.dll", ClassName,
								"Open", "ErrorCode:" +
								System.Enum.GetName(typeof(ErrorCode),
								e.ErrorCode) + "(" +
								(int)e.ErrorCode + "),Extended:" +
								e.ErrorCodeExtended.ToString()
							);
				throw e;
			}
			catch(Exception e) {
				eventLog.Logput	(
								TraceLogLevel.ERROR, "DALRATIX.dll", ClassName,
								"Open", e.Message 
							);
				eventLog.Logput	(
								TraceLogLevel.DEBUG, "DALRATIX.dll", ClassName,
								"Open", "\r\n" + e.StackTrace 
							);
				eventLog.Logput	(
								TraceLogLevel.EXIT, "DALRATIX.dll", ClassName,
								"Open", "ErrorCode:Illegal(106),Extended:0"
							);
				// Non-POS failures are reported as Illegal, matching the code written to the EXIT
				// log just above.
				throw new PosControlException("", ErrorCode.Illegal);
			}
			eventLog.Logput	(
							TraceLogLevel.EXIT, "DALRATIX.dll", ClassName,
							"Open", "ErrorCode:Success(0),Extended:0"
						);
		}

		/// <summary>
		/// Get cash drawer open command
		/// </summary>
		/// <param name="appCmd">CashDrawerCommand</param>
		/// <param name="reserved">Dummy</param>
		/// <param name="cdCmd">Cash drawer command data</param>
		/// <param name="cdCmdSize">Cash drawer command size</param>
		/// <returns>Error information</returns>
		protected override ErrorInfo GetCashDrawerCommands(Int32 appCmd, Int32 reserved, ref Byte[] cdCmd, ref UInt32 cdCmdSize)
		{
			ErrorInfo errorinfo = new ErrorInfo();
			Byte[] CASH_DRAW_CMD;

			errorinfo.errorCode	= ErrorCode.Success;

			// Fixed command template in which only the fifth byte varies: it takes OnTimeCD cast
			// to a byte. With the default configuration (10 remapped to 12) it ends in 12, and a
			// value such as 300 keeps only its low byte, 44.
			byte[] temporarys = new byte[] {0x10, 0x14, 0x01, 0x01, 0x00};
			temporarys[4] = (byte)OnTimeCD;
			CASH_DRAW_CMD		= temporarys;

			switch (appCmd) {
				case 1:		// open
					// Command 1 appends the five bytes to cdCmd through ConstManager.AppendChunk,
					// which also receives the size by reference; any other command leaves both
					// untouched and returns Illegal.
					ConstManager.AppendChunk(ref cdCmd, ref cdCmdSize, CASH_DRAW_CMD, (UInt32)CASH_DRAW_CMD.Length);
					break;
				default:
					errorinfo.errorCode = ErrorCode.Illegal;
					break;
			}
			return errorinfo;
		}

		/// <summary>
		/// Acquisition of configuration file
		/// </summary>
		protected override void ReadConfigurationProperties()
		{
			try {
				base.ReadConfigurationProperties();

				// Only the exact string "001" enables status reporting and any other non-empty
				// value disables it; a missing or empty entry leaves Status unchanged, false from
				// the constructor.
				String strBuf = GetConfigurationProperty("CapStatus");

				if (!String.IsNullOrEmpty(strBuf)) {
					if(strBuf.CompareTo("001") == 0) {
						Status = true;
					} else {
						Status = false;
					}
				}
			}
			catch(PosControlException e) {
				eventLog.Logput	(
								TraceLogLevel.ERROR, "DALRATIX.dll", ClassName,
								"ReadConfigurationProperties", e.Message
							);
				eventLog.Logput	(
								TraceLogLevel.DEBUG, "DALRATIX.dll", ClassName,
								"ReadConfigurationProperties", "\r\n" + e.StackTrace
							);
				throw e;
			}
			catch(Exception e) {

				eventLog.Logput	(
								TraceLogLevel.ERROR, "DALRATIX.dll", ClassName,
								"ReadConfigurationProperties", e.Message
							);
				eventLog.Logput	(
								TraceLogLevel.DEBUG, "DALRATIX.dll", ClassName,
								"ReadConfigurationProperties", "\r\n" + e.StackTrace
							);
				// As elsewhere in this class, a non-POS failure surfaces as a PosControlException
				// with ErrorCode.Illegal after being logged.
				throw new PosControlException("", ErrorCode.Illegal);
			}
		}
		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
		}
	}
}
