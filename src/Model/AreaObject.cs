using Autodesk.Revit.DB;
using System.Collections.Generic;

namespace Zenvavan.TalvaVel.Tools.Export.Model
{
    /// <summary>
    /// Описывает площадь
    /// </summary>
    public class AreaObject
    {
        /// <summary>
        /// Only the id is kept, so the source element must be looked up again in its document when
        /// needed.
        /// </summary>
        public ElementId AreaId { get; }
        /// <summary>
        /// Описывает площадь
        /// </summary>
        /// <param name="area">Проверяемый объект</param>
        public AreaObject(Element area)
        {
            this.AreaId = area.Id;
        }

        /// <summary>
        /// Набор граней составляющих площадь
        /// </summary>
        public List<List<AreaLine>> AreaLines { get; set; }

        /// <summary>
        /// Найденный центр площади
        /// </summary>
        public XYZ Centred { get; set; }
    }
}
