/*
 * Fills the attributes of the muni_floor block, loaded from an embedded resource, with cached
 * parameters of a Revit plan view. Values are read only for a ViewPlan once the base class has
 * found a data area. A zero building number and a zero absolute height are blanked.
 * SetParameterToBlock copies the properties into the matching attributes, writing null as an empty
 * string and stripping no empty symbol.
 */
using Autodesk.Revit.DB;
using Zenvavan.TalvaVel.Tools.Export.Properties;
using Zenvavan.TalvaVel.Tools.Model;
using Zenvavan.TalvaVel.Tools.Model.Parameter;
using netDxf.Blocks;
using netDxf.Entities;
using System.Collections.Generic;

namespace Zenvavan.TalvaVel.Tools.Export.Block
{
    public class BlockFloorTel_Aviv : BlockBase
    {
        public BlockFloorTel_Aviv(XYZ insertionPoint) : base(insertionPoint) {
            blockBytes = Resources.muni_floor;
            BlockName = "muni_floor";
        }       
        public string Floor { get; set; }
        public string Building { get; set; }
        public string Height { get; set; }
        public string Absolute_height { get; set; }
        public string X { get; set; }
        public string Y { get; set; }

        protected internal override void SetParameterFromProject<T>(Document doc, T view) 
        {
            base.SetParameterFromProject(doc, view);
            if (dataArea == null || view is not ViewPlan planView) return;           
            // The typical-levels value takes precedence, and the floor name is used only when it
            // is null or empty.
            string nameLevel = parametersList.CacheListTypicalLevels.GetStringValueFromProject(planView);
            if (string.IsNullOrEmpty(nameLevel))
                nameLevel = parametersList.CacheNameFloor.GetStringValueFromProject(planView);
            Floor = nameLevel;
            string buildingNo = parametersList.CacheNumberBuilding.GetStringValueFromProject(planView);
            // Only a building number of exactly "0" is blanked, and other values, null included,
            // pass through.
            Building = buildingNo == "0" ? string.Empty : buildingNo;
            Height = FormatNumberValueWithCharAfterComma(ListOfParameters.Get.CacheFloorElevation.GetStringValueFromProject(planView),2);
            string absolute_height = FormatNumberValueWithCharAfterComma(parametersList.CacheAltitude0Level.GetStringValueFromProject(planView), 2);
            // Only the exact string "0" is blanked, so "0.00" is kept, unlike the wider zero check
            // in the Jerusalem area block.
            Absolute_height = absolute_height == "0" ? string.Empty : absolute_height;
            // The coordinates are copied as read, with no formatting and no zero check.
            X = parametersList.CacheX.GetStringValueFromProject(planView);
            Y = parametersList.CacheY.GetStringValueFromProject(planView);
        }

        public override void SetParameterToBlock(netDxf.Blocks.Block block) {
            foreach (KeyValuePair<string, AttributeDefinition> readOnlyAttribute in block.AttributeDefinitions)
                switch (readOnlyAttribute.Key)
                {
                    case "FLOOR":
                        block.AttributeDefinitions[readOnlyAttribute.Key].Value = Floor ?? string.Empty;
                        break;
                    case "BUILDING":
                        block.AttributeDefinitions[readOnlyAttribute.Key].Value = Building ?? string.Empty;                           
                        break;
                    case "HEIGHT":
                        block.AttributeDefinitions[readOnlyAttribute.Key].Value = Height ?? string.Empty;
                        break;
                    // The tag is matched case-sensitively, so the block's attribute must be named
                    // "Absolute_height" in this mixed case, unlike the upper-case tags around it.
                    case "Absolute_height":
                        block.AttributeDefinitions[readOnlyAttribute.Key].Value = Absolute_height ?? string.Empty;
                        break;
                    case "X":
                        block.AttributeDefinitions[readOnlyAttribute.Key].Value = X ?? string.Empty;
                        break;
                    case "Y":
                        block.AttributeDefinitions[readOnlyAttribute.Key].Value = Y ?? string.Empty;
                        break;
                }
        }
    }
}
