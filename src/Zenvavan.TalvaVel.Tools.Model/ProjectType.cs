namespace Zenvavan.TalvaVel.Tools.Model
{
    /// <summary>
    /// Project type of the export settings. Each authority has a Latin and a Cyrillic name of the
    /// same value: General = РЗ, Jerusalem = Йерусалим, TelAviv = Муниципалитет.
    /// </summary>
    public enum ProjectType
    {
        None,
        Other,
        Apartment,
        Harmonica,
        Complex,
        General,
        Jerusalem,
        TelAviv,
        РЗ = General,
        Йерусалим = Jerusalem,
        Муниципалитет = TelAviv
    }
}
