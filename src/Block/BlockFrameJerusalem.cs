/*
 * Fills the attributes of the AREA_PLAN_MAIN_TABLE block, loaded from an embedded resource. The
 * values come from parameters of the element passed in and from a scale given to the constructor.
 * SetParameterFromProject reads the old coordinates, building height, old zero-level altitude,
 * site area and project name once a data area is found. SetParameterToBlock copies every property
 * into the attribute with the matching tag.
 */
using Autodesk.Revit.DB;
using Zenvavan.TalvaVel.Tools.Export.Properties;
using Zenvavan.TalvaVel.Tools.Model;
using netDxf.Blocks;
using netDxf.Entities;
using System.Collections.Generic;

namespace Zenvavan.TalvaVel.Tools.Export.Block
{
    internal class BlockFrameJerusalem : BlockBase
    {
        /// <summary>
        /// Scale is taken here rather than from the project. So the SCALE attribute is filled even
        /// when no data area is found and the other properties stay null.
        /// </summary>
        public BlockFrameJerusalem(XYZ insertionPoint, string scale) : base(insertionPoint) {
            blockBytes = Resources.AREA_PLAN_MAIN_TABLE;
            BlockName = "AREA_PLAN_MAIN_TABLE";
            Scale = scale;
        }      
        public string X { get; set; }
        public string Y { get; set; }
        public string Building_height { get; set; }
        public string Elevation { get; set; }
        public string Scale { get; set; }
        public string Lot_area { get; set; }
        public string Project_name { get; set; }

        protected internal override void SetParameterFromProject<T>(Document doc, T projectInfo)
        {
            base.SetParameterFromProject(doc, projectInfo);
            if (dataArea == null) return;

            // The coordinates are copied as read, with no formatting.
            X = parametersList.OldX.GetStringValueFromProject(projectInfo);
            Y = parametersList.OldY.GetStringValueFromProject(projectInfo);         
            Building_height = parametersList.HeightBuilding.GetStringValueFromProject(projectInfo);
            Elevation = FormatNumberValueWithCharAfterComma(parametersList.OldAltitude0Level.GetStringValueFromProject(projectInfo),2);
            Lot_area = parametersList.SiteArea.GetStringValueFromProject(projectInfo);
            Project_name = parametersList.ProjectName.GetStringValueFromProject(projectInfo);
        }

        public override void SetParameterToBlock(netDxf.Blocks.Block block) {
            // Tags are matched exactly, so attributes with other tags keep their values. Null
            // properties are written as empty strings, and no empty symbol is stripped.
            foreach (KeyValuePair<string, AttributeDefinition> readOnlyAttribute in block.AttributeDefinitions)
                switch (readOnlyAttribute.Key) {
                    case "X":
                        block.AttributeDefinitions[readOnlyAttribute.Key].Value = X ?? string.Empty;
                        break;
                    case "Y":
                        block.AttributeDefinitions[readOnlyAttribute.Key].Value = Y ?? string.Empty;
                        break;
                    case "BUILDING_HEIGHT":
                        block.AttributeDefinitions[readOnlyAttribute.Key].Value = Building_height ?? string.Empty;
                        break;
                    case "ELEVATION":
                        block.AttributeDefinitions[readOnlyAttribute.Key].Value = Elevation ?? string.Empty;
                        break;
                    case "SCALE":
                        block.AttributeDefinitions[readOnlyAttribute.Key].Value = Scale ?? string.Empty;
                        break;
                    case "LOT_AREA":
                        block.AttributeDefinitions[readOnlyAttribute.Key].Value = Lot_area ?? string.Empty;
                        break;
                    case "PROJECT":
                        block.AttributeDefinitions[readOnlyAttribute.Key].Value = Project_name ?? string.Empty;
                        break;
                }
        }
    }
}
