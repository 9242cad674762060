/*
 * Writes args[2] into cell args[1] of workbook args[0], shows Excel, prints whether it runs, then
 * terminates it.
 */
#:project ../src/Excel71.csproj
Excel excel = Excel.GetInstance();
excel.OpenSpreadsheet(args[0]).Write(args[1], args[2]);
excel.SetVisible(true);
Console.WriteLine(excel.IsRunning());
excel.Terminate();
