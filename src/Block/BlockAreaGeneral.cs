/*
 * Fills the attribute values of the RZ_AREA_SYM block, whose DXF content comes from an embedded
 * resource, with parameters of a Revit area element. SetParameterFromProject must run first. It
 * lets the base class load the data area, then copies the renewed room code, the previous room
 * code and the apartment number into properties. SetParameterToBlock then writes those properties
 * into the attribute definitions whose tags match.
 */
using Autodesk.Revit.DB;
using Zenvavan.TalvaVel.Tools.Export.Properties;
using Zenvavan.TalvaVel.Tools.Model;
using netDxf.Blocks;
using netDxf.Entities;
using System.Collections.Generic;

namespace Zenvavan.TalvaVel.Tools.Export.Block
{
    public class BlockAreaGeneral : BlockBase
    {
        public BlockAreaGeneral(XYZ insertionPoint) : base(insertionPoint) {
            blockBytes = Resources.RZ_AREA_SYM;
            BlockName = "RZ_AREA_SYM";
        }

        public string UsageType { get; set; }
        public string UsageTypeOld { get; set; }
        public string Area { get; set; }
        public string Asset { get; set; }

        protected internal override void SetParameterFromProject<T>(Document doc, T area)
        {
            base.SetParameterFromProject(doc, area);
            if (dataArea == null) return;

            UsageType = parametersList.RoomCodeRenewed.GetStringValueFromProject(area);
            UsageTypeOld = parametersList.RoomCodeBefore.GetStringValueFromProject(area);
            // Cleared here, so the AREA attribute is written empty unless the property is set
            // after this call.
            Area  = string.Empty; 
            Asset = parametersList.ApartmentNumber.GetStringValueFromProject(area);
        }

        /// <summary>
        /// Tags are matched exactly and case-sensitively, and attributes with other tags keep their
        /// values. A null property is written as an empty string, and unlike the Jerusalem and Tel
        /// Aviv area blocks, no empty symbol is stripped.
        /// </summary>
        public override void SetParameterToBlock(netDxf.Blocks.Block block) {
            foreach (KeyValuePair<string, AttributeDefinition> readOnlyAttribute in block.AttributeDefinitions)
                switch (readOnlyAttribute.Key)
                {
                    case "USAGE_TYPE":
                        block.AttributeDefinitions[readOnlyAttribute.Key].Value = UsageType ?? string.Empty;
                        break;
                    case "USAGE_TYPE_OLD":
                        block.AttributeDefinitions[readOnlyAttribute.Key].Value = UsageTypeOld ?? string.Empty;
                        break;
                    case "AREA":
                        block.AttributeDefinitions[readOnlyAttribute.Key].Value = Area ?? string.Empty;
                        break;
                    case "ASSET":
                        block.AttributeDefinitions[readOnlyAttribute.Key].Value = Asset ?? string.Empty;
                        break;
                }
        }
    }
}
