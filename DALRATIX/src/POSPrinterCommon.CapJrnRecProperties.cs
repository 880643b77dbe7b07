/*
 * Overrides the journal and receipt capability getters of PosPrinterBase so that each read is
 * traced before the base value is returned unchanged. Every getter here follows the same steps. It
 * stores its own property name in a local string, writes the base value to Logput at the Calling
 * level inside a try, and on a PosControlException logs the error code, its number and the
 * extended code at the Error level before rethrowing. Enum-typed capabilities are logged as name
 * plus number and bool ones through ToString. No getter caches or changes the value, so the base
 * property is read once per log expression and once more for the return.
 */
using System;
using System.Reflection;
using Microsoft.PointOfService;
using Microsoft.PointOfService.BaseServiceObjects;
using PriraVex;

namespace DALRATIX
{
    public abstract partial class POSPrinterCommon : PosPrinterBase
    {
		#region IPOSPrinter methods

        #region Properties

        /// <summary>
        /// Journal cartridge sensor capability. The PrinterCartridgeSensors value comes straight
        /// from the base class, and the trace shows it as both enum name and integer.
        /// </summary>
        public override PrinterCartridgeSensors CapJrnCartridgeSensor
        {
            get
            {
                // This local name is the label Logput writes with each entry. It has to match the
                // property name, or trace lines cannot be matched to the property that produced
                // them.
                string MethodName = "CapJrnCartridgeSensor";
                try
                {
                    // Reads the base property twice, once for Enum.GetName and once for the
                    // integer cast. If the value matches no single enum member, GetName returns
                    // null and the concatenation adds nothing, so the entry reads Get:(n) with
                    // only the number.
                    Logput(TraceLogLevel.Calling, AssemblyName, ClassName, MethodName,
                            "Get:" + Enum.GetName(typeof(PrinterCartridgeSensors), base.CapJrnCartridgeSensor)
                            + "(" + ((int)base.CapJrnCartridgeSensor).ToString() + ")");
                }
                catch (PosControlException ex)
                {
                    // Only PosControlException is caught, whether it comes from reading the base
                    // value or from Logput itself. The message joins the ErrorCode name, its
                    // integer value in parentheses and ErrorCodeExtended, in the form
                    // ErrorCode:name(number),Extended:number.
                    Logput(TraceLogLevel.Error, AssemblyName, ClassName, MethodName,
                    "ErrorCode:" + Enum.GetName(typeof(ErrorCode), ex.ErrorCode) + "(" + (int)ex.ErrorCode + "),Extended:" + ex.ErrorCodeExtended.ToString());
                    // The rethrown object is the caught exception, so the caller still receives
                    // its ErrorCode and ErrorCodeExtended after the Error entry has been written.
                    throw ex;
                }
                // The return value comes from another read of the base property outside the try.
                // An exception raised by this read skips the Error log above and goes straight to
                // the caller.
                return base.CapJrnCartridgeSensor;
            }
        }

        /// <summary>
        /// Journal color capability. It is traced like the cartridge sensor: the PrinterColors name
        /// and integer are logged, then the base value is returned.
        /// </summary>
        public override PrinterColors CapJrnColor
        {
            get
            {
                string MethodName = "CapJrnColor";
                try
                {
                    // A value with no single PrinterColors member name leaves the name part empty,
                    // so only the parenthesised number identifies it in the trace.
                    Logput(TraceLogLevel.Calling, AssemblyName, ClassName, MethodName,
                            "Get:" + Enum.GetName(typeof(PrinterColors), base.CapJrnColor)
                            + "(" + ((int)base.CapJrnColor).ToString() + ")");
                }
                catch (PosControlException ex)
                {
                    Logput(TraceLogLevel.Error, AssemblyName, ClassName, MethodName,
                    "ErrorCode:" + Enum.GetName(typeof(ErrorCode), ex.ErrorCode) + "(" + (int)ex.ErrorCode + "),Extended:" + ex.ErrorCodeExtended.ToString());
                    throw ex;
                }
                return base.CapJrnColor;
            }
        }

