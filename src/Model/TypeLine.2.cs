namespace Zenvavan.TalvaVel.Tools.Export.Model
{
    /// <summary>
    /// Kind of curve segment used for exported geometry.
    /// </summary>
    public enum TypeLine
    {
        Line,
        Arc,
        Tesselete
    }
}
