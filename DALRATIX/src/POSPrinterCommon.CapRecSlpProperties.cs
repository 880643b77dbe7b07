/*
 * Overrides the receipt, slip, statistics and transaction capability getters of the POS for .NET
 * printer base service object so that each read is traced while the caller still gets the base
 * value. Each getter reads the base value inside a try block, turns it into text and hands it to
 * Logput at GENERAL level with the module name, ClassName and the property name. It then reads the
 * base value again and returns it. If a PosControlException escapes the first read or the logging
 * call, the getter logs the error code name, its integer value and the extended code at SUBERROR
 * level, then rethrows. No state is stored here, so these getters add no call-order rule of their
 * own.
 */
using System;
using System.Drawing.Imaging;

using PriraVex;
using Microsoft.PointOfService;
using Microsoft.PointOfService.BaseServiceObjects;

namespace DALRATIX
{
    public abstract partial class POSPrinterCommon : PosPrinterBase
    {
        #region 基本プロパティ

        // レシートステーションの有無を表示するプロパティです。
        public override bool CapRecPresent
        {
            // Like every getter in this region, the value is not cached. The base property is read
            // once to build the trace line and once more for the result, so each read of this
            // property costs two base evaluations.
            get
            {
                // The try covers both the base read that builds the message and the Logput call,
                // so a PosControlException from either one lands in the catch below.
                try
                {
                    // A bool becomes True or False through ToString, so a present receipt station
                    // is traced as Get:True.
                    Logput(TraceLogLevel.GENERAL, "DALRATIX.dll", ClassName, "CapRecPresent", "Get:" + base.CapRecPresent.ToString());
                }
                catch (PosControlException ex)
                {
                    // The message takes the form ErrorCode:name(number),Extended:number.
                    // Enum.GetName returns null for a value that is no named ErrorCode member, and
                    // concatenating null adds nothing. So an undefined code 999 with extended code
                    // 0 is traced as ErrorCode:(999),Extended:0.
                    Logput(TraceLogLevel.SUBERROR, "DALRATIX.dll", ClassName, "CapRecPresent",
                           "ErrorCode:" + Enum.GetName(typeof(ErrorCode), ex.ErrorCode) + "(" + (int)ex.ErrorCode + "),Extended:" + ex.ErrorCodeExtended.ToString());
                    // After logging, the caught exception goes on to the caller, so a device error
                    // reported as PosControlException is not hidden. Other exception types are not
                    // caught here and leave the getter without a SUBERROR line.
                    throw ex;
                }

                // This second read sits outside the try, so a PosControlException raised here
                // reaches the caller without a SUBERROR trace. The value returned is whatever the
                // base reports at this moment.
                return base.CapRecPresent;
            }
        }

        // 時計回りプリントの有無を表示するプロパティです。
        public override bool CapRecRight90
        {
            // Follows the same trace-then-return pattern. The property name literal given to
            // Logput is typed by hand and nothing ties it to the member, so a renamed property
            // needs both literals changed.
            get
            {
                try
                {
                    // If the base reports no clockwise receipt rotation, the trace reads Get:False
                    // and false is returned below.
                    Logput(TraceLogLevel.GENERAL, "DALRATIX.dll", ClassName, "CapRecRight90", "Get:" + base.CapRecRight90.ToString());
                }
                catch (PosControlException ex)
                {
                    Logput(TraceLogLevel.SUBERROR, "DALRATIX.dll", ClassName, "CapRecRight90",
                           "ErrorCode:" + Enum.GetName(typeof(ErrorCode), ex.ErrorCode) + "(" + (int)ex.ErrorCode + "),Extended:" + ex.ErrorCodeExtended.ToString());
                    throw ex;
                }

                return base.CapRecRight90;
            }
        }

