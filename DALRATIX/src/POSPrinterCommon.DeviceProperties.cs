/*
 * Wraps the printer base class's property accessors so that every read and write leaves a trace
 * entry, while most values still come from the base class. Getters log the base value at Api level
 * inside a try block. If that read throws a PosControlException, they log its error code and
 * extended code at Error level and rethrow it; otherwise they read the base value again to return
 * it. Setters log the requested value, then either forward it to the base class, hand it to
 * DoCharacterSet or InvalidProperties, or reject it outright. CoverOpen and CheckHealthText are
 * the only getters whose result comes from instance state rather than the matching base property.
 */
using System;
using System.Linq;
using Microsoft.Win32;

namespace DALRATIX
{
    public abstract partial class POSPrinterCommon : Microsoft.PointOfService.BaseServiceObjects.PosPrinterBase
    {

        /// <summary>
        /// Reads of CartridgeNotify pass the base value through, while the setter rejects every
        /// assignment, so from this class it behaves as read-only.
        /// </summary>
        public override Microsoft.PointOfService.PrinterCartridgeNotify CartridgeNotify
        {
            get
            {
                try
                {
                    // The trace shows the enum name followed by the numeric value in parentheses.
                    // Enum.GetName returns null for a value the enum does not define, and null
                    // concatenates as empty text, so an undefined value of 8 would be logged as
                    // "Get:(8)".
                    Logput(PriraVex.TraceLogLevel.Api, "DALRATIX.dll", ClassName, "CartridgeNotify", "Get:" + System.Enum.GetName(typeof(Microsoft.PointOfService.PrinterCartridgeNotify), base.CartridgeNotify) + "(" + ((int)base.CartridgeNotify).ToString() + ")");
                }
                catch (Microsoft.PointOfService.PosControlException pose)
                {
                    // This Error-level line is the pattern used throughout the file: the ErrorCode
                    // name, its number, then ErrorCodeExtended. The same exception object is
                    // rethrown, so callers still receive the code the base class produced.
                    Logput(PriraVex.TraceLogLevel.Error, "DALRATIX.dll", ClassName, "CartridgeNotify", "ErrorCode:" + System.Enum.GetName(typeof(Microsoft.PointOfService.ErrorCode), pose.ErrorCode) + "(" + (int)pose.ErrorCode + "),Extended:" + pose.ErrorCodeExtended.ToString());
                    throw pose;
                }
                // The base property is read a second time here, outside the try block. A
                // PosControlException raised by this second read reaches the caller without an
                // Error-level entry.
                return base.CartridgeNotify;
            }
            set
            {
                // The requested value is traced before the rejection, so the log records what the
                // caller attempted to set.
                Logput(PriraVex.TraceLogLevel.Api, "DALRATIX.dll", ClassName, "CartridgeNotify", "Set:" + System.Enum.GetName(typeof(Microsoft.PointOfService.PrinterCartridgeNotify), value) + "(" + (int)value + ")");
                // No exception has been caught at this point, so the Error entry is written
                // directly, with Illegal as the code and the extended part written as a literal 0.
                Logput(PriraVex.TraceLogLevel.Error, "DALRATIX.dll", ClassName, "CartridgeNotify", "ErrorCode:" + System.Enum.GetName(typeof(Microsoft.PointOfService.ErrorCode), Microsoft.PointOfService.ErrorCode.Illegal) + "(" + (int)Microsoft.PointOfService.ErrorCode.Illegal + "),Extended:0");
                // Every assignment ends here with an empty message and ErrorCode.Illegal, and
                // nothing is stored. The throw is outside any try block, so the manual Error entry
                // above is the only one written.
                throw new Microsoft.PointOfService.PosControlException("", Microsoft.PointOfService.ErrorCode.Illegal);
            }
        }

