/*
 * For each title block on a sheet, collects its size, its bounding box, the sheet's viewports and
 * a scale ratio. It then shifts every entry relative to the smallest title-block corner
 * coordinates. The results go to the callback with a null exception. When the sheet has no
 * viewports, or has no title blocks, the list passed on is empty.
 */
using Autodesk.Revit.DB;
using System;
using System.Linq;
using Zenvavan.TalvaVel.Tools.Export.Model;
using System.Collections.Generic;
using Zenvavan.Service;

namespace Zenvavan.TalvaVel.Tools.Export.Service
{
    /// <summary>
    /// Вывод информации о листе
    /// </summary>
    public class ServiceSheetData : IServiceSheetData
    {

        public void GetSheetData(ViewSheet sheet, Action<IEnumerable<SheetData>, Exception> callback)
        {
            Document doc = sheet.Document;

            SheetData sheetData = null;


            IList<Element> titleBlocks = new FilteredElementCollector(doc, sheet.Id).
                OfClass(typeof(FamilyInstance)).
                OfCategory(BuiltInCategory.OST_TitleBlocks).
                ToElements();


            IEnumerable<Viewport> viewports = new FilteredElementCollector(doc, sheet.Id).OfClass(typeof(Viewport))?.Cast<Viewport>();


            List<SheetData> datas = new List<SheetData>();


            // When there are no viewports, no entry is made, even if title blocks exist.
            if (titleBlocks != null && viewports != null && viewports.Count() > 0)
                foreach (Element titleBlock in titleBlocks)
                {

                    double height = titleBlock.get_Parameter(BuiltInParameter.SHEET_HEIGHT).AsDouble();
                    double width = titleBlock.get_Parameter(BuiltInParameter.SHEET_WIDTH).AsDouble();
                    BoundingBoxXYZ boundingBox = titleBlock.get_BoundingBox(sheet);

                    sheetData = new SheetData()
                    {
                        Height = height,
                        Width = width,
                        TitleBlockBoundingBox = boundingBox,
                        Viewports = viewports
                    };

                    // The scale is read from the first viewport only and is used for every title
                    // block. The ratio divides it by ScaleSheet twice, so a 1:100 viewport gives
                    // 100 / 10 / 10 = 1.
                    int? scale = viewports.FirstOrDefault()?.get_Parameter(BuiltInParameter.VIEWPORT_ATTACHED_VIEWSCALE).AsInteger();

                    sheetData.ScaleRatio = scale == null ? 1 : scale.Value / sheetData.ScaleSheet / sheetData.ScaleSheet;

                    datas.Add(sheetData);


                }



            if (datas.Count > 0)
            {
                // The smallest X and the smallest Y are taken separately, so minPoint can combine
                // the corners of different title blocks.
                var minX = datas.Select(e => e.TitleBlockBoundingBox.Min.X).OrderBy(e => e).First();
                var minY = datas.Select(e => e.TitleBlockBoundingBox.Min.Y).OrderBy(e => e).First();

                var minPoint = new XYZ(minX, minY, 0);

                datas.ForEach((e) =>
                {
                    // ZeroShift is each title block's minimum corner minus minPoint, with each
                    // coordinate passed through Util.FootToMm and multiplied by ScaleSheet and
                    // ScaleRatio. The block holding the smallest value on an axis gets zero on
                    // that axis.
                    e.ZeroShift = new XYZ(
                                    Util.FootToMm(e.TitleBlockBoundingBox.Min.X) * e.ScaleSheet * e.ScaleRatio,
                                    Util.FootToMm(e.TitleBlockBoundingBox.Min.Y) * e.ScaleSheet * e.ScaleRatio,
                                    0) -
                                    new XYZ(
                                    Util.FootToMm(minPoint.X) * e.ScaleSheet * e.ScaleRatio,
                                    Util.FootToMm(minPoint.Y) * e.ScaleSheet * e.ScaleRatio,
                                    0);

                    e.PointZero = minPoint;
                });


            }
            callback.Invoke(datas, null);
        }
    }
}
