using System;
using System.Collections.Generic;
using Zenvavan.TalvaVel.Tools.Model.Parameter;

namespace Zenvavan.TalvaVel.Tools.Setting.Model
{
    /// <summary>
    /// A project-information parameter of a project type's set, with the values that mean "not filled".
    /// </summary>
    public class ParameterSetItem
    {
        private readonly ProjectParameter parameter;

        public ParameterSetItem(ProjectParameter parameter)
        {
            this.parameter = parameter;
        }

        public Guid Guid => parameter.Guid;
        public bool Required { get; set; } = true;
        public List<string> ErrorValues { get; } = new List<string> { null, string.Empty };

        public string GetSimlpeStringValue(Autodesk.Revit.DB.Parameter param) => parameter.GetSimlpeStringValue(param);
    }
}
