/*
 * Builds a ViewportData with the given pointZero for each viewport whose view is an area plan. It
 * then passes the list to the callback with a null exception.
 */
using Autodesk.Revit.DB;
using Zenvavan.TalvaVel.Tools.Export.Model;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Zenvavan.TalvaVel.Tools.Export.Service
{
    /// <summary>
    /// Вывод информации о видовых экранах на листе
    /// </summary>
    public class ServiceViewportData : IServiceViewportData
    {
        /// <summary>
        /// Обновить данные видовых экранов
        /// </summary>
        /// <param name="viewports"></param>
        /// <param name="pointZero">Центр расчета координат</param>
        /// <param name="callback"></param>
        public void GetViewportData(IEnumerable<Viewport> viewports, XYZ pointZero, Action<List<ViewportData>, Exception> callback)
        {
            List<ViewportData> viewportDatas = new List<ViewportData>();
            // Null or empty input still invokes the callback with an empty list, so the callback
            // runs in this case too.
            if (viewports == null || viewports.Count() == 0)
            {
                callback.Invoke(viewportDatas, null);
                return;
            }

            foreach (Viewport viewport in viewports)
            {

                // A viewport is skipped without notice if it has no document, if its view cannot
                // be resolved, or if its view is not an area plan.
                if (viewport.Document == null)
                    continue;
                View view = viewport.Document.GetElement(viewport.ViewId) as View;
                if (view == null)
                    continue;
                if (view.ViewType != ViewType.AreaPlan)
                    continue;

                viewportDatas.Add(new ViewportData(viewport, pointZero));

            }
            callback.Invoke(viewportDatas, null);

        }
    }
}
