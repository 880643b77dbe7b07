/*
 * Wraps several POS for .NET printer operations for a thermal printer family with trace logging,
 * state checks and device-command building around the POSPrinterCommon base calls. In the print
 * methods, the current properties, RotateText and the logos are gathered into a PrinterStateInfo
 * and passed to a command builder. IsPageModePrint decides whether the page-mode or the line-mode
 * builder is used, and a non-success ErrorInfo from the builder stops the call before the base
 * method runs. RotatePrint stores the chosen rotation in RotateText and RotatePrinted, and the
 * bitmap methods read RotateText later to choose the 180-degree path, so the rotation must be set
 * before printing. QR-code prints also append size data to QRCodeWidthList while holding
 * QRCodeWidthListLock. Each of the methods logs and rethrows a PosControlException, and converts
 * any other exception into ErrorCode.Illegal.
 */
using System;
using System.Drawing;
using Microsoft.PointOfService;
using PriraVex;
namespace DALRATIX
{
	/// <summary>
	/// サーマル POSプリンタファミリ用POSPrinterサービスクラスです。
	/// </summary>
    public abstract partial class ThermalPOSPrinterFamily : POSPrinterCommon
	{
		#region POS for .NET Printer Specific Methods

		/// <summary>
		/// バーコードを印刷します。
		/// </summary>
		/// <param name="station">
		/// <para>印刷するステーション（用紙送り位置）を指定します。使用できるステーションは、次の値の組み合わせになります。</para>
		/// <list type="bullet">
		///	 <item><description>Guide（領収証プリンタ拡張（連続印刷）補助表示装置 ※カラータッチプリンタ対応はRT-T110-CTのみ）</description></item>
		///	 <item><description>Receipt（領収証プリンタ）</description></item>
		///	 <item><description>Slip＊（伝票プリンタ）</description></item>
		///	 <item><description>Validation（入金検索プリンタ印字）</description></item>
		/// </list>
		/// </param>
		/// <param name="data"> 印刷する文字データを指定します。</param>
		/// <param name="symbology">サポートされているバーコード規格の値のうちの 1 つを指定します。</param>
		/// <param name="height">バーコードのバー高さをドット単位で指定します。</param>
		/// <param name="width">バーコードの最も狭い部分のバーの幅をドットで指定します。</param>
		/// <param name="alignment">
		///		バーコードの位置を指定します。Position 値かゼロ以上の距離を示す整数で指定します。
		///		指定できる値は、印刷ステーションによって異なります。詳細は、「用紙送り位置の値」を参照してください。
		///		カウント単位は、印刷ステーションと設定される MapMode 値によって異なります。
		///		たとえば、用紙の左端からバーコードの開始位置までのドット数を示す値を指定する場合、プロパティ MapMode は MapMode 値に Dots を設定してあることを前提としますが、
		///		Recelipt では標準、Slip＊では 2 ドット、Guide では 1 ドットの時間幅でカウントした値を指定します。
		/// </param>
		/// <param name="textPosition">バーコード中の印字文字位置（上下左右／非印字）を指定します。
		/// </param>
		public override void PrintBarCode(
			PrinterStation station,
			string data,
			BarCodeSymbology symbology,
			Int32 height, Int32 width,
			Int32 alignment,
			BarCodeTextPosition textPosition)
		{
			
			// Holds the result of whichever command builder runs. A non-success errorCode becomes
			// a PosControlException that keeps the same error code and extended code.
			ErrorInfo			lErrorInfo;
			byte[]				lBuffer		= null;
			UInt32				lSize = 0;
			// Records the QRCodeWidthList size just after this call adds its entry, so the failure
			// path can tell whether the last entry is still the one added here.
			int					Count = 0;
            // QRコード印刷の場合の追加情報
            UInt32 multi_h = 0;         // データ部横ドット数
            UInt32 multi_w = 0;         // データ部縦ドット数
            byte moduleWidth = 0;       // モジュール幅

			// Collects into one object the current property values, rotation and logos that the
			// command builders read.
			PrinterStateInfo	prntInfo;
            UInt32 mode = 0;            // PageModePrintAreaの横（横方向）までの長さ

			// Everything up to the base call runs inside this try, so any failure, including one
			// raised by a builder, ends in one of the two logging catch blocks below.
			try
			{
				// Logs the call with every argument. Each enum argument is written as its name
				// followed by its number in parentheses.
				eventLog.Logput((TraceLogLevel)0xB, lDllName, ClassName, "PrintBarCode", "station:" + Enum.GetName(typeof(PrinterStation), station) + "(" + (int)station + "),data:" + data + ",symbology:" + Enum.GetName(typeof(BarCodeSymbology), symbology) + "(" + (int)symbology + "),height:" + height.ToString() + ",width:" + width.ToString() + ",alignment:" + alignment.ToString() + ",textPosition:" + Enum.GetName(typeof(BarCodeTextPosition), textPosition) + "(" + (int)textPosition + ")");

				// The device state is checked before the symbology is rewritten or any command is
				// built, so a failed state check is reported ahead of any parameter problem.
				VerifyState(true, true);

				lErrorInfo	= new ErrorInfo();

				// QRコードは独自のシンボル値に置き換える
				if (symbology == BarCodeSymbology.QRCode)
					symbology = (BarCodeSymbology)505;

				//プリンタステータス
				prntInfo = new PrinterStateInfo(
					Properties.CharacterSet,
					Properties.MapCharacterSet,
					Properties.MapMode,
					Properties.PageModePrintArea,
					Properties.PageModePrintDirection,
					Properties.PageModeHorizontalPosition,
					Properties.PageModeVerticalPosition,
					Properties.RecLineChars,
					Properties.RecLineHeight,
					Properties.RecLineSpacing,
					RotateText,
					Properties.RotateSpecial,
					Properties.RecCurrentCartridge,
					TopLogo,
					BottomLogo);

                // ページモード印字
                if (IsPageModePrint == true)
                {
                    // The print-area width is converted by ConvertMode using the current MapMode,
                    // and the result is stored unsigned in mode for the page-mode builder.
                    mode = (UInt32)ConvertMode((int)Properties.MapMode, 1, Properties.PageModePrintArea.Width);

                    // In page mode the builder also fills multi_h, multi_w and moduleWidth by
                    // reference. For a QR code, these three values are the ones recorded in
                    // QRCodeWidthList further down.
                    lErrorInfo = GetPageModePrintBarcodeCommand(
                        ref lBuffer,
                        ref lSize,
                        ref multi_h,
                        ref multi_w,
                        ref moduleWidth,
                        station,
                        data,
                        symbology,
                        height, width, alignment, textPosition,
                        prntInfo,
                        true,
                        mode,
                        true);
                }
                // ページモード印字以外
                else
                {
                    // The line-mode builder returns the same reference outputs in a different
                    // parameter order. It also receives IsPageModePrint, which is always false on
                    // this branch.
                    lErrorInfo = GetPrintBarCodeCommand(
                        station,
						data,
						symbology,
						height, width, alignment, textPosition,
						ref lBuffer,
						ref lSize,
                        ref multi_h,
                        ref multi_w,
                        ref moduleWidth,
                        false,
						prntInfo,
						IsPageModePrint);
                }

                // Builder errors are checked before the station. So with both a bad station and
                // bad data, the caller sees the builder's error code.
                if (lErrorInfo.errorCode != ErrorCode.Success)
                {
                    throw new PosControlException("", lErrorInfo.errorCode, lErrorInfo.errorExtendedCode);
                }

                // Only Receipt on its own is accepted. Any other station, including a combination
                // such as Receipt together with Slip, fails with ErrorCode.Illegal even after the
                // command built without error.
                if (station != PrinterStation.Receipt)
                {
                    throw new PosControlException("", ErrorCode.Illegal);
                }

                // QRコード印刷の場合
                if (symbology == (BarCodeSymbology)505)
                {
                    // Holding the mutex keeps any other holder of QRCodeWidthListLock from
                    // changing the list between the add and the rollback check below.
                    QRCodeWidthListLock.WaitOne();
                    try
                    {
                        // データ部横ドット数,データ部縦ドット数,モジュール幅をListに追加しておく
                        QRCodeWidthList.Add(multi_h.ToString() + "," + multi_w.ToString() + "," + moduleWidth.ToString());
                        // For example, if the list held two entries, the add makes Count 3, and
                        // that value is compared again if printing fails.
                        Count = QRCodeWidthList.Count;

                        // The base print runs while the lock is still held, and any exception it
                        // raises goes to the catch just below.
                        base.PrintBarCode(station, data, symbology, height, width, alignment, textPosition);
                    }
                    catch (System.Exception e)
                    {
                        // 印刷に失敗した場合は追加した情報を取り除く
                        if (Count == QRCodeWidthList.Count)
                        {
                            // Removes index Count - 1, which is the entry added by this call; with
                            // Count 3 that is index 2. If the list size has changed since the add,
                            // nothing is removed.
                            QRCodeWidthList.RemoveAt(Count - 1);
                        }

                        // After logging, the exception is rethrown. A PosControlException is then
                        // logged a second time by the outer catch; any other type is logged by the
                        // outer general catch and converted to ErrorCode.Illegal.
                        eventLog.Logput((TraceLogLevel)0x5D, lDllName, ClassName, "PrintBarCode", e.Message);
                        eventLog.Logput((TraceLogLevel)0x07, lDllName, ClassName, "PrintBarCode", "\r\n" + e.StackTrace);
                        throw e;
                    }
                    finally
                    {
                        // The release sits in finally, so the mutex is freed whether the print
                        // succeeds or fails.
                        QRCodeWidthListLock.ReleaseMutex();
                    }
                }
                else
                {
                    // Symbologies other than the replaced QR value go straight to the base print
                    // without touching QRCodeWidthList or its lock.
                    base.PrintBarCode(station, data, symbology, height, width, alignment, textPosition);
                }

			}
		
			catch(PosControlException e)
			{
				// A PosControlException keeps its error code and extended code: both are written
				// to the log and the same exception object is rethrown.
				eventLog.Logput((TraceLogLevel)0x5D, lDllName, ClassName, "PrintBarCode", e.Message);
				eventLog.Logput((TraceLogLevel)0x07, lDllName, ClassName, "PrintBarCode", "\r\n" + e.StackTrace);
				eventLog.Logput((TraceLogLevel)0x0C, lDllName, ClassName, "PrintBarCode", "ErrorCode:" + Enum.GetName(typeof(ErrorCode), e.ErrorCode) + "(" + (int)e.ErrorCode + "),Extended:" + e.ErrorCodeExtended.ToString());
				throw e;
			}

			catch(Exception e)
			{
				// Any other exception type is logged and replaced by a PosControlException with
				// ErrorCode.Illegal, so an exception raised in the try block reaches the caller as
				// a PosControlException.
				eventLog.Logput((TraceLogLevel)0x5D, lDllName, ClassName, "PrintBarCode", e.Message);
				eventLog.Logput((TraceLogLevel)0x07, lDllName, ClassName, "PrintBarCode", "\r\n" + e.StackTrace);
				eventLog.Logput((TraceLogLevel)0x0C, lDllName, ClassName, "PrintBarCode", "ErrorCode:Illegal(106),Extended:0");
				throw new PosControlException("", ErrorCode.Illegal);
			}
			// Reached only when the try block completes without an exception.
			eventLog.Logput((TraceLogLevel)0x0C, lDllName, ClassName, "PrintBarCode", "ErrorCode:Success(0),Extended:0");
		}

