/*
 * Drives the framework's workflow, task and document callbacks through the session's IShowObjects
 * returned by Show. Each test seeds its rows straight into the database with Server.Sql, then
 * checks the callbacks' ref outputs and return values and queries the tables afterwards. The
 * workflow tests each own a block of ids (17100, 17200 and so on). Reset clears that block and
 * rebuilds its team before Task and Tasks add the rows and the DataSet the callbacks take. Windows
 * the callbacks open are answered or recorded through Dialogs, whose using scope bounds the answer
 * to the calls inside it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Xunit;
using static GarraVo.Tests.Setup;

namespace GarraVo.Tests
{
    /// <summary>The framework's WBS, task-workspace and module helpers as the framework calls them back (oIShowObj):
    /// task workflows and resources, origin pickers, change-request checks, comment screens, downloads.</summary>
    public class ModuleTests
    {
        /// <summary>Clears tasks, runs and team viFrom (ids viFrom..viFrom+99), then adds team viFrom: stage 1 (admin,
        /// 3 days) and stage 2 (approver, 4 days).</summary>
        private static void Reset(int viFrom)
        {
            // NewTeam must come first: it deletes the block's runs and the team's stage rows, then
            // re-adds the team, so the stage rows inserted next never clash with those of an
            // earlier run of the same test.
            NewTeam(viFrom);
            // One batch clears every task table for TASK_ID viFrom..viFrom+99, e.g. 17100..17199
            // for Reset(17100). Stage 1 gets ACCEPTED 2 and stage 2 gets NULL, and each stage gets
            // exactly one resource login.
            Server.Sql(string.Format("DELETE FROM WBS_DETAILS WHERE TASK_ID BETWEEN {0} AND {1}; DELETE FROM WBS_OBJECTS WHERE TASK_ID BETWEEN {0} AND {1}" +
                "; DELETE FROM WBS_TASK_RESOURCE_DUR WHERE TASK_ID BETWEEN {0} AND {1}; DELETE FROM WBS_TASK_RULES WHERE TASK_ID BETWEEN {0} AND {1}" +
                "; DELETE FROM WBS_TASK_RULE_SET WHERE TASK_ID BETWEEN {0} AND {1}; INSERT INTO WF_TEAM_STAGE_DET (WF_TEAM_ID, STAGE_ID, STAGE_NAME, TIME_ALLOT, ACCEPTED)" +
                " VALUES ({0}, 1, 'Check', 3, 2), ({0}, 2, 'Approve', 4, NULL); INSERT INTO WF_TEAM_STAGE_RES VALUES ({0}, 1, 'admin'), ({0}, 2, 'approver')", viFrom, viFrom + 99));
        }

        /// <summary>
        /// Adds a task at revision 2, coded T-{id} and named "Task {id}". A null voTeam is written
        /// as SQL NULL, which gives a task with no workflow team, the failing case for StartWF and
        /// SetRuleset below.
        /// </summary>
        private static void Task(int viId, object voTeam)
        {
            Server.Sql(string.Format("INSERT INTO WBS_DETAILS (TASK_ID, TASK_CODE, TASK_NAME, TASK_REVNO, WF_TEAM_ID) VALUES ({0}, 'T-{0}', 'Task {0}', 2, {1})", viId, voTeam ?? "NULL"));
        }

        /// <summary>
        /// Builds the one-table, one-column DataSet that StartWF takes, with one TASK_ID row per id
        /// in argument order.
        /// </summary>
        private static DataSet Tasks(params int[] viIds)
        {
            DataSet oDs = new DataSet();
            oDs.Tables.Add().Columns.Add("TASK_ID", typeof(int));
            foreach (int i in viIds) oDs.Tables[0].Rows.Add(i);
            return oDs;
        }

        [Fact]
        public void StartWFRoutesTasksWithATeamAndTheWorkspaceShowsThem()
        {
            // Task 17101 belongs to team 17100, while task 17102 has no team.
            Reset(17100);
            Task(17101, 17100);
            Task(17102, null);
            string sErr = "";
            // The outputs start at values the call must overwrite (bRouted true, iBypass -5), so
            // the assertions show they were set rather than left as passed.
            bool bRouted = true, bMenu = false;
            int iBypass = -5;

            // A mixed batch returns -1, and sErr names only the team-less task. The routed task
            // still shows up in the workspace below.
            Assert.Equal(-1, Show().StartWF(Tasks(17101, 17102), 1, ref sErr, ref bRouted, ref iBypass, ref bMenu));
            Assert.False(bRouted);
            Assert.Contains("Task 17102", sErr);
            Assert.DoesNotContain("Task 17101", sErr);
            Assert.Equal(0, iBypass);

            DataSet oDsWs = new DataSet();
            // The workspace lists only the task that got a run, sent to stage 1 of its team.
            Assert.Equal(1, Show().GetWorkSpcaeData(Shared.Enumerators.Objects.Task, "17101,17102", true, ref oDsWs, ref sErr));
            DataRow oRow = oDsWs.Tables[0].Rows.Cast<DataRow>().Single();
            Assert.Equal(17101, Convert.ToInt32(oRow["OBJECT_ID"]));
            Assert.Equal("Task 17101", oRow["TASK_NAME"].ToString());
            Assert.Equal(1, Convert.ToInt32(oRow["SENT_TO_STAGE_ID"]));
        }

        [Fact]
        public void SentTaskOpensTheWorkflowOfTheUsersRoutingOnly()
        {
            Reset(17200);
            Task(17201, 17200);
            // Both tasks share the team, but only 17201 is started, so only it has a routing for
            // the user.
            Task(17202, 17200);
            string sErr = "";
            bool bRouted = false, bMenu = false;
            int iBypass = 0;
            Assert.Equal(1, Show().StartWF(Tasks(17201), 1, ref sErr, ref bRouted, ref iBypass, ref bMenu));

            DataTable oDtShown = null;
            // The answer captures the table bound to the frmWorkFlow grid before clicking OK, so
            // the asserts afterwards read what the window showed.
            using (new Dialogs().Answer("frmWorkFlow", f => { oDtShown = (DataTable)((DataGridView)f.Controls["grdRows"]).DataSource; ((Button)f.Controls["btnOK"]).PerformClick(); }))
                Assert.Equal(1, Show().SentTask(17201, ref sErr));
            // The window showed one row, for the sent task, at sequence 1.
            Assert.Equal(17201, Convert.ToInt32(oDtShown.Rows.Cast<DataRow>().Single()["OBJECT_ID"]));
            Assert.Equal(1, Convert.ToInt32(oDtShown.Rows[0]["SEQUENCE"]));
            // No routing of task 17202 is the user's: no window, and the send fails.
            using (Dialogs oDlg = new Dialogs("frmWorkFlow"))
            {
                Assert.Equal(-1, Show().SentTask(17202, ref sErr));
                Assert.Empty(oDlg.Texts);
            }
        }

        [Fact]
        public void BypassTasksEndsTheWorkflowOnlyWhenConfirmed()
        {
            Reset(17300);
            Task(17301, 17300);
            string sErr = "";
            bool bRouted = false, bMenu = false;
            int iBypass = 0;
            Show().StartWF(Tasks(17301), 1, ref sErr, ref bRouted, ref iBypass, ref bMenu);
            // Counts the task's runs whose run and routing history both still have status 0. After
            // StartWF there is exactly one such row.
            string sOpen = "SELECT COUNT(*) FROM WF_RUN WR INNER JOIN WF_RUN_ROUTING_HISTORY RH ON RH.RUN_ID = WR.RUN_ID WHERE WR.OBJECT_ID = 17301 AND WR.OBJECT_TYPE = 'TSK' AND WR.STATUS = 0 AND RH.STATUS = 0";

            // Without a Yes answer the prompt text is recorded and the run stays open, as the
            // count of 1 after this block shows.
            using (Dialogs oDlg = new Dialogs())
            {
                Show().BypassTasks(new[] { "17301" }, false, 0);
                Assert.Contains("Do you want to bypass the workflow of the selected task(s)?", oDlg.Texts);
            }
            Assert.Equal(1L, Server.Sql(sOpen));
            // Answering Yes ends the run: no open routing row and no stage status of 0 remain for
            // it.
            using (new Dialogs().Yes()) Show().BypassTasks(new[] { "17301" }, false, 0);
            Assert.Equal(0L, Server.Sql(sOpen));
            Assert.Equal(0L, Server.Sql("SELECT COUNT(*) FROM WF_RUN_STAGE_STATUS WHERE STATUS = 0 AND RUN_ID IN (SELECT RUN_ID FROM WF_RUN WHERE OBJECT_ID = 17301)"));
        }

        [Fact]
        public void TaskResourcesComeFromTheTeamAndOnlyNewOnesAreAdded()
        {
            Reset(17400);
            Task(17401, 17400);
            // admin is already a resource of the task, so of the team's two stage logins only
            // approver is new.
            Server.Sql("INSERT INTO WBS_TASK_RESOURCE_DUR VALUES (17401, 'admin')");
            // dLead goes in as 0 and comes back as 7, matching the two stage allotments 3 + 4.
            // dCost goes in as 9 and comes back unchanged.
            decimal dCost = 9, dHrs = 8, dLead = 0;
            DataSet oDsRes = null, oDsGrp = null, oDsTaskRes = null;
            string sErr = "";

            Show().GetTaskWorkflowResources(17400, 17401, 2, false, 3, 1, 0, 0, 0, ref dCost, ref dHrs, ref dLead, ref oDsRes, ref oDsGrp, ref oDsTaskRes, ref sErr);
            Assert.Equal("", sErr);
            // The resources list both stage logins in this order, and admin carries the user name
            // Administrator.
            Assert.Equal(new[] { "admin", "approver" }, oDsRes.Tables[0].Rows.Cast<DataRow>().Select(r => r["LOGIN_NAME"].ToString()));
            Assert.Equal("Administrator", oDsRes.Tables[0].Rows[0]["USER_NAME"].ToString());
            Assert.Contains("ADMIN", oDsGrp.Tables[0].Rows.Cast<DataRow>().Select(r => r["GROUP_CODE"].ToString()));
            Assert.Equal("admin", oDsTaskRes.Tables[0].Rows.Cast<DataRow>().Single()["LOGIN_NAME"].ToString());
            Assert.Equal(7m, dLead);
            Assert.Equal(9m, dCost);

            string[] asInsert = null;
            // AddResourcesToTask only builds the SQL. The test runs it separately through the
            // session's ExecuteSQL, and the single statement brings the task to two resource rows.
            Show().AddResourcesToTask(17401, 2, oDsRes, ref asInsert, ref sErr);
            Assert.Single(asInsert);
            string[] asOut = null;
            Assert.Equal(1, Session.ExecuteSQL(Session.Native, asInsert, ref asOut, ref sErr));
            Assert.Equal(2L, Server.Sql("SELECT COUNT(*) FROM WBS_TASK_RESOURCE_DUR WHERE TASK_ID = 17401"));
        }

        [Fact]
        public void SetRulesetTakesTheTeamsStagesAtTheTaskRevision()
        {
            Reset(17500);
            Task(17501, 17500);
            Task(17502, null);
            string sErr = "";
            // Show() is called for its sign-in side effect before Session is read; the ternary
            // only puts those two steps in order.
            Shared.Tools oSession = Show() == null ? null : Session;

            Assert.Equal(1, Show().SetRuleset(17501, ref oSession, ref sErr));
            // A second call must not duplicate anything: one rule set at revision 2 and one rule
            // per team stage remain.
            Assert.Equal(1, Show().SetRuleset(17501, ref oSession, ref sErr));
            Assert.Equal(1L, Server.Sql("SELECT COUNT(*) FROM WBS_TASK_RULE_SET WHERE TASK_ID = 17501 AND TASK_REV_NO = 2"));
            Assert.Equal("Approve,Check", Server.Sql("SELECT string_agg(STAGE_NAME, ',' ORDER BY STAGE_NAME) FROM WBS_TASK_RULES WHERE TASK_ID = 17501 AND TASK_REV_NO = 2").ToString());
            // A task without a team fails, and sErr carries this message.
            Assert.Equal(-1, Show().SetRuleset(17502, ref oSession, ref sErr));
            Assert.Equal("The task has no workflow team.", sErr);
        }

        [Fact]
        public void DocumentGenealogyOfATaskIsItsLinkedDocuments()
        {
            Reset(17600);
            Task(17601, null);
            Task(17602, null);
            Doc oDoc = NewDocument(".txt");
            // Task 17601 links the new document (OBJECT_TYPE 0, LINK_TYPE 0), while task 17602
            // links nothing.
            Server.Sql("INSERT INTO WBS_OBJECTS (TASK_ID, OBJECT_ID, OBJECT_TYPE, LINK_TYPE) VALUES (17601, " + oDoc.Id + ", 0, 0)");
            string sErr = "";

            // With a link the call returns 1 and copies genealogy key 3, the key NewDocument gives
            // each document. Without a link it returns 0 and leaves the column null.
            Assert.Equal(1, Show().AssignDocumentGenealogyintoTask(17601, ref sErr));
            Assert.Equal(3, Server.Sql("SELECT DOC_GENO_KEY FROM WBS_DETAILS WHERE TASK_ID = 17601"));
            Assert.Equal(0, Show().AssignDocumentGenealogyintoTask(17602, ref sErr));
            Assert.Equal(DBNull.Value, Server.Sql("SELECT DOC_GENO_KEY FROM WBS_DETAILS WHERE TASK_ID = 17602"));
        }

        [Fact]
        public void SelectOriginNameHandsBackThePickedVendorAndNothingOnCancel()
        {
            // The delete before the insert keeps reruns from duplicating the two vendors.
            Server.Sql("DELETE FROM VENDOR_HDR_MST WHERE VENDOR_CODE LIKE 'VEN-%'; INSERT INTO VENDOR_HDR_MST VALUES ('VEN-A', 'Acme'), ('VEN-B', 'Bolt')");
            string sName = "", sCode = "";
            using (new Dialogs().Answer("frmOriginPicker", f =>
            {
                ListBox oList = (ListBox)f.Controls["lstRows"];
                // The list items are DataRowViews, so the row is found by VENDOR_CODE rather than
                // by its display text.
                oList.SelectedIndex = oList.Items.Cast<DataRowView>().ToList().FindIndex(r => r["VENDOR_CODE"].ToString() == "VEN-B");
                ((Button)f.Controls["btnOK"]).PerformClick();
            }))
                Show().SelectOriginName(1, ref sName, ref sCode);
            Assert.Equal("Bolt", sName);
            Assert.Equal("VEN-B", sCode);

            // On Cancel, sCode keeps VEN-B from the earlier pick.
            using (new Dialogs().Answer("frmOriginPicker", f => ((Button)f.Controls["btnCancel"]).PerformClick()))
                Show().SelectOriginName(0, ref sName, ref sCode);
            Assert.Equal("VEN-B", sCode);
        }

        [Fact]
        public void ChangeRequestMustHoldItsMandatoryCharacteristics()
        {
            // Sets up class 17700 with a mandatory characteristic Reason and an optional Note,
            // mapped to the columns CR_REASON and CR_NOTE. The ALTER adds those columns to the
            // change-request details when they are absent. Request 17701 gets a blank Reason and
            // request 17702 a filled one.
            Server.Sql(@"DELETE FROM CUSTOM_CHAR_MSTR WHERE CHAR_ID IN (17701, 17702); DELETE FROM CUSTOM_CLASS_CHAR_MSTR WHERE CLASS_ID = 17700;
                DELETE FROM CUSTOM_OBJ_TYPE_CLASS_LINK WHERE CLASS_ID = 17700; DELETE FROM CUSTOM_OBJECT_TYPE_CHAR_LINK WHERE CHAR_ID IN (17701, 17702);
                DELETE FROM CUSTOM_CHANGE_REQUEST_CHAR_DETAILS WHERE OBJECT_ID IN (17701, 17702);
                ALTER TABLE CUSTOM_CHANGE_REQUEST_CHAR_DETAILS ADD COLUMN IF NOT EXISTS CR_REASON citext, ADD COLUMN IF NOT EXISTS CR_NOTE citext;
                INSERT INTO CUSTOM_CHAR_MSTR (CHAR_ID, CHAR_NAME) VALUES (17701, 'Reason'), (17702, 'Note');
                INSERT INTO CUSTOM_CLASS_CHAR_MSTR (CHAR_ID, CLASS_ID, IS_MANDATORY) VALUES (17701, 17700, 1), (17702, 17700, 0);
                INSERT INTO CUSTOM_OBJ_TYPE_CLASS_LINK (CLASS_ID, OBJ_TYPE, OBJ_TYPE_ID, FIELD_OBJECT_TYPE) VALUES (17700, 3, 0, 3);
                INSERT INTO CUSTOM_OBJECT_TYPE_CHAR_LINK VALUES (17701, 3, 'CR_REASON'), (17702, 3, 'CR_NOTE');
                INSERT INTO CUSTOM_CHANGE_REQUEST_CHAR_DETAILS (OBJECT_ID, OBJECT_TYPE, CR_REASON) VALUES (17701, 3, ' '), (17702, 3, 'Clash')");

            using (Dialogs oDlg = new Dialogs())
            {
                // A Reason holding a single space counts as missing: the call returns 0 and names
                // the characteristic in its one message.
                Assert.Equal(0, Show().CheckMandatoryCustomProperties(17701));
                Assert.Equal(new[] { "Enter the mandatory properties: Reason" }, oDlg.Texts);
            }
            // Request 17702 passes with its Reason set, even though its optional Note is null.
            Assert.Equal(1, Show().CheckMandatoryCustomProperties(17702));
            // Unlinks the class at the end, so later change-request checks don't meet the
            // mandatory Reason.
            Server.Sql("DELETE FROM CUSTOM_OBJ_TYPE_CLASS_LINK WHERE CLASS_ID = 17700");
        }

        [Fact]
        public void CheckOutCommentsLoadOrCheckOutDirectly()
        {
            Doc oDoc = NewDocument(".txt");
            DataSet oDs = new DataSet(), coDs = null;
            DialogResult eResult = DialogResult.None;
            string sShown = null;
            // The answer reads the first control's text and closes the window without confirming.
            using (new Dialogs().Answer("frmCheckOutComments", f => { sShown = f.Controls[0].Text; f.Close(); }))
                Show().ShowCheckOutComments_Form(ref Session, ref oDs, oDoc.Id, true, ref coDs, ref eResult);
            // The window shows the document number, and closing it leaves the document not checked
            // out.
            Assert.Contains("D-" + oDoc.Id, sShown);
            Assert.Equal(DBNull.Value, Column(oDoc.Id, "FI.COUT_BY"));

            // A load that reports an error checks out without the window; that check-out is refused too.
            CheckedOutBy(oDoc.Id, "someone");
            using (Dialogs oDlg = new Dialogs("frmCheckOutComments"))
            {
                Show().ShowCheckOutComments_Form(ref Session, ref oDs, oDoc.Id, true, ref coDs, ref eResult);
                // The only recorded text is the refusal naming the other user, and the call ends
                // with Cancel and no result set.
                Assert.Single(oDlg.Texts);
                Assert.Contains("someone", oDlg.Texts[0]);
            }
            Assert.Equal(DialogResult.Cancel, eResult);
            Assert.Null(coDs);
        }

        [Fact]
        public void SilentCheckInStoresTheCopyAndKeepsTheCheckOutWhenAsked()
        {
            Doc oDoc = NewDocument(".txt");
            string sCopy = Local(oDoc.Name, "v1");
            // Marks the document checked out by admin, with its local copy at sCopy holding v1.
            Server.Sql("UPDATE FILE_INDEX SET COUT_BY = 'admin', COUT_PATH = '" + sCopy + "' WHERE FILE_ID = (SELECT FILE_ID FROM DOC_INFO WHERE IDOC_ID = " + oDoc.Id + ")");
            DataSet oDs = new DataSet(), coDs = null;
            DataTable oDtDet = null;
            string sToDelete = null;
            bool bCancelled = true;

            // With the flags {true, true} the check-in stores v1 in the vault, admin keeps the
            // check-out, and nothing is left to delete locally.
            Show().ShowCheckinComments_Form(ref Session, ref oDs, oDoc.Id, null, null, 1, ref sToDelete, ref coDs, ref bCancelled, 0, ref oDtDet, new[] { true, true });
            Assert.Equal("", sToDelete);
            Assert.Equal("admin", Column(oDoc.Id, "FI.COUT_BY").ToString());
            Assert.Equal("v1", File.ReadAllText(Column(oDoc.Id, "FI.VAULT_PATH").ToString()));
            Assert.False(bCancelled);

            // A second check-in, of v2 with the second flag false, releases the check-out. It
            // hands the copy back in sToDelete and returns the updated row in coDs.
            File.WriteAllText(sCopy, "v2");
            Show().ShowCheckinComments_Form(ref Session, ref oDs, oDoc.Id, null, null, 1, ref sToDelete, ref coDs, ref bCancelled, 0, ref oDtDet, new[] { true, false });
            Assert.Equal(sCopy, sToDelete);
            Assert.Equal(DBNull.Value, Column(oDoc.Id, "FI.COUT_BY"));
            Assert.Equal("v2", File.ReadAllText(Column(oDoc.Id, "FI.VAULT_PATH").ToString()));
            Assert.Equal(DBNull.Value, coDs.Tables[0].Rows[0]["COUT_BY"]);

            // Not checked out by the user: the reason is shown and nothing is checked in.
            using (Dialogs oDlg = new Dialogs())
            {
                // The previous call released the check-out, which is why this call is refused.
                Show().ShowCheckinComments_Form(ref Session, ref oDs, oDoc.Id, null, null, 1, ref sToDelete, ref coDs, ref bCancelled, 0, ref oDtDet, new[] { true, false });
                Assert.Equal(new[] { "The document D-" + oDoc.Id + " is not checked out by you." }, oDlg.Texts);
            }
        }

        [Fact]
        public void ShowDownloadCopiesEachJobsFileAndOutlivesAFailedOne()
        {
            Doc oDoc = NewDocument(".txt", "download 17");
            string sTarget = Path.Combine(Work, Guid.NewGuid().ToString("N"), oDoc.Name);
            DataSet oDs = new DataSet();
            DataTable oDt = oDs.Tables.Add();
            foreach (string sCol in new[] { "FILE_ID", "FILE_OPERATION_TYPE", "CLIENT_FILE_PATH", "ORIGINAL_F_NAME" }) oDt.Columns.Add(sCol);
            // Both jobs use FILE_OPERATION_TYPE 1. The first names file id -17, which has no file;
            // the second names the new document's file.
            oDt.Rows.Add(-17, 1, sTarget + ".none", "none");
            oDt.Rows.Add(Column(oDoc.Id, "FI.FILE_ID"), 1, sTarget, oDoc.Name);
            Shared.Tools oSession = Show() == null ? null : Session;

            Show().ShowDownload(ref oSession, oDs);
            // The copy is awaited by polling up to 100 × 50 ms (5 s) for the target, then waiting
            // 100 ms more so the write can finish.
            for (int i = 0; i < 100 && !File.Exists(sTarget); i++) Thread.Sleep(50);
            Thread.Sleep(100);
            Assert.Equal("download 17", File.ReadAllText(sTarget));
            // The failed job leaves no file and doesn't stop the other job.
            Assert.False(File.Exists(sTarget + ".none"));
        }

        [Fact]
        public void ReplicationIsRaisedOnTheProjectsOtherServers()
        {
            Doc oDoc = NewDocument(".txt");
            object oFile = Column(oDoc.Id, "FI.FILE_ID");
            // Order 17800 is configured on servers 1, 2 and 3, and the file already has a replica
            // row on server 3 with status 2.
            Server.Sql("DELETE FROM ORDER_REPLICA_SERVER_CONFIG WHERE ORDER_ID = 17800; INSERT INTO ORDER_REPLICA_SERVER_CONFIG VALUES (17800, 1), (17800, 2), (17800, 3);" +
                "UPDATE DOC_INFO SET ORDER_ID = 17800 WHERE IDOC_ID = " + oDoc.Id + "; INSERT INTO FILE_REPLICA (FILE_ID, SERVER_ID, STATUS) VALUES (" + oFile + ", 3, 2)");
            Shared.Tools oSession = Show() == null ? null : Session;
            string sErr = "";

            // Afterwards servers 2 and 3 both hold status 1, and server 1, the file's own server
            // from NewDocument, gets no row.
            Assert.Equal(1, new FileManager.FileManager(ref oSession).CheckAndRaiseReplicationRequest(oDoc.Id, Convert.ToInt32(oFile), true, false, "", -1, ref sErr));
            Assert.Equal("2:1,3:1", Server.Sql("SELECT string_agg(SERVER_ID || ':' || STATUS, ',' ORDER BY SERVER_ID) FROM FILE_REPLICA WHERE FILE_ID = " + oFile).ToString());
        }
    }
}
