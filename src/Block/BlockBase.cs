/*
 * Base for the exported DXF symbol blocks. Each subclass supplies the embedded block bytes and a
 * block name, reads its values from a Revit element in SetParameterFromProject and writes them
 * into a netDxf block in SetParameterToBlock. GetPathBlock puts the embedded bytes into a .dxf
 * file in the document folder.
 */
using Autodesk.Revit.DB;
using Zenvavan.Operation;
using Zenvavan.TalvaVel.Tools.Cmd;
using Zenvavan.TalvaVel.Tools.Model;
using Zenvavan.TalvaVel.Tools.Model.Parameter;
using Zenvavan.Service;
using netDxf.Blocks;
using System;
using System.IO;
using DataArea = Zenvavan.TalvaVel.Tools.Model.DataArea;

namespace Zenvavan.TalvaVel.Tools.Export.Block
{
    public abstract class BlockBase
    {
        /// <summary>
        /// Static, so it is shared by all instances, and every constructor reassigns it from
        /// ListOfParameters.Get.
        /// </summary>
        internal static ListOfParameters parametersList;
        internal byte[] blockBytes;
        private IOperator pool = new Zenvavan.Operation.Operator();
        internal DataArea dataArea;

        protected string EmptySymbol { get; set; }
        internal string BlockName { get; set; }
        internal XYZ InsertionPoint { get; set; }

        public BlockBase(XYZ insertionPoint)
        {
            InsertionPoint = insertionPoint;
            parametersList = ListOfParameters.Get;
        }

        /// <summary>
        /// The file is written only if it does not exist yet. An existing file with the same block
        /// name is reused as it is, even when its content differs from the embedded bytes.
        /// </summary>
        public string GetPathBlock()
        {
            string folder;
            pool.RunOperation(new GetDocumentFolder(), out folder);
            string pathBlock = Path.Combine(folder, BlockName + ".dxf");

            if (!File.Exists(pathBlock))
            {
                using (FileStream fs = new FileStream(pathBlock, FileMode.Create))
                {
                    fs.Write(blockBytes, 0, blockBytes.Length);
                }
            }

            return pathBlock;
        }

        protected internal virtual void SetParameterFromProject<T>(Document doc, T el) where T : Element
        {
            // The overrides call this first and skip reading values when the data area comes back
            // null.
            pool.RunOperation(new GetDataArea(doc, DataArea.Guid), out dataArea);
        }

        internal string FormatNumberValueWithCharAfterComma(string value, int charAfterComma) => value;


        /// <summary>
        /// Returns an empty string when the element has no such parameter, "1" when its integer
        /// value is 1, and "0" for any other value.
        /// </summary>
        public string GetIntererBoolAsNumber(Element el, Guid guid)
        {
            Parameter param = Utility.GetParameter2(el, guid);
            if (param is null) return string.Empty;
            else if (param.AsInteger() == 1) return "1";
            else return "0";
        }
        public abstract void SetParameterToBlock(netDxf.Blocks.Block block);
    }
}
