// Replacement of the framework's AppLink namespace: the late-bound link to a running Excel (WrenchExcelLink).
// Only the members GarraVo calls; a later issue gives their work.
using System;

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
            throw new NotImplementedException();
        }

        /// <summary>Adds viCount sheets to moActiveBook and sets moActiveSheet. -1 = failure.</summary>
        public int AddNewWorkSheet(int viCount, ref string rsErr)
        {
            throw new NotImplementedException();
        }

        /// <summary>The saved full path of the active workbook.</summary>
        public int GetPath(ref string rsFullPath, ref string rsErr)
        {
            throw new NotImplementedException();
        }
        #endregion
    }
}
