namespace Zenvavan.TalvaVel.Tools.Export.Model
{
    public class BaseData
    {
        /// <summary>
        /// Коэфициент листа
        /// </summary>
        public double ScaleSheet => 10;

    }
}
