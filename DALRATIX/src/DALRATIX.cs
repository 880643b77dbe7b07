/*
 * Provides POS for .NET service objects for a family of thermal receipt printers, plus a Win32
 * helper that reads a spooler printer's level-2 information. Each printer class derives from
 * ThermalPOSPrinterFamily. ReadConfigurationProperties sets default PaperModel and Columns values
 * and replaces them from configuration. Open turns the current PaperModel and Columns into the
 * receipt line width, the per-font characters-per-line list, the sideways and page-mode limits,
 * and the character set. GetPrinterCommand emits or rejects model-specific bytes for a few
 * application commands and passes every other command to the base class.
 * ThermalCDStatusObjectCommand turns status bits into cash drawer state changes, and
 * AsyncPrintData carries one block of bytes bound for a station.
 */
using System;
using System.Runtime.InteropServices;
using System.Drawing;
using System.ComponentModel;
using System.Timers;
using System.IO.Ports;
using Microsoft.PointOfService;
using PriraVex;

namespace DALRATIX
{
	/// <summary>
	/// Wraps the winspool spooler calls needed to read a printer's PRINTER_INFO_2 record. The
	/// handle is opened and closed inside a single GetPrinterInfo call, so nothing is held between
	/// calls.
	/// </summary>
	public class PrtInfoAccess
	{
		// STANDARD_RIGHTS_REQUIRED | PRINTER_ACCESS_ADMINISTER | PRINTER_ACCESS_USE
		public static uint PRINTER_ALL_ACCESS 	  = 0x000F000C;

		// Use the PRINTER_DEFAULTS structure when you call the OpenPrinter function,
		// which will supply defaults for pDatatype and pDevMode and set the access level.
		// Set lpPrinterDefaults to NULL to use the current default printer and default
		// access level.
		//
		// If you specify NULL for lpPrinterDefaults, only DesiredAccess of PRINTER_ALL_ACCESS
		// and PRINTER_ENUM_LOCAL are supported.
		//
		public struct PRINTER_DEFAULTS
		{
			public IntPtr			pDatatype;
			public IntPtr			pDevMode;
			public uint			DesiredAccess;
		}

		// Calling OpenPrinter with the name of printer returns a printer handle containing
		// the appropriate access permissions.  If you close this handle with ClosePrinter(),
		// then call OpenPrinter() with the same parameters, OpenPrinter() will not check
		// permissions;  it will simply return another printer handle.  On the other hand,
		// if you call OpenPrinter() with a different set of parameters, OpenPrinter() will
		// check permissions and return a printer handle containing the appropriate access
		// permissions.
		[DllImport("winspool.drv", EntryPoint="OpenPrinter",	   SetLastError=true, CharSet=CharSet.Auto)]
		private static extern bool	OpenPrinter(
									[In]  string					pPrinterName,
									out IntPtr				phPrinter,
									IntPtr pDefault
									);

		/// <summary>
		/// Releases a handle returned by OpenPrinter. GetPrinterInfo calls it in a finally block,
		/// so the handle is freed on both the success path and the exception path.
		/// </summary>
		[DllImport("winspool.drv", EntryPoint="ClosePrinter",	   SetLastError=true)]
		private static extern bool	ClosePrinter(
									IntPtr							hPrinter
									);
		
		/// <summary>
		/// With a null buffer and cbBuf 0, the call reports the required byte count in pcbNeeded.
		/// GetPrinterInfo relies on this for its two-pass size-then-fill sequence.
		/// </summary>
		[DllImport("winspool.drv", EntryPoint="GetPrinter",		   SetLastError=true)]
		private static extern bool	GetPrinter(
									IntPtr							hPrinter,
									int							dwLevel,
									IntPtr							pPrinter,
									int							cbBuf,
									out int						pcbNeeded
									);
		
		/// <summary>
		/// Declared alongside GetPrinter for writing printer information back through an open
		/// handle.
		/// </summary>
		[DllImport("winspool.drv", EntryPoint="SetPrinter",		   SetLastError=true)]
		private static extern bool	SetPrinter(
									IntPtr							hPrinter,
									int							dwLevel,
									IntPtr							pPrinter,
									int							command
									);

		/// <summary>
		/// Opens the named printer with default access and asks GetPrinter for level 2 twice: first
		/// for the size, then into a buffer of that size. It then copies the unmanaged block into a
		/// managed PRINTER_INFO_2. An OpenPrinter failure throws Win32Exception before the try
		/// block, so there is no handle to close in that case.
		/// </summary>
		public static PRINTER_INFO_2 GetPrinterInfo(string printerName)
		{
			IntPtr hPrinter;
			
			bool isSuccess = OpenPrinter(printerName,out hPrinter,IntPtr.Zero);
			
			if (!isSuccess)
				throw new Win32Exception(Marshal.GetLastWin32Error());
			
			IntPtr buffer = IntPtr.Zero;
			try
			{
				int needed;
				// The return value of this sizing call is ignored. It is expected to fail for lack
				// of a buffer, and only 'needed' matters.
				GetPrinter(hPrinter,2,IntPtr.Zero,0,out needed);
				
				// A zero or negative size means the sizing call reported nothing usable.
				// Allocating and calling again would be pointless, so the method stops here.
				if (needed <= 0)
					throw new Exception("Memory allocation failed.");
				
				buffer = Marshal.AllocHGlobal(needed);
				
				// The same 'needed' value is passed as both the buffer size and the out parameter,
				// so after a success it holds the byte count GetPrinter actually required.
				bool retVal = GetPrinter(hPrinter,2,buffer,needed,out needed);
				
				if (!retVal)
					throw new Win32Exception(Marshal.GetLastWin32Error());
				
				// PtrToStructure builds the managed struct from the buffer before the finally
				// block frees that buffer.
				return ((PRINTER_INFO_2)Marshal.PtrToStructure(buffer,typeof(PRINTER_INFO_2)));
			}
			finally
			{
				// The finally block runs after the return value has been produced. If the size
				// check threw, buffer is still IntPtr.Zero, and FreeHGlobal does nothing for
				// IntPtr.Zero.
				ClosePrinter(hPrinter);
				Marshal.FreeHGlobal(buffer);
			}
		}
		public const uint PRINTER_ATTRIBUTE_ENABLE_BIDI = 2048;
	}

