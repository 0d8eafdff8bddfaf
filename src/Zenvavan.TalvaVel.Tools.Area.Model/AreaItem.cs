namespace Zenvavan.TalvaVel.Tools.Area.Model
{
    /// <summary>
    /// An element checked by the Area tool, with what the check found.
    /// </summary>
    public class AreaItem
    {
        public int ElementId { get; set; }
        public bool IsParameterErrors { get; set; }
        public bool IsAreasErrors { get; set; }
    }
}
