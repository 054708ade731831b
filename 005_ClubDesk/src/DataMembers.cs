/*
 * Collects types shared across the program: small enums, icon glyph strings, and WinSCard P/Invoke
 * signatures with the structs they marshal. The smart-card calls follow the WinSCard order.
 * SCardEstablishContext fills a context handle, and SCardListReaders and SCardGetStatusChange use
 * it to find and watch readers. SCardConnect turns a reader name into a card handle for
 * SCardStatus, SCardTransmit and SCardDisconnect, and SCardReleaseContext ends the context. Each
 * call returns a uint status, where zero means success.
 */
using System;
using System.Runtime.InteropServices;

namespace Club_Desk
{
    /// <summary>
    /// Declared without explicit values, so Method is 0 and Error is 4; adding or moving a member
    /// renumbers those after it, which matters wherever a level is stored as a number or compared
    /// with &lt; or &gt;.
    /// </summary>
    public enum DebugLevel
    {
        Method, Info, Ui, Warn, Error
    }

    /// <summary>
    /// Valid is the first member and so the value of default(CheckinStatus); an unset status reads
    /// as Valid rather than as a failure.
    /// </summary>
    public enum CheckinStatus
    {
        Valid, NoSubscription, OpenBalance
    }

    /// <summary>
    /// Members run from MadeToOrder (0) to InStock (3) in declaration order, and
    /// default(ProductStatus) is MadeToOrder.
    /// </summary>
    public enum ProductStatus
    {
        MadeToOrder, OutOfStock, Low, InStock
    }

    /// <summary>
    /// Internal, unlike the public enums beside it, so it is usable only inside this assembly; None
    /// (0) is its default value.
    /// </summary>
    enum DayCloseAction
    {
        None, PrintA4, PrintTicket, Pdf
    }

    /// <summary>
    /// Holds no state of its own: callers own every context and card handle these calls return and
    /// must hand them back to SCardDisconnect and SCardReleaseContext.
    /// </summary>
    static class ValvozoSCardI2C
    {
        // Import necessary Windows API functions for smart card interaction
        [DllImport("WINSCARD", CallingConvention = CallingConvention.Winapi)]
        public static extern uint SCardEstablishContext(uint dwScope, uint pvReserved1, uint pvReserved2, ref uint phContext);

        /// <summary>
        /// On success hCard receives the card handle and dwActiveProtocol the protocol chosen from
        /// the dwPreferredProtocols mask; an SCARD_IO_REQUEST for SCardTransmit must describe that
        /// same protocol.
        /// </summary>
        [DllImport("WINSCARD", CallingConvention = CallingConvention.Winapi)]
        public static extern uint SCardConnect(uint hContext, string szReader, uint dwShareMode, uint dwPreferredProtocols, ref uint hCard, ref uint dwActiveProtocol);

        /// <summary>
        /// pcchReaderLen and pcbAtrLen go in as the capacity of the name and ATR buffers and come
        /// back as the lengths used; pbAtr is passed by ref to the first byte of the caller's
        /// array.
        /// </summary>
        [DllImport("WINSCARD", CallingConvention = CallingConvention.Winapi)]
        public static extern uint SCardStatus(uint hCard, string szReaderName, ref uint pcchReaderLen, ref uint pdwState, ref uint pdwProtocol, ref byte pbAtr, ref uint pcbAtrLen);

        /// <summary>
        /// SendBuff and RecvBuff are passed by ref to the first element of byte arrays; the native
        /// side reads SendBuffLen bytes and writes at most RecvBuffLen bytes, and RecvBuffLen comes
        /// back as the count actually received.
        /// </summary>
        [DllImport("winscard.dll", CharSet = CharSet.Auto)]
        public static extern uint SCardTransmit(uint hCard, ref SCARD_IO_REQUEST pioSendRequest, ref byte SendBuff, uint SendBuffLen, ref SCARD_IO_REQUEST pioRecvRequest, ref byte RecvBuff, ref uint RecvBuffLen);

        /// <summary>
        /// Card handles from SCardConnect are closed with SCardDisconnect before the context they
        /// came from is released here.
        /// </summary>
        [DllImport("WINSCARD", CallingConvention = CallingConvention.Winapi)]
        public static extern uint SCardReleaseContext(uint hContext);

        [DllImport("WINSCARD", CallingConvention = CallingConvention.Winapi)]
        public static extern uint SCardDisconnect(uint hCard, uint dwDisposition);

        // Additional functions for managing smart card readers
        [DllImport("WINSCARD", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Winapi)]
        public static extern uint SCardListReaders(uint hContext, byte[] mszGroups, byte[] mszReaders, ref uint pcchReaders);

        /// <summary>
        /// Blocks until an entry's state differs from its dwCurrentState or dwTimeout milliseconds
        /// pass, and cReaders must equal the array length. The array is marshalled in and out, so
        /// the new dwEventState values reach the caller, who copies them into dwCurrentState to
        /// wait for the next change.
        /// </summary>
        [DllImport("WINSCARD", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Winapi)]
        public static extern uint SCardGetStatusChange(uint hContext, uint dwTimeout, [In][Out] SCARD_READERSTATE[] rgReaderStates, uint cReaders);