		/// <summary>
		/// ビットマップを印刷します。
		/// </summary>
		/// <param name="station">
		/// 印刷するステーション（用紙送り位置）を指定します。使用できるステーションは、次の値の組み合わせになります。
		/// </param>
		/// <param name="fileName">
		///	 ビットマップ ファイルへのパスを指定します。
		///	 このビットマップが印刷可能な幅より広い場合は、その範囲がトリミングされます。
		/// </param>
		/// <param name="width">印刷するためのビットマップの幅を、印刷位置（横方向）ドット単位で指定します。指定できるサイズは、モデルによっては固定サイズでの指定が必要です。</param>
		/// <param name="alignment">
		///	<para>ビットマップの左端を指す位置を指定します。Position 値以上の距離を示す整数で指定します。</para>
		///	指定できる値は、印刷ステーションによって異なります。詳細は、「用紙送り位置の値」を参照してください。
		///	カウント単位は、印刷ステーションによって異なります。
		///	たとえば、ステーションの左端からビットマップの左端までのドット数を示す値を指定する場合、Receipt、Slip＊では標準、Guide では 2 ドット（8 bit の時）の時間幅でカウントした値を指定します。
		///	印刷ステーンによって指定できる値（Position 値）が異なります。詳しくは『プロパティ リファレンス』の「用紙送り位置の値」を参照してください。
		/// </param>
		public override void PrintBitmap(
			PrinterStation station,
			string fileName,
			Int32 width,
			Int32 alignment)
		{
			ErrorInfo			lErrorInfo;
			byte[]				lBuffer		= null;
			UInt32				lSize = 0;
			// Receives the image loaded by CreateBitmap. Only the line-mode, non-rotated builder
			// uses it; the page-mode and 180-degree builders get the file name and a null bitmap
			// instead.
			Bitmap				lBitmap;
			PrinterStateInfo	prntInfo;
            // Output of the page-mode builder, set back to 0 just before that call.
            UInt32 convertDots = 0;
            UInt32 mode = 0;            // PageModePrintAreaの横（横方向）までの長さ

			try
			{
				eventLog.Logput((TraceLogLevel)0xB, lDllName, ClassName, "PrintBitmap", "station:" + Enum.GetName(typeof(PrinterStation), station) + "(" + (int)station + "),fileName:" + fileName + ",width:" + width.ToString() + ",alignment:" + alignment.ToString());

				// The state check runs before the file is loaded.
				VerifyState(true, true);

				lErrorInfo	= new ErrorInfo();

				lBitmap = null;

                // The file is loaded first. If loading fails, the error stays in lErrorInfo,
                // command building is skipped, and the check after the block throws it.
                lErrorInfo = CreateBitmap(fileName, ref lBitmap);

                // Command building needs both a success code and a non-null bitmap.
                if (lErrorInfo.errorCode == ErrorCode.Success && lBitmap != null)
                {

                    //プリンタステータス
                    prntInfo = new PrinterStateInfo(
                        Properties.CharacterSet,
                        Properties.MapCharacterSet,
                        Properties.MapMode,
                        Properties.PageModePrintArea,
                        Properties.PageModePrintDirection,
                        Properties.PageModeHorizontalPosition,
                        Properties.PageModeVerticalPosition,
                        Properties.RecLineChars,
                        Properties.RecLineHeight,
                        Properties.RecLineSpacing,
                        RotateText,
                        Properties.RotateSpecial,
                        Properties.RecCurrentCartridge,
                        TopLogo,
					    BottomLogo);

                    // ページモード印字
                    if (IsPageModePrint == true)
                    {
                        convertDots = 0;
                        // Same width conversion as in PrintBarCode.
                        mode = (UInt32)ConvertMode((int)Properties.MapMode, 1, Properties.PageModePrintArea.Width);

                        // The page-mode builder gets the file name and a null bitmap. The flag
                        // after prntInfo is false here, while PrintMemoryBitmap passes true
                        // together with a bitmap object.
                        lErrorInfo = GetPageModePrintBitmapCommand(
                            ref lBuffer,
                            ref lSize,
                            ref convertDots,
                            station,
                            fileName,
                            null,
                            width,
                            alignment,
                            prntInfo,
                            false,
                            mode,
                            true);

                    }
                    // ページモード印字以外
                    else
                    {
                        // The 180-degree builder is chosen only when RotateText equals exactly
                        // Bitmap with Rotate180, or Barcode with Bitmap and Rotate180. For
                        // example, after RotatePrint(Receipt, Bitmap | Rotate180) this branch
                        // runs, but plain Rotate180 or Barcode with Rotate180 uses the ordinary
                        // builder.
                        if (this.RotateText == (PrintRotation.Bitmap | PrintRotation.Rotate180)
                            || this.RotateText == (PrintRotation.Barcode | PrintRotation.Bitmap | PrintRotation.Rotate180))
                        {
                            // ビットマップの180度回転が指定されている場合
                            GetPrintBitmapCommandRotate180(
                                station,
                                fileName,
                                null,
                                width,
                                alignment,
                                ref lBuffer,
                                ref lSize,
                                prntInfo,
                                false);
                        }
                        else
                        {
                            // The ordinary line-mode builder works from the loaded Bitmap object
                            // rather than from the file name.
                            lErrorInfo = GetPrintBitmapCommand(station, lBitmap, width, alignment,
                                ref lBuffer, ref lSize, prntInfo);
                        }
                    }
                }
                // This one check covers both a load failure and any builder error that returned an
                // ErrorInfo.
                if (lErrorInfo.errorCode != ErrorCode.Success)
				{
					throw new PosControlException("", lErrorInfo.errorCode, lErrorInfo.errorExtendedCode);
				}

				// The base PrintBitmap receives the caller's original arguments once all the
				// checks above have passed.
				base.PrintBitmap(station, fileName, width, alignment);
			}

			catch(PosControlException e)
			{
				// Follows the same logging and rethrow pattern as PrintBarCode.
				eventLog.Logput((TraceLogLevel)0x5D, lDllName, ClassName, "PrintBitmap", e.Message);
				eventLog.Logput((TraceLogLevel)0x07, lDllName, ClassName, "PrintBitmap", "\r\n" + e.StackTrace);
				eventLog.Logput((TraceLogLevel)0x0C, lDllName, ClassName, "PrintBitmap", "ErrorCode:" + Enum.GetName(typeof(ErrorCode), e.ErrorCode) + "(" + (int)e.ErrorCode + "),Extended:" + e.ErrorCodeExtended.ToString());
				throw e;
			}

			catch(Exception e)
			{
				// Any exception type other than PosControlException ends up as ErrorCode.Illegal
				// with extended code 0.
				eventLog.Logput((TraceLogLevel)0x5D, lDllName, ClassName, "PrintBitmap", e.Message);
				eventLog.Logput((TraceLogLevel)0x07, lDllName, ClassName, "PrintBitmap", "\r\n" + e.StackTrace);
				eventLog.Logput((TraceLogLevel)0x0C, lDllName, ClassName, "PrintBitmap", "ErrorCode:Illegal(106),Extended:0");
				throw new PosControlException("", ErrorCode.Illegal);
			}
			// Written only after the base call returned normally.
			eventLog.Logput((TraceLogLevel)0x0C, lDllName, ClassName, "PrintBitmap", "ErrorCode:Success(0),Extended:0");
		}
		
