using System;
using System.Diagnostics;
using System.Windows;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using GalaSoft.MvvmLight.Messaging;
using Zenvavan.TalvaVel.Tools.Export.ViewModel;
using Zenvavan.TalvaVel.Tools.Export.Views;
using Zenvavan.TalvaVel.Tools.Model;

namespace Zenvavan.TalvaVel.Tools.Export.Cmd
{
    /// <summary>
    /// Opens the export dialog on the active sheet. Vm_export runs its own transactions.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class Cmd_export : IExternalCommand
    {
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            UIDocument uiDoc = commandData.Application.ActiveUIDocument;
            var window = new Wnd_export();
            // The view model asks for the sheet, the window and the opening of the export folder.
            Messenger.Default.Register<Action<ElementId>>(this, answer => answer(uiDoc.ActiveView.Id), true);
            Messenger.Default.Register<Action<Window>>(this, answer => answer(window), true);
            Messenger.Default.Register<string>(this, WindowType.OpenFolder, path => Process.Start(path), true);
            var vm = new Vm_export();
            vm.Initialize(new CachedDocs.Documents { Doc = uiDoc.Document });
            window.DataContext = vm;
            window.ShowDialog();
            vm.Cleanup();
            Messenger.Default.Unregister(this);
            return Result.Succeeded;
        }
    }
}