        /// <summary>
        /// Reading CharacterSet passes the base value through. Writing hands the value to
        /// DoCharacterSet rather than assigning the base property directly.
        /// </summary>
        public override int CharacterSet
        {
            get
            {
                try
                {
                    Logput(PriraVex.TraceLogLevel.Api, "DALRATIX.dll", ClassName, "CharacterSet", "Get:" + base.CharacterSet.ToString());
                }
                catch (Microsoft.PointOfService.PosControlException pose)
                {
                    Logput(PriraVex.TraceLogLevel.Error, "DALRATIX.dll", ClassName, "CharacterSet", "ErrorCode:" + System.Enum.GetName(typeof(Microsoft.PointOfService.ErrorCode), pose.ErrorCode) + "(" + (int)pose.ErrorCode + "),Extended:" + pose.ErrorCodeExtended.ToString());
                    throw pose;
                }
                return base.CharacterSet;
            }
            set
            {
                try
                {
                    Logput(PriraVex.TraceLogLevel.Api, "DALRATIX.dll", ClassName, "CharacterSet", "Set:" + value.ToString());
                    // Any checking and storing of the new character set happens inside
                    // DoCharacterSet. This setter only traces the request and, on a
                    // PosControlException, logs it and rethrows. Exceptions of any other type
                    // propagate without an Error entry.
                    DoCharacterSet(value);
                }
                catch (Microsoft.PointOfService.PosControlException pose)
                {
                    Logput(PriraVex.TraceLogLevel.Error, "DALRATIX.dll", ClassName, "CharacterSet", "ErrorCode:" + System.Enum.GetName(typeof(Microsoft.PointOfService.ErrorCode), pose.ErrorCode) + "(" + (int)pose.ErrorCode + "),Extended:" + pose.ErrorCodeExtended.ToString());
                    throw pose;
                }
            }
        }

        /// <summary>
        /// The list is traced as comma-separated numbers, and the array returned to the caller is
        /// the base class's array.
        /// </summary>
        public override int[] CharacterSetList
        {
            get
            {
                try
                {
                    // Array.ConvertAll turns each int into text before joining, so a list of {1,
                    // 2} logs "Get:1,2" and an empty list logs "Get:". A null list makes
                    // ConvertAll throw ArgumentNullException, which this catch does not intercept.
                    Logput(PriraVex.TraceLogLevel.Api, "DALRATIX.dll", ClassName, "CharacterSetList", "Get:" + string.Join(",", Array.ConvertAll(base.CharacterSetList, Convert.ToString)));
                }
                catch (Microsoft.PointOfService.PosControlException pose)
                {
                    Logput(PriraVex.TraceLogLevel.Error, "DALRATIX.dll", ClassName, "CharacterSetList", "ErrorCode:" + System.Enum.GetName(typeof(Microsoft.PointOfService.ErrorCode), pose.ErrorCode) + "(" + (int)pose.ErrorCode + "),Extended:" + pose.ErrorCodeExtended.ToString());
                    throw pose;
                }
                return base.CharacterSetList;
            }
        }

        public override string CheckHealthText
        {
            get
            {
                // VerifyState runs before the try block, so any exception it raises reaches the
                // caller without the Error-level trace the other properties write.
                VerifyState(false, false);
                try
                {
                    // The value comes from the checkHealthText field, not from
                    // base.CheckHealthText, so it reflects whatever the field currently holds. A
                    // null field logs "Get:" and returns null.
                    Logput(PriraVex.TraceLogLevel.Api, "DALRATIX.dll", ClassName, "CheckHealthText", "Get:" + checkHealthText);
                }
                catch (Microsoft.PointOfService.PosControlException pose)
                {
                    Logput(PriraVex.TraceLogLevel.Error, "DALRATIX.dll", ClassName, "CheckHealthText", "ErrorCode:" + System.Enum.GetName(typeof(Microsoft.PointOfService.ErrorCode), pose.ErrorCode) + "(" + (int)pose.ErrorCode + "),Extended:" + pose.ErrorCodeExtended.ToString());
                    throw pose;
                }
                return checkHealthText;
            }
        }

        /// <summary>
        /// A plain pass-through: the claim state is owned by the base class and only traced here.
        /// </summary>
        public override bool Claimed
        {
            get
            {
                try
                {
                    // The bool is written with ToString, so the trace reads "Get:True" or
                    // "Get:False".
                    Logput(PriraVex.TraceLogLevel.Api, "DALRATIX.dll", ClassName, "Claimed", "Get:" + base.Claimed.ToString());
                }
                catch (Microsoft.PointOfService.PosControlException pose)
                {
                    Logput(PriraVex.TraceLogLevel.Error, "DALRATIX.dll", ClassName, "Claimed", "ErrorCode:" + System.Enum.GetName(typeof(Microsoft.PointOfService.ErrorCode), pose.ErrorCode) + "(" + (int)pose.ErrorCode + "),Extended:" + pose.ErrorCodeExtended.ToString());
                    throw pose;
                }
                return base.Claimed;
            }
        }

