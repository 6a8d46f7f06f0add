using System.Windows;
using ObsaTra.Models;
using ObsaTra.Properties;

namespace ObsaTra.Dialogs
{
    /// <summary>
    /// Interaction logic for RegistrationDialog.xaml
    /// </summary>
    public partial class RegistrationDialog : Window
    {
        private readonly MainWindow main;

        public RegistrationDialog(MainWindow main)
        {
            InitializeComponent();
            this.main = main;
            ShowLicense();
        }

        /// <summary>
        /// The licence as the settings hold it since the last licence check.
        /// </summary>
        private void ShowLicense()
        {
            lblLicenseStatus.Text = Settings.Default.LicenseStatus;
            lblAppVariant.Text = Settings.Default.AppVariant;
            lblKeyId.Text = Settings.Default.KeyId;
        }

        private async void btnRegister_Click(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrEmpty(txtLicenseKey.Text))
            {
                lblMessage.Text = "Please enter your license key.";
                return;
            }
            btnRegister.IsEnabled = false;
            Json register = ApiRequest.NewJson(Settings.Default.UserEmail, Settings.Default.Password);
            register.LicenseKey = txtLicenseKey.Text;
            Response<object> resp = await ApiRequest.Send(server => LicenseClient.PostRequest(register, AppsVariables.ApiBase + "register", server));
            if (resp.title.Contains("SUCCESS"))
            {
                // The licence check stores the licence and sets the Register App / License Info
                // header; the registration itself sets nothing.
                await main.AppAllowed();
                ShowLicense();
            }
            lblMessage.Text = resp.msg;
            btnRegister.IsEnabled = true;
        }
    }
}
