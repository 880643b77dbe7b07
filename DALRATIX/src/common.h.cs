/*
 * Mirrors the Win32 PRINTER_INFO_2 record in sequential layout so spooler printer data can be
 * marshalled field by field into managed code. The string fields are marshalled from native string
 * pointers, and the device mode and security descriptor stay as raw pointers.
 */
using System;
using System.Runtime.InteropServices;

namespace DALRATIX
{
    /// <summary>
    /// PRINTER_INFO_2 struct
    /// ver 1.12
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct PRINTER_INFO_2
    {
        public String pServerName;
        public String pPrinterName;
        public String pShareName;
        public String pPortName;
        public String pDriverName;
        public String pComment;
        public String pLocation;
        /// <summary>
        /// Left as IntPtr, so any DEVMODE data must be read separately through Marshal.
        /// </summary>
        public IntPtr pDevMode;
        public String pSepFile;
        public String pPrintProcessor;
        public String pDatatype;
        public String pParameters;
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
}