		/// <summary>
		/// 印刷するビットマップを直接指定し印刷します。
		/// </summary>
		/// <param name="station">
		///	印刷するステーション（用紙送り位置）を指定します。
		///	使用できるステーションは、領収証プリンタ拡張（連続印刷）補助表示装置 ※カラータッチプリンタ対応はRT-T110-CTのみ、 領収証プリンタ、伝票プリンタ 、入金検索プリンタ印字の値の組み合わせになります。
		/// </param>
		/// <param name="bitmap">印刷するビットマップを指定します。</param>
		/// <param name="width">印刷するためのビットマップの幅を印刷位置（横方向）ドットの単位で指定します。</param>
		/// <param name="alignment">ビットマップの左端の位置を指定します。Position 値以上の距離を示す整数で指定します。指定できる値は、印刷ステーションによって異なります。詳細は、「用紙送り位置の値」を参照してください。</param>
		public override void PrintMemoryBitmap(
			PrinterStation station,
			Bitmap bitmap,
			Int32 width,
			Int32 alignment)
		{
			ErrorInfo			lErrorInfo;
			byte[]				lBuffer		= null;
			UInt32				lSize = 0;
			PrinterStateInfo	prntInfo;
            UInt32 convertDots = 0;
            UInt32 mode = 0;            // PageModePrintAreaの横（横方向）までの長さ

			try
			{
				// Only station, width and alignment are logged; the bitmap itself is not.
				eventLog.Logput((TraceLogLevel)0xB, lDllName, ClassName, "PrintMemoryBitmap", "station:" + Enum.GetName(typeof(PrinterStation), station) + "(" + (int)station + "),width:" + width.ToString() + ",alignment:" + alignment.ToString());

				// There is no load step here because the caller supplies the image, so the state
				// check is the first validation.
				VerifyState(true, true);

				lErrorInfo	= new ErrorInfo();

				//プリンタステータス
				prntInfo = new PrinterStateInfo(
					Properties.CharacterSet,
					Properties.MapCharacterSet,
					Properties.MapMode,
					Properties.PageModePrintArea,
					Properties.PageModePrintDirection,
					Properties.PageModeHorizontalPosition,
					Properties.PageModeVerticalPosition,
					Properties.RecLineChars,
					Properties.RecLineHeight,
					Properties.RecLineSpacing,
					RotateText,
					Properties.RotateSpecial,
					Properties.RecCurrentCartridge,
					TopLogo,
					BottomLogo);

                // ページモード印字
                if (IsPageModePrint == true)
                {
                    convertDots = 0;
                    // Same width conversion as in PrintBarCode and PrintBitmap.
                    mode = (UInt32)ConvertMode((int)Properties.MapMode, 1, Properties.PageModePrintArea.Width);

                    // The page-mode builder gets an empty file name and the caller's bitmap, with
                    // the flag after prntInfo set to true, unlike PrintBitmap.
                    lErrorInfo = GetPageModePrintBitmapCommand(
                        ref lBuffer,
                        ref lSize,
                        ref convertDots,
                        station,
                        "",
                        bitmap,
                        width,
                        alignment,
                        prntInfo,
                        true,
                        mode,
                        true);
                }
                // ページモード印字以外
                else
                {
                    // Uses the same exact-match rule on RotateText as PrintBitmap, so the rotation
                    // must already have been set through RotatePrint.
                    if (this.RotateText == (PrintRotation.Bitmap | PrintRotation.Rotate180)
                        || this.RotateText == (PrintRotation.Barcode | PrintRotation.Bitmap | PrintRotation.Rotate180))
                    {
                        // ビットマップの180度回転が指定されている場合
                        GetPrintBitmapCommandRotate180(
                            station,
                            "",
                            bitmap,
                            width,
                            alignment,
                            ref lBuffer,
                            ref lSize,
                            prntInfo,
                            true);
                    }
                    else
                    {
                        // The line-mode builder uses the caller's bitmap directly.
                        lErrorInfo = GetPrintBitmapCommand(station, bitmap, width, alignment,
                            ref lBuffer, ref lSize, prntInfo);
                    }
                }

                // Only builder errors returned in lErrorInfo reach this check.
                if (lErrorInfo.errorCode != ErrorCode.Success)
                {
                    throw new PosControlException("", lErrorInfo.errorCode, lErrorInfo.errorExtendedCode);
                }
				// The base call receives the caller's bitmap and arguments unchanged.
				base.PrintMemoryBitmap(station, bitmap, width, alignment);
			}

			catch(PosControlException e)
			{
				eventLog.Logput((TraceLogLevel)0x5D, lDllName, ClassName, "PrintMemoryBitmap", e.Message);
				eventLog.Logput((TraceLogLevel)0x07, lDllName, ClassName, "PrintMemoryBitmap", "\r\n" + e.StackTrace);
				eventLog.Logput((TraceLogLevel)0x0C, lDllName, ClassName, "PrintMemoryBitmap", "ErrorCode:" + Enum.GetName(typeof(ErrorCode), e.ErrorCode) + "(" + (int)e.ErrorCode + "),Extended:" + e.ErrorCodeExtended.ToString());
				throw e;
			}

			catch(Exception e)
			{
				// Non-PosControl exceptions become ErrorCode.Illegal, as in the other print
				// methods.
				eventLog.Logput((TraceLogLevel)0x5D, lDllName, ClassName, "PrintMemoryBitmap", e.Message);
				eventLog.Logput((TraceLogLevel)0x07, lDllName, ClassName, "PrintMemoryBitmap", "\r\n" + e.StackTrace);
				eventLog.Logput((TraceLogLevel)0x0C, lDllName, ClassName, "PrintMemoryBitmap", "ErrorCode:Illegal(106),Extended:0");
				throw new PosControlException("", ErrorCode.Illegal);
			}
			eventLog.Logput((TraceLogLevel)0x0C, lDllName, ClassName, "PrintMemoryBitmap", "ErrorCode:Success(0),Extended:0");
		}
		#endregion POS for .NET Printer Specific Methods

