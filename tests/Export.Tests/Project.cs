/*
 * Builds the in-memory Revit model that every export test starts from: a document with one sheet,
 * a fresh temporary folder for output and, when a project type is given, the export settings
 * stored as an extensible-storage entity on the project information. The helper methods then add
 * plan views, viewports on that sheet, title blocks and shared-parameter values, all bound to the
 * same document. Tests call the constructor first and the helpers after it.
 */
using System;
using System.IO;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using Zenvavan.Operation;
using Zenvavan.TalvaVel.Tools.Cmd;
using Zenvavan.TalvaVel.Tools.Model;
using Zenvavan.TalvaVel.Tools.Model.Parameter;

// The block files and the storage schemas are shared by all tests.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Export.Tests
{
    /// <summary>
    /// A stand-in project "Tower" with the sheet A101, its export settings and an empty export folder.
    /// </summary>
    internal class Project
    {
        public Project(ProjectType? projectType = null, string emptySymbol = null)
        {
            Doc = new Document("Tower");
            Sheet = new ViewSheet(Doc) { Name = "A101" };
            // A new GUID for each instance keeps each test's output folder apart; the folder is
            // created here and nothing in this class deletes it.
            Folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "export-tests", Guid.NewGuid().ToString())).FullName;
            // Without a project type no settings entity is written to the project information.
            if (projectType == null)
                return;
            // The schema is built only when the lookup finds none under this GUID, so later
            // instances reuse the one registered first.
            Schema schema = Schema.Lookup(DataArea.Guid);
            if (schema == null)
            {
                var builder = new SchemaBuilder(DataArea.Guid);
                builder.AddSimpleField("ProjectType", typeof(int));
                builder.AddSimpleField("EmptySymbol", typeof(string));
                schema = builder.Finish();
            }
            var entity = new Entity(schema);
            // The enum is stored by its integer value, matching the int field declared for
            // ProjectType.
            entity.Set("ProjectType", (int)projectType);
            entity.Set<string>("EmptySymbol", emptySymbol);
            Doc.ProjectInformation.SetEntity(entity);
        }

        public Document Doc { get; }
        public ViewSheet Sheet { get; }
        public string Folder { get; }

        /// <summary>
        /// The export settings as the export reads them.
        /// </summary>
        public DataArea Data
        {
            get
            {
                // The operator is disposed after this single operation, and the settings come back
                // through the out parameter.
                using (IOperator @operator = new Operator())
                {
                    @operator.RunOperation(new GetDataArea(Doc, DataArea.Guid), out DataArea data);
                    return data;
                }
            }
        }

        /// <summary>
        /// Each call creates a new level, so two plans never share one; without a view type the
        /// plan is an area plan.
        /// </summary>
        public ViewPlan Plan(int scale, ViewType viewType = ViewType.AreaPlan, double elevation = 0) =>
            new ViewPlan(Doc) { Name = "Level", Scale = scale, ViewType = viewType, GenLevel = new Level(Doc) { Elevation = elevation } };

        /// <summary>
        /// The viewport is owned by the sheet, shows the given view and is centred on the origin.
        /// </summary>
        public Viewport Place(View view) =>
            new Viewport(Doc) { Name = view.Name, ViewId = view.Id, OwnerViewId = Sheet.Id, BoxCenter = XYZ.Zero };

        /// <summary>
        /// A title block on the sheet; sizes in feet.
        /// </summary>
        public FamilyInstance TitleBlock(double minX, double minY, double width = 2, double height = 1)
        {
            // The box runs from (minX, minY) to (minX + width, minY + height); for TitleBlock(1,
            // 2) that is (1, 2) to (3, 3).
            var titleBlock = new FamilyInstance(Doc)
            {
                Category = Category.GetCategory(Doc, BuiltInCategory.OST_TitleBlocks),
                OwnerViewId = Sheet.Id,
                BoundingBox = new BoundingBoxXYZ { Min = new XYZ(minX, minY, 0), Max = new XYZ(minX + width, minY + height, 0) }
            };
            // Width and height are also set as sheet parameters, equal to the box's size in feet.
            titleBlock.AddParameter(new Parameter(BuiltInParameter.SHEET_WIDTH, width));
            titleBlock.AddParameter(new Parameter(BuiltInParameter.SHEET_HEIGHT, height));
            return titleBlock;
        }

        /// <summary>
        /// Sets shared parameters of an element, by descriptor.
        /// </summary>
        public static T With<T>(T element, params (ProjectParameter Parameter, object Value)[] values) where T : Element
        {
            // Each value is keyed by its descriptor's GUID, and the same element is returned so
            // the call can wrap an element passed straight in.
            foreach (var value in values)
                element.AddParameter(new Parameter(value.Parameter.Guid, value.Value));
            return element;
        }
    }
}
