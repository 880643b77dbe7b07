/*
 * Configures the POS for .NET printer service object for another thermal model on top of
 * CTS2K801POSPrinter. The constructor sets the physical device ID and turns on CheckResponse and
 * SendBufferClearAtError. Open adds logging around base.Open and turns any non-POS failure into
 * ErrorCode.Illegal. Unlike CTS2000POSPrinter, this class does not override the character-height
 * or NV sizing hooks, so the base class's versions apply.
 */
using System;
using System.Diagnostics;
using Microsoft.PointOfService;
using PriraVex;

namespace DALRATIX
{
    /// <summary>
    /// CTS651用POSPrinterサービスオブジェクトクラス
    /// </summary>
    [ServiceObject(DeviceType.PosPrinter, "CTS651POSPrinter",
        "FABRIKAM Service Object for Thermal PosPrinter ver ", 1, 12)]
    public class CTS651POSPrinter : CTS2K801POSPrinter
    {

        /// <summary>
        /// Tag used as the class name in every log entry from this type.
        /// </summary>
        private const string ClassName = "CTS651POSPrinter";

        #region "Constructor"

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public CTS651POSPrinter()
        {
            try
            {
                // 物理デバイス名を格納する
                this.PhysicalDeviceID = "CITIZENCT-S651";

                // Set true here, whereas CTS2000POSPrinter sets it false.
                this.CheckResponse = true;

                this.SendBufferClearAtError = true;
            }
            catch (PosControlException e)
            {
                eventLog.Logput(TraceLogLevel.ERROR,
                    "DALRATIX.dll",
                    ClassName,
                    ClassName,
                    e.Message);
                // The original PosControlException propagates after logging, with its error code
                // unchanged.
                throw e;
            }
            catch (Exception e)
            {
                eventLog.Logput(TraceLogLevel.ERROR,
                    "DALRATIX.dll",
                    ClassName,
                    ClassName,
                    e.Message);
                // Other exception types become ErrorCode.Illegal with an empty message, so the
                // caller never receives a non-POS exception from construction.
                throw new PosControlException("", ErrorCode.Illegal);
            }
        }
        #endregion

        #region "Destructor"

        /// <summary>
        /// デストラクタ
        /// </summary>
        ~CTS651POSPrinter()
        {
        }
        #endregion

        #region "Open"

        /// <summary>
        /// デバイスをオープンする。
        /// </summary>
        public override void Open()
        {
            try
            {
                eventLog.Logput(TraceLogLevel.LOG_TRACE,
                    "DALRATIX.dll",
                    ClassName,
                    "Open",
                    "");
                // All device work happens in the base class; a throw there goes to one of the
                // catch blocks below.
                base.Open();
                eventLog.Logput(TraceLogLevel.WARNING,
                    "DALRATIX.dll",
                    ClassName,
                    "Open",
                    "DeviceName:" + (this.Properties.DeviceName));
            }
            catch (PosControlException pe)
            {
                eventLog.Logput(TraceLogLevel.ERROR,
                    "DALRATIX.dll",
                    ClassName,
                    "Open",
                    pe.Message);
                    
                eventLog.Logput(TraceLogLevel.LOG_DETAIL,
                    "DALRATIX.dll",
                    ClassName,
                    "Open",
                    "\r\n" + pe.StackTrace);

                // Logs the failing code as name(number) plus the extended code; an enum value with
                // no name yields an empty name part.
                eventLog.Logput(TraceLogLevel.LOG_INTERNAL,
                    "DALRATIX.dll",
                    ClassName,
                    "Open",
                    "ErrorCode:" + System.Enum.GetName(typeof(ErrorCode), pe.ErrorCode) + "(" + (int)pe.ErrorCode
                    + "),Extended:" + pe.ErrorCodeExtended.ToString());
                // Rethrown after the three log entries, so the caller still sees the failure.
                throw pe;
            }
            catch (Exception e)
            {
                eventLog.Logput(TraceLogLevel.ERROR,
                    "DALRATIX.dll",
                    ClassName,
                    "Open",
                    e.Message);
                eventLog.Logput(TraceLogLevel.LOG_DETAIL,
                    "DALRATIX.dll",
                    ClassName,
                    "Open",
                    "\r\n" + e.StackTrace);
                eventLog.Logput(TraceLogLevel.LOG_INTERNAL,
                    "DALRATIX.dll",
                    ClassName,
                    "Open",
                    "ErrorCode:Illegal(106),Extended:0");
                // Matches the hard-coded Illegal(106) entry written just before it.
                throw new PosControlException("", ErrorCode.Illegal);
            }
            // Only logged on success, since every catch path ends in a throw.
            eventLog.Logput(TraceLogLevel.LOG_INTERNAL,
                "DALRATIX.dll",
                ClassName,
                "Open",
                "ErrorCode:Success(0),Extended:0");
        }
        #endregion
    }
}
