/*
 * Creates an account from the typed name, email and password. It posts a NewJson request, with
 * UserName added, to the signup endpoint through ApiRequest.Send. On a success reply, the
 * credentials and the registered and logged-in flags are saved to the user settings and the dialog
 * returns true. A failure shows the reply message and keeps the dialog open.
 */
using System.Windows;
using ObsaTra.Models;
using ObsaTra.Properties;

namespace ObsaTra.Dialogs
{
    /// <summary>
    /// Interaction logic for SignupDialog.xaml
    /// </summary>
    public partial class SignupDialog : Window
    {
        /// <summary>
        /// The caller updates the main window itself once this returns true.
        /// </summary>
        public SignupDialog(MainWindow main)
        {
            InitializeComponent();
        }

        private async void btnSignup_Click(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrEmpty(txtName.Text) || string.IsNullOrEmpty(txtEmail.Text) || string.IsNullOrEmpty(txtPassword.Password))
            {
                lblMessage.Text = "Please enter your name, email and password.";
                return;
            }
            // Kept off while awaiting the reply so the same sign-up is not posted twice.
            btnSignup.IsEnabled = false;
            Json signup = ApiRequest.NewJson(txtEmail.Text, txtPassword.Password);
            signup.UserName = txtName.Text;
            Response<object> resp = await ApiRequest.Send(server => LicenseClient.PostRequest(signup, AppsVariables.ApiBase + "signup", server));
            btnSignup.IsEnabled = true;
            if (!resp.title.Contains("SUCCESS"))
            {
                lblMessage.Text = resp.msg;
                return;
            }
            Settings.Default.UserName = signup.UserName;
            Settings.Default.UserEmail = signup.Email;
            Settings.Default.Password = signup.Password;
            Settings.Default.UserRegistered = 1;
            Settings.Default.LoginState = 1;
            Settings.Default.Save();
            // An unregistered licence makes AppSignup open the registration next.
            if (resp.LicenseInfo == null || !resp.LicenseInfo.Registered)
            {
                AppsVariables.ErrorState = 1;
            }
            // When the dialog is shown with ShowDialog, setting DialogResult also closes the
            // window, so no Close call is needed.
            DialogResult = true;
        }
    }
}
