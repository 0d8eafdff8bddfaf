using System;
using System.IO;
using Zenvavan.Operation;

namespace Zenvavan.TalvaVel.Tools.Cmd
{
    /// <summary>
    /// The add-in's folder under the user's documents, created when missing.
    /// </summary>
    public class GetDocumentFolder : IOperation<string>
    {
        public string Execute()
        {
            string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "TalvaVel");
            Directory.CreateDirectory(folder);
            return folder;
        }
    }
}
