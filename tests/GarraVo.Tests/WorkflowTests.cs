/*
 * Exercises the workflow Send jobs of cAutoCAD and cMsExcelWord and the edit-right check on
 * check-out, using rows written straight into the test database. Each test calls Reset with its
 * own block of 100 ids (8100, 8200, 8300), so the tests never share rows. Doc then seeds documents
 * inside that block. Dialogs scopes answer the yes/no question and drive the team assignment form
 * through AssignTeam. Routed reads back whether an open run reached admin. One error list is
 * reused across the Send calls within a test, so messages accumulate and are checked with
 * Contains.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using static GarraVo.Tests.Setup;

namespace GarraVo.Tests
{
    /// <summary>Send (workflow routing) of cAutoCAD and cMsExcelWord, and the check-out right.</summary>
    public class WorkflowTests
    {
        /// <summary>Removes the rows of ids viFrom..viFrom+99, then adds the workflow team viFrom (one stage, admin).</summary>
        private static void Reset(int viFrom)
        {
            // The team row comes first; the stage and resource rows inserted below carry that same
            // team id.
            NewTeam(viFrom);
            Server.Sql(string.Format("DELETE FROM DOC_INFO WHERE IDOC_ID BETWEEN {0} AND {1}; DELETE FROM FILE_INDEX WHERE FILE_ID BETWEEN {0} AND {1}" +
                "; DELETE FROM DOC_INFO_LINKS WHERE IDOC_ID BETWEEN {0} AND {1}; DELETE FROM WBS_OBJECTS WHERE TASK_ID BETWEEN {0} AND {1}" +
                "; DELETE FROM WBS_DETAILS WHERE TASK_ID BETWEEN {0} AND {1}; DELETE FROM SEC_GENEALOGY_USER WHERE GENO_KEY = {0}; DELETE FROM GENEALOGY WHERE GENO_KEY = {0}" +
                "; INSERT INTO WF_TEAM_STAGE_DET (WF_TEAM_ID, STAGE_ID, STAGE_NAME) VALUES ({0}, 1, 'Check'); INSERT INTO WF_TEAM_STAGE_RES VALUES ({0}, 1, 'admin')", viFrom, viFrom + 99));
        }

        /// <summary>
        /// Seeds one FILE_INDEX row and one DOC_INFO row sharing the id. For example, Doc(8102,
        /// "send2.dwg", "someone") stores vault path '/v/send2.dwg', DOC_NO 'WFR-8102' and COUT_BY
        /// 'someone'. A null vsCoutBy writes SQL NULL, meaning not checked out.
        /// </summary>
        private static void Doc(int viId, string vsFile, string vsCoutBy = null, int viGenoKey = 3)
        {
            Server.Sql(string.Format("INSERT INTO FILE_INDEX (FILE_ID, VAULT_PATH, SERVER_ID, ORIGINAL_F_NAME, FILE_TYPE, COUT_BY) VALUES ({0}, '/v/{1}', 1, '{1}', '.X', {2});" +
                "INSERT INTO DOC_INFO (IDOC_ID, DOC_NO, SHEET_NO, FILE_ID, GENO_KEY, ORDER_ID) VALUES ({0}, 'WFR-{0}', 1, {0}, {3}, 1)", viId, vsFile, vsCoutBy == null ? "NULL" : "'" + vsCoutBy + "'", viGenoKey));
        }

        /// <summary>Picks team viTeamId in the assignment screen and confirms (or cancels).</summary>
        private static void AssignTeam(Form voForm, int viTeamId, bool vbOK)
        {
            ListBox oList = (ListBox)voForm.Controls["lstRows"];
            // FindIndex returns -1 when no row has that team id, and setting SelectedIndex to -1
            // leaves nothing selected.
            oList.SelectedIndex = oList.Items.Cast<DataRowView>().ToList().FindIndex(r => (int)r["WF_TEAM_ID"] == viTeamId);
            ((Button)voForm.Controls[vbOK ? "btnOK" : "btnCancel"]).PerformClick();
        }

        private static bool Routed(int viDocId)
        {
            // True when an open DOC run for the document has an open routing entry sent to admin;
            // a non-null result means some row matched.
            return Server.Sql("SELECT 1 FROM WF_RUN WR INNER JOIN WF_RUN_ROUTING_HISTORY RH ON RH.RUN_ID = WR.RUN_ID WHERE WR.OBJECT_TYPE = 'DOC' AND WR.STATUS = 0 AND RH.STATUS = 0 AND RH.SENT_TO = 'admin' AND WR.OBJECT_ID = " + viDocId) != null;
        }

        [Fact]
        public void AutoCADSendRefusesCheckedOutAssignsAndOpensTheWorkflow()
        {
            Reset(8100);
            Doc(8101, "send1.dwg");
            Doc(8102, "send2.dwg", "someone");
            // Linking document 8101 to a task with no workflow is what makes Send ask about
            // assigning one.
            Server.Sql("INSERT INTO WBS_DETAILS (TASK_ID, TASK_NAME) VALUES (8101, 'Task'); INSERT INTO WBS_OBJECTS (TASK_ID, OBJECT_ID) VALUES (8101, 8101)");
            cAutoCAD oCad = SignedIn<cAutoCAD>();
            List<string> lErr = new List<string>();

            // Document 8102 is checked out by another user, so sending it fails before any dialog
            // appears.
            Assert.Equal(CEnumerator.ReturnCode.Failure, oCad.Send(0, "send2.dwg", CEnumerator.Application_Name.Autocad, ref lErr));
            Assert.Contains("Failed to send, either the main or reference file is checked out for editing.", lErr);
            // The document's task has no workflow: the user is asked, and a cancelled assignment is a failure.
            using (Dialogs oDlg = new Dialogs().Yes().Answer("frmAssignWF", f => AssignTeam(f, 8100, false)))
            {
                Assert.Equal(CEnumerator.ReturnCode.Failure, oCad.Send(0, "send1.dwg", CEnumerator.Application_Name.Autocad, ref lErr));
                Assert.Contains("This document does not have a workflow.Do you want to assign workflow?", oDlg.Texts);
                Assert.Contains("Workflow assignment cancelled by the user.", lErr);
            }
            using (new Dialogs().Yes().Answer("frmAssignWF", f => AssignTeam(f, 8100, true)))
                Assert.Equal(CEnumerator.ReturnCode.Success, oCad.Send(0, "send1.dwg", CEnumerator.Application_Name.Autocad, ref lErr));
            // The accepted assignment both attaches team 8100 and starts the run routed to admin.
            Assert.True(Routed(8101));
            // Now routed to admin: the workflow window opens.
            string sTitle = "";
            // The handler records the window title before confirming it, because the form is gone
            // once the scope ends.
            using (new Dialogs().Answer("frmWorkFlow", f => { sTitle = f.Text; ((Button)f.Controls["btnOK"]).PerformClick(); }))
                Assert.Equal(CEnumerator.ReturnCode.Success, oCad.Send(0, "send1.dwg", CEnumerator.Application_Name.Autocad, ref lErr));
            Assert.Equal("Workflow - DOC 8101 (History)", sTitle);
        }

        [Fact]
        public void ExcelWordSendRefusesCheckedOutXrefAndAssignsAWorkflow()
        {
            Reset(8200);
            Doc(8201, "word1.docx");
            Doc(8202, "word2.docx", "someone");
            Doc(8203, "word3.docx");
            // The old location row for word2.docx is deleted before the insert so the row stays
            // unique across runs.
            Server.Sql("INSERT INTO DOC_INFO_LINKS (IDOC_ID, X_IDOC_ID) VALUES (8201, 8202); DELETE FROM DOC_INFO_LINKS_LOCATIONS WHERE LINK_FILE_NAME = 'word2.docx';" +
                "INSERT INTO DOC_INFO_LINKS_LOCATIONS VALUES ('word2.docx', 'C:\\x')");
            cMsExcelWord oWord = SignedIn<cMsExcelWord>();
            List<string> lErr = new List<string>();

            // word1.docx itself is free, but it links to word2.docx, which is checked out, so the
            // send is refused.
            Assert.Equal(CEnumerator.ReturnCode.Failure, oWord.Send(0, "word1.docx", CEnumerator.Application_Name.MSWord, ref lErr));
            Assert.Contains("Failed to send, either the main or reference file is checked out for editing.", lErr);
            using (new Dialogs().Yes().Answer("frmAssignWF", f => AssignTeam(f, 8200, true)))
                Assert.Equal(CEnumerator.ReturnCode.Success, oWord.Send(0, "word3.docx", CEnumerator.Application_Name.MSWord, ref lErr));
            Assert.True(Routed(8203));
            using (new Dialogs().OK("frmWorkFlow"))
                Assert.Equal(CEnumerator.ReturnCode.Success, oWord.Send(0, "word3.docx", CEnumerator.Application_Name.MSWord, ref lErr));
        }

        [Fact]
        public void CheckOutWithoutTheEditRightIsRefusedBeforeTheVault()
        {
            // Every check-out job (cAutoCAD, cMsExcelWord, cWrenchDrive) ends in DocumentTools.Checkout.
            Reset(8300);
            // Genealogy node 8300 gives admin view but not edit rights, and document 8301 is filed
            // under it.
            Server.Sql("INSERT INTO GENEALOGY (GENO_KEY, PARENT_GENO_KEY, OBJECT, LEVEL_NUMBER, LEVEL_CODE) VALUES (8300, 2, 0, 0, 'WFR');" +
                "INSERT INTO SEC_GENEALOGY_USER (LOGIN_NAME, GENO_KEY, OBJECT_TYPE, CAN_VIEW, CAN_EDIT) VALUES ('admin', 8300, 0, 1, 0)");
            Doc(8301, "rights.dwg", null, 8300);
            cAutoCAD oCad = SignedIn<cAutoCAD>();
            DataSet oDs = new DataSet();
            List<string> lErr = new List<string>();
            Assert.Equal(CEnumerator.ReturnCode.Failure, oCad.Checkout("/v/rights.dwg", ref oDs, CEnumerator.Application_Name.Autocad, ref lErr));
            // The message names the document by DOC_NO ('WFR-8301'), not by file name, and it is
            // the only error.
            Assert.Equal("You do not have the rights to check out the document 'WFR-8301'.", Assert.Single(lErr));
            // COUT_BY stays NULL, which shows the refusal happened before anything was written to
            // the vault record.
            Assert.Equal(System.DBNull.Value, Server.Sql("SELECT COUT_BY FROM FILE_INDEX WHERE FILE_ID = 8301"));
        }
    }
}
