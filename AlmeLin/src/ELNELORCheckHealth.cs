/*
 * Runs diagnostics on POS for .NET devices picked by logical name and reports each outcome in a
 * message box. TestPrinter and TestDrawer first fill m_MsgError and m_MsgSuccess with Japanese or
 * English text, based on the user's default language. They then run a fixed sequence: refresh a
 * PosExplorer, look up the device, create its control, Open, Claim, enable, do the work, and
 * Close. The printer path prints a receipt of version, settings, identification statistics and
 * per-font character samples inside one print transaction, while the drawer path runs an external
 * CheckHealth. A failing step shows its name and error codes and returns early.
 */
using System;
using System.Runtime.InteropServices;
using Microsoft.PointOfService;
using System.Windows.Forms;
using System.Text;

namespace AlmeLin
{
    public class ELNELORCheckHealth
    {
        /// <summary>
        /// Holds the printer control created by the latest printer run; each run replaces it with a
        /// new instance.
        /// </summary>
        public PosPrinter			printer;
        /// <summary>
        /// Holds the drawer control created by the latest drawer check; each check replaces it.
        /// </summary>
        public CashDrawer			drawer;
        /// <summary>
        /// Device entry found by the latest lookup, shared by all three Exec methods; each lookup
        /// reassigns it.
        /// </summary>
        public DeviceInfo			device;

        /// <summary>
        /// Dialog texts for the current test, set by the SetMessageString methods; error dialogs
        /// put m_MsgError before the step details, and success dialogs start with m_MsgSuccess.
        /// </summary>
        public string               m_MsgError;
        public string               m_MsgSuccess;

        /// <summary>
        /// Win32 call returning the user's default language ID, compared against 0x0411 to choose
        /// the message language.
        /// </summary>
        [DllImport("kernel32.dll")]
        public static extern int GetUserDefaultLangID();

        /// <summary>
        /// Messages must be set before ExecPrintNormalPrinter runs, because every dialog it shows
        /// starts with m_MsgError or m_MsgSuccess.
        /// </summary>
        public void TestPrinter( string name )
        {
            SetMessageStringTestPrint();

            ExecPrintNormalPrinter( name );
        }

        /// <summary>
        /// Same order as TestPrinter: the CheckHealth wording is loaded first so the drawer dialogs
        /// use it.
        /// </summary>
        public void TestDrawer( string name )
        {
            SetMessageStringCheckHealth();

            ExecCheckHealthDrawer( name );
        }

        private void SetMessageStringTestPrint()
        {
            int LangId;
            LangId = GetUserDefaultLangID();

            // Only the ID 0x0411 selects the Japanese texts; any other ID falls to the English
            // ones.
            if( LangId == 0x0411 )
            {
                m_MsgError	 = "テスト印字の呼び出し中にエラーが発生しました    \n\n";
                m_MsgSuccess = "テスト印字が成功しました        \n";

            }
            else
            {
                m_MsgError		= "Error occurred in calling the test printing.    \n\n";
                m_MsgSuccess	= "The test printing succeeded.    \n";

            }
        }

        private void SetMessageStringCheckHealth()
        {
            int LangId;
            LangId = GetUserDefaultLangID();

            // Same language test as SetMessageStringTestPrint, but with the CheckHealth wording.
            if( LangId == 0x0411 )
            {
                m_MsgError		= "CheckHelthメソッドの呼び出し中にエラーが発生しました    \n\n";
                m_MsgSuccess	= "CheckHelthメソッドが成功しました        \n\n";

            }
            else
            {
                m_MsgError		= "Error occurred in calling the CheckHealth method.    \n\n";
                m_MsgSuccess	= "The CheckHealth method succeeded.    \n\n";

            }
        }

