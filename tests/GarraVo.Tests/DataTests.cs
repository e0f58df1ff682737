/*
 * Runs Tools' data calls against the server at Server.ConnectionString. GetData turns "name,SQL"
 * items into named DataSet tables. Failures return -1 with the server's message in the error
 * string. ExecuteSQL's statements commit or fail together. T-SQL forms give SQL Server's results,
 * and GetNextID advances a counter.
 */
using System;
using System.Data;
using Shared;
using Xunit;

namespace GarraVo.Tests
{
    /// <summary>The rules of Tools.GetData / ExecuteSQL / GetNextID that every job's SQL rests on.</summary>
    public class DataTests
    {
        /// <summary>
        /// Each fact builds its own Tools, but all of them use the same database.
        /// </summary>
        private static Tools Connected()
        {
            return new Tools { ServerURL = Server.ConnectionString };
        }

        [Fact]
        public void GetDataGivesOneNamedTablePerItem()
        {
            Tools oTools = Connected();
            DataSet oDs = null;
            string sErr = "";
            // The null item gives no table, so three items make two tables. The name " USERS " is
            // trimmed, and a query with no rows still has its columns.
            Assert.Equal(1, oTools.GetData(oTools.Native, new[] { "*,SELECT 1 AS a", null, " USERS , SELECT LOGIN_NAME FROM USER_MSTR WHERE 1 = 0" }, ref oDs, ref sErr));
            Assert.Equal(2, oDs.Tables.Count);
            Assert.Equal("A", oDs.Tables[0].Columns[0].ColumnName);
            Assert.Equal("USERS", oDs.Tables[1].TableName);
            Assert.Empty(oDs.Tables[1].Rows);
            Assert.Equal("LOGIN_NAME", oDs.Tables[1].Columns[0].ColumnName);
        }

        [Fact]
        public void FailuresReturnMinusOneWithTheMessage()
        {
            Tools oTools = Connected();
            DataSet oDs = null;
            string sErr = "";
            string[] asOut = null;
            Assert.Equal(-1, oTools.GetData(oTools.Native, new[] { "*,SELECT * FROM NO_SUCH_TABLE" }, ref oDs, ref sErr));
            // Only a lower-case substring of the message is checked.
            Assert.Contains("no_such_table", sErr);
            // One transaction: the first insert is undone when the second fails.
            Assert.Equal(-1, oTools.ExecuteSQL(oTools.Native, new[] { "INSERT INTO USER_MSTR (USER_ID, LOGIN_NAME) VALUES (991, N'tx_user')", "INSERT INTO USER_MSTR (USER_ID, LOGIN_NAME) VALUES (991, N'tx_user2')" }, ref asOut, ref sErr));
            // Both inserts use USER_ID 991, so the second breaks the unique key, and sErr must
            // hold exactly this message.
            Assert.Equal("Violation of UNIQUE KEY constraint 'USER_MSTR_USER_ID_KEY'. Cannot insert duplicate key in object 'dbo.USER_MSTR'.The statement has been terminated.", sErr);
            // No row for 991 shows that the first insert, which was valid by itself, was undone
            // with the failing one.
            Assert.Null(Server.Sql("SELECT LOGIN_NAME FROM USER_MSTR WHERE USER_ID = 991"));
        }

        [Fact]
        public void TSqlConstructsAreAdapted()
        {
            Tools oTools = Connected();
            DataSet oDs = null;
            string sErr = "";
            string[] asSql =
            {
                "*,SELECT TOP 1 N'O''Neil' + ' ' + LOGIN_NAME AS NAME, ISNULL(XREF_GENO_KEY, '') AS GENO, CONVERT(VARCHAR, USER_ID) AS ID FROM dbo.USER_MSTR WHERE LOGIN_NAME = N'ADMIN' ORDER BY USER_ID",
                "*,SELECT U.LOGIN_NAME, S.N AS [TO] FROM USER_MSTR U OUTER APPLY (SELECT TOP 1 USER_ID AS N FROM USER_MSTR X WHERE X.USER_ID > U.USER_ID ORDER BY USER_ID) S WHERE U.LOGIN_NAME = 'admin'",
                "*,SELECT STUFF((SELECT (',' + LOGIN_NAME) FROM USER_MSTR WHERE LOGIN_NAME = 'admin' ORDER BY LOGIN_NAME FOR XML PATH ('')), 1, 1, '') AS LIST",
                "*,WITH T (N) AS (SELECT 1 UNION ALL SELECT N + 1 FROM T WHERE N < 3) SELECT COUNT(*) AS C, CONVERT(DATETIME, CONVERT(VARCHAR, GETDATE(), 106)) AS D FROM T",
                "*,SELECT 1 AS HIT WHERE 'C:\\P1\\a.dwg' LIKE N'%\\P1\\a.dwg'",
                "*,IF EXISTS(SELECT 1 FROM USER_MSTR WHERE LOGIN_NAME = 'admin') BEGIN SELECT 2 AS YES END",
                "*,IF EXISTS(SELECT 1 FROM USER_MSTR WHERE 1 = 0) BEGIN SELECT 3 AS NO END",
                "*,GET_CUSTOM_CHAR_DETAILS -1, 0, N'admin'"
            };
            // Each item tests one construct: doubled quotes, ISNULL, CONVERT, OUTER APPLY with a
            // bracketed alias, STUFF over FOR XML PATH, a recursive CTE, LIKE with backslashes, IF
            // EXISTS and a bare procedure call.
            Assert.Equal(1, oTools.GetData(oTools.Native, asSql, ref oDs, ref sErr));
            Assert.Equal("O'Neil admin", oDs.Tables[0].Rows[0]["NAME"]);
            Assert.Equal("", oDs.Tables[0].Rows[0]["GENO"]);
            Assert.Equal("1", oDs.Tables[0].Rows[0]["ID"]);
            Assert.True(oDs.Tables[1].Columns.Contains("TO"));
            Assert.Equal("admin", oDs.Tables[2].Rows[0]["LIST"]);
            // The CTE yields N = 1, 2, 3, so C is 3 and is read as a long. D drops the time from
            // GETDATE.
            Assert.Equal(3L, oDs.Tables[3].Rows[0]["C"]);
            Assert.Equal(DateTime.Today, oDs.Tables[3].Rows[0]["D"]);
            Assert.Single(oDs.Tables[4].Rows);
            Assert.Equal(2, oDs.Tables[5].Rows[0]["YES"]);
            // A false IF EXISTS gives no result set, as on SQL Server; the procedure call is the next table.
            Assert.Equal(7, oDs.Tables.Count);
            // The procedure call is the eighth item but only the seventh table, because the false
            // IF EXISTS added none.
            Assert.True(oDs.Tables[6].Columns.Contains("OBJECT_ID"));
        }

        [Fact]
        public void NextIdMovesTheCounterOn()
        {
            Tools oTools = Connected();
            int iFirst = 0, iSecond = 0;
            string sErr = "";
            Assert.Equal(1, oTools.GetNextID("NEXT_REVIT_SYNC_ALERT_ID", "SYS_COUNTERS", ref iFirst, ref sErr));
            Assert.Equal(1, oTools.GetNextID("NEXT_REVIT_SYNC_ALERT_ID", "SYS_COUNTERS", ref iSecond, ref sErr));
            // Back-to-back calls on one counter must give consecutive values, for example 41 then
            // 42.
            Assert.Equal(iFirst + 1, iSecond);
        }
    }
}
