/*
 * Collects the constants shared by the DALRATIX code: the status polling period, a code page, baud
 * rates, printer control characters, extended error codes, configuration key names and status bit
 * masks. It also holds Win32-style helpers that pack and unpack words and bytes, and a byte-array
 * append routine. Everything is const or static, so there is no state to share and no order of
 * calls to keep. MAKELONG4 builds on the other helpers: MAKEWORD pairs its four chars into two
 * words, and MAKELONG joins those words. LOWORD, HIWORD, LOBYTE and HIBYTE take such values apart
 * again.
 */
using System;
using System.Collections.Generic;

namespace DALRATIX
{
    public static class ConstManager
    {
        public const UInt32 StatusTimeInterval = 5;    /* 디바이스의 상태를 확인하는 주기 */

        #region windows value	
        /// <summary>
        /// Windows code page identifier for Japanese Shift-JIS.
        /// </summary>
        public const UInt32 CpJapan  = 932;              /* 양쪽 바이트 */
        /// <summary>
        /// Win32 GDI colour-usage flags for DIB calls: 0 means the colour table holds RGB values,
        /// and 1 means it holds 16-bit palette indexes.
        /// </summary>
        public const UInt32 DibRGBColors = 0;
        public const UInt32 DibPALColors = 1;
        #endregion

        #region command value
        public const int OpenDrawer	= 1;
		#endregion

        /// <summary>
        /// Wait without a time limit (timeouts and WaitOne).
        /// </summary>
        public const int Forever = System.Threading.Timeout.Infinite;
  
		#region Stop Bit
		/// <summary>
		/// Same value as the Win32 DCB StopBits setting ONESTOPBIT.
		/// </summary>
		public const byte OneStopBit= 0; /*one stop bit*/
		#endregion
		
		public const String DllName = "DALRATIX.dll";
		
		#region bit mode
		/// <summary>
		/// Upper bounds of unsigned 8-, 16- and 32-bit values and of a signed 32-bit value. MaxWord
		/// and MaxLong are typed int, and MaxDWord is UInt32.
		/// </summary>
		public const byte MaxByte = 0xFF;
		public const int MaxWord  = 0xFFFF;
		public const UInt32 MaxDWord = 0xFFFFFFFF;
		public const int MaxLong  = 0x7FFFFFFF;
		#endregion
		
		#region Port BaudRate
		/// <summary>
		/// Like the Win32 CBR_ values, each constant equals the bit rate itself.
		/// </summary>
		public const UInt32 CBR9600  = 9600;
		public const UInt32 CBR19200  = 19200;
		#endregion
		
		#region RAWFILE Control Code
		/// <summary>
		/// Single-character markers in RAWFILE data. Several share a value with an ASCII control
		/// further down (0x0A with LF, 0x0C with FF, 0x0D with CR, 0x1B with ESC, 0x1C with FS,
		/// 0x1D with GS), so only the surrounding format tells a byte's meaning.
		/// </summary>
		public const char ESCNP  =  (char)0x01;
		public const char ESCNfP =  (char)0x02;
		public const char ESCNsP =  (char)0x03;
		public const char ESCsL  =  (char)0x04;
		public const char ESCNB  =  (char)0x05;
		public const char ESCNlF =  (char)0x08;
		public const char ESCNuF =  (char)0x09; 
		public const char ESCNrF =  (char)0x0A;
		public const char ESCNfT =  (char)0x0B;
		public const char ESCbC  =  (char)0x0C;
		public const char ESCNuC =  (char)0x0D;
		public const char ESCiC  =  (char)0x0E;
		public const char ESCNrC =  (char)0x0F;
		public const char ESCrvC =  (char)0x10;
		public const char ESCNsC =  (char)0x11;
		public const char ESC1C  =  (char)0x12;
		public const char ESC2C  =  (char)0x13;
		public const char ESC3C  =  (char)0x14;
		public const char ESC4C  =  (char)0x15;
		public const char ESCNhC =  (char)0x16;
		public const char ESCNvC =  (char)0x17;
		public const char ESCNfC =  (char)0x18;
		public const char ESCtbC =  (char)0x19;
		public const char ESCtpC =  (char)0x1A;
		public const char ESCcA  =  (char)0x1B;
		public const char ESCrA  =  (char)0x1C;
		public const char ESClA  =  (char)0x1D;
		public const char ESCNORMAL =(char)0x1E;
		/// <summary>
		/// ASCII ESC, FS and GS, which can lead multi-byte command sequences in the printer byte
		/// stream.
		/// </summary>
		public const char ESC =     (char)0x1b;
		public const char FS =      (char)0x1c;
		public const char GS =      (char)0x1d;