        /// <summary>
        /// The trace and the result come from different sources: the logged text is base.CoverOpen,
        /// while the returned value is computed from portMonitor.ASBdata.
        /// </summary>
        public override bool CoverOpen
        {
            get
            {
                try
                {
                    Logput(PriraVex.TraceLogLevel.Api, "DALRATIX.dll", ClassName, "CoverOpen", "Get:" + base.CoverOpen.ToString());
                }
                catch (Microsoft.PointOfService.PosControlException pose)
                {
                    Logput(PriraVex.TraceLogLevel.Error, "DALRATIX.dll", ClassName, "CoverOpen", "ErrorCode:" + System.Enum.GetName(typeof(Microsoft.PointOfService.ErrorCode), pose.ErrorCode) + "(" + (int)pose.ErrorCode + "),Extended:" + pose.ErrorCodeExtended.ToString());
                    throw pose;
                }
                // The result is true exactly when bit 0x20 of ASBdata is set. For example, 0x24
                // masks to 0x20, which Convert.ToBoolean turns into true, while 0x04 masks to 0
                // and gives false. The value is read at call time, so it follows whatever
                // portMonitor last stored.
                return Convert.ToBoolean(portMonitor.ASBdata & 0x20u);
            }
        }

        /// <summary>
        /// A pass-through of the base description. A null description is logged as "Get:" and
        /// returned as null.
        /// </summary>
        public override string DeviceDescription
        {
            get
            {
                try
                {
                    Logput(PriraVex.TraceLogLevel.Api, "DALRATIX.dll", ClassName, "DeviceDescription", "Get:" + base.DeviceDescription);
                }
                catch (Microsoft.PointOfService.PosControlException pose)
                {
                    Logput(PriraVex.TraceLogLevel.Error, "DALRATIX.dll", ClassName, "DeviceDescription", "ErrorCode:" + System.Enum.GetName(typeof(Microsoft.PointOfService.ErrorCode), pose.ErrorCode) + "(" + (int)pose.ErrorCode + "),Extended:" + pose.ErrorCodeExtended.ToString());
                    throw pose;
                }
                return base.DeviceDescription;
            }
        }

        /// <summary>
        /// A pass-through of the base device name, following the same null behaviour as
        /// DeviceDescription.
        /// </summary>
        public override string DeviceName
        {
            get
            {
                try
                {
                    Logput(PriraVex.TraceLogLevel.Api, "DALRATIX.dll", ClassName, "DeviceName", "Get:" + base.DeviceName);
                }
                catch (Microsoft.PointOfService.PosControlException pose)
                {
                    Logput(PriraVex.TraceLogLevel.Error, "DALRATIX.dll", ClassName, "DeviceName", "ErrorCode:" + System.Enum.GetName(typeof(Microsoft.PointOfService.ErrorCode), pose.ErrorCode) + "(" + (int)pose.ErrorCode + "),Extended:" + pose.ErrorCodeExtended.ToString());
                    throw pose;
                }
                return base.DeviceName;
            }
        }

        /// <summary>
        /// A read-only pass-through of the base error level, traced as the enum name followed by
        /// its number.
        /// </summary>
        public override Microsoft.PointOfService.PrinterErrorLevel ErrorLevel
        {
            get
            {
                try
                {
                    Logput(PriraVex.TraceLogLevel.Api, "DALRATIX.dll", ClassName, "ErrorLevel", "Get:" + System.Enum.GetName(typeof(Microsoft.PointOfService.PrinterErrorLevel), base.ErrorLevel) + "(" + ((int)base.ErrorLevel).ToString() + ")");
                }
                catch (Microsoft.PointOfService.PosControlException pose)
                {
                    // This Error line has a space before "Extended", unlike the other properties
                    // in this file, so anything that parses these trace lines has to allow for
                    // both forms.
                    Logput(PriraVex.TraceLogLevel.Error, "DALRATIX.dll", ClassName, "ErrorLevel", "ErrorCode:" + System.Enum.GetName(typeof(Microsoft.PointOfService.ErrorCode), pose.ErrorCode) + "(" + (int)pose.ErrorCode + "), Extended:" + pose.ErrorCodeExtended.ToString());
                    throw pose;
                }
                return base.ErrorLevel;
            }
        }

