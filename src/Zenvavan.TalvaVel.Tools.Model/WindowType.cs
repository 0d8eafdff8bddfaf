namespace Zenvavan.TalvaVel.Tools.Model
{
    /// <summary>
    /// Messenger tokens of the windows a tool asks to open.
    /// </summary>
    public enum WindowType
    {
        OpenFolder
    }
}
