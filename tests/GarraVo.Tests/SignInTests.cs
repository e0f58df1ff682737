/*
 * Exercises sign-in, session upkeep and sign-out on the cAutoCAD, cMsExcelWord, cRevit and
 * cRevitServer facades, and on the oIShowObj member of their Tools, against the seeded database.
 * Each test starts from a facade that SignedIn returns. It then checks both the in-memory Tools
 * state and the USER_SESSION row, which it reads straight through Server.Sql. Idle ages a session
 * by moving LAST_ACCESS_ON into the past, so the timeout and next-idle tests reach their cases
 * without waiting. Logout and Dialogs capture the result code together with the messages that
 * would have been shown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Shared;
using Xunit;
using static GarraVo.Tests.Setup;

namespace GarraVo.Tests
{
    /// <summary>Sign-in and session jobs of the facades and of cInterfaceImpl (oTools.oIShowObj) on the seeded database.</summary>
    public class SignInTests
    {
        #region Helpers

        /// <summary>LAST_ACCESS_ON of the session, null when it is closed.</summary>
        private static object LastAccess(string vsToken)
        {
            return Server.Sql("SELECT LAST_ACCESS_ON FROM USER_SESSION WHERE TOKEN = '" + vsToken + "'");
        }

        /// <summary>
        /// Moves LAST_ACCESS_ON of the session back by viMinutes from the database's local time,
        /// which fakes idle time. For example, viMinutes = 31 puts it 31 minutes in the past, a
        /// minute beyond the 30-minute window the expiry test relies on.
        /// </summary>
        private static void Idle(string vsToken, int viMinutes)
        {
            Server.Sql("UPDATE USER_SESSION SET LAST_ACCESS_ON = LOCALTIMESTAMP - INTERVAL '" + viMinutes + " minutes' WHERE TOKEN = '" + vsToken + "'");
        }

        /// <summary>Logout of a facade: its result and the message shown.</summary>
        private static int Logout(object voFacade, ref string rsMsg)
        {
            // The Dialogs scope wraps the call so that the messages Logout shows end up in
            // oDlg.Texts.
            using (Dialogs oDlg = new Dialogs())
            {
                // Logout is found by reflection, so one helper serves every facade type that has a
                // public Logout taking a List<string> and returning int. GetMethod looks the
                // method up by name alone, so an overloaded Logout would make it throw an
                // AmbiguousMatchException.
                int iRet = (int)voFacade.GetType().GetMethod("Logout").Invoke(voFacade, new object[] { new List<string>() });
                // Several messages are joined with '|', so comparing the result against one text
                // also proves that only one message was shown.
                rsMsg = string.Join("|", oDlg.Texts);
                return iRet;
            }
        }

        #endregion

        #region cAutoCAD

        [Fact]
        public void AutoCADLoginConnectsAndOpensASession()
        {
            // ServerID 1 and login id "1" are the values of the seeded admin. The GENO_KEY check
            // shows that login also fills the static Tools.oDsGenealogy data set.
            cAutoCAD oCad = SignedIn<cAutoCAD>();
            Assert.Equal(1, ToolsOf(oCad).ServerID);
            Assert.Contains(Tools.oDsGenealogy.Tables[0].Rows.Cast<System.Data.DataRow>(), r => r["GENO_KEY"].ToString() == "3");
            Assert.Equal("admin", ToolsOf(oCad).LoginName);
            Assert.Equal("1", oCad.sLoginId);
            // A non-null LAST_ACCESS_ON proves that a session row was written, not only the
            // in-memory login.
            Assert.NotNull(LastAccess(oCad.sToken));
        }

        [Fact]
        public void AutoCADGetLoginIdTakesTheHostsSession()
        {
            // Two separate sign-ins. The second facade then takes over the host's login id and
            // token, after sServerIdPlugin is set to the host's server 1.
            cAutoCAD oHost = SignedIn<cAutoCAD>();
            cAutoCAD oCad = SignedIn<cAutoCAD>();
            oCad.sServerIdPlugin = 1;
            string sErr = "";
            Assert.Equal(CEnumerator.ReturnCode.Success, oCad.GetLoginId(oHost.sLoginId, oHost.sToken, ref sErr));
            // After the call, the Tools of oCad hold the host's token, so both facades use one
            // session row.
            Assert.Equal(oHost.sToken, ToolsOf(oCad).sToken);
            Assert.Equal("admin", ToolsOf(oCad).LoginName);
        }

        [Fact]
        public void AutoCADUpdateLastAccessKeepsTheSessionAlive()
        {
            cAutoCAD oCad = SignedIn<cAutoCAD>();
            // The session is aged 20 minutes, and UpdateLastAccess must bring LAST_ACCESS_ON back
            // to within the last minute.
            Idle(oCad.sToken, 20);
            string sErr = "";
            Assert.Equal(CEnumerator.ReturnCode.Success, oCad.UpdateLastAccess(ref sErr));
            Assert.True((DateTime)LastAccess(oCad.sToken) > DateTime.Now.AddMinutes(-1));
        }

        [Fact]
        public void AutoCADLogoutClosesTheSession()
        {
            cAutoCAD oCad = SignedIn<cAutoCAD>();
            // The token is kept before Logout so that the closed row can still be looked up
            // afterwards.
            string sToken = oCad.sToken, sMsg = "";
            Assert.Equal(1, Logout(oCad, ref sMsg));
            Assert.Equal("You have been successfully logged out", sMsg);
            Assert.Null(LastAccess(sToken));
            // Concatenating the two fields checks in one assertion that both are empty.
            Assert.Equal("", ToolsOf(oCad).LoginName + ToolsOf(oCad).sLogin_ID);
            // A second Logout on the same facade returns -1 with a different message instead of
            // repeating the success.
            Assert.Equal(-1, Logout(oCad, ref sMsg));
            Assert.Equal("You haven't logged in yet", sMsg);
        }

        #endregion

        #region cMsExcelWord

        [Fact]
        public void ExcelLoginRefusesASecondLogin()
        {
            cMsExcelWord oXl = SignedIn<cMsExcelWord>();
            Assert.Equal("admin", ToolsOf(oXl).LoginName);
            string sName = "";
            using (Dialogs oDlg = new Dialogs())
            {
                // A second Login on a signed-in facade is refused with Failure and exactly one
                // message, and the session is left in place.
                Assert.Equal(CEnumerator.ReturnCode.Failure, oXl.Login(ref sName));
                Assert.Equal(new[] { "You are already logged into wrench" }, oDlg.Texts);
            }
        }

        [Fact]
        public void ExcelLogoutClosesTheSession()
        {
            cMsExcelWord oXl = SignedIn<cMsExcelWord>();
            string sToken = ToolsOf(oXl).sToken, sMsg = "";
            Assert.Equal(1, Logout(oXl, ref sMsg));
            Assert.Null(LastAccess(sToken));
            Assert.Equal("", ToolsOf(oXl).LoginName + ToolsOf(oXl).sLogin_ID);
        }

        [Fact]
        public void ExcelIsConnectionExpiredSignsOutAfterTheTimeout()
        {
            cMsExcelWord oXl = SignedIn<cMsExcelWord>();
            string sToken = ToolsOf(oXl).sToken;
            // A fresh session is not expired. After 31 idle minutes the check itself logs out,
            // which is why the logout message appears and the row closes.
            Assert.False(oXl.IsConnectionExpired());
            Idle(sToken, 31);
            using (Dialogs oDlg = new Dialogs())
            {
                Assert.True(oXl.IsConnectionExpired());
                Assert.Equal(new[] { "You have been successfully logged out" }, oDlg.Texts);
            }
            Assert.Null(LastAccess(sToken));
            Assert.Equal("", ToolsOf(oXl).LoginName);
        }

        [Fact]
        public void ExcelGetWrenchDataReadsRows()
        {
            cMsExcelWord oXl = SignedIn<cMsExcelWord>();
            System.Data.DataSet oDs = null;
            string sErr = "";
            // The statement goes in as one array entry, in the form shown, along with the Native
            // object of the Tools. The seeded admin's USER_NAME comes back as Administrator in the
            // first table.
            Assert.Equal(1, oXl.GetWrenchData(ToolsOf(oXl).Native, new[] { "*,SELECT USER_NAME FROM USER_MSTR WHERE LOGIN_NAME = N'admin'" }, ref oDs, ref sErr));
            Assert.Equal("Administrator", oDs.Tables[0].Rows[0]["USER_NAME"]);
        }

        #endregion

        #region cRevit and cRevitServer

        [Fact]
        public void RevitLoginAndLogoutSetAndClearTheLoginName()
        {
            // cRevit and cRevitServer keep their own sLoginName, so the name is read from the
            // facade and sLogin_ID from its Tools.
            cRevit oRvt = SignedIn<cRevit>();
            Assert.Equal("admin", oRvt.sLoginName);
            string sMsg = "";
            Assert.Equal(1, Logout(oRvt, ref sMsg));
            Assert.Equal("", oRvt.sLoginName + ToolsOf(oRvt).sLogin_ID);
        }

        [Fact]
        public void RevitServerLoginAndLogoutSetAndClearTheLoginName()
        {
            cRevitServer oRvs = SignedIn<cRevitServer>();
            Assert.Equal("admin", oRvs.sLoginName);
            string sMsg = "";
            Assert.Equal(1, Logout(oRvs, ref sMsg));
            Assert.Equal("", oRvs.sLoginName + ToolsOf(oRvs).sLogin_ID);
        }

        #endregion

        #region cInterfaceImpl

        [Fact]
        public void InterfaceLoginOverloadsOpenTheToolsSession()
        {
            // Only the Tools of a signed-in facade are used here, and the facade plays no further
            // part.
            Tools oTools = ToolsOf(SignedIn<cAutoCAD>());
            string sToken = "", sLoginId = "", sLang = "", sErr = "";
            int iFlag = 0;
            // Three Login overloads run back to back on one Tools and each returns 1. The token
            // from the last call is the one left in oTools.sToken.
            Assert.Equal(1, oTools.oIShowObj.Login(1, "admin", "admin", "ws", "wsname", ref sToken, ref sLoginId, ref iFlag, ref sLang, ref sErr));
            Assert.Equal(1, oTools.oIShowObj.Login(1, "otp", 1, "admin", "admin", "ws", "wsname", ref sToken, ref sLoginId, ref iFlag, ref sLang, ref sErr));
            Assert.Equal(1, oTools.oIShowObj.Login(1, "admin", "admin", "ws", "wsname", ref sToken, ref sLoginId, ref sLang, ref sErr));
            Assert.Equal(sToken, oTools.sToken);
            Assert.Equal("1", sLoginId);
            Assert.True(oTools.LoginSuccessStatus);
            // Right after login, NextIdleTime is about 30 minutes ahead, and the one-minute margin
            // on each side absorbs timing slack.
            Assert.InRange(oTools.NextIdleTime, DateTime.Now.AddMinutes(29), DateTime.Now.AddMinutes(31));
        }

        [Fact]
        public void InterfaceLoginRefusesWrongPasswordAndUnknownUser()
        {
            Tools oTools = ToolsOf(SignedIn<cAutoCAD>());
            string sSession = oTools.sToken, sToken = "", sLoginId = "", sLang = "", sErr = "";
            int iFlag = 0;
            // A wrong password fails with -1 and a fixed message in sErr, and an unknown user
            // fails with -1 too.
            Assert.Equal(-1, oTools.oIShowObj.Login(1, "admin", "wrong", "ws", "wsname", ref sToken, ref sLoginId, ref iFlag, ref sLang, ref sErr));
            Assert.Equal("Invalid login name or password.", sErr);
            Assert.Equal(-1, oTools.oIShowObj.Login(1, "nobody", "nobody", "ws", "wsname", ref sToken, ref sLoginId, ref sLang, ref sErr));
            // A failed login clears LoginSuccessStatus but leaves the token of the earlier
            // SignedIn session untouched.
            Assert.False(oTools.LoginSuccessStatus);
            Assert.Equal(sSession, oTools.sToken);
        }

        [Fact]
        public void InterfaceLogoutClosesTheToolsSession()
        {
            Tools oTools = ToolsOf(SignedIn<cAutoCAD>());
            string sToken = oTools.sToken, sErr = "";
            // Logout by token returns 1, closes the row and clears the login fields of the Tools.
            // Repeating it with the closed token returns -1.
            Assert.Equal(1, oTools.oIShowObj.Logout(sToken, ref sErr));
            Assert.Null(LastAccess(sToken));
            Assert.Equal("", oTools.sLogin_ID + oTools.LoginName);
            Assert.Equal(-1, oTools.oIShowObj.Logout(sToken, ref sErr));
        }

        [Fact]
        public void InterfaceGetNextIdleTimeCountsFromTheLastAccess()
        {
            Tools oTools = ToolsOf(SignedIn<cAutoCAD>());
            // Ten idle minutes leave 20 of the 30-minute window. GetNextIdleTime counts from the
            // stored LAST_ACCESS_ON, not from the moment of the call, so the result lands between
            // 19 and 21 minutes ahead.
            Idle(oTools.sToken, 10);
            DateTime dIdle = default(DateTime);
            string sErr = "";
            Assert.Equal(1, oTools.oIShowObj.GetNextIdleTime(ref dIdle, ref sErr));
            Assert.InRange(dIdle, DateTime.Now.AddMinutes(19), DateTime.Now.AddMinutes(21));
        }

        [Fact]
        public void InterfaceUserInAdminGroupOnlyForAdministrators()
        {
            Tools oTools = ToolsOf(SignedIn<cAutoCAD>());
            bool bAdmin = false;
            string sErr = "", sToken = "", sLoginId = "", sLang = "";
            Assert.Equal(1, oTools.oIShowObj.UserInAdminGroup(ref bAdmin, ref sErr));
            Assert.True(bAdmin);
            // A plain user with id 951 exists only for this test. The finally block deletes that
            // user's sessions first and then the user row, so later tests do not see it.
            Server.Sql("INSERT INTO USER_MSTR (USER_ID, LOGIN_NAME, PASSWORD, USER_NAME) VALUES (951, 'signin_user', 'pw', 'Sign-in user')");
            try
            {
                Assert.Equal(1, oTools.oIShowObj.Login(1, "pw", "signin_user", "ws", "wsname", ref sToken, ref sLoginId, ref sLang, ref sErr));
                // Logging in as that user on the same Tools changes whom UserInAdminGroup reports
                // on, and it now returns false.
                Assert.Equal(1, oTools.oIShowObj.UserInAdminGroup(ref bAdmin, ref sErr));
                Assert.False(bAdmin);
            }
            finally
            {
                Server.Sql("DELETE FROM USER_SESSION WHERE USER_ID = 951; DELETE FROM USER_MSTR WHERE USER_ID = 951");
            }
        }

        #endregion
    }
}
