using Microsoft.Office.Interop.Excel;
using System;
using System.Collections;
using System.Runtime.InteropServices;

/// <summary>
/// Wraps one opened workbook and writes string values into its first worksheet; each instance gets
/// a numeric id that Match compares against.
/// </summary>
public class Spreadsheet
{
  public string m_sName;
  private Microsoft.Office.Interop.Excel.Workbook m_workbook;
  private Microsoft.Office.Interop.Excel.Worksheet m_sheet;
  private int m_nId;
  /// <summary>
  /// Shared by all instances; each constructor pre-increments it, so ids start at 1 and every new
  /// instance gets the next number.
  /// </summary>
  private static int m_nCount;

  public Spreadsheet(Microsoft.Office.Interop.Excel.Workbook workbook)
  {
    IEnumerator enumerator = null;
    this.m_workbook = workbook;
    this.m_nId = ++Spreadsheet.m_nCount;
    // Takes only the first worksheet from the enumerator, and Write targets that sheet.
    enumerator = this.m_workbook.Worksheets.GetEnumerator();
    enumerator.MoveNext();
    this.m_sheet = (Microsoft.Office.Interop.Excel.Worksheet) enumerator.Current;
  }

  public void Close()
  {
    // FullName is read before Close so the registry entry can be found; RemoveSpreadsheet
    // uppercases it to match the key OpenSpreadsheet stored.
    Excel.GetInstance().RemoveSpreadsheet(this.m_workbook.FullName);
    // Passing false discards unsaved changes.
    this.m_workbook.Close(false, false, Type.Missing);
    Marshal.ReleaseComObject(this.m_workbook);
  }

  public void Write(string sCellAddress, string sValue)
  {
    Microsoft.Office.Interop.Excel.Range range = null;
    range = this.m_sheet.get_Range(sCellAddress, Type.Missing);
    range.Value2 = sValue;
  }

  /// <summary>
  /// Returns 1 on equal ids, else 0; an instance with id 2 gives 1 for Match(2).
  /// </summary>
  public byte Match(int nId)
  {
    if (this.m_nId == nId)
    {
      return 1;
    }
    return 0;
  }
}

/// <summary>
/// Holds one lazily created Excel application plus a table of open spreadsheets keyed by uppercased
/// full path.
/// </summary>
public class Excel
{
  private static Excel m_instance;
  private Hashtable m_list;
  private ApplicationClass m_appClass;
  
  private Excel()
  {
  }

  /// <summary>
  /// After Terminate clears the instance, the next call starts a fresh application.
  /// </summary>
  public static Excel GetInstance()
  {
    if (Excel.m_instance == null)
    {
      Excel.m_instance = new Excel();
      Excel.m_instance.Initialize();
    }
    return Excel.m_instance;
  }

  public void Initialize()
  {
    this.m_appClass = new ApplicationClass();
    this.m_list = new Hashtable();
  }

  public void Terminate()
  {
    Spreadsheet spreadsheet;
    spreadsheet = null;
    try
    {
      // Iterates a copy because each Close calls RemoveSpreadsheet, which changes m_list during
      // the loop.
      for (IEnumerator enumerator = new ArrayList(this.m_list.Values).GetEnumerator();enumerator.MoveNext();)
      {
      spreadsheet = ((Spreadsheet) enumerator.Current);
      if (spreadsheet != null)
      {
        spreadsheet.Close();
      }
      }
      if (this.m_appClass != null)
      {
      this.m_appClass.Workbooks.Close();
      }
    }
    catch (Exception)
    {
    }
    try
    {
      if (this.m_appClass != null)
      {
      this.m_appClass.Application.Quit();
      Marshal.ReleaseComObject(this.m_appClass);
      }
    }
    catch (Exception)
    {
    }
    this.m_list = null;
    Excel.m_instance = null;
    this.m_appClass = null;
    // Lets remaining COM wrappers finalize and release their references.
    GC.Collect();
    GC.WaitForPendingFinalizers();
  }

  public Spreadsheet OpenSpreadsheet(string sFileName)
  {
    Microsoft.Office.Interop.Excel.Workbook workbook = null;
    Spreadsheet spreadsheet = null;
    workbook = this.m_appClass.Workbooks.Open(sFileName);
    spreadsheet = new Spreadsheet(workbook);
    // Reopening the same path under different letter case replaces the earlier entry.
    this.m_list[workbook.FullName.ToUpper()] = spreadsheet;
    return spreadsheet;
  }

  public void RemoveSpreadsheet(string sKey)
  {
    sKey = sKey.ToUpper();
    this.m_list.Remove(sKey);
  }

  public void SetVisible(bool bVisible)
  {
    this.m_appClass.Visible = bVisible;
  }

  public bool IsRunning()
  {
    bool bRunning = true;
    try
    {
      // Touching Application on a dead COM server throws, which is reported as false.
      bRunning = this.m_appClass.Application != null;
    }
    catch (Exception)
    {
      bRunning = false;
    }
    return bRunning;
  }
}
