/*
 * Fills the attributes of the AREA_PLAN_FLOOR_TABLE block, loaded from an embedded resource, with
 * cached parameters of a Revit plan view. Values are read only for a ViewPlan once the base class
 * has found a data area. SetParameterToBlock copies the properties as they are: null is written as
 * an empty string and no empty symbol is stripped.
 */
using Autodesk.Revit.DB;
using Zenvavan.TalvaVel.Tools.Export.Properties;
using Zenvavan.TalvaVel.Tools.Model;
using netDxf.Blocks;
using netDxf.Entities;
using System.Collections.Generic;

namespace Zenvavan.TalvaVel.Tools.Export.Block
{
    internal class BlockFloorJerusalem : BlockBase
    {
        public BlockFloorJerusalem(XYZ insertionPoint) : base(insertionPoint) {
            blockBytes = Resources.AREA_PLAN_FLOOR_TABLE;
            BlockName = "AREA_PLAN_FLOOR_TABLE";
        }

        public string IsUnderground { get; set; }
        public string NameBuilding { get; set; }
        public string Floor_Number { get; set; }
        public string Floor_Elevation { get; set; }
        public string Floor_Name { get; set; }

        protected internal override void SetParameterFromProject<T>(Document doc, T view)
        {
            base.SetParameterFromProject(doc, view);
            if (dataArea == null || view is not ViewPlan planView) return;
            
            // The typical-levels value takes precedence, and the floor name is used only when it
            // is null or empty.
            string nameLevel = parametersList.CacheListTypicalLevels.GetStringValueFromProject(planView);
            if (string.IsNullOrEmpty(nameLevel))
                nameLevel = parametersList.CacheNameFloor.GetStringValueFromProject(planView);
            Floor_Name = nameLevel;

            // Written as the words "Yes" or "No" rather than a digit, and anything other than
            // exactly "1", including null, gives "No".
            IsUnderground = parametersList.CacheIsUnderground.GetStringValueFromProject(planView) == "1" ? "Yes" : "No";
            NameBuilding = parametersList.CacheNameBuilding.GetStringValueFromProject(planView);
            Floor_Number = parametersList.CacheNumberLevel.GetStringValueFromProject(planView);
            Floor_Elevation = FormatNumberValueWithCharAfterComma(parametersList.CacheFloorElevation.GetStringValueFromProject(planView), 2);
        }

        public override void SetParameterToBlock(netDxf.Blocks.Block block)
        {
            // Tags are matched exactly and case-sensitively, and attributes with other tags keep
            // their values.
            foreach (KeyValuePair<string, AttributeDefinition> readOnlyAttribute in block.AttributeDefinitions)
                switch (readOnlyAttribute.Key)
                {
                    case "FLOOR_UNDERGROUND":
                        block.AttributeDefinitions[readOnlyAttribute.Key].Value = IsUnderground ?? string.Empty;
                        break;
                    case "BUILDING_NAME":
                        block.AttributeDefinitions[readOnlyAttribute.Key].Value = NameBuilding ?? string.Empty;
                        break;
                    case "FLOOR_NUMBER":
                        block.AttributeDefinitions[readOnlyAttribute.Key].Value = Floor_Number ?? string.Empty;
                        break;
                    case "FLOOR_ELEVATION":
                        block.AttributeDefinitions[readOnlyAttribute.Key].Value = Floor_Elevation ?? string.Empty;
                        break;
                    case "FLOOR_NAME":
                        block.AttributeDefinitions[readOnlyAttribute.Key].Value = Floor_Name ?? string.Empty;
                        break;
                }
        }
    }
}
