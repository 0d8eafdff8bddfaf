/*
 * Exports a Revit sheet's area plans to DWFX, DAT and DXF files in a chosen folder, and can pack
 * them into one zip. Initialize stores the cached documents and runs Init. Init loads the area
 * data and the saved export folder, takes the sheet from a messenger callback, collects the
 * ViewPlans placed on that sheet, and runs Check to fill the five CheckModel flags the window
 * binds to. OkCommand edits the plans inside a transaction group, writes the files, and then rolls
 * every model change back, so only the files remain. The docs, data, sheet and plans fields are
 * set by Init and read by the commands, so Init must run before OkCommand.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Windows;
using System.Configuration;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Zenvavan.Operation;
using Zenvavan.TalvaVel.Tools.Cmd;
using Zenvavan.TalvaVel.Tools.Export.Model;
using Zenvavan.TalvaVel.Tools.Model;
using Zenvavan.TalvaVel.Tools.Model.Parameter;
using Zenvavan.TalvaVel.Tools.Setting.Cmd;
using Zenvavan.TalvaVel.Tools.Setting.Model;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight.Messaging;
using Zenvavan.TalvaVel.Tools.Area.Model;
using Zenvavan.TalvaVel.Tools.Area.ViewModel;
using Zenvavan.TalvaVel.Tools.Localization;
using Zenvavan.Service;
using Zenvavan.TalvaVel.Tools.Setting.Properties;
using SettingProperties = Zenvavan.TalvaVel.Tools.Setting.Properties;

namespace Zenvavan.TalvaVel.Tools.Export.ViewModel
{
  /// <summary>
  /// Exposes the export settings and pre-export checks as bindable properties; Set from
  /// ViewModelBase raises a change notification only when the value actually changes.
  /// </summary>
  public class Vm_export : ViewModelBase
  {
    #region Fields
    /// <summary>
    /// Area data read from the document in Init; null or ProjectType.None means the required
    /// parameters are absent.
    /// </summary>
    private DataArea data;
    private ViewSheet sheet;
    /// <summary>
    /// Viewports on the sheet; plans below holds the ViewPlans among them and stays null when there
    /// are none, which OkCommand treats as nothing to export.
    /// </summary>
    private IList<Element> viewports;

    internal CachedDocs.Documents docs;
    /// <summary>
    /// Starts true, so export stays blocked until Init has read usable area data.
    /// </summary>
    internal bool isParamsNotExist = true;
    /// <summary>
    /// Runs the document operations used throughout: reading and writing data, computing
    /// coordinates and heights.
    /// </summary>
    internal IOperator pool = new Operator();

    private string path;
    private bool isZip;
    private List<ViewPlan> plans;
    private bool isTag;

    /// <summary>
    /// Each check starts without errors; Check only raises these flags, and CheckProject is the
    /// only one it can set back to false.
    /// </summary>
    private CheckModel checkProject =
      new CheckModel
      {
        IsHasErrors = false,
        Name = "Required project parameters"
      };

    private CheckModel checkFloors =
      new CheckModel
      {
        IsHasErrors = false,
        Name = "Required floors parameters"
      };

    private CheckModel checkAreas =
      new CheckModel
      {
        IsHasErrors = false,
        Name = "Required areas parameters"
      };

    private CheckModel checkPlansForAreas =
      new CheckModel
      {
        IsHasErrors = false,
        Name = "Each Area Plan has areas"
      };

    private CheckModel checkScales =
      new CheckModel
      {
        IsHasErrors = false,
        Name = "Common scale for all Area Plans"
      };
    /// <summary>
    /// Static and public, so the transaction OkCommand is using can be reached outside this
    /// instance; each export run replaces it.
    /// </summary>
    public static Transaction tr;
    #endregion

    /// <summary>
    /// Entry point for the window: keeps the documents and runs Init, showing any exception that
    /// escapes in a message box.
    /// </summary>
    public void Initialize(CachedDocs.Documents docs)
    {
      this.docs = docs;
      try
      {
        Init();
      }
      catch (Exception e)
      {
        MessageBox.Show(e.GetBaseException() + e.Message + e.StackTrace);
      }
    }

    internal void Init()
    {
      try
      {
        // Sends the active document with the IExternalApplication type as token, then sends a
        // callback through which a recipient can replace docs.
        Messenger.Default.Send(docs.Doc, typeof(IExternalApplication));
        Messenger.Default.Send<Action<CachedDocs.Documents>>(d => { docs = d; });
        // Reads the area data from the document into data through the operator.
        pool.RunOperation(new GetDataArea(docs.Doc, DataArea.Guid), out data);
        // Missing data counts as "parameters do not exist", like ProjectType.None.
        IsParamsNotExist = data == null || data.ProjectType == ProjectType.None;
        // Starts from the folder that SelectCommand saved in the user settings.
        Path = SettingProperties.Settings.Default.PathExport;
        // The sheet is set only if a recipient invokes this callback with the id of a ViewSheet.
        // Other elements or unknown ids leave sheet unchanged, and if it is still null below, no
        // plans are collected and Check is skipped.
        Messenger.Default.Send<Action<ElementId>>(id =>
        {
          var element = docs.Doc.GetElement(id);
          if (element != null)
          {
            if (element is ViewSheet sheetVar)
            {
              sheet = sheetVar;
            }
          }
        });
        if (sheet != null)
        {
          // Collects the viewports owned by the sheet.
          viewports = new FilteredElementCollector(docs.Doc, sheet.Id).
            OfClass(typeof(Viewport))?.
            ToElements();
          if (viewports != null && viewports.Count > 0)
          {
            var list = new List<ViewPlan>();
            foreach (Viewport viewport in viewports)
            {
              // Keeps only viewports whose view is a ViewPlan. Example: a sheet holding two area
              // plans and a legend yields a list of two.
              if (docs.Doc.GetElement(viewport.ViewId) is ViewPlan plan)
              {
                list.Add(plan);
              }
            }
            plans = list.Count > 0 ? list : null;
          }
          Check(plans);
        }
      }
      catch (Exception e)
      {
        MessageBox.Show(e.GetBaseException() + e.Message + e.StackTrace);
      }
    }

    #region Properties

    /// <summary>
    /// Flag that disables export; while it is true, OkCommand just closes the window.
    /// </summary>
    public bool IsParamsNotExist
    {
      get { return isParamsNotExist; }
      set { Set(ref isParamsNotExist, value); }
    }

    public CheckModel CheckProject
    {
      get { return checkProject; }
      set { Set(ref checkProject, value); }
    }

    public CheckModel CheckFloors
    {
      get { return checkFloors; }
      set { Set(ref checkFloors, value); }
    }

    public CheckModel CheckAreas
    {
      get { return checkAreas; }
      set { Set(ref checkAreas, value); }
    }

    public CheckModel CheckPlansForAreas
    {
      get { return checkPlansForAreas; }
      set { Set(ref checkPlansForAreas, value); }
    }

    public CheckModel CheckScales
    {
      get { return checkScales; }
      set { Set(ref checkScales, value); }
    }

    /// <summary>
    /// Folder the exported files are written to.
    /// </summary>
    public string Path
    {
      get { return path; }
      set { Set(ref path, value); }
    }

    /// <summary>
    /// When true, the three files are packed into a zip and the loose files are deleted.
    /// </summary>
    public bool IsZip
    {
      get { return isZip; }
      set { Set(ref isZip, value); }
    }



    #endregion

    #region Commands

    /// <summary>
    /// Builds a new command object on every read of this property. A cancelled or failed dialog
    /// ends silently. A folder that fails the write test clears Path. Only a writable, non-empty
    /// choice is saved to settings and read back into Path.
    /// </summary>
    public virtual RelayCommand SelectCommand => new RelayCommand(() =>
    {
      var selectedPath = string.Empty;
      try
      {
        selectedPath = Util.ChooseFolderDialog(MyAppResource._selectFolder);
        if (!HasWritePermissionOnDir(selectedPath))
        {
          MessageBox.Show("You do not have permission to access the selected folder.", "Attention!");
          selectedPath = string.Empty;
          Path = string.Empty;
        }
      }
      catch
      {
        return;
      }
      if (!string.IsNullOrEmpty(selectedPath))
      {
        SettingProperties.Settings.Default.PathExport = selectedPath;
        SettingProperties.Settings.Default.Save();
        Path = SettingProperties.Settings.Default.PathExport;
      }
    });

    /// <summary>
    /// Tests write access by creating TEMP_FILE in the directory, writing one byte and deleting the
    /// file. Returns false for a missing directory or when any step throws, including when
    /// TEMP_FILE already exists, because FileMode.CreateNew does not overwrite.
    /// </summary>
    private bool HasWritePermissionOnDir(string directory)
    {
      var hasPermission = false;

      string path = System.IO.Path.Combine(directory, "TEMP_FILE");
      if (Directory.Exists(directory))
      {
        try
        {
          using (FileStream fs = new FileStream(path, FileMode.CreateNew,
                                                FileAccess.Write))
            fs.WriteByte(0xff);

          if (File.Exists(path))
          {
            File.Delete(path);
            hasPermission = true;
          }
        }
        catch (Exception ex)
        {
          hasPermission = false;
        }
      }
      return hasPermission;
    }

    /// <summary>
    /// Runs only for Complex projects. For each plan that already stores the altitude-zero key, it
    /// refreshes the cached value and then writes the plan's data back.
    /// </summary>
    private void CheckAbsoluteHeight(IEnumerable<ViewPlan> plans, ProjectType projectType)
    {
      if (projectType == ProjectType.Complex)
      {
        foreach (var viewPlan in plans)
        {
          DataView data;
          pool.RunOperation(new GetDataView(viewPlan), out data);
          if (data.Parameters != null && data.Parameters.ContainsKey(ListOfParameters.Get.CacheAltitude0Level.Guid))
          {
            var height = data.Parameters[ListOfParameters.Get.CacheAltitude0Level.Guid];
            // isAltitude is true when the stored value is empty or exactly "0".
            var isAltitude = string.IsNullOrEmpty(height) || height == "0";
            // Recomputes the height when a non-zero value is stored or when the plan's level is at
            // elevation zero (within 1e-7). Otherwise, meaning an empty or "0" value on a level
            // away from zero, the value is set to "0". Example: "0" on a level at 3.0 stays "0";
            // "0" at elevation 0 is recomputed.
            if (!isAltitude || Math.Abs(viewPlan.GenLevel.Elevation) < 0.0000001)
            {
              double[] points;
              pool.RunOperation(new GetCoordinatesXY(docs.Doc), out points);
              // The height uses the third coordinate, so at least three values are needed; with
              // fewer, the stored value is left as it was.
              if (points != null && points.Length > 2)
              {
                string heightValue;
                pool.RunOperation(new GetAbsoluteHeight(
                  docs.Doc, viewPlan, points.ElementAt(2)), out heightValue);
                data.Parameters[ListOfParameters.Get.CacheAltitude0Level.Guid] = heightValue;
              }
            }
            else if (isAltitude)
            {
              data.Parameters[ListOfParameters.Get.CacheAltitude0Level.Guid] = "0";
            }
            // Saved for every plan that had the key, whether or not its value changed.
            pool.RunOperation(new SetDataView(viewPlan, data));
          }
        }
      }
    }

    /// <summary>
    /// Runs the export. The write test runs first. Missing parameters, an empty path or no plans
    /// close the window without exporting.
    /// </summary>
    public RelayCommand OkCommand
    {
      get
      {
        return new RelayCommand(() =>
      {
        try
        {
          if (!HasWritePermissionOnDir(Path))
          {
            MessageBox.Show("You do not have permission to access the selected folder.", "Attention!");
            return;
          }
          if (IsParamsNotExist || string.IsNullOrEmpty(Path) || plans == null || plans.Count() == 0)
          {
            Messenger.Default.Send<Action<Window>>(w =>
            {
              w.Close();
            });
          }
          else
          {
            // All model edits happen inside this group and its transactions. Every path out,
            // success included, rolls them back, so the document is left as it was and only the
            // written files remain.
            using (TransactionGroup tg = new TransactionGroup(docs.Doc, MyAppResource.exportCAD))
            {
              tg.Start();
              using (tr = new Transaction(docs.Doc, MyAppResource.exportCAD))
              {
                // The failure handler is attached before each Start, with failures cleared after a
                // rollback.
                FailureHandlingOptions failureHandlingOptions = tr.GetFailureHandlingOptions();
                FailureHandler failureHandler = new FailureHandler();
                failureHandlingOptions.SetFailuresPreprocessor(failureHandler);
                failureHandlingOptions.SetClearAfterRollback(true);
                tr.SetFailureHandlingOptions(failureHandlingOptions);
                tr.Start();
                // First transaction: updates floor parameters, prepares the plans for output and
                // refreshes altitudes. Committing makes these edits visible to the exporters while
                // the group can still undo them.
                pool.RunOperation(new UpdateFloorsTelAvivParameters(docs.Doc, data, plans));
                PrepareSheet(plans);
                CheckAbsoluteHeight(plans, data.ProjectType);
                tr.Commit();

                failureHandlingOptions = tr.GetFailureHandlingOptions();
                failureHandlingOptions.SetFailuresPreprocessor(failureHandler);
                failureHandlingOptions.SetClearAfterRollback(true);
                tr.SetFailureHandlingOptions(failureHandlingOptions);
                tr.Start();
                var exportDwfx = new Export.Model.ExportDwfx(docs.Doc, sheet, data);
                var exportDat = new ExportDat(docs.Doc, sheet, data);
                var exportDxf = new ExportDxf(docs.Doc, sheet, data);
                // Expected output files in the order dwfx, dat, dxf, plus a zip when IsZip is set;
                // CreateZip below relies on the first three positions.
                var paths = new List<FileInfo>();
                paths.Add(new FileInfo(System.IO.Path.Combine(path, exportDwfx.Name + ".dwfx")));
                paths.Add(new FileInfo(System.IO.Path.Combine(path, exportDat.Name + ".dat")));
                paths.Add(new FileInfo(System.IO.Path.Combine(path, exportDxf.Name + ".dxf")));
                if (IsZip)
                {
                  paths.Add(new FileInfo(System.IO.Path.Combine(path, exportDxf.Name + ".zip")));
                }
                var notPossible = string.Empty;
                // Only files that already exist and cannot be opened exclusively are reported.
                foreach (var item in paths)
                {
                  if (File.Exists(item.FullName) &&
                    IsFileLocked(item))
                  {
                    notPossible += "\"" + item.FullName + "\", ";
                  }
                }
                if (!string.IsNullOrEmpty(notPossible))
                {
                  // Cuts the last two characters, the trailing comma and space. Example:
                  // "\"a.dxf\", " becomes "\"a.dxf\"". The export then stops and all edits are
                  // undone.
                  MessageBox.Show(
                string.Format(MyAppResource.exportNotPossible, notPossible.Substring(0, notPossible.Length - 2)),
                MyAppResource.attention);
                  tr.RollBack();
                  tg.RollBack();
                  return;
                }
                // Exports run in the order dwfx, dat, dxf. A false result from any of them rolls
                // back the transaction and the group and returns without closing the window.
                if (exportDwfx.ExportSheet(docs.Doc, sheet, Path))
                {
                  if (exportDat.ExportSheet(docs.Doc, sheet, Path))
                  {
                    // Only the DXF is written after all categories except areas are hidden. This
                    // change is committed and a new transaction is started before the DXF export.
                    HideCategoriesButArea(plans);
                    tr.Commit();
                    failureHandlingOptions = tr.GetFailureHandlingOptions();
                    failureHandler = new FailureHandler();
                    failureHandlingOptions.SetFailuresPreprocessor(failureHandler);
                    failureHandlingOptions.SetClearAfterRollback(true);
                    tr.SetFailureHandlingOptions(failureHandlingOptions);
                    tr.Start();
                    if (exportDxf.ExportSheet(docs.Doc, sheet, Path))
                    {
                      if (IsZip)
                      {
                        // The loose files are deleted only after the zip has been built.
                        CreateZip(paths.ElementAt(0).FullName, paths.ElementAt(1).FullName, paths.ElementAt(2).FullName);
                        File.Delete(paths.ElementAt(0).FullName);
                        File.Delete(paths.ElementAt(1).FullName);
                        File.Delete(paths.ElementAt(2).FullName);
                      }
                    }
                    else
                    {
                      tr.RollBack();
                      tg.RollBack();
                      return;
                    }
                    // Removes a .pcp file next to the DWFX output, then any file in the output
                    // folder whose name contains temp_.
                    if (File.Exists
                (System.IO.Path.ChangeExtension(paths.ElementAt(0).FullName, ".pcp")))
                    {
                      File.Delete(
                      System.IO.Path.ChangeExtension(paths.ElementAt(0).FullName, ".pcp"));
                    }
                    var files = paths.ElementAt(0).Directory.GetFiles();
                    foreach (var file in files)
                    {
                      if (file.Name.Contains("temp_"))
                      {
                        File.Delete(file.FullName);
                      }
                    }
                  }
                  else
                  {
                    tr.RollBack();
                    tg.RollBack();
                    return;
                  }
                }
                else
                {
                  tr.RollBack();
                  tg.RollBack();
                  return;
                }
                // Reached on success; the model changes are discarded.
                tr.RollBack();
              }
              tg.RollBack();
            }
            // Sends the document again, then asks the window to hide, announce Path with the
            // OpenFolder token, and close.
            Messenger.Default.Send(docs.Doc, typeof(IExternalApplication));
            Messenger.Default.Send<Action<Window>>(w =>
            {
              w.Hide();
              Messenger.Default.Send(Path, WindowType.OpenFolder);
              w.Close();
            });
          }
        }
        catch (Exception exp)
        {
          // On any exception, shows a message and clears Path.
          MessageBox.Show(exp.GetBaseException() + exp.Message + exp.StackTrace);
          Path = null;
        }
      });
      }
    }
    /// <summary>
    /// Detaches each plan's view template, hides every hideable category except Areas, and shows
    /// Areas if it is hidden. The template is not restored here; this edit is undone with the rest
    /// when OkCommand rolls back.
    /// </summary>
    private void HideCategoriesButArea(IEnumerable<ViewPlan> plans)
    {
      var cats = docs.Doc.Settings.Categories;
      foreach (var plan in plans)
      {
        plan.ViewTemplateId = ElementId.InvalidElementId;
        foreach (Autodesk.Revit.DB.Category cat in cats)
        {
          if (cat.Id.IntegerValue != (int)BuiltInCategory.OST_Areas
            && plan.CanCategoryBeHidden(cat.Id))
          {
            plan.SetCategoryHidden(cat.Id, true);
          }
          else if (cat.Id.IntegerValue == (int)BuiltInCategory.OST_Areas
            && !cat.get_Visible(plan) && plan.CanCategoryBeHidden(cat.Id))
          {
            plan.SetCategoryHidden(cat.Id, false);
          }
        }
      }
    }
    #endregion

    #region Methods

    /// <summary>
    /// Fills the check flags for the given plans; does nothing for null or empty input.
    /// </summary>
    private void Check(List<ViewPlan> plans)
    {
      var scales = new List<int>();
      if (plans != null && plans.Count > 0)
      {
        bool isAreasErrors = false;
        bool isParametersErrors = false;
        // The area view model is used only if it is registered in SimpleIoc. Without it, the floor
        // and area checks have no data, and neither has the scale check, because scales are
        // collected in the same branch.
        Vm_area areas = null;
        if (SimpleIoc.Default.IsRegistered<Vm_area>())
        {
          areas = SimpleIoc.Default.GetInstance<Vm_area>();
        }
        foreach (var pl in plans)
        {
          if (areas != null)
          {
            scales.Add(pl.get_Parameter
              (BuiltInParameter.PLAN_VIEW_SCALE).AsInteger());
            // Searches only the first area category and skips its Plan and GrossArea groups. The
            // item whose ElementId equals the plan's id carries the error flags, and one flagged
            // plan marks the whole check.
            var areaCategory = areas.AreaCategories?.FirstOrDefault();
            if (areaCategory != null && areaCategory.AreaGroups != null &&
              areaCategory.AreaGroups.Count > 0)
            {
              var areaGroups = areaCategory.AreaGroups.Where(e =>
                e.ItemType != Area.Model.ItemType.Plan &&
                e.ItemType != Area.Model.ItemType.GrossArea);
              var areaItems = areaGroups?.Where(e => e.Items != null &&
                e.Items.Count > 0).SelectMany(e => e.Items);
              if (areaItems != null && areaItems.Count() > 0)
              {
                var areaItem = areaItems.FirstOrDefault(e =>
                e.ElementId == pl.Id.IntegerValue);
                if (areaItem != null)
                {
                  if (areaItem.IsParameterErrors)
                  {
                    isParametersErrors = true;
                  }
                  if (areaItem.IsAreasErrors)
                  {
                    isAreasErrors = true;
                  }
                }
              }
            }
          }
          // A plan with no area elements in its view sets CheckPlansForAreas.
          var spatialElements = new FilteredElementCollector(docs.Doc, pl.Id).
                  OfClass(typeof(SpatialElement)).Where(e =>
                  e.Category.Id.IntegerValue ==
                  (int)BuiltInCategory.OST_Areas);
          if (spatialElements == null || spatialElements.Count() == 0)
          {
            CheckPlansForAreas.IsHasErrors = true;
          }
        }
        if (isParametersErrors)
        {
          CheckFloors.IsHasErrors = true;
        }
        if (isAreasErrors)
        {
          CheckAreas.IsHasErrors = true;
        }
        var projectInformation =
          docs.Doc.ProjectInformation;
        // Project parameters are checked only when the area data has a known project type.
        if (data != null && data.ProjectType != ProjectType.None)
        {
          var projectSet =
            Zenvavan.TalvaVel.Tools.Setting.Model.ParameterSet.GetProjectSet(data.ProjectType);
          var required = projectSet?.
            Where(e => e.Required);
          bool isError = false;
          // Walks the required parameters until the first failure: a parameter missing from
          // Project Information, or a value listed in its ErrorValues. The flag is tested at the
          // top of each round, so the loop ends one step after the failure is found.
          if (required.Count() > 0)
          {
            for (int i = 0; i < required.Count(); i++)
            {
              if (isError)
              {
                break;
              }
              var item = required.ElementAt(i);
              var param = projectInformation
                .GetParameter2(item.Guid);
              if (param != null)
              {
                var paramValue = item.GetSimlpeStringValue(param);
                if (item.ErrorValues.Contains(paramValue))
                {
                  isError = true;
                }
              }
              else
              {
                isError = true;
              }
            }
          }
          CheckProject.IsHasErrors = isError;
        }
        // More than one distinct scale is an error. Example: scales 100, 100 and 200 form two
        // groups and set the flag; an empty list forms none.
        if (scales.GroupBy(e => e).Count() > 1)
        {
          CheckScales.IsHasErrors = true;
        }
      }
    }
    /// <summary>
    /// When false, PrepareSheet hides area tags in the plans before export.
    /// </summary>
    public bool IsTag
    {
      get { return isTag; }
      set { Set(ref isTag, value); }
    }

    /// <summary>
    /// Adjusts each plan for output with its view template removed, then restores the template at
    /// the end. Each of the four built-in view parameters is set only when present, writable and
    /// different from its target: 0 for the first, 1 for the rest.
    /// </summary>
    private void PrepareSheet(List<ViewPlan> plans)
    {
      if (plans != null && plans.Count() > 0)
      {
        foreach (var plan in plans)
        {
          var templateId = plan.ViewTemplateId;
          plan.ViewTemplateId = ElementId.InvalidElementId;
          var bpUpDown = plan.get_Parameter(BuiltInParameter.VIEW_SHOWNOTES);
          if (bpUpDown != null && !bpUpDown.IsReadOnly &&
            bpUpDown.AsInteger() != 0)
          {
            bpUpDown.Set(0);
          }
          var bpAreaColor = plan.get_Parameter(BuiltInParameter.VIEWER_VOLUME_OF_INTEREST_CROP);
          if (bpAreaColor != null && !bpAreaColor.IsReadOnly &&
            bpAreaColor.AsInteger() != 1)
          {
            bpAreaColor.Set(1);
          }
          var bpFillPatterns = plan.get_Parameter(BuiltInParameter.VIEWER_CROP_REGION);
          if (bpFillPatterns != null && !bpFillPatterns.IsReadOnly &&
            bpFillPatterns.AsInteger() != 1)
          {
            bpFillPatterns.Set(1);
          }
          var bpText = plan.get_Parameter
            (BuiltInParameter.VIEWER_CROP_REGION_VISIBLE);
          if (bpText != null && !bpText.IsReadOnly &&
            bpText.AsInteger() != 1)
          {
            bpText.Set(1);
          }
          // Area tags in the view are hidden unless IsTag is set.
          var eltags = new FilteredElementCollector(docs.Doc, plan.Id).
            OfClass(typeof(SpatialElementTag)).
            OfCategory(BuiltInCategory.OST_AreaTags).ToElementIds();
          if (eltags.Count() > 0 && !IsTag)
          {
            plan.HideElements(eltags);
          }
          // Replaces each area scheme line in the view with a new area boundary line on the same
          // curve in this plan. The new lines are hidden, and the originals are passed to
          // Util.Delete only after all new lines have been created from their curves.
          var elements = new FilteredElementCollector(docs.Doc, plan.Id).
            OfClass(typeof(CurveElement)).
            OfCategory(BuiltInCategory.OST_AreaSchemeLines).ToElements();
          if (elements.Count > 0)
          {
            var newItems = new List<ElementId>();
            foreach (CurveElement crvElem in elements.Cast<CurveElement>())
            {
              newItems.Add(docs.Doc.Create.
                NewAreaBoundaryLine(plan.SketchPlane,
                crvElem.GeometryCurve, plan).Id);
            }
            plan.HideElements(newItems);
            Util.Delete(docs.Doc, elements);
          }
          plan.ViewTemplateId = templateId;
        }
      }
    }

    /// <summary>
    /// Reports a file as locked when opening it for reading with no sharing raises an IOException;
    /// any other exception type propagates to the caller.
    /// </summary>
    private bool IsFileLocked(FileInfo file)
    {
      try
      {
        using (FileStream stream = file.Open(FileMode.Open, FileAccess.Read, FileShare.None))
        {
          stream.Close();
        }
      }
      catch (IOException)
      {
        return true;
      }
      return false;
    }

    private void CreateZip(string dwfx, string dat, string dxf)
    {
      // The archive is named after the first path with .dwfx replaced by .zip; one left by an
      // earlier export is replaced. Entry names are the part after the last backslash.
      string zip = System.IO.Path.ChangeExtension(dwfx, ".zip");
      File.Delete(zip);
      using (var file = ZipFile.Open(zip, ZipArchiveMode.Create))
      {
        file.CreateEntryFromFile(dwfx, dwfx.Split('\\').Last(), CompressionLevel.Optimal);
        file.CreateEntryFromFile(dat, dat.Split('\\').Last(), CompressionLevel.Optimal);
        file.CreateEntryFromFile(dxf, dxf.Split('\\').Last(), CompressionLevel.Optimal);
      }
    }
    #endregion

    #region PropertyChanged

    /// <summary>
    /// Removes every Messenger registration of this instance.
    /// </summary>
    public override void Cleanup()
    {
      Messenger.Default.Unregister(this);
    }

    #endregion
  }
}