        /// <summary>
        /// Bool capabilities such as this one are logged with bool.ToString, so the trace reads
        /// Get:True or Get:False. The base property is read once for the log and once for the
        /// return.
        /// </summary>
        public override bool CapJrnDHigh
        {
            get
            {
                string MethodName = "CapJrnDHigh";
                try
                {
                    // The base getter is evaluated inside the try so that a PosControlException
                    // from it is logged before it reaches the caller.
                    Logput(TraceLogLevel.Calling, AssemblyName, ClassName, MethodName, "Get:" + base.CapJrnDHigh.ToString());
                }
                catch (PosControlException ex)
                {
                    Logput(TraceLogLevel.Error, AssemblyName, ClassName, MethodName,
                    "ErrorCode:" + Enum.GetName(typeof(ErrorCode), ex.ErrorCode) + "(" + (int)ex.ErrorCode + "),Extended:" + ex.ErrorCodeExtended.ToString());
                    throw ex;
                }
                return base.CapJrnDHigh;
            }
        }

        /// <summary>
        /// Uses the same trace-and-return steps as CapJrnDHigh. Only the method label and the base
        /// property read differ.
        /// </summary>
        public override bool CapJrnDWide
        {
            get
            {
                string MethodName = "CapJrnDWide";
                try
                {
                    Logput(TraceLogLevel.Calling, AssemblyName, ClassName, MethodName, "Get:" + base.CapJrnDWide.ToString());
                }
                catch (PosControlException ex)
                {
                    Logput(TraceLogLevel.Error, AssemblyName, ClassName, MethodName,
                    "ErrorCode:" + Enum.GetName(typeof(ErrorCode), ex.ErrorCode) + "(" + (int)ex.ErrorCode + "),Extended:" + ex.ErrorCodeExtended.ToString());
                    throw ex;
                }
                return base.CapJrnDWide;
            }
        }

        /// <summary>
        /// The combined capability is read from its own base property. This getter does not derive
        /// it from CapJrnDWide or CapJrnDHigh, so the three values are independent of each other
        /// here.
        /// </summary>
        public override bool CapJrnDWideDHigh
        {
            get
            {
                string MethodName = "CapJrnDWideDHigh";
                try
                {
                    Logput(TraceLogLevel.Calling, AssemblyName, ClassName, MethodName, "Get:" + base.CapJrnDWideDHigh.ToString());
                }
                catch (PosControlException ex)
                {
                    Logput(TraceLogLevel.Error, AssemblyName, ClassName, MethodName,
                    "ErrorCode:" + Enum.GetName(typeof(ErrorCode), ex.ErrorCode) + "(" + (int)ex.ErrorCode + "),Extended:" + ex.ErrorCodeExtended.ToString());
                    throw ex;
                }
                return base.CapJrnDWideDHigh;
            }
        }

        /// <summary>
        /// Journal empty sensor capability, passed through from the base. A PosControlException
        /// raised while reading it for the log is recorded at the Error level and then rethrown.
        /// </summary>
        public override bool CapJrnEmptySensor
        {
            get
            {
                string MethodName = "CapJrnEmptySensor";
                try
                {
                    Logput(TraceLogLevel.Calling, AssemblyName, ClassName, MethodName, "Get:" + base.CapJrnEmptySensor.ToString());
                }
                catch (PosControlException ex)
                {
                    Logput(TraceLogLevel.Error, AssemblyName, ClassName, MethodName,
                    "ErrorCode:" + Enum.GetName(typeof(ErrorCode), ex.ErrorCode) + "(" + (int)ex.ErrorCode + "),Extended:" + ex.ErrorCodeExtended.ToString());
                    throw ex;
                }
                return base.CapJrnEmptySensor;
            }
        }

