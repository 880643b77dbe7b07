// 内容　：標準POSプリンタクラス共通クラス
using System;
using PriraVex;					// Used by Write debug log file
using Microsoft.PointOfService;		// Used by OPOS Comon Object

namespace DALRATIX
{
	public abstract partial class POSPrinterCommon : Microsoft.PointOfService.BaseServiceObjects.PosPrinterBase
	{
		/// <summary> Same as the RecBarCodeRotationList property </summary>
		public override Rotation[] RecBarCodeRotationList {
			// Builds a log string of every entry as "Name(value)" joined by commas, e.g. a
			// two-entry list logs "Get:A(1),B(2)". An empty list skips the loop and logs just
			// "Get:". If a value has no enum name, GetName yields null, which concatenates as
			// empty, so only "(value)" appears.
			get {
				try {
					int intMax = base.RecBarCodeRotationList.Length;
					string strRot = String.Empty;
					if (0 < intMax) {
						// The first entry is written without a leading comma, so the loop below
						// starts at index 1 and prefixes each later entry with ",".
						strRot = System.Enum.GetName(typeof(Rotation),base.RecBarCodeRotationList[0])+"("+((int)base.RecBarCodeRotationList[0]).ToString()+")";
						for (int i = 1; i < intMax; i++) {
							strRot = strRot+","+System.Enum.GetName(typeof(Rotation),base.RecBarCodeRotationList[i])+"("+((int)base.RecBarCodeRotationList[i]).ToString()+")";
						}
					}
					// Logging happens only after the whole string is built, so a
					// PosControlException raised by any base read skips the debug entry and goes
					// to the error entry instead.
					Logput(TraceLogLevel.Debug, "DALRATIX.dll", ClassName, "RecBarCodeRotationList", "Get:"+strRot);
				} catch (PosControlException pce) {
					// Error entries share one format across this class: the ErrorCode name, its
					// numeric value in parentheses, then the extended code. An Illegal error with
					// extended 0 reads "ErrorCode:Illegal(106),Extended:0".
					Logput(TraceLogLevel.Error, "DALRATIX.dll", ClassName, "RecBarCodeRotationList", "ErrorCode:"+System.Enum.GetName(typeof(ErrorCode),pce.ErrorCode)+"("+(int)pce.ErrorCode+"),Extended:"+pce.ErrorCodeExtended.ToString()+"");
					// Only PosControlException is caught and logged; any other exception type
					// leaves the getter without an error log entry.
					throw pce;
				}
				// The base list is read again here, outside the try, so an exception from this
				// final read reaches the caller without being logged.
				return base.RecBarCodeRotationList; 
			}
		}

		/// <summary> Same as the RecBitmapRotationList property </summary>
		public override Rotation[] RecBitmapRotationList {
			// Follows the same log-then-return pattern as RecBarCodeRotationList, but reads the
			// bitmap rotation list from the base.
			get {
				try {
					int intMax = base.RecBitmapRotationList.Length;
					string strRot = String.Empty;
					if (0 < intMax) {
						strRot = System.Enum.GetName(typeof(Rotation),base.RecBitmapRotationList[0])+"("+((int)base.RecBitmapRotationList[0]).ToString()+")";
						for (int i = 1; i < intMax; i++) {
							strRot = strRot+","+System.Enum.GetName(typeof(Rotation),base.RecBitmapRotationList[i])+"("+((int)base.RecBitmapRotationList[i]).ToString()+")";
						}
					}
					Logput(TraceLogLevel.Debug, "DALRATIX.dll", ClassName, "RecBitmapRotationList", "Get:"+strRot);
				} catch (PosControlException pce) {
					Logput(TraceLogLevel.Error, "DALRATIX.dll", ClassName, "RecBitmapRotationList", "ErrorCode:"+System.Enum.GetName(typeof(ErrorCode),pce.ErrorCode)+"("+(int)pce.ErrorCode+"),Extended:"+pce.ErrorCodeExtended.ToString()+"");
					throw pce;
				}
				return base.RecBitmapRotationList; 
			}
		}

