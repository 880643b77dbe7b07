/*
 * Holds plain data records for a point-of-service printer driver: a bitmap record, a rotated-text
 * buffer, per-port connection and status-thread settings, and a thermal printer status object. The
 * status object decodes an automatic status-back word into cover, paper, power and auto-cutter
 * states. For each state it keeps the last reported code, and it calls a base-class report method
 * only when the decoded code differs from that code. The stored code is updated only when the
 * report returns true, so a failed report is retried on the next word.
 */
using System;
using System.Collections.Generic;
using Microsoft.PointOfService;

namespace DALRATIX
{
    /// <summary>
    /// Record for one bitmap. The constructor starts it empty, so callers must fill Data, RawData
    /// and the sizes before use.
    /// </summary>
    public class BitmapObject
    {
        public UInt32 DataID;
        public Byte[] Data;
        public UInt32 DataSize;
        public UInt32 ImageSize = 0;
        public Int32 x;
        public Int32 y;
        public Byte[] RawData;
        public Byte[] HeaderCommand;

        /// <summary>
        /// Sets both byte arrays and HeaderCommand to null and every id and size to zero. A
        /// PosControlException is rethrown as is, and any other exception becomes ErrorCode.Illegal
        /// with an empty message.
        /// </summary>
        public BitmapObject()
        {
            try
            {
                this.DataID = 0;
                this.Data = null;
                this.DataSize = 0;
                this.ImageSize = 0;
                this.x = 0;
                this.y = 0;
                this.RawData = null;
                this.HeaderCommand = null;
            }
            catch (Microsoft.PointOfService.PosControlException ex)
            {
                throw ex;
            }
            catch
            {
                throw new Microsoft.PointOfService.PosControlException("", ErrorCode.Illegal);
            }

        }

        /// <summary>
        /// Finalizer that only drops references and zeroes fields. It frees no unmanaged resource.
        /// </summary>
        ~BitmapObject()
        {
            try
            {
                this.DataID = 0;
                this.Data = null;
                this.DataSize = 0;
                this.ImageSize = 0;
                this.x = 0;
                this.y = 0;
                this.RawData = null;
                this.HeaderCommand = null;
            }
            catch (Microsoft.PointOfService.PosControlException ex)
            {
                throw ex;
            }
            catch
            {
                throw new Microsoft.PointOfService.PosControlException("", ErrorCode.Illegal);
            }
        }
    }

    /// <summary>
    /// Buffer of bytes and a byte count for rotated text, starting null and zero.
    /// </summary>
    public class RotateTextObject
    {
        private const string ClassName = "RotateTextObject";

        public Byte[] Data;
        public UInt32 DataSize;
        protected PriraVex.EventTraceLog eventLog;

        public RotateTextObject()
        {
            try
            {
                this.Data = null;
                this.DataSize = 0;
            }
            catch (Microsoft.PointOfService.PosControlException ex)
            {
                // Logs with the class name as both class and method name, then rethrows.
                eventLog.Logput(PriraVex.TraceLogLevel.Error, "DALRATIX.dll", ClassName, ClassName, ex.Message);
                throw ex;
            }
            catch (Exception ex)
            {
                // Any non-POS exception is logged, then replaced by a PosControlException with
                // ErrorCode.Illegal and an empty message.
                eventLog.Logput(PriraVex.TraceLogLevel.Error, "DALRATIX.dll", ClassName, ClassName, ex.Message);
                throw new Microsoft.PointOfService.PosControlException("", ErrorCode.Illegal);
            }

        }

        /// <summary>
        /// Finalizer that drops the buffer and zeroes the size, logging any error under the
        /// finalizer's name.
        /// </summary>
        ~RotateTextObject()
        {
            try
            {
                this.Data = null;
                this.DataSize = 0;
            }
            catch (Microsoft.PointOfService.PosControlException ex)
            {
                eventLog.Logput(PriraVex.TraceLogLevel.Error, "DALRATIX.dll", ClassName, "~RotateTextObject", ex.Message);
                throw ex;
            }
            catch (Exception ex)
            {
                eventLog.Logput(PriraVex.TraceLogLevel.Error, "DALRATIX.dll", ClassName, "~RotateTextObject", ex.Message);
                throw new Microsoft.PointOfService.PosControlException("", ErrorCode.Illegal);
            }
        }
    }