        /// <summary>
        /// Journal italic capability. It is traced as Get:True or Get:False and returned unchanged
        /// from the base.
        /// </summary>
        public override bool CapJrnItalic
        {
            get
            {
                string MethodName = "CapJrnItalic";
                try
                {
                    Logput(TraceLogLevel.Calling, AssemblyName, ClassName, MethodName, "Get:" + base.CapJrnItalic.ToString());
                }
                catch (PosControlException ex)
                {
                    Logput(TraceLogLevel.Error, AssemblyName, ClassName, MethodName,
                    "ErrorCode:" + Enum.GetName(typeof(ErrorCode), ex.ErrorCode) + "(" + (int)ex.ErrorCode + "),Extended:" + ex.ErrorCodeExtended.ToString());
                    throw ex;
                }
                return base.CapJrnItalic;
            }
        }

        /// <summary>
        /// Journal near-end sensor capability. It is traced at the Calling level and returned from
        /// the base like the other bool journal getters.
        /// </summary>
        public override bool CapJrnNearEndSensor
        {
            get
            {
                ErrorInfo tErrInfo = new ErrorInfo();
                string MethodName = "CapJrnNearEndSensor";
                try
                {
                    // The log text is built before Logput runs, so a failure reading the base
                    // value means no Calling entry is written, only the Error entry.
                    Logput(TraceLogLevel.Calling, AssemblyName, ClassName, MethodName, "Get:" + base.CapJrnNearEndSensor.ToString());
                }
                catch (PosControlException ex)
                {
                    Logput(TraceLogLevel.Error, AssemblyName, ClassName, MethodName,
                    "ErrorCode:" + Enum.GetName(typeof(ErrorCode), ex.ErrorCode) + "(" + (int)ex.ErrorCode + "),Extended:" + ex.ErrorCodeExtended.ToString());
                    throw ex;
                }
                return base.CapJrnNearEndSensor;
            }
        }

        /// <summary>
        /// Reports whether the base says a journal station is present. The other CapJrn getters do
        /// not check this value, so they return whatever the base holds even when this one is
        /// false.
        /// </summary>
        public override bool CapJrnPresent
        {
            get
            {
                string MethodName = "CapJrnPresent";
                try
                {
                    Logput(TraceLogLevel.Calling, AssemblyName, ClassName, MethodName, "Get:" + base.CapJrnPresent.ToString());
                }
                catch (PosControlException ex)
                {
                    Logput(TraceLogLevel.Error, AssemblyName, ClassName, MethodName,
                    "ErrorCode:" + Enum.GetName(typeof(ErrorCode), ex.ErrorCode) + "(" + (int)ex.ErrorCode + "),Extended:" + ex.ErrorCodeExtended.ToString());
                    throw ex;
                }
                return base.CapJrnPresent;
            }
        }

        /// <summary>
        /// Journal underline capability. It follows the same trace, catch and return steps as the
        /// other bool journal getters.
        /// </summary>
        public override bool CapJrnUnderline
        {
            get
            {
                string MethodName = "CapJrnUnderline";
                try
                {
                    Logput(TraceLogLevel.Calling, AssemblyName, ClassName, MethodName, "Get:" + base.CapJrnUnderline.ToString());
                }
                catch (PosControlException ex)
                {
                    Logput(TraceLogLevel.Error, AssemblyName, ClassName, MethodName,
                    "ErrorCode:" + Enum.GetName(typeof(ErrorCode), ex.ErrorCode) + "(" + (int)ex.ErrorCode + "),Extended:" + ex.ErrorCodeExtended.ToString());
                    throw ex;
                }
                return base.CapJrnUnderline;
            }
        }

        /// <summary>
        /// Character set mapping capability, which is not tied to a station. It is traced and
        /// returned like the bool station capabilities.
        /// </summary>
        public override bool CapMapCharacterSet
        {
            get
            {
                string MethodName = "CapMapCharacterSet";
                try
                {
                    Logput(TraceLogLevel.Calling, AssemblyName, ClassName, MethodName, "Get:" + base.CapMapCharacterSet.ToString());
                }
                catch (PosControlException ex)
                {
                    Logput(TraceLogLevel.Error, AssemblyName, ClassName, MethodName,
                    "ErrorCode:" + Enum.GetName(typeof(ErrorCode), ex.ErrorCode) + "(" + (int)ex.ErrorCode + "),Extended:" + ex.ErrorCodeExtended.ToString());
                    throw ex;
                }
                return base.CapMapCharacterSet;
            }
        }