        // 180度回転プリントの有無を表示するプロパティです。
        public override bool CapRecRotate180
        {
            // Same shape as the getters above. Only the base property read and the name literal
            // differ from one getter to the next in this region.
            get
            {
                try
                {
                    Logput(TraceLogLevel.GENERAL, "DALRATIX.dll", ClassName, "CapRecRotate180", "Get:" + base.CapRecRotate180.ToString());
                }
                catch (PosControlException ex)
                {
                    // The SUBERROR text uses the same layout as every other catch here, so logs
                    // from different properties can be read with one pattern.
                    Logput(TraceLogLevel.SUBERROR, "DALRATIX.dll", ClassName, "CapRecRotate180",
                           "ErrorCode:" + Enum.GetName(typeof(ErrorCode), ex.ErrorCode) + "(" + (int)ex.ErrorCode + "),Extended:" + ex.ErrorCodeExtended.ToString());
                    throw ex;
                }

                return base.CapRecRotate180;
            }
        }

        // プリンタがレシートにスタンププリントする能力を表示するプロパティです。
        public override bool CapRecStamp
        {
            // Traces and returns the receipt stamp capability exactly as the base reports it. No
            // value is derived or adjusted here.
            get
            {
                try
                {
                    Logput(TraceLogLevel.GENERAL, "DALRATIX.dll", ClassName, "CapRecStamp", "Get:" + base.CapRecStamp.ToString());
                }
                catch (PosControlException ex)
                {
                    Logput(TraceLogLevel.SUBERROR, "DALRATIX.dll", ClassName, "CapRecStamp",
                           "ErrorCode:" + Enum.GetName(typeof(ErrorCode), ex.ErrorCode) + "(" + (int)ex.ErrorCode + "),Extended:" + ex.ErrorCodeExtended.ToString());
                    throw ex;
                }

                return base.CapRecStamp;
            }
        }

        // 下線付き印字が可能か否かを表示するプロパティです。
        public override bool CapRecUnderline
        {
            // Receipt underline capability, traced as Get:True or Get:False before the base value
            // is returned.
            get
            {
                try
                {
                    Logput(TraceLogLevel.GENERAL, "DALRATIX.dll", ClassName, "CapRecUnderline", "Get:" + base.CapRecUnderline.ToString());
                }
                catch (PosControlException ex)
                {
                    Logput(TraceLogLevel.SUBERROR, "DALRATIX.dll", ClassName, "CapRecUnderline",
                           "ErrorCode:" + Enum.GetName(typeof(ErrorCode), ex.ErrorCode) + "(" + (int)ex.ErrorCode + "),Extended:" + ex.ErrorCodeExtended.ToString());
                    // Rethrown after the trace so the caller sees the same exception the base
                    // raised.
                    throw ex;
                }

                return base.CapRecUnderline;
            }
        }

        // プリンタが２色印刷をサポートしているかどうかを表示するプロパティです。
        public override bool CapSlp2Color
        {
            // First slip-station getter in the region. Slip and receipt getters share the
            // identical logging layout, so searching a property name literal finds both its
            // GENERAL and SUBERROR lines.
            get
            {
                try
                {
                    // For a printer whose slip does two-color printing, the trace reads Get:True.
                    Logput(TraceLogLevel.GENERAL, "DALRATIX.dll", ClassName, "CapSlp2Color", "Get:" + base.CapSlp2Color.ToString());
                }
                catch (PosControlException ex)
                {
                    Logput(TraceLogLevel.SUBERROR, "DALRATIX.dll", ClassName, "CapSlp2Color",
                           "ErrorCode:" + Enum.GetName(typeof(ErrorCode), ex.ErrorCode) + "(" + (int)ex.ErrorCode + "),Extended:" + ex.ErrorCodeExtended.ToString());
                    throw ex;
                }

                return base.CapSlp2Color;
            }
        }

