/*
 * Checks how the client connects and what cAutoCAD's data calls return on the seeded database. The
 * first test points the client at a settings file that does not exist. The second gives four
 * client types a cWrenchConnection that is only constructed, on a new Tools object, and a settings
 * path that does not exist. It then checks each call's failure value and where its message goes.
 * The third signs in and reads rows the seed put there. Dialogs closes every message box these
 * calls show, so a run never waits for a click.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Xunit;
using static GarraVo.Tests.Setup;

namespace GarraVo.Tests
{
    /// <summary>Connect without its settings file, and cAutoCAD's data providers on the seeded database (the connect itself: SignInTests.AutoCADLoginConnectsAndOpensASession).</summary>
    public class ConnectTests
    {
        [Fact]
        public void ConnectWithoutSettingsFileFails()
        {
            // Server.ConfigPath with ".missing" appended names a settings file the test expects
            // not to exist.
            cAutoCAD oCad = new cAutoCAD { CLientDllPath = Server.ConfigPath + ".missing" };
            string sName = "";
            using (Dialogs oDlg = new Dialogs())
            {
                // Login must fail, and it must show at least one message box, which Dialogs
                // records in Texts.
                Assert.Equal(CEnumerator.ReturnCode.Failure, oCad.Login(ref sName));
                Assert.NotEmpty(oDlg.Texts);
            }
        }

        [Fact]
        public void AnInjectedConnectionThatFailedIsRefusedWhenTheReconnectFails()
        {
            string sMissing = Server.ConfigPath + ".missing", sErr = "", sLocal = "", sCreatedBy = "";
            int iEncrypted = 0, iCentral = 0, iDocId = 0, iFileId = 0, iOrderId = 0;
            Shared.Tools oTools = new Shared.Tools();
            cWrenchConnection oFailed = new cWrenchConnection(ref oTools);
            List<string> lErr = new List<string>();
            using (Dialogs oDlg = new Dialogs("frmLogin"))
            {
                // UndoCheckout is the only call here that is given a message list. The assertions
                // below expect one message in lErr and three in dialogs, so its message goes to
                // the list and the other three calls show theirs in a box.
                Assert.Equal(CEnumerator.ReturnCode.Failure, new cMsExcelWord { ToolsObject = oTools, ConnectionObject = oFailed, CLientDllPath = sMissing }.UndoCheckout(1, "", ref lErr));
                // cRevitServer.UploadFile and cWrenchDrive.AddToWrench report failure as the int
                // -1, not as a ReturnCode.
                Assert.Equal(-1, new cRevitServer { ToolsObject = oTools, ConnectionObject = oFailed, CLientDllPath = sMissing }.UploadFile(sMissing, ref sLocal, ref iEncrypted, ref sErr));
                Assert.Equal(CEnumerator.ReturnCode.Failure, new cRevit { ToolsObject = oTools, ConnectionObject = oFailed, CLientDllPath = sMissing }.GetRevitFileInfo(sMissing, ref iCentral, ref sLocal, ref iDocId, ref iFileId, ref sCreatedBy, ref iOrderId, ref sErr));
                Assert.Equal(-1, new cWrenchDrive { ToolsObject = oTools, ConnectionObject = oFailed, CLientDllPath = sMissing }.AddToWrench(sMissing, ref sErr));
                // Each stops at the connect, with its message and no sign-in screen.
                Assert.Equal(new[] { "Configuration File is missing" }, lErr);
                Assert.Equal(Enumerable.Repeat("Configuration File is missing", 3), oDlg.Texts);
            }
        }

        [Fact]
        public void DataProvidersReturnSeededRows()
        {
            // SignedIn gives a cAutoCAD client that is already signed in.
            cAutoCAD oCad = SignedIn<cAutoCAD>();
            List<string> lMsg = new List<string>();
            DataSet oDs = null;
            // A return of 1 is success. In the seed, the first row of the genealogy list has
            // GENO_KEY 3.
            Assert.Equal(1, oCad.GetGeneologyList(1, 0, ref oDs, ref lMsg));
            Assert.Equal("3", oDs.Tables[0].Rows[0]["GENO_KEY"].ToString());
            // oDs is set back to null before each call, so each assertion checks a data set that
            // call filled itself.
            oDs = null;
            Assert.Equal(1, oCad.GetUserInformations(ref oDs, ref lMsg));
            Assert.Equal("admin", oDs.Tables[0].Rows[0]["LOGIN_NAME"].ToString());
            oDs = null;
            Assert.Equal(1, oCad.GetSchema(ref oDs, ref lMsg));
            Assert.Equal(8, oDs.Tables.Count);
            Assert.True(oDs.Tables["DOC_INFO"].Columns.Contains("DOC_NO"));
            // GetDocumentList reads its input from oDs: one row per genealogy and file type, here
            // genealogy 3 with ".DWG". It returns document rows that carry IDOC_ID.
            oDs = new DataSet();
            oDs.Tables.Add().Columns.AddRange(new[] { new DataColumn("GENO_KEY"), new DataColumn("FILE_TYPE") });
            oDs.Tables[0].Rows.Add("3", ".DWG");
            Assert.Equal(1, oCad.GetDocumentList(ref oDs, ref lMsg));
            Assert.True(oDs.Tables[0].Columns.Contains("IDOC_ID"));
            oDs = null;
            Assert.Equal(1, oCad.GetDocumentWorkSpaceData(ref oDs, ref lMsg));
            oDs = null;
            Assert.Equal(1, oCad.GetTaskWorkSpaceDocuments(ref oDs, ref lMsg));
            Assert.True(oDs.Tables[0].Columns.Contains("ORIGINAL_F_NAME"));
            oDs = null;
            // Get_Data runs the SQL it is given. An empty lMsg after all these calls means none of
            // the data calls added a message.
            Assert.Equal(CEnumerator.ReturnCode.Success, oCad.Get_Data("SELECT LOGIN_NAME FROM USER_MSTR WHERE LOGIN_NAME = N'admin'", ref oDs, ref lMsg));
            Assert.Single(oDs.Tables[0].Rows);
            Assert.Empty(lMsg);
        }
    }
}
