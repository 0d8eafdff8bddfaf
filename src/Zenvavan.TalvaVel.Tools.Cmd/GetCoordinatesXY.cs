using System.Linq;
using Autodesk.Revit.DB;
using Zenvavan.Operation;
using Zenvavan.Service;

namespace Zenvavan.TalvaVel.Tools.Cmd
{
    /// <summary>
    /// The survey point's X, Y and elevation in metres, in that order; null without a survey point.
    /// </summary>
    public class GetCoordinatesXY : IOperation<double[]>
    {
        private readonly Document doc;

        public GetCoordinatesXY(Document doc)
        {
            this.doc = doc;
        }

        public double[] Execute()
        {
            BasePoint surveyPoint = new FilteredElementCollector(doc).OfClass(typeof(BasePoint))
                .Cast<BasePoint>().FirstOrDefault(e => e.IsShared);
            if (surveyPoint == null)
                return null;
            return new[] { BuiltInParameter.BASEPOINT_EASTWEST_PARAM, BuiltInParameter.BASEPOINT_NORTHSOUTH_PARAM, BuiltInParameter.BASEPOINT_ELEVATION_PARAM }
                .Select(e => (surveyPoint.get_Parameter(e)?.AsDouble() ?? 0).FootToMm() / 1000)
                .ToArray();
        }
    }
}
