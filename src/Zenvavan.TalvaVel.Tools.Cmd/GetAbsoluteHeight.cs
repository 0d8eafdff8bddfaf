using System.Globalization;
using Autodesk.Revit.DB;
using Zenvavan.Operation;
using Zenvavan.Service;

namespace Zenvavan.TalvaVel.Tools.Cmd
{
    /// <summary>
    /// The base height plus the elevation of the plan's level, in metres, with two decimals. The document is not read.
    /// </summary>
    public class GetAbsoluteHeight : IOperation<string>
    {
        private readonly ViewPlan view;
        private readonly double baseHeight;

        public GetAbsoluteHeight(Document doc, ViewPlan view, double baseHeight)
        {
            this.view = view;
            this.baseHeight = baseHeight;
        }

        public string Execute()
        {
            return (baseHeight + view.GenLevel.Elevation.FootToMm() / 1000).ToString("0.00", CultureInfo.InvariantCulture);
        }
    }
}