        /// <summary>
        /// A read-only pass-through of the station that the base class reports for the last error.
        /// </summary>
        public override Microsoft.PointOfService.PrinterStation ErrorStation
        {
            get
            {
                try
                {
                    Logput(PriraVex.TraceLogLevel.Api, "DALRATIX.dll", ClassName, "ErrorStation", "Get:" + System.Enum.GetName(typeof(Microsoft.PointOfService.PrinterStation), base.ErrorStation) + "(" + ((int)base.ErrorStation).ToString() + ")");
                }
                catch (Microsoft.PointOfService.PosControlException pose)
                {
                    Logput(PriraVex.TraceLogLevel.Error, "DALRATIX.dll", ClassName, "ErrorStation", "ErrorCode:" + System.Enum.GetName(typeof(Microsoft.PointOfService.ErrorCode), pose.ErrorCode) + "(" + (int)pose.ErrorCode + "),Extended:" + pose.ErrorCodeExtended.ToString());
                    throw pose;
                }
                return base.ErrorStation;
            }
        }

        /// <summary>
        /// A read-only pass-through of the base error text. A null value logs as "Get:".
        /// </summary>
        public override string ErrorString
        {
            get
            {
                try
                {
                    Logput(PriraVex.TraceLogLevel.Api, "DALRATIX.dll", ClassName, "ErrorString", "Get:" + base.ErrorString);
                }
                catch (Microsoft.PointOfService.PosControlException pose)
                {
                    Logput(PriraVex.TraceLogLevel.Error, "DALRATIX.dll", ClassName, "ErrorString", "ErrorCode:" + System.Enum.GetName(typeof(Microsoft.PointOfService.ErrorCode), pose.ErrorCode) + "(" + (int)pose.ErrorCode + "),Extended:" + pose.ErrorCodeExtended.ToString());
                    throw pose;
                }
                return base.ErrorString;
            }
        }

        /// <summary>
        /// Both accessors pass through to the base class. The setter traces the requested value
        /// before the base class accepts or rejects it.
        /// </summary>
        public override bool FlagWhenIdle
        {
            get
            {
                try
                {
                    Logput(PriraVex.TraceLogLevel.Api, "DALRATIX.dll", ClassName, "FlagWhenIdle", "Get:" + base.FlagWhenIdle.ToString());
                }
                catch (Microsoft.PointOfService.PosControlException pose)
                {
                    Logput(PriraVex.TraceLogLevel.Error, "DALRATIX.dll", ClassName, "FlagWhenIdle", "ErrorCode:" + System.Enum.GetName(typeof(Microsoft.PointOfService.ErrorCode), pose.ErrorCode) + "(" + (int)pose.ErrorCode + "),Extended:" + pose.ErrorCodeExtended.ToString());
                    throw pose;
                }
                return base.FlagWhenIdle;
            }
            set
            {
                try
                {
                    Logput(PriraVex.TraceLogLevel.Api, "DALRATIX.dll", ClassName, "FlagWhenIdle", "Set:" + value.ToString());
                    // If the base setter rejects the value with a PosControlException, the trace
                    // already holds the "Set:" line followed by the Error line, and the caller
                    // receives the same exception.
                    base.FlagWhenIdle = value;
                }
                catch (Microsoft.PointOfService.PosControlException pose)
                {
                    Logput(PriraVex.TraceLogLevel.Error, "DALRATIX.dll", ClassName, "FlagWhenIdle", "ErrorCode:" + System.Enum.GetName(typeof(Microsoft.PointOfService.ErrorCode), pose.ErrorCode) + "(" + (int)pose.ErrorCode + "),Extended:" + pose.ErrorCodeExtended.ToString());
                    throw pose;
                }
            }
        }

