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
        /// The same hash for every point, since points that Equals treats as equal may differ in
        /// every coordinate; hash-based lookups then decide by Equals.
        /// </summary>
        public int GetHashCode(XYZ obj)
        {
            return 0;
        }
    }
}
