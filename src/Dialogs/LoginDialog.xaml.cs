/*
 * Signs the user in at the login endpoint with the typed email and password, using the request
 * ApiRequest.NewJson builds and the fallback retry of ApiRequest.Send. A success stores the
 * credentials, the returned name and the logged-in flags in the user settings, then closes the
 * window. A failure leaves the reply message in the label and keeps the window open. However the
 * window closes, whether by login, skip or the title bar, Window_Closed runs and awaits the main
 * window's AppAllowed.
 */
using System;
using System.Windows;
using ObsaTra.Models;
using ObsaTra.Properties;

namespace ObsaTra.Dialogs
{
    /// <summary>
    /// Interaction logic for LoginDialog.xaml
    /// </summary>
    public partial class LoginDialog : Window
    {
        private readonly MainWindow main;

        public LoginDialog(MainWindow main)
        {
            InitializeComponent();
            // Kept so that Window_Closed can reach the main window after this dialog is gone.
            this.main = main;
            // Opening the login signs the user out until a login succeeds.
            Settings.Default.LoginState = 0;
            txtEmail.Text = Settings.Default.UserEmail;
            btnSkip.Visibility = AppsVariables.CanSkipFirstLogin ? Visibility.Visible : Visibility.Collapsed;
        }

        private async void btnLogin_Click(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrEmpty(txtEmail.Text) || string.IsNullOrEmpty(txtPassword.Password))
            {
                lblMessage.Text = "Please enter your email and password.";
                return;
            }
            // Disabled during the request so the same login is not posted twice; it is enabled
            // again before the reply is checked, so a failed attempt can be retried.
            btnLogin.IsEnabled = false;
            Json login = ApiRequest.NewJson(txtEmail.Text, txtPassword.Password);
            Response<object> resp = await ApiRequest.Send(server => LicenseClient.PostRequest(login, AppsVariables.ApiBase + "login", server));
            btnLogin.IsEnabled = true;
            if (!resp.title.Contains("SUCCESS"))
            {
                lblMessage.Text = resp.msg;
                return;
            }
            Settings.Default.UserEmail = login.Email;
            Settings.Default.Password = login.Password;
            // On success, data carries the user's name; a null data stores a null name.
            Settings.Default.UserName = resp.data?.ToString();
            Settings.Default.LoginState = 1;
            Settings.Default.UserRegistered = 1;
            // Save writes the values to the user's settings file; without it they would last only
            // for this run.
            Settings.Default.Save();
            AppsVariables.OnUserPanel = 1;
            Close();
        }

        private void btnSkip_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private async void Window_Closed(object sender, EventArgs e)
        {
            // Logged in or not, the main window is unlocked again (Sign Out locks it), then the
            // settings are loaded and the licence is checked.
            main.IsEnabled = true;
            await main.AppAllowed();
        }
    }
}