	/// <summary>
	/// Base receipt-printer model with two-colour printing (primary plus Custom1). It defaults to
	/// PaperModel 2 and Columns 1 and adds its own handling for barcode and RAM image commands.
	/// CTS851POSPrinter and CTS601POSPrinter inherit all of this and differ only in device ID and
	/// logging.
	/// </summary>
	public class CTS2K801POSPrinter : ThermalPOSPrinterFamily
	{
		#region privateMember

		private const string ClassName = "CTS2K801POSPrinter";
		#endregion privateMember

		#region constructor

		/// <summary>
		/// The base class constructor runs before this one. Any failure is logged, and anything
		/// other than a PosControlException is rethrown as PosControlException Illegal with an
		/// empty message.
		/// </summary>
		public CTS2K801POSPrinter()
		{
			try{
				NumberOfFontSupported		 = 3;			// サポートフォント数
				Columns					 = 0;			// 印字桁数
			}
			catch(PosControlException ex){
				eventLog.Logput(TraceLogLevel.ERROR, "DALRATIX.dll", ClassName, ClassName, ex.Message);
				throw ex;
			}
			catch(Exception ex){
				eventLog.Logput(TraceLogLevel.ERROR, "DALRATIX.dll", ClassName, ClassName, ex.Message);
				throw new PosControlException("", ErrorCode.Illegal);
			}
		}

		#endregion constructor

		#region Destructor

		/// <summary>
		/// Derived classes have empty finalizers. C# finalizers chain to the base finalizer, so
		/// this Dispose(false) still runs for them.
		/// </summary>
		~CTS2K801POSPrinter()
		{
			Dispose(false);
		}
		#endregion Destructor

		#region PublicMeths

		/// <summary>
		/// Calls base.Open first, then overwrites the receipt capabilities with model values. The
		/// order of the later steps matters: RecLineWidth has to be chosen before the chars list,
		/// sideways lines and page area are derived from it, and the character set is resolved
		/// before setEncodingCodePage runs.
		/// </summary>
		public  override void		Open			()
		{
			int[]					_sizeList;
			int						_backupcharacterSet		= 0;
			string					_characterSet			= string.Empty;
			int						_characterSetNumber		= -1;//@001

			base.Open();

			// CapRec2Color                             // ･2colorの印字サポート println
			base.Properties.CapRec2Color				= true;// ･2colorの印字サポート println
			// CapRecColor
			base.Properties.CapRecColor					= PrinterColors.Primary | PrinterColors.Custom1;
			// RecCurrentCartridge
			base.Properties.RecCurrentCartridge			= PrinterColors.Primary;

			// CharacterSet
			base.Properties.CharacterSetList			= new int[]{255,437,850,852,857,858,860,863,864,865,866,874,932,998,999,1252};
			// フォントの指定
			base.Properties.FontTypefaceList			= new string[]{"1 Font A","2 Font B","3 Font C"};
			

			// Chooses the receipt width in dots from PaperModel and the configured Columns. For
			// example, the defaults PaperModel 2 and Columns 1 fall through to the default branch
			// and give 576.
			switch(PaperModel){
				case 0:
					// For PaperModel 0, Columns 0 gives 360, Columns 1 gives 384, and any value of
					// 2 or more gives 420. A negative Columns takes the 384 branch.
					if(Columns < 2){			//@20090408　一通りの桁数しかサポートしていない機種では、417S□□□型のデフォルトは42桁に設定する。
						if(Columns == 0){
							base.Properties.RecLineWidth		= 360;		//円換算で42マス相当
						}
						else{
							base.Properties.RecLineWidth		= 384;		//円換算で48マス相当
						}
					}else{						//@20090417 で432型対応
						base.Properties.RecLineWidth		= 420;		//円換算で52マス相当
					}
					break;
				case 1:
					base.Properties.RecLineWidth		= 432;		//円換算で54マス相当
					break;
				case 3:
					base.Properties.RecLineWidth		= 640;		//円換算で80マス相当
					break;
				default:
					// Every PaperModel other than 0, 1 and 3, including the default 2, lands here.
					// Only Columns 0 selects the narrower 512.
					if(Columns == 0){
						base.Properties.RecLineWidth		= 512;		//円換算で64マス相当	//dに切り替える
					}
					else{
						base.Properties.RecLineWidth		= 576;		//円換算で72マス相当	//dに切り替える
					}
					break;
			}
			// Number of Font Supported
			NumberOfFontSupported			= 3;
			// Derives characters per line for fonts A, B and C by integer division of the width by
			// 12, 9 and 8. For example, 576 gives {48, 64, 72} and 360 gives {30, 40, 45}.
			_sizeList						= new int[3]{base.Properties.RecLineWidth/12, base.Properties.RecLineWidth / 9, base.Properties.RecLineWidth / 8};
			base.Properties.RecLineCharsList					= _sizeList;
			// Columns is overwritten with the font A count. From this point Columns no longer
			// holds the configured selector, so any later width selection that reads Columns sees
			// this count instead.
			Columns=_sizeList[0];
			base.Properties.RecLineChars						= _sizeList[0];
			
			// Paper Cut
			base.Properties.RecLinesToPaperCut=3;
			// Sideways print
			base.Properties.RecSidewaysMaxLines			= base.Properties.RecLineWidth / base.Properties.RecLineSpacing;// イメージデータ印字可能最大行数 println
			// Fixed value, independent of the width chosen above.
			base.Properties.RecSidewaysMaxChars			= 78;							// イメージデータ印字可能最大文字数 println
			
			//Page Mode print Area
			base.Properties.PageModeArea				= new Point(base.Properties.RecLineWidth, 936);


			// The CharacterSet configuration string is parsed as an integer. If it is missing or
			// not numeric, _characterSetNumber stays at -1.
			_characterSet = base.GetConfigurationProperty("CharacterSet");

			if (int.TryParse(_characterSet, out _backupcharacterSet))
			{
				_characterSetNumber = _backupcharacterSet;
			}

			// The configured number is used only when CheckCharacterSet accepts it. Otherwise
			// DefaultCharacterSet() supplies the value.
			if (CheckCharacterSet(_characterSetNumber) == false)
			{
				base.Properties.CharacterSet			= this.DefaultCharacterSet();
			}
			else
			{
				base.Properties.CharacterSet		= _characterSetNumber;
			}


			// Runs last, after CharacterSet has been given its final value.
			setEncodingCodePage();	//@20120521
		}