        // スリップにバーコード印字ができるか否かを表示するプロパティです。
        public override bool CapSlpBarCode
        {
            // Slip barcode capability. The base value is passed through unchanged, so any
            // device-specific decision lives outside this getter.
            get
            {
                try
                {
                    Logput(TraceLogLevel.GENERAL, "DALRATIX.dll", ClassName, "CapSlpBarCode", "Get:" + base.CapSlpBarCode.ToString());
                }
                catch (PosControlException ex)
                {
                    // The extended code is written with ToString as a plain integer. It is not
                    // mapped to a name the way the main error code is.
                    Logput(TraceLogLevel.SUBERROR, "DALRATIX.dll", ClassName, "CapSlpBarCode",
                           "ErrorCode:" + Enum.GetName(typeof(ErrorCode), ex.ErrorCode) + "(" + (int)ex.ErrorCode + "),Extended:" + ex.ErrorCodeExtended.ToString());
                    throw ex;
                }

                return base.CapSlpBarCode;
            }
        }

        // スリップにビットマップ印字ができるか否かを表示するプロパティです。
        public override bool CapSlpBitmap
        {
            // Slip bitmap capability, traced and returned in the same two reads as the other bool
            // getters.
            get
            {
                try
                {
                    Logput(TraceLogLevel.GENERAL, "DALRATIX.dll", ClassName, "CapSlpBitmap", "Get:" + base.CapSlpBitmap.ToString());
                }
                catch (PosControlException ex)
                {
                    // Logged at SUBERROR, the same level every catch in this region uses.
                    Logput(TraceLogLevel.SUBERROR, "DALRATIX.dll", ClassName, "CapSlpBitmap",
                           "ErrorCode:" + Enum.GetName(typeof(ErrorCode), ex.ErrorCode) + "(" + (int)ex.ErrorCode + "),Extended:" + ex.ErrorCodeExtended.ToString());
                    throw ex;
                }

                return base.CapSlpBitmap;
            }
        }

        // 強調文字印字の能力を表示するプロパティです。
        public override bool CapSlpBold
        {
            // Slip bold capability. This is a pure pass-through apart from the trace.
            get
            {
                try
                {
                    Logput(TraceLogLevel.GENERAL, "DALRATIX.dll", ClassName, "CapSlpBold", "Get:" + base.CapSlpBold.ToString());
                }
                catch (PosControlException ex)
                {
                    Logput(TraceLogLevel.SUBERROR, "DALRATIX.dll", ClassName, "CapSlpBold",
                           "ErrorCode:" + Enum.GetName(typeof(ErrorCode), ex.ErrorCode) + "(" + (int)ex.ErrorCode + "),Extended:" + ex.ErrorCodeExtended.ToString());
                    throw ex;
                }

                return base.CapSlpBold;
            }
        }

        // 用紙の両面印刷が可能かどうかを返すプロパティです。
        public override bool CapSlpBothSidesPrint
        {
            // Reports whether both sides of the paper can be printed, read twice from the base
            // like the other bool getters.
            get
            {
                try
                {
                    Logput(TraceLogLevel.GENERAL, "DALRATIX.dll", ClassName, "CapSlpBothSidesPrint", "Get:" + base.CapSlpBothSidesPrint.ToString());
                }
                catch (PosControlException ex)
                {
                    Logput(TraceLogLevel.SUBERROR, "DALRATIX.dll", ClassName, "CapSlpBothSidesPrint",
                           "ErrorCode:" + Enum.GetName(typeof(ErrorCode), ex.ErrorCode) + "(" + (int)ex.ErrorCode + "),Extended:" + ex.ErrorCodeExtended.ToString());
                    throw ex;
                }

                // Returned from a fresh base read, not from the value that was just logged.
                return base.CapSlpBothSidesPrint;
            }
        }

        // プリンタのカートリッジセンサーに関する能力を表示するプロパティです。
        public override PrinterCartridgeSensors CapSlpCartridgeSensor
        {
            // Unlike the bool getters, this one logs an enum. The base property is read three
            // times per call: twice to build the trace text and once for the return.
            get
            {
                try
                {
                    // The trace pairs the member name with its integer value as Get:name(number).
                    // If the base reports a combination that equals no single named
                    // PrinterCartridgeSensors member, Enum.GetName returns null and only the
                    // number appears, as Get:(number).
                    Logput(TraceLogLevel.GENERAL, "DALRATIX.dll", ClassName, "CapSlpCartridgeSensor",
                           "Get:" + Enum.GetName(typeof(PrinterCartridgeSensors), base.CapSlpCartridgeSensor) + "(" + (int)base.CapSlpCartridgeSensor + ")");
                }
                catch (PosControlException ex)
                {
                    Logput(TraceLogLevel.SUBERROR, "DALRATIX.dll", ClassName, "CapSlpCartridgeSensor",
                           "ErrorCode:" + Enum.GetName(typeof(ErrorCode), ex.ErrorCode) + "(" + (int)ex.ErrorCode + "),Extended:" + ex.ErrorCodeExtended.ToString());
                    throw ex;
                }

                // The third base read. Its value is what the caller gets.
                return base.CapSlpCartridgeSensor;
            }
        }