        /// <summary>
        /// The typeface names are joined with commas for the trace, and the base array is returned
        /// to the caller.
        /// </summary>
        public override string[] FontTypefaceList
        {
            get
            {
                try
                {
                    // string.Join writes null entries as empty text, so {"A", null} logs "Get:A,".
                    // A null array throws ArgumentNullException, which is not caught here.
                    Logput(PriraVex.TraceLogLevel.Api, "DALRATIX.dll", ClassName, "FontTypefaceList", "Get:" + string.Join(",", base.FontTypefaceList));
                }
                catch (Microsoft.PointOfService.PosControlException pose)
                {
                    Logput(PriraVex.TraceLogLevel.Error, "DALRATIX.dll", ClassName, "FontTypefaceList", "ErrorCode:" + System.Enum.GetName(typeof(Microsoft.PointOfService.ErrorCode), pose.ErrorCode) + "(" + (int)pose.ErrorCode + "),Extended:" + pose.ErrorCodeExtended.ToString());
                    throw pose;
                }
                return base.FontTypefaceList;
            }
        }

        /// <summary>
        /// Both accessors are pass-throughs to the base event-freezing flag, with the same
        /// trace-then-forward order as FlagWhenIdle.
        /// </summary>
        public override bool FreezeEvents
        {
            get
            {
                try
                {
                    Logput(PriraVex.TraceLogLevel.Api, "DALRATIX.dll", ClassName, "FreezeEvents", "Get:" + base.FreezeEvents.ToString());
                }
                catch (Microsoft.PointOfService.PosControlException pose)
                {
                    Logput(PriraVex.TraceLogLevel.Error, "DALRATIX.dll", ClassName, "FreezeEvents", "ErrorCode:" + System.Enum.GetName(typeof(Microsoft.PointOfService.ErrorCode), pose.ErrorCode) + "(" + (int)pose.ErrorCode + "),Extended:" + pose.ErrorCodeExtended.ToString());
                    throw pose;
                }
                return base.FreezeEvents;
            }
            set
            {
                try
                {
                    Logput(PriraVex.TraceLogLevel.Api, "DALRATIX.dll", ClassName, "FreezeEvents", "Set:" + value.ToString());
                    // The assignment happens inside the try block, so a PosControlException from
                    // the base setter is logged at Error level before it is rethrown.
                    base.FreezeEvents = value;
                }
                catch (Microsoft.PointOfService.PosControlException pose)
                {
                    Logput(PriraVex.TraceLogLevel.Error, "DALRATIX.dll", ClassName, "FreezeEvents", "ErrorCode:" + System.Enum.GetName(typeof(Microsoft.PointOfService.ErrorCode), pose.ErrorCode) + "(" + (int)pose.ErrorCode + "),Extended:" + pose.ErrorCodeExtended.ToString());
                    throw pose;
                }
            }
        }

        /// <summary>
        /// A read-only pass-through of the journal cartridge state. A combination of values that
        /// has no single enum name is logged with an empty name, for example "Get:(6)".
        /// </summary>
        public override Microsoft.PointOfService.PrinterCartridgeStates JrnCartridgeState
        {
            get
            {
                try
                {
                    Logput(PriraVex.TraceLogLevel.Api, "DALRATIX.dll", ClassName, "JrnCartridgeState", "Get:" + System.Enum.GetName(typeof(Microsoft.PointOfService.PrinterCartridgeStates), base.JrnCartridgeState) + "(" + ((int)base.JrnCartridgeState).ToString() + ")");
                }
                catch (Microsoft.PointOfService.PosControlException pose)
                {
                    Logput(PriraVex.TraceLogLevel.Error, "DALRATIX.dll", ClassName, "JrnCartridgeState", "ErrorCode:" + System.Enum.GetName(typeof(Microsoft.PointOfService.ErrorCode), pose.ErrorCode) + "(" + (int)pose.ErrorCode + "),Extended:" + pose.ErrorCodeExtended.ToString());
                    throw pose;
                }
                return base.JrnCartridgeState;
            }
        }