        /// <summary>
        /// Opens, claims and enables the named printer, prints a test receipt and closes it. strMsg
        /// is set to the step in progress before each call, so a catch can report where the failure
        /// happened.
        /// </summary>
        private void ExecPrintNormalPrinter( string strPrn )
        {
            string                  strMsg;
            string                  strPrint;
            PosExplorer             posExplorer	= new PosExplorer();

            PosControlException     ex;

            Encoding                encd;
            int                     i, nEnCodePage;

            // Byte prefixes turned into text through the device encoding below and placed before
            // the title and version lines.
            byte[]		            bTitle	= { 0x1B, 0x7C, 0x63, 0x41, 0x1B, 0x7C, 0x33, 0x43};
            byte[]		            bEsc	= { 0x1B, 0x7C, 0x63, 0x41};

            // Refresh rescans the installed devices before the lookup, so the explorer's list is
            // current.
            posExplorer.Refresh();

            // Cleared first so that a GetDevice exception leaves device null, and the null check
            // below reports it instead of reusing the previous lookup.
            device = null;
            strMsg = "GetDevice(\"PosPrinter\", \"" + strPrn + "\")";
            try
            {
                device = posExplorer.GetDevice("PosPrinter", strPrn); 
            }
            catch(PosLibraryException lex)
            {
                // The exception text is only appended here; the null check below shows the single
                // error dialog.
                strMsg = strMsg + "\n" + lex.Message;
            }

            if( device == null )
            {
                strMsg = strMsg + "\n" + "Device = null";
                System.Windows.Forms.MessageBox.Show( m_MsgError + strMsg, strPrn, 
                    MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error );
                return;				
            }

            // CreateInstance returns a general control, cast here because the lookup asked for a
            // PosPrinter.
            printer = (PosPrinter)posExplorer.CreateInstance( device );

            try
            {
                // On Open failure only ErrorCode is shown, and the method returns before Claim.
                printer.Open(); 
            }
            catch(PosControlException ex1)
            {
                ex = ex1;
                strMsg = "Open()" + "\n" + "ErrorCode: " + ex.ErrorCode;
                System.Windows.Forms.MessageBox.Show( m_MsgError + strMsg, strPrn, 
                    MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error );
                return;				
            }

            try
            {
                // Claim waits up to 5000 ms for exclusive access; on failure the opened control is
                // closed before the dialog appears.
                printer.Claim(5000); 
            }
            catch(PosControlException ex1)
            {
                ex = ex1;
                strMsg = "Claim(5000)" + "\n" + 
                    "ErrorCode: " + ex.ErrorCode + "\n" + 
                    "ErrorCodeExtended: " + ex.ErrorCodeExtended;
                printer.Close();
                System.Windows.Forms.MessageBox.Show( m_MsgError + strMsg, strPrn, 
                    MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error );
                return;				
            }

            try
            {
                // The device must be enabled before printing; the failure message shows the value
                // DeviceEnabled holds after the failed set.
                printer.DeviceEnabled = true; 
            }
            catch(PosControlException ex1)
            {
                ex = ex1;
                strMsg = "DeviceEnabled = " + printer.DeviceEnabled + "\n" +
                    "ErrorCode: " + ex.ErrorCode + "\n" + 
                    "ErrorCodeExtended: " + ex.ErrorCodeExtended;
                printer.Close();
                System.Windows.Forms.MessageBox.Show( m_MsgError + strMsg, strPrn, 
                    MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error );
                return;				
            }

            try
            {
                // Get Encoding
                strMsg = "GetEncoding";

                // The device's CharacterSet chooses the encoding used to turn byte arrays into
                // strings for PrintNormal; GetEncodingCodePage supplies a fallback when needed.
                nEnCodePage = GetEncodingCodePage( printer.CharacterSet );
                encd		= Encoding.GetEncoding( nEnCodePage);

                // Transaction Print Start Subcommand
                strMsg = "TransactionPrint";
                // Starts a transaction, so the following prints are buffered until the matching
                // Normal call at the end; an exception before that jumps to the catch, which
                // closes the printer.
                printer.TransactionPrint(PrinterStation.Receipt, PrinterTransactionControl.Transaction); 

                // Text Format
                strMsg = "PrintNormal";
                printer.PrintNormal(PrinterStation.Receipt, encd.GetString ( bTitle ) + "NORTHWIND POS for .NET Driver\r\n\r\n"); 


                // Version
                DateTime dt = DateTime.Now;

                // The version line carries ServiceObjectVersion and the current local date and
                // time in the default format.
                strPrint = encd.GetString( bEsc ) + "Version " + printer.ServiceObjectVersion + "\r\n" + 
                    dt.ToString ( ) + "\r\n\r\n";
                printer.PrintNormal( PrinterStation.Receipt, strPrint ); 

                // Settings are printed as read at this point, before the font loop changes
                // RecLineChars.
                printer.PrintNormal(PrinterStation.Receipt, "DeviceName: " + printer.DeviceName + "\r\n" );
                printer.PrintNormal(PrinterStation.Receipt, "RecLineChars: " + printer.RecLineChars + "\r\n" );
                printer.PrintNormal(PrinterStation.Receipt, "RecLineWidth: " + printer.RecLineWidth + "\r\n" );
                printer.PrintNormal(PrinterStation.Receipt, "CharacterSet: " + printer.CharacterSet + "\r\n" );

                // Get Firmware Version
                strMsg = "RetrieveStatistics";

                // <ModelName>,<FirmwareRevision>,<Interface> 
                string  stat			= printer.RetrieveStatistics(StatisticCategories.Identification);
                string  strModel		= "";
                string  strFirmware		= "";
                string  strInterface	= "";
                int     nIndex;
                int     nLastIndex;

                // Each field is cut from the identification statistics by finding its opening and
                // closing tags, and 11 is the length of the opening tag. Example: for
                // "<ModelName>AB</ModelName>", nIndex is 0 and nLastIndex is 13, so Substring(11,
                // 2) yields AB. A missing tag, or empty content where nIndex + 11 equals
                // nLastIndex, leaves the field as "".
                nIndex = stat.IndexOf("<ModelName>");
                nLastIndex = stat.IndexOf("</ModelName>");
                if( nIndex != -1 && nLastIndex != -1 && (nIndex + 11) < nLastIndex )
                {
                    strModel = stat.Substring(nIndex + 11, nLastIndex - nIndex - 11);
                }

                // Here 18 is the length of the opening FirmwareRevision tag; the rule is the same
                // as for ModelName.
                nIndex = stat.IndexOf("<FirmwareRevision>");
                nLastIndex = stat.IndexOf("</FirmwareRevision>");
                if( nIndex != -1 && nLastIndex != -1 && (nIndex + 18) < nLastIndex )
                {
                    strFirmware = stat.Substring(nIndex + 18, nLastIndex - nIndex - 18);
                }

                // Here 11 is again the opening tag length, this time for Interface.
                nIndex = stat.IndexOf("<Interface>");
                nLastIndex = stat.IndexOf("</Interface>");
                if( nIndex != -1 && nLastIndex != -1 && (nIndex + 11) < nLastIndex )
                {
                    strInterface = stat.Substring(nIndex + 11, nLastIndex - nIndex - 11);
                }

                strMsg = "PrintNormal";
                // Fields that were not found print as empty strings between the separating spaces.
                printer.PrintNormal( 
                    PrinterStation.Receipt, 
                    "Firmware: " + strModel + " " + 
                    strFirmware + " " + 
                    strInterface + "\r\n\r\n"
                    );


                // Fills 96 bytes counting up from 0x20, so the table holds 0x20 through 0x7F;
                // nCharCode ends at 0x80 without wrapping.
                byte    nCharCode = 0x20;
                byte[]  charTable = new byte[96];

                for(i = 0; i < charTable.Length; i++)
                {
                    charTable[i] = nCharCode++;
                }

                // Fills 64 bytes counting up from 0xA0, giving 0xA0 through 0xDF; nLine ends at
                // 0xE0 without wrapping.
                byte    nLine = 0xA0;
                byte[]  charLine = new byte[64];

                for( i = 0; i < charLine.Length; i++ )
                {
                    charLine[i] = nLine++;
                }

                // Prefix placed before each typeface name heading in the loop below.
                byte[]	bLine = { 0x1B, 0x7C, 0x75, 0x43 };

                // Font Check
                for( i = 0; i < printer.FontTypefaceList.Length; i++)
                {
                    // Change Font
                    strMsg = "Properties set";
                    // For typeface i, RecLineChars takes the entry at the same index of
                    // RecLineCharsList, so the two lists are read side by side. Spacing is
                    // RecLineHeight plus 8 for the heading and plus 3 for the two sample lines.
                    printer.RecLineChars = printer.RecLineCharsList[i];
                    printer.RecLineSpacing = (printer.RecLineHeight + 8);

                    // Text Format
                    strMsg = "PrintNormal";
                    printer.PrintNormal(PrinterStation.Receipt, encd.GetString ( bLine ) + printer.FontTypefaceList[i] + "\r\n"); 

                    printer.RecLineSpacing = (printer.RecLineHeight + 3);
                    // Both tables are decoded with the device encoding, so the characters printed
                    // for bytes above 0x7F depend on the device's character set.
                    printer.PrintNormal(PrinterStation.Receipt, encd.GetString ( charTable ) + "\r\n" ); 
                    printer.PrintNormal(PrinterStation.Receipt, encd.GetString ( charLine ) + "\r\n\r\n" ); 

                }

                byte[] bChange = { 0x1B, 0x7C, 0x39, 0x30, 0x66, 0x50 };
                // This sequence is converted with code page 866 instead of the device encoding
                // used elsewhere.
                printer.PrintNormal(PrinterStation.Receipt, Encoding.GetEncoding(866).GetString( bChange ) ); 


                // Transaction Print End Subcommand
                strMsg = "TransactionPrint";
                // Ending the transaction with Normal releases the buffered output to the printer.
                printer.TransactionPrint(PrinterStation.Receipt, PrinterTransactionControl.Normal); 
            }
            catch(PosControlException ex1)
            {
                // strMsg still names the step that was running when the exception was raised, so
                // the dialog points at it.
                ex = ex1;
                strMsg = strMsg + "\n" + "ErrorCode: " + ex.ErrorCode + "\n" + 
                    "ErrorCodeExtended: " + ex.ErrorCodeExtended;
                printer.Close();
                System.Windows.Forms.MessageBox.Show( m_MsgError + strMsg, strPrn, 
                    MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error );
                return;				
            }

            // Reached only when every print step succeeded; the printer is closed before the
            // success dialog.
            printer.Close();
            System.Windows.Forms.MessageBox.Show( m_MsgSuccess, strPrn, 
                MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information );

        }

