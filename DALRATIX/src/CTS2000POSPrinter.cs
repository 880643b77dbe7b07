/*
 * Implements a POS for .NET printer service object for one thermal model by specialising
 * CTS2K801POSPrinter, plus a small helper for calling into a native DLL. The constructor sets the
 * physical device ID and two behaviour flags, Open wraps base.Open with trace and error logging,
 * and two protected overrides replace base-class hooks for character-height data and NV image
 * sizing. UnManagedDll is meant to be used in this order: construct it (which loads the library),
 * call GetProcDelegate for each export, then Dispose.
 */
using System;
using System.Diagnostics;
using Microsoft.PointOfService;
using PriraVex;
using System.Runtime.InteropServices;

namespace DALRATIX
{
    /// <summary>
    /// CTS2000用POSPrinterサービスオブジェクトクラス
    /// </summary>
    [ServiceObject(DeviceType.PosPrinter, "CTS2000POSPrinter",
        "FABRIKAM Service Object for Thermal PosPrinter ver ", 1, 12)]
    public class CTS2000POSPrinter : CTS2K801POSPrinter
    {

        /// <summary>
        /// Passed as the class argument of every log call here, and also as the method argument
        /// inside the constructor.
        /// </summary>
        private const string ClassName = "CTS2000POSPrinter";

        #region "Constructor"

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public CTS2000POSPrinter()
        {
            try
            {
                // 物理デバイス名を格納する
                this.PhysicalDeviceID = "CITIZENCT-S2000";

                // Both flags are false for this model, while CTS651POSPrinter and CTS801POSPrinter
                // set them true.
                this.CheckResponse = false;
                this.SendBufferClearAtError = false;
            }
            catch (PosControlException e)
            {
                eventLog.Logput(TraceLogLevel.ERROR,
                    "DALRATIX.dll",
                    ClassName,
                    ClassName,
                    e.Message);
                // Rethrows the same PosControlException so the caller keeps its original error
                // code.
                throw e;
            }
            catch (Exception e)
            {
                eventLog.Logput(TraceLogLevel.ERROR,
                    "DALRATIX.dll",
                    ClassName,
                    ClassName,
                    e.Message);
                // Any other failure is logged and then replaced by a PosControlException with an
                // empty message and ErrorCode.Illegal, so construction only ever surfaces POS
                // error types.
                throw new PosControlException("", ErrorCode.Illegal);
            }
        }
        #endregion

        #region "Destructor"

        /// <summary>
        /// デストラクタ
        /// </summary>
        ~CTS2000POSPrinter()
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
                // The base class does the actual open; this override only adds logging before,
                // after and on failure.
                base.Open();
                // Records the device name from Properties once the open has succeeded.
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

                // Writes the error code by name and number plus the extended code, for example
                // ErrorCode:Illegal(106),Extended:0; if the value has no enum name, GetName
                // returns null and the name part comes out empty.
                eventLog.Logput(TraceLogLevel.LOG_INTERNAL,
                    "DALRATIX.dll",
                    ClassName,
                    "Open",
                    "ErrorCode:" + System.Enum.GetName(typeof(ErrorCode), pe.ErrorCode) + "(" + (int)pe.ErrorCode
                    + "),Extended:" + pe.ErrorCodeExtended.ToString());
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
                // Non-POS exceptions are normalised to ErrorCode.Illegal, which matches the fixed
                // 106 text logged just above.
                throw new PosControlException("", ErrorCode.Illegal);
            }
            // Reached only when base.Open returned normally, because both catch blocks throw.
            eventLog.Logput(TraceLogLevel.LOG_INTERNAL,
                "DALRATIX.dll",
                ClassName,
                "Open",
                "ErrorCode:Success(0),Extended:0");
        }

        protected override int GetCharHeightList()
        {
            // Packs the character codes 0x18 (24), 0x18 (24), 0x10 (16) and 0 into two words with
            // ConstManager.MAKEWORD, then joins them into one int with MAKELONG.
            return ConstManager.MAKELONG(ConstManager.MAKEWORD('\x18', '\x18'), ConstManager.MAKEWORD('\x10', '\0'));
        }

        protected override UInt32 GetNVSize(UInt32 imageSize)
        {
            // Hands imageSize unchanged to GetNVSizeLegacy and returns its result.
            return GetNVSizeLegacy(imageSize);
        }

        #endregion
    }

    /// <summary>
    /// Loads a native library by file name and hands out managed delegates for its exports; the
    /// module stays loaded until Dispose is called.
    /// </summary>
    public class UnManagedDll : IDisposable
    {
        [DllImport("kernel32")]
        static extern IntPtr LoadLibrary(string lpFileName);

        [DllImport("kernel32")]
        static extern IntPtr GetProcAddress
               (IntPtr hModule, string lpProcName);

        [DllImport("kernel32")]
        static extern bool FreeLibrary(IntPtr hModule);

        private IntPtr dllModuleHandle = IntPtr.Zero;

        public UnManagedDll(string fileName)
        {
            // A failed load leaves the handle at IntPtr.Zero, which Dispose then skips.
            dllModuleHandle = LoadLibrary(fileName);
        }

        public Delegate GetProcDelegate(string method, Type delegateType)
        {
            IntPtr funcPtr = GetProcAddress(dllModuleHandle, method);

            // Returns null rather than throwing when the export is not found, so callers must
            // check the result; delegateType must match the export's native signature.
            if (funcPtr != IntPtr.Zero)
            {
                Delegate obj = System.Runtime.InteropServices.Marshal.
                    GetDelegateForFunctionPointer(
                    funcPtr, delegateType);

                return obj;
            }
            return null;

        }

        public void Dispose()
        {
            // Skips FreeLibrary when the load failed and the handle is still zero.
            if (dllModuleHandle != IntPtr.Zero)
            {
                FreeLibrary(dllModuleHandle);
            }
        }
    }
}
