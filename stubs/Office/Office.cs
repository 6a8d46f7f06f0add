// Stand-in for the Office interop assemblies (Microsoft.Office.Core and
// Microsoft.Office.Interop.Word, Excel and PowerPoint). Word, Excel and PowerPoint are host
// programs and are not rebuilt here: this gives the types and members the converters in
// MainWindow.xaml.cs call, so the program runs without Office. Open throws when the source file
// is missing; a save or an export writes the target as a copy of the source; Close and Quit end
// the object. Enum members keep Office's numbers.
using System;
using System.IO;

namespace Microsoft.Office.Core
{
    public enum MsoTriState
    {
        msoTriStateMixed = -2,
        msoFalse = 0
    }

    /// <summary>
    /// A file opened by one of the stand-in programs. Saving copies the source to the target.
    /// </summary>
    public abstract class StandInFile
    {
        private string sourcePath;

        protected StandInFile(string path)
        {
            if (!File.Exists(path))
            {
                throw new FileNotFoundException("The file could not be found.", path);
            }
            sourcePath = path;
        }

        protected void CopyTo(string targetPath)
        {
            if (sourcePath == null)
            {
                throw new InvalidOperationException("The file is closed.");
            }
            // This overwrites an existing target and keeps the bytes unchanged, so an export to
            // PDF yields the source file, not a PDF.
            File.Copy(sourcePath, targetPath, true);
        }

        protected void End()
        {
            sourcePath = null;
        }
    }

    /// <summary>
    /// The files a stand-in program opens (its Documents, Workbooks or Presentations); once the
    /// program has quit, it opens nothing more.
    /// </summary>
    public class StandInFiles<T>
    {
        private readonly Func<string, T> open;
        internal bool Ended;

        internal StandInFiles(Func<string, T> open)
        {
            this.open = open;
        }

        public T Open(string path, params object[] options)
        {
            if (Ended)
            {
                throw new InvalidOperationException("The application has quit.");
            }
            return open(path);
        }
    }

    public abstract class StandInProgram<T>
    {
        protected readonly StandInFiles<T> Files;

        protected StandInProgram(Func<string, T> open)
        {
            Files = new StandInFiles<T>(open);
        }

        public void Quit(params object[] options)
        {
            Files.Ended = true;
        }
    }
}

namespace Microsoft.Office.Interop.Word
{
    public enum WdSaveFormat
    {
        wdFormatDocument = 0,
        wdFormatTemplate = 1,
        wdFormatText = 2,
        wdFormatRTF = 6,
        wdFormatHTML = 8,
        wdFormatWebArchive = 9,
        wdFormatXMLDocument = 12,
        wdFormatXMLDocumentMacroEnabled = 13,
        wdFormatXMLTemplate = 14,
        wdFormatXMLTemplateMacroEnabled = 15,
        wdFormatPDF = 17,
        wdFormatXPS = 18,
        wdFormatFlatXML = 19,
        wdFormatOpenDocumentText = 23
    }

    public class Application : Core.StandInProgram<Document>
    {
        public Core.StandInFiles<Document> Documents => Files;

        public Application() : base(path => new Document(path))
        {
        }
    }

    public class ApplicationClass : Application
    {
    }

    public class Document : Core.StandInFile
    {
        internal Document(string path) : base(path)
        {
        }

        public void SaveAs(string path, params object[] options)
        {
            CopyTo(path);
        }

        public void Close(object saveChanges, object option1, object option2)
        {
            End();
        }

        public void Close(ref object saveChanges, ref object option1, ref object option2)
        {
            End();
        }
    }
}

namespace Microsoft.Office.Interop.Excel
{
    public enum XlFileFormat
    {
        xlCSV = 6,
        xlDIF = 9,
        xlTemplate8 = 17,
        xlUnicodeText = 42,
        xlHtml = 44,
        xlXMLSpreadsheet = 46,
        xlOpenXMLWorkbook = 51,
        xlOpenXMLWorkbookMacroEnabled = 52,
        xlOpenXMLTemplateMacroEnabled = 53,
        xlOpenXMLTemplate = 54,
        xlExcel8 = 56,
        xlOpenDocumentSpreadsheet = 60
    }

    public enum XlFixedFormatType
    {
        xlTypePDF = 0,
        xlTypeXPS = 1
    }

    public enum XlSaveAsAccessMode
    {
        xlNoChange = 1
    }

    public class Application : Core.StandInProgram<Workbook>
    {
        /// <summary>
        /// This is stored but read by nothing here, whereas in Excel it turns off prompts such as
        /// the question before overwriting.
        /// </summary>
        public bool DisplayAlerts { get; set; }

        public Core.StandInFiles<Workbook> Workbooks => Files;

        public Application() : base(path => new Workbook(path))
        {
        }
    }

    public class ApplicationClass : Application
    {
    }

    public class Workbook : Core.StandInFile
    {
        internal Workbook(string path) : base(path)
        {
        }

        public void SaveAs(string path, params object[] options)
        {
            CopyTo(path);
        }

        public void ExportAsFixedFormat(XlFixedFormatType type, string path, params object[] options)
        {
            CopyTo(path);
        }

        public void Close(params object[] options)
        {
            End();
        }
    }
}

namespace Microsoft.Office.Interop.PowerPoint
{
    using Microsoft.Office.Core;

    public enum PpSaveAsFileType
    {
        ppSaveAsTemplate = 5,
        ppSaveAsRTF = 6,
        ppSaveAsShow = 7,
        ppSaveAsHTML = 12,
        ppSaveAsMetaFile = 15,
        ppSaveAsGIF = 16,
        ppSaveAsJPG = 17,
        ppSaveAsPNG = 18,
        ppSaveAsBMP = 19,
        ppSaveAsWebArchive = 20,
        ppSaveAsTIF = 21,
        ppSaveAsEMF = 23,
        ppSaveAsOpenXMLPresentationMacroEnabled = 25,
        ppSaveAsOpenXMLTemplate = 26,
        ppSaveAsOpenXMLTemplateMacroEnabled = 27,
        ppSaveAsOpenXMLShow = 28,
        ppSaveAsOpenXMLShowMacroEnabled = 29,
        ppSaveAsXMLPresentation = 34,
        ppSaveAsOpenDocumentPresentation = 35,
        ppSaveAsMP4 = 39
    }

    public enum PpFixedFormatType
    {
        ppFixedFormatTypeXPS = 1,
        ppFixedFormatTypePDF = 2
    }

    public enum PpAlertLevel
    {
        ppAlertsNone = 1
    }

    public class Application : StandInProgram<Presentation>
    {
        public PpAlertLevel DisplayAlerts { get; set; }

        public StandInFiles<Presentation> Presentations => Files;

        public Application() : base(path => new Presentation(path))
        {
        }
    }

    public class ApplicationClass : Application
    {
    }

    public class Presentation : StandInFile
    {
        internal Presentation(string path) : base(path)
        {
        }

        public void SaveAs(string path, PpSaveAsFileType type, MsoTriState embedFonts)
        {
            CopyTo(path);
        }

        public void ExportAsFixedFormat(string path, PpFixedFormatType type)
        {
            CopyTo(path);
        }

        public void Close()
        {
            End();
        }
    }
}