		#region POS for .NET Printer Specific Properties
		/// <summary>
		/// 指定したステーションの印字回転方向を設定します。
		/// </summary>
		/// <param name="station">
		/// <para>印刷するステーション（用紙送り位置）を指定します。使用できる値は、下記のステーションを回転することができます。</para>
		/// <list type="bullet">
		///		<item><description>Receipt（領収証プリンタ）</description></item>
		/// </list>
		/// </param>
		/// <param name="rotation">
		/// <para>印刷ステーションの印刷方向を指定し、 制御回転値のいずれかを指定します。</para>
		/// <list type="bullet">
		///		<item><description>Normal （回転せずに印刷）</description></item>
		///		<item><description>Right90 （右に90度回転）</description></item>
		///		<item><description>Left90 （左に90度回転）</description></item>
		///		<item><description>Rotate180 （上下反転）</description></item>
		/// </list>
		/// </param>
		public override void RotatePrint(PrinterStation station, PrintRotation rotation)
		{
			try
			{
				eventLog.Logput(TraceLogLevel.Api, lDllName, ClassName, "RotatePrint", "station:"
					+ Enum.GetName(typeof(PrinterStation), station) + "(" + (int)station + "),rotation:"
					+ Enum.GetName(typeof(PrintRotation), rotation) + "(" + (int)rotation + ")");

				ErrorInfo			lErrorInfo	= new ErrorInfo();

				// The state check comes before the station check.
				VerifyState(true, true);
				
				// CheckStation validates the station before the base call. Its error code and
				// extended code become the thrown exception.
				lErrorInfo = CheckStation(station);
				if (lErrorInfo.errorCode != ErrorCode.Success)
				{
					throw new PosControlException("", lErrorInfo.errorCode, lErrorInfo.errorExtendedCode);
				}

				// The base rotation runs only after the station has been accepted.
				base.RotatePrint(station, rotation);
			}
			catch(PosControlException e)
			{
				eventLog.Logput((TraceLogLevel)0x5D, lDllName, ClassName, "RotatePrint", e.Message);
				eventLog.Logput((TraceLogLevel)0x07, lDllName, ClassName, "RotatePrint", "\r\n" + e.StackTrace);
				eventLog.Logput((TraceLogLevel)0x0C, lDllName, ClassName, "RotatePrint", "ErrorCode:" + Enum.GetName(typeof(ErrorCode), e.ErrorCode) + "(" + (int)e.ErrorCode + "),Extended:" + e.ErrorCodeExtended.ToString());
                // Any rejected request resets RotateText to Normal, which also clears a rotation
                // set earlier. For example, a RotateText of Rotate180 becomes Normal, while
                // RotatePrinted is left as it was.
                RotateText = PrintRotation.Normal;
				throw e;
			}
			catch(Exception e)
			{
				eventLog.Logput((TraceLogLevel)0x5D, lDllName, ClassName, "RotatePrint", e.Message);
				eventLog.Logput((TraceLogLevel)0x07, lDllName, ClassName, "RotatePrint", "\r\n" + e.StackTrace);
				eventLog.Logput((TraceLogLevel)0x0C, lDllName, ClassName, "RotatePrint", "ErrorCode:Illegal(106),Extended:0");
                // Same reset as above, before converting to ErrorCode.Illegal.
                RotateText = PrintRotation.Normal;
				throw new PosControlException("", ErrorCode.Illegal);
			}

            // Runs only after the base call succeeded. RotatePrinted is set to true only for these
            // five values, and only when the value differs from the current RotateText; it is
            // never cleared here.
            switch (rotation)
            {
                case PrintRotation.Normal:
                case PrintRotation.Rotate180:
                case PrintRotation.Barcode | PrintRotation.Rotate180:
                case PrintRotation.Bitmap | PrintRotation.Rotate180:
                case PrintRotation.Barcode | PrintRotation.Bitmap | PrintRotation.Rotate180:
                    // For example, going from Normal to Rotate180 sets RotatePrinted, while
                    // repeating Rotate180 leaves it unchanged. Right90 and Left90 never set it,
                    // although they are still stored below.
                    if (RotateText != rotation)
                        RotatePrinted = true;
                    break;
            }
            // RotateText is updated after the comparison above, so the switch compares against the
            // previous value.
            RotateText = rotation;
			
			// The success line is logged only after RotateText has been updated.
			eventLog.Logput((TraceLogLevel)0x0C, lDllName, ClassName, "RotatePrint", "ErrorCode:Success(0),Extended:0");
		}