        /// <summary>
        /// Maps a device CharacterSet value to a code page that Encoding.GetEncoding accepts. 0xff,
        /// and any value not listed by Encoding.GetEncodings, fall back to the code page of
        /// Encoding.Default. A listed value is returned unchanged, so if 437 is listed, 437 comes
        /// back.
        /// </summary>
        private int GetEncodingCodePage(int chkCodePage )
        {
            bool found = false;
            int encCodePage = chkCodePage;

            if( 0xff == chkCodePage )
            {
                encCodePage = Encoding.Default.CodePage;
            }
            else
            {
                EncodingInfo[]          encodings = Encoding.GetEncodings(); 

                // Linear search over the system's encodings that stops at the first matching code
                // page.
                foreach( EncodingInfo e in Encoding.GetEncodings() )
                {
                    if( encCodePage == e.CodePage )
                    {
                        found = true;
                        break;
                    }
                }

                if( !found )
                {
                    encCodePage = Encoding.Default.CodePage;
                }
            }

            return encCodePage;
        }

        /// <summary>
        /// Runs the same open, claim and enable sequence as the print test on the named printer,
        /// then an external-level CheckHealth. The CheckHealthText result is shown in the success
        /// or error dialog.
        /// </summary>
        private void ExecCheckHealthPrinter( string strPrn )
        {
            string                  strMsg;
            string                  resultMsg;
            PosExplorer             posExplorer = new PosExplorer();

            posExplorer.Refresh();

            strMsg = "GetDevice(\"PosPrinter\", \"" + strPrn + "\")";
            try
            {
                // The result is assigned straight to the shared device field, which the null check
                // below reads.
                device = posExplorer.GetDevice("PosPrinter", strPrn); 
            }
            catch(PosLibraryException lex)
            {
                strMsg = strMsg + "\n" + lex.Message;
            }

            if( device == null )
            {
                strMsg = strMsg + "\n" + "Device = null";
                System.Windows.Forms.MessageBox.Show( m_MsgError + strMsg, strPrn, 
                    MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error );
                return;				
            }

            // プリンタを作成
            printer = (PosPrinter)posExplorer.CreateInstance( device );

            try
            {
                printer.Open(); 
            }
            catch(PosControlException ex1)
            {
                PosControlException ex = ex1;
                strMsg = "Open()" + "\n" + "ErrorCode: " + ex.ErrorCode;
                System.Windows.Forms.MessageBox.Show( m_MsgError + strMsg, strPrn, 
                    MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error );
                return;				
            }

            try
            {
                // Same 5000 ms claim timeout as the print test; on failure the control is closed
                // before the dialog.
                printer.Claim(5000); 
            }
            catch(PosControlException ex1)
            {
                PosControlException ex = ex1;
                strMsg = "Claim(5000)" + "\n" + 
                    "ErrorCode: " + ex.ErrorCode + "\n" + 
                    "ErrorCodeExtended: " + ex.ErrorCodeExtended;
                printer.Close();
                System.Windows.Forms.MessageBox.Show( m_MsgError + strMsg, strPrn, 
                    MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error );
                return;				
            }

            try
            {
                printer.DeviceEnabled = true; 
            }
            catch(PosControlException ex1)
            {
                PosControlException ex = ex1;
                strMsg = "DeviceEnabled = " + printer.DeviceEnabled + "\n" +
                    "ErrorCode: " + ex.ErrorCode + "\n" + 
                    "ErrorCodeExtended: " + ex.ErrorCodeExtended;
                printer.Close();
                System.Windows.Forms.MessageBox.Show( m_MsgError + strMsg, strPrn, 
                    MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error );
                return;				
            }

            try
            {
                // 自己診断を実行 
                printer.CheckHealth(HealthCheckLevel.External); 
                // CheckHealthText is read after the check, so the success dialog carries the
                // device's own result text.
                resultMsg = printer.CheckHealthText;
            }
            catch(PosControlException ex1)
            {
                PosControlException ex = ex1;
                // The error dialog also includes CheckHealthText as read after the failed call.
                strMsg = "CheckHealth(2)" + "\n" + 
                    "ErrorCode: " + ex.ErrorCode + "\n" + 
                    "ErrorCodeExtended: " + ex.ErrorCodeExtended + "\n" +
                    "CheckHealthText: " + printer.CheckHealthText;
                printer.Close();
                System.Windows.Forms.MessageBox.Show( m_MsgError + strMsg, strPrn, 
                    MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error );
                return;				
            }

            strMsg = "CheckHealth(2)" + "\n" + "CheckHealthText: " + resultMsg;

            printer.Close();

            System.Windows.Forms.MessageBox.Show( m_MsgSuccess + strMsg, strPrn, 
                MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information );

        }

