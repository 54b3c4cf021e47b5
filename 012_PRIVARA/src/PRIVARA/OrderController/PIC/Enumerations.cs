/*
 * Defines integer codes for a printer-driver settings interface: setting values, item and string
 * IDs, error codes and bit masks. Many types reserve -1 for a member named Current, and sometimes
 * for All too. Several names are aliases that sit on one number. Some types hold single bits that
 * combine by OR. The same member names recur across types with different numbers, so values cannot
 * be carried from one type to another by a cast.
 */
using System;

namespace PRIVARA.OrderController.PIC
{
    /// <summary>
    /// Values start at 1, so default(ABWPColorToning), which is 0, names no member; the same holds
    /// for every type here without a zero member.
    /// </summary>
    public enum ABWPColorToning
    {
        FineAdjust = 1,
        Neutral = 2,
        Cool = 3,
        Warm = 4,
        Sepia = 5,
    }

    public enum ABWPHighlightPointShift
    {
        OFF = 1,
        Auto = 2,
        Full = 3,
    }

    public enum ABWPTone
    {
        Light = 1,
        Normal = 2,
        Dark = 3,
        Darker = 4,
        Darkest = 5,
    }

    /// <summary>
    /// Only the -1 sentinel is named; any other number cast to this type has no name.
    /// </summary>
    public enum AdjustNoMargins
    {
        Current = -1,
    }

    /// <summary>
    /// Backprint options.
    /// </summary>
    [Flags]
    public enum BackPrintOption
    {
        /// <summary>
        /// Each member is its own bit, so options combine by OR: Enabled | Date | Name is 1 + 4 +
        /// 16 = 21, and (value &amp; Date) != 0 tests a single option.
        /// </summary>
        Enabled = 1,
        Time = 2,
        Date = 4,
        Num = 8,
        Name = 16,
    }

    /// <summary>
    /// The sub-IDs 2, 4 and 8 are single bits, but without a Flags attribute a combination such as
    /// 6 prints as a number.
    /// </summary>
    public enum BackPrintSubID
    {
        SetData = 2,
        GetData = 4,
        SetDevMode = 8,
    }

    /// <summary>
    /// Current is -1 while the explicit states start at 1, so 0 is neither OFF nor ON.
    /// </summary>
    public enum BiDirectional
    {
        Current = -1,
        OFF = 1,
        ON = 2,
    }

    /// <summary>
    /// Media result values.
    /// </summary>
    public enum Borderless
    {
        // Returns value 1 if Media supports borders only.
        // Returns value 2 if Media supports borderless only or borders and borderless.
        Borders = 1, 
        Borderless = 2,
    }

    public enum ColorManagement
    {
        Current = -1,
        Driver = 1,
        None = 2,
        PIM = 3,
        APF_STD = 4,
        DriverAPFOff = 5,
    }

    public enum ColorManagementEx
    {
        /// <summary>
        /// Values are not in declaration order: DCMAuto is 5 and DCMAPF is 4, so Enum.GetValues
        /// returns DCMAPF before DCMAuto.
        /// </summary>
        Current = -1,
        DCMDefault = 1,
        DCMNone = 2,
        PIMLUT = 3,
        DCMAuto = 5,
        DCMAPF = 4,
        APFLUT = 6,
        AdobeRGB = 7,
        DCMEC = 8,
        ECLUT = 9,
        APFFilm = 10,
        /// <summary>
        /// The application's ICC profile on 24-bit data; the driver adds no colour management.
        /// </summary>
        CM_24BIT = 11,
        /// <summary>
        /// SELECT_ICC_PROFILE equals CM_24BIT (11) and OFF equals DCMNone (2), so either name of a
        /// pair compares equal, and ToString of those numbers may give either name.
        /// </summary>
        SELECT_ICC_PROFILE = CM_24BIT,
        OFF = DCMNone,
    }

    public enum ColorSpace
    {
        NA = 1,
        None = 2,
        sRGB = 3,
        eRGB = 4,
        APFRGB = 5,
    }

