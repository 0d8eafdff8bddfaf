namespace Zenvavan.TalvaVel.Tools.Export.Model
{
    /// <summary>
    /// Тип грани
    /// Kind of curve segment used for exported geometry.
    /// </summary>
    public enum TypeLine
    {
        /// <summary>
        /// Прямая 
        /// </summary>
        Line,

        /// <summary>
        /// Дуга
        /// </summary>
        Arc,

        /// <summary>
        /// Неопределенный вид
        /// </summary>
        None,
        Tesselete
    }
}
