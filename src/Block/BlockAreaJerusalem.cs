/*
 * Fills the attributes of the AREA_PLAN_SYMBOL block, loaded from an embedded resource, with
 * parameters of a Revit area element. SetParameterFromProject reads the values after the base
 * class has loaded the data area, and it blanks zero values of the optional height and the
 * demolition source code. SetParameterToBlock then takes the data area's empty symbol, strips it
 * from each value and writes the values into attribute definitions with matching tags. If no data
 * area is found, every property stays null and each attribute is written empty.
 */
using Autodesk.Revit.DB;
using Zenvavan.TalvaVel.Tools.Export.Properties;
using Zenvavan.TalvaVel.Tools.Model;
using netDxf.Blocks;
using netDxf.Entities;
using System.Collections.Generic;

namespace Zenvavan.TalvaVel.Tools.Export.Block
{
    public class BlockAreaJerusalem : BlockBase
    {
        public BlockAreaJerusalem(XYZ insertionPoint) : base(insertionPoint) {
            blockBytes = Resources.AREA_PLAN_SYMBOL;
            BlockName = "AREA_PLAN_SYMBOL";
        }       
        public string Number { get; set; }
        public string Area { get; set; }
        public string Code { get; set; }
        public string AppartmentNum { get; set; }
        public string Height1 { get; set; }
        public string Height2 { get; set; }
     
        public string Demolition_source_code { get; set; }

        protected internal override void SetParameterFromProject<T>(Document doc, T area)
        {
            base.SetParameterFromProject(doc, area);
            if (dataArea == null) return;
            Number = parametersList.IdNumber.GetStringValueFromProject(area);
            Code = parametersList.RoomCodeRenewed.GetStringValueFromProject(area);
            AppartmentNum = parametersList.ApartmentNumber.GetStringValueFromProject(area);
          

            // The floor elevation goes through the shared formatting helper without the
            // comma-to-dot replacement that the two values below get.
            Height1 = FormatNumberValueWithCharAfterComma(parametersList.OldFloorElevation.GetStringValueFromProject(area),2);
            // Commas become dots before the zero check. So "0,00" turns into "0.00" and is
            // blanked, while "12,5" turns into "12.5" and goes on to the formatting helper. The
            // null-conditional keeps a null parameter value null.
            string height2 = parametersList.OptionalHeightLevel.GetStringValueFromProject(area)?.Replace(',', '.');
            Height2 = (height2 is "0" or "0.0" or "0.00") ? string.Empty : FormatNumberValueWithCharAfterComma(height2, 2);

            string demolition_source_code = parametersList.RoomCodeBefore.GetStringValueFromProject(area)?.Replace(',', '.');
            // Only the exact strings "0", "0.0" and "0.00" count as zero, so values such as
            // "0.000" or "00" are kept as written.
            Demolition_source_code = (demolition_source_code is "0" or "0.0" or "0.00") ? string.Empty : demolition_source_code;

            // Cleared unconditionally, so the AREA attribute is written empty unless the property
            // is set after this call.
            Area  = string.Empty; 
        }   

        public override void SetParameterToBlock(netDxf.Blocks.Block block)
        {
            // A missing data area or an empty empty-symbol setting falls back to "*". Every
            // occurrence of this symbol is stripped from each attribute value.
            EmptySymbol = string.IsNullOrEmpty(dataArea?.EmptySymbol) ? "*" : dataArea.EmptySymbol;
            // Tags are matched exactly, and attributes with other tags keep their values. A null
            // or empty property is written as an empty string. Otherwise every occurrence of the
            // empty symbol is removed, so with the default "*" a code "A*1" is written "A1".
            foreach (KeyValuePair<string, AttributeDefinition> element in block.AttributeDefinitions)
                foreach (KeyValuePair<string, AttributeDefinition> readOnlyAttribute in block.AttributeDefinitions)
                    switch (readOnlyAttribute.Key)
                    {
                        case "NUMBER":
                            block.AttributeDefinitions[readOnlyAttribute.Key].Value = string.IsNullOrEmpty(Number) ? string.Empty : Number.Replace(EmptySymbol, string.Empty);                            
                            break;
                        case "AREA":
                            block.AttributeDefinitions[readOnlyAttribute.Key].Value = string.IsNullOrEmpty(Area) ? string.Empty : Area.Replace(EmptySymbol, string.Empty);
                            break;
                        case "CODE":
                            block.AttributeDefinitions[readOnlyAttribute.Key].Value = string.IsNullOrEmpty(Code) ? string.Empty : Code.Replace(EmptySymbol, string.Empty);                            
                            break;                      
                        case "APPARTMENT_NUM":
                            block.AttributeDefinitions[readOnlyAttribute.Key].Value = string.IsNullOrEmpty(AppartmentNum) ? string.Empty : AppartmentNum.Replace(EmptySymbol, string.Empty);                            
                            break;
                        case "HEIGHT1":
                            block.AttributeDefinitions[readOnlyAttribute.Key].Value = string.IsNullOrEmpty(Height1) ? string.Empty : Height1.Replace(EmptySymbol, string.Empty);
                            break;
                        case "HEIGHT2":
                            block.AttributeDefinitions[readOnlyAttribute.Key].Value = string.IsNullOrEmpty(Height2) ? string.Empty : Height2.Replace(EmptySymbol, string.Empty);
                            break;
                        case "DEMOLITION_SOURCE_CODE":
                            block.AttributeDefinitions[readOnlyAttribute.Key].Value = string.IsNullOrEmpty(Demolition_source_code) ? string.Empty : Demolition_source_code.Replace(EmptySymbol, string.Empty);
                            break;
                    }
        }
    }
}