    /// <summary>
    /// Shares the numbers 1 to 9, 11 to 13, the 50s, 70 and the 90s with PresetKey, but
    /// ColorManagement is 22 here and 14 in PresetKey, and 10 is unused here, so keys do not
    /// convert by cast.
    /// </summary>
    public enum CustomMediaKey
    {
        Name = 1,
        Description = 2,
        CreateTime = 3,
        Media = 4,
        Color = 5,
        Quality = 6,
        MicroWeave = 7,
        MicroWeaveS = 8,
        Bid = 9,
        Smoothing = 11,
        EdgeSmoothing = 12,
        GlossOptimizer = 13,
        Duty = 14,
        DryTime = 15,
        FeedAdjustment = 16,
        PaperSuction = 17,
        PaperThickness = 18,
        CuttingAdjustment = 19,
        PlatenGap = 20,
        RollerType = 21,
        ColorManagement = 22,
        RollTension = 23,
        ManualGamma = 50,
        ManualIntent = 51,
        ManualState = 52,
        APFTone = 70,
        ABWPColorToning = 90,
        ABWPTone = 91,
        ABWPHighlightPointShift = 92,
    }

    public enum CuttingAdjustment
    {
        /// <summary>
        /// Standard is 0, the type's default, so an unset field reads as Standard; DryTime,
        /// FeedAdjustment and PaperSuction use the same 0-based layout.
        /// </summary>
        Standard = 0,
        Thin = 1,
        ThickFast = 2,
        ThickSlow = 3,
    }

    /// <summary>
    /// A non-zero result is not by itself an error: Adjusted is 1 and ErrorOccurred is 2.
    /// </summary>
    public enum DataResult
    {
        Succeeded = 0,
        Adjusted = 1,
        ErrorOccurred = 2,
    }

    public enum DialogResult
    {
        OK = 1,
        Cancel = 2,
    }

    /// <summary>
    /// Dialog options
    /// </summary>
    public enum DialogType
    {
        Basic = 1,
        Advance = 2,
        Utilities = 3,
        ABWP = 4,
        /// <summary>
        /// KdtPreferences is an alias of Basic (1), not a fifth dialog.
        /// </summary>
        KdtPreferences = Basic,
    }

    public enum DoubleSidedMode
    {
        Single = 1,
        DoubleSidedPlain = 2,
        DoubleSidedPostcard = 3,
    }

    public enum DoubleSidedTarget
    {
        Front = 1,
        Back =2,
    }

    public enum DoubleSidedUnit
    {
        OFF = 1,
        ON = 2,
    }

    public enum DryTime
    {
        Standard = 0,
        Minus1 = 1,
        Minus2 = 2,
        Minus3 = 3,
        Minus4 = 4,
    }

    public enum Error
    {
        None = 0,
        /// <summary>
        /// Six names share 0, so all of them compare equal and ToString of 0 may give any of them;
        /// InvalidParameter likewise equals Parameter (5).
        /// </summary>
        NONE = None,
        SUCCEEDED = None,
        Success = None,
        ERROR_OK = None,
        EPSN_SUCCESS = None,
        FileOpen = 1,
        FileInfo = 2,
        FileAccess = 3,
        Memory = 4,
        Parameter = 5,
        InvalidParameter = Parameter,
        Data = 6,
        Buffer = 7,
        NotInitialized = 8,
        DriverLoad = 9,
        DriverAccess = 10,
        NotSupported = 11,
        NotFound = 12,
        PrinterNotSupported = 13,
        UnSupportedVersion = 14,
        RangeFull = 15,
        PrinterChanged = 16,
        Ver2NotInstalled = 17,
        AlreadyExists = 18,
        NoDoubleSideUnit = 19,
        ArchitectureNotSupported = 20,
        NotReceived = 21,
        DriverBusy = 22,
        /// <summary>
        /// PresetDataFile (90) and Any (100) stand outside the run from 1 to 22.
        /// </summary>
        PresetDataFile = 90,
        Any = 100,
        /// <summary>
        /// These are the only negative codes, so a test such as code &gt; 0 for failure does not
        /// catch them.
        /// </summary>
        FunctionNotSupported = -1,
        PrinterNotOpened = -2,
    }

