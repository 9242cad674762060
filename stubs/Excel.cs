// Plain stand-in for Excel's COM interop assembly (Excel needs Windows): workbooks live in memory.
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Excel
{
  public class ApplicationClass
  {
    public bool Visible { get; set; }
    public Workbooks Workbooks { get; } = new Workbooks();
    public ApplicationClass Application => this;

    public void Quit()
    {
    }
  }

  public class Workbooks
  {
    private List<Workbook> m_list = new List<Workbook>();

    /// <summary>
    /// Opens no file: the stub only records the full path and builds one empty in-memory sheet,
    /// where Excel reads the file from disk.
    /// </summary>
    public Workbook Open(string sFileName)
    {
      Workbook workbook = null;
      workbook = new Workbook(Path.GetFullPath(sFileName));
      this.m_list.Add(workbook);
      return workbook;
    }

    public void Close()
    {
      foreach (Workbook workbook in this.m_list)
      {
        workbook.Close(false, null, null);
      }
    }
  }

  public class Workbook
  {
    public string FullName { get; }
    public Sheets Worksheets { get; } = new Sheets();

    public Workbook(string sFullName)
    {
      this.FullName = sFullName;
      this.Worksheets.Add(new Worksheet());
    }

    public void Close(object saveChanges, object fileName, object routeWorkbook)
    {
      this.Worksheets[0].m_bClosed = true;
    }
  }

  /// <summary>
  /// Indexed from 0 here, unlike Excel's Sheets collection, which is 1-based.
  /// </summary>
  public class Sheets : List<Worksheet>
  {
  }

  public class Worksheet
  {
    internal bool m_bClosed;
    private Dictionary<string, Range> m_cells = new Dictionary<string, Range>();

    public Range get_Range(object cell1, object cell2)
    {
      string sKey = null;
      if (this.m_bClosed)
      {
        throw new COMException("The workbook is closed.");
      }
      sKey = cell1.ToString().ToUpper();
      this.m_cells.TryAdd(sKey, new Range());
      return this.m_cells[sKey];
    }
  }

  public class Range
  {
    public object Value2 { get; set; }
  }
}

// Off Windows, COM's Marshal.ReleaseComObject throws; the stand-in objects hold no COM reference.
internal static class Marshal
{
  public static int ReleaseComObject(object o)
  {
    return 0;
  }
}
