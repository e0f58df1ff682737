// Replacement of the framework's data access (Shared.Tools): the server's database is PostgreSQL here.
using System;
using System.Data;

namespace Shared
{
    public partial class Tools
    {
        #region "Data access"

        /// <summary>Name of the native database, handed back to GetData and ExecuteSQL.</summary>
        public string Native = "NATIVE";

        public int GetData(string vsTargetDB, string[] vsSQL, ref DataSet roDs, ref string rsErr) { throw new NotImplementedException(); }

        public int ExecuteSQL(string vsTargetDB, string[] vsSQL, ref string[] rsResults, ref string rsErr) { throw new NotImplementedException(); }

        public int GetFieldValue(string vsSQL, ref string rsValue, ref string rsErr) { throw new NotImplementedException(); }

        public int GetNextID(string vsField, string vsTable, ref int riNextID, ref string rsErr) { throw new NotImplementedException(); }

        public int GetDate(ref string rsDate, ref string rsErr) { throw new NotImplementedException(); }

        public string CompileSQL(string vsValue) { throw new NotImplementedException(); }

        #endregion
    }
}
