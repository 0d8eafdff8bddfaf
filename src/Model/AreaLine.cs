/*
 * Holds one outline segment: its kind, its points (an empty list by default) and a bulge value.
 */
using Autodesk.Revit.DB;
using System.Collections.Generic;

namespace Zenvavan.TalvaVel.Tools.Export.Model
{
    public class AreaLine
    {
        public TypeLine TypeLine { get; set; }

        public List<XYZ> Points { get; set; } = new List<XYZ>();


        public double Bulge { get; set; }
    }
}
