// Replacement of the framework's data access (Shared.Tools): the server's database is PostgreSQL here, reached
// with Npgsql at the connection that SERVER_URL names; the code's T-SQL is adapted by TSql.
using System;
using System.Data;
using Npgsql;

namespace Shared
{
    public partial class Tools
    {
        #region "Data access"

        /// <summary>Name of the native database, handed back to GetData and ExecuteSQL.</summary>
        public string Native = "NATIVE";

        internal NpgsqlConnection OpenConnection()
        {
            NpgsqlConnection oCon = new NpgsqlConnection(ServerURL);
            oCon.Open();
            return oCon;
        }

        /// <summary>
        /// Runs each item "name,SQL" (name "*" = default name) and adds one table per item, in order, to roDs.
        /// Keeps the signed-in session alive (KeepSessionAlive). 1 on success, -1 with the message on failure.
        /// </summary>
        public int GetData(string vsTargetDB, string[] vsSQL, ref DataSet roDs, ref string rsErr)
        {
            try
            {
                if (roDs == null) roDs = new DataSet();
                using (NpgsqlConnection oCon = OpenConnection())
                {
                    KeepSessionAlive(oCon);
                    for (int i = 0; i < vsSQL.Length; i++)
                    {
                        if (vsSQL[i] == null) continue;
                        int iComma = vsSQL[i].IndexOf(',');
                        string sName = vsSQL[i].Substring(0, iComma).Trim();
                        string sSql = vsSQL[i].Substring(iComma + 1);
                        if (sName == "*") sName = "Table" + (i == 0 ? "" : i.ToString());
                        string sCondition = null, sBody = null;
                        if (TSql.SplitIfExists(sSql, ref sCondition, ref sBody))
                        {
                            // SQL Server returns no result set when the condition is false.
                            using (NpgsqlCommand oCmd = new NpgsqlCommand(TSql.Adapt(sCondition), oCon))
                                if (!(bool)oCmd.ExecuteScalar()) continue;
                            sSql = sBody;
                        }
                        DataTable oDt = roDs.Tables.Contains(sName) ? roDs.Tables[sName] : roDs.Tables.Add(sName);
                        using (NpgsqlDataAdapter oDa = new NpgsqlDataAdapter(TSql.Adapt(sSql), oCon))
                            oDa.Fill(oDt);
                        foreach (DataColumn oCol in oDt.Columns) oCol.ColumnName = oCol.ColumnName.ToUpperInvariant();
                    }
                }
                return 1;
            }
            catch (Exception eX)
            {
                rsErr = Message(eX);
                return -1;
            }
        }

        /// <summary>Runs the statements in one transaction; rsResults holds each one's row count. 1 or -1.</summary>
        public int ExecuteSQL(string vsTargetDB, string[] vsSQL, ref string[] rsResults, ref string rsErr)
        {
            try
            {
                rsResults = new string[vsSQL.Length];
                using (NpgsqlConnection oCon = OpenConnection())
                using (NpgsqlTransaction oTrn = oCon.BeginTransaction())
                {
                    for (int i = 0; i < vsSQL.Length; i++)
                    {
                        if (string.IsNullOrWhiteSpace(vsSQL[i])) continue;
                        using (NpgsqlCommand oCmd = new NpgsqlCommand(TSql.Adapt(vsSQL[i]), oCon, oTrn))
                            rsResults[i] = oCmd.ExecuteNonQuery().ToString();
                    }
                    oTrn.Commit();
                }
                return 1;
            }
            catch (Exception eX)
            {
                rsErr = Message(eX);
                return -1;
            }
        }

        /// <summary>The first column of the first row ("" when there is none). 1 or -1.</summary>
        public int GetFieldValue(string vsSQL, ref string rsValue, ref string rsErr)
        {
            try
            {
                using (NpgsqlConnection oCon = OpenConnection())
                using (NpgsqlCommand oCmd = new NpgsqlCommand(TSql.Adapt(vsSQL), oCon))
                {
                    object oVal = oCmd.ExecuteScalar();
                    rsValue = oVal == null || oVal == DBNull.Value ? "" : oVal.ToString();
                }
                return 1;
            }
            catch (Exception eX)
            {
                rsErr = Message(eX);
                return -1;
            }
        }

        /// <summary>Takes the next id of counter column vsField of the one-row table vsTable, and moves it on.</summary>
        public int GetNextID(string vsField, string vsTable, ref int riNextID, ref string rsErr)
        {
            try
            {
                using (NpgsqlConnection oCon = OpenConnection())
                using (NpgsqlCommand oCmd = new NpgsqlCommand(string.Format("UPDATE {1} SET {0} = {0} + 1 RETURNING {0} - 1", vsField, vsTable), oCon))
                {
                    object oVal = oCmd.ExecuteScalar();
                    if (oVal == null) throw new ApplicationException("Counter " + vsField + " is missing in " + vsTable);
                    riNextID = Convert.ToInt32(oVal);
                }
                return 1;
            }
            catch (Exception eX)
            {
                rsErr = Message(eX);
                return -1;
            }
        }

        /// <summary>The server's date and time, "yyyy/MM/dd HH:mm:ss".</summary>
        public int GetDate(ref string rsDate, ref string rsErr)
        {
            string sDate = "";
            if (GetFieldValue("SELECT TO_CHAR(LOCALTIMESTAMP, 'YYYY/MM/DD HH24:MI:SS')", ref sDate, ref rsErr) != 1) return -1;
            rsDate = sDate;
            return 1;
        }

        /// <summary>The value made safe inside a '...' literal.</summary>
        public string CompileSQL(string vsValue)
        {
            return vsValue == null ? "" : vsValue.Replace("'", "''");
        }

        // SQL Server's wording for a duplicate key, which the callers match.
        private static string Message(Exception eX)
        {
            PostgresException oPg = eX as PostgresException;
            if (oPg != null && oPg.SqlState == "23505")
                return string.Format("Violation of UNIQUE KEY constraint '{0}'. Cannot insert duplicate key in object 'dbo.{1}'.The statement has been terminated.", oPg.ConstraintName.ToUpperInvariant(), oPg.TableName.ToUpperInvariant());
            return eX.Message;
        }

        #endregion
    }
}