		/// <summary>
		/// Plain ASCII control characters and space, each one byte wide.
		/// </summary>
		public const char HT = (char)0x09;
		public const char LF = (char)0x0a;
		public const char FF = (char)0x0c;
		public const char CR = (char)0x0d;
		public const char CAN = (char)0x18;
		public const char DLE = (char)0x10;
		public const char EOT = (char)0x04;
		public const char ENQ = (char)0x05;
		public const char DC4 = (char)0x14;
		public const char SP = (char)0x20;
		// Added for JPOS UnitsType
		public const char DOTS = (char)203;
		/// <summary>
		/// Each value is how many of that unit make one inch: 1440 twips, 1000 thousandths of an
		/// inch, 2540 hundredths of a millimetre. Stored as char, these are wider than a byte,
		/// unlike the control codes above.
		/// </summary>
		public const char TWIPS = (char)1440;
		public const char ENGLISH = (char)1000;
		public const char METRIC = (char)2540;
		#endregion

    	#region 확장에러 코드
		/// <summary>
		/// Extended codes here run from 60000 to 60004. ExceptionErrorExtended uses 60005 to 60008
		/// and ErrorCodeExtended uses 60010 to 60013, so the ranges do not overlap and one extended
		/// code points to its source.
		/// </summary>
		public const int OposExUnknown       = 60000; // 알 수 없는 에러
		public const int OposExNotFound      = 60001; // 장비를 찾을 수 없습니다.
		public const int OposExNotConnected  = 60002; // 장비와 연결할 수 없습니다.
		public const int OposExOffline       = 60003; // 디바이스 접속 끊김
		public const int OposExUSBPortError  = 60004;
		#endregion

		#region External Error Device String
		/// <summary>
		/// Fixed result texts of the external check, one for a device that answers and one for a
		/// device that does not.
		/// </summary>
		public const string ExternalCheckSuccess     = "External HCheck: Successful";
		public const string ExternalCheckNoSuccess   = "External HCheck: Not Responding";
		#endregion

        #region CONFIG File String variable declaration

        //[DALRATIX LPTR Common]
        public const string ConfigDeviceName        = "DeviceName";
        /// <summary>
        /// These strings are key names looked up in the configuration, grouped under the bracketed
        /// section names in the comments. A key has to match the stored name exactly, so renaming a
        /// value stops existing entries from being found.
        /// </summary>
        public const string ConfigDeviceDescription = "DeviceDescription";
        public const string ConfigPhysicalDeviceID  = "PhysicalDeviceID";
        public const string ConfigPort              = "Port";
        public const string ConfigWriteTimeout      = "WriteTimeout";
        public const string ConfigStatusBackInterval  = "StatusBackInterval";
        public const string ConfigSkipVendorCheck  = "SkipVendorCheck";
        public const string ConfigPortBaudRate      = "BaudRate";
        public const string ConfigPortParity        = "Parity";
        public const string ConfigPortHandShake     = "HandShake";
        /// <summary>
        /// The stored key contains an underscore, IP_Addr.
        /// </summary>
        public const string ConfigIPAddr            = "IP_Addr";
        public const string ConfigPortNo            = "PortNo";
        public const string ConfigPingCheck         = "PingCheck";
        public const string ConfigOnTime            = "OnTime";
        public const string ConfigCapStatus         = "CapStatus";

        //[DALRATIX LPTR Log]
        public const string ConfigLogFilePath = "LogFilePath";
        public const string ConfigLogLevel = "LogLevel";
        public const string ConfigLogSize = "LogSize";

        //[DALRATIX LPTR Printer]
        public const string ConfigPaperModel                = "PaperModel";
        public const string ConfigColumn                    = "Column";
        public const string ConfigPin3                      = "Pin3";
        public const string ConfigBitmapMode                = "BitmapMode";
        public const string ConfigPrinterLanguageModel      = "PrinterLanguageModel";

