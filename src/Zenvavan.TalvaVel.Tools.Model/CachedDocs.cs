using Autodesk.Revit.DB;

namespace Zenvavan.TalvaVel.Tools.Model
{
    public static class CachedDocs
    {
        /// <summary>
        /// The documents a tool works on.
        /// </summary>
        public class Documents
        {
            public Document Doc { get; set; }
        }
    }
}
