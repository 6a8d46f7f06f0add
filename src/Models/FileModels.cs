using System.Collections.Generic;

namespace ObsaTra.Models
{
    /// <summary>
    /// A source or target format: FileFilterView is the label, FileFilterMain the pattern or
    /// extension, and SaveAsFormat the Office format number a target is saved with.
    /// </summary>
    public class FileFilters
    {
        public int SaveAsFormat { get; set; }
        public string ImgSource { get; set; }
        public string ImgTarget { get; set; }
        public string AppEngine { get; set; }
        public string FileFilterMain { get; set; }
        public string FileFilterView { get; set; }
    }

    /// <summary>
    /// One file of a conversion task, as the file lists show it.
    /// </summary>
    public class FileMainList
    {
        public int SrNo { get; set; }
        public string TaskId { get; set; }
        public string SourceFile { get; set; }
        public string SourcePath { get; set; }
        public string TargetFile { get; set; }
        public string TargetPath { get; set; }
        public string TargetLocation { get; set; }
        public string ImgSource { get; set; }
        public string ImgTarget { get; set; }
        public int SaveAsFormat { get; set; }
        public string Status { get; set; }
    }

    /// <summary>
    /// A set of files converted by one Office program to one target format.
    /// </summary>
    public class ConversionTask
    {
        public string TaskId { get; set; }
        public string AppEngine { get; set; }
        public int AppIndex { get; set; }
        public string DestinationFolder { get; set; }
        public bool IsNative { get; set; }
        public string FileCount { get; set; }
        public string ImgSource { get; set; }
        public string TaskDescription { get; set; }
        public string Status { get; set; }
        public List<FileMainList> SourceFiles { get; set; }
        public int ConvertFromIndex { get; set; }
        public int ConvertToIndex { get; set; }
        public string Prefix { get; set; }
        public string Suffix { get; set; }
    }

    /// <summary>
    /// An extension offered by the file filter, with the number of files that have it.
    /// </summary>
    public class FileFilterList
    {
        public FileFilterList(bool isChecked, string text, int counter)
        {
            Checked = isChecked;
            Text = text;
            Counter = counter;
        }

        public bool Checked { get; set; }
        public string Text { get; set; }
        public int Counter { get; set; }
    }

    public class ListViewColumns
    {
    }
}