		#endregion PublicMeths

		#region overrideMeths
		/// <summary>
		/// Supplies this model's character heights as four small values combined through
		/// ConstManager.MAKEWORD and MAKELONG. It differs from CTS401POSPrinter only in the second
		/// value, 17 instead of 24.
		/// </summary>
		protected override int GetCharHeightList()
		{
			return ConstManager.MAKELONG(ConstManager.MAKEWORD((char)24, (char)17), ConstManager.MAKEWORD((char)16, (char)0));
		}


		protected override uint GetNVmaxSize()
		{
			// 393216 is 384 × 1024 bytes.
			return 393216;// NV最大容量(K) Requested 384Kb
		}

		/// <summary>
		/// Translates one application command into printer bytes appended to prnCmd. When
		/// checkForSupport is true, nothing is appended and only the error result reports whether
		/// the command is supported. The returned ErrorInfo is either the fresh default, an Illegal
		/// error, or whatever the base class returns.
		/// </summary>
		protected override ErrorInfo GetPrinterCommand(int appCmd, int param1, int param2, ref byte[] prnCmd, ref uint prnCmdSize, bool checkForSupport, PrinterStateInfo printerStateInfo, bool pageMode)
		{
			ErrorInfo	error		= new ErrorInfo();

			switch(appCmd){
				// Barcode command. After 0 is mapped to 1, only param1 values 1 and 2 are
				// accepted; any other value returns Illegal before any bytes are appended.
				case 15:						// Barcode 印字（通常印刷）
					// Barcode magnification(HRIの制御方式変更にて追加)
					if(param1 == 0){param1 = 1;}
					switch(param1){
						case 1:
						case 2:		// Linesも対応
							break;
						default:
							error.errorCode		= ErrorCode.Illegal;
							return error;
					}
					// Appends a fixed seven-byte sequence whose last byte is 0x32 for param1 2 and
					// 0x31 otherwise. The case then breaks without calling the base class, so this
					// sequence is all that case 15 produces.
					if(checkForSupport == false){
						if(param1 == 2){
							byte[] chunk =	{0x1D, 0x28, 0x4E, 0x02, 0x00, 0x30, 0x32};
							ConstManager.AppendChunk(ref prnCmd, ref prnCmdSize, chunk, (uint)chunk.Length);
						}
						else{
							byte[] chunk =	{0x1D, 0x28, 0x4E, 0x02, 0x00, 0x30, 0x31};
							ConstManager.AppendChunk(ref prnCmd, ref prnCmdSize, chunk, (uint)chunk.Length);
						}
					}
					break;

				// Command 3 is always rejected as Illegal on this model, whether or not
				// checkForSupport is set.
				case 3:// RAMイメージ印刷
					error.errorCode	= ErrorCode.Illegal;
					return error;

				// Prefixes the same seven-byte sequence used for barcode param1 1, then lets the
				// base class append its own bytes for command 30 after it. The order in prnCmd is
				// therefore prefix first, base output second.
				case 30:// RAMイメージ印刷
					if(checkForSupport == false){
						byte[] chunk =	{0x1D, 0x28, 0x4E, 0x02, 0x00, 0x30, 0x31};
						ConstManager.AppendChunk(ref prnCmd, ref prnCmdSize, chunk, (uint)chunk.Length);
					}
					return base.GetPrinterCommand(appCmd, param1, param2, ref prnCmd, ref prnCmdSize, checkForSupport, printerStateInfo, pageMode);

				default:
					return base.GetPrinterCommand(appCmd, param1, param2, ref prnCmd, ref prnCmdSize, checkForSupport, printerStateInfo, pageMode);
			}
			// Reached only from the barcode case, returning the unmodified ErrorInfo created at
			// the top.
			return error;
		}
		/// <summary>
		/// Sets defaults before the base read and then replaces each value only if its
		/// configuration entry parses as an integer. A missing or non-numeric PaperModel or Column
		/// entry keeps the default: 2 and 1 for this class.
		/// </summary>
		protected override void ReadConfigurationProperties()
		{
			try{
				string						section				= string.Empty;
				int backup_paperModel = 0;
				int backup_column = 0;
				
				// PaperModel
				PaperModel = 2;
				// This overrides the 0 set in the constructor, so Open sees Columns 1 unless the
				// Column entry says otherwise.
				Columns						= 1;

				base.ReadConfigurationProperties();

				//　設定ファイルのパラメータを取得
				section = base.GetConfigurationProperty("PaperModel");

				if (int.TryParse(section, out backup_paperModel))
				{
					PaperModel = backup_paperModel;
				}

				section = base.GetConfigurationProperty("Column");

				if (int.TryParse(section, out backup_column))
				{
					Columns = backup_column;	//印字幅、ハードウェアの印字仕様等の処理は、Open()で。
				}
					

			}
			catch(PosControlException ex){
				eventLog.Logput(TraceLogLevel.ERROR, "DALRATIX.dll", ClassName, "ReadConfigurationProperties", ex.Message);
				eventLog.Logput(TraceLogLevel.WARNING, "DALRATIX.dll", ClassName, "ReadConfigurationProperties", "\r\n" + ex.StackTrace);
				throw ex;
			}
			catch(Exception ex){
				eventLog.Logput(TraceLogLevel.ERROR, "DALRATIX.dll", ClassName, "ReadConfigurationProperties", ex.Message);
				eventLog.Logput(TraceLogLevel.WARNING, "DALRATIX.dll", ClassName, "ReadConfigurationProperties", "\r\n" + ex.StackTrace);
				throw new PosControlException("", ErrorCode.Illegal);
			}

		}
		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
		}
		#endregion OverrideMeths

	}

	/// <summary>
	/// Registers the class with POS for .NET as a PosPrinter service object named CTS851POSPrinter,
	/// version 1.12. Its behaviour is entirely the inherited CTS2K801POSPrinter logic.
	/// </summary>
	[ServiceObject(Microsoft.PointOfService.DeviceType.PosPrinter, "CTS851POSPrinter", "Sample Service Object for Thermal PosPrinter ver ", 1, 12)]
	public class CTS851POSPrinter : CTS2K801POSPrinter
	{
		#region privateMember

		private const string ClassName = "CTS851POSPrinter";
		#endregion privateMember

		#region constructor

		/// <summary>
		/// The CTS2K801POSPrinter constructor has already set the font count and Columns by the
		/// time these assignments run.
		/// </summary>
		public CTS851POSPrinter()
		{
			try{
				PhysicalDeviceID			 = "CITIZENCT-S851";				// 論理デバイス名
				CheckResponse				 = true;							// 応答チェック
				SendBufferClearAtError		 = true;							// 応答チェックNGの際送信バッファをクリア
			} catch(PosControlException ex){
				eventLog.Logput(TraceLogLevel.ERROR, "DALRATIX.dll", ClassName, ClassName, ex.Message);
				throw ex;
			} catch(Exception ex){
				eventLog.Logput(TraceLogLevel.ERROR, "DALRATIX.dll", ClassName, ClassName, ex.Message);
				throw new PosControlException("", ErrorCode.Illegal);
			}
		}
		#endregion constructor

		#region Destructor

		~CTS851POSPrinter()
		{
		}

		#endregion Destructor

		#region PublicMeths

		/// <summary>
		/// Adds INFO entry and EXIT result logging around the inherited Open, under this class's
		/// name. The EXIT line records the error code name, its numeric value and the extended
		/// code. A non-POS exception is reported as Illegal with extended code 0 and rethrown as
		/// PosControlException Illegal.
		/// </summary>
		public override void		Open			()
		{
			try{
				eventLog.Logput(TraceLogLevel.INFO, "DALRATIX.dll", ClassName, "Open", "");

				base.Open();
			}
			catch(PosControlException ex){
				eventLog.Logput(TraceLogLevel.ERROR, "DALRATIX.dll", ClassName, "Open", ex.Message);
				eventLog.Logput(TraceLogLevel.WARNING, "DALRATIX.dll", ClassName, "Open", "\r\n" + ex.StackTrace);
				this.eventLog.Logput(TraceLogLevel.EXIT, "DALRATIX.dll", ClassName, "Open", "ErrorCode:" + System.Enum.GetName(typeof(ErrorCode), ex.ErrorCode) + "(" + (int)ex.ErrorCode + "),Extended:" + ex.ErrorCodeExtended.ToString());
				throw ex;
			}
			catch(Exception ex ){
				eventLog.Logput(TraceLogLevel.ERROR, "DALRATIX.dll", ClassName, "Open", ex.Message);
				eventLog.Logput(TraceLogLevel.WARNING, "DALRATIX.dll", ClassName, "Open", "\r\n" + ex.StackTrace);
				this.eventLog.Logput(TraceLogLevel.EXIT, "DALRATIX.dll", ClassName, "Open", "ErrorCode:Illegal(" + (int)ErrorCode.Illegal + "),Extended:" + 0);
				throw new PosControlException("", ErrorCode.Illegal);
			}
			// Reached only when base.Open returned normally, so the success line is never written
			// after a failure.
			this.eventLog.Logput(TraceLogLevel.EXIT, "DALRATIX.dll", ClassName, "Open", "ErrorCode:Success(0),Extended:0");
		}
		#endregion PublicMeths

	}

	/// <summary>
	/// Registered as CTS601POSPrinter. It matches CTS851POSPrinter apart from the device ID and an
	/// extra GENERAL log line with the device name after a successful open.
	/// </summary>
	[ServiceObject(Microsoft.PointOfService.DeviceType.PosPrinter, "CTS601POSPrinter", "Sample Service Object for Thermal PosPrinter ver ", 1, 12)]
	public class CTS601POSPrinter : CTS2K801POSPrinter
	{
		#region privateMember

		private const string ClassName = "CTS601POSPrinter";

		#endregion privateMember

		#region constructor

		public CTS601POSPrinter()
		{
			try{
				PhysicalDeviceID			 = "CITIZENCT-S601";				// 論理デバイス名
				CheckResponse				 = true;							// 応答チェック
				SendBufferClearAtError		 = true;							// 応答チェックNGの際送信バッファをクリア
			} catch(PosControlException ex){
				eventLog.Logput(TraceLogLevel.ERROR, "DALRATIX.dll", ClassName, ClassName, ex.Message);
				throw ex;
			} catch(Exception ex){
				eventLog.Logput(TraceLogLevel.ERROR, "DALRATIX.dll", ClassName, ClassName, ex.Message);
				throw new PosControlException("", ErrorCode.Illegal);
			}
		}
		#endregion constructor

		#region Destructor

		~CTS601POSPrinter()
		{
		}

		#endregion Destructor

		#region PublicMeths

		public override void		Open			()
		{
			try{
				eventLog.Logput(TraceLogLevel.INFO, "DALRATIX.dll", ClassName, "Open", "");

				base.Open();
				// Written after base.Open, when Properties.DeviceName has been set by the open
				// sequence.
				eventLog.Logput(TraceLogLevel.GENERAL , "DALRATIX.dll", ClassName, "Open", "DeviceName:" + Properties.DeviceName);
			}
			catch(PosControlException ex){
				eventLog.Logput(TraceLogLevel.ERROR, "DALRATIX.dll", ClassName, "Open", ex.Message);
				eventLog.Logput(TraceLogLevel.WARNING, "DALRATIX.dll", ClassName, "Open", "\r\n" + ex.StackTrace);
				this.eventLog.Logput(TraceLogLevel.EXIT, "DALRATIX.dll", ClassName, "Open", "ErrorCode:" + System.Enum.GetName(typeof(ErrorCode), ex.ErrorCode) + "(" + (int)ex.ErrorCode + "),Extended:" + ex.ErrorCodeExtended.ToString());
				throw ex;
			}
			catch(Exception ex ){
				eventLog.Logput(TraceLogLevel.ERROR, "DALRATIX.dll", ClassName, "Open", ex.Message);
				eventLog.Logput(TraceLogLevel.WARNING, "DALRATIX.dll", ClassName, "Open", "\r\n" + ex.StackTrace);
				this.eventLog.Logput(TraceLogLevel.EXIT, "DALRATIX.dll", ClassName, "Open", "ErrorCode:Illegal(" + (int)ErrorCode.Illegal + "),Extended:" + 0);
				throw new PosControlException("", ErrorCode.Illegal);
			}
			this.eventLog.Logput(TraceLogLevel.EXIT, "DALRATIX.dll", ClassName, "Open", "ErrorCode:Success(0),Extended:0");
		}
		#endregion PublicMeths

	}

	/// <summary>
	/// Turns cash drawer status bits into drawer open/closed changes. CashDrawerStatusCode uses -1
	/// for unknown, 0 for closed and 1 for open.
	/// </summary>
	public class ThermalCDStatusObjectCommand : StatusObject
	{
		#region constructor
		/// <summary>
		/// Pin3 selects the polarity of the drawer bit. Nonzero means a set bit is open, and zero
		/// inverts that reading.
		/// </summary>
		public int					Pin3;
		/// <summary>
		/// While false, SetStatusString ignores all data, so no drawer state is ever reported.
		/// </summary>
		public bool					CapStatus;
		//The constructor is where all of the settings are done for the registered entity.
		public ThermalCDStatusObjectCommand()
		{
			ASBFlag						= true;
			CashDrawerStatusCode		= -1;
			Pin3						= 1;
			CapStatus					= false;
		}
		#endregion constructor

		#region Destructor

		~ThermalCDStatusObjectCommand()
		{
		}

		#endregion Destructor

		#region OverrideMethod
		/// <summary>
		/// Returns true in every path and does not change writeASB. An asbData of 0 is treated as
		/// no data, and the stored state is left as it was.
		/// </summary>
		public override bool		SetStatusString	(uint asbData, uint respSize, ref bool writeASB)
		{
			int cashDrawerStatusCode		= 0;
			bool fireEvent				= false;
			if(asbData == 0)
				return		true;

			if(CapStatus == true){
				// With Pin3 at 1, asbData 0x04 reads as open (1) and 0x08 reads as closed (0),
				// because only the value-4 bit is tested.
				if(0 != (asbData & 4)){				// drawer open bit
					if(0 != Pin3){
						cashDrawerStatusCode	= 1;	// open
					}
					else{
						cashDrawerStatusCode	= 0;	// closed
					}
				}
				else{
					if(0 != Pin3){
						cashDrawerStatusCode	= 0;	// closed
					}
					else{
						cashDrawerStatusCode	= 1;	// open
					}
				}
				if(CashDrawerStatusCode != cashDrawerStatusCode){
					// Starting from unknown (-1), only an open reading is reported. A first closed
					// reading is dropped and the state stays -1, so closed is never announced
					// until the drawer has been seen open.
					if(-1 == CashDrawerStatusCode){
						if(cashDrawerStatusCode == 1){
							fireEvent	= SetDeviceStatusCashDrawerStatus(cashDrawerStatusCode);
						}
					}
					else{
						fireEvent	= SetDeviceStatusCashDrawerStatus(cashDrawerStatusCode);
					}
					// The stored state advances only when the status setter reports success. A
					// change that fails to fire is therefore retried on the next status with the
					// same reading.
					if(fireEvent == true){
						CashDrawerStatusCode = cashDrawerStatusCode;
					}
				}
			}	// capStatus == true
			return true;
		}
		#endregion OverrideMethod

		#region PublicMethod

		/// <summary>
		/// Returns the drawer state to unknown, so the next report is again suppressed unless it
		/// reads open.
		/// </summary>
		public void ResetAllStatus()
		{
			CashDrawerStatusCode		= -1;
		}
		#endregion PublicMethod

	}

	/// <summary>
	/// Holds one unit of print output. Data and BuffSize describe the bytes, Station names their
	/// destination, and ResponseCheck carries whether a response check applies.
	/// </summary>
	public class AsyncPrintData
	{
		#region private member

		private const string ClassName = "AsyncPrintData";
		#endregion private member

		#region member

		public byte[]			Data;
		public UInt32			BuffSize;
		public PrinterStation	Station;
		public bool				ResponseCheck;
		protected EventTraceLog	eventLog;

		#endregion member

		#region constructor

		/// <summary>
		/// A new instance has no data, a size of 0, Station None and no response check.
		/// </summary>
		public AsyncPrintData()
		{
			try{
				Data			= null;
				BuffSize		= 0;
				Station			= PrinterStation.None;
				ResponseCheck	= false;
			} catch(PosControlException ex){
				eventLog.Logput(TraceLogLevel.ERROR, "DALRATIX.dll", ClassName, ClassName, ex.Message);
				throw ex;
			} catch(Exception ex){
				eventLog.Logput(TraceLogLevel.ERROR, "DALRATIX.dll", ClassName, ClassName, ex.Message);
				throw new PosControlException("", ErrorCode.Illegal);
			}
		}

		#endregion constructor

		#region Destructor
		/// <summary>
		/// Clears the same fields back to the constructor's empty values.
		/// </summary>
		~AsyncPrintData()
		{
			try{
				Data			= null;
				BuffSize		= 0;
				Station			= PrinterStation.None;
				ResponseCheck	= false;
			} catch(PosControlException ex){
				eventLog.Logput(TraceLogLevel.ERROR, "DALRATIX.dll", ClassName, "~AsyncPrintData", ex.Message);
				throw ex;
			} catch(Exception ex){
				eventLog.Logput(TraceLogLevel.ERROR, "DALRATIX.dll", ClassName, "~AsyncPrintData", ex.Message);
				throw new PosControlException("", ErrorCode.Illegal);
			}
		}
		#endregion Destructor
	}

	/// <summary>
	/// Registered as CTS401POSPrinter. This single-colour model has no mark feed and no near-end
	/// sensor, uses its own width table, and defaults to PaperModel 1 and Columns 1. It shares the
	/// barcode and RAM image command handling of CTS2K801POSPrinter.
	/// </summary>
	[ServiceObject(Microsoft.PointOfService.DeviceType.PosPrinter, "CTS401POSPrinter", "Sample Service Object for Thermal PosPrinter ver ", 1, 12)]
	public class CTS401POSPrinter : ThermalPOSPrinterFamily
	{
		#region privateMember

		private const string ClassName = "CTS401POSPrinter";
		#endregion privateMember

		#region constructor

		/// <summary>
		/// Unlike CTS2K801POSPrinter, this class sets the device ID and response-check flags
		/// itself, so CTS310IIPOSPrinter only needs to change the ID.
		/// </summary>
		public CTS401POSPrinter()
		{
			try{
				NumberOfFontSupported		 = 3;			// サポートフォント数
				PhysicalDeviceID			 = "CITIZENCT-S401";				// 論理デバイス名
				Columns			 			 = 0;							// 印字桁数
				CheckResponse				 = true;							// 応答チェック
				SendBufferClearAtError		 = true;							// 応答チェックNGの際送信バッファをクリア
			}
			catch(PosControlException ex){
				eventLog.Logput(TraceLogLevel.ERROR, "DALRATIX.dll", ClassName, ClassName, ex.Message);
				throw ex;
			}
			catch(Exception ex){
				eventLog.Logput(TraceLogLevel.ERROR, "DALRATIX.dll", ClassName, ClassName, ex.Message);
				throw new PosControlException("", ErrorCode.Illegal);
			}
		}
		#endregion constructor

		#region Destructor

		~CTS401POSPrinter()
		{
			Dispose(false);
		}
		#endregion Destructor

		#region PublicMeths

		/// <summary>
		/// Follows the same sequence as CTS2K801POSPrinter.Open, with different capability and
		/// width values, and wraps the whole sequence in the entry, exit and error logging used by
		/// the other thin models.
		/// </summary>
		public  override void		Open			()
		{
			try{
				eventLog.Logput(TraceLogLevel.INFO, "DALRATIX.dll", ClassName, "Open", "");
				int[]					_sizeList;
				int						_backupcharacterSet		= 0;
				string					_characterSet			= string.Empty;
				int						_characterSetNumber		= -1;//@001

				base.Open();

				// CapRec2Color                             // ･2colorの印字サポート println
				base.Properties.CapRec2Color				= false;// ･2colorの印字サポート println
				// CapRecColor
				base.Properties.CapRecColor					= PrinterColors.Primary;
				// RecCurrentCartridge
				base.Properties.RecCurrentCartridge			= PrinterColors.Primary;

				base.Properties.CapRecMarkFeed				= PrinterMarkFeeds.None;
				base.Properties.CapRecNearEndSensor			= false;
				// CharacterSet
				base.Properties.CharacterSetList			= new int[]{255,437,850,852,857,858,860,863,864,865,866,874,932,998,999,1252};
				// フォントの指定
				base.Properties.FontTypefaceList			= new string[]{"1 Font A","2 Font B","3 Font C"};
				
				// For PaperModel 0, Columns 0, 1 and any other value give 360, 384 and 420. Any
				// other PaperModel, including the default 1, gives 512 for Columns 0 and 576
				// otherwise. For example, the defaults give 576 and a chars list of {48, 64, 72}.
				switch(PaperModel){
					case 0:
						if(Columns == 0){
							base.Properties.RecLineWidth		= 360;	// 円換算で45マス
						}
						else if(Columns == 1){
							base.Properties.RecLineWidth		= 384;	// 円換算で48マス
						}
				        else{
							base.Properties.RecLineWidth		= 420;   // 円換算で52マス
						}
						break;
					default:
						if(Columns == 0){
							base.Properties.RecLineWidth		= 512; // 円換算で64マス相当
						}
						else{
							base.Properties.RecLineWidth		= 576; // 円換算で72マス相当 
						}
						break;
				}
				// Number of Font Supported
				NumberOfFontSupported			= 3;
				_sizeList						= new int[3]{base.Properties.RecLineWidth/12, base.Properties.RecLineWidth / 9, base.Properties.RecLineWidth / 8};
				base.Properties.RecLineCharsList					= _sizeList;
				// As in CTS2K801POSPrinter, Columns is replaced here by the font A character
				// count.
				Columns=_sizeList[0];
				base.Properties.RecLineChars						= _sizeList[0];

				// Paper Cut
				base.Properties.RecLinesToPaperCut=3;
				// Sideways print
				base.Properties.RecSidewaysMaxLines			= base.Properties.RecLineWidth / base.Properties.RecLineSpacing;// イメージデータ印字可能最大行数 println
				base.Properties.RecSidewaysMaxChars			= 78;							// イメージデータ印字可能最大文字数 println

				//Page Mode print Area
				base.Properties.PageModeArea				= new Point(base.Properties.RecLineWidth, 936);
				

				_characterSet = base.GetConfigurationProperty("CharacterSet");

				if (int.TryParse(_characterSet, out _backupcharacterSet))
				{
					_characterSetNumber = _backupcharacterSet;
				}

				if (CheckCharacterSet(_characterSetNumber) == false)
				{
					base.Properties.CharacterSet			= this.DefaultCharacterSet();
				}
				else
				{
					base.Properties.CharacterSet		= _characterSetNumber;
				}


				setEncodingCodePage();	//@20120521

				// Logged only after every capability and the encoding have been set.
				eventLog.Logput(TraceLogLevel.GENERAL , "DALRATIX.dll", ClassName, "Open", "DeviceName:" + Properties.DeviceName);


			}
			catch(PosControlException ex){
				eventLog.Logput(TraceLogLevel.ERROR, "DALRATIX.dll", ClassName, "Open", ex.Message);
				eventLog.Logput(TraceLogLevel.WARNING, "DALRATIX.dll", ClassName, "Open", "\r\n" + ex.StackTrace);
				this.eventLog.Logput(TraceLogLevel.EXIT, "DALRATIX.dll", ClassName, "Open", "ErrorCode:" + System.Enum.GetName(typeof(ErrorCode), ex.ErrorCode) + "(" + (int)ex.ErrorCode + "),Extended:" + ex.ErrorCodeExtended.ToString());
				throw ex;
			}
			catch(Exception ex ){
				eventLog.Logput(TraceLogLevel.ERROR, "DALRATIX.dll", ClassName, "Open", ex.Message);
				eventLog.Logput(TraceLogLevel.WARNING, "DALRATIX.dll", ClassName, "Open", "\r\n" + ex.StackTrace);
				this.eventLog.Logput(TraceLogLevel.EXIT, "DALRATIX.dll", ClassName, "Open", "ErrorCode:Illegal(" + (int)ErrorCode.Illegal + "),Extended:" + 0);
				throw new PosControlException("", ErrorCode.Illegal);
			}
			this.eventLog.Logput(TraceLogLevel.EXIT, "DALRATIX.dll", ClassName, "Open", "ErrorCode:Success(0),Extended:0");
		}
		#endregion PublicMeths

		#region overrideMeths
		/// <summary>
		/// Same as CTS2K801POSPrinter except the second value is 24.
		/// </summary>
		protected override int GetCharHeightList()
		{
			return ConstManager.MAKELONG(ConstManager.MAKEWORD((char)24, (char)24), ConstManager.MAKEWORD((char)16, (char)0));
		}

		protected override uint GetNVmaxSize()
		{
			return 393216;// NV最大容量(K) Requested 384Kb
		}

		/// <summary>
		/// Identical in behaviour to the CTS2K801POSPrinter version. Command 15 accepts only param1
		/// 0, 1 or 2; command 3 is rejected; command 30 prepends a sequence before the base class
		/// output.
		/// </summary>
		protected override ErrorInfo GetPrinterCommand(int appCmd, int param1, int param2, ref byte[] prnCmd, ref uint prnCmdSize, bool checkForSupport, PrinterStateInfo printerStateInfo, bool pageMode)
		{
			ErrorInfo	error		= new ErrorInfo();

			switch(appCmd){
				case 15:						// Barcode 印字（通常印刷）
					// Barcode magnification(HRIの制御方式変更にて追加)
					if(param1 == 0){param1 = 1;}
					switch(param1){
						case 1:
						case 2:		// Linesも対応
							break;
						default:
							error.errorCode		= ErrorCode.Illegal;
							return error;
					}
					if(checkForSupport == false){
						if(param1 == 2){
							byte[] chunk =	{0x1D, 0x28, 0x4E, 0x02, 0x00, 0x30, 0x32};
							ConstManager.AppendChunk(ref prnCmd, ref prnCmdSize, chunk, (uint)chunk.Length);
						}
						else{
							byte[] chunk =	{0x1D, 0x28, 0x4E, 0x02, 0x00, 0x30, 0x31};
							ConstManager.AppendChunk(ref prnCmd, ref prnCmdSize, chunk, (uint)chunk.Length);
						}
					}
					break;

				case 3:// RAMイメージ印刷
					error.errorCode	= ErrorCode.Illegal;
					return error;

				case 30:// RAMイメージ印刷
					if(checkForSupport == false){
						byte[] chunk =	{0x1D, 0x28, 0x4E, 0x02, 0x00, 0x30, 0x31};
						ConstManager.AppendChunk(ref prnCmd, ref prnCmdSize, chunk, (uint)chunk.Length);
					}
					return base.GetPrinterCommand(appCmd, param1, param2, ref prnCmd, ref prnCmdSize, checkForSupport, printerStateInfo, pageMode);

				default:
					return base.GetPrinterCommand(appCmd, param1, param2, ref prnCmd, ref prnCmdSize, checkForSupport, printerStateInfo, pageMode);
			}
			return error;
		}
		/// <summary>
		/// Defaults to PaperModel 1 and Columns 1. An entry that does not parse as an integer keeps
		/// its default.
		/// </summary>
		protected override void ReadConfigurationProperties()
		{
			try{
				string						section				= string.Empty;
				int backup_PaperModel = 0;
				int backup_column = 0;
				// PaperModel
				PaperModel = 1;
				Columns		= 1;
				base.ReadConfigurationProperties();

				section = base.GetConfigurationProperty("PaperModel");

				if (int.TryParse(section, out backup_PaperModel))
				{
					PaperModel = backup_PaperModel;
				}

				section = base.GetConfigurationProperty("Column");

				if (int.TryParse(section, out backup_column))
				{
					Columns = backup_column;
				}
			}
			catch(PosControlException ex){
				eventLog.Logput(TraceLogLevel.ERROR, "DALRATIX.dll", ClassName, "ReadConfigurationProperties", ex.Message);
				eventLog.Logput(TraceLogLevel.WARNING, "DALRATIX.dll", ClassName, "ReadConfigurationProperties", "\r\n" + ex.StackTrace);
				throw ex;
			}
			catch(Exception ex){
				eventLog.Logput(TraceLogLevel.ERROR, "DALRATIX.dll", ClassName, "ReadConfigurationProperties", ex.Message);
				eventLog.Logput(TraceLogLevel.WARNING, "DALRATIX.dll", ClassName, "ReadConfigurationProperties", "\r\n" + ex.StackTrace);
				throw new PosControlException("", ErrorCode.Illegal);
			}

		}
		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
		}
		#endregion OverrideMeths

	}

	/// <summary>
	/// Registered as CTS310IIPOSPrinter. Open and ReadConfigurationProperties are inherited
	/// unchanged, so their log lines carry CTS401POSPrinter's private ClassName rather than this
	/// one.
	/// </summary>
	[ServiceObject(Microsoft.PointOfService.DeviceType.PosPrinter, "CTS310IIPOSPrinter", "Sample Service Object for Thermal PosPrinter ver ", 1, 12)]
	public class CTS310IIPOSPrinter : CTS401POSPrinter
	{
		#region privateMember

		private const string ClassName = "CTS310IIPOSPrinter";
		#endregion privateMember

		#region constructor

		/// <summary>
		/// Only the device ID differs from CTS401POSPrinter. The font count, Columns and
		/// response-check settings come from the base constructor.
		/// </summary>
		public CTS310IIPOSPrinter()
		{
			try{
				PhysicalDeviceID			 = "CITIZENCT-S310II";				// 論理デバイス名
			} catch(PosControlException ex){
				eventLog.Logput(TraceLogLevel.ERROR, "DALRATIX.dll", ClassName, ClassName, ex.Message);
				throw ex;
			} catch(Exception ex){
				eventLog.Logput(TraceLogLevel.ERROR, "DALRATIX.dll", ClassName, ClassName, ex.Message);
				throw new PosControlException("", ErrorCode.Illegal);
			}
		}

		#endregion constructor

		#region Destructor

		/// <summary>
		/// Empty, but the CTS401POSPrinter finalizer still runs through finalizer chaining and
		/// calls Dispose(false).
		/// </summary>
		~CTS310IIPOSPrinter()
		{
		}

		#endregion Destructor
	}
}