        // スリップの印字色を返すプロパティです。
        public override PrinterColors CapSlpColor
        {
            // Also an enum getter with three base reads per call, matching the cartridge sensor
            // getter above.
            get
            {
                try
                {
                    // A single named PrinterColors member is traced with its name and number. A
                    // value that matches no member shows as Get:(number), because the null name
                    // concatenates as empty.
                    Logput(TraceLogLevel.GENERAL, "DALRATIX.dll", ClassName, "CapSlpColor", "Get:" + Enum.GetName(typeof(PrinterColors), base.CapSlpColor) + "(" + (int)base.CapSlpColor + ")");
                }
                catch (PosControlException ex)
                {
                    Logput(TraceLogLevel.SUBERROR, "DALRATIX.dll", ClassName, "CapSlpColor",
                           "ErrorCode:" + Enum.GetName(typeof(ErrorCode), ex.ErrorCode) + "(" + (int)ex.ErrorCode + "),Extended:" + ex.ErrorCodeExtended.ToString());
                    throw ex;
                }

                return base.CapSlpColor;
            }
        }

        // 倍角高倍率文字印字の能力を表示するプロパティです。
        public override bool CapSlpDHigh
        {
            // Slip double-high character capability, passed through with a GENERAL trace.
            get
            {
                try
                {
                    Logput(TraceLogLevel.GENERAL, "DALRATIX.dll", ClassName, "CapSlpDHigh", "Get:" + base.CapSlpDHigh.ToString());
                }
                catch (PosControlException ex)
                {
                    Logput(TraceLogLevel.SUBERROR, "DALRATIX.dll", ClassName, "CapSlpDHigh",
                           "ErrorCode:" + Enum.GetName(typeof(ErrorCode), ex.ErrorCode) + "(" + (int)ex.ErrorCode + "),Extended:" + ex.ErrorCodeExtended.ToString());
                    throw ex;
                }

                return base.CapSlpDHigh;
            }
        }

        // 倍角横倍率文字印字の能力を表示するプロパティです。
        public override bool CapSlpDWide
        {
            // Slip double-wide capability. Same trace, catch and rethrow sequence.
            get
            {
                try
                {
                    Logput(TraceLogLevel.GENERAL, "DALRATIX.dll", ClassName, "CapSlpDWide", "Get:" + base.CapSlpDWide.ToString());
                }
                catch (PosControlException ex)
                {
                    Logput(TraceLogLevel.SUBERROR, "DALRATIX.dll", ClassName, "CapSlpDWide",
                           "ErrorCode:" + Enum.GetName(typeof(ErrorCode), ex.ErrorCode) + "(" + (int)ex.ErrorCode + "),Extended:" + ex.ErrorCodeExtended.ToString());
                    throw ex;
                }

                return base.CapSlpDWide;
            }
        }

        // 倍角高倍率拡大文字印字の能力を表示するプロパティです。
        public override bool CapSlpDWideDHigh
        {
            // Slip double-wide-and-high capability. The base value is not combined with the
            // separate double-wide or double-high getters here.
            get
            {
                try
                {
                    Logput(TraceLogLevel.GENERAL, "DALRATIX.dll", ClassName, "CapSlpDWideDHigh", "Get:" + base.CapSlpDWideDHigh.ToString());
                }
                catch (PosControlException ex)
                {
                    Logput(TraceLogLevel.SUBERROR, "DALRATIX.dll", ClassName, "CapSlpDWideDHigh",
                           "ErrorCode:" + Enum.GetName(typeof(ErrorCode), ex.ErrorCode) + "(" + (int)ex.ErrorCode + "),Extended:" + ex.ErrorCodeExtended.ToString());
                    throw ex;
                }

                return base.CapSlpDWideDHigh;
            }
        }

