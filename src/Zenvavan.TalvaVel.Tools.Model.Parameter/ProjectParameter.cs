using System;
using Autodesk.Revit.DB;
using Zenvavan.Operation;
using Zenvavan.Service;
using Zenvavan.TalvaVel.Tools.Cmd;

namespace Zenvavan.TalvaVel.Tools.Model.Parameter
{
    /// <summary>
    /// Describes one parameter the tools read: its Guid, name and type.
    /// </summary>
    public class ProjectParameter
    {
        public ProjectParameter(string guid, string name, ParameterType parameterType, bool isCache = false)
        {
            Guid = new Guid(guid);
            Name = name;
            ParameterType = parameterType;
            IsCache = isCache;
        }

        public Guid Guid { get; }
        public string Name { get; }
        public ParameterType ParameterType { get; }

        /// <summary>
        /// The value is kept in the view's data (DataView) rather than in a shared parameter.
        /// </summary>
        internal bool IsCache { get; }

        /// <summary>
        /// The value as a string; null when the element does not hold it.
        /// </summary>
        public string GetStringValueFromProject<T>(T el) where T : Element
        {
            if (!IsCache)
                return GetSimlpeStringValue(Utility.GetParameter2(el, Guid));
            if (!(el is View view))
                return null;
            using (IOperator @operator = new Operator())
            {
                @operator.RunOperation(new GetDataView(view), out DataView data);
                return data.Parameters.TryGetValue(Guid, out string value) ? value : null;
            }
        }

        /// <summary>
        /// Text as it is, an integer as its number, any other value as its value string.
        /// </summary>
        public string GetSimlpeStringValue(Autodesk.Revit.DB.Parameter param)
        {
            switch (param?.StorageType)
            {
                case null:
                    return null;
                case StorageType.String:
                    return param.AsString();
                case StorageType.Integer:
                    return param.AsInteger().ToString();
                default:
                    return param.AsValueString();
            }
        }
    }
}