		/// <summary>
		/// ビットマップを登録する。
		/// </summary>
		/// <param name="bitmapNumber">登録するビットマップの番号を指定します。</param>
		/// <param name="station">登録するビットマップの印刷ステーションを指定します。詳しくは、『プロパティ リファレンス』の「PrinterStation プロパティ」を参照してください。</param>
		/// <param name="fileName">登録するビットマップ ファイルへのパスを指定します。 このビットマップが印刷可能な幅より広い場合は、その範囲がトリミングされます。プリンタのモデルによって登録できる画像サイズまたは枚数は異なります。 登録できる画像数、画像サイズなどの情報は、各プリンタのリファレンスマニュアルに記載されています。</param>
		/// <param name="width">印刷するためのビットマップの幅を印刷位置（横方向）ドット単位で指定します。 指定できるサイズは、モデルによっては固定サイズでの指定が必要です。</param>
		/// <param name="alignment">ビットマップの左端を指す位置を指定します。Position 値以上の距離を示す整数で指定します。 指定できる値は、印刷ステーションによって異なります。詳細は、「用紙送り位置の値」を参照してください。</param>
		public override void SetBitmap(int bitmapNumber, PrinterStation station, string fileName, int width, int alignment)
		{
			try
			{
				eventLog.Logput((TraceLogLevel)0xB, lDllName, ClassName, "SetBitmap", "bitmapNumber:" + bitmapNumber.ToString() + ",station:" + Enum.GetName(typeof(PrinterStation), station) + "(" + (int)station + "),fileName:" + fileName + ",width:" + width.ToString() + ",alignment:" + alignment.ToString());

				// Only logging is added here: there is no state check or station check, and the
				// arguments go to the base SetBitmap unchanged.
				base.SetBitmap(bitmapNumber, station, fileName, width, alignment);
			}

			catch(PosControlException e)
			{
				eventLog.Logput((TraceLogLevel)0x5D, lDllName, ClassName, "SetBitmap", e.Message);
				eventLog.Logput((TraceLogLevel)0x07, lDllName, ClassName, "SetBitmap", "\r\n" + e.StackTrace);
				eventLog.Logput((TraceLogLevel)0x0C, lDllName, ClassName, "SetBitmap", "ErrorCode:" + Enum.GetName(typeof(ErrorCode), e.ErrorCode) + "(" + (int)e.ErrorCode + "),Extended:" + e.ErrorCodeExtended.ToString());
				throw e;
			}

			catch(Exception e)
			{
				eventLog.Logput((TraceLogLevel)0x5D, lDllName, ClassName, "SetBitmap", e.Message);
				eventLog.Logput((TraceLogLevel)0x07, lDllName, ClassName, "SetBitmap", "\r\n" + e.StackTrace);
				eventLog.Logput((TraceLogLevel)0x0C, lDllName, ClassName, "SetBitmap", "ErrorCode:Illegal(106),Extended:0");
				// As in the other methods, any other exception type becomes ErrorCode.Illegal.
				throw new PosControlException("", ErrorCode.Illegal);
			}
			eventLog.Logput((TraceLogLevel)0x0C, lDllName, ClassName, "SetBitmap", "ErrorCode:Success(0),Extended:0");
		}