        // スリップのペーパーエンドセンサーの有無を表示するプロパティです。
        public override bool CapSlpEmptySensor
        {
            // Slip paper-end sensor presence, traced as Get:True or Get:False.
            get
            {
                try
                {
                    Logput(TraceLogLevel.GENERAL, "DALRATIX.dll", ClassName, "CapSlpEmptySensor", "Get:" + base.CapSlpEmptySensor.ToString());
                }
                catch (PosControlException ex)
                {
                    Logput(TraceLogLevel.SUBERROR, "DALRATIX.dll", ClassName, "CapSlpEmptySensor",
                           "ErrorCode:" + Enum.GetName(typeof(ErrorCode), ex.ErrorCode) + "(" + (int)ex.ErrorCode + "),Extended:" + ex.ErrorCodeExtended.ToString());
                    throw ex;
                }

                return base.CapSlpEmptySensor;
            }
        }

        // フルスリップの印字が可能か否かを表示するプロパティです。
        public override bool CapSlpFullSlip
        {
            // Full slip capability. A PosControlException from the base is traced with this
            // property's name and then rethrown.
            get
            {
                try
                {
                    Logput(TraceLogLevel.GENERAL, "DALRATIX.dll", ClassName, "CapSlpFullSlip", "Get:" + base.CapSlpFullSlip.ToString());
                }
                catch (PosControlException ex)
                {
                    Logput(TraceLogLevel.SUBERROR, "DALRATIX.dll", ClassName, "CapSlpFullSlip",
                           "ErrorCode:" + Enum.GetName(typeof(ErrorCode), ex.ErrorCode) + "(" + (int)ex.ErrorCode + "),Extended:" + ex.ErrorCodeExtended.ToString());
                    throw ex;
                }

                return base.CapSlpFullSlip;
            }
        }

        // 斜体文字印字の能力を表示するプロパティです。
        public override bool CapSlpItalic
        {
            // Slip italic capability, returned exactly as the base reports it.
            get
            {
                try
                {
                    Logput(TraceLogLevel.GENERAL, "DALRATIX.dll", ClassName, "CapSlpItalic", "Get:" + base.CapSlpItalic.ToString());
                }
                catch (PosControlException ex)
                {
                    Logput(TraceLogLevel.SUBERROR, "DALRATIX.dll", ClassName, "CapSlpItalic",
                           "ErrorCode:" + Enum.GetName(typeof(ErrorCode), ex.ErrorCode) + "(" + (int)ex.ErrorCode + "),Extended:" + ex.ErrorCodeExtended.ToString());
                    throw ex;
                }

                return base.CapSlpItalic;
            }
        }

        // プリンタが左９０度回転プリントの能力を表示するプロパティです。
        public override bool CapSlpLeft90
        {
            // Slip left-90-degree rotation capability. It pairs with the right-90 and 180 slip
            // getters further down, each traced on its own.
            get
            {
                try
                {
                    Logput(TraceLogLevel.GENERAL, "DALRATIX.dll", ClassName, "CapSlpLeft90", "Get:" + base.CapSlpLeft90.ToString());
                }
                catch (PosControlException ex)
                {
                    Logput(TraceLogLevel.SUBERROR, "DALRATIX.dll", ClassName, "CapSlpLeft90",
                           "ErrorCode:" + Enum.GetName(typeof(ErrorCode), ex.ErrorCode) + "(" + (int)ex.ErrorCode + "),Extended:" + ex.ErrorCodeExtended.ToString());
                    throw ex;
                }

                return base.CapSlpLeft90;
            }
        }

