using Microsoft.Office.Interop.Excel;
using System.IO;
using System.Runtime.InteropServices;
using Xunit;

public class ExcelTests
{
  [Fact]
  public void WritePutsValueIntoCell()
  {
    Workbook workbook = null;
    workbook = new ApplicationClass().Workbooks.Open(Path.GetTempFileName());
    new Spreadsheet(workbook).Write("b2", "42");
    // The stub keys cells by upper-cased name, so reading "B2" reaches the same Range that was
    // written as "b2".
    Assert.Equal("42", workbook.Worksheets[0].get_Range("B2", null).Value2);
  }

  [Fact]
  public void IsRunningUntilTerminate()
  {
    Excel excel = null;
    excel = Excel.GetInstance();
    Assert.True(excel.IsRunning());
    excel.Terminate();
    Assert.False(excel.IsRunning());
  }

  [Fact]
  public void ClosedSpreadsheetRefusesWrite()
  {
    Excel excel = null;
    Spreadsheet spreadsheet = null;
    excel = Excel.GetInstance();
    spreadsheet = excel.OpenSpreadsheet(Path.GetTempFileName());
    spreadsheet.Close();
    // Close marks the stub's first worksheet closed, and get_Range then throws COMException.
    Assert.Throws<COMException>(() => spreadsheet.Write("A1", "1"));
    excel.Terminate();
  }

  [Fact]
  public void MatchNumbersSpreadsheetsInOrder()
  {
    Excel excel = null;
    Spreadsheet first = null;
    Spreadsheet second = null;
    int nId = 1;
    excel = Excel.GetInstance();
    first = excel.OpenSpreadsheet(Path.GetTempFileName());
    second = excel.OpenSpreadsheet(Path.GetTempFileName());
    // Probes ids upward, capped at 1000, until first.Match is non-zero. The asserts then expect
    // the second spreadsheet at the next id: if first matches 7, second matches 8 and not 7.
    while (nId < 1000 && first.Match(nId) == 0)
    {
      nId++;
    }
    Assert.Equal(1, first.Match(nId));
    Assert.Equal(1, second.Match(nId + 1));
    Assert.Equal(0, second.Match(nId));
    excel.Terminate();
  }

  [Fact]
  public void TerminateClosesEverySpreadsheet()
  {
    Excel excel = null;
    Spreadsheet first = null;
    Spreadsheet second = null;
    excel = Excel.GetInstance();
    first = excel.OpenSpreadsheet(Path.GetTempFileName());
    second = excel.OpenSpreadsheet(Path.GetTempFileName());
    excel.Terminate();
    // Both writes must throw, so Terminate has to close every spreadsheet it opened, not only the
    // last one.
    Assert.Throws<COMException>(() => first.Write("A1", "1"));
    Assert.Throws<COMException>(() => second.Write("A1", "1"));
    Assert.NotSame(excel, Excel.GetInstance());
    // Terminates the fresh instance so none is left running.
    Excel.GetInstance().Terminate();
  }
}
