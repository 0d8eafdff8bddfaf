/*
 * Contract for collecting data about a Revit sheet, where the results and an exception are handed
 * to a callback instead of being returned.
 */
using Autodesk.Revit.DB;
using Zenvavan.TalvaVel.Tools.Export.Model;
using System;
using System.Collections.Generic;

namespace Zenvavan.TalvaVel.Tools.Export.Service
{
    public interface IServiceSheetData
    {
        void GetSheetData(ViewSheet sheet, Action<IEnumerable<SheetData>, Exception> callback);
    }
}