        // スリップのニアエンドセンサーの有無を表示するプロパティです。
        public override bool CapSlpNearEndSensor
        {
            // Slip near-end sensor presence. Like the other getters, a base failure during the
            // trace read is logged before it propagates.
            get
            {
                try
                {
                    Logput(TraceLogLevel.GENERAL, "DALRATIX.dll", ClassName, "CapSlpNearEndSensor", "Get:" + base.CapSlpNearEndSensor.ToString());
                }
                catch (PosControlException ex)
                {
                    Logput(TraceLogLevel.SUBERROR, "DALRATIX.dll", ClassName, "CapSlpNearEndSensor",
                           "ErrorCode:" + Enum.GetName(typeof(ErrorCode), ex.ErrorCode) + "(" + (int)ex.ErrorCode + "),Extended:" + ex.ErrorCodeExtended.ToString());
                    throw ex;
                }

                return base.CapSlpNearEndSensor;
            }
        }

        // スリップのページモード印字の能力を返すプロパティです。
        public override bool CapSlpPageMode
        {
            // Slip page mode capability, read from the base twice per call.
            get
            {
                try
                {
                    Logput(TraceLogLevel.GENERAL, "DALRATIX.dll", ClassName, "CapSlpPageMode", "Get:" + base.CapSlpPageMode.ToString());
                }
                catch (PosControlException ex)
                {
                    Logput(TraceLogLevel.SUBERROR, "DALRATIX.dll", ClassName, "CapSlpPageMode",
                           "ErrorCode:" + Enum.GetName(typeof(ErrorCode), ex.ErrorCode) + "(" + (int)ex.ErrorCode + "),Extended:" + ex.ErrorCodeExtended.ToString());
                    throw ex;
                }

                return base.CapSlpPageMode;
            }
        }

        // スリップステーションの有無を表示するプロパティです。
        public override bool CapSlpPresent
        {
            // Slip station presence. Callers reading the other slip capabilities get no check of
            // this value from these getters.
            get
            {
                try
                {
                    Logput(TraceLogLevel.GENERAL, "DALRATIX.dll", ClassName, "CapSlpPresent", "Get:" + base.CapSlpPresent.ToString());
                }
                catch (PosControlException ex)
                {
                    Logput(TraceLogLevel.SUBERROR, "DALRATIX.dll", ClassName, "CapSlpPresent",
                           "ErrorCode:" + Enum.GetName(typeof(ErrorCode), ex.ErrorCode) + "(" + (int)ex.ErrorCode + "),Extended:" + ex.ErrorCodeExtended.ToString());
                    throw ex;
                }

                return base.CapSlpPresent;
            }
        }

        // 時計回りプリントの有無を表示するプロパティです。
        public override bool CapSlpRight90
        {
            // Slip clockwise rotation capability. It logs under CapSlpRight90, separate from the
            // receipt getter of the same kind.
            get
            {
                try
                {
                    Logput(TraceLogLevel.GENERAL, "DALRATIX.dll", ClassName, "CapSlpRight90", "Get:" + base.CapSlpRight90.ToString());
                }
                catch (PosControlException ex)
                {
                    Logput(TraceLogLevel.SUBERROR, "DALRATIX.dll", ClassName, "CapSlpRight90",
                           "ErrorCode:" + Enum.GetName(typeof(ErrorCode), ex.ErrorCode) + "(" + (int)ex.ErrorCode + "),Extended:" + ex.ErrorCodeExtended.ToString());
                    throw ex;
                }

                return base.CapSlpRight90;
            }
        }

        // 180度回転プリントの有無を表示するプロパティです。
        public override bool CapSlpRotate180
        {
            // Slip 180-degree rotation capability, traced and passed through.
            get
            {
                try
                {
                    Logput(TraceLogLevel.GENERAL, "DALRATIX.dll", ClassName, "CapSlpRotate180", "Get:" + base.CapSlpRotate180.ToString());
                }
                catch (PosControlException ex)
                {
                    Logput(TraceLogLevel.SUBERROR, "DALRATIX.dll", ClassName, "CapSlpRotate180",
                           "ErrorCode:" + Enum.GetName(typeof(ErrorCode), ex.ErrorCode) + "(" + (int)ex.ErrorCode + "),Extended:" + ex.ErrorCodeExtended.ToString());
                    throw ex;
                }

                return base.CapSlpRotate180;
            }
        }

