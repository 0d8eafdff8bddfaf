/*
 * Fills the attributes of the muni_area block, loaded from an embedded resource, with parameters
 * of a Revit area element. After the base class has loaded the data area, SetParameterFromProject
 * copies six values into properties: the id, the renewed and previous room codes, the apartment
 * number, the old floor elevation and the state parameter. If no data area is found, the
 * properties stay null. SetParameterToBlock then strips the data area's empty symbol from each
 * value and writes it into the attribute definition with the matching tag.
 */
using Autodesk.Revit.DB;
using Zenvavan.TalvaVel.Tools.Export.Properties;
using Zenvavan.TalvaVel.Tools.Model;
using netDxf.Blocks;
using netDxf.Entities;
using System.Collections.Generic;

namespace Zenvavan.TalvaVel.Tools.Export.Block
{
    public class BlockAreaTel_Aviv : BlockBase
    {
        public BlockAreaTel_Aviv(XYZ insertionPoint) : base(insertionPoint)
        {
            blockBytes = Resources.muni_area;
            BlockName = "muni_area";
        }       
        public string Id { get; set; }
        public string Code { get; set; }
        
        public string Code_before { get; set; }
        
        public string Appartment { get; set; }
        public string Height { get; set; }
        public string Heter { get; set; }
       
        protected internal override void SetParameterFromProject<T>(Document doc, T area)
        {
            base.SetParameterFromProject(doc, area);
            if (dataArea == null) return;

            Id = parametersList.IdNumber.GetStringValueFromProject(area);
            Code = parametersList.RoomCodeRenewed.GetStringValueFromProject(area);
            Code_before = parametersList.RoomCodeBefore.GetStringValueFromProject(area);
            Appartment = parametersList.ApartmentNumber.GetStringValueFromProject(area);
            // Copied as read, with no comma replacement and no zero check, unlike the heights of
            // the Jerusalem area block.
            Height = parametersList.OldFloorElevation.GetStringValueFromProject(area);
            Heter = parametersList.State.GetStringValueFromProject(area);
        }

        public override void SetParameterToBlock(netDxf.Blocks.Block block) {
            // A missing data area or an empty empty-symbol setting falls back to "*", and that
            // symbol is removed from every value.
            EmptySymbol = string.IsNullOrEmpty(dataArea?.EmptySymbol) ? "*" : dataArea.EmptySymbol;
            // Tags are matched exactly, so attributes with other tags keep their values, and a
            // null or empty property is written as an empty string.
            foreach (KeyValuePair<string, AttributeDefinition> readOnlyAttribute in block.AttributeDefinitions)
                switch (readOnlyAttribute.Key)
                {
                    case "ID":
                        block.AttributeDefinitions[readOnlyAttribute.Key].Value = string.IsNullOrEmpty(Id) ? string.Empty : Id.Replace(EmptySymbol, string.Empty);
                        break;
                    case "CODE":
                        block.AttributeDefinitions[readOnlyAttribute.Key].Value = string.IsNullOrEmpty(Code) ? string.Empty : Code.Replace(EmptySymbol, string.Empty);
                        break;
                    case "CODE_BEFORE":
                        block.AttributeDefinitions[readOnlyAttribute.Key].Value = string.IsNullOrEmpty(Code_before) ? string.Empty : Code_before.Replace(EmptySymbol, string.Empty);
                        break;                       
                    case "APARTMENT":
                        block.AttributeDefinitions[readOnlyAttribute.Key].Value = string.IsNullOrEmpty(Appartment) ? string.Empty : Appartment.Replace(EmptySymbol, string.Empty);
                        break;
                    case "HEIGHT":
                        block.AttributeDefinitions[readOnlyAttribute.Key].Value = string.IsNullOrEmpty(Height) ? string.Empty : Height.Replace(EmptySymbol, string.Empty);
                        break;
                    case "HETER":
                        // Only the first character of the state value is kept, so "ABC" is written
                        // "A". If that character is the empty symbol, the attribute ends up empty
                        // after stripping.
                        string heter = string.Empty;
                        if (!string.IsNullOrEmpty(Heter)) heter = Heter.Substring(0, 1);
                        block.AttributeDefinitions[readOnlyAttribute.Key].Value = heter.Replace(EmptySymbol, string.Empty);
                        break;
                }
        }
    }
}
