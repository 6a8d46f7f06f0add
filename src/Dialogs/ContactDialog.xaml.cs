/*
 * Lets the user send an issue report, a feature request or an enquiry. The form starts with the
 * stored name and email, and the visible tab decides the kind of message. The send button posts
 * the message to the feedback endpoint through ApiRequest.Send, which retries on the fallback
 * server. A success reply shows an alert and closes the window; any other reply stays in the
 * message label.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using ObsaTra.Models;
using ObsaTra.Properties;

namespace ObsaTra.Dialogs
{
    /// <summary>
    /// Interaction logic for ContactDialog.xaml
    /// </summary>
    public partial class ContactDialog : Window
    {
        public ContactDialog()
        {
            InitializeComponent();
            txtName.Text = Settings.Default.UserName;
            txtEmail.Text = Settings.Default.UserEmail;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // MainWindow.AppContact hides the tabs of the other two kinds of message.
            tabContact.SelectedItem = tabContact.Items.Cast<TabItem>().First(tab => tab.Visibility == Visibility.Visible);
        }

        private async void btnSend_Click(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrEmpty(txtMessage.Text))
            {
                lblMessage.Text = "Please enter your message.";
                return;
            }
            // Stays disabled while the request runs, so a second click cannot post the same
            // message twice.
            btnSend.IsEnabled = false;
            // Any selected tab other than tabIssue or tabFeature is sent as "Enquiry".
            FeedJson feed = new FeedJson()
            {
                AppCode = AppsVariables.App_Code,
                Name = txtName.Text,
                Email = txtEmail.Text,
                FeedType = tabContact.SelectedItem == tabIssue ? "Issue" : tabContact.SelectedItem == tabFeature ? "Feature" : "Enquiry",
                Message = txtMessage.Text
            };
            Response<object> resp = await ApiRequest.Send(server => LicenseClient.PostRequest(feed, AppsVariables.ApiBase + "feedback", server));
            btnSend.IsEnabled = true;
            lblMessage.Text = resp.msg;
            if (resp.title.Contains("SUCCESS"))
            {
                Fun.Alert("Contact", resp.msg, "OK").ShowDialog();
                Close();
            }
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