        /// <summary>
        /// Device-wide power reporting capability. It is logged as the PowerReporting member name
        /// followed by its integer value.
        /// </summary>
        public override PowerReporting CapPowerReporting
        {
            get
            {
                string MethodName = "CapPowerReporting";
                try
                {
                    // For a value that has a member name, the entry reads Get:name(number). For
                    // one without a name, it reads Get:(number).
                    Logput(TraceLogLevel.Calling, AssemblyName, ClassName, MethodName,
                            "Get:" + Enum.GetName(typeof(PowerReporting), base.CapPowerReporting)
                            + "(" + ((int)base.CapPowerReporting).ToString() + ")");
                }
                catch (PosControlException ex)
                {
                    Logput(TraceLogLevel.Error, AssemblyName, ClassName, MethodName,
                    "ErrorCode:" + Enum.GetName(typeof(ErrorCode), ex.ErrorCode) + "(" + (int)ex.ErrorCode + "),Extended:" + ex.ErrorCodeExtended.ToString());
                    throw ex;
                }
                return base.CapPowerReporting;
            }
        }

        /// <summary>
        /// Receipt getters start here. Each CapRec getter repeats the CapJrn pattern against the
        /// matching receipt property of the base class.
        /// </summary>
        public override bool CapRec2Color
        {
            get
            {
                string MethodName = "CapRec2Color";
                try
                {
                    Logput(TraceLogLevel.Calling, AssemblyName, ClassName, MethodName, "Get:" + base.CapRec2Color.ToString());
                }
                catch (PosControlException ex)
                {
                    Logput(TraceLogLevel.Error, AssemblyName, ClassName, MethodName,
                    "ErrorCode:" + Enum.GetName(typeof(ErrorCode), ex.ErrorCode) + "(" + (int)ex.ErrorCode + "),Extended:" + ex.ErrorCodeExtended.ToString());
                    throw ex;
                }
                return base.CapRec2Color;
            }
        }

        /// <summary>
        /// Receipt bar code capability, passed through unchanged with a Calling trace of its bool
        /// value.
        /// </summary>
        public override bool CapRecBarCode
        {
            get
            {
                string MethodName = "CapRecBarCode";
                try
                {
                    Logput(TraceLogLevel.Calling, AssemblyName, ClassName, MethodName, "Get:" + base.CapRecBarCode.ToString());
                }
                catch (PosControlException ex)
                {
                    Logput(TraceLogLevel.Error, AssemblyName, ClassName, MethodName,
                    "ErrorCode:" + Enum.GetName(typeof(ErrorCode), ex.ErrorCode) + "(" + (int)ex.ErrorCode + "),Extended:" + ex.ErrorCodeExtended.ToString());
                    throw ex;
                }
                return base.CapRecBarCode;
            }
        }

        /// <summary>
        /// Receipt bitmap capability. It is read from the base for the trace and read again for the
        /// return.
        /// </summary>
        public override bool CapRecBitmap
        {
            get
            {
                string MethodName = "CapRecBitmap";
                try
                {
                    Logput(TraceLogLevel.Calling, AssemblyName, ClassName, MethodName, "Get:" + base.CapRecBitmap.ToString());
                }
                catch (PosControlException ex)
                {
                    Logput(TraceLogLevel.Error, AssemblyName, ClassName, MethodName,
                    "ErrorCode:" + Enum.GetName(typeof(ErrorCode), ex.ErrorCode) + "(" + (int)ex.ErrorCode + "),Extended:" + ex.ErrorCodeExtended.ToString());
                    throw ex;
                }
                return base.CapRecBitmap;
            }
        }

