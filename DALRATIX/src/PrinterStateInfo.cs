/*
 * Holds a snapshot of receipt-printer settings, built either from individual values or from a
 * PrinterState. When built from a PrinterState, the logo strings are turned into bytes using the
 * encoding of its character set. The fields are public and are not validated by either
 * constructor.
 */
using System.Text;
using Microsoft.PointOfService;
using Microsoft.PointOfService.BaseServiceObjects;

namespace DALRATIX
{
    /// <summary>
    /// Retains state of a printer and needed constant.
    /// </summary>
    public class PrinterStateInfo
    {
        /// <summary>
        /// Stores every argument as given; the logo arrays are kept as the caller's references
        /// rather than copies, and characterSet is not checked against any encoding.
        /// </summary>
        public PrinterStateInfo(
            int characterSet,
            bool mapCharacterSet,
            MapMode mapMode,
            System.Drawing.Rectangle pageModePrintArea,
            PageModePrintDirection pageModePrintDirection,
            int pageModeHorizontalPosition,
            int pageModeVerticalPosition,
            int recLineChars,
            int recLineHeight,
            int recLineSpacing,
            PrintRotation recRotationMode,
            Rotation rotateSpecial,
            PrinterColors RecCurrentCartridge,
            byte[] topLogo,
            byte[] bottomLogo)
        {
            CharacterSet = characterSet;
            MapCharacterSet = mapCharacterSet;
            MapMode = mapMode;
            PageModePrintArea = pageModePrintArea;
            PageModePrintDirection = pageModePrintDirection;
            PageModeHorizontalPosition = pageModeHorizontalPosition;
            PageModeVerticalPosition = pageModeVerticalPosition;
            this.RecCurrentCartridge = RecCurrentCartridge;
            RecLineChars = recLineChars;
            RecLineHeight = recLineHeight;
            RecLineSpacing = recLineSpacing;
            RecRotationMode = recRotationMode;
            RotateSpecial = rotateSpecial;
            TopLogo = topLogo;
            BottomLogo = bottomLogo;
        }

        /// <summary>
        /// Copies every setting from state and converts TopLogo and BottomLogo to bytes with the
        /// code page named by state.CharacterSet.
        /// </summary>
        public PrinterStateInfo(PrinterState state)
        {
            int codePage = state.CharacterSet;
            // 255 is replaced by the system default code page for the logo encoding only; the
            // stored CharacterSet keeps 255.
            if (codePage == 255)
            {
                codePage = System.Text.Encoding.Default.CodePage;
            }
            System.Text.Encoding recEncoding;
            // GetEncoding throws for a code page the platform does not support, and the catch then
            // falls back to the default code page, so the conversion still goes ahead.
            try
            {
                recEncoding = System.Text.Encoding.GetEncoding(codePage);

            }
            catch
            {
                recEncoding = System.Text.Encoding.GetEncoding(System.Text.Encoding.Default.CodePage);
            }
            // The original value is stored rather than codePage, so an input of 255 remains 255
            // here.
            CharacterSet = state.CharacterSet;
            MapCharacterSet = state.MapCharacterSet;
            MapMode = state.MapMode;
            PageModePrintArea = state.PageModePrintArea;
            PageModePrintDirection = state.PageModePrintDirection;
            PageModeHorizontalPosition = state.PageModeHorizontalPosition;
            PageModeVerticalPosition = state.PageModeVerticalPosition;
            RecCurrentCartridge = state.RecCurrentCartridge;
            RecLineChars = state.RecLineChars;
            RecLineHeight = state.RecLineHeight;
            RecLineSpacing = state.RecLineSpacing;
            RecRotationMode = state.RecRotationMode;
            RotateSpecial = state.RotateSpecial;
            // Each logo character becomes one or more bytes depending on recEncoding; a
            // single-byte code page gives exactly one byte per character.
            TopLogo = recEncoding.GetBytes(state.TopLogo);
            BottomLogo = recEncoding.GetBytes(state.BottomLogo);
        }

        /// <summary>
        /// Destructor
        /// </summary>
        ~PrinterStateInfo()
        {
        }

        /// <summary>
        /// CharacterSet
        /// </summary>
        public int CharacterSet;

        /// <summary>
        /// MapCharacterSet
        /// </summary>
        public bool MapCharacterSet;

        /// <summary>
        /// BottomLogo
        /// </summary>
        public byte[] BottomLogo;

        /// <summary>
        /// MapMode
        /// </summary>
        public MapMode MapMode;

        /// <summary>
        /// PageModeHorizontalPosition
        /// </summary>
        public int PageModeHorizontalPosition;

        /// <summary>
        /// PageModePrintArea
        /// </summary>
        public System.Drawing.Rectangle PageModePrintArea;

        /// <summary>
        /// PageModePrintDirection
        /// </summary>
        public PageModePrintDirection PageModePrintDirection;

        /// <summary>
        /// PageModeVerticalPosition
        /// </summary>
        public int PageModeVerticalPosition;

        /// <summary>
        /// RecCurrentCartridge
        /// </summary>
        public PrinterColors RecCurrentCartridge;

        /// <summary>
        /// RecLineChars
        /// </summary>
        public int RecLineChars;

        /// <summary>
        /// RecLineHeight
        /// </summary>
        public int RecLineHeight;

        /// <summary>
        /// RecLineSpacing
        /// </summary>
        public int RecLineSpacing;

        /// <summary>
        /// RecRotationMode
        /// </summary>
        public PrintRotation RecRotationMode;

        /// <summary>
        /// RotateSpecial
        /// </summary>
        public Rotation RotateSpecial;

        /// <summary>
        /// TopLogo
        /// </summary>
        public byte[] TopLogo;
    }
}
