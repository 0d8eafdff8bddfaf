using Autodesk.Revit.DB;

namespace Zenvavan.TalvaVel.Tools.Setting.Parameter
{
    /// <summary>
    /// Ids of the built-in parameters the export reads.
    /// </summary>
    public enum ExportParemetrs
    {
        /// <summary>
        /// The view scale of a viewport.
        /// </summary>
        VIEWPORT_SCALE = (int)BuiltInParameter.VIEWPORT_ATTACHED_VIEWSCALE
    }
}