        // スリップにアンダーラインの印字ができるか否かを表示するプロパティです。
        public override bool CapSlpUnderline
        {
            // Slip underline capability. A false from the base appears as Get:False in the trace.
            get
            {
                try
                {
                    Logput(TraceLogLevel.GENERAL, "DALRATIX.dll", ClassName, "CapSlpUnderline", "Get:" + base.CapSlpUnderline.ToString());
                }
                catch (PosControlException ex)
                {
                    Logput(TraceLogLevel.SUBERROR, "DALRATIX.dll", ClassName, "CapSlpUnderline",
                           "ErrorCode:" + Enum.GetName(typeof(ErrorCode), ex.ErrorCode) + "(" + (int)ex.ErrorCode + "),Extended:" + ex.ErrorCodeExtended.ToString());
                    throw ex;
                }

                return base.CapSlpUnderline;
            }
        }

        // 統計情報をサポートしているかどうか表示するプロパティです。
        public override bool CapStatisticsReporting
        {
            // Statistics reporting capability. Unlike the slip getters above, it is not tied to a
            // station, but it is traced the same way.
            get
            {
                try
                {
                    // The GENERAL trace records the value on each read, so repeated checks by an
                    // application each add a log line.
                    Logput(TraceLogLevel.GENERAL, "DALRATIX.dll", ClassName, "CapStatisticsReporting", "Get:" + base.CapStatisticsReporting.ToString());
                }
                catch (PosControlException ex)
                {
                    Logput(TraceLogLevel.SUBERROR, "DALRATIX.dll", ClassName, "CapStatisticsReporting",
                           "ErrorCode:" + Enum.GetName(typeof(ErrorCode), ex.ErrorCode) + "(" + (int)ex.ErrorCode + "),Extended:" + ex.ErrorCodeExtended.ToString());
                    throw ex;
                }

                return base.CapStatisticsReporting;
            }
        }

        // プリンタのトランザクションのサポートについて表示するプロパティです。
        public override bool CapTransaction
        {
            // Transaction capability, returned unchanged from the base after the trace.
            get
            {
                try
                {
                    Logput(TraceLogLevel.GENERAL, "DALRATIX.dll", ClassName, "CapTransaction", "Get:" + base.CapTransaction.ToString());
                }
                catch (PosControlException ex)
                {
                    Logput(TraceLogLevel.SUBERROR, "DALRATIX.dll", ClassName, "CapTransaction",
                           "ErrorCode:" + Enum.GetName(typeof(ErrorCode), ex.ErrorCode) + "(" + (int)ex.ErrorCode + "),Extended:" + ex.ErrorCodeExtended.ToString());
                    throw ex;
                }

                return base.CapTransaction;
            }
        }

        // 統計情報の更新可能か否か判断する能力を返すプロパティです。
        public override bool CapUpdateStatistics
        {
            // Statistics update capability, the last getter in the region, following the same try,
            // log, rethrow and second-read sequence.
            get
            {
                try
                {
                    Logput(TraceLogLevel.GENERAL, "DALRATIX.dll", ClassName, "CapUpdateStatistics", "Get:" + base.CapUpdateStatistics.ToString());
                }
                catch (PosControlException ex)
                {
                    // Error text layout as above: the name, then the integer code in brackets,
                    // then the extended code.
                    Logput(TraceLogLevel.SUBERROR, "DALRATIX.dll", ClassName, "CapUpdateStatistics",
                           "ErrorCode:" + Enum.GetName(typeof(ErrorCode), ex.ErrorCode) + "(" + (int)ex.ErrorCode + "),Extended:" + ex.ErrorCodeExtended.ToString());
                    throw ex;
                }

                // The final base read supplies the returned value. It sits outside the try, so an
                // exception here skips the SUBERROR trace.
                return base.CapUpdateStatistics;
            }
        }
        #endregion
    }
}
