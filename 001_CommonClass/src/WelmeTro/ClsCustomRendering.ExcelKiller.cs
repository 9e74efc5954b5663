/*
 * Ends the Excel process behind an interop Application by resolving its main window handle to a
 * process id, then killing the running "Excel" process with that id.
 */
using System;
using Microsoft.Office.Interop.Excel;
using WelmeTro;
namespace WelmeTro
{
    public partial class ClsCustomRendering
    {
        void ExcelKiller(Microsoft.Office.Interop.Excel.Application eobj)
        {
            uint processID;

            // The Win32 call writes the id of the process owning the window; that id alone picks
            // which Excel instance dies.
            GetWindowThreadProcessId(new IntPtr(eobj.Application.Hwnd), out processID);

            foreach (System.Diagnostics.Process p in System.Diagnostics.Process.GetProcessesByName("Excel"))
            {
                if (p.Id == processID)
                {
                    p.Kill();
                }
            }
        }
    }
}
