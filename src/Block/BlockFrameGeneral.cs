/*
 * Fills the PAGE_NO attribute of the RZ_FRAME_SYM block with the page number parameter read from
 * the element passed in, once the base class has found a data area.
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
    internal class BlockFrameGeneral : BlockBase
    {
        public BlockFrameGeneral(XYZ insertionPoint) : base(insertionPoint)
        {
            blockBytes = Resources.RZ_FRAME_SYM;
            BlockName = "RZ_FRAME_SYM";
        }

        public string PageNo { get; set; }

        protected internal override void SetParameterFromProject<T>(Document doc, T projectInfo)
        {
            base.SetParameterFromProject(doc, projectInfo);
            if (dataArea == null) return;
            PageNo = ListOfParameters.Get.PageNumber.GetStringValueFromProject(projectInfo);
        }

        public override void SetParameterToBlock(netDxf.Blocks.Block block) {
            // Only the PAGE_NO attribute is changed. A null page number, as left when no data area
            // was found, is written empty.
            foreach (KeyValuePair<string, AttributeDefinition> element in block.AttributeDefinitions)
                if (element.Key == "PAGE_NO")
                    block.AttributeDefinitions[element.Key].Value = PageNo ?? string.Empty;
        }
    }
}