    public enum ExItemID
    {
        ColorManagementEx = 1, 
        Source = 2, 
        Margins = 3, 
        SourceOption = 4, 
        Page = 5, 
        Ink = 6, 
        Media = 7, 
        Quality = 8, 
        ColorManagement = 9, 
        RollAutocut = 10, 
        AdjustNoMargins = 11, 
        Multipage = 12, 
        MultipageOption = 13, 
        TrimMode = 14, 
        /// <summary>
        /// The ID_EXTEND_ITEM_ names repeat IDs 1 to 14 under a second spelling and add no new IDs.
        /// </summary>
        ID_EXTEND_ITEM_COLOR_MANAGEMENT_EX = ColorManagementEx,
        ID_EXTEND_ITEM_SOURCE = Source,
        ID_EXTEND_ITEM_MARGINS = Margins,
        ID_EXTEND_ITEM_SOURCE_OPTION = SourceOption,
        ID_EXTEND_ITEM_PAGE = Page,
        ID_EXTEND_ITEM_INK = Ink,
        ID_EXTEND_ITEM_MEDIA = Media,
        ID_EXTEND_ITEM_QUALITY = Quality,
        ID_EXTEND_ITEM_COLOR_MANAGEMENT = ColorManagement,
        ID_EXTEND_ITEM_ROLL_AUTOCUT = RollAutocut,
        ID_EXTEND_ITEM_ADJUST_NO_MARGINS = AdjustNoMargins,
        ID_EXTEND_ITEM_MULTIPAGE = Multipage,
        ID_EXTEND_ITEM_MULTIPAGE_OPTION = MultipageOption,
        ID_EXTEND_ITEM_TRIM_MODE = TrimMode,
        /// <summary>
        /// From here the IDs sit in blocks: 40 to 48, 50 to 52, 70 to 72 and 90 to 92, then steps
        /// of 20 from 110 to 270.
        /// </summary>
        Duty = 40, 
        DryTime = 41, 
        FeedAdjustment = 42, 
        PaperSuction = 43, 
        PaperThickness = 44, 
        CuttingAdjustment = 45, 
        PlatenGap = 46, 
        RollerType = 47, 
        RollTension = 48, 
        ABWPColorToning = 50, 
        ABWPTone = 51, 
        ABWPHighlightPointShift = 52, 
        RollAutoRotate = 70, 
        RollPageLine = 72, 
        DoubleSidedMode = 90, 
        DoubleSidedTarget = 91, 
        DoubleSidedUnit = 92, 
        OrientationLandscapeRot = 110,
        PrintGamma = 130,
        DetailQuality = 150,
        Borderless = 170,
        PrintPreview = 190,
        RedEyeReduction = 210,
        Language = 230,
        STMValid = 250,
        FaceDownPrint = 270,
        /// <summary>
        /// Declared last, but its value 71 falls between RollAutoRotate (70) and RollPageLine (72).
        /// </summary>
        RollAutoRotateWidth = 71,
    }

    public enum Extension
    {
        Not = 1,
        eRGB = 2,
        Full = 3,
    }

    public enum FaceDownPrint
    {
        OFF = 1,
        ON = 2,
    }

    public enum FeedAdjustment
    {
        Standard = 0,
        Minus1 = 1,
        Minus2 = 2,
        Minus3 = 3,
        Minus4 = 4,
    }

    public enum GetPath
    {
        ExtModule = 1,
        APFResource = 2,
        EBAPIModule = 3,
        STMModule = 4,
        /// <summary>
        /// Printer is an alias of STMModule (4), so requests for either name pass the same number.
        /// </summary>
        Printer = STMModule
    }