		/// <summary> Same as the RecCartridgeState property </summary>
		public override PrinterCartridgeStates RecCartridgeState {
			// The enum name and its integer value are both logged, so a value with no defined name
			// still shows up as "(n)".
			get {
				try {
					Logput(TraceLogLevel.Debug, "DALRATIX.dll", ClassName, "RecCartridgeState", "Get:"+System.Enum.GetName(typeof(PrinterCartridgeStates),base.RecCartridgeState)+"("+((int)base.RecCartridgeState).ToString()+")");
				} catch (PosControlException pce) {
					Logput(TraceLogLevel.Error, "DALRATIX.dll", ClassName, "RecCartridgeState", "ErrorCode:"+System.Enum.GetName(typeof(ErrorCode),pce.ErrorCode)+"("+(int)pce.ErrorCode+"),Extended:"+pce.ErrorCodeExtended.ToString()+"");
					throw pce;
				}
				return base.RecCartridgeState; 
			}
		}
   
		/// <summary> Same as the RecCurrentCartridge property </summary>
		public override PrinterColors RecCurrentCartridge {
			// The getter logs and returns the base value, while the setter below writes through
			// Properties rather than through base.
			get {
				try {
					Logput(TraceLogLevel.Debug, "DALRATIX.dll", ClassName, "RecCurrentCartridge", "Get:"+System.Enum.GetName(typeof(PrinterColors),base.RecCurrentCartridge)+"("+((int)base.RecCurrentCartridge).ToString()+")");
				} catch (PosControlException pce) {
					Logput(TraceLogLevel.Error, "DALRATIX.dll", ClassName, "RecCurrentCartridge", "ErrorCode:"+System.Enum.GetName(typeof(ErrorCode),pce.ErrorCode)+"("+(int)pce.ErrorCode+"),Extended:"+pce.ErrorCodeExtended.ToString()+"");
					throw pce;
				}
				return base.RecCurrentCartridge; 
			}
			set {
				try {
					Logput(TraceLogLevel.Debug, "DALRATIX.dll", ClassName, "RecCurrentCartridge", "Set:"+System.Enum.GetName(typeof(PrinterColors),value)+"("+((int)value).ToString()+")");
					// The state check runs before the assignment, so a PosControlException from
					// VerifyState leaves Properties.RecCurrentCartridge unchanged, and the error
					// is logged and rethrown.
					VerifyState(true, true);
					Properties.RecCurrentCartridge = value;
				} catch (PosControlException pce) {
					Logput(TraceLogLevel.Error, "DALRATIX.dll", ClassName, "RecCurrentCartridge", "ErrorCode:"+System.Enum.GetName(typeof(ErrorCode),pce.ErrorCode)+"("+(int)pce.ErrorCode+"),Extended:"+pce.ErrorCodeExtended.ToString()+"");
					throw pce;
				}
			}
		}
   
		/// <summary> Same as the RecEmpty property </summary>
		public override bool RecEmpty {
			// The logged value comes from base.RecEmpty, but the returned value comes from the
			// port monitor's status word, so the debug entry and the result can differ.
			get {
				try {
					Logput(TraceLogLevel.Debug, "DALRATIX.dll", ClassName, "RecEmpty", "Get:"+base.RecEmpty.ToString());
				} catch (PosControlException pce) {
					Logput(TraceLogLevel.Error, "DALRATIX.dll", ClassName, "RecEmpty", "ErrorCode:"+System.Enum.GetName(typeof(ErrorCode),pce.ErrorCode)+"("+(int)pce.ErrorCode+"),Extended:"+pce.ErrorCodeExtended.ToString()+"");
					throw pce;
				}
				// Masks ASBdata with 0x000C0000, which keeps bits 18 and 19. Convert.ToBoolean is
				// true for any nonzero int. For example, 0x00040000 gives 0x00040000, which is
				// true, while 0x00030000 gives 0, which is false.
				return Convert.ToBoolean(portMonitor.ASBdata & 0x000C0000); 
			}
		}