        //[DALRATIX LPTR Printer2]
        public const string ConfigCharacterSet              = "CharacterSet";
        public const string ConfigPaperSensor               = "PaperSensor";
        public const string ConfigPrinterMode               = "PrinterMode";
        public const string ConfigMapResolution             = "MapResolution";
        public const string ConfigUseNVRAM                  = "UseNVRAM";

        // 추가 파라미터
        public const string ConfigSetBitmapSleep            = "SetBitmapSleep";
        /// <summary>
        /// The stored key is WriteBuffer, without the Size that ends the constant's name.
        /// </summary>
        public const string ConfigWriteBufferSize           = "WriteBuffer";
        public const string ConfigCheckResponse             = "CheckResponse";
        #endregion

        #region Status Code(s)
        // System status
        public const UInt32 PaperEmpty = 0x00000008;
        /// <summary>
        /// PowerOffline (0x250) and PowerOff (0x300) both set bit 0x200, and PowerOff also contains
        /// the HardwareError bit 0x100. A test that only checks for a nonzero AND can therefore
        /// match more than one code; comparing the masked bits for equality keeps them apart.
        /// </summary>
        public const UInt32 PowerOffline = 0x00000250;
        public const UInt32 PowerOff = 0x00000300;
        public const UInt32 DeviceBusy = 0x00010000;
        public const UInt32 HardwareError = 0x00000100;
        #endregion

        /// <summary>
        /// Works like the Win32 macro: only the low byte of each char is kept, with a in bits 0-7
        /// and b in bits 8-15. Example: MAKEWORD('A','B') = 0x41 | 0x42 &lt;&lt; 8 = 0x4241.
        /// </summary>
        public static ushort MAKEWORD(char a, char b)
        {
            return (ushort)((((byte)((ulong)(a) & 0xff))) | ((ushort)((byte)((ulong)(b) & 0xff))) << 8);
        }

        /// <summary>
        /// Puts a in the low 16 bits and b in the high 16 bits, then casts to int. In the default
        /// unchecked context, a high word of 0x8000 or more gives a negative result:
        /// MAKELONG(0x0000, 0x8000) = int.MinValue.
        /// </summary>
        public static int MAKELONG(UInt16 a, UInt16 b)
        {
            return (int)((ulong)(UInt16)((ulong)(a) & 0xffff) | ((UInt32)((UInt16)((ulong)(b) & 0xffff))) << 16);
        }

        /// <summary>
        /// Places a, b, c and d from the lowest byte to the highest. Example:
        /// MAKELONG4('A','B','C','D') gives words 0x4241 and 0x4443, so the result is 0x44434241.
        /// </summary>
        public static int MAKELONG4(char a, char b, char c, char d)
        {
            return MAKELONG(MAKEWORD((char)a, (char)b), MAKEWORD((char)c, (char)d));
        }
        public static UInt16 LOWORD(int l)
        {
            return ((UInt16)((int)l & 0xffff));
        }
        public static UInt16 HIWORD(int l)
        {
            // The shift is arithmetic, but the mask drops the sign bits, so HIWORD(-1) is 0xFFFF,
            // not a negative value.
            return ((UInt16)((int)((int)l >> (int)16) & ((int)0xffff)));
        }
        public static byte LOBYTE(int w)
        {
            return ((byte)((int)(w) & 0xff));
        }
        public static byte HIBYTE(int w)
        {
            // Example: HIBYTE(0x1234) = 0x12 and LOBYTE(0x1234) = 0x34.
            return ((byte)((int)((int)(w) >> (int)8) & 0xff));
        }

        // Added for Write[File]Handle Operation
        public static void AppendChunk(ref byte[] dest, ref UInt32 destLen, byte[] src, UInt32 srcLen)
        {
            // Builds a new array of destLen + srcLen bytes, copies all of dest to the front and
            // src right after it at offset destLen, then hands the array and its length back
            // through the ref parameters. A null src or a zero srcLen leaves dest and destLen
            // unchanged. Because dest is copied whole, destLen has to match dest's length.
            // Example: 3 bytes plus 2 bytes gives 5 bytes, with src starting at index 3.
            byte[] tempChunk = null;
            UInt32 tempLen = 0;

            if (src != null && srcLen != 0)
            {
                tempLen = destLen + srcLen;
                tempChunk = new byte[tempLen];

                if (dest != null)
                    dest.CopyTo(tempChunk, 0);

                Array.Copy(src, 0, tempChunk, destLen, srcLen);

                dest = (byte[])tempChunk.Clone();
                destLen = tempLen;
            }
        }