        /// <summary>
        /// Receipt bold capability. It is logged as Get:True or Get:False before being returned.
        /// </summary>
        public override bool CapRecBold
        {
            get
            {
                string MethodName = "CapRecBold";
                try
                {
                    Logput(TraceLogLevel.Calling, AssemblyName, ClassName, MethodName, "Get:" + base.CapRecBold.ToString());
                }
                catch (PosControlException ex)
                {
                    Logput(TraceLogLevel.Error, AssemblyName, ClassName, MethodName,
                    "ErrorCode:" + Enum.GetName(typeof(ErrorCode), ex.ErrorCode) + "(" + (int)ex.ErrorCode + "),Extended:" + ex.ErrorCodeExtended.ToString());
                    throw ex;
                }
                return base.CapRecBold;
            }
        }
		
		
        /// <summary>
        /// Receipt cartridge sensor capability. It is logged as PrinterCartridgeSensors name and
        /// number, like its journal counterpart.
        /// </summary>
        public override PrinterCartridgeSensors CapRecCartridgeSensor
        {
            get
            {
                string MethodName = "CapRecCartridgeSensor";
                try
                {
                    Logput(TraceLogLevel.Calling, AssemblyName, ClassName, MethodName,
                            "Get:" + Enum.GetName(typeof(PrinterCartridgeSensors), base.CapRecCartridgeSensor)
                            + "(" + ((int)base.CapRecCartridgeSensor).ToString() + ")");
                }
                catch (PosControlException ex)
                {
                    Logput(TraceLogLevel.Error, AssemblyName, ClassName, MethodName,
                    "ErrorCode:" + Enum.GetName(typeof(ErrorCode), ex.ErrorCode) + "(" + (int)ex.ErrorCode + "),Extended:" + ex.ErrorCodeExtended.ToString());
                    throw ex;
                }
                return base.CapRecCartridgeSensor;
            }
        }

        /// <summary>
        /// Receipt color capability, traced as PrinterColors name and integer and then returned
        /// from the base.
        /// </summary>
        public override PrinterColors CapRecColor
        {
            get
            {
                string MethodName = "CapRecColor";
                try
                {
                    // As with the journal color, a value with no single member name shows only its
                    // number inside the parentheses.
                    Logput(TraceLogLevel.Calling, AssemblyName, ClassName, MethodName,
                            "Get:" + Enum.GetName(typeof(PrinterColors), base.CapRecColor)
                            + "(" + ((int)base.CapRecColor).ToString() + ")");
                }
                catch (PosControlException ex)
                {
                    Logput(TraceLogLevel.Error, AssemblyName, ClassName, MethodName,
                    "ErrorCode:" + Enum.GetName(typeof(ErrorCode), ex.ErrorCode) + "(" + (int)ex.ErrorCode + "),Extended:" + ex.ErrorCodeExtended.ToString());
                    throw ex;
                }
                return base.CapRecColor;
            }
        }

        /// <summary>
        /// Receipt counterpart of CapJrnDHigh, with the same bool trace and the same handling of
        /// PosControlException.
        /// </summary>
        public override bool CapRecDHigh
        {
            get
            {
                string MethodName = "CapRecDHigh";
                try
                {
                    Logput(TraceLogLevel.Calling, AssemblyName, ClassName, MethodName, "Get:" + base.CapRecDHigh.ToString());
                }
                catch (PosControlException ex)
                {
                    Logput(TraceLogLevel.Error, AssemblyName, ClassName, MethodName,
                    "ErrorCode:" + Enum.GetName(typeof(ErrorCode), ex.ErrorCode) + "(" + (int)ex.ErrorCode + "),Extended:" + ex.ErrorCodeExtended.ToString());
                    throw ex;
                }
                return base.CapRecDHigh;
            }
        }

