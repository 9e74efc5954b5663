// Build-only shell of the Excel interop types the code names (Excel is a host program not here).
using System;

namespace Microsoft.Office.Interop.Excel
{
    public enum XlPlatform { xlWindows = 3 }
    public enum XlSaveAsAccessMode { xlNoChange = 1 }

    public class _Application
    {
        public Application Application => (Application)this;
    }

    public class Application : _Application
    {
        public int Hwnd => throw new NotImplementedException();
        public Workbooks Workbooks => throw new NotImplementedException();
    }

    public class Workbooks
    {
        public Workbook Open(string Filename, object UpdateLinks, object ReadOnly, object Format, object Password, object WriteResPassword, object IgnoreReadOnlyRecommended, object Origin, object Delimiter, object Editable, object Notify, object Converter, object AddToMru, object Local, object CorruptLoad) => throw new NotImplementedException();
    }

    public class Workbook
    {
        public Sheets Sheets => throw new NotImplementedException();
        public void SaveAs(object Filename, object FileFormat, object Password, object WriteResPassword, object ReadOnlyRecommended, object CreateBackup, XlSaveAsAccessMode AccessMode, object ConflictResolution, object AddToMru, object TextCodepage, object TextVisualLayout, object Local) => throw new NotImplementedException();
        public void Close(object SaveChanges, object Filename, object RouteWorkbook) => throw new NotImplementedException();
    }

    public class Sheets
    {
        public object this[object Index] => throw new NotImplementedException();
    }

    public class Worksheet
    {
        public void Activate() => throw new NotImplementedException();
        public Range Range => throw new NotImplementedException();
    }

    public class Range
    {
        public Range this[object Cell1, object Cell2] => throw new NotImplementedException();
        public object Value2 { get; set; }
    }
}