    /// <summary>
    /// Ability to get driver version.
    /// </summary>
    public enum GetVersion
    {
        Driver = 1,
        DiskRev = 2
    }

    public enum Group
    {
        PostCard = 1,
        A4Document = 2,
        Photo = 3,
        CD = 4,
        SpecialUse1 = 1000,
        SpecialUse2 = 1001,
        TopSpeed = 10000,
        /// <summary>
        /// All is -1, which Enum.GetValues orders after every positive member because it sorts by
        /// the unsigned bit pattern.
        /// </summary>
        All = -1
    }

    public enum ICType
    {
        Other = 1,
        CSIC = 2
    }

    public enum IccProfile
    {
        NonICCProfile = 0,
        ICCMediaProfile = 1, 
        /// <summary>
        /// Dll and ICCMediaProfile are both 1.
        /// </summary>
        Dll = ICCMediaProfile,
    }

    public enum ImportMode
    {
        Import = 1,
        Skip = 2
    }

    public enum ImportResult
    {
        Imported = 1,
        Skipped = 2
    }

    public enum Ink
    {
        Current = -1,
        Color = 1,
        Black = 2,
        ABWP = 4,
        /// <summary>
        /// Default (3) is declared after ABWP (4), and All repeats Current's -1, so a value of -1
        /// cannot say which of the two was meant.
        /// </summary>
        Default = 3,
        All = -1
    }

    public enum InkCartridgeColorBit : long
    {
        /// <summary>
        /// Backed by long, and each member other than Unknown is one bit, so colours combine by OR:
        /// Black | Cyan | Yellow is 1 + 2 + 8 = 11. Without a Flags attribute, ToString of such a
        /// mask prints the number.
        /// </summary>
        Unknown =0u,/* ( 0x00u)*/
        Black = 1u,/*( 0x0001u) */
        Cyan = 2u,/* ( 0x0002u)*/
        Magenta = 4u,/*( 0x0004u) */
        Yellow = 8u,/*( 0x0008u), */
        LightCyan = 16u,/*( 0x0010u), */
        LightMagenta = 32u,/*( 0x0020u), */
        DarkYellow = 64u,/*( 0x0040u), */
        LightBlack = 128u,/*( 0x0080u), */
        MatteBlack = 256u,/*( 0x0100u), */
        Red = 512u,/*( 0x0200u), */
        Blue = 1024u,/*( 0x0400u), */
        Clear = 2048u,/*( 0x0800u), */
        LightLightBlack = 4096u,/*( 0x1000u), */
        /// <summary>
        /// AllColor is bit 31 (2147483648), which fits in long but is above int.MaxValue, so an
        /// unchecked cast to int gives a negative number.
        /// </summary>
        AllColor = 2147483648u/*( 0x80000000u), */
    }

    public enum InkCartridgeCondition
    {
        NoError = 1,
        InkLow = 2,
        ReplaceCartridge = 3,
        NotSet = 4,
        ReadWriteError = 5,
        CartridgeIn = 6
    }

    public enum InkCartridgeGenuine
    {
        Other = 1,
        EPSON = 2
    }

    public enum InkCartridgeValue
    {
        /// <summary>
        /// The only two negative members, NA (-2) and Unknown (-1), sit below String (1), the only
        /// positive one.
        /// </summary>
        NA = -2,
        Unknown = -1,
        String = 1
    }

    /// <summary>
    /// Available InkSets
    /// </summary>
    public enum InkSet
    {
        /// <summary>
        /// NonInkSetChange is 0, so a default InkSet reads as NonInkSetChange.
        /// </summary>
        NonInkSetChange = 0,
        InkSetManual = 1,
        InkSetAutoByMedia = 2,
    }