        /// <summary>
        /// The getter passes the base value through, but the setter never assigns the base
        /// property.
        /// </summary>
        public override Microsoft.PointOfService.PrinterColors JrnCurrentCartridge
        {
            get
            {
                try
                {
                    Logput(PriraVex.TraceLogLevel.Api, "DALRATIX.dll", ClassName, "JrnCurrentCartridge", "Get:" + System.Enum.GetName(typeof(Microsoft.PointOfService.PrinterColors), base.JrnCurrentCartridge) + "(" + ((int)base.JrnCurrentCartridge).ToString() + ")");
                }
                catch (Microsoft.PointOfService.PosControlException pose)
                {
                    Logput(PriraVex.TraceLogLevel.Error, "DALRATIX.dll", ClassName, "JrnCurrentCartridge", "ErrorCode:" + System.Enum.GetName(typeof(Microsoft.PointOfService.ErrorCode), pose.ErrorCode) + "(" + (int)pose.ErrorCode + "),Extended:" + pose.ErrorCodeExtended.ToString());
                    throw pose;
                }
                return base.JrnCurrentCartridge;
            }
            set
            {
                try
                {
                    Logput(PriraVex.TraceLogLevel.Api, "DALRATIX.dll", ClassName, "JrnCurrentCartridge", "Set:" + System.Enum.GetName(typeof(Microsoft.PointOfService.PrinterColors), value) + "(" + ((int)value).ToString() + ")");
                    // The value is traced and then InvalidProperties is called without it, so the
                    // journal cartridge setting is not changed by this setter. A
                    // PosControlException from that call is logged and rethrown.
                    InvalidProperties();
                }
                catch (Microsoft.PointOfService.PosControlException pose)
                {
                    Logput(PriraVex.TraceLogLevel.Error, "DALRATIX.dll", ClassName, "JrnCurrentCartridge", "ErrorCode:" + System.Enum.GetName(typeof(Microsoft.PointOfService.ErrorCode), pose.ErrorCode) + "(" + (int)pose.ErrorCode + "),Extended:" + pose.ErrorCodeExtended.ToString());
                    throw pose;
                }
            }
        }

        /// <summary>
        /// A read-only pass-through of the base journal-empty flag.
        /// </summary>
        public override bool JrnEmpty
        {
            get
            {
                try
                {
                    Logput(PriraVex.TraceLogLevel.Api, "DALRATIX.dll", ClassName, "JrnEmpty", "Get:" + base.JrnEmpty.ToString());
                }
                catch (Microsoft.PointOfService.PosControlException pose)
                {
                    Logput(PriraVex.TraceLogLevel.Error, "DALRATIX.dll", ClassName, "JrnEmpty", "ErrorCode:" + System.Enum.GetName(typeof(Microsoft.PointOfService.ErrorCode), pose.ErrorCode) + "(" + (int)pose.ErrorCode + "),Extended:" + pose.ErrorCodeExtended.ToString());
                    throw pose;
                }
                return base.JrnEmpty;
            }
        }

        /// <summary>
        /// The getter passes the base flag through, while the setter routes every value to
        /// InvalidProperties.
        /// </summary>
        public override bool JrnLetterQuality
        {
            get
            {
                try
                {
                    Logput(PriraVex.TraceLogLevel.Api, "DALRATIX.dll", ClassName, "JrnLetterQuality", "Get:" + base.JrnLetterQuality.ToString());
                }
                catch (Microsoft.PointOfService.PosControlException pose)
                {
                    Logput(PriraVex.TraceLogLevel.Error, "DALRATIX.dll", ClassName, "JrnLetterQuality", "ErrorCode:" + System.Enum.GetName(typeof(Microsoft.PointOfService.ErrorCode), pose.ErrorCode) + "(" + (int)pose.ErrorCode + "),Extended:" + pose.ErrorCodeExtended.ToString());
                    throw pose;
                }
                return base.JrnLetterQuality;
            }
            set
            {
                try
                {
                    Logput(PriraVex.TraceLogLevel.Api, "DALRATIX.dll", ClassName, "JrnLetterQuality", "Set:" + value.ToString());
                    // As with JrnCurrentCartridge, the requested quality is only traced and never
                    // stored here.
                    InvalidProperties();
                }
                catch (Microsoft.PointOfService.PosControlException pose)
                {
                    Logput(PriraVex.TraceLogLevel.Error, "DALRATIX.dll", ClassName, "JrnLetterQuality", "ErrorCode:" + System.Enum.GetName(typeof(Microsoft.PointOfService.ErrorCode), pose.ErrorCode) + "(" + (int)pose.ErrorCode + "),Extended:" + pose.ErrorCodeExtended.ToString());
                    throw pose;
                }
            }
        }

