using System.Collections.Generic;

namespace Zenvavan.TalvaVel.Tools.Area.Model
{
    public class AreaGroup
    {
        public ItemType ItemType { get; set; }
        public List<AreaItem> Items { get; set; }
    }
}