        /// <summary>
        /// Works like the overload above, except the copy starts at srcIndex in src. The range
        /// srcIndex to srcIndex + srcLen - 1 has to lie inside src, or Array.Copy throws
        /// ArgumentException.
        /// </summary>
        public static void AppendChunk(ref byte[] dest, ref UInt32 destLen, byte[] src, UInt32 srcIndex, UInt32 srcLen)
        {
            byte[] tempChunk = null;
            UInt32 tempLen = 0;

            if (src != null && srcLen != 0)
            {
                tempLen = destLen + srcLen;
                tempChunk = new byte[tempLen];

                if (dest != null)
                    dest.CopyTo(tempChunk, 0);

                Array.Copy(src, srcIndex, tempChunk, destLen, srcLen);

                dest = (byte[])tempChunk.Clone();
                destLen = tempLen;
            }
        }

        #region Enumeration Definition

        public enum AccessMode
        {
            AMNone                  = 0x00,
            AMShared                = 0x01,
            AMExclusive             = 0x02
        }

        /// <summary>
        /// Handshake setting as the configuration stores it (the utility's list position):
        /// DtrDsr (0) is its first entry; any other value is Xon/Xoff.
        /// </summary>
        public enum HandShake
        {
            DtrDsr                  = 0
        }

        /// <summary>
        /// Parity setting as the configuration stores it (0 None, 1 Odd, 2 Even).
        /// </summary>
        public enum Parity
        {
            NoParity                = 0
        }

        public enum BitLength
        {
            DataBit8                = 8
        }

        /// <summary>
        /// Equipment attached to a port (PortMonitor's ConnEquipments bits); a stand-alone drawer
        /// sets none.
        /// </summary>
        public enum EquipTypeType
        {
            EQTAloneCD              = PortMonitor.OposFlgETypeNonConnect
        }

        #endregion

        #region Status Code(s)

        // Asb status
        public const uint ASBOFFLINE = 0x00000008;
	    public const uint ASBCOVEROPEN = 0x00000020;
	    public const uint ASBAUTOCUTTERERROR = 0x00000800;
	    /// <summary>
	    /// ASBPAPEREND and ASBPAPERNEAREND are two-bit masks, and either bit may be set. ASBOFFLINE
	    /// has the same value as PaperEmpty (0x8), so each group has to be applied only to its own
	    /// status word.
	    /// </summary>
	    public const uint ASBPAPEREND = 0x000C0000;
	    public const uint ASBPAPERNEAREND = 0x00030000;
	    public const uint ASBDRAWER = 0x00000004;

	    /// <summary>
	    /// Plain result codes, 0 and 1, not bit masks like the values above.
	    /// </summary>
	    public const int StatusAutoCutterOK    =     0x0000;
	    public const int StatusAutoCutterError =     0x0001;
        #endregion
    }

    /// <summary>
    /// Extended codes of the network checks (switch labels on errorExtendedCode).
    /// </summary>
    public static class ErrorCodeExtended
    {
        /// <summary>
        /// Zero means no network check failed; the failure codes start at 60010.
        /// </summary>
        public const int None             = 0;
        public const int InvalidIPAddress = 60010;
        public const int PingCheck        = 60011;
        public const int PortCheck        = 60012;
        public const int PortHandle       = 60013;
    }

    /// <summary>
    /// Extended codes thrown with PosControlException; USBFunctionDisable is the 60004 PortMonitor
    /// returns for a USB port (ConstManager.OposExUSBPortError).
    /// </summary>
    public enum ExceptionErrorExtended
    {
        USBFunctionDisable    = ConstManager.OposExUSBPortError,
        PortNotSetPreferences = 60005,
        OpenPortFailed        = 60006,
        LANFunctionDisable    = 60007,
        UnsupportedStatus     = 60008
    }

    /// <summary>
    /// Equipment type of a drawer service object: the second drawer of a thermal printer
    /// (PortMonitor's drawer-2 bit; CTCashDrawer1 sets the drawer-1 bit, 0x02).
    /// </summary>
    public enum EQ_TYPE
    {
        EQ_TYPE_THERMAL = PortMonitor.OposFlgETypeDrawer2
    }
}