    /// <summary>
    /// Status object for thermal printers that report through status-back words. It handles nonzero
    /// words itself and passes zero words to StatusObject unless they mean paper empty.
    /// </summary>
    public class ThermalStatusObjectASBCommand : StatusObject
    {
        /// <summary>
        /// Printer status codes passed to SetDeviceStatusPrinterStatus and kept in CoverStatusCode
        /// and PaperStatusCode.
        /// </summary>
        private const int StatusCoverOpen = 11;
        private const int StatusCoverOK = 12;
        private const int StatusReceiptEmpty = 24;
        private const int StatusReceiptNearEmpty = 25;
        private const int StatusReceiptPaperOK = 26;

        /// <summary>
        /// Sets ASBFlag and seeds the stored codes with the same starting values that
        /// ResetAllStatus writes. Any decoded code that differs from these is reported on the first
        /// word.
        /// </summary>
        public ThermalStatusObjectASBCommand()
        {
            this.ASBFlag = true;
            this.CoverStatusCode = ConstManager.MAKELONG(0xFFFF, 12);         //Close
            this.PaperStatusCode = ConstManager.MAKELONG(0xFFFF, 26);         //Paper OK
            this.PowerStateStatusCode = (PowerState)ConstManager.MAKELONG(0xFFFF, 2004);   //Off
        }

        ~ThermalStatusObjectASBCommand()
        {
        }

