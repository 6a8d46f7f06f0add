/*
 * Builds a new file-conversion task, or edits the selected one, in a WPF window. The user picks an
 * Office application, a source and a target format, a destination (a chosen folder or "native",
 * meaning beside each source file), and an optional prefix and suffix. Source files come from a
 * file dialog or a folder scan and collect in the static FileList, while FilesHolder keeps a copy
 * that extension filtering starts from and returns to. On saving, each file gets its target name
 * and path, and the task and its files are written into MainWindow's shared ConversionTasks and
 * FileList. StopProcessing lets the Stop button end a running add loop at the next file or folder.
 */
using ObsaTra.Dialogs;
using ObsaTra.Models;
using Microsoft.WindowsAPICodePack.Dialogs;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using System.Windows.Input;
using System.Threading.Tasks;
using System.Threading;
using System.Windows.Data;
using Microsoft.Win32;

namespace ObsaTra
{
    public partial class AddTask : Window
    {
        /// <summary>
        /// Static, so it outlives a single window instance. Window_Loaded clears or refills it and
        /// saving clears it, so each opening starts from a known state.
        /// </summary>
        private static List<FileMainList> FileList = new List<FileMainList>();
        /// <summary>
        /// The file set that extension filtering works from. It is reset to a copy of FileList
        /// whenever files are added or a task is loaded.
        /// </summary>
        private static List<FileMainList> FilesHolder = new List<FileMainList>();
        /// <summary>
        /// The default collection view over the current FileList instance. Whenever FileList is
        /// replaced by a new list it must be fetched again, because a default view belongs to one
        /// collection object. It stays null until files are first loaded or added.
        /// </summary>
        private ICollectionView FileView;

        /// <summary>
        /// The user's Personal folder. It is the default destination and the folder picker's
        /// starting point.
        /// </summary>
        public string InitialDir = Environment.GetFolderPath(Environment.SpecialFolder.Personal);

        /// <summary>
        /// When true, the add loops stop before their next file, and the folder walk stops before
        /// its next subfolder. It is cleared when adding starts and set again on load, on Stop and
        /// after saving.
        /// </summary>
        bool StopProcessing;