		/// <summary> Same as the RecLetterQuality property </summary>
		/// <remarks>Set always invalid</remarks>
		public override bool RecLetterQuality {
			// Reads and returns the base value unchanged; the setter below never touches it.
			get {
				try {
					Logput(TraceLogLevel.Debug, "DALRATIX.dll", ClassName, "RecLetterQuality", "Get:"+base.RecLetterQuality.ToString());
				} catch (PosControlException pce) {
					Logput(TraceLogLevel.Error, "DALRATIX.dll", ClassName, "RecLetterQuality", "ErrorCode:"+System.Enum.GetName(typeof(ErrorCode),pce.ErrorCode)+"("+(int)pce.ErrorCode+"),Extended:"+pce.ErrorCodeExtended.ToString()+"");
					throw pce;
				}
				return base.RecLetterQuality; 
			}
			set {
				try {
					Logput(TraceLogLevel.Debug, "DALRATIX.dll", ClassName, "RecLetterQuality", "Set:"+value.ToString());
					// The incoming value is logged but not stored. InvalidProperties is called
					// instead, and any PosControlException it throws is logged and rethrown.
					InvalidProperties();
				} catch (PosControlException pce) {
					Logput(TraceLogLevel.Error, "DALRATIX.dll", ClassName, "RecLetterQuality", "ErrorCode:"+System.Enum.GetName(typeof(ErrorCode),pce.ErrorCode)+"("+(int)pce.ErrorCode+"),Extended:"+pce.ErrorCodeExtended.ToString()+"");
					throw pce;
				}
			}
		}

		/// <summary> Same as the RecLineChars property </summary>
		public override Int32 RecLineChars {
			// Logs and returns the base line-character count; the setter delegates the change to
			// DoRecLineChars.
			get { 
				try {
					Logput(TraceLogLevel.Debug, "DALRATIX.dll", ClassName, "RecLineChars", "Get:"+base.RecLineChars.ToString());
				} catch (PosControlException pce) {
					Logput(TraceLogLevel.Error, "DALRATIX.dll", ClassName, "RecLineChars", "ErrorCode:"+System.Enum.GetName(typeof(ErrorCode),pce.ErrorCode)+"("+(int)pce.ErrorCode+"),Extended:"+pce.ErrorCodeExtended.ToString()+"");
					throw pce;
				}
				return base.RecLineChars; 
			}
			set {
				try {
					Logput(TraceLogLevel.Debug, "DALRATIX.dll", ClassName, "RecLineChars", "Set:"+value.ToString());
					// DoRecLineChars handles the change; a PosControlException from it is logged
					// under the RecLineChars name before being rethrown.
					DoRecLineChars(value); 
				} catch (PosControlException pce) {
					Logput(TraceLogLevel.Error, "DALRATIX.dll", ClassName, "RecLineChars", "ErrorCode:"+System.Enum.GetName(typeof(ErrorCode),pce.ErrorCode)+"("+(int)pce.ErrorCode+"),Extended:"+pce.ErrorCodeExtended.ToString()+"");
					throw pce;
				}
			}
		}

		/// <summary> Same as the RecLineCharsList property </summary>
		public override Int32[] RecLineCharsList { 
			// Each int is turned into text with Convert.ToString and joined by commas. A list
			// {42,56} logs "Get:42,56", and an empty list logs "Get:".
			get {
				try {
					// Debug出力
					Logput(TraceLogLevel.Debug, "DALRATIX.dll", ClassName, "RecLineCharsList", "Get:"+String.Join(",",((Array.ConvertAll(base.RecLineCharsList,Convert.ToString))))); 
				} catch (PosControlException pce) {
					Logput(TraceLogLevel.Error, "DALRATIX.dll", ClassName, "RecLineCharsList", "ErrorCode:"+System.Enum.GetName(typeof(ErrorCode),pce.ErrorCode)+"("+(int)pce.ErrorCode+"),Extended:"+pce.ErrorCodeExtended.ToString()+"");
					throw pce;
				}
				return base.RecLineCharsList;
			}
		}

		/// <summary> Same as the RecLineHeight property </summary>
		public override Int32 RecLineHeight {
			// Logs and returns the base line height; errors from the first base read are logged
			// and rethrown.
			get { 
				try {
					Logput(TraceLogLevel.Debug, "DALRATIX.dll", ClassName, "RecLineHeight", "Get:"+base.RecLineHeight.ToString());
				} catch (PosControlException pce) {
					Logput(TraceLogLevel.Error, "DALRATIX.dll", ClassName, "RecLineHeight", "ErrorCode:"+System.Enum.GetName(typeof(ErrorCode),pce.ErrorCode)+"("+(int)pce.ErrorCode+"),Extended:"+pce.ErrorCodeExtended.ToString()+"");
					throw pce;
				}
				return base.RecLineHeight; 
			}
			set {
				try {
					Logput(TraceLogLevel.Debug, "DALRATIX.dll", ClassName, "RecLineHeight", "Set:"+value.ToString());
					// The setter runs only VerifyState after logging. A PosControlException from
					// that check is logged and rethrown to the caller.
					VerifyState(true, true);
				} catch (PosControlException pce) {
					Logput(TraceLogLevel.Error, "DALRATIX.dll", ClassName, "RecLineHeight", "ErrorCode:"+System.Enum.GetName(typeof(ErrorCode),pce.ErrorCode)+"("+(int)pce.ErrorCode+"),Extended:"+pce.ErrorCodeExtended.ToString()+"");
					throw pce;
				}
			}
		}

