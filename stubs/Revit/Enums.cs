// Stand-in for Autodesk Revit's API (the host program): the enumerations the add-in uses.
namespace Autodesk.Revit.DB
{
    /// <summary>Built-in parameter ids; the numbers are the stand-in's own (all distinct, negative).</summary>
    public enum BuiltInParameter
    {
        INVALID = -1,
        BASEPOINT_EASTWEST_PARAM = -1001405,
        BASEPOINT_NORTHSOUTH_PARAM = -1001406,
        BASEPOINT_ELEVATION_PARAM = -1001407,
        VIEW_SHOWNOTES = -1005110,
        PLAN_VIEW_SCALE = -1005151,
        VIEWPORT_DETAIL_NUMBER = -1005203,
        VIEWPORT_ATTACHED_VIEWSCALE = -1005205,
        ROOM_AREA = -1006902,
        VIEWER_CROP_REGION = -1006945,
        VIEWER_CROP_REGION_VISIBLE = -1006946,
        VIEWER_VOLUME_OF_INTEREST_CROP = -1006948,
        VIEWER_MODE = -1006950,
        SHEET_HEIGHT = -1010105,
        SHEET_WIDTH = -1010106
    }

    public enum BuiltInCategory
    {
        INVALID = -1,
        OST_Lines = -2000051,
        OST_AreaSchemeLines = -2000079,
        OST_Rooms = -2000160,
        OST_TitleBlocks = -2000280,
        OST_Site = -2001260,
        OST_Areas = -2003200,
        OST_AreaTags = -2005020
    }

    /// <summary>
    /// Only four view types are defined, whereas Revit's enumeration has many more, such as
    /// sections and elevations.
    /// </summary>
    public enum ViewType
    {
        Undefined = 0,
        FloorPlan = 1,
        DrawingSheet = 6,
        AreaPlan = 116
    }

    public enum StorageType
    {
        None,
        Integer,
        Double,
        String,
        ElementId
    }

    public enum ParameterType
    {
        Invalid,
        Text,
        Integer,
        Number,
        Length
    }

    /// <summary>
    /// Only Disjoint and Overlap are defined here, whereas Revit's enumeration also has members
    /// such as Subset, Superset and Equal.
    /// </summary>
    public enum SetComparisonResult
    {
        Disjoint = 4,
        Overlap = 8
    }

    public enum TransactionStatus
    {
        Uninitialized,
        Started,
        RolledBack,
        Committed
    }

    public enum FailureSeverity
    {
        None,
        Warning,
        Error,
        DocumentCorruption
    }

    public enum FailureProcessingResult
    {
        Continue,
        ProceedWithCommit,
        WaitForUserInput,
        ProceedWithRollBack
    }

    public enum ZoomType
    {
        FitToPage,
        Zoom
    }

    public enum PaperPlacementType
    {
        Center,
        LowerLeft,
        Margins
    }

    public enum MarginType
    {
        NoMargin,
        PrinterLimit,
        UserDefined
    }

    public enum HiddenLineViewsType
    {
        VectorProcessing,
        RasterProcessing
    }

    public enum RasterQualityType
    {
        Low,
        Medium,
        High,
        Presentation
    }

    public enum ColorDepthType
    {
        BlackLine,
        GrayScale,
        Color
    }

    public enum DWFImageFormat
    {
        Lossless,
        Lossy
    }

    public enum DWFImageQuality
    {
        Default,
        Low,
        Medium,
        High
    }

    public enum ExportPaperFormat
    {
        Default,
        ISO_A4,
        ISO_A3,
        ISO_A1,
        ISO_A0
    }

    public enum ACADVersion
    {
        Default,
        R2007,
        R2010,
        R2013
    }
}