        // Constants
        public const uint ScopeSystem = 2;
        /// <summary>
        /// Used as dwCurrentState when nothing is known yet, which makes SCardGetStatusChange
        /// report the current state at once.
        /// </summary>
        public const uint StateUnaware = 0x00000000;
        /// <summary>
        /// These state values are bit flags tested with &amp; against dwEventState: for 0x22, 0x22
        /// &amp; 0x20 is nonzero, so StatePresent is set, while 0x22 &amp; 0x10 is 0, so StateEmpty
        /// is clear.
        /// </summary>
        public const uint StateEmpty = 0x00000010;
        public const uint StatePresent = 0x00000020;
        public const uint StateUnknown = 0x00000004;
        public const uint StateUnavailable = 0x00000008;
    }

    /// <summary>
    /// dwProtocol must match the active protocol from SCardConnect, and cbPciLength holds the
    /// structure's size, 8 bytes for these two ints.
    /// </summary>
    public struct SCARD_IO_REQUEST
    {
        public int dwProtocol;
        public int cbPciLength;
    }

    // Smart card reader state structure for querying reader statuses
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct SCARD_READERSTATE
    {
        /// <summary>
        /// Marshalled as a pointer to an ANSI string, matching the CharSet.Ansi entry points; the
        /// name must be one that SCardListReaders returned.
        /// </summary>
        [MarshalAs(UnmanagedType.LPStr)]
        public string szReader;
        public IntPtr pvUserData;
        /// <summary>
        /// dwCurrentState is what the caller last saw; dwEventState is what the call found, and
        /// cbAtr counts the valid bytes in rgbAtr.
        /// </summary>
        public uint dwCurrentState;
        public uint dwEventState;
        public uint cbAtr;
        /// <summary>
        /// A fixed 36-byte inline array, so the managed struct keeps the native SCARD_READERSTATE
        /// layout.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 36)]
        public byte[] rgbAtr;
    }

    /// <summary>
    /// Each constant is one UTF-16 character in the private-use range U+E000 to U+F8FF, so it shows
    /// as an icon only in a font that maps those code points. As const fields, the values are
    /// compiled into every place that uses them.
    /// </summary>
    public static class Icons
    {
        public const string AccountBalanceWallet = "\uE850";

        public const string FiberNew = "\uE05E";
        public const string Skillet = "\uF543";
        public const string RoomService = "\uEB49";
        public const string HourglassTop = "\uEA5B";
        public const string FilterAltOff = "\uEB32";
        public const string Block = "\uF08C";
        public const string CurrencyExchange = "\uEB70";

        public const string Inbox = "\uE156";
        public const string PlayCircle = "\uE1C4";
        public const string AddCard = "\uEB86";
        public const string MoneyOff = "\uF038";
        public const string StopCircle = "\uEF71";

        public const string Cable = "\uEFE6";
        public const string Usb = "\uE1E0";
        public const string Add = "\uE145";

        public const string Dialpad = "\uE0BC";

        public const string Password = "\uF042";
        public const string PowerSettingsNew = "\uF8C7";

        public const string AddCircle = "\uE990";
        public const string AddShoppingCart = "\uE854";
        public const string ArrowBack = "\uE5C4";
        public const string ArrowBackIosNew = "\uE2EA";
        public const string ArrowDropDown = "\uE5C5";
        public const string ArrowForward = "\uE5C8";
        public const string Article = "\uEF87";
        public const string AttachMoney = "\uE227";
        public const string Backspace = "\uE14A";
        public const string Badge = "\uEA67";
        public const string BarcodeScanner = "\uE70C";
        public const string BugReport = "\uE868";
        public const string PushPin = "\uF10D";
        public const string VerticalAlignTop = "\uE25A";
        public const string Blender = "\uEFE3";
        public const string Bookmark = "\uE8E7";
        public const string CallSplit = "\uE0B6";
        public const string CardGiftcard = "\uE8F6";
        public const string Category = "\uE72C";
        public const string Check = "\uE668";
        public const string CheckCircle = "\uF0BE";
        public const string Checkroom = "\uF19E";
        public const string ChevronLeft = "\uE5CB";
        public const string ChevronRight = "\uE5CC";
        public const string Close = "\uE5CD";
        public const string Coffee = "\uEFEF";
        public const string Contactless = "\uEA71";
        public const string ContentCopy = "\uE14D";
        public const string Concierge = "\uF561";
        public const string ConfirmationNumber = "\uE638";
        public const string Cookie = "\uEAAC";
        public const string CreditCard = "\uE8A1";
        public const string HowToReg = "\uE174";

        public const string DarkMode = "\uE51C";
        public const string DashboardCustomize = "\uE99B";
        public const string Deck = "\uEA42";
        public const string Delete = "\uE92E";
        public const string DeleteSweep = "\uE16C";
        public const string Description = "\uE873";
        public const string DoNotDisturbOn = "\uF08F";
        public const string DoneAll = "\uE877";
        public const string DragHandle = "\uE25D";
        public const string DragIndicator = "\uE945";

