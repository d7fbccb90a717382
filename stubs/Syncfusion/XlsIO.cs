// Stand-in for Syncfusion.XlsIO: workbooks kept in ClosedXML, which writes the .xlsx.
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using ClosedXML.Excel;

namespace Syncfusion.XlsIO
{
    public enum ExcelVersion
    {
        Excel97to2003,
        Excel2007,
        Excel2010,
        Excel2013,
        Excel2016,
        Xlsx
    }

    public class ExcelEngine : IDisposable
    {
        public IApplication Excel { get; } = new ExcelApplication();

        public void Dispose()
        {
            ((ExcelApplication)Excel).CloseAll();
        }
    }

    public interface IApplication
    {
        ExcelVersion DefaultVersion { get; set; }

        IWorkbooks Workbooks { get; }
    }

    public interface IWorkbooks
    {
        IWorkbook Create(int numberOfSheets);
    }

    public interface IWorkbook
    {
        IWorksheets Worksheets { get; }

        void SaveAs(Stream stream);

        void Close();
    }

    public interface IWorksheets
    {
        IWorksheet this[int index] { get; }
    }

    public interface IWorksheet
    {
        IRange UsedRange { get; }

        int ImportData(IEnumerable arrObject, int firstRow, int firstColumn, bool includeHeader);
    }

    public interface IRange
    {
        void AutofitColumns();
    }

    class ExcelApplication : IApplication, IWorkbooks
    {
        readonly System.Collections.Generic.List<Workbook> _open = new System.Collections.Generic.List<Workbook>();

        public ExcelVersion DefaultVersion { get; set; } = ExcelVersion.Excel2013;

        public IWorkbooks Workbooks => this;

        public IWorkbook Create(int numberOfSheets)
        {
            var workbook = new Workbook(numberOfSheets);
            _open.Add(workbook);
            return workbook;
        }

        public void CloseAll()
        {
            _open.ForEach(w => w.Close());
            _open.Clear();
        }
    }

    class Workbook : IWorkbook, IWorksheets
    {
        readonly XLWorkbook _book = new XLWorkbook();
        readonly System.Collections.Generic.List<Worksheet> _sheets;

        public Workbook(int numberOfSheets)
        {
            _sheets = Enumerable.Range(1, Math.Max(1, numberOfSheets)).Select(i => new Worksheet(_book.Worksheets.Add("Sheet" + i))).ToList();
        }

        public IWorksheets Worksheets => this;

        public IWorksheet this[int index] => _sheets[index];

        public void SaveAs(Stream stream)
        {
            _book.SaveAs(stream);
        }

        public void Close()
        {
            _book.Dispose();
        }
    }

    class Worksheet : IWorksheet, IRange
    {
        readonly IXLWorksheet _sheet;

        public Worksheet(IXLWorksheet sheet)
        {
            _sheet = sheet;
        }

        public IRange UsedRange => this;

        // one row per object, one column per public property (in declaration order); the header holds the property names
        public int ImportData(IEnumerable arrObject, int firstRow, int firstColumn, bool includeHeader)
        {
            var items = arrObject.Cast<object>().ToList();
            var type = items.FirstOrDefault(i => i != null)?.GetType();
            if (type == null)
            {
                return 0;
            }
            var properties = type.GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(p => p.CanRead && p.GetIndexParameters().Length == 0).ToList();
            var row = firstRow;
            if (includeHeader)
            {
                for (var c = 0; c < properties.Count; c++)
                {
                    _sheet.Cell(row, firstColumn + c).Value = properties[c].GetCustomAttribute<System.ComponentModel.DisplayNameAttribute>()?.DisplayName ?? properties[c].Name;
                }
                row++;
            }
            foreach (var item in items)
            {
                for (var c = 0; item != null && c < properties.Count; c++)
                {
                    _sheet.Cell(row, firstColumn + c).Value = XLCellValue.FromObject(properties[c].GetValue(item), CultureInfo.InvariantCulture);
                }
                row++;
            }
            return items.Count;
        }

        public void AutofitColumns()
        {
            _sheet.ColumnsUsed().AdjustToContents();
        }
    }
}
