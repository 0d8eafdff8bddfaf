using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;

namespace Zenvavan.TalvaVel.Tools.Export.Model
{
    /// <summary>
    /// Компорератор для поиска пересечений в получении информации о квартире
    /// </summary>
    class XYZComparer : IEqualityComparer<XYZ>
    {
        /// <summary>
        /// Compares X and Y only, within 1e-6 feet; Z is ignored.
        /// </summary>
        public bool Equals(XYZ x, XYZ y)
        {
            return Math.Abs(x.X - y.X) < 0.000001 && Math.Abs(x.Y - y.Y) < 0.000001;
        }

        /// <summary>
        /// The hash is taken from the object itself rather than the tolerant coordinates, so
        /// hash-based lookups may not match points that Equals treats as equal.
        /// </summary>
        public int GetHashCode(XYZ obj)
        {
            return obj.GetHashCode();
        }
    }
}
