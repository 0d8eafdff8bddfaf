using System.Collections.Generic;
using System.Linq;
using Zenvavan.TalvaVel.Tools.Model;
using Zenvavan.TalvaVel.Tools.Model.Parameter;

namespace Zenvavan.TalvaVel.Tools.Setting.Model
{
    /// <summary>
    /// The project-information parameters that the export of each project type reads.
    /// </summary>
    public static class ParameterSet
    {
        public static IEnumerable<ParameterSetItem> GetProjectSet(ProjectType projectType)
        {
            ListOfParameters list = ListOfParameters.Get;
            ProjectParameter[] parameters;
            switch (projectType)
            {
                case ProjectType.General:
                    parameters = new[] { list.PageNumber };
                    break;
                case ProjectType.Jerusalem:
                    parameters = new[] { list.OldX, list.OldY, list.HeightBuilding, list.OldAltitude0Level, list.SiteArea, list.ProjectName };
                    break;
                case ProjectType.Harmonica:
                    parameters = new[] { list.FileNumber };
                    break;
                default:
                    parameters = new ProjectParameter[0];
                    break;
            }
            return parameters.Select(e => new ParameterSetItem(e)).ToList();
        }
    }
}
