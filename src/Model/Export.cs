/*
 * Abstract base for sheet exporters. It holds the document, sheet and area data given at
 * construction, checks that the output folder exists, and builds the file name once per instance.
 * Subclasses implement ExportSheet and set PathExportFile to the written file. They may override
 * GetName, which Name calls lazily and caches.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Zenvavan.TalvaVel.Tools.Model.Parameter;
using System;
using System.IO;
using System.Linq;
using Zenvavan.TalvaVel.Tools.Localization;
using System.Windows;
using Zenvavan.TalvaVel.Tools.Model;

namespace Zenvavan.TalvaVel.Tools.Export.Model
{
    /// <summary>
    /// Класс для экспорта
    /// </summary>
    public abstract class Export
    {
        internal bool isChecked;

        /// <summary>
        /// Документ
        /// </summary>
        internal readonly Document doc;
        /// <summary>
        /// Лист к которому применяются настройки
        /// </summary>
        internal readonly ViewSheet sheet;
        /// <summary>
        /// Данные для экспорта
        /// </summary>
        internal readonly DataArea data;




        public abstract bool ExportSheet(Document doc, ViewSheet sheet, string path);


        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="doc">Документ</param>
        /// <param name="sheet">Лист к которому применяются настройки</param>
        public Export(Document doc, ViewSheet sheet, DataArea data)
        {
            this.doc = doc;
            this.sheet = sheet;
            this.data = data;
        }

        /// <summary>
        /// Проверка
        /// </summary>
        /// <param name="data">Данные для экспорта</param>
        /// <param name="sheet">Проверяемый лист</param>
        /// <param name="path">Путь для сохранения</param>
        /// <returns>true - если проверка пройдена,  false - если проверка не пройдена</returns>
        internal bool Check(DataArea data, ViewSheet sheet, string path)
        {

            // Only the folder's existence is checked, and data and sheet are not read here. If the
            // folder is missing, the user sees a message and false is returned.
            if (!Directory.Exists(path))
            {
                MessageBox.Show(MyAppResource._notExistSelectFolder, MyAppResource.attention);
                return false;
            }

            return true;
        }


        private string name;
        internal virtual string GetName()
        {
            // The name depends on the project type. Harmonica uses the project's shared
            // file-number parameter with a "_harmonica" suffix and falls back to the sheet name.
            // Apartment puts "150_" before the document title. Every other type uses the sheet
            // name.
            switch (data.ProjectType)
            {
                case ProjectType.Harmonica:
                    var bookmarkParameter = ListOfParameters.Get.FileNumber;

                    // The parameter is matched by its shared GUID among the project information
                    // parameters. If nothing matches, the sheet name is used.
                    var projectBookmarkParameterValue = doc.ProjectInformation.Parameters.Cast<Autodesk.Revit.DB.Parameter>()
                        .Where(e => e.IsShared)
                        .FirstOrDefault(e => e.GUID == bookmarkParameter.Guid);

                    if (projectBookmarkParameterValue != null)
                    {
                        // The read method follows the type in the parameter definition, so an
                        // integer value of 12 becomes "12_harmonica".
                        if (bookmarkParameter.ParameterType == ParameterType.Integer)
                        {
                            return projectBookmarkParameterValue.AsInteger().ToString() + "_harmonica";
                        }
                        else
                        {
                            return projectBookmarkParameterValue.AsString() + "_harmonica";
                        }
                    }
                    else
                    {
                        return sheet.Name;
                    }
                case ProjectType.Apartment:
                    {
                        return "150_" + doc.Title;
                    }
                case ProjectType.Other:
                default:
                    return sheet.Name;
            }
        }
        /// <summary>
        /// GetName runs on the first access and the result is cached in name, so later changes to
        /// the document or sheet do not alter it.
        /// </summary>
        public string Name => name ?? (name = GetName());


        /// <summary>
        /// Путь к файлуд для печати
        /// </summary>
        public string PathExportFile { get; protected internal set; }
    }
}
