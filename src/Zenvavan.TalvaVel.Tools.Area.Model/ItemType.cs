namespace Zenvavan.TalvaVel.Tools.Area.Model
{
    /// <summary>
    /// Kind of a group of the Area tool.
    /// </summary>
    public enum ItemType
    {
        Plan,
        GrossArea
    }
}