        /// <summary>
        /// Compares each decoded state with its stored code and reports only changes. Worked
        /// example: asbData 0x20028 sets bit 0x8, giving power OffOffline and writeASB true. Bit
        /// 0x20 gives cover code 11. Bit 0x800 is clear, so the cutter level is None. Bit 0x20000
        /// misses 0xC0000 but hits 0x30000, giving paper code 25. The method then returns true.
        /// </summary>
        public override bool SetStatusString(UInt32 asbData, UInt32 respSize, ref bool writeASB)
        {
            int newCoverStatusCode, newPaperStatusCode, newAutoCutterErrorStatusCode;
            PowerState newPowerStateStatusCode;
            bool result;

            // A zero word is treated as receipt empty only when the response is exactly 8 bytes
            // long. In every other zero-word case, control falls through to the base class.
            if (asbData == 0)
            {
                if (respSize == 8)
                {
                    newPaperStatusCode = StatusReceiptEmpty;
                    if (newPaperStatusCode != PaperStatusCode)
                    {
                        // Returns false only when paper empty was newly reported. If paper was
                        // already empty or the report failed, the base class handles the word
                        // instead.
                        if (this.SetDeviceStatusPrinterStatus(newPaperStatusCode))
                        {
                            PaperStatusCode = newPaperStatusCode;
                            return false;
                        }
                    }
                }
            }
            else
            {
                // writeASB is only ever set to true here, never cleared, so the caller's value
                // stays unchanged while power is on.
                if ((asbData & 0x8) != 0)                                                        //true : Power Off
                {
                    newPowerStateStatusCode = PowerState.OffOffline;
                    writeASB = true;
                }
                else                                                                //false : Power On
                    newPowerStateStatusCode = PowerState.Online;

                // The stored power state changes only if SetDeviceStatusPowerState returns true,
                // so a failed report repeats on the next word.
                if (newPowerStateStatusCode != PowerStateStatusCode)
                    if (this.SetDeviceStatusPowerState(newPowerStateStatusCode))
                        PowerStateStatusCode = newPowerStateStatusCode;

                // Bit 0x20 set means cover open (11), clear means cover OK (12).
                if ((asbData & 0x20) != 0)                                                       //true : Cover Open
                    newCoverStatusCode = StatusCoverOpen;
                else                                                                //false : Cover Close
                    newCoverStatusCode = StatusCoverOK;

                if (newCoverStatusCode != CoverStatusCode)
                    if (this.SetDeviceStatusPrinterStatus(newCoverStatusCode))
                        CoverStatusCode = newCoverStatusCode;

                //Auto Cutter Error
                if ((asbData & 0x800) != 0)                                                      //true : Error
                {
                    // AutoCutterErrorStatusCode holds 1 for error and 0 for normal. Only a change
                    // between these reports Fatal or None.
                    newAutoCutterErrorStatusCode = 1;
                    if (newAutoCutterErrorStatusCode != AutoCutterErrorStatusCode)
                        if (this.SetAutoCutterError(PrinterErrorLevel.Fatal))
                            AutoCutterErrorStatusCode = newAutoCutterErrorStatusCode;
                }
                else                                                                //false : Normal
                {
                    newAutoCutterErrorStatusCode = 0;
                    if (newAutoCutterErrorStatusCode != AutoCutterErrorStatusCode)
                        if (this.SetAutoCutterError(PrinterErrorLevel.None))
                            AutoCutterErrorStatusCode = newAutoCutterErrorStatusCode;
                }

                //Paper Status
                if ((asbData & 0xC0000) != 0)                                                // Paper End
                {
                    // Paper-end bits take precedence, so a word with both 0x40000 and 0x10000 set
                    // reports 24, not 25.
                    newPaperStatusCode = StatusReceiptEmpty;
                }
                else if ((asbData & 0x30000) != 0)                                           // Paper Near End
                {
                    newPaperStatusCode = StatusReceiptNearEmpty;
                }
                else                                                                        // Paper OK
                {
                    newPaperStatusCode = StatusReceiptPaperOK;
                }

                if (newPaperStatusCode != PaperStatusCode)
                    if (this.SetDeviceStatusPrinterStatus(newPaperStatusCode))
                        PaperStatusCode = newPaperStatusCode;

                // Every nonzero word ends here with true, without calling the base class.
                return true;
            }

            // Reached only for zero words not consumed above. The base class decides both the
            // result and writeASB.
            result = base.SetStatusString(asbData, respSize, ref writeASB);
            return result;
        }

        /// <summary>
        /// Restores the constructor's starting codes so that any decoded cover, paper or power code
        /// that differs from them is reported again. AutoCutterErrorStatusCode is left as is.
        /// </summary>
        public void ResetAllStatus()
        {
            this.CoverStatusCode = ConstManager.MAKELONG(0xFFFF, 12);         //Close
            this.PaperStatusCode = ConstManager.MAKELONG(0xFFFF, 26);         //Paper OK
            this.PowerStateStatusCode = (PowerState)ConstManager.MAKELONG(0xFFFF, 2004);   //Off
        }
    }


    /// <summary>
    /// Settings and runtime handles for one physical port. It covers serial, socket and USB fields,
    /// the status polling thread with its two events, and the status objects attached to the port.
    /// </summary>
    public class PortSpecification
    {
        public PriraVex.NamedMutex ReadWrite;
        /// <summary>
        /// Plain object used as a lock for this port's shared state. The constructor always creates
        /// it, so it is never null after construction.
        /// </summary>
        public System.Object PSLock;
        /// <summary>
        /// Starts at 5. The units depend on how the status thread uses it.
        /// </summary>
        public int StatusTimeInterval;
        public IntPtr PortId;
        public string PortName;
        public string PhysicalDeviceID;
        public ConstManager.AccessMode AccessMode;
        public System.Threading.Thread StatusThreadHandle;
        /// <summary>
        /// Status objects attached to this port. It starts as an empty list and is set to null by
        /// the finalizer.
        /// </summary>
        public List<PMStatusObject> PMStatusObjList;
        public int NumberOfObjectsAttached;
        /// <summary>
        /// Both events start null here, so code that waits on or sets them must create them first.
        /// </summary>
        public System.Threading.AutoResetEvent TerminateStatusThread;
        public System.Threading.AutoResetEvent StatusThreadTerminating;

