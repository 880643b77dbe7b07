namespace DALRATIX
{
    // Implements single endpoint status
    // Is created by the status manager
    public class StatusObject
    {
        // Delegates for communicating status events to the Device Objects
        public delegate bool SetDeviceStatusPowerStateEventHandler(Microsoft.PointOfService.PowerState statusCode);
        public delegate bool SetDeviceStatusPrinterStatusEventHandler(int statusCode);
        public delegate bool SetDeviceStatusCashDrawerStatusEventHandler(int StatusCode);
        public delegate bool SetAutoCutterErrorEventHandler(Microsoft.PointOfService.PrinterErrorLevel printerErrorLevel);

        // Public Data

        // If Auto Status is supported, this flag should be set to indicate if we can
        // overwrite the status block with our status if we have something to tell.
        // Flag is used to control who sets the status when autostatus is supported;
        // firmware or driver. In any case, if there is no status to tell, don't overwrite the status words.
        // An example is when a new pollable word needs to be updated, but the other
        // statuses are just the usual status to be reported.
        public bool ASBFlag;
        public byte[] StatusCmd;
        public uint StatusCmdSize;
        public int RefID;

        // Protected Data
        protected Microsoft.PointOfService.PowerState PowerStateStatusCode;
        protected int CoverStatusCode;
        protected int PaperStatusCode;
        protected int AutoCutterErrorStatusCode;
        protected int CashDrawerStatusCode;

        // Events
        public event SetDeviceStatusPowerStateEventHandler PowerStateEvent;
        public event SetDeviceStatusPrinterStatusEventHandler PrinterStatusEvent;
        public event SetDeviceStatusCashDrawerStatusEventHandler CashDrawerStatusEvent;
        public event SetAutoCutterErrorEventHandler AutoCutterErrorEvent;

        ////////////////////////////////////////////////////////////////////
        // Constructor
        ////////////////////////////////////////////////////////////////////
        public StatusObject()
        {
            // Power State
            PowerStateStatusCode = Microsoft.PointOfService.PowerState.Unknown; // undefined, use unknown so that init will cause a status event

            // Cover Open
            CoverStatusCode = 0;

            // Near paper end and paper empty
            PaperStatusCode = 0;

            // AutoCutter Error
            AutoCutterErrorStatusCode = 0;

            // Cash Box
            CashDrawerStatusCode = 0;

            // Save the Status Command
            StatusCmd = null; // we don't process status here
            StatusCmdSize = 0;
            RefID = 0;
            ASBFlag = false;
        }

        ////////////////////////////////////////////////////////////////////
        // Destructor
        ////////////////////////////////////////////////////////////////////
        ~StatusObject()
        {

        }

        /// <summary>
        /// Returns true only when asbData is zero and respSize is one of the listed sizes. Every
        /// accepted size maps to OffOffline.
        /// </summary>
        public virtual bool SetStatusString(uint asbData, uint respSize, ref bool writeASB)
        {
            // The st atus event may come in a little early, and the ELNELOR LS may not be set up to read it and 
            // process it, so we can by-pass all this until we see the status we want.
 
                Microsoft.PointOfService.PowerState statusChange = Microsoft.PointOfService.PowerState.Online;

                // If Auto Status is not supported, we can't set any values
                if (asbData != 0 || respSize == 0)
                {
                    // Returns without touching writeASB or the stored power state.
                    return false;
                }

                // Power state is always available
                switch (respSize)
                {
                    case 592:
                    case 768:
                    case 65536:
                        statusChange = Microsoft.PointOfService.PowerState.OffOffline;
                        break;
                    default:
                        // Any other size is rejected, leaving writeASB and the stored state as
                        // they were.
                        return false;
                }

                // Apply and deliver the power state
                writeASB = true;
                // Handlers are raised only on a change, so repeated replies of the same size
                // notify nobody again. Because the field starts as Unknown, the first accepted
                // reply always counts as a change.
                if (statusChange != PowerStateStatusCode)
                {
                    if (SetDeviceStatusPowerState(statusChange))
                    {
                        // The new state is stored only when the delivery returns true. If nobody
                        // subscribes or a handler returns false, the next call retries the same
                        // notification.
                        PowerStateStatusCode = statusChange;
                    }
                }
                return true;
     
        }

        protected virtual bool SetDeviceStatusPowerState(Microsoft.PointOfService.PowerState statusCode)
        {
            // With no subscriber this returns false, which keeps the caller from recording the
            // state.
            if (PowerStateEvent != null)
            {
                // With several subscribers, only the last handler's return value comes back.
                return PowerStateEvent(statusCode);
            }
            return false;
        }

        protected virtual bool SetDeviceStatusPrinterStatus(int statusCode)
        {
            if (PrinterStatusEvent != null)
            {
                return PrinterStatusEvent(statusCode);
            }
            return false;
        }

        protected virtual bool SetDeviceStatusCashDrawerStatus(int statusCode)
        {
            if (CashDrawerStatusEvent != null)
            {
                return CashDrawerStatusEvent(statusCode);
            }
            return false;
        }

        protected virtual bool SetAutoCutterError(Microsoft.PointOfService.PrinterErrorLevel printerErrorLevel)
        {
            if (AutoCutterErrorEvent != null)
            {
                return AutoCutterErrorEvent(printerErrorLevel);
            }
            return false;
        }
    };
}
