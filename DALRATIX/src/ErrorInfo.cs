using System;
using Microsoft.PointOfService;

//using event log.
using PriraVex;

namespace DALRATIX
{
    /// <summary>
    /// Holds a pair of public error fields, a POS error code and an extended integer code, which
    /// callers read and set directly.
    /// </summary>
    public class ErrorInfo
    {
        #region "constants and variables"
        private const string ClassName = "ErrorInfo";

        public ErrorCode errorCode;
        public int errorExtendedCode;
        /// <summary>
        /// The catch blocks in the constructor write their messages through this log.
        /// </summary>
        protected EventTraceLog eventLog;
        #endregion

        #region "constructor,destructor"
        public ErrorInfo()
        {
            try
            {
                // A new instance starts in the success state, with ErrorCode.Success and an
                // extended code of 0.
                errorCode = ErrorCode.Success;
                errorExtendedCode = 0;
            }
            catch (PosControlException e)
            {
                eventLog.Logput(TraceLogLevel.div_Error, "DALRATIX.dll", ClassName, ClassName, e.Message);
                throw e;
            }
            catch (System.Exception e)
            {
                eventLog.Logput(TraceLogLevel.div_Error, "DALRATIX.dll", ClassName, ClassName, e.Message);
                // Any exception other than PosControlException is logged, then replaced by a
                // PosControlException with ErrorCode.Illegal and an empty message, so callers only
                // see POS-style errors.
                throw new PosControlException("", ErrorCode.Illegal);
            }
        }
        ~ErrorInfo()
        {
        }
        #endregion
    }
}