        // For Socket communication
        public IntPtr SocketId;
        /// <summary>
        /// Address and port number used for socket connections, starting as an empty string and 0.
        /// </summary>
        public string IPAddr;
        public ushort PortNo;

        // For USB communication
        public uint TOwrite;
        /// <summary>
        /// Read and write timeouts for the port, plus separate USB timeouts below, all starting at
        /// zero.
        /// </summary>
        public uint TOread;
        //Device Connected Equipments
        public byte ConnEquipments;
        public bool PingCheck;
        public bool UseUSB;
        public UInt32 ToutUsbW;
        public UInt32 ToutUsbR;

        // For DirectIO
        public byte[] BufferBG;

        /// <summary>
        /// Defaults to 3 KB (3072 bytes).
        /// </summary>
        public uint WriteBufferSize;
        public bool SendBufferClearAtError;

        /// <summary>
        /// Gives each field a neutral default: null handles, zero ids and timeouts, empty strings,
        /// access mode AMNone, a new lock, an empty status list and a 64-byte DirectIO buffer.
        /// </summary>
        public PortSpecification()
        {
            try
            {
                this.ReadWrite = null;
                this.PSLock = new object();
                this.StatusTimeInterval = 5;
                this.NumberOfObjectsAttached = 0;
                this.PortId = System.IntPtr.Zero;
                this.PortName = "";
                this.PhysicalDeviceID = "";
                this.AccessMode = ConstManager.AccessMode.AMNone;
                this.StatusThreadHandle = null;
                this.PMStatusObjList = new List<PMStatusObject>();
                this.TerminateStatusThread = null;
                this.StatusThreadTerminating = null;
                this.SocketId = System.IntPtr.Zero;
                this.IPAddr = "";
                this.PortNo = 0;
                this.TOwrite = 0;
                this.TOread = 0;
                this.ConnEquipments = 0;
                this.PingCheck = false;
                this.UseUSB = false;
                this.ToutUsbW = 0;
                this.ToutUsbR = 0;
                this.BufferBG = new byte[64];
                this.WriteBufferSize = 3 * 1024 /* 3 KB */;
                this.SendBufferClearAtError = false;
            }
            catch (Microsoft.PointOfService.PosControlException ex)
            {
                throw ex;
            }
            catch
            {
                throw new Microsoft.PointOfService.PosControlException("", ErrorCode.Illegal);
            }
        }

        /// <summary>
        /// Finalizer that resets fields and nulls PMStatusObjList and BufferBG, but allocates a
        /// fresh lock object. It neither stops the status thread nor signals its events, and it
        /// leaves WriteBufferSize and SendBufferClearAtError unchanged.
        /// </summary>
        ~PortSpecification()
        {
            try
            {
                this.ReadWrite = null;
                this.PSLock = new object();
                this.StatusTimeInterval = 5;
                this.NumberOfObjectsAttached = 0;
                this.PortId = System.IntPtr.Zero;
                this.PortName = "";
                this.PhysicalDeviceID = "";
                this.AccessMode = ConstManager.AccessMode.AMNone;
                this.StatusThreadHandle = null;
                this.PMStatusObjList = null;
                this.TerminateStatusThread = null;
                this.StatusThreadTerminating = null;
                this.SocketId = System.IntPtr.Zero;
                this.IPAddr = "";
                this.PortNo = 0;
                this.TOwrite = 0;
                this.TOread = 0;
                this.ConnEquipments = 0;
                this.PingCheck = false;
                this.UseUSB = false;
                this.ToutUsbW = 0;
                this.ToutUsbR = 0;
                this.BufferBG = null;
            }
            catch (Microsoft.PointOfService.PosControlException ex)
            {
                throw ex;
            }
            catch
            {
                throw new Microsoft.PointOfService.PosControlException("", ErrorCode.Illegal);
            }
        }
    }
}
