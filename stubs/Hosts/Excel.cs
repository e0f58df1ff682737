// Stand-in for the Excel host: a plain object in place of the Excel application object that the add-in hands
// to cMsExcelWord.Import/Export. It has the members reached by late binding (InvokeMember), under Excel's names:
// Application.ActiveWorkbook and Workbooks.Add(); Workbook.ActiveSheet, Worksheets.Add(), FullName, Path, Name.
// No spreadsheet is read or written.
using System.Collections.Generic;
using System.Linq;

namespace Hosts
{
    #region ExcelApplication

    /// <summary>The Excel application object: its open workbooks and the active one.</summary>
    public class ExcelApplication
    {
        /// <summary>null: no workbook open; "": one unsaved workbook; a path: one workbook saved at that path.
        /// An open workbook has one sheet.</summary>
        public ExcelApplication(string vsFullName = null)
        {
            Workbooks = new ExcelWorkbooks(this);
            if (vsFullName == null) return;
            ExcelWorkbook oBook = Workbooks.Add();
            if (vsFullName != "") oBook.SavedAs(vsFullName);
            oBook.Worksheets.Add();
        }

        public ExcelWorkbooks Workbooks { get; }
        public ExcelWorkbook ActiveWorkbook { get; internal set; }

        public override string ToString()
        {
            return "Excel [" + string.Join(", ", Workbooks.Items) + "], active " + (ActiveWorkbook?.Name ?? "none");
        }
    }

    /// <summary>Application.Workbooks: Add() opens a new, unsaved workbook without sheets and makes it active.</summary>
    public class ExcelWorkbooks
    {
        private readonly ExcelApplication oApp;
        internal readonly List<ExcelWorkbook> Items = new List<ExcelWorkbook>();

        internal ExcelWorkbooks(ExcelApplication voApp) { oApp = voApp; }

        public int Count => Items.Count;

        public ExcelWorkbook Add()
        {
            ExcelWorkbook oBook = new ExcelWorkbook("Book" + (Items.Count + 1));
            Items.Add(oBook);
            oApp.ActiveWorkbook = oBook;
            return oBook;
        }
    }

    #endregion ExcelApplication

    #region ExcelWorkbook

    /// <summary>A workbook: Path is "" and FullName its name until it has been saved.</summary>
    public class ExcelWorkbook
    {
        internal ExcelWorkbook(string vsName)
        {
            Name = vsName;
            FullName = vsName;
            Path = "";
            Worksheets = new ExcelSheets(this);
        }

        public string Name { get; private set; }
        public string FullName { get; private set; }
        public string Path { get; private set; }
        public ExcelSheets Worksheets { get; }
        public ExcelWorksheet ActiveSheet { get; internal set; }

        internal void SavedAs(string vsFullName)
        {
            FullName = vsFullName;
            Name = System.IO.Path.GetFileName(vsFullName);
            Path = System.IO.Path.GetDirectoryName(vsFullName);
        }

        public override string ToString()
        {
            return FullName + " [" + string.Join(", ", Worksheets.Items.Select(o => o.Name)) + "]";
        }
    }

    /// <summary>Workbook.Worksheets: Add() adds a sheet and makes it active.</summary>
    public class ExcelSheets
    {
        private readonly ExcelWorkbook oBook;
        internal readonly List<ExcelWorksheet> Items = new List<ExcelWorksheet>();

        internal ExcelSheets(ExcelWorkbook voBook) { oBook = voBook; }

        public int Count => Items.Count;

        public ExcelWorksheet Add()
        {
            ExcelWorksheet oSheet = new ExcelWorksheet { Name = "Sheet" + (Items.Count + 1) };
            Items.Add(oSheet);
            oBook.ActiveSheet = oSheet;
            return oSheet;
        }
    }

    public class ExcelWorksheet
    {
        public string Name { get; internal set; }

        public override string ToString() { return Name; }
    }

    #endregion ExcelWorkbook
}
