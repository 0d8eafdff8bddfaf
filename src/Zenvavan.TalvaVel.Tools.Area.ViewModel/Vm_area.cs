using System.Collections.Generic;
using GalaSoft.MvvmLight;
using Zenvavan.TalvaVel.Tools.Area.Model;

namespace Zenvavan.TalvaVel.Tools.Area.ViewModel
{
    /// <summary>
    /// The Area tool's view model, registered in SimpleIoc by that tool; here only what the export reads.
    /// </summary>
    public class Vm_area : ViewModelBase
    {
        public IEnumerable<AreaCategory> AreaCategories { get; set; }
    }
}
