/*
 * Calls one method of each group the framework reaches through Show(), seeding fixed rows with
 * Server.Sql and checking results, database changes and the forms the calls open. Screen catches a
 * form by type name, returns its title and first control's text, and fails if the form never
 * appeared. Document seeds document 1100 and its vault file, and the tests that read that document
 * call it themselves since they may run in any order. Settings a test changes, such as the
 * check-out folder, are restored in finally blocks.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using static GarraVo.Tests.Setup;

namespace GarraVo.Tests
{
    /// <summary>The framework's calls back into GarraVo (oTools.oIShowObj, cInterfaceImpl): one job of each group.</summary>
    public class InterfaceTests
    {
        /// <summary>Runs the call and returns the values the screen of that type showed (it is closed then).</summary>
        private static string Screen(string vsFormName, Action vCall)
        {
            // Title and first control text are joined with a newline, so callers can match the
            // title with StartsWith or the content with Contains.
            string sShown = null;
            using (new Dialogs().Answer(vsFormName, f => { sShown = f.Text + "\n" + f.Controls[0].Text; f.Close(); })) vCall();
            // Fails when the call never opened a form of that type.
            Assert.NotNull(sShown);
            return sShown;
        }

        /// <summary>A document 1100 (status 2) whose file A-1100.txt is in the vault.</summary>
        private static void Document()
        {
            // Deletes then inserts 1100 in FILE_INDEX and DOC_INFO so repeated calls leave one
            // fresh row each; the vault file is rewritten each time too.
            Directory.CreateDirectory(Path.Combine(Server.Root, "vault"));
            File.WriteAllText(Path.Combine(Server.Root, "vault", "A-1100.txt"), "plan 1100");
            Server.Sql(@"DELETE FROM DOC_INFO WHERE IDOC_ID = 1100; DELETE FROM FILE_INDEX WHERE FILE_ID = 1100;
                INSERT INTO FILE_INDEX (FILE_ID, VAULT_PATH, SERVER_ID, ORIGINAL_F_NAME, FILE_TYPE) VALUES (1100, 'A-1100.txt', 1, 'A-1100.txt', '.TXT');
                INSERT INTO DOC_INFO (IDOC_ID, DOC_NO, SHEET_NO, FILE_ID, GENO_KEY, DOC_STATUS, IS_DEPENDENT) VALUES (1100, 'A-1100', 1, 1100, 3, 2, 0)");
        }

        [Fact]
        public void TransmittalOpensOnceWithItsId()
        {
            Shared.IShowObjects oShow = Show();
            // The second call reuses the one open transmittal window, which now shows id 8; it is
            // closed so later tests find none open.
            oShow.ShowTransmittal(7);
            oShow.ShowTransmittal(8);
            Form[] aoOpen = Application.OpenForms.Cast<Form>().Where(f => f.Text == "Document Transmittal").ToArray();
            Assert.Single(aoOpen);
            Assert.Contains("ShowTransmittal(8)", aoOpen[0].Controls[0].Text);
            aoOpen[0].Close();
        }

        [Fact]
        public void ViewCopiesTheVaultFileReadOnly()
        {
            Document();
            string sErr = "";
            // The viewer copies into WRENCHTEMP under the system temp folder.
            string sLocal = Path.Combine(Path.GetTempPath(), "WRENCHTEMP", "A-1100.txt");
            Assert.Equal(1, Show().View(1100, ref sErr));
            Assert.Equal("plan 1100", File.ReadAllText(sLocal));
            Assert.True(new FileInfo(sLocal).IsReadOnly);
            // The non-modal viewer is closed so it does not linger into later tests.
            Application.OpenForms.Cast<Form>().First(f => f.Text == "View - A-1100.txt").Close();
        }

        [Fact]
        public void DocumentStatusComesFromDocInfo()
        {
            Document();
            string sErr = "";
            Assert.Equal(2, Show().GetDocStatus(1100, ref sErr));
            // A negative id matches no row and gives -1.
            Assert.Equal(-1, Show().GetDocStatus(-5, ref sErr));
            Assert.Contains("does not exist", sErr);
        }

        [Fact]
        public void CopyPutsTheFileInTheCheckOutFolderWithoutCheckingOut()
        {
            Document();
            string sFolder = Path.Combine(Path.GetTempPath(), "garravo-copy");
            Server.Sql("UPDATE USER_MSTR SET DEFAULT_CHECK_OUT_PATH = '" + sFolder + "' WHERE LOGIN_NAME = 'admin'");
            string sErr = "";
            try
            {
                // Copy writes to the check-out folder yet leaves COUT_BY NULL, so the document is
                // not checked out.
                Assert.Equal(1, Show().Copy(1100, ref sErr));
                Assert.Equal("plan 1100", File.ReadAllText(Path.Combine(sFolder, "A-1100.txt")));
                Assert.Equal(DBNull.Value, Server.Sql("SELECT COUT_BY FROM FILE_INDEX WHERE FILE_ID = 1100"));
            }
            finally { Server.Sql("UPDATE USER_MSTR SET DEFAULT_CHECK_OUT_PATH = NULL WHERE LOGIN_NAME = 'admin'"); }
        }

        [Fact]
        public void CheckInCheckOutTogglesTheCheckOut()
        {
            Doc oDoc = NewDocument(".txt", "plan v0");
            string sFolder = Path.Combine(Work, "toggle-checkout");
            Server.Sql("UPDATE USER_MSTR SET DEFAULT_CHECK_OUT_PATH = '" + sFolder + "' WHERE LOGIN_NAME = 'admin'");
            DataSet oDs = null;
            string sErr = "";
            try
            {
                // The same call checks out on the first pass and, after the local copy is edited,
                // checks in on the second, carrying the edit to the vault.
                Assert.Equal(1, Show().CheckIn_CheckOut(oDoc.Id, ref oDs, ref sErr));
                Assert.Equal("admin", Column(oDoc.Id, "FI.COUT_BY"));
                File.WriteAllText(Path.Combine(sFolder, oDoc.Name), "plan v1");
                Assert.Equal(1, Show().CheckIn_CheckOut(oDoc.Id, ref oDs, ref sErr));
                Assert.Equal(DBNull.Value, Column(oDoc.Id, "FI.COUT_BY"));
                Assert.Equal("plan v1", File.ReadAllText(Column(oDoc.Id, "FI.VAULT_PATH").ToString()));
            }
            finally { Server.Sql("UPDATE USER_MSTR SET DEFAULT_CHECK_OUT_PATH = NULL WHERE LOGIN_NAME = 'admin'"); }
        }

        [Fact]
        public void BomDetailsShowCategoryAndGenealogyOrAreRefused()
        {
            // Two BOMs on parts with genealogy 1110 and 1111; only 1110 has a SEC_GENEALOGY_USER
            // view right for admin, so 1111 is refused.
            Server.Sql(@"DELETE FROM BOM_HDR WHERE BOM_ID IN (1110, 1111); DELETE FROM PART_MASTER WHERE PART_ID IN (1110, 1111);
                DELETE FROM GENEALOGY WHERE GENO_KEY IN (1110, 1111); DELETE FROM SEC_GENEALOGY_USER WHERE GENO_KEY IN (1110, 1111);
                INSERT INTO GENEALOGY (GENO_KEY, PARENT_GENO_KEY, OBJECT, LEVEL_NUMBER, LEVEL_CODE) VALUES (1110, 1, 2, 0, 'PUMPS'), (1111, 1, 2, 0, 'VALVES');
                INSERT INTO SEC_GENEALOGY_USER (LOGIN_NAME, GENO_KEY, OBJECT_TYPE, CAN_VIEW) VALUES ('admin', 1110, 2, 1);
                INSERT INTO PART_MASTER (PART_ID, PART_NO, GENO_KEY) VALUES (1110, 'P-1110', 1110), (1111, 'P-1111', 1111);
                INSERT INTO BOM_HDR (BOM_ID, PARENT_PART_ID, BOM_CATEGORY_ID) VALUES (1110, 1110, 1), (1111, 1111, 0)");
            string sShown = Screen("frmBOMPropertyValues", () => Show().ShowBOMDetails(1110, "P-1110"));
            // The window title is "BOM-" plus the part number.
            Assert.StartsWith("BOM-P-1110", sShown);
            Assert.Contains("BOMCategory = EXECUTION", sShown);
            Assert.Contains("GenoKey = 1110", sShown);
            using (Dialogs oDlg = new Dialogs())
            {
                Show().ShowBOMDetails(1111, "P-1111");
                Assert.Contains(oDlg.Texts, t => t.Contains("rights to view the details of this BOM"));
                // A refused BOM opens no window titled with its part number.
                Assert.DoesNotContain(Application.OpenForms.Cast<Form>(), f => f.Text == "BOM-P-1111");
            }
        }

        [Fact]
        public void BulkRouteSendsTheDocumentToTheNextStage()
        {
            // Builds a two-stage run with run, team and routing id 1130: stage 1 open to admin,
            // stage 2 held by stage2-user.
            Server.Sql(@"DELETE FROM WF_RUN_ROUTING_HISTORY WHERE RUN_ID = 1130; DELETE FROM WF_RUN_STAGE_STATUS WHERE RUN_ID = 1130; DELETE FROM WF_RUN_STAGE_RES_LIST WHERE RUN_ID = 1130;
                DELETE FROM WF_RUN WHERE RUN_ID = 1130; DELETE FROM WF_TEAM_STAGE_DET WHERE WF_TEAM_ID = 1130; DELETE FROM WF_TEAM_STAGE_RES WHERE WF_TEAM_ID = 1130;
                DELETE FROM DOC_INFO WHERE IDOC_ID = 1130; DELETE FROM FILE_INDEX WHERE FILE_ID = 1130;
                INSERT INTO FILE_INDEX (FILE_ID, VAULT_PATH, SERVER_ID, ORIGINAL_F_NAME, FILE_TYPE) VALUES (1130, 'A-1130.txt', 1, 'A-1130.txt', '.TXT');
                INSERT INTO DOC_INFO (IDOC_ID, DOC_NO, SHEET_NO, FILE_ID, GENO_KEY) VALUES (1130, 'A-1130', 1, 1130, 3);
                INSERT INTO WF_TEAM_STAGE_DET (WF_TEAM_ID, STAGE_ID, STAGE_NAME, ACCEPTED) VALUES (1130, 1, 'Check', 2), (1130, 2, 'Approve', NULL);
                INSERT INTO WF_TEAM_STAGE_RES VALUES (1130, 1, 'admin'), (1130, 2, 'stage2-user');
                INSERT INTO WF_RUN (RUN_ID, OBJECT_ID, OBJECT_TYPE, WF_TEAM_ID, GUIDED_UNGUIDED) VALUES (1130, 1130, 'DOC', 1130, 1);
                INSERT INTO WF_RUN_STAGE_STATUS (RUN_ID, STAGE_ID, ROUTING_ID) VALUES (1130, 1, 1130);
                INSERT INTO WF_RUN_ROUTING_HISTORY (ROUTING_ID, RUN_ID, SEQUENCE, ROUTE_SUB_TYPE, SENT_TO_STAGE_ID, SENT_TO) VALUES (1130, 1130, 1, 2, 1, 'admin')");
            DataSet oDsSel = new DataSet(), oDsErrors = null;
            oDsSel.Tables.Add().Columns.Add("IDOC_ID", typeof(int));
            oDsSel.Tables[0].Rows.Add(1130);
            bool bSent = false;
            string sErr = "";
            // bSent reports that the document was sent, with sErr shown on failure; afterwards the
            // open routing belongs to stage2-user at stage 2 and none is left open to admin.
            Assert.Equal(2, Show().BulkRoute(Shared.Enumerators.Objects.Document, oDsSel, "IDOC_ID", false, false, false, ref bSent, ref sErr, ref oDsErrors));
            Assert.True(bSent, sErr);
            Assert.Equal(1L, Server.Sql("SELECT COUNT(*) FROM WF_RUN_ROUTING_HISTORY WHERE RUN_ID = 1130 AND STATUS = 0 AND SENT_TO = 'stage2-user' AND SENT_TO_STAGE_ID = 2"));
            Assert.Equal(0L, Server.Sql("SELECT COUNT(*) FROM WF_RUN_ROUTING_HISTORY WHERE RUN_ID = 1130 AND STATUS = 0 AND SENT_TO = 'admin'"));
        }

        [Fact]
        public void RemoveReferenceDeletesOnlyThatReference()
        {
            // 1101 references 1100 and 1102; removing 1100 succeeds once, the repeat finds nothing
            // and returns -1, and the 1102 row stays.
            Server.Sql("DELETE FROM DOC_REF_DOC WHERE IDOC_ID = 1101; INSERT INTO DOC_REF_DOC VALUES (1101, 0, 1100, 0), (1101, 0, 1102, 0)");
            string sErr = "";
            Assert.Equal(1, Show().RemoveReferencedDocument(1100, 0, 1101, 0, ref sErr));
            Assert.Equal(-1, Show().RemoveReferencedDocument(1100, 0, 1101, 0, ref sErr));
            Assert.Equal(1L, Server.Sql("SELECT COUNT(*) FROM DOC_REF_DOC WHERE IDOC_ID = 1101"));
        }

        [Fact]
        public void ModuleScreensShowTheValuesHanded()
        {
            Shared.IShowObjects oShow = Show();
            string sErr = "";
            DataSet oDs = null;
            // Each screen is checked for a value it was handed, such as the document id, task mode
            // or login name.
            Assert.Contains("DocumentID = 1100", Screen("frmDocDetails", () => oShow.ShowDocumentDetails(1100)));
            Assert.Contains("DocumentID = 1100", Screen("frmDocDetails", () => oShow.ShowDocumentDetails(1100, true, null, 0, 0, 0, ref sErr)));
            Assert.Contains("DocumentID = 1100", Screen("frmNewCorrespondence", () => oShow.ShowCorrespondence(1100)));
            Assert.StartsWith("Select workflow", Screen("frmSelWorkFlow", () => Assert.Equal(1, oShow.Get_WfDesgin(ref oDs, true, ref sErr))));
            Assert.Contains("eOperationMode = Completed", Screen("frmTaskDetails", () => oShow.ShowTaskDetails(11, 2)));
            Assert.Contains("new frmPartDetails(12", Screen("frmPartDetails", () => oShow.ShowPartDetails(12)));
            Assert.Contains("LockEdit = 1", Screen("frmDCR", () => oShow.ShowCRDetails(5)));
            Assert.Contains("CallForEdit = 3", Screen("frmMOMPointsAdd", () => oShow.ShowActionItemDetails(3, 4)));
            Assert.StartsWith("Project-PRJ-001", Screen("frmOrder", () => oShow.ShowProjectDetails(1, "PRJ-001", ref sErr)));
            // Copied to a local because a property cannot be passed by ref.
            Shared.Tools oSession = Session;
            Assert.Contains("sCurrentLoginName = \"admin\"", Screen("frmExternalMailConfigure", () => oShow.ConfigureMail(ref oSession, 1, 1, 0)));
            // The mail attachment list names document 1100, so it is seeded first.
            Document();
            DataSet oDsMail = new DataSet();
            oDsMail.Tables.Add("ATTACHMENTS").Columns.Add("IDOC_ID", typeof(int));
            oDsMail.Tables[0].Rows.Add(1100);
            Assert.Contains("DataSet [DataTable Table (1 rows)], \"Plans\"", Screen("frmNewMail", () => oShow.SendDocsByMail(oDsMail, "Plans", "see")));
            Assert.Contains("Failed to send", Screen("frmHelpGrid", () => oShow.ShowErrorGrid(new DataSet(), "Failed to send")));
        }

        [Fact]
        public void ExplorerSqlRunsAndFollowsTheView()
        {
            Document();
            string sFields = "", sJoins = "", sWhere = "", sOrder = "", sErr = "";
            // The Explorer view's field list carries a TOP 1500 row cap; the four parts
            // concatenated run as one query through Session.GetData and must find A-1100 in
            // ITEM_NO.
            Assert.Equal(1, Show().GetObjectTypeSQL(Shared.Enumerators.Objects.Document, 3, Shared.Enumerators.EnumExplorerView.Explorer, ref sFields, ref sJoins, ref sWhere, ref sOrder, ref sErr));
            Assert.Contains("TOP 1500", sFields);
            DataSet oDs = null;
            Assert.Equal(1, Session.GetData(Session.Native, new[] { sFields + sJoins + sWhere + sOrder }, ref oDs, ref sErr));
            Assert.Contains(oDs.Tables[0].Rows.Cast<DataRow>(), r => r["ITEM_NO"].ToString() == "A-1100");

            // Cleared so the second check sees only what the FullTextSearch call returns, which
            // has no row cap.
            sFields = sJoins = sWhere = sOrder = "";
            Assert.Equal(1, Show().GetObjectTypeSQL(Shared.Enumerators.Objects.Document, 3, Shared.Enumerators.EnumExplorerView.FullTextSearch, ref sFields, ref sJoins, ref sWhere, ref sOrder, ref sErr));
            Assert.DoesNotContain("TOP 1500", sFields);
        }

        [Fact]
        public void AdvancedExplorerSqlCarriesCustomFields()
        {
            Document();
            // ADD COLUMN IF NOT EXISTS and the deletes make the setup repeatable; custom
            // characteristic 1100 ('Area') is linked to the CHAR_W11 column, and document 1100
            // stores 'North' there.
            Server.Sql(@"ALTER TABLE CUSTOM_DOC_CHAR_DETAILS ADD COLUMN IF NOT EXISTS CHAR_W11 citext;
                DELETE FROM CUSTOM_CHAR_MSTR WHERE CHAR_ID = 1100; DELETE FROM CUSTOM_CLASS_CHAR_MSTR WHERE CHAR_ID = 1100;
                DELETE FROM CUSTOM_OBJ_TYPE_CLASS_LINK WHERE CLASS_ID = 1100; DELETE FROM CUSTOM_OBJECT_TYPE_CHAR_LINK WHERE CHAR_ID = 1100;
                DELETE FROM CUSTOM_DOC_CHAR_DETAILS WHERE OBJECT_ID = 1100;
                INSERT INTO CUSTOM_CHAR_MSTR (CHAR_ID, CHAR_NAME, TABLE_ID, DATA_TYPE, FIELD_SIZE) VALUES (1100, 'Area', 1, 1, 20);
                INSERT INTO CUSTOM_CLASS_CHAR_MSTR VALUES (1100, 1100);
                INSERT INTO CUSTOM_OBJ_TYPE_CLASS_LINK VALUES (1100, 0, 3, 0);
                INSERT INTO CUSTOM_OBJECT_TYPE_CHAR_LINK VALUES (1100, 0, 'CHAR_W11');
                INSERT INTO CUSTOM_DOC_CHAR_DETAILS (OBJECT_ID, OBJECT_TYPE, OBJECT_REV_NO, CHAR_W11) VALUES (1100, 0, 0, 'North')");
            string sFields = "", sJoins = "", sWhere = "", sOrder = "", sErr = "";
            Assert.Equal(1, Show().GetObjectTypeSQL(Shared.Enumerators.Objects.Document, 3, Shared.Enumerators.EnumExplorerView.Advanced, ref sFields, ref sJoins, ref sWhere, ref sOrder, ref sErr));
            DataSet oDs = null;
            Assert.Equal(1, Session.GetData(Session.Native, new[] { sFields + sJoins + sWhere + sOrder }, ref oDs, ref sErr));
            // The Advanced query is expected to expose CHAR_W11 under that column name.
            Assert.Equal("North", oDs.Tables[0].Rows.Cast<DataRow>().First(r => r["ITEM_NO"].ToString() == "A-1100")["CHAR_W11"].ToString());
        }

        [Fact]
        public void DriveSecurityFlagIsRecordedForAUser()
        {
            Server.Sql("DELETE FROM WRENCH_DRIVE_SECURITY_FLAG WHERE OBJECT_ID = 1100");
            // A known login records the flag and returns 1; the unknown "nobody" returns -1 and
            // adds no row, leaving one.
            Assert.Equal(1, Show().CreateWrenchDriveSecurityFlag(1100, Shared.NucleusEnumerators.Nucleus_Objects.DOC, 1, Shared.NucleusEnumerators.Utilities.WrenchDriveSecurityOperation.None, "admin", "moved"));
            Assert.Equal(-1, Show().CreateWrenchDriveSecurityFlag(1100, Shared.NucleusEnumerators.Nucleus_Objects.DOC, 1, Shared.NucleusEnumerators.Utilities.WrenchDriveSecurityOperation.None, "nobody", "moved"));
            Assert.Equal(1L, Server.Sql("SELECT COUNT(*) FROM WRENCH_DRIVE_SECURITY_FLAG WHERE OBJECT_ID = 1100"));
        }
    }
}