    [Flags]
    public enum InternalVersion
    {
        /// <summary>
        /// Single bits that OR together: ColorManagementEx | UserdefinedPage is 2 + 16 = 18.
        /// PIC_VERSION_PIC2 is an alias of PrinterSpecifies (8), not a new bit.
        /// </summary>
        NoExtension = 1,
        ColorManagementEx = 2,
        APFColorSpace = 4,
        PrinterSpecifies = 8,
        UserdefinedPage = 16,
        FactoryOpen = 32,
        GetDriversQuality = 64,
        KeepCurrent = 128,
        PIC_VERSION_PIC2 = PrinterSpecifies,
    }

    public enum ItemSupportAsExtendedOutput
    {
        Supported = 1,
        NotSupported = 2
    }

    public enum ListResult
    {
        Exist = 1,
        NotExist = 2,
    }

    public enum Margins
    {
        Current = -1,
        Exist = 1,
        NotExist = 2,
        /// <summary>
        /// All repeats Current's -1, and NoMargins repeats NotExist's 2.
        /// </summary>
        All = -1,
        NoMargins = NotExist
    }

    /// <summary>
    /// Values for Media selection
    /// </summary>
    public enum Media
    {
        Current = -1,
        /// <summary>
        /// Plain (1) and OHP (2) are the only small codes; the rest are sparse codes from 258
        /// upward, declared out of numeric order, so the values cannot serve as an array index.
        /// </summary>
        Plain = 1,
        Inkjet = 260,
        Inkjet2 = 264,
        Photo = 258,
        Glossy = 272,
        Matte = 271,
        GlossyFilm = 259,
        MC_Glossy = 273,
        MC_SemiGlossy = 275,
        MC_Matte = 274,
        MC_WaterColor = 276,
        CDR = 283,
        MatteBoad = 285,
        Iron = 266,
        OHP = 2,
        EPP = 317,
        ESF = 318,
        InkjetPostCard = 319,
        RecycledPostCard = 320,
        ERC = 325,
        EPM = 326,
        EPM_P = 327,
        EPW_P = 328,
        ERC_SILK = 329,
        HighQuality = 335,
        CDR_PhotoBlack = 385,
        CDR_HQPhotoBlack = 386,
        SureLabProPaperGlossy = 700,
        SureLabProPaperLuster = 701,
        SureLabProPaperMatte = 702,
        SureLabProPaperGlossy_EAI = 703,
        SureLabProPaperLuster_EAI = 704,
        /// <summary>
        /// Glossy roll papers of the dry-lab printer, next to its user media 720 to 735.
        /// </summary>
        PhotoPaperW102 = 705,
        PhotoPaperGloss126 = 706,
        PhotoPaperGloss153 = 707,
    }

    /// <summary>
    /// Kinds of the media ICC profile names in a StringType's lValue1.
    /// </summary>
    public enum MediaICCProfileID
    {
        SupportICCProfileEx_24Bit = 1,
    }

    public enum MonitorID
    {
        Local = 1,
        Network = 2
    }

    public enum MultiPageOptPoster
    {
        /// <summary>
        /// Sixteen single bits, one per panel, with no Flags attribute: Panel1 | Panel4 is 1 + 8 =
        /// 9, and all sixteen panels together make 65535.
        /// </summary>
        Panel1 = 1,
        Panel2 = 2,
        Panel3 = 4,
        Panel4 = 8,
        Panel5 = 16,
        Panel6 = 32,
        Panel7 = 64,
        Panel8 = 128,
        Panel9 = 256,
        Panel10 = 512,
        Panel11 = 1024,
        Panel12 = 2048,
        Panel13 = 4096,
        Panel14 = 8192,
        Panel15 = 16384,
        Panel16 = 32768
    }

    public enum Multipage
    {
        Current = -1,
        None = 1,
        Poster2x2 = 2,
        Poster3x3 = 3,
        Poster4x4 = 4,
        Poster2x1 = 5
    }

    public enum MultipageOption
    {
        Current = -1,
        GuideNone = 1,
        GuideLine = 2,
        GuideMark = 3
    }

    public enum OptInkSet
    {
        PhotoBlack = 1,
        MatteBlack = 2
    }

    public enum Orientation
    {
        Current = -1,
        Portrait = 1,
        Landscape = 2
    }

