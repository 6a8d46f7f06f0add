/*
 * Fills a read-only window with the app's name and version line, and with the variant and licence
 * status as they are last stored in the user settings; the close button only closes it.
 */
using System.Windows;
using ObsaTra.Properties;

namespace ObsaTra.Dialogs
{
    /// <summary>
    /// Interaction logic for AboutDialog.xaml
    /// </summary>
    public partial class AboutDialog : Window
    {
        public AboutDialog()
        {
            InitializeComponent();
            lblAppName.Text = AppsVariables.App_Name;
            // With version 2.1, build 5 and revision 3, this reads "Version 2.1, build 5, revision
            // 3".
            lblVersion.Text = "Version " + AppsVariables.App_Version + ", build " + AppsVariables.App_Build + ", revision " + AppsVariables.App_Revision;
            lblVariant.Text = "Variant : " + Settings.Default.AppVariant;
            lblLicenseStatus.Text = "License : " + Settings.Default.LicenseStatus;
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
