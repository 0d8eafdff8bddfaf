using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using Zenvavan.Operation;
using Zenvavan.TalvaVel.Tools.Model;

namespace Zenvavan.TalvaVel.Tools.Cmd
{
    /// <summary>
    /// Reads the data kept on a view; a view without data gives an empty DataView, never null.
    /// </summary>
    public class GetDataView : IOperation<DataView>
    {
        private readonly View view;

        public GetDataView(View view)
        {
            this.view = view;
        }

        public DataView Execute()
        {
            var data = new DataView();
            Schema schema = Schema.Lookup(DataView.Guid);
            Entity entity = schema == null ? null : view.GetEntity(schema);
            if (entity != null && entity.IsValid())
                data.Parameters = new Dictionary<Guid, string>(entity.Get<IDictionary<Guid, string>>(nameof(DataView.Parameters)));
            return data;
        }
    }
}
