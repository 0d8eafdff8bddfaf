/*
 * Fills the attributes of the RZ_FLOOR_SYM block, loaded from an embedded resource, with cached
 * parameters of a Revit plan view. SetParameterFromProject reads values only for a ViewPlan once a
 * data area has been found. It picks the floor name, the building number, the floor elevation and
 * an underground flag. SetParameterToBlock writes those values with the data area's empty symbol
 * stripped.
 */
using Autodesk.Revit.DB;
using Zenvavan.TalvaVel.Tools.Export.Properties;
using Zenvavan.TalvaVel.Tools.Model;
using netDxf.Blocks;
using netDxf.Entities;
using System.Collections.Generic;

namespace Zenvavan.TalvaVel.Tools.Export.Block
{
    internal class BlockFloorGeneral: BlockBase
    {
        public BlockFloorGeneral(XYZ insertionPoint) : base(insertionPoint) {
            blockBytes = Resources.RZ_FLOOR_SYM;
            BlockName = "RZ_FLOOR_SYM";
        }
        public string Floor { get; set; }
        public string BuildingNo { get; set; }
        public string LevelElevation { get; set; }
        public string IsUnderground { get; set; }

        protected internal override void SetParameterFromProject<T>(Document doc, T view)
        {
            base.SetParameterFromProject(doc, view);
            // Any element that is not a ViewPlan leaves every property null, so all attributes are
            // written empty later.
            if (dataArea == null || view is not ViewPlan planView) return;

            // The typical-levels value takes precedence, and the floor name is used only when it
            // is null or empty. For example, a view with typical levels "3-5" and floor "3" gets
            // "3-5".
            string nameLevel = parametersList.CacheListTypicalLevels.GetStringValueFromProject(planView);
            if (string.IsNullOrEmpty(nameLevel))
                nameLevel = parametersList.CacheNameFloor.GetStringValueFromProject(planView);
            Floor = nameLevel;

            BuildingNo = parametersList.CacheNumberBuilding.GetStringValueFromProject(planView);
            LevelElevation = FormatNumberValueWithCharAfterComma(parametersList.CacheFloorElevation.GetStringValueFromProject(planView), 2);
            // Any value other than exactly "1", including null, maps to "0", so once a ViewPlan
            // has been read the flag is always "1" or "0".
            IsUnderground = parametersList.CacheIsUnderground.GetStringValueFromProject(planView) == "1" ? "1" : "0";
        }

        public override void SetParameterToBlock(netDxf.Blocks.Block block)
        {
            // With no data area found, the properties are null and every attribute is written
            // empty.
            EmptySymbol = string.IsNullOrEmpty(dataArea?.EmptySymbol) ? "*" : dataArea.EmptySymbol;
            // Tags are matched exactly, and attributes with other tags keep their values.
            foreach (KeyValuePair<string, AttributeDefinition> readOnlyAttribute in block.AttributeDefinitions)
                switch (readOnlyAttribute.Key)
                {
                    case "FLOOR":
                        block.AttributeDefinitions[readOnlyAttribute.Key].Value = string.IsNullOrEmpty(Floor) ? string.Empty : Floor.Replace(EmptySymbol, string.Empty);
                        break;
                    case "BUILDING_NO":
                        block.AttributeDefinitions[readOnlyAttribute.Key].Value = string.IsNullOrEmpty(BuildingNo) ? string.Empty : BuildingNo.Replace(EmptySymbol, string.Empty);
                        break;
                    case "LEVEL_ELEVATION":
                        block.AttributeDefinitions[readOnlyAttribute.Key].Value = string.IsNullOrEmpty(LevelElevation) ? string.Empty : LevelElevation.Replace(EmptySymbol, string.Empty);
                        break;
                    case "IS_UNDERGROUND":
                        block.AttributeDefinitions[readOnlyAttribute.Key].Value = string.IsNullOrEmpty(IsUnderground) ? string.Empty : IsUnderground.Replace(EmptySymbol, string.Empty);
                        break;
                }
        }
    }
}