        /// <summary>
        /// The getter reports the base line width, while the setter does not forward the value to
        /// the base class.
        /// </summary>
        public override int JrnLineChars
        {
            get
            {
                try
                {
                    Logput(PriraVex.TraceLogLevel.Api, "DALRATIX.dll", ClassName, "JrnLineChars", "Get:" + base.JrnLineChars.ToString());
                }
                catch (Microsoft.PointOfService.PosControlException pose)
                {
                    Logput(PriraVex.TraceLogLevel.Error, "DALRATIX.dll", ClassName, "JrnLineChars", "ErrorCode:" + System.Enum.GetName(typeof(Microsoft.PointOfService.ErrorCode), pose.ErrorCode) + "(" + (int)pose.ErrorCode + "),Extended:" + pose.ErrorCodeExtended.ToString());
                    throw pose;
                }
                return base.JrnLineChars;
            }
            set
            {
                try
                {
                    Logput(PriraVex.TraceLogLevel.Api, "DALRATIX.dll", ClassName, "JrnLineChars", "Set:" + value.ToString());
                    // The requested width is handed nowhere but the trace. InvalidProperties
                    // decides the outcome, and a PosControlException from it is logged and
                    // rethrown.
                    InvalidProperties();
                }
                catch (Microsoft.PointOfService.PosControlException pose)
                {
                    Logput(PriraVex.TraceLogLevel.Error, "DALRATIX.dll", ClassName, "JrnLineChars", "ErrorCode:" + System.Enum.GetName(typeof(Microsoft.PointOfService.ErrorCode), pose.ErrorCode) + "(" + (int)pose.ErrorCode + "),Extended:" + pose.ErrorCodeExtended.ToString());
                    throw pose;
                }
            }
        }

        /// <summary>
        /// The supported journal widths come from the base class and are traced as a
        /// comma-separated list.
        /// </summary>
        public override int[] JrnLineCharsList
        {
            get
            {
                try
                {
                    // This uses the same ConvertAll and Join pattern as CharacterSetList, so {1,
                    // 2} logs "Get:1,2" and a null list throws ArgumentNullException outside the
                    // catch.
                    Logput(PriraVex.TraceLogLevel.Api, "DALRATIX.dll", ClassName, "JrnLineCharsList", "Get:" + string.Join(",", Array.ConvertAll(base.JrnLineCharsList, Convert.ToString)));
                }
                catch (Microsoft.PointOfService.PosControlException pose)
                {
                    Logput(PriraVex.TraceLogLevel.Error, "DALRATIX.dll", ClassName, "JrnLineCharsList", "ErrorCode:" + System.Enum.GetName(typeof(Microsoft.PointOfService.ErrorCode), pose.ErrorCode) + "(" + (int)pose.ErrorCode + "),Extended:" + pose.ErrorCodeExtended.ToString());
                    throw pose;
                }
                return base.JrnLineCharsList;
            }
        }

        /// <summary>
        /// The getter passes the base line height through, while the setter never assigns the base
        /// property.
        /// </summary>
        public override int JrnLineHeight
        {
            get
            {
                try
                {
                    Logput(PriraVex.TraceLogLevel.Api, "DALRATIX.dll", ClassName, "JrnLineHeight", "Get:" + base.JrnLineHeight.ToString());
                }
                catch (Microsoft.PointOfService.PosControlException pose)
                {
                    Logput(PriraVex.TraceLogLevel.Error, "DALRATIX.dll", ClassName, "JrnLineHeight", "ErrorCode:" + System.Enum.GetName(typeof(Microsoft.PointOfService.ErrorCode), pose.ErrorCode) + "(" + (int)pose.ErrorCode + "),Extended:" + pose.ErrorCodeExtended.ToString());
                    throw pose;
                }
                return base.JrnLineHeight;
            }
            set
            {
                try
                {
                    Logput(PriraVex.TraceLogLevel.Api, "DALRATIX.dll", ClassName, "JrnLineHeight", "Set:" + value.ToString());
                    // The requested height is traced and then InvalidProperties is called without
                    // it, so the journal line height stays as the base class holds it.
                    InvalidProperties();
                }
                catch (Microsoft.PointOfService.PosControlException pose)
                {
                    Logput(PriraVex.TraceLogLevel.Error, "DALRATIX.dll", ClassName, "JrnLineHeight", "ErrorCode:" + System.Enum.GetName(typeof(Microsoft.PointOfService.ErrorCode), pose.ErrorCode) + "(" + (int)pose.ErrorCode + "),Extended:" + pose.ErrorCodeExtended.ToString());
                    throw pose;
                }
            }
        }
    }
}
