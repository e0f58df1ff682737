// Replacement of the framework's AppLink namespace: the late-bound link to a running Excel (WrenchExcelLink).
// Only the members GarraVo calls. Every member works through InvokeMember on the object handed in, under
// Excel's own names (Workbooks.Add, Worksheets.Add, Path, FullName), so the real Excel COM object and the
// stand-in of stubs/Hosts both serve.
using System;
using System.Reflection;

namespace AppLink
{
    public class WrenchExcelLink
    {
        #region Properties
        public object moExcelApp { get; set; }
        public object moActiveBook { get; set; }
        public object moActiveSheet { get; set; }
        #endregion

        #region Workbooks
        /// <summary>Adds a workbook and sets moActiveBook. -1 = failure.</summary>
        public int AddNewWorkBook(ref string rsErr)
        {
            try
            {
                moActiveBook = Invoke(Invoke(moExcelApp, "Workbooks", BindingFlags.GetProperty), "Add", BindingFlags.InvokeMethod);
                return 1;
            }
            catch (Exception ex)
            {
                rsErr = "Failed to add a workbook. " + ex.Message;
                return -1;
            }
        }

        /// <summary>Adds viCount sheets to moActiveBook and sets moActiveSheet. -1 = failure.</summary>
        public int AddNewWorkSheet(int viCount, ref string rsErr)
        {
            try
            {
                object oSheets = Invoke(moActiveBook, "Worksheets", BindingFlags.GetProperty);
                for (int i = 0; i < viCount; i++)
                {
                    moActiveSheet = Invoke(oSheets, "Add", BindingFlags.InvokeMethod);
                }
                return 1;
            }
            catch (Exception ex)
            {
                rsErr = "Failed to add a worksheet. " + ex.Message;
                return -1;
            }
        }

        /// <summary>The saved full path of the active workbook. -1 = failure or not saved yet (Path is empty).</summary>
        public int GetPath(ref string rsFullPath, ref string rsErr)
        {
            try
            {
                rsFullPath = string.Empty;
                if (Convert.ToString(Invoke(moActiveBook, "Path", BindingFlags.GetProperty)) == string.Empty)
                {
                    rsErr = "The workbook has not been saved.";
                    return -1;
                }
                rsFullPath = Convert.ToString(Invoke(moActiveBook, "FullName", BindingFlags.GetProperty));
                return 1;
            }
            catch (Exception ex)
            {
                rsErr = "Failed to read the workbook's path. " + ex.Message;
                return -1;
            }
        }

        /// <summary>Late-bound get or call of a member without arguments; a null object fails.</summary>
        private static object Invoke(object voTarget, string vsMember, BindingFlags veFlags)
        {
            if (voTarget == null) throw new ArgumentNullException(vsMember, "No Excel object to read " + vsMember + " from.");
            return voTarget.GetType().InvokeMember(vsMember, veFlags, null, voTarget, null);
        }
        #endregion
    }
}