		/// <summary>
		/// マーク付き用紙の紙送りを行います。
		/// </summary>
		/// <param name="type">紙送りの種類を指定します。</param>
		public override void MarkFeed(PrinterMarkFeeds type)
		{
			ErrorInfo	lErrorInfo;
			byte[]		lBuffer = null;
			UInt32		lSize	= 0;
			
			try
			{
				eventLog.Logput((TraceLogLevel)0xB, lDllName, ClassName, "MarkFeed", "type:" + Enum.GetName(typeof(PrinterMarkFeeds), type) + "(" + (int)type + ")");
				
				lErrorInfo	= new ErrorInfo();

				VerifyState(true, true);

				// If the builder returns an error for the feed type, it is thrown before the base
				// MarkFeed runs.
				lErrorInfo = GetMarkFeedCommand(type, ref lBuffer, ref lSize);
				if (lErrorInfo.errorCode != ErrorCode.Success)
				{
					throw new PosControlException("", lErrorInfo.errorCode, lErrorInfo.errorExtendedCode);
				}

				// The base MarkFeed is called only after the state check and the builder have both
				// succeeded.
				base.MarkFeed(type);
			}

			catch(PosControlException e)
			{
				// Keeps the original error code and rethrows the same exception.
				eventLog.Logput((TraceLogLevel)0x5D, lDllName, ClassName, "MarkFeed", e.Message);
				eventLog.Logput((TraceLogLevel)0x07, lDllName, ClassName, "MarkFeed", "\r\n" + e.StackTrace);
				eventLog.Logput((TraceLogLevel)0x0C, lDllName, ClassName, "MarkFeed", "ErrorCode:" + Enum.GetName(typeof(ErrorCode), e.ErrorCode) + "(" + (int)e.ErrorCode + "),Extended:" + e.ErrorCodeExtended.ToString());
				throw e;
			}

			catch(Exception e)
			{
				eventLog.Logput((TraceLogLevel)0x5D, lDllName, ClassName, "MarkFeed", e.Message);
				eventLog.Logput((TraceLogLevel)0x07, lDllName, ClassName, "MarkFeed", "\r\n" + e.StackTrace);
				eventLog.Logput((TraceLogLevel)0x0C, lDllName, ClassName, "MarkFeed", "ErrorCode:Illegal(106),Extended:0");
				throw new PosControlException("", ErrorCode.Illegal);
			}

			// Written only when the try block completed normally.
			eventLog.Logput((TraceLogLevel)0x0C, lDllName, ClassName, "MarkFeed", "ErrorCode:Success(0),Extended:0");
		}
		#endregion POS for .NET Printer Specific Properties