        /// <summary>
        /// Receipt counterpart of CapJrnDWide. It is read from the base and returned without
        /// change.
        /// </summary>
        public override bool CapRecDWide
        {
            get
            {
                string MethodName = "CapRecDWide";
                try
                {
                    Logput(TraceLogLevel.Calling, AssemblyName, ClassName, MethodName, "Get:" + base.CapRecDWide.ToString());
                }
                catch (PosControlException ex)
                {
                    Logput(TraceLogLevel.Error, AssemblyName, ClassName, MethodName,
                    "ErrorCode:" + Enum.GetName(typeof(ErrorCode), ex.ErrorCode) + "(" + (int)ex.ErrorCode + "),Extended:" + ex.ErrorCodeExtended.ToString());
                    throw ex;
                }
                return base.CapRecDWide;
            }
        }

        /// <summary>
        /// The receipt combined capability comes from its own base property, independent of
        /// CapRecDWide and CapRecDHigh.
        /// </summary>
        public override bool CapRecDWideDHigh
        {
            get
            {
                string MethodName = "CapRecDWideDHigh";
                try
                {
                    Logput(TraceLogLevel.Calling, AssemblyName, ClassName, MethodName, "Get:" + base.CapRecDWideDHigh.ToString());
                }
                catch (PosControlException ex)
                {
                    Logput(TraceLogLevel.Error, AssemblyName, ClassName, MethodName,
                    "ErrorCode:" + Enum.GetName(typeof(ErrorCode), ex.ErrorCode) + "(" + (int)ex.ErrorCode + "),Extended:" + ex.ErrorCodeExtended.ToString());
                    throw ex;
                }
                return base.CapRecDWideDHigh;
            }
        }

        /// <summary>
        /// Receipt empty sensor capability. A failed read is logged at the Error level with both
        /// the standard and the extended error code before it is rethrown.
        /// </summary>
        public override bool CapRecEmptySensor
        {
            get
            {
                string MethodName = "CapRecEmptySensor";
                try
                {
                    Logput(TraceLogLevel.Calling, AssemblyName, ClassName, MethodName, "Get:" + base.CapRecEmptySensor.ToString());
                }
                catch (PosControlException ex)
                {
                    Logput(TraceLogLevel.Error, AssemblyName, ClassName, MethodName,
                    "ErrorCode:" + Enum.GetName(typeof(ErrorCode), ex.ErrorCode) + "(" + (int)ex.ErrorCode + "), Extended:" + ex.ErrorCodeExtended.ToString());
                    throw ex;
                }
                return base.CapRecEmptySensor;
            }
        }

        /// <summary>
        /// Receipt italic capability, traced and returned from the base like the other bool receipt
        /// getters.
        /// </summary>
        public override bool CapRecItalic
        {
            get
            {
                string MethodName = "CapRecItalic";
                try
                {
                    Logput(TraceLogLevel.Calling, AssemblyName, ClassName, MethodName, "Get:" + base.CapRecItalic.ToString());
                }
                catch (PosControlException ex)
                {
                    Logput(TraceLogLevel.Error, AssemblyName, ClassName, MethodName,
                    "ErrorCode:" + Enum.GetName(typeof(ErrorCode), ex.ErrorCode) + "(" + (int)ex.ErrorCode + "),Extended:" + ex.ErrorCodeExtended.ToString());
                    throw ex;
                }
                return base.CapRecItalic;
            }
        }

        /// <summary>
        /// Receipt CapRecLeft90 capability. It is passed through from the base with a Calling trace
        /// of its bool value.
        /// </summary>
        public override bool CapRecLeft90
        {
            get
            {
                string MethodName = "CapRecLeft90";
                try
                {
                    Logput(TraceLogLevel.Calling, AssemblyName, ClassName, MethodName, "Get:" + base.CapRecLeft90.ToString());
                }
                catch (PosControlException ex)
                {
                    Logput(TraceLogLevel.Error, AssemblyName, ClassName, MethodName,
                    "ErrorCode:" + Enum.GetName(typeof(ErrorCode), ex.ErrorCode) + "(" + (int)ex.ErrorCode + "),Extended:" + ex.ErrorCodeExtended.ToString());
                    throw ex;
                }
                return base.CapRecLeft90;
            }
        }