        public AddTask()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The window opens in the stopped state. Only the two add paths clear the flag.
            StopProcessing = true;
            if (!MainWindow.EditTask)
            {
                // A new task starts with the Word filters and the first entry of each format list.
                lstSourceFilters = MainWindow.SourceFilterList.Where(F => F.AppEngine.Equals("Microsoft Word")).ToList();
                cmbFileFormats.ItemsSource = lstSourceFilters;
                cmbFileFormats.DisplayMemberPath = "FileFilterView";
                cmbFileFormats.SelectedValuePath = "FileFilterMain";
                cmbFileFormats.SelectedIndex = 0;

                lstTargetFilters = MainWindow.TargetFilterList.Where(F => F.AppEngine.Equals("Microsoft Word")).ToList();
                cmbConvertTo.ItemsSource = lstTargetFilters;
                cmbConvertTo.DisplayMemberPath = "FileFilterView";
                cmbConvertTo.SelectedValuePath = "FileFilterMain";
                cmbConvertTo.SelectedIndex = 0;

                txtDestinationFolder.Text = InitialDir;
                // The suggested id is the task count plus one, so with 3 tasks it reads "Task 4".
                // It can still clash with an existing id, which saving checks.
                txtTaskId.Text = "Task " + (MainWindow.ConversionTasks.Count + 1);
                txtTaskId.IsEnabled = true;
                FileList.Clear();
            }
            else
            {
                // Edit mode restores the stored indexes. The format indexes are positions within
                // the lists filtered for the task's AppEngine, so the lists must be rebuilt for
                // that engine before the indexes are applied.
                cmbFileApps.SelectedIndex = MainWindow.selectedTask.AppIndex;
                lstSourceFilters = MainWindow.SourceFilterList.Where(F => F.AppEngine.Equals(MainWindow.selectedTask.AppEngine)).ToList();
                cmbFileFormats.ItemsSource = lstSourceFilters;
                cmbFileFormats.DisplayMemberPath = "FileFilterView";
                cmbFileFormats.SelectedValuePath = "FileFilterMain";
                cmbFileFormats.SelectedIndex = MainWindow.selectedTask.ConvertFromIndex;

                lstTargetFilters = MainWindow.TargetFilterList.Where(F => F.AppEngine.Equals(MainWindow.selectedTask.AppEngine)).ToList();
                cmbConvertTo.ItemsSource = lstTargetFilters;
                cmbConvertTo.DisplayMemberPath = "FileFilterView";
                cmbConvertTo.SelectedValuePath = "FileFilterMain";
                cmbConvertTo.SelectedIndex = MainWindow.selectedTask.ConvertToIndex;
                // "Files Native Folder" is the marker stored instead of a path for native tasks.
                // The text box then just shows InitialDir.
                if (MainWindow.selectedTask.DestinationFolder.Equals("Files Native Folder"))
                {
                    txtDestinationFolder.Text = InitialDir;
                    optNative.IsChecked = true;
                }
                else
                {
                    optDefault.IsChecked = true;
                    // The stored folder ends with the separator that saving appends again.
                    txtDestinationFolder.Text = MainWindow.selectedTask.DestinationFolder.TrimEnd('\\');
                }

                // The id cannot be changed while editing, because saving finds this task's files
                // in MainWindow.FileList by this id.
                txtTaskId.Text = MainWindow.selectedTask.TaskId;
                txtTaskId.IsEnabled = false;

                FileList.Clear();
                // The task's existing file objects are reused, so changes made to them at save
                // time alter the same instances the task holds.
                FileList.AddRange(MainWindow.selectedTask.SourceFiles);
                lstFileList.ItemsSource = FileList;
                FileView = CollectionViewSource.GetDefaultView(FileList);
                FileView.Refresh();
                lblFileListCount.Content = "Total Files : " + FileList.Count();

                cmbFileApps.IsEnabled = false;

                // FilesHolder is seeded with the full loaded set, so a later filter can be undone.
                FilesHolder.Clear();
                FilesHolder.AddRange(FileList);
                btnFilterFile.IsEnabled = true;
                txtPrefix.Text = MainWindow.selectedTask.Prefix;
                txtSuffix.Text = MainWindow.selectedTask.Suffix;
            }
        }
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult on a modal window closes it and returns false to the caller.
            this.DialogResult = false;
        }
        private void cmbFileApps_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectedValue is null while nothing is selected, and no filter lists are rebuilt
            // then.
            if (cmbFileApps.SelectedValue == null) return;
            FillFileFormats(cmbFileApps.SelectedIndex);
        }

        List<FileFilters> lstSourceFilters { get; set; }
        List<FileFilters> lstTargetFilters { get; set; }

        /// <summary>
        /// Maps the application index to an engine name: 1 gives Excel, 2 gives PowerPoint, and 0
        /// or any other value gives Word. Both format lists are then filtered by AppEngine and
        /// reset to their first entry.
        /// </summary>
        void FillFileFormats(int AppIndex)
        {
            // Returns early when the format combo has not been created yet, so the selection
            // handler does nothing if it fires that early.
            if (cmbFileFormats == null) return;
            string app = "Microsoft Word";
            if (AppIndex == 1) app = "Microsoft Excel";
            if (AppIndex == 2) app = "Microsoft PowerPoint";

            lstSourceFilters = MainWindow.SourceFilterList.Where(F => F.AppEngine.Equals(app)).ToList();
            cmbFileFormats.ItemsSource = lstSourceFilters;
            cmbFileFormats.DisplayMemberPath = "FileFilterView";
            cmbFileFormats.SelectedValuePath = "FileFilterMain";
            cmbFileFormats.SelectedIndex = 0;

            lstTargetFilters = MainWindow.TargetFilterList.Where(F => F.AppEngine.Equals(app)).ToList();
            cmbConvertTo.ItemsSource = lstTargetFilters;
            cmbConvertTo.DisplayMemberPath = "FileFilterView";
            cmbConvertTo.SelectedValuePath = "FileFilterMain";
            cmbConvertTo.SelectedIndex = 0;
        }

        /// <summary>
        /// Shows a ProgressDialog as a brief message with its progress bar hidden, owned by the
        /// main window. The dialog is shown without blocking and is closed after a delay run on a
        /// background task.
        /// </summary>
        void ShowSnackBar(string title, string msg)
        {
            ProgressDialog proDialog = new ProgressDialog();
            proDialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            proDialog.Owner = Application.Current.MainWindow;
            proDialog.pbStatus.Visibility = Visibility.Collapsed;
            proDialog.Title = title;
            proDialog.lblProStatus.Text = msg;
            proDialog.Show();

            Task.Factory.StartNew(() =>
            {
                // Each pass sleeps a random 0 to 49 ms. "D2" pads to two digits, so values below
                // 10 start with "0" and are drawn once more, and the new draw may again be below
                // 10. Over 100 passes the total is at most about 4.9 s.
                for (int c = 1; c <= 100; ++c)
                {
                    if (c > 50 || c < 75)
                    {
                        Random rnd = new Random();
                        string x = rnd.Next(0, 50).ToString("D2");
                        if (x.StartsWith("0"))
                        {
                            x = rnd.Next(0, 50).ToString("D2");
                        }

                        Thread.Sleep(Convert.ToInt32(x));
                    }
                }
                // Close has to run on the UI thread that owns the dialog, so it is marshalled back
                // through the Dispatcher.
                Dispatcher.Invoke(() =>
                {
                    proDialog.Close();
                });
            });

        }
        /// <summary>
        /// Validates the input, builds or updates the ConversionTask, computes every file's target
        /// name and path, and publishes the task and its files to MainWindow. Only the files in
        /// FileList are saved, so when an extension filter is active only the filtered subset is
        /// saved.
        /// </summary>
        private void btnAddTask_Click(object sender, RoutedEventArgs e)
        {
            // With an empty list the user may open the file dialog at once. Declining, or adding
            // nothing, ends the save.
            if (FileList.Count == 0)
            {
                bool? YesNo = Fun.Alert("Empty File List ...", "There is no files to create conversion Task. " +
                    "\nDo you want to add files ?", "YES").ShowDialog();
                if (YesNo == false) return;

                AddFilesToTask();
                if (FileList.Count == 0) return;
            }

            // Without a target format no output names can be built.
            if (cmbConvertTo.SelectedIndex < 0) return;

            // Only new tasks are checked for a clashing id. While editing, the id box is disabled.
            if (!MainWindow.EditTask)
                if (MainWindow.ConversionTasks.Any(C => C.TaskId.Equals(txtTaskId.Text)))
                {
                    Fun.Alert("Duplicate Task Id", "Task Id is already taken, Please enter new task id", "OK").ShowDialog();
                    this.Activate();
                    // Focus returns to the id box with the caret at the end, so the user can edit
                    // the id directly.
                    FocusManager.SetFocusedElement(this, txtTaskId);
                    txtTaskId.SelectionStart = txtTaskId.Text.Length;
                    return;
                }

            FileFilters TargetFilter = cmbConvertTo.SelectedItem as FileFilters;
            string suffix_txt = "";
            string prefix_txt = "";

            // For a folder target, a separator is appended, so "C:\Out" becomes "C:\Out\". Native
            // mode stores the marker instead.
            bool native = optNative.IsChecked.Value;
            string target_folder = txtDestinationFolder.Text + "\\";
            if (native) target_folder = "Files Native Folder";

            if (!string.IsNullOrEmpty(txtPrefix.Text))
            {
                prefix_txt = txtPrefix.Text;
            }
            if (!string.IsNullOrEmpty(txtSuffix.Text))
            {
                suffix_txt = txtSuffix.Text;
            }

            // The application name and icon follow the same index mapping as FillFileFormats. The
            // file_type default is replaced by the target icon for each file below.
            string app_name = "Microsoft Word";
            string app_icon = "/Assets/file_formats/word.png";
            string file_type = "/Assets/file_formats/pdf.png";

            int apps = cmbFileApps.SelectedIndex;
            if (apps == 1)
            {
                app_name = "Microsoft Excel";
                app_icon = "/Assets/file_formats/excel.png";
            }
            if (apps == 2)
            {
                app_name = "Microsoft PowerPoint";
                app_icon = "/Assets/file_formats/powerpoint.png";
            }
            string task_id = txtTaskId.Text;
            // An empty id falls back to "Task n" in the same way as the suggestion on load.
            if (string.IsNullOrEmpty(task_id)) task_id = "Task " + (MainWindow.ConversionTasks.Count + 1).ToString();

            ConversionTask TempTask = null;
            // A new task gets a fresh object. An edit changes MainWindow.selectedTask in place, so
            // MainWindow sees the changes without the task being added again.
            if (!MainWindow.EditTask)
            {
                TempTask = new ConversionTask()
                {
                    TaskId = task_id,
                    AppEngine = app_name,
                    DestinationFolder = target_folder,
                    FileCount = FileList.Count.ToString(),
                    ImgSource = app_icon,
                    IsNative = native,
                    TaskDescription = "CONVERT TO " + TargetFilter.FileFilterMain.Replace(".", "").ToUpper(),
                    Status = "To Start Conversion...Press 'Ctrl+R'",
                    SourceFiles = new List<FileMainList>(),
                    ConvertToIndex = cmbConvertTo.SelectedIndex,
                    ConvertFromIndex = cmbFileFormats.SelectedIndex,
                    Prefix = prefix_txt,
                    Suffix = suffix_txt,
                    AppIndex = apps
                };
            }
            else
            {
                TempTask = MainWindow.selectedTask;
                TempTask.TaskId = task_id;
                TempTask.AppEngine = app_name;
                TempTask.DestinationFolder = target_folder;
                TempTask.FileCount = FileList.Count.ToString();
                TempTask.ImgSource = app_icon;
                TempTask.IsNative = native;
                // Every dot is removed before upper-casing, so a FileFilterMain of ".pdf" gives
                // "CONVERT TO PDF".
                TempTask.TaskDescription = "CONVERT TO " + TargetFilter.FileFilterMain.Replace(".", "").ToUpper();
                TempTask.Status = "To Start Conversion...Press 'Ctrl+R'";
                // The task's list is replaced and then refilled from FileList, so files removed in
                // the dialog drop out of the task.
                TempTask.SourceFiles = new List<FileMainList>();
                TempTask.ConvertToIndex = cmbConvertTo.SelectedIndex;
                TempTask.ConvertFromIndex = cmbFileFormats.SelectedIndex;
                TempTask.Prefix = prefix_txt;
                TempTask.Suffix = suffix_txt;
                TempTask.AppIndex = apps;
            }

            string SourceFile = "";
            string TargetFile = "";
            string TargetPath = "";

            string target_icon = TargetFilter.ImgTarget;
            string location = txtDestinationFolder.Text;
            // Target name is prefix + base name + suffix + FileFilterMain. For example, "new_" +
            // "report" (from "D:\Docs\report.docx") + "_v2" + ".pdf" gives "new_report_v2.pdf" and
            // a folder target "C:\Out\new_report_v2.pdf". In native mode the file name inside the
            // source path is replaced instead, which gives "D:\Docs\new_report_v2.pdf", and
            // location becomes "D:\Docs\".
            foreach (FileMainList item in FileList)
            {
                SourceFile = Path.GetFileName(item.SourcePath);
                file_type = target_icon;
                TargetFile = prefix_txt + Path.GetFileNameWithoutExtension(item.SourcePath) + suffix_txt + TargetFilter.FileFilterMain;
                TargetPath = target_folder + TargetFile;
                if (native)
                {
                    TargetPath = item.SourcePath.Replace(SourceFile, TargetFile);
                    location = item.SourcePath.Replace(SourceFile, "");
                }

                // Serial numbers follow the current list order, so any reordering or filtering is
                // reflected in the numbering.
                item.SrNo = FileList.IndexOf(item) + 1;
                item.TargetFile = TargetFile;
                item.TargetPath = TargetPath;
                item.ImgTarget = file_type;
                item.TaskId = task_id;
                item.TargetLocation = location;
                item.SaveAsFormat = TargetFilter.SaveAsFormat;
            }

            // The item references are copied into the task's own list before FileList is cleared
            // further down, so the task keeps its files.
            TempTask.SourceFiles.AddRange(FileList);

            // A new task's files are appended to the main list. An edit first removes every
            // main-list entry with this task id and then appends the current set, so files dropped
            // in the dialog disappear there too.
            if (!MainWindow.EditTask)
            {
                MainWindow.ConversionTasks.Add(TempTask);
                MainWindow.FileList.AddRange(FileList);
            }
            else
            {
                List<FileMainList> temp = MainWindow.FileList.Where(F => F.TaskId != task_id).ToList();
                MainWindow.FileList.Clear();
                MainWindow.FileList.AddRange(temp);
                MainWindow.FileList.AddRange(FileList);
            }

            this.DialogResult = true;
            // Emptied after publishing so the static list does not carry files into the next
            // opening of the window.
            FileList.Clear();
            StopProcessing = true;
            Close();
        }
        private void btnAddFiles_Click(object sender, RoutedEventArgs e)
        {
            AddFilesToTask();
        }
        /// <summary>
        /// Opens a multi-select file dialog filtered by the source format and adds the chosen files
        /// to FileList. Paths already in the list are skipped, and entries whose source and target
        /// both match a file already queued in MainWindow are marked "Duplicate.".
        /// </summary>
        private void AddFilesToTask()
        {
            FileFilters TargetFilter = cmbConvertTo.SelectedItem as FileFilters;
            FileFilters SourceFilter = cmbFileFormats.SelectedItem as FileFilters;

            imgLoader.Visibility = Visibility.Visible;
            StopProcessing = false;

            OpenFileDialog dialog = new OpenFileDialog();
            // DefaultExt is the pattern text with "| " removed. The Filter string is the display
            // text followed by the pattern text, joined as stored.
            dialog.Multiselect = true; dialog.DefaultExt = SourceFilter.FileFilterMain.Replace("| ", "");
            dialog.Filter = SourceFilter.FileFilterView + SourceFilter.FileFilterMain;

            // ShowDialog returns false when the dialog is cancelled, and the loader is hidden
            // again before returning.
            if (dialog.ShowDialog() == false)
            {
                imgLoader.Visibility = Visibility.Hidden;
                return;
            }

            string[] files = dialog.FileNames;

            string SourceFile = "", SourcePath = "", TargetPath = "", TargetFile = "";

            string suffix_txt = "";
            string prefix_txt = "";

            bool native = optNative.IsChecked.Value;
            string target_folder = txtDestinationFolder.Text + "\\";
            if (native) target_folder = "Files Native Folder";
            if (!string.IsNullOrEmpty(txtPrefix.Text))
            {
                prefix_txt = txtPrefix.Text;
            }
            if (!string.IsNullOrEmpty(txtSuffix.Text))
            {
                suffix_txt = txtSuffix.Text;
            }

            string file_type = SourceFilter.ImgSource;
            foreach (string item in files)
            {
                if (StopProcessing) break;
                SourceFile = Path.GetFileName(item);
                SourcePath = item;
                TargetFile = prefix_txt + Path.GetFileNameWithoutExtension(item) + suffix_txt + TargetFilter.FileFilterMain;
                // TargetPath is worked out here only to compare against queued files. The entry's
                // own target fields are filled in at save time.
                TargetPath = target_folder + TargetFile;
                // Native mode builds the target beside the source, as saving does.
                if (native) TargetPath = item.Replace(SourceFile, TargetFile);

                // Matching uses string Equals, which is ordinal and case-sensitive, so the same
                // path typed with different casing counts as a new file.
                if (!FileList.Any(F => F.SourcePath.Equals(SourcePath)))
                {
                    FileMainList TempFile = new FileMainList()
                    {
                        SrNo = FileList.Count + 1,
                        SourceFile = SourceFile,
                        SourcePath = SourcePath,
                        ImgSource = file_type,
                        Status = "Ready."
                    };
                    // A duplicate is still added, but with a status that flags it.
                    if (MainWindow.FileList.Any(existing => existing.SourcePath.Equals(SourcePath) && existing.TargetPath.Equals(TargetPath)))
                    {
                        TempFile.Status = "Duplicate.";
                    }
                    FileList.Add(TempFile);
                }
            }

            // The view is rebound only when the list holds files. The application combo is then
            // locked, so formats cannot change under files already chosen.
            if (FileList.Count > 0)
            {
                lstFileList.ItemsSource = FileList;
                FileView = CollectionViewSource.GetDefaultView(FileList);
                FileView.Refresh();

                lblFileListCount.Content = "Total Files : " + FileList.Count();
                cmbFileApps.IsEnabled = false;

                // FilesHolder becomes a copy of FileList as it now stands, and later filtering
                // starts from that copy.
                FilesHolder.Clear();
                FilesHolder.AddRange(FileList);
                btnFilterFile.IsEnabled = true;
            }
            imgLoader.Visibility = Visibility.Hidden;
        }
        /// <summary>
        /// Rebuilds MainWindow.FileExtensions with one checked entry per extension in FileList and
        /// a count for each. For example, a.docx, b.docx and c.doc give ".docx" with a count of 2
        /// and ".doc" with a count of 1. Extensions are compared case-sensitively.
        /// </summary>
        private void RefreshFileFilters()
        {
            MainWindow.FileExtensions.Clear();
            try
            {
                foreach (FileMainList file in FileList)
                {
                    string ext = Path.GetExtension(file.SourceFile);
                    if (!MainWindow.FileExtensions.Any(item => item.Text.Equals(ext)))
                    {
                        MainWindow.FileExtensions.Add(new FileFilterList(true, ext, 1));
                    }
                    else
                    {
                        // If more than one entry has this extension, SingleOrDefault throws, and
                        // the catch below reports it.
                        MainWindow.FileExtensions.SingleOrDefault(F => F.Text.Equals(ext)).Counter += 1;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure is shown in a message box, and FileExtensions keeps whatever it held
                // so far.
                MessageBox.Show("Refresh Filter : " + ex.ToString());
            }
        }
        private void BtnFilterFileTiny_Click(object sender, RoutedEventArgs e)
        {
            if (FileList.Count == 0)
            {
                return;
            }
            // Extensions are counted from FileList before it is restored, so with a filter in
            // place only the files currently shown are counted.
            RefreshFileFilters();
            if (MainWindow.FileFilterApplied)
            {
                FileList.Clear();
                FileList.AddRange(FilesHolder);
            }
            FileFilterDialog filterDialog = new FileFilterDialog
            {
                Owner = this,
                WindowStartupLocation = WindowStartupLocation.CenterOwner
            };
            bool? result = filterDialog.ShowDialog();
            // If the dialog returns false, nothing else changes. Otherwise
            // MainWindow.FileFilterApplied decides between restoring the full set and filtering by
            // the checked extensions.
            if (result == false) return;

            if (!MainWindow.FileFilterApplied)
            {
                FileList.Clear();
                FileList.AddRange(FilesHolder);
                lstFileList.ItemsSource = FileList;
                FileView = CollectionViewSource.GetDefaultView(FileList);
                FileView.Refresh();
                lblFileListCount.Content = "Total Files : " + FileList.Count().ToString();
                MainWindow.FileFilterApplied = false;
                btnFilterFileClear.Visibility = Visibility.Collapsed;
            }
            else
            {
                // Filtering runs on a background task, and the result is swapped in on the UI
                // thread. Files are gathered extension by extension, so the filtered list is
                // grouped in FileExtensions order rather than the original order. A file whose
                // path ends with several checked extension texts is added once for each.
                Task.Factory.StartNew(() =>
                {
                    List<FileMainList> temp = new List<FileMainList>();
                    foreach (FileFilterList item in MainWindow.FileExtensions)
                    {
                        if (item.Checked)
                        {
                            temp.AddRange(FilesHolder.Where(X => X.SourcePath.EndsWith(item.Text)));
                        }
                    }
                    this.Dispatcher.Invoke(() =>
                    {
                        FileList.Clear();
                        FileList.AddRange(temp);
                        lstFileList.ItemsSource = FileList;
                        FileView = CollectionViewSource.GetDefaultView(FileList);
                        FileView.Refresh();
                        lblFileListCount.Content = "Total Files : " + FileList.Count();
                        // The clear-filter button appears only when the filter actually removed
                        // files.
                        if (FilesHolder.Count() != FileList.Count()) btnFilterFileClear.Visibility = Visibility.Visible;
                    });
                });
            }
        }
        /// <summary>
        /// Restores the full set from FilesHolder and resets the shared filter flag.
        /// </summary>
        private void btnFilterFileClear_Click(object sender, RoutedEventArgs e)
        {
            FileList.Clear();
            FileList.AddRange(FilesHolder);
            lstFileList.ItemsSource = FileList;
            FileView = CollectionViewSource.GetDefaultView(FileList);
            FileView.Refresh();
            lblFileListCount.Content = "Total Files : " + FileList.Count().ToString();
            MainWindow.FileFilterApplied = false;
            btnFilterFileClear.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// After confirmation, empties the list, turns filtering off, clears the extension counts
        /// and unlocks the application choice.
        /// </summary>
        private void BtnClearFiles_Click(object sender, RoutedEventArgs e)
        {
            int count = FileList.Count;
            if (count.Equals(0)) return;
            bool? YesNo = Fun.Alert("Empty List ...", "Do you want to clear file list?", "YES").ShowDialog();
            if (YesNo == false) return;

            FileList.Clear();
            lblFileListCount.Content = "Total Files : " + FileList.Count();
            btnFilterFile.IsEnabled = false;
            MainWindow.FileFilterApplied = false;
            MainWindow.FileExtensions.Clear();
            RefreshFileView();
            if (FileList.Count == 0)
            {
                cmbFileApps.IsEnabled = true;
            }
        }
        /// <summary>
        /// Refreshes FileView through the Dispatcher. When called from the UI thread, Invoke runs
        /// the refresh at once.
        /// </summary>
        void RefreshFileView()
        {
            Dispatcher.Invoke(() =>
            {
                FileView.Refresh();
            });
        }
        private void lstFileList_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // The selection is copied first, because removing items from the bound list changes
            // SelectedItems while it is being walked.
            if (e.Key == System.Windows.Input.Key.Delete)
            {
                List<FileMainList> TempDeleteList = new List<FileMainList>();
                foreach (object item in lstFileList.SelectedItems)
                {
                    TempDeleteList.Add(item as FileMainList);
                }
                foreach (FileMainList item in TempDeleteList)
                {
                    FileList.Remove(item);
                }
                // FileView is unset until the first file is added.
                FileView?.Refresh();
                if (FileList.Count == 0)
                {
                    cmbFileApps.IsEnabled = true;
                }
            }
            // The numeric keypad keys + and − move the selection up or down one place, and / and *
            // move it to the bottom or the top.
            if (e.Key == System.Windows.Input.Key.Add)
            {
                MoveFileListItemsUp();
            }
            if (e.Key == System.Windows.Input.Key.Subtract)
            {
                MoveFileListItemsDown();
            }
            if (e.Key == System.Windows.Input.Key.Divide)
            {
                MoveFileListItemsBottom();
            }
            if (e.Key == System.Windows.Input.Key.Multiply)
            {
                MoveFileListItemsTop();
            }
        }
        /// <summary>
        /// Moves each selected item one place up, in selection order. The indexes are read from
        /// FileList as it was before this call, while the moves are applied to a copy. The loop
        /// stops once an item is already at index 0. Nothing happens when no item is selected or
        /// when all items are.
        /// </summary>
        void MoveFileListItemsUp()
        {
            if (lstFileList.SelectedItems.Count < 1) return;
            if (lstFileList.SelectedItems.Count == lstFileList.Items.Count) return;

            int index = -1;
            ObservableCollection<FileMainList> view = new ObservableCollection<FileMainList>(FileList);
            foreach (var item in lstFileList.SelectedItems)
            {
                FileMainList temp = item as FileMainList;
                index = FileList.IndexOf(temp);

                if (index == 0) break;
                if (index > 0)
                {
                    view.Move(index, index - 1);
                }
            }
            // The copy replaces FileList, so ItemsSource and FileView must be rebound to the new
            // instance.
            FileList = view.ToList();
            lstFileList.ItemsSource = FileList;
            FileView = CollectionViewSource.GetDefaultView(FileList);
            FileView.Refresh();
            lstFileList.ScrollIntoView(lstFileList.SelectedItems[0] as FileMainList);
        }
        /// <summary>
        /// Walks the selection from last to first, so lower items move first. The walk stops as
        /// soon as an item is already at the end.
        /// </summary>
        void MoveFileListItemsDown()
        {
            if (lstFileList.SelectedItems.Count < 1) return;
            if (lstFileList.SelectedItems.Count == lstFileList.Items.Count) return;

            ObservableCollection<FileMainList> view = new ObservableCollection<FileMainList>(FileList);
            int index = -1;

            for (int counter = lstFileList.SelectedItems.Count - 1; counter >= 0; counter--)
            {
                FileMainList temp = lstFileList.SelectedItems[counter] as FileMainList;
                index = FileList.IndexOf(temp);

                if (index == FileList.Count - 1) break;
                if (index < FileList.Count - 1)
                {
                    view.Move(index, index + 1);
                }
            }
            FileList = view.ToList();
            lstFileList.ItemsSource = FileList;
            FileView = CollectionViewSource.GetDefaultView(FileList);
            FileView.Refresh();
            lstFileList.ScrollIntoView(lstFileList.SelectedItems[lstFileList.SelectedItems.Count - 1] as FileMainList);
        }
        /// <summary>
        /// Removes the selected items and inserts them at the front in selection order. The list
        /// instance stays the same, so only a refresh is needed, and FileView must already be set.
        /// </summary>
        void MoveFileListItemsTop()
        {
            if (lstFileList.SelectedItems.Count < 1) return;
            if (lstFileList.SelectedItems.Count == lstFileList.Items.Count) return;

            List<FileMainList> TempList = new List<FileMainList>();
            foreach (object item in lstFileList.SelectedItems)
            {
                TempList.Add(item as FileMainList);
            }
            foreach (FileMainList item in TempList)
            {
                FileList.Remove(item);
            }
            FileList.InsertRange(0, TempList);
            FileView.Refresh();
            lstFileList.ScrollIntoView(lstFileList.SelectedItems[0] as FileMainList);
        }
        /// <summary>
        /// Works like the move to top but appends the items at the end. There is no early return
        /// when all items are selected.
        /// </summary>
        void MoveFileListItemsBottom()
        {
            if (lstFileList.SelectedItems.Count < 1) return;

            List<FileMainList> TempList = new List<FileMainList>();
            foreach (object item in lstFileList.SelectedItems)
            {
                TempList.Add(item as FileMainList);
            }

            foreach (FileMainList item in TempList)
            {
                FileList.Remove(item);
            }
            FileList.AddRange(TempList);
            FileView.Refresh();
            lstFileList.ScrollIntoView(lstFileList.SelectedItems[lstFileList.SelectedItems.Count - 1] as FileMainList);
        }
        private void menuItemUpOne_Click(object sender, RoutedEventArgs e)
        {
            MoveFileListItemsUp();
        }
        private void menuItemUpTop_Click(object sender, RoutedEventArgs e)
        {
            MoveFileListItemsTop();
        }
        private void menuItemDownOne_Click(object sender, RoutedEventArgs e)
        {
            MoveFileListItemsDown();
        }
        private void menuItemDownBottom_Click(object sender, RoutedEventArgs e)
        {
            MoveFileListItemsBottom();
        }
        public void lstView_Drop(object sender, DragEventArgs e)
        {
            var filename = (string[])e.Data.GetData(DataFormats.FileDrop);
        }
        /// <summary>
        /// Removes the selected files after confirmation and unlocks the application choice when
        /// the list becomes empty.
        /// </summary>
        private void menuItemDelete_Click(object sender, RoutedEventArgs e)
        {
            if (FileList.Count == 0) return;
            if (lstFileList.SelectedItems.Count == 0) return;
            bool? YesNo = Fun.Alert("Clear Files...", "Do you want to clear selected files?", "YES").ShowDialog();
            if (YesNo == false) return;

            List<FileMainList> TempDeleteList = new List<FileMainList>();
            foreach (object item in lstFileList.SelectedItems)
            {
                TempDeleteList.Add(item as FileMainList);
            }
            foreach (FileMainList item in TempDeleteList)
            {
                FileList.Remove(item);
            }
            FileView.Refresh();
            if (FileList.Count == 0)
            {
                cmbFileApps.IsEnabled = true;
            }
        }

        /// <summary>
        /// Sorts the list when a column header is clicked. Padding headers are ignored, and the
        /// sort property is the column's DisplayMemberBinding path, or "EmailId" when there is
        /// none. Every header is reset to the default template, and the clicked one then shows an
        /// arrow for the direction ApplySort returns.
        /// </summary>
        private void lstFileList_Click(object sender, RoutedEventArgs e)
        {
            if (FileList.Count == 0) return;
            GridViewColumnHeader header = e.OriginalSource as GridViewColumnHeader;
            if (header == null) return;
            if (header.Role == GridViewColumnHeaderRole.Padding) return;
            string sortBy = (header.Column.DisplayMemberBinding as Binding)?.Path?.Path ?? "EmailId";

            foreach (GridViewColumn column in ((GridView)lstFileList.View).Columns)
            {
                column.HeaderTemplate = Resources["HeaderTemplateDefault"] as DataTemplate;
            }

            switch (ApplySort(this.FileView, sortBy))
            {
                case ListSortDirection.Ascending:
                    header.Column.HeaderTemplate = Resources["HeaderTemplateArrowUp"] as DataTemplate;
                    break;

                case ListSortDirection.Descending:
                    header.Column.HeaderTemplate = Resources["HeaderTemplateArrowDown"] as DataTemplate;
                    break;
            }
        }
        /// <summary>
        /// Keeps a single active sort. Clicking the property that is already the primary sort flips
        /// its direction, and any other property starts ascending. For example, clicking SourceFile
        /// twice gives ascending and then descending, and clicking Status next gives ascending. A
        /// null view returns Ascending without sorting, and an empty name just clears the sort.
        /// </summary>
        internal static ListSortDirection ApplySort(ICollectionView view, string propertyName)
        {
            ListSortDirection direction = ListSortDirection.Ascending;
            if (view == null) return direction;

            if (view.SortDescriptions.Count > 0)
            {
                SortDescription currentSort = view.SortDescriptions[0];
                if (currentSort.PropertyName == propertyName)
                {
                    if (currentSort.Direction == ListSortDirection.Ascending)
                        direction = ListSortDirection.Descending;
                    else
                        direction = ListSortDirection.Ascending;
                }
                view.SortDescriptions.Clear();
            }

            if (!string.IsNullOrEmpty(propertyName))
            {
                view.SortDescriptions.Add(new SortDescription(propertyName, direction));
            }

            return direction;
        }

        /// <summary>
        /// Picks the destination folder. The text box changes only when the picker returns Ok.
        /// </summary>
        private void btnBrowseDirectory_Click(object sender, RoutedEventArgs e)
        {
            var dialog = new CommonOpenFileDialog();
            dialog.InitialDirectory = InitialDir;
            dialog.IsFolderPicker = true;
            if (dialog.ShowDialog() != CommonFileDialogResult.Ok) return;

            txtDestinationFolder.Text = dialog.FileName;
        }

        private void txtPrefix_KeyDown(object sender, KeyEventArgs e)
        {
        }

        private void txtPrefix_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Typed input that contains a character not allowed in file names is rejected, because
            // the prefix becomes part of the output file names.
            e.Handled = !IsTextAllowed(e.Text);
        }
        private static bool IsTextAllowed(string Text)
        {
            try
            {
                // One invalid character rejects the whole input, so "a:b" is refused. If the check
                // throws, the input is allowed.
                return !Text.Any(f => Path.GetInvalidFileNameChars().Contains(f));
            }
            catch
            {
                return true;
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
        }

        private void MnuAddFolder_Click(object sender, RoutedEventArgs e)
        {
            // The menu item's Name is passed on as the mode, and any name containing "Native"
            // limits the scan to the chosen folder itself.
            MenuItem mi = (MenuItem)sender;

            AddFilesFromFolder(mi.Name);
        }
        /// <summary>
        /// Scans a picked folder while the file list and buttons are disabled, and enables them
        /// again when the scan ends. In native mode only the top folder is read. Otherwise
        /// GetAllFolder walks the whole tree, and cancellation is swallowed so the controls are
        /// still restored.
        /// </summary>
        async void AddFilesFromFolder(string mode)
        {
            var dialog = new CommonOpenFileDialog();
            dialog.IsFolderPicker = true;
            if (dialog.ShowDialog() != CommonFileDialogResult.Ok) return;

            SearchOption so = SearchOption.AllDirectories;
            imgLoader.Visibility = Visibility.Visible;
            StopProcessing = false;
            lstFileList.IsEnabled = false;
            grpButtons.IsEnabled = false;
            if (mode.Contains("Native"))
            {
                so = SearchOption.TopDirectoryOnly;
                await FetchFilesFromDirectory(so, dialog.FileName);
            }
            else
            {
                try
                {
                    await GetAllFolder(dialog.FileName);
                }
                catch (OperationCanceledException)
                {
                }
            }

            grpButtons.IsEnabled = true;
            lstFileList.IsEnabled = true;
            imgLoader.Visibility = Visibility.Hidden;
        }
        /// <summary>
        /// Walks the tree depth first: the files at the top of the given folder, then each
        /// subfolder in turn. Subfolders whose names start with "~$" are skipped. A failure inside
        /// one subfolder is swallowed so the walk goes on, and StopProcessing is checked before
        /// each subfolder.
        /// </summary>
        async Task GetAllFolder(string path)
        {
            DirectoryInfo di = new DirectoryInfo(path);
            await FetchFilesFromDirectory(SearchOption.TopDirectoryOnly, path);
            var folders = di.GetDirectories();

            foreach (var folder in folders)
            {
                if (StopProcessing) break;
                if (Path.GetFileName(folder.FullName).StartsWith("~$"))
                    continue;

                try
                {
                    await GetAllFolder(folder.FullName);
                }
                catch { }
            }
        }

        async Task FetchFilesFromDirectory(SearchOption so, string filepath)
        {
            // All control values are read here on the UI thread, before the background work
            // starts.
            FileFilters target_obj = cmbConvertTo.SelectedItem as FileFilters;
            FileFilters source_obj = cmbFileFormats.SelectedItem as FileFilters;

            string suffix_txt = "";
            string prefix_txt = "";

            bool native = optNative.IsChecked.Value;
            string target_folder = txtDestinationFolder.Text + "\\";
            if (!string.IsNullOrEmpty(txtPrefix.Text))
            {
                prefix_txt = txtPrefix.Text;
            }
            if (!string.IsNullOrEmpty(txtSuffix.Text))
            {
                suffix_txt = txtSuffix.Text;
            }

            List<string> files = new List<string>();
            List<FileMainList> TempFileList = new List<FileMainList>();

            await Task.Run(async () =>
            {
                try
                {
                    await Task.Delay(0);
                    // "| " and spaces are removed and the rest is split on ';' into search
                    // patterns, so "*.a; *.b" becomes "*.a" and "*.b". Each pattern is searched
                    // separately and the results are joined.
                    string[] temp = source_obj.FileFilterMain.Replace("| ", "").Replace(" ", "").Split(';');
                    files.Clear();
                    foreach (string path in temp)
                    {
                        files.AddRange(Directory.EnumerateFiles(filepath, path, so).ToList());
                    }
                    // Names starting with "~$" are dropped from the results.
                    files = files.Where(f => !Path.GetFileName(f).StartsWith("~$")).ToList();

                    string SourceFile = "", SourcePath = "", TargetPath = "", TargetFile = "";

                    // The native marker only affects the duplicate comparison below, because it is
                    // part of the compared target path.
                    if (native) target_folder = "Files Native Folder";

                    string file_type = source_obj.ImgSource;
                    foreach (string item in files)
                    {
                        if (StopProcessing) break;
                        SourceFile = Path.GetFileName(item);
                        SourcePath = item;
                        TargetFile = prefix_txt + Path.GetFileNameWithoutExtension(item) + suffix_txt + target_obj.FileFilterMain;
                        TargetPath = target_folder + TargetFile;
                        // The icon comes from the source filter whose display text contains "(*" +
                        // extension + ")". If no filter matches, file_type keeps the icon of the
                        // previous file, or the format's icon for the first file.
                        string file_ext = "(*" + Path.GetExtension(item) + ")";
                        var objInfo = MainWindow.SourceFilterList.SingleOrDefault(S => S.FileFilterView.Contains(file_ext));
                        if (objInfo != null)
                        {
                            file_type = objInfo.ImgSource;
                        }

                        // Only paths not yet in FileList are added. TempFileList keeps everything
                        // collected so far during this call.
                        if (!FileList.Any(F => F.SourcePath.Equals(SourcePath)))
                        {
                            FileMainList TempFile = new FileMainList()
                            {
                                SrNo = FileList.Count + 1,
                                SourceFile = SourceFile,
                                SourcePath = SourcePath,
                                ImgSource = file_type,
                                Status = "Ready."
                            };

                            if (MainWindow.FileList.Any(existing =>
                                existing.SourcePath.Equals(SourcePath) && existing.TargetPath.Equals(TargetPath)))
                            {
                                TempFile.Status = "Duplicate.";
                            }
                            TempFileList.Add(TempFile);
                        }

                        // After each file, everything collected so far is pushed into FileList and
                        // repeats are removed by SourcePath, keeping the first. For example, after
                        // file 1 the list holds [A]; after file 2, [A, B] is appended to give [A,
                        // A, B], which is grouped back to [A, B]. Invoke blocks the background
                        // task until the UI has been updated.
                        if (files.Count > 0)
                        {
                            Dispatcher.Invoke(() =>
                            {
                                FileList.AddRange(TempFileList);
                                // GroupBy yields a new list, so FileList is replaced and the list
                                // and view must be rebound.
                                FileList = FileList.GroupBy(x => x.SourcePath).Select(x => x.First()).ToList();
                                lstFileList.ItemsSource = FileList;
                                FileView = CollectionViewSource.GetDefaultView(FileList);
                                FileView.Refresh();

                                lblFileListCount.Content = "Total Files : " + FileList.Count();
                                cmbFileApps.IsEnabled = false;

                                FilesHolder.Clear();
                                FilesHolder.AddRange(FileList);
                                btnFilterFile.IsEnabled = true;
                            });
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any failure ends the scan of this folder and is shown in a message box.
                    MessageBox.Show(ex.ToString());
                }
            });
        }

        /// <summary>
        /// Sets the stop flag, which the add loops check before each file and the folder walk
        /// checks before each subfolder.
        /// </summary>
        private void btnStop_Click(object sender, RoutedEventArgs e)
        {
            StopProcessing = true;
        }
    }
}