    public enum OrientationLandscapeRot
    {
        None = 1,
        Rot180 = 2
    }

    public enum PIMPrintable
    {
        Current = -1,
        /// <summary>
        /// OFF is 0 and ON is 1 here, unlike BiDirectional or PrintPreview, where OFF is 1 and ON
        /// is 2, so such values do not convert between those types by cast.
        /// </summary>
        OFF = 0,
        ON = 1
    }

    public enum PIMSupport
    {
        Disable = 0,
        Enable = 1
    }

    /// <summary>
    /// Values for Page selection
    /// </summary>
    public enum Page
    {
        Current = -1,
        JP_Postcard = 263,
        JP_Postcard_BIJ = 43,
        A6 = 260,
        Postcard = 269,
        A4 = 9,
        A3 = 8,
        A3N = 258,
        Panoramic = 270,
        Letter = 1,
        Inch_5x8 = 267,
        L2 = 284,
        mm_100x150 = 278,
        L = 281,
        Inch_4x6NP = 285,
        Inch_8x10 = 268,
        Inch_10x12 = 305,
        Inch_11x14 = 286,
        Inch_11x17 = 262,
        BussinessCard1 = 282,     
        BussinessCard2 = 298,
        Wallet = 297,
        JP_Postcard_DBL = 264,
        /// <summary>
        /// Page codes are sparse and not in numeric order, from 1 for Letter up to 768.
        /// </summary>
        UserDefined_Temp = 256,
        UserDefined_Named = 768,
        mm_102x203 = 700,
        mm_203x305 = 701,
        mm_254x366 = 702,
        mm_305x457 = 703,
        /// <summary>
        /// All repeats Current (-1), and PaperSizeInch is an alias of UserDefined_Temp (256), not a
        /// separate size.
        /// </summary>
        All = -1,
        PaperSizeInch = UserDefined_Temp
    }

    public enum PaperSuction
    {
        Standard = 0,
        Minus1 = 1,
        Minus2 = 2,
        Minus3 = 3,
        Minus4 = 4
    }

    public enum ParamStringID
    {
        InkName = 1
    }

    public enum PlatenGap
    {
        /// <summary>
        /// Auto is 0, the type's default; the named gaps run from 1 for Wider to 4 for Narrow.
        /// </summary>
        Auto = 0,
        Wider = 1,
        Wide = 2,
        Standard = 3,
        Narrow = 4
    }

    public enum PresetKey
    {
        Name = 1,
        Description = 2,
        CreateTime = 3,
        Media = 4,
        Color = 5,
        Quality = 6,
        MicroWeave = 7,
        MicroWeaveS = 8,
        Bid = 9,
        /// <summary>
        /// MirrorImg (10), together with Source, Page and Orientation (15 to 17), exists only in
        /// PresetKey.
        /// </summary>
        MirrorImg = 10,
        Smoothing = 11,
        EdgeSmoothing = 12,
        GlossOptimizer = 13,
        ColorManagement = 14,
        Source = 15,
        Page = 16,
        Orientation = 17,
        ManualGamma = 50,
        ManualIntent = 51,
        ManualState = 52,
        APFTone = 70,
        ABWPColorToning = 90,
        ABWPTone = 91,
        ABWPHighlightPointShift = 92,
    }

    public enum PresetPostcardID
    {
        AddressMono = 1,
        AddressColor = 2,
        AddressIJPIllust = 3,
        AddressIJPPhoto = 4,
    }

    public enum PrintGamma
    {
        /// <summary>
        /// Only these two negative members are named; a positive value cast to this type has no
        /// name.
        /// </summary>
        None = -1, 
        ICM = -2, 
    }

    public enum PrintPreview
    {
        OFF = 1,
        ON = 2
    }

