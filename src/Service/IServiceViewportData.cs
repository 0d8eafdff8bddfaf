/*
 * Contract for collecting data about a set of viewports and a reference point, where a list of
 * results and an exception are handed to a callback instead of being returned.
 */
using Autodesk.Revit.DB;
using Zenvavan.TalvaVel.Tools.Export.Model;
using System;
using System.Collections.Generic;

namespace Zenvavan.TalvaVel.Tools.Export.Service
{
    public interface IServiceViewportData
    {
         void GetViewportData(IEnumerable<Viewport> viewports, XYZ pointZero, Action<List<ViewportData>, Exception> callback);
    }
}