        /// <summary>
        /// Receipt mark feed capability, logged as the PrinterMarkFeeds name and integer.
        /// </summary>
        public override PrinterMarkFeeds CapRecMarkFeed
        {
            get
            {
                string MethodName = "CapRecMarkFeed";
                try
                {
                    // A mark feed value that matches no single PrinterMarkFeeds member gives an
                    // empty name, so the entry shows only Get:(number).
                    Logput(TraceLogLevel.Calling, AssemblyName, ClassName, MethodName,
                            "Get:" + Enum.GetName(typeof(PrinterMarkFeeds), base.CapRecMarkFeed)
                            + "(" + ((int)base.CapRecMarkFeed).ToString() + ")");
                }
                catch (PosControlException ex)
                {
                    Logput(TraceLogLevel.Error, AssemblyName, ClassName, MethodName,
                    "ErrorCode:" + Enum.GetName(typeof(ErrorCode), ex.ErrorCode) + "(" + (int)ex.ErrorCode + "),Extended:" + ex.ErrorCodeExtended.ToString());
                    throw ex;
                }
                return base.CapRecMarkFeed;
            }
        }

        /// <summary>
        /// Receipt near-end sensor capability, with the same trace, catch and return steps as the
        /// journal near-end getter.
        /// </summary>
        public override bool CapRecNearEndSensor
        {
            get
            {
                string MethodName = "CapRecNearEndSensor";
                try
                {
                    Logput(TraceLogLevel.Calling, AssemblyName, ClassName, MethodName, "Get:" + base.CapRecNearEndSensor.ToString());
                }
                catch (PosControlException ex)
                {
                    Logput(TraceLogLevel.Error, AssemblyName, ClassName, MethodName,
                    "ErrorCode:" + Enum.GetName(typeof(ErrorCode), ex.ErrorCode) + "(" + (int)ex.ErrorCode + "),Extended:" + ex.ErrorCodeExtended.ToString());
                    throw ex;
                }
                return base.CapRecNearEndSensor;
            }
        }

        /// <summary>
        /// Receipt page mode capability. It is traced as Get:True or Get:False and returned from
        /// the base.
        /// </summary>
        public override bool CapRecPageMode
        {
            get
            {
                string MethodName = "CapRecPageMode";
                try
                {
                    Logput(TraceLogLevel.Calling, AssemblyName, ClassName, MethodName, "Get:" + base.CapRecPageMode.ToString());
                }
                catch (PosControlException ex)
                {
                    Logput(TraceLogLevel.Error, AssemblyName, ClassName, MethodName,
                    "ErrorCode:" + Enum.GetName(typeof(ErrorCode), ex.ErrorCode) + "(" + (int)ex.ErrorCode + "),Extended:" + ex.ErrorCodeExtended.ToString());
                    throw ex;
                }
                return base.CapRecPageMode;
            }
        }

        /// <summary>
        /// Receipt paper cut capability, the last getter in this group, following the same bool
        /// pattern.
        /// </summary>
        public override bool CapRecPaperCut
        {
            get
            {
                string MethodName = "CapRecPaperCut";
                try
                {
                    // Evaluated inside the try so that a PosControlException from the base getter
                    // is logged with its error codes before it propagates.
                    Logput(TraceLogLevel.Calling, AssemblyName, ClassName, MethodName, "Get:" + base.CapRecPaperCut.ToString());
                }
                catch (PosControlException ex)
                {
                    Logput(TraceLogLevel.Error, AssemblyName, ClassName, MethodName,
                    "ErrorCode:" + Enum.GetName(typeof(ErrorCode), ex.ErrorCode) + "(" + (int)ex.ErrorCode + "),Extended:" + ex.ErrorCodeExtended.ToString());
                    throw ex;
                }
                // Reads the base property again here, so the returned value is not necessarily the
                // one just logged if the base computes it on each read.
                return base.CapRecPaperCut;
            }
        }
        #endregion

        #endregion IPOSPrinter methods
    }
}