		#region POS for .NET Common Properties

		/// <summary>
		/// デバイスの動作状態を指定/現在の状況を返します。
		/// </summary>
		public override bool DeviceEnabled
		{
			set
			{
				ErrorInfo	errorInfo	= new ErrorInfo();

				Logput(TraceLogLevel.Api, lDllName, ClassName, "DeviceEnabled", "Set:" + value.ToString());
				
				// Setting the current value again only writes the log line. DoDeviceEnabled runs
				// only when the value actually changes.
				if (value != base.DeviceEnabled)
				{
					// DoDeviceEnabled returns an ErrorInfo rather than throwing. A failure is
					// logged at Error level and turned into a PosControlException.
					errorInfo = DoDeviceEnabled(value);

					if (errorInfo.errorCode != ErrorCode.Success)
					{
						Logput(TraceLogLevel.Error, lDllName, ClassName, "DeviceEnabled",
							"ErrorCode:" + Enum.GetName(typeof(ErrorCode), errorInfo.errorCode) + "("
							+ (int)errorInfo.errorCode
							+ "),Extended:" + errorInfo.errorExtendedCode.ToString());
						// This setter has no catch block, so the exception propagates without the
						// Illegal conversion that the methods apply.
						throw new PosControlException("", errorInfo.errorCode, errorInfo.errorExtendedCode);
					}
				}
			}
			get
			{
				try
				{
					// The getter reads base.DeviceEnabled once for the log and again for the
					// return value. A PosControlException from the first read is logged and
					// rethrown.
					Logput(TraceLogLevel.Api, lDllName, ClassName, "DeviceEnabled", "Get:" + base.DeviceEnabled.ToString());
				}
				catch(PosControlException e)
				{
					Logput(TraceLogLevel.Error, lDllName, ClassName, "DeviceEnabled", "ErrorCode:" + Enum.GetName(typeof(ErrorCode), e.ErrorCode) + "(" + (int)e.ErrorCode + "),Extended:" + e.ErrorCodeExtended.ToString());
					throw e;
				}
				return base.DeviceEnabled;
			}
		}