    public enum PrinterType
    {
        Inkjet = 1,
        LFP = 2,
        Laser = 3,
        DyeSublimation = 4,
        Other = 99,
        /// <summary>
        /// kPrinterTypePCr is an alias of Inkjet (1), and Other (99) lies outside the run from 1 to
        /// 4.
        /// </summary>
        kPrinterTypePCr = Inkjet,
    }

    public enum Quality
    {
        /// <summary>
        /// Detail is -1 here but 1 in QualityUI, so the same name carries different numbers in the
        /// two types.
        /// </summary>
        Detail = -1,
        Low = 1,
        Standard = 2,
        High = 3
    }

    public enum QualityUI
    {
        Detail = 1,
        Speed = 2,
        Quality = 3,
    }

    public enum RangeType
    {
        Combination = 0,
        Direct = 1,
    }

    public enum RedEyeReduction
    {
        OFF = 1, 
        ON = 2, 
    }

    public enum RollAutoRotate
    {
        OFF = 1,
        ON = 2
    }

    /// <summary>
    /// Sets roll paper role length/termination just an UI/printer.
    /// </summary>
    public enum RollAutocut
    {
        /// <summary>
        /// RollLength has the same names and numbers, so a cast between the two keeps the member
        /// name.
        /// </summary>
        Current = -1,
        OFF = 1,
        One = 2,
        Two = 3,
        OneTearOff = 4,
        TwoTearOff = 5,
        Normal = 6
    }

    /// <summary>
    /// UI termination values.
    /// </summary>
    public enum RollLength
    {
        Current = -1,
        OFF = 1,
        One = 2,
        Two = 3,
        OneTearOff = 4,
        TwoTearOff = 5,
        Normal = 6
    }

    public enum RollPageLine
    {
        OFF =1, 
        ON =2,
    }

    public enum RollTension
    {
        /// <summary>
        /// Auto is 0, the type's default value.
        /// </summary>
        Auto = 0,
        Normal = 1, 
        High = 2, 
        ExHigh = 3, 
    }

    /// <summary>
    /// Values that represent different types of rollers for
    /// some inkjet printers.
    /// </summary>
    public enum RollerType
    {
        Standard = 0,
        StarwheelSheet = 1,
        StarwheelRollCurled = 2,
        NoRollerRollNormal = 3,
    }

    public enum STMValid
    {
        /// <summary>
        /// OFF is 0 and ON is 1, the same layout as PIMPrintable.
        /// </summary>
        OFF = 0,
        ON = 1
    }

    public enum Source
    {
        Current = -1,
        Upper = 1,
        /// <summary>
        /// OnlyOne shares 1 with Upper, so ToString of 1 may give either name.
        /// </summary>
        OnlyOne = 1,
        Lower = 2,
        Middle = 3,
        Manual = 4,
        Envelope = 5,
        EnvManual = 6,
        Auto = 7,
        Tractor = 8,
        SmallFmt = 9,
        LargeFmt = 10,
        LargeCapacity = 11,
        Cassette = 14,
        FormSource = 15,
        RollBanner = 256,       
        RollBannerBL = 257,     
        PaperTrayBL = 258,      
        AutoBL = 259,           
        SheetBL = 264,                  
        ManualRear = 273,       
        ManualRearBL = 274,     
        ManualFrontThick = 279, 
        ManualFrontFineArt = 284,
        ManualFrontFineArtBL = 285,
        Roll = 530, 
        RollBL = 531,
    }

    /// <summary>
    /// Source setting values.
    /// </summary>
    public enum SourceOption
    {
        Current = -1,
        Standard = 1,
        BottomMax = 2,
    }

    [Flags]
    public enum SourceType
    {
        /// <summary>
        /// Single bits: CutPaper | FourSideMargins is 1 + 4 = 5, and each bit is tested with
        /// HasFlag or &amp;.
        /// </summary>
        CutPaper = 1,
        RollPaper = 2,
        FourSideMargins = 4,
        TwoSideMargins = 8,
    }

    /// <summary>
    /// Values for additional printer functions.
    /// </summary>
    public enum SpecifiedFunctionID
    {
        ItemSupportAsExtended = 1,
        SupportCheckIF = 2,
        BackPrint = 2000,
    }

