using System.Windows;

namespace ObsaTra.Dialogs
{
    /// <summary>
    /// Interaction logic for SplashDialog.xaml
    /// </summary>
    public partial class SplashDialog : Window
    {
        public SplashDialog()
        {
            InitializeComponent();
            lblAppName.Text = AppsVariables.App_Name + " " + AppsVariables.App_Version;
        }

        public double Progress
        {
            // The bar's range is 0 to 100.
            get { return pbStatus.Value; }
            set { pbStatus.Value = value; }
        }
    }
}
