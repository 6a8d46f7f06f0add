/*
 * Runs the app as a single instance: a second launch exits with code 1, while the first resets two
 * settings, shows a splash window and moves its progress from 1 to 100 on a background task. When
 * the loop ends, the UI thread creates and shows the main window, stores a default API server if
 * none is set, and closes the splash.
 */
using System;
using System.Threading;
using System.Windows;

namespace ObsaTra
{
    /// <summary>
    ///  Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            if (!SingleAppInstanceChecker.IsNotRunning())
            {
                Environment.Exit(1);
                return;
            }
            // These two settings are overwritten on every launch, whatever an earlier run stored.
            ObsaTra.Properties.Settings.Default.AppVariant = "PREMIUM";
            ObsaTra.Properties.Settings.Default.LoginState = 0;
            base.OnStartup(e);
            var splashScreen = new Dialogs.SplashDialog();
            this.MainWindow = splashScreen;
            splashScreen.Show();
            System.Threading.Tasks.Task.Factory.StartNew(() =>
            {
                int loop = 1;
                while (loop <= 100)
                {
                    // Every value from 1 to 100 passes this test, so each step pauses; for
                    // example, a first draw of 7 formats as "07", starts with "0" and is redrawn
                    // once, say to 23, giving a 23 ms pause.
                    if (loop > 50 || loop < 75)
                    {
                        Random r = new Random();
                        int rotate = r.Next(0 , 50);
                        string rand = rotate.ToString("D2");
                        if (rand.StartsWith("0"))
                        {
                            rotate = r.Next(0 , 50);
                            rand = rotate.ToString("D2");
                        }
                        System.Threading.Thread.Sleep(Convert.ToInt32(rand));
                    }
                    // Invoke blocks until the UI thread has applied the value, so the loop
                    // advances only after the splash updates.
                    splashScreen.Dispatcher.Invoke(() => splashScreen.Progress = loop);
                    loop++;
                }

                // The main window is shown before the splash closes, so a window stays open
                // throughout.
                this.Dispatcher.Invoke(() =>
                {
                    AppsVariables.fallCount = 0;
                    var mainWindow = new MainWindow();
                    this.MainWindow = mainWindow;
                    mainWindow.InitializeComponent();
                    mainWindow.Title = "All Files Converter";
                    mainWindow.Show();
                    if (string.IsNullOrEmpty(ObsaTra.Properties.Settings.Default.ApiServer)) { ObsaTra.Properties.Settings.Default.ApiServer = AppsVariables.ApiMainServer; }
                    splashScreen.Close();
                });
            });
        }
    }
    public static class SingleAppInstanceChecker
    {
        public static bool IsNotRunning()
        {
            // A second process cannot own the named mutex, so the zero-timeout wait returns false
            // at once instead of blocking.
            return _mutex.WaitOne(TimeSpan.Zero , true);
        }
        private static Mutex _mutex = new Mutex(true , "0d132d74-0261-4cc3-bdae-e178ddee2212");
    }
}
