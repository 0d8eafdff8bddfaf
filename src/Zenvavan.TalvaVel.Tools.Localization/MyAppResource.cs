namespace Zenvavan.TalvaVel.Tools.Localization
{
    /// <summary>
    /// Texts shown to the user.
    /// </summary>
    public static class MyAppResource
    {
        public static string _notExistSelectFolder => "The selected folder does not exist.";
        public static string _selectFolder => "Select the export folder";
        public static string attention => "Attention!";
        public static string exportCAD => "Export CAD";
        public static string exportNotPossible => "Export is not possible, these files are open in another program: {0}";
    }
}
