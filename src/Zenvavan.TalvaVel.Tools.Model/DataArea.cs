using System;

namespace Zenvavan.TalvaVel.Tools.Model
{
    /// <summary>
    /// Export settings of the project, kept in extensible storage on the project information.
    /// </summary>
    public class DataArea
    {
        /// <summary>
        /// Guid of the storage schema.
        /// </summary>
        public static readonly Guid Guid = new Guid("5b3f0c7e-2d8a-4c1e-9a64-7f1d2e8b9c30");

        public ProjectType ProjectType { get; set; }

        /// <summary>
        /// Symbol that marks an empty value in parameters.
        /// </summary>
        public string EmptySymbol { get; set; }
    }
}
