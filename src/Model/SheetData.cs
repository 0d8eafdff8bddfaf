/*
 * Carries the size, placement and scale of one title block and draws its frame into a DXF
 * document. GetSheetData fills the values and shift; CreatePolyLine then adds the frame rectangle
 * and PlaceFrameBlock the title block insert at its top-right corner. Both share ScaleKooficient,
 * set on the first call, and both draw nothing for Муниципалитет.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Zenvavan.TalvaVel.Tools.Export.Block;
using Zenvavan.TalvaVel.Tools.Model;
using Zenvavan.Service;
using netDxf;
using netDxf.Entities;

namespace Zenvavan.TalvaVel.Tools.Export.Model
{
    public class SheetData : BaseData
    {
        public XYZ ZeroShift { get; set; }
        public XYZ PointZero { get; set; }
        public double Width { get; set; }
        public double Height { get; set; }
        public double ScaleRatio { get; set; }
        /// <summary>
        /// Set once from the first scale passed in; later calls with another scale keep the first
        /// value.
        /// </summary>
        public double? ScaleKooficient { get; private set; }
        public BoundingBoxXYZ TitleBlockBoundingBox { get; set; }
        public IEnumerable<Viewport> Viewports { get; set; }

        public LwPolyline CreatePolyLine(ProjectType projectType, int scale, DxfDocument dxf)
        {
            // Example: scale 100 gives 1, scale 50 gives 2.
            ScaleKooficient ??= 100d / scale;
            if (projectType != ProjectType.Муниципалитет)
            {
                // Corners run from the origin up by the height, across by the width, then back
                // down, all times ScaleKooficient; sizes are scaled like ZeroShift so the frame
                // matches the shifted title block.
                var point1 = ZeroShift * ScaleKooficient.Value;
                var point2 = (ZeroShift + XYZ.BasisY * Height.FootToMm() * ScaleSheet * ScaleRatio) * ScaleKooficient.Value;
                var point3 = (ZeroShift + XYZ.BasisY * Height.FootToMm() * ScaleSheet * ScaleRatio + XYZ.BasisX * Width.FootToMm() * ScaleSheet * ScaleRatio) * ScaleKooficient.Value;
                var point4 = (ZeroShift + XYZ.BasisX * Width.FootToMm() * ScaleSheet * ScaleRatio) * ScaleKooficient.Value;
                LwPolyline polyline = new LwPolyline();
                polyline.Vertexes.Add(new LwPolylineVertex(point1.X, point1.Y));
                polyline.Vertexes.Add(new LwPolylineVertex(point2.X, point2.Y));
                polyline.Vertexes.Add(new LwPolylineVertex(point3.X, point3.Y));
                polyline.Vertexes.Add(new LwPolylineVertex(point4.X, point4.Y));
                polyline.SetConstantWidth(0);
                polyline.IsClosed = true;
                var layer = new LayerManager(projectType);
                polyline.Layer = layer.FrameLines();
                dxf.AddEntity(polyline);
                return polyline;
            }
            return null;
        }

        public void PlaceFrameBlock(DxfDocument dxf, ProjectType projectType, int scale, ViewSheet sheet)
        {
            if (projectType != ProjectType.Муниципалитет)
            {
                ScaleKooficient ??= 100d / scale;
                // Top-right frame corner, before ScaleKooficient is applied.
                XYZ point = ZeroShift + XYZ.BasisY * Height.FootToMm() * ScaleSheet * ScaleRatio + XYZ.BasisX * Width.FootToMm() * ScaleSheet * ScaleRatio;

                Document document = sheet.Document;

                BlockBase blockFrame = null;
                double offsetHeight = 20;
                double insertScale = 1;
                // РЗ inserts its block ten times larger with offset 1.5; Йерусалим keeps scale 1
                // and offset 20.
                if (projectType == ProjectType.РЗ)
                {
                    blockFrame = new BlockFrameGeneral(point);
                    insertScale = 10;
                    offsetHeight = 1.5;
                }
                else if (projectType == ProjectType.Йерусалим)
                {
                    blockFrame = new BlockFrameJerusalem(point, $"{scale}");
                }
                netDxf.Blocks.Block block = netDxf.Blocks.Block.Load(blockFrame.GetPathBlock(), blockFrame.BlockName);
                blockFrame.SetParameterFromProject(document, document.ProjectInformation);
                blockFrame.SetParameterToBlock(block);
                var layer = new LayerManager(projectType);
                // Moves left by 10 * ScaleSheet and down by (10 + offsetHeight) * ScaleSheet.
                // Example: ScaleSheet 10 and ScaleKooficient 1 give 100 and 115 for РЗ, 100 and
                // 300 for Йерусалим.
                Insert insert = new Insert(block, new Vector3((point.X - 10 * ScaleSheet) * ScaleKooficient.Value, (point.Y - 10 * ScaleSheet - offsetHeight * ScaleSheet) * ScaleKooficient.Value, 0))
                {
                    Layer = layer.FrameBlock()
                };
                insert.Scale = new Vector3(insertScale * ScaleKooficient.Value, insertScale * ScaleKooficient.Value, insertScale * ScaleKooficient.Value);

                insert.TransformAttributes();
                dxf.AddEntity(insert);
            }
        }
    }
}
