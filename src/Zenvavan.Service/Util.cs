using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace Zenvavan.Service
{
    public static class Util
    {
        public static double FootToMm(this double feet) => feet * 304.8;

        public static double RadiansToDegrees(double radians) => radians * 180 / Math.PI;

        /// <summary>
        /// Asks the user for a folder; throws OperationCanceledException when none is chosen.
        /// </summary>
        public static string ChooseFolderDialog(string description)
        {
            using (var dialog = new System.Windows.Forms.FolderBrowserDialog { Description = description })
            {
                if (dialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                    throw new OperationCanceledException();
                return dialog.SelectedPath;
            }
        }

        public static void Delete(Document doc, IEnumerable<Element> elements)
        {
            doc.Delete(elements.Select(e => e.Id).ToList());
        }

        /// <summary>
        /// The curve of a curve element.
        /// </summary>
        public static Curve GetCurve(this CurveElement curveElement) => curveElement.GeometryCurve;
    }
}
