using System;
using Autodesk.Revit.DB;

namespace Zenvavan.Service
{
    public static class Utility
    {
        /// <summary>
        /// The element's shared parameter with this Guid, or null.
        /// </summary>
        public static Parameter GetParameter2(this Element el, Guid guid) => el?.get_Parameter(guid);
    }
}
