#if PRINTER_CLASSES_LEFT_OUT
// Only while DALRATIX.csproj leaves the printer classes out (see its marked block): PortMonitor's
// USB driver check calls PrtInfoAccess, which lives in DALRATIX.cs. Here it has no spooler to ask,
// so it throws and CheckUSBPrinterDriver's catch treats the queue as not found.
namespace DALRATIX
{
    public class PrtInfoAccess
    {
        public static PRINTER_INFO_2 GetPrinterInfo(string printerName)
        {
            throw new System.NotSupportedException("printer classes not built");
        }
    }
}
#endif