        public const string Edit = "\uF097";
        public const string Error = "\uF8B6";
        public const string Euro = "\uEA15";
        public const string EuroSymbol = "\uE926";
        public const string EventSeat = "\uE903";
        public const string ExpandLess = "\uE5CE";
        public const string ExpandMore = "\uE5CF";
        public const string FilterList = "\uE152";
        public const string FitnessCenter = "\uEB43";
        public const string Fullscreen = "\uE5D0";
        public const string FullscreenExit = "\uE5D1";
        public const string GridView = "\uE9B0";
        public const string Group = "\uEA21";
        public const string Groups = "\uF233";
        public const string HideImage = "\uF022";
        public const string Icecream = "\uEA69";
        public const string Image = "\uE3F4";
        public const string Cloud = "\uF15C";
        public const string Help = "\uE8FD";
        public const string Signature = "\uF74C";
        public const string Sms = "\uE625";

        public const string Info = "\uE88E";
        public const string Tv = "\uE63B";
        public const string Inventory2 = "\uE1A1";

        public const string Keyboard = "\uE312";
        public const string KeyboardArrowDown = "\uE313";
        public const string KeyboardArrowUp = "\uE316";

        public const string LightMode = "\uE518";
        public const string Liquor = "\uEA60";
        public const string LocalAtm = "\uE53E";
        public const string LocalBar = "\uE540";
        public const string LocalCafe = "\uEB44";
        public const string LocalDrink = "\uE544";
        public const string LocalParking = "\uE54F";
        public const string Login = "\uEA77";
        public const string Logout = "\uE9BA";
        public const string LunchDining = "\uEA61";
        public const string CalendarMonth = "\uEBCC";
        public const string Lock = "\uE897";
        public const string LockOpen = "\uE898";

        public const string Mail = "\uE158";
        public const string Medication = "\uF033";
        public const string Money = "\uE57D";
        public const string MoreHoriz = "\uE5D3";
        public const string MoreVert = "\uE5D4";

        public const string Nfc = "\uE1BB";
        public const string NoPhotography = "\uF1A8";
        public const string Nutrition = "\uE110";

        public const string OpenInFull = "\uF1CE";

        public const string Park = "\uEA63";
        public const string PauseCircle = "\uE1A2";
        public const string Payments = "\uEF63";
        public const string Percent = "\uEB58";
        public const string Person = "\uF0D3";
        public const string PersonAdd = "\uEA4D";
        public const string PointOfSale = "\uF17E";
        public const string Smartphone = "\uE32C";
        public const string PostAdd = "\uEA20";
        public const string PriceChange = "\uF04A";
        public const string AddPhotoAlternate = "\uE43E";
        public const string PlaylistAdd = "\uE03B";
        public const string Print = "\uE8AD";

        public const string QrCodeScanner = "\uF206";

        public const string ReceiptLong = "\uEF6E";
        /// <summary>
        /// Redeem and CardGiftcard hold the same character, so both names render the same glyph.
        /// </summary>
        public const string Redeem = "\uE8F6";
        public const string Redo = "\uE15A";
        public const string RotateLeft = "\uE419";
        public const string RotateRight = "\uE41A";
        public const string Refresh = "\uE5D5";
        public const string Remove = "\uE15B";
        public const string RemoveShoppingCart = "\uE928";
        public const string Restaurant = "\uE56C";

        public const string Save = "\uE161";
        public const string Savings = "\uE2EB";
        public const string Schedule = "\uEFD6";
        public const string Search = "\uEF7A";
        public const string Sell = "\uF05B";
        public const string Settings = "\uE8B8";
        public const string ShoppingBag = "\uF1CC";
        public const string ShoppingCart = "\uE8CC";
        public const string Splitscreen = "\uF06D";
        public const string SportsBar = "\uF1F3";
        public const string Star = "\uF09A";
        public const string Storefront = "\uEA12";

        public const string TableBar = "\uEAD2";
        public const string TableRestaurant = "\uEAC6";
        public const string Tune = "\uE429";

        public const string Undo = "\uE166";

        public const string ViewKanban = "\uEB7F";
        public const string ViewList = "\uE8EF";
        public const string Warning = "\uF083";
    }

    /// <summary>
    /// Sequential layout keeps Paid before Brand in any marshalled form. When marshalled, bool
    /// defaults to a 4-byte Win32 BOOL and string to a pointer rather than inline text.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    struct TerminalResult
    {
        public bool Paid;
        public string Brand;
    }

    public enum NumPadMode
    {
        Amount,      // Varsayılan: tutar
        Percent,     // Yüzde
        Quantity     // Adet
    }

    //  Aynı ekranı yeniden yüklenebilir hale getirme
    public interface IReloadableScreen
    {
        /// <summary>
        /// The method takes no arguments and returns nothing, so each implementer decides what a
        /// reload re-reads.
        /// </summary>
        void Reload();
    }

    /// <summary>
    /// Failed is member 0, so default(PdfOutcome) and any unset outcome read as Failed, not as
    /// Printed or Opened.
    /// </summary>
    enum PdfOutcome { Failed, Printed, Opened }
}
