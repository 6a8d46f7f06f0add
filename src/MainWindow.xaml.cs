/*
 * Drives the main window of a batch converter that opens documents, workbooks and presentations
 * through Office COM automation and saves each one in another format. At load it opens a login
 * window and fills static tables of source and target formats. A license check with a server
 * writes its answer into application settings, and that answer gates adding a second task and
 * converting more than three files. Starting a run launches every ConversionTask at once on
 * background threads, and each task picks a Word, Excel or PowerPoint converter by its engine
 * text. The converters check a shared stop flag and a pause/cancel token before each file and
 * report through UpdateStatus, which hands the work to the UI thread. The static task, file and
 * format lists are shared with the task and filter dialogs, and ShowProgressBar must run before
 * EndProgress, which stops the timer it creates.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Net.Http;
using System.Windows.Media;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Reflection;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Navigation;
using System.Windows.Threading;
using System.Windows.Media.Imaging;
using System.Collections.Concurrent;
using System.Text.RegularExpressions;
using ObsaTra.Models;

using Office = Microsoft.Office.Core;
using Excel = Microsoft.Office.Interop.Excel;
using Word = Microsoft.Office.Interop.Word;
using PowerPoint = Microsoft.Office.Interop.PowerPoint;
using System.Diagnostics;

namespace ObsaTra
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        internal static string[] current_list;
        /// <summary>
        /// Default collection view of FileList. It is fetched again after each change because
        /// FileList can be replaced by a new list object, which would leave an older view attached
        /// to the discarded list.
        /// </summary>
        private ICollectionView FileView;
        /// <summary>
        /// Set by the stop handler and cleared by start and pause. Each converter loop reads it
        /// before every file and breaks out, so a stop takes effect only between files.
        /// </summary>
        private bool stopProcess;
        /// <summary>
        /// Created anew by ShowProgressBar for each run. It ticks once a second to refresh the
        /// elapsed time and memory label, and it is stopped by EndProgress and during a pause.
        /// </summary>
        private DispatcherTimer timer;
        /// <summary>
        /// Token source of the current run, created in btnStart_Click. Its token goes to every
        /// converter, and the pause, resume and stop handlers act on it.
        /// </summary>
        private PauseOrCancelTokenSource cts;
        /// <summary>
        /// When true, UpdateStatus and UpdateProgress show the progress dialog instead of the
        /// bottom progress bar, so the user sees pause and stop messages.
        /// </summary>
        private bool TaskCancellingOrPausing;
        /// <summary>
        /// Default collection view of ConversionTasks, refreshed whenever a task's status or the
        /// task list changes.
        /// </summary>
        private ICollectionView TaskView;
        /// <summary>
        /// Roaming application data folder, subfolder Dorvivan, then App_Name.
        /// </summary>
        public string AutoSaveDir = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\Dorvivan\" + AppsVariables.App_Name;
        /// <summary>
        /// The user's Documents folder. The folder picker starts here, and the initial directory
        /// box is set to it on reset.
        /// </summary>
        private readonly string InitialDir = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
        /// <summary>
        /// Measures the run time shown by Timer_Tick. ShowProgressBar restarts it, and it is
        /// stopped during a pause so paused time is not counted.
        /// </summary>
        private readonly Stopwatch Stop_Watch = new Stopwatch();
        /// <summary>
        /// Mirrors the auto start check box when it is clicked. SaveSettings reads the check box
        /// itself rather than this field.
        /// </summary>
        private bool auto_start = true;
        public string CurrentFilePath = "";
        /// <summary>
        /// Read by the AddTask dialog to tell adding from editing. It is set to false before the
        /// add dialog opens and to true before the edit dialog opens.
        /// </summary>
        internal static bool EditTask = false;
        /// <summary>
        /// The task queue shown in lstTasks and run by btnStart_Click. It is static so the task
        /// dialog can add to it, and every entry runs concurrently.
        /// </summary>
        internal static List<ConversionTask> ConversionTasks = new List<ConversionTask>();
        /// <summary>
        /// Source and target format tables, both rebuilt from scratch at window load.
        /// </summary>
        internal static List<FileFilters> SourceFilterList = new List<FileFilters>();
        internal static List<FileFilters> TargetFilterList = new List<FileFilters>();
        internal static List<ListViewColumns> MasterColumnList = new List<ListViewColumns>();
        internal static List<FileFilterList> FileExtensions = new List<FileFilterList>();
        /// <summary>
        /// Full, unfiltered set of files of all tasks, rebuilt each time the filter handler opens.
        /// The reference never changes; only its contents do.
        /// </summary>
        internal static readonly List<FileMainList> FilesHolder = new List<FileMainList>();
        /// <summary>
        /// Files shown in lstFileList, possibly a filtered subset of FilesHolder. It is replaced by
        /// a new list when trimming to three files or deleting one task, so the binding and
        /// FileView are reset after such changes. UpdateStatus looks files up here by SourcePath.
        /// </summary>
        internal static List<FileMainList> FileList = new List<FileMainList>();
        /// <summary>
        /// Task picked in lstTasks for editing or deletion. It is kept static so the edit dialog
        /// can read it.
        /// </summary>
        internal static ConversionTask selectedTask { get; set; }
        /// <summary>
        /// True from ShowProgressBar until EndProgress or a stop request. It guards the commands,
        /// task deletion and header sorting while files convert.
        /// </summary>
        internal static bool IsProcessing = false;
        internal static bool OpenProDialog = false; // Open progress dialog when user double click on status progressbar at bottom.
        internal static bool FileFilterApplied = false; // Tells whether list filter working or not.

        /// <summary>
        /// Starts as a live dialog so that calls made before the first run have an object to act
        /// on. ShowProgressBar replaces it with a fresh window for every run.
        /// </summary>
        private ProgressDialog proDialog = new ProgressDialog();

        public MainWindow()
        {
            
        }  
        #region WINDOW MENUS
        /// <summary>
        /// AppLogin shows its window without waiting for it, so the format tables below are filled
        /// while the login window is still open.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            AppLogin(); // Login window initialized...

            LoadSourceFormats();
            LoadTargetFormats();

        }

        /// <summary>
        /// Asks before closing. Only an explicit No cancels the close. A Yes, or a dialog closed
        /// without an answer (a null result), shuts the whole application down rather than only
        /// this window.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            bool? diagResult = Models.Fun.Alert("Exiting ...", "Do you want to exit app?", "YES", "exit.png").ShowDialog();
            if (diagResult.HasValue && diagResult.Value == false)
            {
                e.Cancel = true;
            }
            else
            {
                // Shutdown ends the application even while other windows, such as the login or
                // progress window, are still open.
                Application.Current.Shutdown();  // shut down the application
            }
        }
        public Models.Response<object> licenseInfo { get; set; }
        /// <summary>
        /// License details from the latest verification response, assigned on the UI thread by
        /// AppVerification; null when the response carried none.
        /// </summary>
        public Models.LicenseInfo li { get; set; }
        /// <summary>
        /// Checks the license with the server and applies the answer. The request goes to the main
        /// server first. Only when the response title contains "Error" is it sent once more to the
        /// fallback server, and that second answer is used whatever it holds.
        /// </summary>
        private async Task AppVerification()
        {
            licenseInfo = null;

            //If MachineId not registered in Properties, then generate uId
            string uId = Properties.Settings.Default.MachineId;
            // When no machine id is stored, one is generated from hardware info and the app code.
            // This method does not write the generated id back to the settings.
            if (string.IsNullOrEmpty(uId))
            {
                uId = Models.HardwareInfo.GenerateUID(AppsVariables.App_Code);
            }
            Models.Json CustLogin = new Models.Json()
            {
                Password = Properties.Settings.Default.Password,
                AppId = AppsVariables.App_Id,
                AppCode = AppsVariables.App_Code,
                AppName = AppsVariables.App_Name,
                MachineId = uId,
                AppRelease = AppsVariables.App_Revision,
                Email = Properties.Settings.Default.UserEmail
            };

            Models.Response<object> resp = await LicenseClient.PostRequest(CustLogin, AppsVariables.ApiBase + "verify", Properties.Settings.Default.ApiServer);
            if (resp.title.Contains("Error"))
            {
                // Retry on the fallback server...
                resp = await LicenseClient.PostRequest(CustLogin, AppsVariables.ApiBase + "verify", Properties.Settings.Default.ApiFallServer);
            }
            // Settings and controls are changed through the dispatcher, so this works whatever
            // thread the earlier awaits resumed on. Awaiting the operation makes the method finish
            // only after the changes have run.
            await Dispatcher.BeginInvoke(new Action(() =>
            {
                // Updating License Response in Main Window...
                li = resp.LicenseInfo;
                // A response without license info leaves the stored settings and the alert menu
                // exactly as they were.
                if (li != null)
                {
                    Properties.Settings.Default.LicenseStatus = li.LicenseStatus;
                    Properties.Settings.Default.Registered = li.Registered;
                    Properties.Settings.Default.AppRegistered = 0; // always reset to 0
                    // Only a registered license sets the variant and key id and raises
                    // AppRegistered to 1. An unregistered answer keeps the previously stored
                    // variant and key id.
                    if (li.Registered)
                    {
                        Properties.Settings.Default.AppVariant = li.AppVariant;
                        Properties.Settings.Default.AppRegistered = 1;
                        Properties.Settings.Default.KeyId = li.KeyId;
                    }
                    Properties.Settings.Default.Save();

                    AppsVariables.Update_Message = li.UpdateMsg;
                    AppsVariables.Custom_Message = li.CustomMsg;

                    // Every alert item is hidden first and each message then shows its own button.
                    // The panel therefore ends up visible when at least one of the two messages is
                    // non-empty.
                    mnuAlertPanel.Visibility = Visibility.Hidden;
                    btnCustomAlert.Visibility = Visibility.Hidden;
                    btnUpdateAlert.Visibility = Visibility.Hidden;

                    if (!string.IsNullOrEmpty(AppsVariables.Update_Message))
                    {
                        mnuAlertPanel.Visibility = Visibility.Visible;
                        // Menu text is cut to 20 characters plus an ellipsis. A 35-character
                        // message shows its first 20 characters followed by "...", while an
                        // 8-character one is shown whole with "..." appended.
                        btnUpdateAlert.Header = (AppsVariables.Update_Message.Length > 20 ? AppsVariables.Update_Message.Substring(0, 20) : AppsVariables.Update_Message) + "...";
                        btnUpdateAlert.Visibility = Visibility.Visible;
                    }

                    if (!string.IsNullOrEmpty(AppsVariables.Custom_Message))
                    {
                        mnuAlertPanel.Visibility = Visibility.Visible;
                        btnCustomAlert.Header = (AppsVariables.Custom_Message.Length > 20 ? AppsVariables.Custom_Message.Substring(0, 20) : AppsVariables.Custom_Message) + "...";
                        btnCustomAlert.Visibility = Visibility.Visible;
                    }
                }
            }));
        }
        /// <summary>
        /// Gates registered-only features. It opens the login window when logged out, then shows
        /// msg to an unregistered copy followed by either the signup dialog (user not yet
        /// registered) or the registration dialog. The result is the Registered setting read after
        /// those dialogs close, so a registration finished inside them lets the caller continue.
        /// Errors from the dialogs are swallowed, and the stored setting still decides.
        /// </summary>
        private bool AuthenticateApp(string msg)
        {
            if (Properties.Settings.Default.LoginState.Equals(0))
            {
                // The login window is modeless, so the registration checks below run without
                // waiting for the user to log in.
                AppLogin(); // Login window initialized...
            }
            try
            {
                if (!Properties.Settings.Default.Registered && Properties.Settings.Default.UserRegistered == 0)
                {
                    Models.Fun.Alert("Register App ...", msg, "OK").ShowDialog();
                    AppSignup();
                }
                else if (!Properties.Settings.Default.Registered)
                {
                    Models.Fun.Alert("Register App ...", msg, "OK").ShowDialog();
                    AppRegister();
                }
            }
            catch { }

            return Properties.Settings.Default.Registered;
        }
        /// <summary>
        /// Opens the login window modelessly, centered on the main window. Callers continue at
        /// once.
        /// </summary>
        private void AppLogin()
        {
            Dialogs.LoginDialog loginDialog = new Dialogs.LoginDialog(this)
            {
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                Owner = Application.Current.MainWindow
            };
            loginDialog.Show();
        }
        /// <summary>
        /// Fills the target format table. Each row pairs an output extension and caption with the
        /// engine text that owns it and the integer SaveAsFormat passed to that engine. The same
        /// extension, such as .pdf or .xml, appears once per engine, and rows are told apart by
        /// AppEngine.
        /// </summary>
        private void LoadTargetFormats()
        {
            // Clearing first makes a repeat call rebuild the table instead of appending
            // duplicates.
            TargetFilterList.Clear();
            // PDF
            TargetFilterList.Add(new FileFilters { SaveAsFormat = (int)Word.WdSaveFormat.wdFormatPDF, ImgTarget = "/Assets/file_formats/pdf.png", AppEngine = "Microsoft Word", FileFilterMain = ".pdf", FileFilterView = "PDF (*.pdf)" });

            //**////////////////////////////////////////////// WORD ///////////////////////////////////////////////////// **//
            
            TargetFilterList.Add(new FileFilters { SaveAsFormat = (int)Word.WdSaveFormat.wdFormatXMLDocument, ImgTarget = "/Assets/file_formats/docx.png", AppEngine = "Microsoft Word", FileFilterMain = ".docx", FileFilterView = "Word Document (*.docx)" });
            TargetFilterList.Add(new FileFilters { SaveAsFormat = (int)Word.WdSaveFormat.wdFormatDocument, ImgTarget = "/Assets/file_formats/doc.png", AppEngine = "Microsoft Word", FileFilterMain = ".doc", FileFilterView = "Word 97-2003 Document (*.doc)" });
            TargetFilterList.Add(new FileFilters { SaveAsFormat = (int)Word.WdSaveFormat.wdFormatTemplate, ImgTarget = "/Assets/file_formats/doc.png", AppEngine = "Microsoft Word", FileFilterMain = ".dot", FileFilterView = "Word 97-2003 Template (*.dot)" });
            TargetFilterList.Add(new FileFilters { SaveAsFormat = (int)Word.WdSaveFormat.wdFormatXMLDocumentMacroEnabled, ImgTarget = "/Assets/file_formats/docx.png", AppEngine = "Microsoft Word", FileFilterMain = ".docm", FileFilterView = "Word Macro-Enabled Document (*.docm)" });
            TargetFilterList.Add(new FileFilters { SaveAsFormat = (int)Word.WdSaveFormat.wdFormatXMLTemplateMacroEnabled, ImgTarget = "/Assets/file_formats/docx.png", AppEngine = "Microsoft Word", FileFilterMain = ".dotm", FileFilterView = "Word Macro-Enabled Template(*.dotm)" });
            TargetFilterList.Add(new FileFilters { SaveAsFormat = (int)Word.WdSaveFormat.wdFormatXMLTemplate, ImgTarget = "/Assets/file_formats/docx.png", AppEngine = "Microsoft Word", FileFilterMain = ".dotx", FileFilterView = "Word Template (*.dotx)" });
            TargetFilterList.Add(new FileFilters { SaveAsFormat = (int)Word.WdSaveFormat.wdFormatText, ImgTarget = "/Assets/file_formats/txt.png", AppEngine = "Microsoft Word", FileFilterMain = ".txt", FileFilterView = "Plain Text (*.txt)" });
            TargetFilterList.Add(new FileFilters { SaveAsFormat = (int)Word.WdSaveFormat.wdFormatRTF, ImgTarget = "/Assets/file_formats/rtf.png", AppEngine = "Microsoft Word", FileFilterMain = ".rtf", FileFilterView = "Rich Text Format (*.rtf)" });
            TargetFilterList.Add(new FileFilters { SaveAsFormat = (int)Word.WdSaveFormat.wdFormatWebArchive, ImgTarget = "/Assets/file_formats/html.png", AppEngine = "Microsoft Word", FileFilterMain = ".mht", FileFilterView = "Single File Web Page (*.mht)" });
            TargetFilterList.Add(new FileFilters { SaveAsFormat = (int)Word.WdSaveFormat.wdFormatHTML, ImgTarget = "/Assets/file_formats/html.png", AppEngine = "Microsoft Word", FileFilterMain = ".html", FileFilterView = "Web Page (*.html)" });
            TargetFilterList.Add(new FileFilters { SaveAsFormat = (int)Word.WdSaveFormat.wdFormatFlatXML, ImgTarget = "/Assets/file_formats/xml.png", AppEngine = "Microsoft Word", FileFilterMain = ".xml", FileFilterView = "Word XML Document (*.xml)" });
            TargetFilterList.Add(new FileFilters { SaveAsFormat = (int)Word.WdSaveFormat.wdFormatOpenDocumentText, ImgTarget = "/Assets/file_formats/odt.png", AppEngine = "Microsoft Word", FileFilterMain = ".odt", FileFilterView = "OpenOffice Document (*.odt)" });
            TargetFilterList.Add(new FileFilters { SaveAsFormat = (int)Word.WdSaveFormat.wdFormatXPS, ImgTarget = "/Assets/file_formats/xps.png", AppEngine = "Microsoft Word", FileFilterMain = ".xps", FileFilterView = "XPS Document (*.xps)" });

            //**////////////////////////////////////////////// EXCEL ///////////////////////////////////////////////////// **//

            TargetFilterList.Add(new FileFilters { SaveAsFormat = (int)Excel.XlFileFormat.xlCSV, ImgTarget = "/Assets/file_formats/csv.png", AppEngine = "Microsoft Excel", FileFilterMain = ".csv", FileFilterView = "CSV - Comma delimited (*.csv)" });
            // Excel's PDF and XPS rows carry fixed-format type values. ExcelFileConverter chooses
            // ExportAsFixedFormat from the target extension for these and does not call SaveAs.
            TargetFilterList.Add(new FileFilters { SaveAsFormat = (int)Excel.XlFixedFormatType.xlTypePDF, ImgTarget = "/Assets/file_formats/pdf.png", AppEngine = "Microsoft Excel", FileFilterMain = ".pdf", FileFilterView = "PDF (*.pdf)" });
            TargetFilterList.Add(new FileFilters { SaveAsFormat = (int)Excel.XlFixedFormatType.xlTypeXPS, ImgTarget = "/Assets/file_formats/xps.png", AppEngine = "Microsoft Excel", FileFilterMain = ".xps", FileFilterView = "XPS Document (*.xps)" });
            TargetFilterList.Add(new FileFilters { SaveAsFormat = (int)Excel.XlFileFormat.xlOpenXMLWorkbook, ImgTarget = "/Assets/file_formats/xlsx.png", AppEngine = "Microsoft Excel", FileFilterMain = ".xlsx", FileFilterView = "Excel Workbook (*.xlsx)" });
            TargetFilterList.Add(new FileFilters { SaveAsFormat = (int)Excel.XlFileFormat.xlExcel8, ImgTarget = "/Assets/file_formats/xls.png", AppEngine = "Microsoft Excel", FileFilterMain = ".xls", FileFilterView = "Excel 97-2003 Workbook (*.xls)" });
            TargetFilterList.Add(new FileFilters { SaveAsFormat = (int)Excel.XlFileFormat.xlOpenDocumentSpreadsheet, ImgTarget = "/Assets/file_formats/ods.png", AppEngine = "Microsoft Excel", FileFilterMain = ".ods", FileFilterView = "OpenOffice Spreadsheet (*.ods)" });
            TargetFilterList.Add(new FileFilters { SaveAsFormat = (int)Excel.XlFileFormat.xlUnicodeText, ImgTarget = "/Assets/file_formats/txt.png", AppEngine = "Microsoft Excel", FileFilterMain = ".txt", FileFilterView = "Text (*.txt)" });
            TargetFilterList.Add(new FileFilters { SaveAsFormat = (int)Excel.XlFileFormat.xlXMLSpreadsheet, ImgTarget = "/Assets/file_formats/xml.png", AppEngine = "Microsoft Excel", FileFilterMain = ".xml", FileFilterView = "XML Spreadsheet 2003 (*.xml)" });
            TargetFilterList.Add(new FileFilters { SaveAsFormat = (int)Excel.XlFileFormat.xlOpenXMLWorkbookMacroEnabled, ImgTarget = "/Assets/file_formats/xlsx.png", AppEngine = "Microsoft Excel", FileFilterMain = ".xlsm", FileFilterView = "Excel Macro Enabled (*.xlsm)" });
            TargetFilterList.Add(new FileFilters { SaveAsFormat = (int)Excel.XlFileFormat.xlOpenXMLTemplate, ImgTarget = "/Assets/file_formats/xlsx.png", AppEngine = "Microsoft Excel", FileFilterMain = ".xltx", FileFilterView = "Excel Template (*.xltx)" });
            TargetFilterList.Add(new FileFilters { SaveAsFormat = (int)Excel.XlFileFormat.xlOpenXMLTemplateMacroEnabled, ImgTarget = "/Assets/file_formats/xlsx.png", AppEngine = "Microsoft Excel", FileFilterMain = ".xltm", FileFilterView = "Excel Macro-Enabled Template (*.xltm)" });
            TargetFilterList.Add(new FileFilters { SaveAsFormat = (int)Excel.XlFileFormat.xlTemplate8, ImgTarget = "/Assets/file_formats/xls.png", AppEngine = "Microsoft Excel", FileFilterMain = ".xlt", FileFilterView = "Excel 97-2003 Template (*.xlt)" });
            TargetFilterList.Add(new FileFilters { SaveAsFormat = (int)Excel.XlFileFormat.xlDIF, ImgTarget = "/Assets/file_formats/xml.png", AppEngine = "Microsoft Excel", FileFilterMain = ".dif", FileFilterView = "Data Interchange Format (*.dif)" });
            TargetFilterList.Add(new FileFilters { SaveAsFormat = (int)Excel.XlFileFormat.xlHtml, ImgTarget = "/Assets/file_formats/xml.png", AppEngine = "Microsoft Excel", FileFilterMain = ".html", FileFilterView = "Web Page (*.html;*.htm)" });

            //**////////////////////////////////////////////// PPT ///////////////////////////////////////////////////// **//

            TargetFilterList.Add(new FileFilters { SaveAsFormat = (int)PowerPoint.PpFixedFormatType.ppFixedFormatTypePDF, ImgTarget = "/Assets/file_formats/pdf.png", AppEngine = "Microsoft PowerPoint", FileFilterMain = ".pdf", FileFilterView = "PDF (*.pdf)" });
            TargetFilterList.Add(new FileFilters { SaveAsFormat = (int)PowerPoint.PpSaveAsFileType.ppSaveAsPNG, ImgTarget = "/Assets/file_formats/img.png", AppEngine = "Microsoft PowerPoint", FileFilterMain = ".png", FileFilterView = "PNG Image (*.png)" });
            TargetFilterList.Add(new FileFilters { SaveAsFormat = (int)PowerPoint.PpSaveAsFileType.ppSaveAsOpenXMLPresentationMacroEnabled, ImgTarget = "/Assets/file_formats/pptx.png", AppEngine = "Microsoft PowerPoint", FileFilterMain = ".pptm", FileFilterView = "PowerPoint Macro-Enabled Presentation (*.pptm) " });
            TargetFilterList.Add(new FileFilters { SaveAsFormat = 0, ImgTarget = "/Assets/file_formats/pptx.png", AppEngine = "Microsoft PowerPoint", FileFilterMain = ".ppt", FileFilterView = "PowerPoint 97-2003 Presentation (*.ppt)" });
            TargetFilterList.Add(new FileFilters { SaveAsFormat = (int)PowerPoint.PpSaveAsFileType.ppSaveAsOpenXMLTemplate, ImgTarget = "/Assets/file_formats/pptx.png", AppEngine = "Microsoft PowerPoint", FileFilterMain = ".potx", FileFilterView = "PowerPoint Template (*.potx)" });
            TargetFilterList.Add(new FileFilters { SaveAsFormat = (int)PowerPoint.PpSaveAsFileType.ppSaveAsOpenXMLTemplateMacroEnabled, ImgTarget = "/Assets/file_formats/pptx.png", AppEngine = "Microsoft PowerPoint", FileFilterMain = ".potm", FileFilterView = "PowerPoint Macro-Enabled Template (*.potm)" });
            TargetFilterList.Add(new FileFilters { SaveAsFormat = (int)PowerPoint.PpSaveAsFileType.ppSaveAsTemplate, ImgTarget = "/Assets/file_formats/ppt.png", AppEngine = "Microsoft PowerPoint", FileFilterMain = ".pot", FileFilterView = "PowerPoint 97-2003 Template (*.pot)" });
            TargetFilterList.Add(new FileFilters { SaveAsFormat = (int)PowerPoint.PpFixedFormatType.ppFixedFormatTypeXPS, ImgTarget = "/Assets/file_formats/xps.png", AppEngine = "Microsoft PowerPoint", FileFilterMain = ".xps", FileFilterView = "XPS Document (*.xps)" });
            TargetFilterList.Add(new FileFilters { SaveAsFormat = (int)PowerPoint.PpSaveAsFileType.ppSaveAsOpenXMLShow, ImgTarget = "/Assets/file_formats/pptx.png", AppEngine = "Microsoft PowerPoint", FileFilterMain = ".ppsx", FileFilterView = "PowerPoint Show (*.ppsx)" });
            TargetFilterList.Add(new FileFilters { SaveAsFormat = (int)PowerPoint.PpSaveAsFileType.ppSaveAsOpenXMLShowMacroEnabled, ImgTarget = "/Assets/file_formats/pptx.png", AppEngine = "Microsoft PowerPoint", FileFilterMain = ".ppsm", FileFilterView = "PowerPoint Macro- Enabled Show (*.ppsm)" });
            TargetFilterList.Add(new FileFilters { SaveAsFormat = (int)PowerPoint.PpSaveAsFileType.ppSaveAsShow, ImgTarget = "/Assets/file_formats/ppt.png", AppEngine = "Microsoft PowerPoint", FileFilterMain = ".pps", FileFilterView = "PowerPoint 97-2003 Show (*.pps)" });
            TargetFilterList.Add(new FileFilters { SaveAsFormat = (int)PowerPoint.PpSaveAsFileType.ppSaveAsXMLPresentation, ImgTarget = "/Assets/file_formats/xml.png", AppEngine = "Microsoft PowerPoint", FileFilterMain = ".xml", FileFilterView = "PowerPoint XML Presentation (*.xml)" });
            TargetFilterList.Add(new FileFilters { SaveAsFormat = (int)PowerPoint.PpSaveAsFileType.ppSaveAsWebArchive, ImgTarget = "/Assets/file_formats/html.png", AppEngine = "Microsoft PowerPoint", FileFilterMain = ".mhtml", FileFilterView = "Single File Web Page (*.mhtml)" });
            TargetFilterList.Add(new FileFilters { SaveAsFormat = (int)PowerPoint.PpSaveAsFileType.ppSaveAsHTML, ImgTarget = "/Assets/file_formats/html.png", AppEngine = "Microsoft PowerPoint", FileFilterMain = ".htm", FileFilterView = "Web Page (*.htm)" });
            TargetFilterList.Add(new FileFilters { SaveAsFormat = (int)PowerPoint.PpSaveAsFileType.ppSaveAsGIF, ImgTarget = "/Assets/file_formats/img.png", AppEngine = "Microsoft PowerPoint", FileFilterMain = ".gif", FileFilterView = "GIF Image (*.gif)" });
            TargetFilterList.Add(new FileFilters { SaveAsFormat = (int)PowerPoint.PpSaveAsFileType.ppSaveAsJPG, ImgTarget = "/Assets/file_formats/img.png", AppEngine = "Microsoft PowerPoint", FileFilterMain = ".jpg", FileFilterView = "JPEG Image (*.jpg)" });
            TargetFilterList.Add(new FileFilters { SaveAsFormat = (int)PowerPoint.PpSaveAsFileType.ppSaveAsTIF, ImgTarget = "/Assets/file_formats/img.png", AppEngine = "Microsoft PowerPoint", FileFilterMain = ".tif", FileFilterView = "TIFF Image (*.tif)" });
            TargetFilterList.Add(new FileFilters { SaveAsFormat = (int)PowerPoint.PpSaveAsFileType.ppSaveAsBMP, ImgTarget = "/Assets/file_formats/img.png", AppEngine = "Microsoft PowerPoint", FileFilterMain = ".bmp", FileFilterView = "Bitmap (*.bmp)" });
            TargetFilterList.Add(new FileFilters { SaveAsFormat = (int)PowerPoint.PpSaveAsFileType.ppSaveAsMetaFile, ImgTarget = "/Assets/file_formats/xps.png", AppEngine = "Microsoft PowerPoint", FileFilterMain = ".wmf", FileFilterView = "Windows Metafile (*.wmf)" });
            TargetFilterList.Add(new FileFilters { SaveAsFormat = (int)PowerPoint.PpSaveAsFileType.ppSaveAsEMF, ImgTarget = "/Assets/file_formats/xps.png", AppEngine = "Microsoft PowerPoint", FileFilterMain = ".emf", FileFilterView = "Enhanced Windows Metafile (*.emf)" });
            TargetFilterList.Add(new FileFilters { SaveAsFormat = (int)PowerPoint.PpSaveAsFileType.ppSaveAsRTF, ImgTarget = "/Assets/file_formats/rtf.png", AppEngine = "Microsoft PowerPoint", FileFilterMain = ".rtf", FileFilterView = "Outline/RTF (*.rtf)" });
            TargetFilterList.Add(new FileFilters { SaveAsFormat = (int)PowerPoint.PpSaveAsFileType.ppSaveAsOpenDocumentPresentation, ImgTarget = "/Assets/file_formats/odp.png", AppEngine = "Microsoft PowerPoint", FileFilterMain = ".odp", FileFilterView = "OpenDocument Presentation (*.odp)" });
            TargetFilterList.Add(new FileFilters { SaveAsFormat = (int)PowerPoint.PpSaveAsFileType.ppSaveAsMP4, ImgTarget = "/Assets/file_formats/xml.png", AppEngine = "Microsoft PowerPoint", FileFilterMain = ".mp4", FileFilterView = "MP4 Video (*.mp4)" });
        }
        /// <summary>
        /// Fills the source format table. FileFilterView holds the caption, and FileFilterMain
        /// holds a leading bar followed by semicolon-separated wildcard patterns, in the shape of
        /// the pattern half of a file dialog filter. Each engine's group begins with an entry that
        /// combines several patterns.
        /// </summary>
        private void LoadSourceFormats()
        {
            // Cleared first so repeated loads do not append duplicates.
            SourceFilterList.Clear();
            // DOC
            SourceFilterList.Add(new FileFilters { ImgSource = "/Assets/file_formats/docx.png", AppEngine = "Microsoft Word", FileFilterMain = "| *.docx; *.docm; *.dotx; *.doc; *.dot; *.rtf; *.txt", FileFilterView = "All Word Files" });
            SourceFilterList.Add(new FileFilters { ImgSource = "/Assets/file_formats/docx.png", AppEngine = "Microsoft Word", FileFilterMain = "| *.doc;*.docx;*.rtf;*.xml;*.txt;*.ini;*.log;*.csv;*.sql;*.html;*.htm;*.chtml;*.mht;*.readme;*.wps;*.xml;*.dot;*.dotm", FileFilterView = "All Supported Files (*.*)" });
            SourceFilterList.Add(new FileFilters { ImgSource = "/Assets/file_formats/docx.png", AppEngine = "Microsoft Word", FileFilterMain = "| *.docx", FileFilterView = "Word Documents (*.docx)" });
            SourceFilterList.Add(new FileFilters { ImgSource = "/Assets/file_formats/docx.png", AppEngine = "Microsoft Word", FileFilterMain = "| *.dotx", FileFilterView = "Word Templates (*.dotx)" });
            SourceFilterList.Add(new FileFilters { ImgSource = "/Assets/file_formats/docx.png", AppEngine = "Microsoft Word", FileFilterMain = "| *.docm", FileFilterView = "Word Macros (*.docm)" });
            SourceFilterList.Add(new FileFilters { ImgSource = "/Assets/file_formats/doc.png", AppEngine = "Microsoft Word", FileFilterMain = "| *.doc", FileFilterView = "Word 97 - 2003 Documents (*.doc)" });
            SourceFilterList.Add(new FileFilters { ImgSource = "/Assets/file_formats/dot.png", AppEngine = "Microsoft Word", FileFilterMain = "| *.dot", FileFilterView = "Word 97 - 2003 Templates (*.dot)" });
            SourceFilterList.Add(new FileFilters { ImgSource = "/Assets/file_formats/odt.png", AppEngine = "Microsoft Word", FileFilterMain = "| *.odt", FileFilterView = "OpenDocument Files (*.odt)" });
            SourceFilterList.Add(new FileFilters { ImgSource = "/Assets/file_formats/rtf.png", AppEngine = "Microsoft Word", FileFilterMain = "| *.rtf", FileFilterView = "Rich Text Format (*.rtf)" });
            SourceFilterList.Add(new FileFilters { ImgSource = "/Assets/file_formats/txt.png", AppEngine = "Microsoft Word", FileFilterMain = "| *.txt", FileFilterView = "Plain Text Format (*.txt)" });

            // XLS
            SourceFilterList.Add(new FileFilters { ImgSource = "/Assets/file_formats/xlsx.png", AppEngine = "Microsoft Excel", FileFilterMain = "| *.xlsx; *.xlsm; *.xltx; *.xls; *.xlt", FileFilterView = "All Excel Files (*.xlsx; *.xlsm; *.xltx; *.xls; *.xlt)" });
            SourceFilterList.Add(new FileFilters { ImgSource = "/Assets/file_formats/xlsx.png", AppEngine = "Microsoft Excel", FileFilterMain = "| *.xlsx", FileFilterView = "Excel Workbooks (*.xlsx)" });
            SourceFilterList.Add(new FileFilters { ImgSource = "/Assets/file_formats/xlsx.png", AppEngine = "Microsoft Excel", FileFilterMain = "| *.xltx", FileFilterView = "Excel Templates (*.xltx)" });
            SourceFilterList.Add(new FileFilters { ImgSource = "/Assets/file_formats/xlsx.png", AppEngine = "Microsoft Excel", FileFilterMain = "| *.xlsm", FileFilterView = "Excel Macros (*.xlsm)" });
            SourceFilterList.Add(new FileFilters { ImgSource = "/Assets/file_formats/xls.png", AppEngine = "Microsoft Excel", FileFilterMain = "| *.xls", FileFilterView = "Excel 97 - 2003 Workbooks (*.xls)" });
            SourceFilterList.Add(new FileFilters { ImgSource = "/Assets/file_formats/xls.png", AppEngine = "Microsoft Excel", FileFilterMain = "| *.xlt", FileFilterView = "Excel 97 - 2003 Templates (*.xlt)" });
            SourceFilterList.Add(new FileFilters { ImgSource = "/Assets/file_formats/ods.png", AppEngine = "Microsoft Excel", FileFilterMain = "| *.ods", FileFilterView = "OpenDocument Spreadsheets (*.ods)" });

            // PPT
            SourceFilterList.Add(new FileFilters { ImgSource = "/Assets/file_formats/pptx.png", AppEngine = "Microsoft PowerPoint", FileFilterMain = "| *.pptx; *.pptm; *.potx; *.ppt; *.pot", FileFilterView = "All PowerPoint Files (*.pptx; *.pptm; *.potx; *.ppt; *.pot)" });
            SourceFilterList.Add(new FileFilters { ImgSource = "/Assets/file_formats/pptx.png", AppEngine = "Microsoft PowerPoint", FileFilterMain = "| *.pptx", FileFilterView = "PowerPoint Presentations (*.pptx)" });
            SourceFilterList.Add(new FileFilters { ImgSource = "/Assets/file_formats/pptx.png", AppEngine = "Microsoft PowerPoint", FileFilterMain = "| *.potx", FileFilterView = "PowerPoint Templates (*.potx)" });
            SourceFilterList.Add(new FileFilters { ImgSource = "/Assets/file_formats/pptx.png", AppEngine = "Microsoft PowerPoint", FileFilterMain = "| *.pptm", FileFilterView = "PowerPoint Macros (*.pptm)" });
            SourceFilterList.Add(new FileFilters { ImgSource = "/Assets/file_formats/ppt.png", AppEngine = "Microsoft PowerPoint", FileFilterMain = "| *.ppt", FileFilterView = "PowerPoint 97 - 2003 Presentations (*.ppt)" });
            SourceFilterList.Add(new FileFilters { ImgSource = "/Assets/file_formats/ppt.png", AppEngine = "Microsoft PowerPoint", FileFilterMain = "| *.pot", FileFilterView = "PowerPoint 97 - 2003 Templates (*.pot)" });
            SourceFilterList.Add(new FileFilters { ImgSource = "/Assets/file_formats/odp.png", AppEngine = "Microsoft PowerPoint", FileFilterMain = "| *.odp", FileFilterView = "OpenDocument Presentations (*.odp)" });
        }
        /// <summary>
        /// Prepares the window for a logged-in user. It loads saved settings into the controls and
        /// locks the register menu while the license check runs. It then sets the register caption
        /// from the Registered setting and makes sure the auto-save folder exists.
        /// </summary>
        public async Task AppAllowed()
        {
            //Loading All Settings from properties here...
            LoadSettings(false);

            // The register button and activate menu stay disabled until AppVerification finishes,
            // so registration cannot start with stale license data.
            btnRegister.IsEnabled = false;
            mnuActivate.IsEnabled = false;
            btnRegister.Header = "Getting License Info...";
            mnuUserPanel.Label = Properties.Settings.Default.UserName;

            // Once this returns, the Registered setting reflects the server answer, if one
            // arrived, and the caption below depends on that.
            await AppVerification();

            await Dispatcher.BeginInvoke(new Action(() =>
            {
                if (Properties.Settings.Default.Registered)
                {
                    btnRegister.Header = "License Info";
                }
                else
                {
                    btnRegister.Header = "Register App";
                }

                btnRegister.IsEnabled = true;
                mnuActivate.IsEnabled = true;

                // CreateDirectory also creates any missing parent folder under the roaming
                // application data folder.
                if (!Directory.Exists(AutoSaveDir))
                {
                    Directory.CreateDirectory(AutoSaveDir);
                }

            }));

        }
        /// <summary>
        /// Opens the signup dialog modally. On success the user panel shows the stored user name.
        /// If the app is still unregistered while the shared ErrorState is 1, the registration
        /// dialog follows.
        /// </summary>
        private void AppSignup()
        {
            bool? result = new Dialogs.SignupDialog(this)
            {
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                Owner = Application.Current.MainWindow

            }.ShowDialog();
            if (result == true)
            {
                mnuUserPanel.Label = Properties.Settings.Default.UserName;
                if (Properties.Settings.Default.AppRegistered == 0 && AppsVariables.ErrorState == 1)
                {
                    AppRegister();
                }
            }

        }
        /// <summary>
        /// Shows the registration dialog modally without reading its result. Callers such as
        /// AuthenticateApp read the Registered setting afterwards.
        /// </summary>
        private void AppRegister()
        {
            new Dialogs.RegistrationDialog(this)
            {
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                Owner = Application.Current.MainWindow
            }.ShowDialog();
            
        }
        #endregion
        /// <summary>
        /// Shows the full custom message. On Yes it opens the offer link through the shell, first
        /// restoring the link from the settings metadata when the stored one is empty.
        /// </summary>
        private void btnCustomAlert_Click(object sender, RoutedEventArgs e)
        {
            bool result = Models.Fun.Alert("Notification!", AppsVariables.Custom_Message, "YES").ShowDialog().Value;

            if (result)
            {
                if (string.IsNullOrEmpty(Properties.Settings.Default.OfferUrl))
                {
                    // The value comes from the setting's declared default. Save is not called
                    // here, so only the running session gets it.
                    Properties.Settings.Default.OfferUrl = Properties.Settings.Default.Properties["OfferUrl"].DefaultValue.ToString();
                }
                //Opening default URL:
                Process.Start(Properties.Settings.Default.OfferUrl);
            }
        }
        private void mnuCheckUpdate_Click(object sender, RoutedEventArgs e)
        {
            AppUpdate();
        }
        private void btnRegister_Click(object sender, RoutedEventArgs e)
        {
            AppRegister();
        }
        private void mnuActivate_Click(object sender, RoutedEventArgs e)
        {
            AppRegister();
        }
        /// <summary>
        /// Modeless about window centered on the main window.
        /// </summary>
        private void AppAbout()
        {
            new Dialogs.AboutDialog()
            {
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                Owner =  Application.Current.MainWindow
            }.Show();
        }
        /// <summary>
        /// Opens the contact window with a single tab left visible: "Issue" keeps the issue tab,
        /// "Feature" the feature tab, and any other text, such as "Enquiry", the enquiry tab. It is
        /// static so other windows can call it.
        /// </summary>
        internal static void AppContact(string feed)
        {
            var contact = new Dialogs.ContactDialog()
            {
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                Owner = Application.Current.MainWindow,
            };
            if (feed.Equals("Issue"))
            {
                contact.tabEnquiry.Visibility = Visibility.Collapsed;
                contact.tabFeature.Visibility = Visibility.Collapsed;
            }
            else if (feed.Equals("Feature"))
            {
                contact.tabEnquiry.Visibility = Visibility.Collapsed;
                contact.tabIssue.Visibility = Visibility.Collapsed;
            }
            else
            {
                contact.tabIssue.Visibility = Visibility.Collapsed;
                contact.tabFeature.Visibility = Visibility.Collapsed;
            }
            contact.Show();
        }
        /// <summary>
        /// Modeless update window centered on the main window.
        /// </summary>
        private void AppUpdate()
        {
            new UpdateDialog()
            {
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                Owner = Application.Current.MainWindow
            }.Show();
        }
        /// <summary>
        /// Exit command with its own confirmation; Shutdown runs only on an explicit Yes.
        /// </summary>
        private void ExitApp_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            bool result = Models.Fun.Alert("Exiting ...", "Do you want to exit app?", "YES", "exit.png").ShowDialog().Value;

            if (result)
            {
                // Already answered, so the closing handler does not ask again.
                Closing -= Window_Closing;
                Application.Current.Shutdown();  // shut down the application
            }
        }
        /// <summary>
        /// Raises the start button's Click event, so the keyboard command and the button share one
        /// code path. The command is ignored while a run is active.
        /// </summary>
        private void RunApp_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (IsProcessing) { return; }
            btnStart.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }
        /// <summary>
        /// Restores the default support link when the stored one is empty, then opens it through
        /// the shell, the same as the help menu does.
        /// </summary>
        private void Help_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (string.IsNullOrEmpty(Properties.Settings.Default.SupportUrl))
            {
                Properties.Settings.Default.SupportUrl = Properties.Settings.Default.Properties["SupportUrl"].DefaultValue.ToString();
            }
            //Opening default URL:
            Process.Start(Properties.Settings.Default.SupportUrl);
        }
        /// <summary>
        /// Switches the ribbon between its first two tabs. From any other tab it returns to the
        /// first one.
        /// </summary>
        private void Settings_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (mainRibbon.SelectedIndex == 0)
            {
                mainRibbon.SelectedIndex = 1;
            }
            else
            {
                mainRibbon.SelectedIndex = 0;
            }
        }
        /// <summary>
        /// Raises the add button's Click event so the command goes through the same registration
        /// check and dialog. It is ignored during a run.
        /// </summary>
        private void AddTask_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (IsProcessing) return;
            //Add Task dialog calling...here
            btnAddTask.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }
        /// <summary>
        /// Raises the edit button's Click event, which opens the first selected task. It is ignored
        /// during a run.
        /// </summary>
        private void EditTask_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (IsProcessing) return;
            //Edit Task dialog calling...here
            btnEditTask.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }
        #region PROGRESS_STATUS
        /// <summary>
        /// Closes the current run's dialog and hides the bottom bar through Dispatcher.Invoke, so
        /// it can be called from a worker thread. A closed dialog cannot be shown again, which is
        /// why ShowProgressBar creates a new one.
        /// </summary>
        private void HideProgressBar()
        {   
            
            Dispatcher.Invoke(new System.Action(() =>
            {
                proDialog.Close(); // Close progress window...
                pbCalculationProgress.Visibility = Visibility.Collapsed; // Hide the bottom progress bar...
            }));
        }
        /// <summary>
        /// Resets the run flags, starts a fresh timer and stopwatch, and opens a new progress
        /// dialog, all on the UI thread. EndProgress later stops the timer created here, so this
        /// method has to run first.
        /// </summary>
        private void ShowProgressBar()
        {
            Dispatcher.Invoke(new System.Action(() =>
            {
                IsProcessing = true;
                TaskCancellingOrPausing = false;
                stopProcess = false;

                //Starting and restarting of Timer here...
                Stop_Watch.Restart();
                // A new timer for each run, ticking at a one-second interval into Timer_Tick.
                timer = new DispatcherTimer();
                timer.Interval = new TimeSpan(0, 0, 1);
                timer.Stop();
                timer.Tick += Timer_Tick;
                timer.Start();
                Stop_Watch.Start();
                
                // WPF cannot show a window again once it has been closed, so each run needs a new
                // ProgressDialog owned by this window.
                proDialog = new ProgressDialog();
                proDialog.Owner = this;
                proDialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                proDialog.Title = "Processing...";
                proDialog.Show();
            }));
        }
        /// <summary>
        /// Refreshes the elapsed-time label once a second. GetTotalMemory(true) waits for a garbage
        /// collection before measuring, and bytes are shown as megabytes, so 5,242,880 bytes gives
        /// "5.00 MB". An elapsed time of 1 h 2 min 3 s shows as "01:02:03"; whole days are not part
        /// of the text.
        /// </summary>
        private void Timer_Tick(object sender, EventArgs e)
        {
            string mem = string.Format("{0:0.00} MB", GC.GetTotalMemory(true) / 1024.0 / 1024.0);
            Dispatcher.Invoke(new System.Action(() =>
            {
                TimeSpan ts = Stop_Watch.Elapsed;
                string elapsedTime = String.Format("{0:00}:{1:00}:{2:00}", ts.Hours, ts.Minutes, ts.Seconds);
                //Updating Progress TextBox & ProgressBar here...
                lblProcessTime.Content = elapsedTime + ", Memory Usage : " + mem;
            }));
        }
        #endregion

        #region META_DATA
        /// <summary>
        /// Checks a user pattern before use. Null, empty or whitespace input, the input box's
        /// placeholder text, or any pattern the Regex parser rejects returns false. For example
        /// "\d+" returns true and "[a-" returns false, because building a regex from a malformed
        /// pattern throws ArgumentException.
        /// </summary>
        internal static bool IsValidRegexPattern(string pattern)
        {
            if (string.IsNullOrWhiteSpace(pattern))
            {
                return false;
            }
            if (string.IsNullOrEmpty(pattern))
            {
                return false;
            }
            if (pattern.Equals("Enter your regular expression here."))
            {
                return false;
            }
            try
            {
                // The match result is ignored. Matching against a fixed sample string only forces
                // the pattern to be parsed, so any parse error surfaces here.
                Regex.Match("[email protected]", pattern);
            }
            catch (ArgumentException)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Manage Start Progress Behavior 
        /// </summary>
        private void StartProgress()
        {
            // The progress bar and timer start here, and EndProgress later stops that timer, so
            // every EndProgress needs an earlier StartProgress.
            ShowProgressBar();
            // Locking the file group keeps the file list from being changed while the converters
            // read the task files.
            grpFiles.IsEnabled = false;
            btnStop.IsEnabled = true;
            stopProcess = false;
            BtnStartOffStopOn();
        }
        /// <summary>
        /// Manage Stop Progress Behavior 
        /// </summary>
        private void EndProgress()
        {
            // Called on the UI thread from btnStart_Click's continuation. It relies on
            // ShowProgressBar having created the timer it stops.
            BtnStartOnStopOff();
            HideProgressBar();
            grpFiles.IsEnabled = true;
            btnStop.IsEnabled = false;
            timer.Stop();
            Stop_Watch.Stop();
            IsProcessing = false;
        }
        /// <summary>
        /// Manage Button Start & Stop during work s
        /// </summary>
        private void BtnStartOffStopOn()
        {
            // Locks the start paths, task adding and settings, and enables stop and pause with the
            // "Pause" caption, all marshalled to the UI thread.
            Dispatcher.Invoke(new System.Action(() =>
            {
                btnStop.IsEnabled = true;
                btnPauseResume.IsEnabled = true;
                btnPauseResume.Label = "Pause";
                btnStart.IsEnabled = false;
                mnuStart.IsEnabled = false;
                mnuAddTask.IsEnabled = false;
                mainTopMenu.IsEnabled = false;
                rbnSettings.IsEnabled = false;
            }));
        }
        /// <summary>
        /// Manage Button Stop & Start during work s
        /// </summary>
        private void BtnStartOnStopOff()
        {
            // Reverses BtnStartOffStopOn and also clears the red pause highlight set by
            // btnPauseResume_Click.
            Dispatcher.Invoke(new System.Action(() =>
            {
                btnStop.IsEnabled = false;
                btnPauseResume.IsEnabled = false;
                btnPauseResume.BorderBrush = null;
                btnPauseResume.Background  = null;
                mnuAddTask.IsEnabled = true;
                btnStart.IsEnabled = true;
                mnuStart.IsEnabled = true;
                mainTopMenu.IsEnabled = true;
                rbnSettings.IsEnabled = true;
                mainTopMenu.IsEnabled = true;
            }));
        }
        /// <summary>
        /// Converts one task's files with a single PowerPoint instance on a pool thread. Before
        /// each file it honours stopProcess and the pause/cancel token, and files that no longer
        /// exist are skipped with no status. A failure on one file records "Failed : " and the loop
        /// continues. An exception outside a file, including one raised by the token calls, ends
        /// the loop in the outer catch and sets an error as the task status.
        /// </summary>
        private async Task PowerpointFileConverter(ConversionTask task, PauseOrCancelToken ct)
        {
            await Task.Run(async () =>
            {
                PowerPoint.Application pptApp = new PowerPoint.ApplicationClass();
                PowerPoint.Presentation pptPresentation = null;
                pptApp.DisplayAlerts = PowerPoint.PpAlertLevel.ppAlertsNone;
                string statusTask = "";
                // Counts only files that exist. With five sources and the second one missing, the
                // third file reports "Converting...2 / 5".
                int ctr = 1;
                try
                {
                    foreach (var file in task.SourceFiles)
                    {
                        if (stopProcess) break;
                        await ct.PauseIfRequested();
                        // Pause is checked before cancel, so a paused run that is woken by stop
                        // reaches the cancel check at once.
                        ct.CancelIfRequested();

                        if ( File.Exists(file.SourcePath))
                        {
                            statusTask = "Converting...";
                            await UpdateStatus(task, file, statusTask, statusTask + ctr++ + " / " + task.SourceFiles.Count);
                            try
                            {
                                // The three flags open the file not read-only, not as untitled,
                                // and without a window.
                                pptPresentation = pptApp.Presentations.Open(file.SourcePath, Microsoft.Office.Core.MsoTriState.msoFalse, Microsoft.Office.Core.MsoTriState.msoFalse, Microsoft.Office.Core.MsoTriState.msoFalse);
                                // The target extension picks the method: .pdf and .xps go through
                                // ExportAsFixedFormat, and every other target goes through SaveAs
                                // with the file's format value cast to the save type.
                                if (file.TargetPath.EndsWith(".pdf"))
                                {
                                    pptPresentation.ExportAsFixedFormat(file.TargetPath, PowerPoint.PpFixedFormatType.ppFixedFormatTypePDF);
                                }

                                else if (file.TargetPath.EndsWith(".xps"))
                                {
                                    pptPresentation.ExportAsFixedFormat(file.TargetPath, PowerPoint.PpFixedFormatType.ppFixedFormatTypeXPS);
                                }

                                else 
                                { 
                                    pptPresentation.SaveAs(file.TargetPath, (PowerPoint.PpSaveAsFileType)file.SaveAsFormat, Office.MsoTriState.msoTriStateMixed);
                                }
                                
                                // Setting the reference to null after closing tells the checks
                                // below that nothing is left open.
                                pptPresentation.Close();
                                pptPresentation = null;
                                statusTask = "Success.";
                            }
                            catch (Exception ex)
                            { 
                                statusTask = "Failed : " + ex.Message;
                            }
                            // Closes a presentation that opened but then failed to save, so the
                            // next file starts clean.
                            if (pptPresentation != null) { pptPresentation.Close(); pptPresentation = null; }

                            // The task status reads "Task Completed." after every file and changes
                            // back to the counter when the next file starts.
                            await UpdateStatus(task, file, statusTask, "Task Completed.");
                        }
                    }
                }
                catch (Exception e)
                {
                    // A null file makes UpdateStatus change only the task status.
                    await UpdateStatus(task, null, "", "Error: " + e.Message);
                }
                finally
                {
                    if (pptPresentation != null)
                    {
                        pptPresentation.Close();
                        System.Runtime.InteropServices.Marshal.ReleaseComObject(pptPresentation);
                        pptPresentation = null;
                    }

                    // Quit ends the instance whether the loop finished, stopped or failed. The
                    // forced collection and finalizer wait release the remaining COM wrappers so
                    // the PowerPoint process can exit.
                    pptApp.Quit();
                    pptApp = null;

                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                }

            });
        }
        /// <summary>
        /// Excel counterpart of the PowerPoint converter: one instance per task with alerts off,
        /// files opened read-only with an empty password, PDF and XPS exported by extension, and
        /// everything else saved with the file's format value. If Excel's server disappears during
        /// a file, a new instance replaces it so the remaining files can still be tried.
        /// </summary>
        private async Task ExcelFileConverter(ConversionTask task, PauseOrCancelToken ct)
        {
            await Task.Run(async () =>
            {
                Excel.Application xlApp = new Excel.ApplicationClass();
                Excel.Workbook xlBook = null;
                xlApp.DisplayAlerts = false;
                string statusTask = "";
                int ctr = 1;
                string pass = "";
                try
                {
                    foreach (var file in task.SourceFiles)
                    {
                        if (stopProcess) break;
                        await ct.PauseIfRequested();
                        ct.CancelIfRequested();

                        if (File.Exists(file.SourcePath))
                        {
                            statusTask = "Converting...";
                            await UpdateStatus(task, file, statusTask, statusTask + ctr++ + " / " + task.SourceFiles.Count);
                            var missing = System.Reflection.Missing.Value;
                            try
                            {
                                // Positional arguments: the file, read-only true as the third and
                                // the empty password as the fifth; every other option takes its
                                // default.
                                xlBook = xlApp.Workbooks.Open(file.SourcePath, missing, true, missing, pass, missing, missing, missing, missing, missing, missing, missing, missing, missing, missing);
                                if (file.TargetPath.EndsWith(".pdf"))
                                {
                                    // Fixed-format export arguments: the type, the output path,
                                    // quality 0, document properties included, and print areas not
                                    // ignored; the remaining options take their defaults.
                                    xlBook.ExportAsFixedFormat(Excel.XlFixedFormatType.xlTypePDF, file.TargetPath, 0, true, false, missing, missing, missing, missing);
                                }
                                else if (file.TargetPath.EndsWith(".xps"))
                                {
                                    xlBook.ExportAsFixedFormat(Excel.XlFixedFormatType.xlTypeXPS, file.TargetPath, 0, true, false, missing, missing, missing, missing);
                                }
                                else
                                {
                                    // Saves under the target name with the format value from the
                                    // target table and an unchanged access mode.
                                    xlBook.SaveAs(file.TargetPath, file.SaveAsFormat, missing, missing, missing, missing, Excel.XlSaveAsAccessMode.xlNoChange, missing, missing, missing, missing, missing);
                                }
                                // Close(false) discards changes, so the read-only source never
                                // raises a save prompt.
                                xlBook.Close(false, missing, missing);
                                xlBook = null;
                                statusTask = "Success.";
                            }
                            catch (Exception ex)
                            {
                                string er = ex.Message;
                                // Only this message text triggers a new instance; any other error
                                // keeps using the same one.
                                if (er.Contains("The RPC server is unavailable"))
                                {
                                    xlApp = new Excel.ApplicationClass();
                                    // The workbook went with the old instance, so it is not closed.
                                    xlBook = null;
                                    er = "Excel not available at the time of conversion.";
                                }
                                statusTask = "Failed : " + er;
                            }
                            // A workbook that opened but failed to save is closed before the next file.
                            if (xlBook != null) { xlBook.Close(false, missing, missing); xlBook = null; }
                            await UpdateStatus(task, file, statusTask, "Task Completed.");
                        }
                    }
                    
                }
                catch (Exception e)
                {
                    // Alerts are turned back on before reporting, and again in finally, so the
                    // instance quits with alerts restored.
                    xlApp.DisplayAlerts = true;
                    await UpdateStatus(task, null, "", "Error: " + e.Message);
                }
                finally
                {
                    xlApp.DisplayAlerts = true;
                    if (xlBook != null)
                    {
                        xlBook.Close(false, Type.Missing, Type.Missing);
                        System.Runtime.InteropServices.Marshal.ReleaseComObject(xlBook);
                        xlBook = null;
                    }
                    
                    // Same cleanup as the PowerPoint converter: quit even after an error, then
                    // force a collection so the COM wrappers are released.
                    xlApp.Quit();
                    xlApp = null;

                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                }
                
            });

        }
        /// <summary>
        /// Word counterpart of the other converters. Every target, PDF and XPS included, is written
        /// with SaveAs using the file's format value, because the Word rows of the target table
        /// give those formats as save types.
        /// </summary>
        private async Task WordFileConverter(ConversionTask task, PauseOrCancelToken ct)
        {
            await Task.Run(async () =>
            {
                string statusTask = "";
                object missing = System.Reflection.Missing.Value;
                Word.Document doc = null;
                Word.Application app = new Word.ApplicationClass();
                string pass = "";
                try
                {
                    // The counter lives inside the try but outside the loop, so it counts existing
                    // files across the whole task.
                    int ctr = 1; 
                    foreach (var file in task.SourceFiles)
                    {
                        if (stopProcess) break;
                        await ct.PauseIfRequested();
                        ct.CancelIfRequested();

                        if (File.Exists(file.SourcePath))
                        {
                            statusTask = "Converting...";
                            await UpdateStatus(task, file, statusTask, statusTask + ctr++ + " / " + task.SourceFiles.Count);
                            try
                            {
                                // Positional options: no conversion prompt, read-only, not added
                                // to recent files, empty password, invisible, open-and-repair on,
                                // and no encoding dialog; the rest take their defaults.
                                doc = app.Documents.Open(file.SourcePath, false, true, false, pass, missing, missing, missing, missing, missing, missing, false, true, missing, true, missing);
                                // SaveAs takes the integer from the target table as the file
                                // format. Any error from Word lands in the catch below and is
                                // recorded for this file only.
                                doc.SaveAs(file.TargetPath, file.SaveAsFormat, missing, missing, missing, missing, missing, missing, missing, missing, missing, missing, missing, missing, missing, missing);
                                doc.Close(false, missing, missing);
                                doc = null;
                                statusTask = "Success.";
                            }
                            catch (Exception ex)
                            {
                                string er = ex.Message;
                                // When the server is gone, the Word instance is replaced the same
                                // way Excel's is, so later files use the new instance.
                                if (er.Contains("The RPC server is unavailable"))
                                { 
                                    app = new Word.ApplicationClass();
                                    doc = null;
                                    er = "Word not available.";
                                }
                                statusTask = "Failed : " + er;
                            }
                            // A document that opened but failed to save is closed before the next file.
                            if (doc != null) { doc.Close(ref missing, ref missing, ref missing); doc = null; }
                            await UpdateStatus(task, file, statusTask, "Task Completed.");
                        }
                    }
                }
                catch (Exception e)
                {
                    await UpdateStatus(task, null, "", "Error: " + e.Message);
                    // The document reference is dropped after an outer error, so finally does not
                    // try to close it.
                    doc = null;
                }
                finally
                {
                    if (doc != null) { doc.Close(ref missing, ref missing, ref missing); System.Runtime.InteropServices.Marshal.ReleaseComObject(doc); doc = null; }
                    // Quits without saving, then forces a collection so the wrappers are freed and
                    // the Word process can exit.
                    app.Quit(false, missing, missing);
                    app = null;
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                }
            });
        }
        /// <summary>
        /// Checking whether word process is running 
        /// </summary>
        public void CheckWordDispose()
        {
            // Looks for running Word processes by process name. If the user answers Yes, it kills
            // every one that has not already exited, and unsaved work in them is lost, as the
            // prompt warns. Any error while listing or killing is ignored.
            try
            {
                Process[] localAll = Process.GetProcessesByName("WINWORD");
                if (localAll.Count() > 0)
                { 
                    if(Models.Fun.Alert("Microsoft Word!", "Microsoft Word need to be closed." + Environment.NewLine +
                        "Save your work and close it manually OR" + Environment.NewLine +
                        "Press 'YES' to close Microsoft Word.", "YES").ShowDialog().Value)
                    { 
                        foreach(var ws in localAll)
                        {
                            if (!ws.HasExited) { ws.Kill(); }
                        }
                    }
                }
            }
            catch {}
        }
        #endregion
        #region SETTINGS_MENU
        /// <summary>
        /// Handling of auto start form CheckBox...
        /// </summary>
        private void ChkAutoStart_Click(object sender, RoutedEventArgs e)
        {
            // Copies the check state into auto_start only. The setting is written by SaveSettings,
            // which reads the check box directly.
            auto_start = ChkAutoStart.IsChecked.Value;
        }
        private void btnSaveSetting_Click(object sender, RoutedEventArgs e)
        {
            SaveSettings();
        }
        /// <summary>
        /// Copies the settings controls into the application settings and saves them. The skip list
        /// is stored comma-separated, so "a" newline "b" becomes "a,b". Replacing
        /// Environment.NewLine before "\n" turns each "\r\n" into a single comma instead of leaving
        /// a stray "\r".
        /// </summary>
        private void SaveSettings()
        {
            Properties.Settings.Default.AutoStart = ChkAutoStart.IsChecked.Value;
            Properties.Settings.Default.AutoSaveFolder = TxtSaveFile.Text;
            Properties.Settings.Default.InitialFolder = TxtInitialDir.Text;
            Properties.Settings.Default.CustomRegEx = TxtRegExPatternCustom.Text;
            Properties.Settings.Default.InitialFileTypes = cmbFileFilter.SelectedIndex;
            Properties.Settings.Default.SkipEmailTerms = lstSkipEmails.Text.Replace(Environment.NewLine, ",").Replace("\n", ",");
            Properties.Settings.Default.Save();
            Models.Fun.Alert("Settings ...", "Your settings are saved successfully.", "OK", "settings.png").ShowDialog();
        }
        /// <summary>
        /// Loads application settings into the settings tab. With reset true, it first puts the
        /// declared defaults back into the current values of the listed settings without saving
        /// them. An empty auto-save folder becomes a CSV path inside AutoSaveDir, and the API
        /// server addresses are copied into AppsVariables.
        /// </summary>
        private void LoadSettings(bool reset)
        {
            if (reset)
            {
                Properties.Settings.Default.ListDupes = Convert.ToBoolean(Properties.Settings.Default.Properties["ListDupes"].DefaultValue);
                Properties.Settings.Default.AutoStart = Convert.ToBoolean(Properties.Settings.Default.Properties["AutoStart"].DefaultValue);
                Properties.Settings.Default.AutoSave = Convert.ToBoolean(Properties.Settings.Default.Properties["AutoSave"].DefaultValue);
                Properties.Settings.Default.AutoSaveFolder = Properties.Settings.Default.Properties["AutoSaveFolder"].DefaultValue.ToString();
                Properties.Settings.Default.InitialFolder = Properties.Settings.Default.Properties["InitialFolder"].DefaultValue.ToString();
                Properties.Settings.Default.CustomRegEx = Properties.Settings.Default.Properties["CustomRegEx"].DefaultValue.ToString();
                Properties.Settings.Default.InitialFileTypes = Convert.ToInt32(Properties.Settings.Default.Properties["InitialFileTypes"].DefaultValue);
            }

            AppsVariables.ApiMainServer = Properties.Settings.Default.ApiServer;
            AppsVariables.ApiFallbackServer = Properties.Settings.Default.ApiFallServer;

            //Loading CheckBox settings here... (AutoStart, AutoSaveFolder & Skip Email List)
            lstSkipEmails.Text = Properties.Settings.Default.SkipEmailTerms.Replace(",", Environment.NewLine);
            ChkAutoStart.IsChecked = Properties.Settings.Default.AutoStart;

            if (string.IsNullOrEmpty(Properties.Settings.Default.AutoSaveFolder))
            {
                Properties.Settings.Default.AutoSaveFolder = AutoSaveDir + @"\temp_ms_result_" + AppsVariables.App_Id + ".csv";
            }
            TxtSaveFile.Text = Properties.Settings.Default.AutoSaveFolder;

            //Loading REX settings here...
            TxtInitialDir.Text = Properties.Settings.Default.InitialFolder;
            TxtRegExPatternCustom.Text = Properties.Settings.Default.CustomRegEx;

            //Restoring the initial file types selection...
            cmbFileFilter.SelectedIndex = Properties.Settings.Default.InitialFileTypes;

            try
            {
                // The manage button is only ever made visible here, when OnUserPanel is 1; any
                // error while reading that value is swallowed.
                if (AppsVariables.OnUserPanel == 1)
                {
                    btnManage.Visibility = Visibility.Visible;
                }
            }
            catch { }
        }

        /// <summary>
        /// Reset path: reloads the defaults into the controls, then sets the initial directory box
        /// to the Documents folder.
        /// </summary>
        private void LoadDefaultSettings()
        {
            LoadSettings(true);
            TxtInitialDir.Text = InitialDir;
            if (string.IsNullOrEmpty(TxtInitialDir.Text ))
            {
                TxtInitialDir.Text = InitialDir;
            }
        }
        private void btnResetSetting_Click(object sender, RoutedEventArgs e)
        {
            LoadDefaultSettings();
        }

        private void btnInitialDir_Click(object sender, RoutedEventArgs e)
        {
            // Folder picker starting in the Documents folder. Only an OK answer changes the text
            // box, and nothing is saved until SaveSettings runs.
            var dlg = new Microsoft.WindowsAPICodePack.Dialogs.CommonOpenFileDialog
            {
                InitialDirectory = InitialDir,
                IsFolderPicker = true,
            };

            var result = dlg.ShowDialog();

            if (result == Microsoft.WindowsAPICodePack.Dialogs.CommonFileDialogResult.Ok)
            {
                TxtInitialDir.Text = dlg.FileName;
            }
        }

        private void OptCustomPattern_Checked(object sender, RoutedEventArgs e)
        {
        }
        #endregion
        #region FILE HANDLING
        
        private void mnuStart_Click(object sender, RoutedEventArgs e)
        {
            // Raises the start button's Click event so the menu shares the button's path,
            // including its empty-list and file-limit checks.
            btnStart.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }
        private void mnuSettings_Click(object sender, RoutedEventArgs e)
        {
            rbnSettings.IsSelected = true;
        }
        private void BtnSettings_Click(object sender, RoutedEventArgs e)
        {
            rbnSettings.IsSelected = true;
        }
        private void mnuExit_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
        private void mnuAbout_Click(object sender, RoutedEventArgs e)
        {
            AppAbout();
        }
        private void mnuContactSupport_Click(object sender, RoutedEventArgs e)
        {
            AppContact("Enquiry");
        }
        private void mnuSendSuggestion_Click(object sender, RoutedEventArgs e)
        {
            AppContact("Feature");
        }
        private void btnProfile_Click(object sender, RoutedEventArgs e)
        {
            // Restores the declared default profile link in memory when the stored one is empty,
            // then opens it through the shell.
            if (string.IsNullOrEmpty(Properties.Settings.Default.ProfileUrl))
            {
                Properties.Settings.Default.ProfileUrl = Properties.Settings.Default.Properties["ProfileUrl"].DefaultValue.ToString();
            }

            Process.Start(Properties.Settings.Default.ProfileUrl);
        }
        /// <summary>
        /// Scrolls a list to its end by finding the first ScrollViewer inside its template, so the
        /// list must already contain one.
        /// </summary>
        public void ScrollToEnd(ListView _ListView)
        {
            //Scrolling List Items to end
            (GetDescendantByType(_ListView, typeof(ScrollViewer)) as ScrollViewer).ScrollToEnd();
        }
        /// <summary>
        /// Depth-first search of the visual tree for the first element whose exact runtime type
        /// equals type; subclasses do not match. Children are visited in order and the first hit
        /// ends the walk, so a match deep in an earlier branch wins over a later sibling. It
        /// returns null when nothing matches or element is null.
        /// </summary>
        public Visual GetDescendantByType(Visual element, Type type)
        {
            if (element == null) return null;
            if (element.GetType() == type) return element;
            Visual foundElement = null;
            // ApplyTemplate builds a control's template children when they do not exist yet, so
            // the search can see them even before the control has been rendered.
            if (element is FrameworkElement)
                (element as FrameworkElement).ApplyTemplate();
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(element); i++)
            {
                Visual visual = VisualTreeHelper.GetChild(element, i) as Visual;
                foundElement = GetDescendantByType(visual, type);
                if (foundElement != null)
                    break;
            }
            return foundElement;
        }
        /// <summary>
        /// Reports progress from converter threads. Dispatcher.Invoke runs the async lambda on the
        /// UI thread and returns its Task, which is then awaited. statusTask goes to the task row,
        /// while status goes to the matching file row and to the dialog label.
        /// </summary>
        private async Task UpdateStatus(ConversionTask task, FileMainList file, string status, string statusTask, bool OpenProgButton = false)
        {
            await Dispatcher.Invoke(async () =>
            {
                task.Status = statusTask;
                TaskView = CollectionViewSource.GetDefaultView(ConversionTasks);
                TaskView.Refresh();
                if (file != null)
                {
                    // Files are matched by SourcePath. SingleOrDefault throws if two FileList
                    // entries share a path, and files that a filter left out of FileList get no
                    // row update.
                    var statFile = FileList.SingleOrDefault(F => F.SourcePath == file.SourcePath);
                    if (statFile != null)
                    {
                        statFile.Status = status;
                        FileView = CollectionViewSource.GetDefaultView(FileList);
                        FileView.Refresh();
                    }
                }
                proDialog.Title = "Converting...Please wait!";
                proDialog.lblProStatus.Text = status;
                proDialog.pbStatus.Visibility = Visibility.Visible;
                // The dialog shows only while a pause or stop is in progress, or after the user
                // has double-clicked the bottom bar. Otherwise the compact bottom bar stands in
                // for it.
                if (TaskCancellingOrPausing || OpenProDialog)
                {
                    proDialog.Visibility = Visibility.Visible;
                    pbCalculationProgress.Visibility = Visibility.Collapsed;
                }
                else
                {
                    proDialog.Visibility = Visibility.Hidden;
                    pbCalculationProgress.Visibility = Visibility.Visible;
                }
                // With OpenProgButton set, the dialog shows its button in place of the progress
                // bar.
                if (OpenProgButton)
                {
                    proDialog.btnProg.Visibility = Visibility.Visible;
                    proDialog.pbStatus.Visibility = Visibility.Collapsed;
                }
                // Completes at once; the lambda has no other await.
                await Task.Delay(0);
            });
        }
        #endregion
        #region TASKS
        /// <summary>
        /// Starts a run. With no tasks it only offers the add dialog. Otherwise it applies the file
        /// limit, locks the UI, creates a new token source and converts all tasks on a pool thread.
        /// When that work ends, by completion or cancellation, EndProgress runs on the UI thread.
        /// The handler itself returns immediately.
        /// </summary>
        private void btnStart_Click(object sender, RoutedEventArgs e)
        {
            if (ConversionTasks.Count.Equals(0))
            {
                if (Models.Fun.Alert("Add Tasks ...", "Please add conversion tasks first and start converting..." + Environment.NewLine +
                    "Do you want to add Task ?", "YES").ShowDialog().Value)
                {
                    btnAddTask.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
                }
                return;
            }
            #region App_Verification

            // To verify the app and file total files
            if (FileList.Count > 3 && !AuthenticateApp("To convert more than 3 files register app."))
            {
                // Trim example: with five listed files and a failed check, the first three are
                // kept and become the only sources of the first task, whose file count is updated
                // to match.
                FileList = FileList.Take(3).ToList();
                var ea = ConversionTasks[0];
                ea.SourceFiles.Clear();
                ea.SourceFiles.AddRange(FileList);
                ea.FileCount = FileList.Count.ToString();

                // Both lists are bound again because FileList now refers to a new list object.
                lstTasks.ItemsSource = ConversionTasks;
                TaskView = CollectionViewSource.GetDefaultView(ConversionTasks);
                TaskView.Refresh();

                lstFileList.ItemsSource = FileList;
                FileView = CollectionViewSource.GetDefaultView(FileList);
                FileView.Refresh();
            }

            #endregion
            StartProgress();
            // A new source for each run, so a cancel or pause from an earlier run does not carry
            // over.
            cts = new PauseOrCancelTokenSource();
            Task.Run(async () =>
            {
                try
                {
                    // Cancellation surfaces as OperationCanceledException and is swallowed.
                    // EndProgress runs afterwards in both cases.
                    await ConvertAllTasksAsync(cts.Token, ConversionTasks);
                }

                catch (OperationCanceledException)
                {
                }
                Dispatcher.Invoke(new System.Action(() =>
                {
                    EndProgress();
                }));
            }).ConfigureAwait(false);
        }
        /// <summary>
        /// Run the conversion of all tasks concurrently...
        /// </summary>
        private async Task ConvertAllTasksAsync(PauseOrCancelToken ct, List<ConversionTask> tasks)
        {
            // ToList starts ConvertTaskAsync for every task before waiting on all of them. Word,
            // Excel and PowerPoint tasks, even two tasks for the same engine, therefore run side
            // by side, each with its own Office instance.
            await Task.WhenAll(tasks.Select(task => ConvertTaskAsync(task, ct)).ToList());
        }
        /// <summary>
        /// Convert the files of a single task, honouring pause and cancel requests...
        /// </summary>
        private async Task ConvertTaskAsync(ConversionTask task, PauseOrCancelToken ct)
        {
            // After the conversion, a pending pause is waited out and a pending cancel is raised.
            // A pause requested during the last file therefore still holds the task until resume
            // or stop.
            await StartConversion(task, ct);
            await ct.PauseIfRequested();

            //Stop all Task Operation if isCancelled flag is true, otherwise continue long running task operation 
            ct.CancelIfRequested();
        }
        #region CONVERT_ENGINE
        /// <summary>
        /// Picks the converter by a substring of the task's engine text, tested in the order Word,
        /// Excel, PowerPoint. Text that matches none converts nothing. The returned text is always
        /// "Completed".
        /// </summary>
        private async Task<string> StartConversion(ConversionTask task, PauseOrCancelToken ct)
        {
            await Task.Run(async () =>
            {
                if (task.AppEngine.Contains("Word"))
                {
                    await WordFileConverter(task, ct);
                }
                else if (task.AppEngine.Contains("Excel"))
                {
                    await ExcelFileConverter(task, ct);
                }
                else if (task.AppEngine.Contains("PowerPoint"))
                {
                    await PowerpointFileConverter(task, ct);
                }
            });

            return "Completed";
        }
        #endregion
        #region OTHER_OPERATIONS

        /// <summary>
        /// Stops a run after confirmation. A paused token is resumed before cancelling, because
        /// paused converters wait inside PauseIfRequested and would not otherwise reach the cancel
        /// check. stopProcess makes each loop break before its next file, so the current file
        /// finishes first. EndProgress comes later, from btnStart_Click's continuation.
        /// </summary>
        private void BtnStop_Click(object sender, RoutedEventArgs e)
        {
            bool result = Models.Fun.Alert("Stop Extractor...", "Do you want to stop extractor ?", "YES").ShowDialog() == true;
            if (result)
            {
                if (!IsProcessing) { return; }

                if (cts != null)
                {
                    if (cts.IsPaused())
                    {
                        btnPauseResume.Label = "Pause";
                        cts.Resume();
                    }
                    cts.Cancel();
                }
                stopProcess = true;
                IsProcessing = false;
                // Keeps the progress dialog visible so the stop message and later status lines are
                // seen.
                TaskCancellingOrPausing = true;
                UpdateProgress("Stoping all open process...", "Please wait...");
            }
        }

        /// <summary>
        /// The button's caption doubles as its state: "Resume" means paused. Resuming needs no
        /// confirmation and restarts the token, timer and stopwatch. Pausing asks first, stops the
        /// clock so paused time is not counted, and marks the button red. Converters check the
        /// token only before each file, so a pause takes effect after the current file.
        /// </summary>
        private void btnPauseResume_Click(object sender, RoutedEventArgs e)
        {
            if (btnPauseResume.Label == "Resume")
            {
                cts.Resume();
                timer.Start();
                Stop_Watch.Start();
                btnPauseResume.Label = "Pause";
                TaskCancellingOrPausing = false;
                IsProcessing = true;
                btnPauseResume.BorderBrush = null;
                btnPauseResume.Background = null;
                // The bar turns indeterminate again while work continues; a pause makes it static.
                proDialog.pbStatus.IsIndeterminate = true;
                proDialog.btnProg.Visibility = Visibility.Collapsed;
                UpdateProgress("Resuming all paused process...", "Please wait...");
                return;
            }
            bool result = Models.Fun.Alert("Pause Extractor...", "Do you want to pause extractor ?", "YES").ShowDialog() == true;
            if (result)
            {
                if (!IsProcessing) { return; }
                cts.Pause();
                timer.Stop();
                Stop_Watch.Stop();
                btnPauseResume.Label = "Resume";
                btnPauseResume.BorderBrush = System.Windows.Media.Brushes.IndianRed;
                btnPauseResume.Background = System.Windows.Media.Brushes.AliceBlue;
                IsProcessing = true;
                stopProcess = false;
                TaskCancellingOrPausing = true;

                proDialog.pbStatus.IsIndeterminate = false;
                UpdateProgress("Process is being paused...", "Please wait...");
            }
        }
        /// <summary>
        /// To open/show progress dialog...
        /// </summary>
        private void UpdateProgress(string fileName, string title, bool OpenProgButton = false)
        {
            // Synchronous UI-thread version of UpdateStatus's dialog handling, used by the pause
            // and stop handlers. It sets the title and message and chooses between the dialog and
            // the bottom bar by the same rule.
            proDialog.Title = title;
            proDialog.lblProStatus.Text = fileName;
            proDialog.pbStatus.Visibility = Visibility.Visible;

            if (TaskCancellingOrPausing || OpenProDialog)
            {
                proDialog.Visibility = Visibility.Visible;
                pbCalculationProgress.Visibility = Visibility.Collapsed;
            }
            else
            {
                proDialog.Visibility = Visibility.Hidden;
                pbCalculationProgress.Visibility = Visibility.Visible;
            }
            if (OpenProgButton)
            {
                proDialog.btnProg.Visibility = Visibility.Visible;
                proDialog.pbStatus.Visibility = Visibility.Collapsed;
            }
        }
        /// <summary>
        /// Sorts a view by one property, toggling the direction on a repeat call. With the view
        /// sorted by Name ascending, Name gives Descending, and then Size gives Size ascending.
        /// Only the first sort entry is compared, and all existing entries are cleared. A null view
        /// returns Ascending unchanged; an empty name clears the sort without adding a new one.
        /// </summary>
        internal static ListSortDirection ApplySort(ICollectionView view, string propertyName)
        {
            var direction = ListSortDirection.Ascending; // <-- default value
            if (view == null) return direction;

            //if already sorted by this property, toggle the direction each time
            if (view.SortDescriptions.Count > 0)
            {
                var currentSort = view.SortDescriptions[0];
                if (currentSort.PropertyName == propertyName)
                {
                    if (currentSort.Direction == ListSortDirection.Ascending)
                    {
                        direction = ListSortDirection.Descending;
                    }
                    else
                    {
                        direction = ListSortDirection.Ascending;
                    }

                }
                view.SortDescriptions.Clear(); //clear the existing sort
            }

            //apply the new sort
            if (!string.IsNullOrEmpty(propertyName)) { view.SortDescriptions.Add(new SortDescription(propertyName, direction)); }
            return direction;
        }
        #endregion
        #endregion
        #region ADD_EDIT_DELETE_TASKS
        private void btnAddTask_Click(object sender, RoutedEventArgs e)
        {
            // The first task needs no registration; from the second task on, AuthenticateApp must
            // pass.
            if (ConversionTasks.Count > 0 && !AuthenticateApp("To add more tasks register app."))
            {
                return;
            }
            // EditTask false tells the dialog it is adding a task. Its title numbers the new task
            // as the current count plus one.
            EditTask = false;

            bool? result = new AddTask()
            {
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                Owner = this,
                Title = " Add New Conversion Task - Task " + (ConversionTasks.Count + 1) + "*"

            }.ShowDialog();

            // After a confirmed dialog the lists are bound again, and the counts and the edit and
            // clear commands are refreshed.
            if (result == true && ConversionTasks.Count > 0)
            {
                lstTasks.ItemsSource = ConversionTasks;
                TaskView = CollectionViewSource.GetDefaultView(ConversionTasks);
                TaskView.Refresh();

                lstFileList.ItemsSource = FileList;
                FileView = CollectionViewSource.GetDefaultView(FileList);
                FileView.Refresh();

                lblTaskCount.Text = ConversionTasks.Count.ToString();
                lblTotalFiles.Content = ConversionTasks.Count.ToString();
                lblFileListCount.Text = FileList.Count().ToString();
                btnClearTasksMenu.IsEnabled = true;
                mnuClearTasks.IsEnabled = true;
                btnEditTask.IsEnabled = true;
                mnuEditTask.IsEnabled = true;
            }
        }
        private void btnEditTask_Click(object sender, RoutedEventArgs e)
        {
            EditSelectedTask();
        }
        /// <summary>
        /// Edits the first selected task. It stores the task in selectedTask and sets EditTask, so
        /// the shared AddTask dialog opens in edit mode with an icon loaded from the application's
        /// resources.
        /// </summary>
        private void EditSelectedTask()
        {
            if (ConversionTasks.Count.Equals(0) || lstTasks.SelectedItems.Count == 0)
            {
                return;
            }
            selectedTask = lstTasks.SelectedItems[0] as ConversionTask;
            if (selectedTask == null) { return; }

            EditTask = true;

            bool? result = new AddTask()
            {
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                Owner = Application.Current.MainWindow,
                Title = "Edit Conversion Task - " + selectedTask.TaskId + "*",
                Icon = BitmapFrame.Create(Application.GetResourceStream(new Uri("Assets\\Default\\user-icon.png", UriKind.RelativeOrAbsolute)).Stream)
            }.ShowDialog();

            if (result == true && ConversionTasks.Count > 0)
            {
                lstTasks.ItemsSource = ConversionTasks;
                TaskView = CollectionViewSource.GetDefaultView(ConversionTasks);
                TaskView.Refresh();

                lstFileList.ItemsSource = FileList;
                FileView = CollectionViewSource.GetDefaultView(FileList);
                FileView.Refresh();

                lblTaskCount.Text = ConversionTasks.Count.ToString();
                lblFileListCount.Text = FileList.Count().ToString();
                btnClearTasksMenu.IsEnabled = true;
                mnuClearTasks.IsEnabled = true;
            }
        }
        private void btnClearSelected_Click(object sender, RoutedEventArgs e)
        {
            DeleteSelectedTask();
        }
        /// <summary>
        /// Deletes the first selected task after confirmation and never during a run. With no tasks
        /// left, FileList is cleared; otherwise the rows of that task, matched by TaskId, are
        /// dropped. The Where call builds a new list, which is why the view is fetched again and
        /// the binding reset.
        /// </summary>
        private void DeleteSelectedTask()
        {
            if (IsProcessing) { return; }
            if (ConversionTasks.Count.Equals(0) || lstTasks.SelectedItems.Count == 0)
            {
                return;
            }
            selectedTask = lstTasks.SelectedItems[0] as ConversionTask;
            if (selectedTask == null) { return; }
            bool result = Models.Fun.Alert("Remove Selected Task...", "Do you want to delete selected task.", "YES", "user-del.png").ShowDialog() == true;
            if (result)
            {
                if (selectedTask == null) { return; }
                ConversionTasks.Remove(selectedTask);
                TaskView = CollectionViewSource.GetDefaultView(ConversionTasks);
                TaskView.Refresh();

                if (ConversionTasks.Count.Equals(0))
                {
                    mnuClearTasks.IsEnabled = false;
                    btnClearTasksMenu.IsEnabled = false;
                    btnEditTask.IsEnabled = false;
                    mnuEditTask.IsEnabled = false;
                    FileList.Clear();
                    lstFileList.ItemsSource = FileList;
                    FileView = CollectionViewSource.GetDefaultView(FileList);
                    FileView.Refresh();
                }
                else
                {
                    FileList = FileList.Where(F => !F.TaskId.Equals(selectedTask.TaskId)).ToList();
                    lstFileList.ItemsSource = FileList;
                    FileView = CollectionViewSource.GetDefaultView(FileList);
                    FileView.Refresh();
                }
            
                lblTaskCount.Text = ConversionTasks.Count.ToString();
                lblTotalFiles.Content = ConversionTasks.Count;
            }
        }
        private void btnClearAll_Click(object sender, RoutedEventArgs e)
        {
            DeleteAllTasks();
        }
        /// <summary>
        /// Clears all tasks and files after confirmation and disables the edit and clear commands.
        /// It has no run check of its own; lstTasks_KeyDown does that check before calling it.
        /// </summary>
        private void DeleteAllTasks()
        {
            bool result = Models.Fun.Alert("Clear Task List...", "Do you want to delete all listed tasks.", "YES", "user-del.png").ShowDialog() == true;
            if (result)
            {
                ConversionTasks.Clear();
                TaskView = CollectionViewSource.GetDefaultView(ConversionTasks);
                TaskView.Refresh();
                mnuClearTasks.IsEnabled = false;
                btnClearTasksMenu.IsEnabled = false;
                btnEditTask.IsEnabled = false;
                mnuEditTask.IsEnabled = false;
                lblTaskCount.Text = ConversionTasks.Count.ToString();
                lblTotalFiles.Content = ConversionTasks.Count;

                FileList.Clear();
                lstFileList.ItemsSource = FileList;
                FileView = CollectionViewSource.GetDefaultView(FileList);
                FileView.Refresh();
            }
        }
        #endregion
        /// <summary>
        /// Registration gate for auto save: an unregistered copy gets a prompt followed by the
        /// registration dialog. The check state is not changed here.
        /// </summary>
        private void ChkAutoSave_Checked(object sender, RoutedEventArgs e)
        {
            if (!Properties.Settings.Default.Registered)
            {
                Models.Fun.Alert("Register App ...", "To unlock auto save option register app.", "OK", "unlock-icon.png").ShowDialog();
                AppRegister();
            }
        }
        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            // Opens the clicked link through the shell. Marking the event handled stops it from
            // routing further.
            Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri));
            e.Handled = true;
        }
        private void pbCalculationProgress_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Sets the static flag, so the next UpdateStatus or UpdateProgress call shows the
            // dialog instead of the bottom bar.
            OpenProDialog = true;
        }
        private void mnuSaveMenu_Click(object sender, RoutedEventArgs e)
        {
            
        }
        private void btnManage_Click(object sender, RoutedEventArgs e)
        {
            Process.Start(AppsVariables.UserDashboardUrl);
        }
        private void mnuSendProblem_Click(object sender, RoutedEventArgs e)
        {
            AppContact("Issue");
        }
        private void mnuHelp_Click(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrEmpty(Properties.Settings.Default.SupportUrl))
            {
                Properties.Settings.Default.SupportUrl = Properties.Settings.Default.Properties["SupportUrl"].DefaultValue.ToString();
            }
            //Opening default URL:
            Process.Start(Properties.Settings.Default.SupportUrl);
        }
        private void TxtSaveFile_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Opens AutoSaveDir in the shell rather than the file named in the box. Nothing
            // happens when the box is empty or the folder is missing.
            if (string.IsNullOrEmpty(TxtSaveFile.Text) || !Directory.Exists(AutoSaveDir)) { return; }
            Process.Start(AutoSaveDir);
        }
        private void btnOpenAutoSave_Click(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrEmpty(TxtSaveFile.Text) || !Directory.Exists(AutoSaveDir)) { return; }
            Process.Start(AutoSaveDir);
        }
        /// <summary>
        /// With the Delete key, it clears all tasks when every row is selected and otherwise
        /// deletes the first selected task. It is ignored during a run.
        /// </summary>
        private void lstTasks_KeyDown(object sender, KeyEventArgs e)
        {
            if (IsProcessing) { return; }
            if (e.Key == Key.Delete)
            {
                if (lstTasks.SelectedItems.Count == lstTasks.Items.Count)
                {
                    DeleteAllTasks();
                }
                else
                {
                    DeleteSelectedTask();
                }
            }
        }
        /// <summary>
        /// Filters the file list by extension. All task files are gathered into FilesHolder and
        /// grouped into checked entries, so three .docx files and two .doc files give (.docx, 3)
        /// and (.doc, 2). The dialog edits FileExtensions and FileFilterApplied. After OK, a false
        /// flag restores the full list, and a true one rebuilds FileList from the checked
        /// extensions on a background task.
        /// </summary>
        private void BtnFilterFileTiny_Click(object sender, RoutedEventArgs e)
        {
            stopProcess = false;
            // The full set of files is that of the tasks, and the filter offers its extensions.
            FilesHolder.Clear();
            FilesHolder.AddRange(ConversionTasks.SelectMany(T => T.SourceFiles));
            // GetExtension keeps the dot, and the grouping is case-sensitive, so ".DOC" and ".doc"
            // become separate entries.
            FileExtensions = FilesHolder.GroupBy(F => Path.GetExtension(F.SourceFile)).Select(G => new FileFilterList(true, G.Key, G.Count())).ToList();
            // A previous filter is undone first so that the dialog starts from the full list.
            if (FileFilterApplied)
            {
                FileList.Clear();
                FileList.AddRange(FilesHolder);
            }
            Dialogs.FileFilterDialog filterDialog = new Dialogs.FileFilterDialog();
            bool? result = filterDialog.ShowDialog();
            if (result == false) return;
            if (!FileFilterApplied)
            {
                FileList.Clear();
                FileList.AddRange(FilesHolder);
                lstFileList.ItemsSource = FileList;
                FileView = CollectionViewSource.GetDefaultView(FileList);
                FileView.Refresh();
                lblFileListCount.Text = FileList.Count().ToString();
                lblTotalFiles.Content = FileList.Count().ToString();
                FileFilterApplied = false;
                return;
            }
            Task.Factory.StartNew(() =>
            {
                List<FileMainList> temp = new List<FileMainList>();
                foreach (var fil in FileExtensions)
                {
                    if (fil.Checked)
                    {
                        // Because the dotted extension is tested with EndsWith, ".doc" does not
                        // match names ending in ".docx".
                        temp.AddRange(FilesHolder.Where(X => X.SourceFile.EndsWith(fil.Text)));
                    }
                }
                // The list and labels change on the UI thread, while the filtering itself ran off
                // it.
                Dispatcher.Invoke(new Action(() =>
                {
                    FileList.Clear();
                    FileList.AddRange(temp);
                    lstFileList.ItemsSource = FileList;
                    FileView = CollectionViewSource.GetDefaultView(FileList);
                    FileView.Refresh();
                    lblFileListCount.Text = FileList.Count.ToString();
                }));
            });
        }
        /// <summary>
        /// Sorts the file list by the clicked column. The key is the column's binding path, or
        /// "EmailId" when the column has no simple binding. Every header loses its arrow, and the
        /// clicked one gets an up or down arrow by the returned direction. Clicks on the padding
        /// header, on an empty list or during a run are ignored. FileView must already be set, or
        /// ApplySort sorts nothing and reports ascending.
        /// </summary>
        private void lstFileList_Click(object sender, RoutedEventArgs e)
        {
            if (IsProcessing) { return; }
            if (FileList.Count.Equals(0)) { return; }
            GridViewColumnHeader headerClicked = e.OriginalSource as GridViewColumnHeader;
            if (headerClicked == null) { return; }
            if (headerClicked.Role == GridViewColumnHeaderRole.Padding) { return; }
            string sortBy = (headerClicked.Column.DisplayMemberBinding as Binding)?.Path?.Path ?? "EmailId";
            // Remove arrow from previously sorted header
            foreach (var item in ((GridView)lstFileList.View).Columns)
            {
                item.HeaderTemplate = Resources["HeaderTemplateDefault"] as DataTemplate;
            }
            //Sorting List View control
            if (ApplySort(FileView, sortBy) == ListSortDirection.Ascending)
            {
                headerClicked.Column.HeaderTemplate = Resources["HeaderTemplateArrowUp"] as DataTemplate;
            }
            else
            {
                headerClicked.Column.HeaderTemplate = Resources["HeaderTemplateArrowDown"] as DataTemplate;
            }
        }
        private void lstTasks_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            EditSelectedTask();
        }

        private void btnOpenTargetFolder_Click(object sender, RoutedEventArgs e)
        {
            
        }

        private void btnSignOut_Click(object sender, RoutedEventArgs e)
        {
            // Input to the main window is disabled while the login window is shown again.
            IsEnabled = false;
            AppLogin(); // Login window initialized...
        }
    }
}
