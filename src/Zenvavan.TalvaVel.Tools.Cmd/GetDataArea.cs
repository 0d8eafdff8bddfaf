using System;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using Zenvavan.Operation;
using Zenvavan.TalvaVel.Tools.Model;

namespace Zenvavan.TalvaVel.Tools.Cmd
{
    /// <summary>
    /// Reads the project's export settings from the project information; null when it has none.
    /// </summary>
    public class GetDataArea : IOperation<DataArea>
    {
        private readonly Document doc;
        private readonly Guid schemaGuid;

        public GetDataArea(Document doc, Guid schemaGuid)
        {
            this.doc = doc;
            this.schemaGuid = schemaGuid;
        }

        public DataArea Execute()
        {
            Schema schema = Schema.Lookup(schemaGuid);
            if (schema == null)
                return null;
            Entity entity = doc.ProjectInformation.GetEntity(schema);
            if (!entity.IsValid())
                return null;
            return new DataArea
            {
                ProjectType = (ProjectType)entity.Get<int>(nameof(DataArea.ProjectType)),
                EmptySymbol = entity.Get<string>(nameof(DataArea.EmptySymbol))
            };
        }
    }
}
