using System.Collections.Generic;

namespace Zenvavan.TalvaVel.Tools.Area.Model
{
    public class AreaCategory
    {
        public List<AreaGroup> AreaGroups { get; set; }
    }
}
