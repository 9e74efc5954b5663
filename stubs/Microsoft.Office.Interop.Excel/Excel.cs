// Stand-in for Excel's interop assembly: Excel is a host program that is not here, so these are
// only the members the code calls, handing the workbook work to ClosedXML. There is no window and
// no process. Application and Workbook are COM-shaped classes (their members are extension members
// below) so that Marshal.IsComObject/ReleaseComObject accept them under Mono as they do Excel's.
using System;
using System.Collections;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using ClosedXML.Excel;

namespace Microsoft.Office.Interop.Excel
{
    public enum XlPlatform { xlWindows = 3 }
    public enum XlSaveAsAccessMode { xlNoChange = 1 }

    [ComImport, Guid("e65e73ca-94d1-458d-819c-b54dbc566a3a")]
    public interface _Application
    {
    }

    [ComImport, Guid("eb64f27d-d902-4445-b929-a37c8c2c5881")]
    public class Application : _Application
    {
    }

    [ComImport, Guid("b0a2871d-d8a4-4674-a13a-7947dda8b170")]
    public class Workbook
    {
    }

    public static class ExcelMembers
    {
        private static readonly ConditionalWeakTable<Workbook, XLWorkbook> books = new ConditionalWeakTable<Workbook, XLWorkbook>();

        // Mono makes a COM-shaped object through the creation callback its ExtensibleClassFactory
        // holds for the type (RegisterObjectCreationCallback can only register from a class
        // constructor, which these classes cannot have). Each object gets an IUnknown of its own,
        // which ReleaseComObject releases.
        [ModuleInitializer]
        internal static void RegisterCreation()
        {
            Hashtable callbacks = typeof(ExtensibleClassFactory).GetField("hashtable", BindingFlags.NonPublic | BindingFlags.Static)?.GetValue(null) as Hashtable;
            if (callbacks != null)
            {
                ObjectCreationDelegate create = outer => Marshal.GetIUnknownForObject(new object());
                callbacks[typeof(Application)] = create;
                callbacks[typeof(Workbook)] = create;
            }
        }

        internal static Workbook Wrap(XLWorkbook book)
        {
            Workbook workbook = new Workbook();
            books.Add(workbook, book);
            return workbook;
        }

        private static XLWorkbook Book(Workbook workbook)
        {
            XLWorkbook book;
            if (!books.TryGetValue(workbook, out book))
            {
                throw new InvalidComObjectException("The workbook is closed.");
            }
            return book;
        }

        extension(_Application application)
        {
            public Application Application => (Application)application;
        }

        extension(Application application)
        {
            public int Hwnd => 0;

            public Workbooks Workbooks => new Workbooks();

            // There is no process to end.
            public void Quit()
            {
            }
        }

        extension(Workbook workbook)
        {
            public Sheets Sheets => new Sheets(Book(workbook));

            public void SaveAs(object Filename, object FileFormat, object Password, object WriteResPassword, object ReadOnlyRecommended, object CreateBackup, XlSaveAsAccessMode AccessMode, object ConflictResolution, object AddToMru, object TextCodepage, object TextVisualLayout, object Local)
            {
                Book(workbook).SaveAs((string)Filename);
            }

            public void Close(object SaveChanges, object Filename, object RouteWorkbook)
            {
                Book(workbook).Dispose();
                books.Remove(workbook);
            }
        }
    }

    public class Workbooks
    {
        public Workbook Open(string Filename, object UpdateLinks, object ReadOnly, object Format, object Password, object WriteResPassword, object IgnoreReadOnlyRecommended, object Origin, object Delimiter, object Editable, object Notify, object Converter, object AddToMru, object Local, object CorruptLoad)
        {
            return ExcelMembers.Wrap(new XLWorkbook(Filename));
        }
    }

    public class Sheets
    {
        private readonly XLWorkbook book;

        internal Sheets(XLWorkbook book)
        {
            this.book = book;
        }

        public object this[object Index] => new Worksheet(book.Worksheet((string)Index));
    }

    public class Worksheet
    {
        private readonly IXLWorksheet sheet;

        public Worksheet()
        {
        }

        internal Worksheet(IXLWorksheet sheet)
        {
            this.sheet = sheet;
        }

        public void Activate()
        {
            sheet.SetTabActive();
        }

        public Range Range => new Range(sheet, null);
    }

    public class Range
    {
        private readonly IXLWorksheet sheet;
        private readonly IXLRange range;

        internal Range(IXLWorksheet sheet, IXLRange range)
        {
            this.sheet = sheet;
            this.range = range;
        }

        // Either corner may come first, as in Excel.
        public Range this[object Cell1, object Cell2]
        {
            get
            {
                IXLAddress first = sheet.Cell((string)Cell1).Address, last = sheet.Cell((string)Cell2).Address;
                return new Range(sheet, sheet.Range(Math.Min(first.RowNumber, last.RowNumber), Math.Min(first.ColumnNumber, last.ColumnNumber),
                    Math.Max(first.RowNumber, last.RowNumber), Math.Max(first.ColumnNumber, last.ColumnNumber)));
            }
        }

        // A 2-D array fills the range from its top-left cell as far as both reach; any other value
        // goes into every cell of the range.
        public object Value2
        {
            set
            {
                Array values = value as Array;
                foreach (IXLCell cell in range.Cells(false))
                {
                    int row = cell.Address.RowNumber - range.RangeAddress.FirstAddress.RowNumber, column = cell.Address.ColumnNumber - range.RangeAddress.FirstAddress.ColumnNumber;
                    if (values == null || values.Rank != 2)
                    {
                        cell.Value = ToCellValue(value);
                    }
                    else if (row < values.GetLength(0) && column < values.GetLength(1))
                    {
                        cell.Value = ToCellValue(values.GetValue(row, column));
                    }
                }
            }
        }

        private static XLCellValue ToCellValue(object value)
        {
            switch (value)
            {
                case null:
                    return Blank.Value;
                case string text:
                    return text;
                default:
                    return Convert.ToDouble(value);
            }
        }
    }
}

namespace System.Runtime.CompilerServices
{
    [AttributeUsage(AttributeTargets.Method)]
    internal sealed class ModuleInitializerAttribute : Attribute
    {
    }
}
