/*
 * Holds the XAML value converters, the HTTP client used for license and update calls, three dialog
 * windows and the static values they share. LicenseClient.PostRequest sends a payload as JSON to a
 * base address chosen by AppsVariables.AppProduction and returns every failure as an error
 * Response instead of throwing. UpdateDialog sends the app code, build and revision through it,
 * retries once against a fallback server, and caches a successful answer in user settings so later
 * openings can skip the network. AlertDialog reports the user's choice through DialogResult, and
 * ProgressDialog hides itself instead of closing so it can be shown again.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Management;
using System.Windows.Controls;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using ObsaTra.Models;
using ObsaTra.Properties;
using ObsaTra.Dialogs;
using System.Diagnostics;

namespace ObsaTra
{
    /// <summary>
    /// Maps a bound bool to Visible or Collapsed; anything that is not a bool, including null,
    /// yields DependencyProperty.UnsetValue, so the binding uses its fallback or default value.
    /// </summary>
    [ValueConversion (typeof(bool) , typeof(Visibility))]
    public class BoolToVisibilityConverter : IValueConverter
    {
        public object Convert(object value , Type targetType , object parameter , System.Globalization.CultureInfo culture)
        {
            var val = value as bool?;
            if (val.HasValue)
            {
                return val.Value ? Visibility.Visible : Visibility.Collapsed;
            }
            return DependencyProperty.UnsetValue;
        }

        /// <summary>
        /// Only Visible maps back to true; Hidden and Collapsed both become false.
        /// </summary>
        public object ConvertBack(object value , Type targetType , object parameter , System.Globalization.CultureInfo culture)
        {
            var val = value as Visibility?;
            if (val.HasValue)
            {
                return val.Value == Visibility.Visible;
            }
            return DependencyProperty.UnsetValue;
        }
    }

    /// <summary>
    /// Inverse of BoolToVisibilityConverter: true collapses the element and false shows it, with
    /// the same UnsetValue result for input that is not a bool.
    /// </summary>
    public class BoolToReverseVisibilityConverter : IValueConverter
    {
        public object Convert(object value , Type targetType , object parameter , System.Globalization.CultureInfo culture)
        {
            var val = value as bool?;
            if (val.HasValue)
            {
                return val.Value ? Visibility.Collapsed : Visibility.Visible;
            }
            return DependencyProperty.UnsetValue;
        }

        public object ConvertBack(object value , Type targetType , object parameter , System.Globalization.CultureInfo culture)
        {
            var val = value as Visibility?;
            if (val.HasValue)
            {
                // Only Collapsed maps back to true, so Hidden reads back as false even though the
                // element is not visible.
                return val.Value == Visibility.Collapsed;
            }
            return DependencyProperty.UnsetValue;
        }
    }

    /// <summary>
    /// Turns a ListViewItem container into its row position as text, for showing a running index in
    /// a list.
    /// </summary>
    public class IndexConverter : IValueConverter
    {
        public object Convert(object value , Type TargetType , object parameter , System.Globalization.CultureInfo culture)
        {
            // The bound value has to be the item container itself; any other type makes this cast
            // throw InvalidCastException.
            var item = (ListViewItem)value;
            var listView = ItemsControl.ItemsControlFromItemContainer(item) as ListView;
            // IndexFromContainer is zero-based, so the first row shows "0", and it returns -1 when
            // the container does not belong to this generator.
            var index = listView.ItemContainerGenerator.IndexFromContainer(item);
            return index.ToString();
        }

        public object ConvertBack(object value , Type targetType , object parameter , System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Posts request payloads to the licensing API; the three overloads differ only in payload type
    /// and timeout.
    /// </summary>
    public static class LicenseClient
    {
        /// <summary>
        /// apibase is a path relative to the chosen base address, and mainapi is the base used in
        /// production. The result is the server's deserialized Response when the status is a
        /// success and the body is not null; every other outcome is a Response built here with null
        /// data and the connection message.
        /// </summary>
        public static async Task<Response<object>> PostRequest(Json values , string apibase , string mainapi)
        {
            using (var client = new HttpClient())
            {
                try
                {
                    var ApiBaseUrl = AppsVariables.ApiTestServer;
                    // With AppProduction false, every call goes to the test server and the mainapi
                    // argument is ignored.
                    if (AppsVariables.AppProduction) { ApiBaseUrl = mainapi; }
                    // Relative resolution keeps the base's last path segment only when the base
                    // ends with a slash; without one, apibase replaces that segment.
                    client.BaseAddress = new Uri(ApiBaseUrl);
                    client.DefaultRequestHeaders.Accept.Clear();
                    client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                    // The authorization code travels in a custom header on every request,
                    // alongside a fixed User-Agent.
                    client.DefaultRequestHeaders.Add("Custom" , AppsVariables.ApiAuthorizationCode);
                    client.DefaultRequestHeaders.UserAgent.ParseAdd("Mozilla/5.0 (compatible; AcmeInc/1.0)");
                    // A request running past 45 seconds is cancelled, and the resulting exception
                    // is handled by the catch below.
                    client.Timeout = TimeSpan.FromSeconds(45);

                    HttpResponseMessage resp = await client.PostAsJsonAsync(apibase , values);
                    // A status that is not a success skips this block and reaches the final return
                    // after the client is disposed.
                    if (resp.IsSuccessStatusCode)
                    {
                        Response<object> response = await resp.Content.ReadAsAsync<Response<object>>();
                        // An empty body deserializes to null, which is replaced by an error
                        // Response so callers get an object to inspect.
                        if (response == null)
                        {
                            return new Response<object>(null , "Error : Please check your internet connection and try again." , "Error");
                        }
                        return response;
                    }
                }
                catch (Exception e)
                {
                    // Any exception raised inside the try, from a malformed base address to a
                    // timeout or unreadable JSON, is returned with its message instead of
                    // propagating.
                    return new Response<object>(null , "Error : Please check your internet connection and try again." , e.Message.ToString());
                }
            }
            return new Response<object>(null , "Error : Please check your internet connection and try again." , "Error");
        }

        /// <summary>
        /// Same flow as the Json overload, with a 50 second timeout.
        /// </summary>
        public static async Task<Response<object>> PostRequest(FeedJson values , string apibase , string mainapi)
        {
            using (var client = new HttpClient())
            {
                try
                {
                    var ApiBaseUrl = AppsVariables.ApiTestServer;
                    if (AppsVariables.AppProduction) { ApiBaseUrl = mainapi; }
                    client.BaseAddress = new Uri(ApiBaseUrl);
                    client.DefaultRequestHeaders.Accept.Clear();
                    client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                    client.DefaultRequestHeaders.Add("Custom" , AppsVariables.ApiAuthorizationCode);
                    client.DefaultRequestHeaders.UserAgent.ParseAdd("Mozilla/5.0 (compatible; AcmeInc/1.0)");
                    client.Timeout = TimeSpan.FromSeconds(50);
                    HttpResponseMessage resp = await client.PostAsJsonAsync(apibase , values);
                    if (resp.IsSuccessStatusCode)
                    {
                        Response<object> response = await resp.Content.ReadAsAsync<Response<object>>();
                        if (response == null)
                        {
                            return new Response<object>(null , "Error : Please check your internet connection and try again." , "Error");
                        }
                        return response;
                    }
                }
                catch (Exception e)
                {
                    return new Response<object>(null , "Error : Please check your internet connection and try again." , e.Message.ToString());
                }
            }
            return new Response<object>(null , "Error : Please check your internet connection and try again." , "Error");
        }

        /// <summary>
        /// UpdateDialog sends its update checks through this overload; same flow and 50 second
        /// timeout as the FeedJson overload.
        /// </summary>
        public static async Task<Response<object>> PostRequest(AppJson values , string apibase , string mainapi)
        {
            using (var client = new HttpClient())
            {
                try
                {
                    var ApiBaseUrl = AppsVariables.ApiTestServer;
                    if (AppsVariables.AppProduction) { ApiBaseUrl = mainapi; }
                    client.BaseAddress = new Uri(ApiBaseUrl);
                    client.DefaultRequestHeaders.Accept.Clear();
                    client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                    client.DefaultRequestHeaders.Add("Custom" , AppsVariables.ApiAuthorizationCode);
                    client.DefaultRequestHeaders.UserAgent.ParseAdd("Mozilla/5.0 (compatible; AcmeInc/1.0)");
                    client.Timeout = TimeSpan.FromSeconds(50);
                    HttpResponseMessage resp = await client.PostAsJsonAsync(apibase , values);
                    if (resp.IsSuccessStatusCode)
                    {
                        Response<object> response = await resp.Content.ReadAsAsync<Response<object>>();
                        if (response == null)
                        {
                            return new Response<object>(null , "Error : Please check your internet connection and try again." , "Error");
                        }
                        return response;
                    }
                }
                catch (Exception e)
                {
                    return new Response<object>(null , "Error : Please check your internet connection and try again." , e.Message.ToString());
                }
            }
            return new Response<object>(null , "Error : Please check your internet connection and try again." , "Error");
        }
    }

    /// <summary>
    /// Interaction logic for UpdateDialog.xaml
    /// </summary>
    public partial class UpdateDialog : Window
    {
        #region Constructor
        public UpdateDialog()
        {
            InitializeComponent();
        }
        #endregion

        #region Events
        /// <summary>
        /// A cached result from an earlier successful check is shown without a new request.
        /// </summary>
        private void Window_Loaded(object sender , RoutedEventArgs e)
        {
            // AvailableBuild holds the ProdId saved by CheckUpdate and is compared with
            // App_Revision; for example, a stored 10 against revision 9 shows the cached message,
            // while 9 or less starts a fresh check.
            if (Settings.Default.AvailableBuild > AppsVariables.App_Revision)
            {
                lblUpdateStatus.Text = Settings.Default.AvailableVersionMsg;
                lblUpdateDate.Text = $"last checked on {Settings.Default.UpdateCheck}";
                chkUpdateAuto.Visibility = Visibility.Visible;
                pbStatus.Visibility = Visibility.Collapsed;
                return;
            }
            CheckUpdate();
        }

        /// <summary>
        /// Hides the action buttons and shows the progress bar, queries the update endpoint with
        /// the app's code, build and revision, then updates the result widgets on the UI thread.
        /// </summary>
        private async void CheckUpdate()
        {
            chkUpdateManual.Visibility = Visibility.Collapsed;
            chkUpdateInfo.Visibility = Visibility.Collapsed;
            BtnDownloadApp.Visibility = Visibility.Collapsed;
            BtnClose.Visibility = Visibility.Collapsed;
            chkUpdateAuto.Visibility = Visibility.Visible;
            pbStatus.Visibility = Visibility.Visible;
            AppJson appUpdate = new AppJson()
            {
                AppCode = AppsVariables.App_Code ,
                AppBuild = AppsVariables.App_Build ,
                AppRevision = AppsVariables.App_Revision
            };
            var resp = await LicenseClient.PostRequest(appUpdate , (AppsVariables.ApiBase + "checkupdate") , Settings.Default.ApiServer);
            // A title containing "Error" triggers one retry against ApiFallServer from settings;
            // the second result is used whether or not it succeeds.
            if (resp.title.Contains("Error"))
            {
                resp = await LicenseClient.PostRequest(appUpdate , (AppsVariables.ApiBase + "checkupdate") , Settings.Default.ApiFallServer);
            }
            // Success and failure handling both run through the dispatcher, and the busy layout is
            // reset after either branch.
            await Dispatcher.BeginInvoke(new Action(() =>
            {
                if (resp != null)
                {
                    // Only a title containing "SUCCESS" counts as an available update; Contains
                    // compares case-sensitively.
                    if (resp.title.Contains("SUCCESS"))
                    {
                        BtnDownloadApp.Visibility = Visibility.Visible;
                        BtnClose.Visibility = Visibility.Visible;
                        Settings.Default.UpdateCheck = DateTime.Now;
                        // Saving ProdId, message and time lets the next Window_Loaded show this
                        // result without a request, as long as the stored value exceeds
                        // App_Revision.
                        Settings.Default.AvailableBuild = resp.LicenseInfo.ProdId;
                        Settings.Default.AvailableVersionMsg = resp.msg;
                        Settings.Default.Save();
                        this.Title = "Update Available";
                        lblUpdateStatus.Text = resp.msg;
                        BtnCheckUpdate.Visibility = Visibility.Collapsed;
                    }
                    else
                    {
                        // A failed request comes back without LicenseInfo; its title says why.
                        lblUpdateStatus.Text = resp.LicenseInfo?.Remarks ?? resp.title;
                        this.Title = "No Update Available";
                    }
                }
                // These lines run after either branch, so the progress bar goes away and the
                // manual-check widgets return once the response is handled.
                pbStatus.Visibility = Visibility.Collapsed;
                lblUpdateDate.Text = $"Last checked on {DateTime.Now}";
                chkUpdateManual.Visibility = Visibility.Visible;
                chkUpdateInfo.Visibility = Visibility.Visible;
            }));
        }

        /// <summary>
        /// Opens the download location only when Fun reports a connection; otherwise it shows a
        /// modal alert and stops.
        /// </summary>
        private void BtnDownloadApp_Click(object sender , RoutedEventArgs e)
        {
            if (!Fun.CheckInternetAvailability())
            {
                Fun.Alert("Error" , "Internet Connection is not available, Please check your network" , "OK").ShowDialog();
                return;
            }
            if (string.IsNullOrEmpty(Settings.Default.DownloadUrl))
            {
                // An empty stored URL is replaced by the settings default; Save is not called
                // here, so the replacement lasts only for this run.
                Settings.Default.DownloadUrl = Settings.Default.Properties["DownloadUrl"].DefaultValue.ToString();
            }
            Process.Start(Settings.Default.DownloadUrl);
        }

        private void BtnClose_Click(object sender , RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Runs the check again on demand; CheckUpdate resets the button layout itself, so it can
        /// repeat after an earlier result.
        /// </summary>
        private void BtnCheckUpdate_Click(object sender , RoutedEventArgs e)
        {
            if (!Fun.CheckInternetAvailability())
            {
                Fun.Alert("Error" , "Internet Connection is not available, Please check your network" , "OK").ShowDialog();
                return;
            }
            CheckUpdate();
        }
        #endregion
    }

    /// <summary>
    /// Interaction logic for AlertDialog.xaml
    /// </summary>
    public partial class AlertDialog : Window
    {
        public AlertDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// command labels the confirm button, and any text other than exactly "OK" (case-sensitive)
        /// also reveals the No button, turning the alert into a two-choice question.
        /// </summary>
        public AlertDialog(string title , string msg , string command)
        {
            InitializeComponent();
            if (!command.Equals("OK"))
            {
                btnNo.Visibility = Visibility.Visible;
            }
            SetAlert(title , msg , command);
        }

        #region Methods
        private void SetAlert(string title , string msg , string command)
        {
            lblAlert.Text = msg;
            this.Title = title;
            btnYes.Content = command;
        }
        #endregion

        #region Events
        private void Window_Loaded(object sender , RoutedEventArgs e)
        {
        }

        private void BtnNo_Click(object sender , RoutedEventArgs e)
        {
            // DialogResult may only be set on a window opened with ShowDialog; it becomes that
            // call's return value, false here and true for Yes.
            this.DialogResult = false;
            this.Close();
        }

        private void BtnYes_Click(object sender , RoutedEventArgs e)
        {
            this.DialogResult = true;
            this.Close();
        }
        #endregion
    }

    /// <summary>
    /// Interaction logic for ProgressDialog.xaml
    /// </summary>
    public partial class ProgressDialog : Window
    {
        #region Constructor
        public ProgressDialog()
        {
            InitializeComponent();
        }

        #endregion

        /// <summary>
        /// Reads and writes the progress bar directly, so code on other threads must go through
        /// this window's dispatcher.
        /// </summary>
        public double Progress
        {
            get { return pbStatus.Value; }
            set { pbStatus.Value = value; }
        }

        #region Events
        /// <summary>
        /// Closing is cancelled and the window only hidden, so the same instance can be shown
        /// again; the static MainWindow.OpenProDialog flag is cleared to match.
        /// </summary>
        private void Window_Closing(object sender , System.ComponentModel.CancelEventArgs e)
        {
            e.Cancel = true;
            MainWindow.OpenProDialog = false;
            this.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Does nothing while no saved file name is set; otherwise it opens that file, waits a
        /// short random time on a background task and then dismisses the dialog.
        /// </summary>
        private async void btnProg_Click(object sender , RoutedEventArgs e)
        {
            if (string.IsNullOrEmpty(AppsVariables.SavedFileName))
            {
                return;
            }
            btnProg.Visibility = Visibility.Collapsed;
            lblProStatus.Text = "File is opened.";
            System.Diagnostics.Process.Start(AppsVariables.SavedFileName);
            await Task.Factory.StartNew(() =>
            {
                for (int i = 1; i <= 100; i++)
                {
                    // No i meets both parts of this test, so all 100 iterations pause, each for 0
                    // to 49 ms, at most about 4.9 seconds in total.
                    if (!(i > 50) && !(i < 75))
                    {
                        continue;
                    }
                    Random r = new Random();
                    string rand = r.Next(0 , 50).ToString("D2");
                    if (rand.StartsWith("0"))
                    {
                        rand = r.Next(0 , 50).ToString("D2");
                    }
                    System.Threading.Thread.Sleep(Convert.ToInt32(rand));
                }
                // Close is marshalled to the UI thread, and Window_Closing turns it into a hide.
                this.Dispatcher.Invoke(() =>
                { this.Close(); });
            });
        }
        #endregion
    }

    /// <summary>
    /// Static values shared for the whole process by the app and its dialogs; they are plain
    /// fields, so a change is seen by every later reader in the same run.
    /// </summary>
    internal class AppsVariables
    {
        /// <summary>
        /// Picks the server in LicenseClient.PostRequest: true uses the caller's mainapi base,
        /// false the local test server.
        /// </summary>
        internal static bool AppProduction = true;

        internal static string ApiMainServer = "https://www.dorvivan.com/app/";
        internal static string ApiFallbackServer = "https://www.dorvivan.in/app";
        internal static string ApiTestServer = @"https://localhost:44369/";
        /// <summary>
        /// Prefix joined with an endpoint name, as in ApiBase + "checkupdate", to form the relative
        /// path passed as apibase.
        /// </summary>
        internal static string ApiBase = "api/init=";
        internal static string UserDashboardUrl = "https://www.dorvivan.com/manage/";
        /// <summary>
        /// Sent in the Custom header of every PostRequest.
        /// </summary>
        internal static string ApiAuthorizationCode = "YOUR_API_AUTHORIZATION_CODE";

        internal static int OnUserPanel = 0;

        internal static bool CanSkipFirstLogin = true;
        internal static string Alert_Message = "";
        internal static string Alert_Title = "";
        internal static int ErrorState = 0;
        /// <summary>
        /// App resets this to 0 just before creating the main window.
        /// </summary>
        internal static int fallCount = 0;

        internal static int App_Id = 12;
        internal static string App_Code = "MS-AOFCT012";
        internal static string App_Name = "All Files Converter";
        internal static string App_Version = "10.1";
        internal static int App_Build = 2212;
        /// <summary>
        /// Sent with App_Code and App_Build in the update check, and compared with the cached
        /// AvailableBuild in UpdateDialog.
        /// </summary>
        internal static int App_Revision = 9;
        internal static string App_Variant = "Premium Trial";
        internal static string Update_Message = "";
        internal static string Custom_Message = "";
        internal static string ResetEmail = "";
        internal static string ResetPass = "";

        internal static bool dialogResult = false;
        /// <summary>
        /// File opened by ProgressDialog's button; while it is empty that button does nothing.
        /// </summary>
        internal static string SavedFileName = "";

        internal static int defFilter = 0;
        internal static int defCount = 7;
        internal static int defName = 0;
        internal static string strName = "";
        internal static string strValue1 = "25";
        internal static string strValue2 = "";
        internal static bool filterDomain = false;

        internal static int defFilterUser = 0;
        internal static int defCountUser = 7;
        internal static int defNameUser = 0;
        internal static string strNameUser = "";
        internal static string strValueUser1 = "25";
        internal static string strValueUser2 = "";
        internal static bool filterUser = false;

        internal static int defFilterNumber1 = 0;
        internal static int defFilterNumber2 = 0;
        internal static bool defFilterOperatorAnd = true;
        internal static string strValueNumber1 = "(";
        internal static string strValueNumber2 = "";
        internal static bool filterContent = false;
        internal static string filter = "";
    }
}
