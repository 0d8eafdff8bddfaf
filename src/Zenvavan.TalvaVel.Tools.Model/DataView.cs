using System;
using System.Collections.Generic;

namespace Zenvavan.TalvaVel.Tools.Model
{
    /// <summary>
    /// Data of one view, kept in extensible storage on the view: parameter Guid to string value.
    /// </summary>
    public class DataView
    {
        /// <summary>
        /// Guid of the storage schema.
        /// </summary>
        internal static readonly Guid Guid = new Guid("a8d4e61f-03b7-4f52-8c9e-1b6a7d2f4e85");

        public IDictionary<Guid, string> Parameters { get; set; } = new Dictionary<Guid, string>();
    }
}
