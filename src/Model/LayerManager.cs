/*
 * Maps the project type to the DXF layer each drawn part goes on: area, floor and frame, each in a
 * block and a lines variant. Every call builds a new Layer with lineweight W0, and types without a
 * case get null. For РЗ both variants of a part share one layer name, for Йерусалим they differ,
 * and Муниципалитет has its own colored area and floor layers but reuses the Йерусалим frame
 * names.
 */
using Zenvavan.TalvaVel.Tools.Model;
using netDxf;
using netDxf.Tables;

namespace Zenvavan.TalvaVel.Tools.Export.Model
{
    /// <summary>
    /// Holds nothing but the project type fixed in the constructor; SheetData creates one at each
    /// use.
    /// </summary>
    internal class LayerManager
    {
        private readonly ProjectType projectType;

        public LayerManager(ProjectType projectType)
        {
            this.projectType = projectType;
        }

        /// <summary>
        /// Layer for area blocks; РЗ shares RZ_AREA with AreaLines and Муниципалитет shares the red
        /// muni_area.
        /// </summary>
        public Layer AreaBlock()
        {
            switch (projectType)
            {
                case ProjectType.РЗ:
                    return new Layer("RZ_AREA")
                    {
                        Lineweight = Lineweight.W0,
                        Color = new AciColor()
                    };

                case ProjectType.Йерусалим:
                    return new Layer("AREA_PLAN_SYMBOL")
                    {
                        Lineweight = Lineweight.W0,
                        Color = new AciColor()
                    };

                // Муниципалитет is the only case in AreaBlock that sets a named color; the others
                // use a default AciColor.
                case ProjectType.Муниципалитет:
                    return new Layer("muni_area")
                    {
                        Lineweight = Lineweight.W0,
                        Color = AciColor.Red
                    };

                // Project types without a case yield null rather than a layer.
                default:
                    return null;
            }
        }

        /// <summary>
        /// Layer for area boundary lines; same choices as AreaBlock except Йерусалим, which uses
        /// AREA_PLAN_BORDER instead of AREA_PLAN_SYMBOL.
        /// </summary>
        public Layer AreaLines()
        {
            switch (projectType)
            {
                case ProjectType.РЗ:
                    return new Layer("RZ_AREA")
                    {
                        Lineweight = Lineweight.W0,
                        Color = new AciColor()
                    };

                case ProjectType.Йерусалим:
                    return new Layer("AREA_PLAN_BORDER")
                    {
                        Lineweight = Lineweight.W0,
                        Color = new AciColor()
                    };

                case ProjectType.Муниципалитет:
                    return new Layer("muni_area")
                    {
                        Lineweight = Lineweight.W0,
                        Color = AciColor.Red
                    };

                default:
                    return null;
            }
        }

        /// <summary>
        /// Layer for floor blocks; Йерусалим puts them on AREA_PLAN_FLOOR_TABLE, apart from the
        /// floor frame layer of FloorLines.
        /// </summary>
        public Layer FloorBlock()
        {
            switch (projectType)
            {
                case ProjectType.РЗ:
                    return new Layer("RZ_FLOOR")
                    {
                        Lineweight = Lineweight.W0,
                        Color = new AciColor()
                    };

                case ProjectType.Йерусалим:
                    return new Layer("AREA_PLAN_FLOOR_TABLE")
                    {
                        Lineweight = Lineweight.W0,
                        Color = new AciColor()
                    };

                case ProjectType.Муниципалитет:
                    // Муниципалитет floor layers are magenta, while its area layers are red.
                    return new Layer("muni_floor")
                    {
                        Lineweight = Lineweight.W0,
                        Color = AciColor.Magenta
                    };

                default:
                    return null;
            }
        }

        /// <summary>
        /// Layer for floor outline lines; РЗ gives the same RZ_FLOOR name as FloorBlock.
        /// </summary>
        public Layer FloorLines()
        {
            switch (projectType)
            {
                case ProjectType.РЗ:
                    return new Layer("RZ_FLOOR")
                    {
                        Lineweight = Lineweight.W0,
                        Color = new AciColor()
                    };

                case ProjectType.Йерусалим:
                    return new Layer("AREA_PLAN_FLOOR_FRAME")
                    {
                        Lineweight = Lineweight.W0,
                        Color = new AciColor()
                    };

                case ProjectType.Муниципалитет:
                    return new Layer("muni_floor")
                    {
                        Lineweight = Lineweight.W0,
                        Color = AciColor.Magenta
                    };

                default:
                    return null;
            }
        }

        /// <summary>
        /// Layer for the title block insert placed by SheetData.PlaceFrameBlock.
        /// </summary>
        public Layer FrameBlock()
        {
            switch (projectType)
            {
                case ProjectType.РЗ:
                    return new Layer("RZ_FRAME")
                    {
                        Lineweight = Lineweight.W0,
                        Color = new AciColor()
                    };

                case ProjectType.Йерусалим:
                    return new Layer("AREA_PLAN_MAIN_TABLE")
                    {
                        Lineweight = Lineweight.W0,
                        Color = new AciColor()
                    };

                // Same table layer as Йерусалим, but SheetData returns before drawing frames for
                // Муниципалитет, so the shown callers never ask for it.
                case ProjectType.Муниципалитет:
                    return new Layer("AREA_PLAN_MAIN_TABLE")
                    {
                        Lineweight = Lineweight.W0,
                        Color = new AciColor()
                    };

                default:
                    return null;
            }
        }

        /// <summary>
        /// Layer for the sheet frame rectangle drawn by SheetData.CreatePolyLine.
        /// </summary>
        public Layer FrameLines()
        {
            switch (projectType)
            {
                case ProjectType.РЗ:
                    return new Layer("RZ_FRAME")
                    {
                        Lineweight = Lineweight.W0,
                        Color = new AciColor()
                    };

                case ProjectType.Йерусалим:
                    return new Layer("AREA_PLAN_MAIN_FRAME")
                    {
                        Lineweight = Lineweight.W0,
                        Color = new AciColor()
                    };

                // Same AREA_PLAN_MAIN_FRAME name as Йерусалим, separate from the
                // AREA_PLAN_MAIN_TABLE layer of FrameBlock.
                case ProjectType.Муниципалитет:
                    return new Layer("AREA_PLAN_MAIN_FRAME")
                    {
                        Lineweight = Lineweight.W0,
                        Color = new AciColor()
                    };

                default:
                    return null;
            }
        }
    }
}
