using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using Zenvavan.Operation;
using Zenvavan.TalvaVel.Tools.Model;

namespace Zenvavan.TalvaVel.Tools.Cmd
{
    /// <summary>
    /// Keeps the data of a view on the view, creating the storage schema when it is missing.
    /// </summary>
    public class SetDataView : IOperation
    {
        private readonly View view;
        private readonly DataView data;

        public SetDataView(View view, DataView data)
        {
            this.view = view;
            this.data = data;
        }

        public void Execute()
        {
            Schema schema = Schema.Lookup(DataView.Guid);
            if (schema == null)
            {
                var builder = new SchemaBuilder(DataView.Guid);
                builder.SetSchemaName(nameof(DataView));
                builder.AddMapField(nameof(DataView.Parameters), typeof(Guid), typeof(string));
                schema = builder.Finish();
            }
            var entity = new Entity(schema);
            entity.Set<IDictionary<Guid, string>>(nameof(DataView.Parameters), data.Parameters);
            view.SetEntity(entity);
        }
    }
}
