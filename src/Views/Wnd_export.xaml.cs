using System.Windows;

namespace Zenvavan.TalvaVel.Tools.Export.Views
{
    /// <summary>
    /// The export dialog; its DataContext is Vm_export.
    /// </summary>
    public partial class Wnd_export : Window
    {
        public Wnd_export()
        {
            InitializeComponent();
        }
    }
}