		/// <summary> Same as the RecLineSpacing property </summary>
		public override Int32 RecLineSpacing {
			// Same log-then-return getter as the other scalar properties, reading
			// base.RecLineSpacing.
			get { 
				try {
					Logput(TraceLogLevel.Debug, "DALRATIX.dll", ClassName, "RecLineSpacing", "Get:"+base.RecLineSpacing.ToString());
				} catch (PosControlException pce) {
					Logput(TraceLogLevel.Error, "DALRATIX.dll", ClassName, "RecLineSpacing", "ErrorCode:"+System.Enum.GetName(typeof(ErrorCode),pce.ErrorCode)+"("+(int)pce.ErrorCode+"),Extended:"+pce.ErrorCodeExtended.ToString()+"");
					throw pce;
				}
				return base.RecLineSpacing; 
			}
			set {
				try {
					Logput(TraceLogLevel.Debug, "DALRATIX.dll", ClassName, "RecLineSpacing", "Set:"+value.ToString());
				} catch {
					// The logged text is a fixed literal and is not built from the caught
					// exception, so the original error code and message do not reach the log.
					Logput(TraceLogLevel.Error, "DALRATIX.dll", ClassName, "RecLineSpacing", "ErrorCode:Illegal(106),Extended:0");
					// The caught exception is replaced by a new PosControlException with an empty
					// message and ErrorCode.Illegal, so callers always see Illegal, whatever
					// failed.
					throw new PosControlException("",ErrorCode.Illegal);
				}
			}
		}
   
		/// <summary> Same as the RecLinesToPaperCut property </summary>
		public override Int32 RecLinesToPaperCut {
			// Logs and returns the base value; there is no setter, so the value is read-only
			// through this class.
			get { 
				try {
					Logput(TraceLogLevel.Debug, "DALRATIX.dll", ClassName, "RecLinesToPaperCut", "Get:"+base.RecLinesToPaperCut.ToString());
				} catch (PosControlException pce) {
					Logput(TraceLogLevel.Error, "DALRATIX.dll", ClassName, "RecLinesToPaperCut", "ErrorCode:"+System.Enum.GetName(typeof(ErrorCode),pce.ErrorCode)+"("+(int)pce.ErrorCode+"),Extended:"+pce.ErrorCodeExtended.ToString()+"");
					throw pce;
				}
				return base.RecLinesToPaperCut; 
			}
		}

		/// <summary> Same as the RecLineWidth property </summary>
		public override Int32 RecLineWidth {
			// Logs and returns the base line width; only a PosControlException from the first read
			// is logged.
			get {
				try {
					Logput(TraceLogLevel.Debug, "DALRATIX.dll", ClassName, "RecLineWidth", "Get:"+base.RecLineWidth.ToString());
				} catch (PosControlException pce) {
					Logput(TraceLogLevel.Error, "DALRATIX.dll", ClassName, "RecLineWidth", "ErrorCode:"+System.Enum.GetName(typeof(ErrorCode),pce.ErrorCode)+"("+(int)pce.ErrorCode+"),Extended:"+pce.ErrorCodeExtended.ToString()+"");
					throw pce;
				}
				return base.RecLineWidth; 
			}
		}

		/// <summary> Same as the RecNearEnd property </summary>
		public override bool RecNearEnd {
			// As with RecEmpty, the debug entry shows base.RecNearEnd while the returned value is
			// taken from ASBdata.
			get {
				try {
					Logput(TraceLogLevel.Debug, "DALRATIX.dll", ClassName, "RecNearEnd", "Get:"+base.RecNearEnd.ToString());
				} catch (PosControlException pce) {
					Logput(TraceLogLevel.Error, "DALRATIX.dll", ClassName, "RecNearEnd", "ErrorCode:"+System.Enum.GetName(typeof(ErrorCode),pce.ErrorCode)+"("+(int)pce.ErrorCode+"),Extended:"+pce.ErrorCodeExtended.ToString()+"");
					throw pce;
				}
				// Masks ASBdata with 0x00030000, which keeps bits 16 and 17. For example,
				// 0x00020000 gives a nonzero value, which is true; 0x000C0000 gives 0, which is
				// false. This means the RecEmpty bits alone never set this result.
				return Convert.ToBoolean(portMonitor.ASBdata & 0x00030000); 
			}
		}

