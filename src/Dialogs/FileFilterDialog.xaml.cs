using System.Linq;
using System.Windows;
using System.Windows.Controls;
using ObsaTra.Models;

namespace ObsaTra.Dialogs
{
    /// <summary>
    /// Interaction logic for FileFilterDialog.xaml: a check box for each extension in
    /// MainWindow.FileExtensions. OK stores the choice and returns true; Cancel returns false.
    /// </summary>
    public partial class FileFilterDialog : Window
    {
        public FileFilterDialog()
        {
            InitializeComponent();
            foreach (FileFilterList extension in MainWindow.FileExtensions)
            {
                lstExtensions.Items.Add(new CheckBox { Content = extension.Text + " (" + extension.Counter + ")", IsChecked = extension.Checked, Tag = extension });
            }
        }

        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            foreach (CheckBox box in lstExtensions.Items)
            {
                ((FileFilterList)box.Tag).Checked = box.IsChecked == true;
            }
            // The filter applies only when some extension is left out.
            MainWindow.FileFilterApplied = MainWindow.FileExtensions.Any(extension => !extension.Checked);
            DialogResult = true;
        }
    }
}