        /// <summary>
        /// Checks the named cash drawer with the same sequence: lookup, create, Open, Claim,
        /// enable, then an external-level CheckHealth. It closes the drawer before showing the
        /// result.
        /// </summary>
        private void ExecCheckHealthDrawer( string strDrw )
        {
            string                  strMsg;
            string                  resultMsg;
            PosExplorer             posExplorer = new PosExplorer();

            posExplorer.Refresh();

            // Cleared so that a failed lookup cannot leave an earlier device entry in place for
            // the null check.
            device = null;
            strMsg = "GetDevice(\"CashDrawer\", \"" + strDrw + "\")";
            try
            {
                device = posExplorer.GetDevice("CashDrawer", strDrw); 
            }
            catch(PosLibraryException lex)
            {
                strMsg = strMsg + "\n" + lex.Message;
            }

            if( device == null )
            {
                strMsg = strMsg + "\n" + "Device = null";
                System.Windows.Forms.MessageBox.Show( m_MsgError + strMsg, strDrw, 
                    MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error );
                return;				
            }

            // Cast because the lookup asked for a CashDrawer device.
            drawer = (CashDrawer)posExplorer.CreateInstance( device );

            try
            {
                drawer.Open(); 
            }
            catch(PosControlException ex1)
            {
                PosControlException ex = ex1;
                strMsg = "Open()" + "\n" + "ErrorCode: " + ex.ErrorCode;
                System.Windows.Forms.MessageBox.Show( m_MsgError + strMsg, strDrw, 
                    MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error );
                return;				
            }

            try
            {
                // Claim waits up to 5000 ms; on failure the opened drawer is closed before the
                // error dialog.
                drawer.Claim(5000); 
            }
            catch(PosControlException ex1)
            {
                PosControlException ex = ex1;
                strMsg = "Claim(5000)" + "\n" + 
                    "ErrorCode: " + ex.ErrorCode + "\n" + 
                    "ErrorCodeExtended: " + ex.ErrorCodeExtended;
                drawer.Close();
                System.Windows.Forms.MessageBox.Show( m_MsgError + strMsg, strDrw, 
                    MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error );
                return;				
            }

            try
            {
                // The drawer must be enabled before CheckHealth; a failure closes the drawer and
                // reports the current DeviceEnabled value.
                drawer.DeviceEnabled = true; 
            }
            catch(PosControlException ex1)
            {
                PosControlException ex = ex1;
                strMsg = "DeviceEnabled = " + drawer.DeviceEnabled + "\n" +
                    "ErrorCode: " + ex.ErrorCode + "\n" + 
                    "ErrorCodeExtended: " + ex.ErrorCodeExtended;
                drawer.Close();
                System.Windows.Forms.MessageBox.Show( m_MsgError + strMsg, strDrw, 
                    MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error );
                return;				
            }

            try
            {
                // 自己診断を実行 
                drawer.CheckHealth(HealthCheckLevel.External); 
                // The result text is saved so it can be shown after the drawer is closed.
                resultMsg = drawer.CheckHealthText;
            }
            catch(PosControlException ex1)
            {
                PosControlException ex = ex1;
                // The error text combines both error codes with CheckHealthText as read after the
                // failure.
                strMsg = "CheckHealth(2)" + "\n" + 
                    "ErrorCode: " + ex.ErrorCode + "\n" + 
                    "ErrorCodeExtended: " + ex.ErrorCodeExtended + "\n" +
                    "CheckHealthText: " + drawer.CheckHealthText;
                drawer.Close();
                System.Windows.Forms.MessageBox.Show( m_MsgError + strMsg, strDrw, 
                    MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error );
                return;				
            }

            // The success dialog shows m_MsgSuccess, the step label and the saved CheckHealthText.
            strMsg = "CheckHealth(2)" + "\n" + "CheckHealthText: " + resultMsg;

            // Closed before the dialog, so the drawer is released while the message box waits for
            // the user.
            drawer.Close();

            System.Windows.Forms.MessageBox.Show( m_MsgSuccess + strMsg, strDrw, 
                MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information );

        }
    }
}