		/// <summary> Same as the RecSidewaysMaxChars property </summary>
		public override Int32 RecSidewaysMaxChars {
			// Logs and returns the base value; a failure on the first base read is logged and
			// rethrown.
			get {
				try {
					Logput(TraceLogLevel.Debug, "DALRATIX.dll", ClassName, "RecSidewaysMaxChars", "Get:"+base.RecSidewaysMaxChars.ToString());
				} catch (PosControlException pce) {
					Logput(TraceLogLevel.Error, "DALRATIX.dll", ClassName, "RecSidewaysMaxChars", "ErrorCode:"+System.Enum.GetName(typeof(ErrorCode),pce.ErrorCode)+"("+(int)pce.ErrorCode+"),Extended:"+pce.ErrorCodeExtended.ToString()+"");
					throw pce;
				}
				return base.RecSidewaysMaxChars; 
			}
		}
	
		/// <summary> Same as the RecSidewaysMaxLines property </summary>
		public override Int32 RecSidewaysMaxLines {
			// Same pattern as RecSidewaysMaxChars, applied to the line count.
			get {
				try {
					Logput(TraceLogLevel.Debug, "DALRATIX.dll", ClassName, "RecSidewaysMaxLines", "Get:"+base.RecSidewaysMaxLines.ToString());
				} catch (PosControlException pce) {
					Logput(TraceLogLevel.Error, "DALRATIX.dll", ClassName, "RecSidewaysMaxLines", "ErrorCode:"+System.Enum.GetName(typeof(ErrorCode),pce.ErrorCode)+"("+(int)pce.ErrorCode+"),Extended:"+pce.ErrorCodeExtended.ToString()+"");
					throw pce;
				}
				return base.RecSidewaysMaxLines; 
			}
		}

		/// <summary> Same as the RotateSpecial property </summary>
		public override Rotation RotateSpecial {
			// The getter logs the rotation as "Name(value)" and returns the base value.
			get {
				try {
					Logput(TraceLogLevel.Debug, "DALRATIX.dll", ClassName, "RotateSpecial", "Get:"+System.Enum.GetName(typeof(Rotation),base.RotateSpecial)+"("+((int)base.RotateSpecial).ToString()+")");
				} catch (PosControlException pce) {
					Logput(TraceLogLevel.Error, "DALRATIX.dll", ClassName, "RotateSpecial", "ErrorCode:"+System.Enum.GetName(typeof(ErrorCode),pce.ErrorCode)+"("+(int)pce.ErrorCode+"),Extended:"+pce.ErrorCodeExtended.ToString()+"");
					throw pce;
				}
				return base.RotateSpecial; 
			}
			set {
				try {
					Logput(TraceLogLevel.Debug, "DALRATIX.dll", ClassName, "RotateSpecial", "Set:"+System.Enum.GetName(typeof(Rotation),value)+"("+((int)value).ToString()+")");
					// The value is logged before it is handed to the base setter, so a rejected
					// value still appears in the debug log, followed by the error entry.
					base.RotateSpecial = value;
				} catch (PosControlException pce) {
					Logput(TraceLogLevel.Error, "DALRATIX.dll", ClassName, "RotateSpecial", "ErrorCode:"+System.Enum.GetName(typeof(ErrorCode),pce.ErrorCode)+"("+(int)pce.ErrorCode+"),Extended:"+pce.ErrorCodeExtended.ToString()+"");
					throw pce;
				}
			}
		}

		/// <summary> Same as the ServiceObjectDescription property </summary>
		public override string ServiceObjectDescription { 
			// Concatenating a null description gives "Get:" rather than throwing, so this log step
			// does not fail on null.
			get {
				try {
					Logput(TraceLogLevel.Debug, "DALRATIX.dll", ClassName, "ServiceObjectDescription", "Get:"+base.ServiceObjectDescription);
				} catch (PosControlException pce) {
					Logput(TraceLogLevel.Error, "DALRATIX.dll", ClassName, "ServiceObjectDescription", "ErrorCode:"+System.Enum.GetName(typeof(ErrorCode),pce.ErrorCode)+"("+(int)pce.ErrorCode+"),Extended:"+pce.ErrorCodeExtended.ToString()+"");
					throw pce;
				}
				return base.ServiceObjectDescription; 
			}
		}