    public enum StatusGenuineCheckMode
    {
        /// <summary>
        /// Status (2) is declared before Command (1); only the numbers matter.
        /// </summary>
        Status = 2,
        Command = 1,
    }

    /// <summary>
    /// 取得パラメータID
    /// </summary>
    public enum StringID
    {
        /// <summary>
        /// These IDs differ from the ExItemID numbers for the same names; for example,
        /// ABWPColorToning is 2 here and 50 there.
        /// </summary>
        GetPath = 1,
        ABWPColorToning = 2,
        ABWPTone = 3,
        ABWPHighlightPointShift = 4,
        RollAutoRotateWidth = 5,
        GetVersion = 6,
        DetailQuality = 7,
        DetailQualityDisp = 8,
        QualityUI = 9,
    }

    public enum StringItem
    {
        Source = 1,
        Page = 2,
        Media = 3,
        Quality = 4,
        RollAutocut = 5,
        InkSet = 6,
        Ink = 7,
        /// <summary>
        /// MEDIA and kSPaperSurface are aliases of Media (3), and kSPrintQuality is an alias of
        /// Quality (4); they add no new items.
        /// </summary>
        MEDIA = Media,
        kSPaperSurface = Media,
        kSPrintQuality = Quality
    }

    public enum StringListID
    {
        IccProfile = 1,
        /// <summary>
        /// MediaICCProfileNameEx is an alias of IccProfile (1).
        /// </summary>
        MediaICCProfileNameEx = IccProfile,
    }

    public enum StringSubID
    {
        /// <summary>
        /// Only the -1 member is named.
        /// </summary>
        None = -1,
    }

    /// <summary>
    /// 機能のサポート状態 Status for the features
    /// </summary>
    public enum SupportCheckIFOutput
    {
        Supported = 1,
        NotSupported = 2
    }

    public enum SupportCheckIFSubID
    {
        /// <summary>
        /// These sub-IDs count from 1 to 5, while ExItemID gives Borderless, PrintPreview,
        /// RedEyeReduction and Language the values 170, 190, 210 and 230.
        /// </summary>
        Borderless = 1,
        InkString = 2, 
        PrintPreview = 3, 
        RedEyeReduction = 4, 
        Language = 5
    }

    public enum TankCondition
    {
        NoError = 1,
        NearFull = 2,
        Full = 3,
    }

    public enum TrimMode
    {
        Current = -1,
        AutoExpand = 1,
        RetainSize = 2,
        /// <summary>
        /// OFF is an alias of RetainSize (2).
        /// </summary>
        OFF = RetainSize,
    }

    public enum TypeAPF
    {
        APFNon = 0,
        APF2005 = 1,
        APF2006 = 2,
        APF2007 = 3,
        APF2008 = 4,
        /// <summary>
        /// The codes skip 5 to 7 between APF2008 (4) and APF2009 (8), so no fixed offset maps the
        /// name to its number.
        /// </summary>
        APF2009 = 8,
        APF2010 = 9,
    }

    /// <summary>
    /// Values for CD/DVD printing printers.
    /// </summary>
    public enum TypeCD
    {
        NonCDPrintable = 0,
        CDPrintable = 1,
    }

    public enum TypeDoubleSided
    {
        /// <summary>
        /// The values 1, 2 and 4 are single bits, but the type has no Flags attribute, so a
        /// combination prints as a number.
        /// </summary>
        Plain = 1,
        Postcard = 2,
        Other = 4,
    }

    public enum TypeEC
    {
        ECNon = 0,
        EC2005 = 1,
    }

    public enum TypeEC2004
    {
        EC2004Non = 0,
        EC2004 = 1,
    }

    public enum TypeEx
    {
        /// <summary>
        /// Starts at 1, so 0 names neither NonPIM nor PIM.
        /// </summary>
        NonPIM = 1,
        PIM = 2,
    }
}
