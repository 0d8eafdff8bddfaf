using System.Collections.Generic;
using System.Globalization;
using Autodesk.Revit.DB;
using Zenvavan.Operation;
using Zenvavan.TalvaVel.Tools.Cmd;
using Zenvavan.TalvaVel.Tools.Model;
using Zenvavan.TalvaVel.Tools.Model.Parameter;

namespace Zenvavan.TalvaVel.Tools.Setting.Cmd
{
    /// <summary>
    /// For a Tel Aviv project, writes into each plan's view data what the Tel Aviv floor block shows
    /// from the model: the level's elevation and the survey point's X and Y, in metres.
    /// </summary>
    public class UpdateFloorsTelAvivParameters : IOperation
    {
        private readonly Document doc;
        private readonly DataArea data;
        private readonly List<ViewPlan> plans;

        public UpdateFloorsTelAvivParameters(Document doc, DataArea data, List<ViewPlan> plans)
        {
            this.doc = doc;
            this.data = data;
            this.plans = plans;
        }

        public void Execute()
        {
            if (data?.ProjectType != ProjectType.TelAviv || plans == null)
                return;
            double[] coordinates = new GetCoordinatesXY(doc).Execute();
            foreach (ViewPlan plan in plans)
            {
                DataView dataView = new GetDataView(plan).Execute();
                // The level's elevation is its absolute height over a base of 0.
                dataView.Parameters[ListOfParameters.Get.CacheFloorElevation.Guid] = new GetAbsoluteHeight(doc, plan, 0).Execute();
                if (coordinates != null)
                {
                    dataView.Parameters[ListOfParameters.Get.CacheX.Guid] = ToText(coordinates[0]);
                    dataView.Parameters[ListOfParameters.Get.CacheY.Guid] = ToText(coordinates[1]);
                }
                new SetDataView(plan, dataView).Execute();
            }
        }

        private static string ToText(double metres) => metres.ToString("0.00", CultureInfo.InvariantCulture);
    }
}
