// Part of the replacement of the framework's data access: SQL written for the replacements themselves (not the
// code's T-SQL), run on the server's database with its values as parameters @p0, @p1, ... in order. Every
// replacement runs its own SQL through this class.
using System;
using System.Data;
using Npgsql;

namespace Shared
{
    internal static class ServerSql
    {
        /// <summary>The rows of the query; column names upper-cased as GetData gives them.</summary>
        internal static DataTable Table(Tools oTools, string vsSql, params object[] voValues)
        {
            DataTable oDt = new DataTable();
            using (NpgsqlConnection oCon = oTools.OpenConnection())
            using (NpgsqlDataAdapter oDa = new NpgsqlDataAdapter(Command(oCon, null, vsSql, voValues)))
                oDa.Fill(oDt);
            foreach (DataColumn oCol in oDt.Columns) oCol.ColumnName = oCol.ColumnName.ToUpperInvariant();
            return oDt;
        }

        /// <summary>The first column of the first row, null when there is none.</summary>
        internal static object Scalar(Tools oTools, string vsSql, params object[] voValues)
        {
            using (NpgsqlConnection oCon = oTools.OpenConnection())
            {
                object oVal = Command(oCon, null, vsSql, voValues).ExecuteScalar();
                return oVal == DBNull.Value ? null : oVal;
            }
        }

        /// <summary>Runs the statement; the number of rows it touched.</summary>
        internal static int Execute(Tools oTools, string vsSql, params object[] voValues)
        {
            using (NpgsqlConnection oCon = oTools.OpenConnection())
                return Command(oCon, null, vsSql, voValues).ExecuteNonQuery();
        }

        /// <summary>The statement on an open connection, in oTrn when given (several statements in one transaction).</summary>
        internal static NpgsqlCommand Command(NpgsqlConnection oCon, NpgsqlTransaction oTrn, string vsSql, params object[] voValues)
        {
            NpgsqlCommand oCmd = new NpgsqlCommand(vsSql, oCon, oTrn);
            for (int i = 0; i < voValues.Length; i++) oCmd.Parameters.AddWithValue("p" + i, voValues[i] ?? DBNull.Value);
            return oCmd;
        }
    }
}