		/// <summary> Same as the ServiceObjectVersion property </summary>
		public override Version ServiceObjectVersion {
			get { 
				try {
					// ToString is called on the base version object, so a null version would raise
					// an exception that the PosControlException handler does not catch.
					Logput(TraceLogLevel.Debug, "DALRATIX.dll", ClassName, "ServiceObjectVersion", "Get:"+base.ServiceObjectVersion.ToString());
				} catch (PosControlException pce) {
					Logput(TraceLogLevel.Error, "DALRATIX.dll", ClassName, "ServiceObjectVersion", "ErrorCode:"+System.Enum.GetName(typeof(ErrorCode),pce.ErrorCode)+"("+(int)pce.ErrorCode+"),Extended:"+pce.ErrorCodeExtended.ToString()+"");
					throw pce;
				}
				return base.ServiceObjectVersion; 
			}
		}

		/// <summary> Same as the SlpBarCodeRotationList property </summary>
		public override Rotation[] SlpBarCodeRotationList {
			// Same entry-by-entry "Name(value)" formatting as the receipt bar-code list, read from
			// the slip station's base list.
			get {
				try {
					// The length is taken once, but each loop step below reads
					// base.SlpBarCodeRotationList again to fetch an entry.
					int intMax = base.SlpBarCodeRotationList.Length;
					string strRot = String.Empty;
					if (0 < intMax) {
						strRot = System.Enum.GetName(typeof(Rotation),base.SlpBarCodeRotationList[0])+"("+((int)base.SlpBarCodeRotationList[0]).ToString()+")";
						for (int i = 1; i < intMax; i++) {
							strRot = strRot+","+System.Enum.GetName(typeof(Rotation),base.SlpBarCodeRotationList[i])+"("+((int)base.SlpBarCodeRotationList[i]).ToString()+")";
						}
					}
					Logput(TraceLogLevel.Debug, "DALRATIX.dll", ClassName, "SlpBarCodeRotationList", "Get:"+strRot);
				} catch (PosControlException pce) {
					Logput(TraceLogLevel.Error, "DALRATIX.dll", ClassName, "SlpBarCodeRotationList", "ErrorCode:"+System.Enum.GetName(typeof(ErrorCode),pce.ErrorCode)+"("+(int)pce.ErrorCode+"),Extended:"+pce.ErrorCodeExtended.ToString()+"");
					throw pce;
				}
				return base.SlpBarCodeRotationList; 
			}
		}
	
		/// <summary> Same as the SlpBitmapRotationList property </summary>
		public override Rotation[] SlpBitmapRotationList {
			// Applies the same formatting to the slip bitmap rotation list. The base list is read
			// once more at the return, after logging, outside the try.
			get {
				try {
					int intMax = base.SlpBitmapRotationList.Length;
					string strRot = String.Empty;
					if (0 < intMax) {
						strRot = System.Enum.GetName(typeof(Rotation),base.SlpBitmapRotationList[0])+"("+((int)base.SlpBitmapRotationList[0]).ToString()+")";
						for (int i = 1; i < intMax; i++) {
							strRot = strRot+","+System.Enum.GetName(typeof(Rotation),base.SlpBitmapRotationList[i])+"("+((int)base.SlpBitmapRotationList[i]).ToString()+")";
						}
					}
					// The debug entry is written only once the whole string is built; an empty
					// list logs "Get:".
					Logput(TraceLogLevel.Debug, "DALRATIX.dll", ClassName, "SlpBitmapRotationList", "Get:"+strRot);
				} catch (PosControlException pce) {
					Logput(TraceLogLevel.Error, "DALRATIX.dll", ClassName, "SlpBitmapRotationList", "ErrorCode:"+System.Enum.GetName(typeof(ErrorCode),pce.ErrorCode)+"("+(int)pce.ErrorCode+"),Extended:"+pce.ErrorCodeExtended.ToString()+"");
					throw pce;
				}
				return base.SlpBitmapRotationList; 
			}
		}
	}
}
