// Stand-in for Autodesk Revit's API (the host program): print settings, view sets and export options.
using System.Collections;
using System.Collections.Generic;

namespace Autodesk.Revit.DB
{
    public class PrintManager
    {
        internal PrintManager()
        {
        }

        public PrintSetup PrintSetup { get; } = new PrintSetup();
        public bool PrintToFile { get; set; }

        /// <summary>A4, A3, A1 and A0, in that order.</summary>
        public PaperSizeSet PaperSizes { get; } = new PaperSizeSet("A4", "A3", "A1", "A0");

        /// <summary>
        /// Apply does nothing here; in Revit it applies the current print settings.
        /// </summary>
        public void Apply()
        {
        }
    }

    public class PrintSetup
    {
        internal PrintSetup()
        {
        }

        /// <summary>
        /// CurrentPrintSetting has a private setter here and changes only through SaveAs; Revit's
        /// can also be assigned.
        /// </summary>
        public IPrintSetting CurrentPrintSetting { get; private set; } = new PrintSetting("<In-Session>", new PrintParameters());

        /// <summary>Keeps the current parameters under newName and makes that setting current.</summary>
        public bool SaveAs(string newName)
        {
            CurrentPrintSetting = new PrintSetting(newName, CurrentPrintSetting.PrintParameters);
            return true;
        }

        private class PrintSetting : IPrintSetting
        {
            public PrintSetting(string name, PrintParameters parameters)
            {
                Name = name;
                PrintParameters = parameters;
            }

            public string Name { get; }
            public PrintParameters PrintParameters { get; }
        }
    }

    public interface IPrintSetting
    {
        string Name { get; }
        PrintParameters PrintParameters { get; }
    }

    public class PrintParameters
    {
        internal PrintParameters()
        {
        }

        public ZoomType ZoomType { get; set; }
        public int Zoom { get; set; } = 100;
        public PaperPlacementType PaperPlacement { get; set; }
        public MarginType MarginType { get; set; }
        public double UserDefinedMarginX { get; set; }
        public double UserDefinedMarginY { get; set; }
        public HiddenLineViewsType HiddenLineViews { get; set; }
        public RasterQualityType RasterQuality { get; set; }
        public ColorDepthType ColorDepth { get; set; }
        public bool HideCropBoundaries { get; set; }
        public bool HideReforWorkPlanes { get; set; }
        public bool HideScopeBoxes { get; set; }
        public bool HideUnreferencedViewTags { get; set; }
        public bool ReplaceHalftoneWithThinLines { get; set; }
        public PaperSize PaperSize { get; set; }
    }

    public class PaperSize
    {
        internal PaperSize(string name) => Name = name;

        public string Name { get; }
    }

    public class PaperSizeSet : IEnumerable
    {
        private readonly List<PaperSize> sizes = new List<PaperSize>();

        internal PaperSizeSet(params string[] names)
        {
            foreach (var name in names)
                sizes.Add(new PaperSize(name));
        }

        public IEnumerator GetEnumerator() => sizes.GetEnumerator();
    }

    public class ViewSet : IEnumerable
    {
        private readonly List<View> views = new List<View>();

        public int Size => views.Count;

        /// <summary>False when the view is already in the set.</summary>
        public bool Insert(View item)
        {
            if (views.Contains(item))
                return false;
            views.Add(item);
            return true;
        }

        public IEnumerator GetEnumerator() => views.GetEnumerator();
    }

    public class DWFExportOptions
    {
        public bool CropBoxVisible { get; set; }
        public bool ExportingAreas { get; set; }
        public DWFImageFormat ImageFormat { get; set; }
        public DWFImageQuality ImageQuality { get; set; }
        public ExportPaperFormat PaperFormat { get; set; }
        public bool ExportObjectData { get; set; }
        public bool ExportTexture { get; set; }
    }

    public class DWFXExportOptions : DWFExportOptions
    {
    }

    public class DXFExportOptions
    {
        public ACADVersion FileVersion { get; set; }
    }
}