		/// <summary>
		/// デバイスが 1 行分の印刷の後に印字ヘッドの位置で設定する行間隔を指定/現在の設定値を返します。
		/// </summary>
		public override int RecLineSpacing
		{
			set
			{
				try
				{
					Logput(TraceLogLevel.Api, lDllName, ClassName, "RecLineSpacing", "Set:" + value.ToString());
					// Unlike DeviceEnabled, every assignment goes to DoRecLineSpacing, even when
					// the value is unchanged. Only PosControlException is caught, so other
					// exception types pass through without a log line.
					DoRecLineSpacing(value);
				}
				catch(PosControlException e)
				{
					Logput(TraceLogLevel.Error, lDllName, ClassName, "RecLineSpacing", "ErrorCode:" + Enum.GetName(typeof(ErrorCode), e.ErrorCode) + "(" + (int)e.ErrorCode + "),Extended:" + e.ErrorCodeExtended.ToString());
					throw e;
				}
			}
			get
			{
				try
				{
					// Like the DeviceEnabled getter, base.RecLineSpacing is read once for the log
					// and again for the return value.
					Logput(TraceLogLevel.Api, lDllName, ClassName, "RecLineSpacing", "Get:" + base.RecLineSpacing.ToString());
				}
				catch(PosControlException e)
				{
					Logput(TraceLogLevel.Error, lDllName, ClassName, "RecLineSpacing", "ErrorCode:" + Enum.GetName(typeof(ErrorCode), e.ErrorCode) + "(" + (int)e.ErrorCode + "),Extended:" + e.ErrorCodeExtended.ToString());
					throw e;
				}
				return base.RecLineSpacing;
			}
		}

		#endregion POS for .NET Common Properties
	}
}
