/*
 * Drives the document tools through Show() against the database reached by Server.Sql and the
 * vault files made by NewDocument, then checks return codes, changed rows, copied files and open
 * forms. Private helpers supply the fixtures most tests share: a document's file id, file
 * associations and a two-stage workflow run with one open routing. Most calls return 1 on success
 * and -1 on refusal, with the reason in sErr or in a dialog text recorded by a Dialogs scope. Many
 * setups delete their fixed ids such as 16100 before inserting them, so a rerun starts from the
 * same rows.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using static GarraVo.Tests.Setup;

namespace GarraVo.Tests
{
    /// <summary>The framework's document jobs that reach Document.DocumentTools through cInterfaceImpl (oTools.oIShowObj):
    /// pickers, previews and viewers of vault files, transmittal and link checks, check-in/out and workspace work.</summary>
    public class DocumentToolsTests
    {
        /// <summary>
        /// Reads the FI.FILE_ID column of the document through Column and converts it, so tests can
        /// key FILE_INDEX and DOC_ASSOCIATED_FILES rows by file rather than by document id.
        /// </summary>
        private static int FileOf(Doc voDoc)
        {
            return Convert.ToInt32(Column(voDoc.Id, "FI.FILE_ID"));
        }

        /// <summary>Associates the file of voFile with the document as that type, at that revision and routing step.</summary>
        private static void Associate(Doc voDoc, Doc voFile, int viAssoType, int viRevNo, string vsRouting = "NULL, NULL, NULL", string vsBy = "admin")
        {
            // vsRouting is spliced in unquoted as three comma-separated values for RUN_ID,
            // ROUTING_ID and ROUTING_SUB_ID, so "16120, 16120, 0" ties the row to run 16120,
            // routing 16120, sub 0, and the default leaves all three NULL. The same batch raises
            // DOC_INFO.ASSOCIATION_STATUS by one per association, which tests read back as a
            // count.
            Server.Sql(string.Format("INSERT INTO DOC_ASSOCIATED_FILES (IDOC_ID, INT_REV_NO, ASSO_TYPE, FILE_ID, RUN_ID, ROUTING_ID, ROUTING_SUB_ID, CREATED_BY) VALUES ({0}, {1}, {2}, {3}, {4}, '{5}');" +
                "UPDATE DOC_INFO SET ASSOCIATION_STATUS = ASSOCIATION_STATUS + 1 WHERE IDOC_ID = {0}", voDoc.Id, viRevNo, viAssoType, FileOf(voFile), vsRouting, vsBy));
        }

        /// <summary>A workflow run viRun of the document (team viRun: stage 1 admin, then stage 2 next-user) with an open
        /// routing of stage 1 to vsTo.</summary>
        private static void Routed(Doc voDoc, int viRun, string vsTo, string vsType = "DOC", int viObject = -1)
        {
            // Clears run viRun and team viRun first so the setup repeats cleanly, then reuses
            // viRun as run, team and routing id. {1} is the object id (viObject when positive,
            // else the document id) and {3} the object type, so a task run is built with "TSK" and
            // the task id. The single routing history row goes to vsTo at stage 1, and its STATUS
            // is left to the column default, which the send tests expect to read as 0.
            Server.Sql(string.Format(@"DELETE FROM WF_RUN_ROUTING_HISTORY WHERE RUN_ID = {0}; DELETE FROM WF_RUN_STAGE_STATUS WHERE RUN_ID = {0}; DELETE FROM WF_RUN WHERE RUN_ID = {0};
                DELETE FROM WF_TEAM_STAGE_DET WHERE WF_TEAM_ID = {0}; DELETE FROM WF_TEAM_STAGE_RES WHERE WF_TEAM_ID = {0};
                INSERT INTO WF_TEAM_STAGE_DET (WF_TEAM_ID, STAGE_ID, STAGE_NAME, ACCEPTED) VALUES ({0}, 1, 'Check', 2), ({0}, 2, 'Approve', NULL);
                INSERT INTO WF_TEAM_STAGE_RES VALUES ({0}, 1, 'admin'), ({0}, 2, 'next-user');
                INSERT INTO WF_RUN (RUN_ID, OBJECT_ID, OBJECT_TYPE, WF_TEAM_ID, GUIDED_UNGUIDED) VALUES ({0}, {1}, '{3}', {0}, 1);
                INSERT INTO WF_RUN_STAGE_STATUS (RUN_ID, STAGE_ID, ROUTING_ID) VALUES ({0}, 1, {0});
                INSERT INTO WF_RUN_ROUTING_HISTORY (ROUTING_ID, RUN_ID, SEQUENCE, ROUTE_SUB_TYPE, SENT_TO_STAGE_ID, SENT_TO) VALUES ({0}, {0}, 1, 2, 1, '{2}')",
                viRun, viObject > 0 ? viObject : voDoc.Id, vsTo, vsType));
        }

        /// <summary>The form of that type name still open (the viewers are not modal).</summary>
        private static Form Open(string vsType)
        {
            // Takes the last match because earlier viewers of the same type may still be open;
            // Enumerable.Last throws when none is open, which fails the test.
            return Application.OpenForms.Cast<Form>().Last(f => f.GetType().Name == vsType);
        }

        #region Pickers and lookups

        [Fact]
        public void RestrictedFileTypesAreThoseOfTheObject()
        {
            // Object 16100 gets two types and 16101 one; the expected result holds only 16100's
            // types, and sorted although .EXE was inserted first, since Assert.Equal compares the
            // sequences element by element.
            Server.Sql("DELETE FROM DOC_RESTRICTED_FILE_TYPES WHERE OBJECT_ID IN (16100, 16101); INSERT INTO DOC_RESTRICTED_FILE_TYPES (OBJECT_ID, FILE_TYPE) VALUES (16100, '.EXE'), (16100, '.BAT'), (16101, '.DWG')");
            DataSet oDs = null;
            string sErr = "";
            Assert.Equal(1, Show().GetRestrictedFileTypes(ref oDs, 16100, Shared.NucleusEnumerators.Document.Objects.Document, Shared.NucleusEnumerators.Document.ObjectSubType.None, ref sErr));
            Assert.Equal(new[] { ".BAT", ".EXE" }, oDs.Tables[0].Rows.Cast<DataRow>().Select(r => r["FILE_TYPE"].ToString()));
        }

        [Fact]
        public void GetDocumentsHandsBackThePickedDocumentOrNothing()
        {
            Doc oDoc = NewDocument(".txt");
            DataSet oDs = null;
            string sErr = "";
            // Within the PickDocuments scope given oDoc.Id, the call is expected to return 1 and a
            // single row for that document.
            using (PickDocuments(null, oDoc.Id)) Assert.Equal(1, Show().Get_Documents(ref oDs, ref sErr, true));
            Assert.Equal(oDoc.Id, Convert.ToInt32(oDs.Tables[0].Rows.Cast<DataRow>().Single()["IDOC_ID"]));
            Assert.Equal(oDoc.Name, oDs.Tables[0].Rows[0]["ORIGINAL_F_NAME"]);
            // Kept to prove that a pick of nothing (return 0) leaves the ref DataSet as the same
            // instance rather than replacing it.
            DataSet oDsKept = oDs;
            using (PickDocuments(null)) Assert.Equal(0, Show().Get_Documents(ref oDs, ref sErr, false));
            Assert.Same(oDsKept, oDs);
        }

        [Fact]
        public void TimesheetPickerListsOnlyTheProjectsDocuments()
        {
            Doc oInProject = NewDocument(".txt"), oOther = NewDocument(".txt");
            // ORDER_ID 1 ties only oInProject to the project; the lowercase "prj-001" is expected
            // to reach that project.
            Server.Sql("UPDATE DOC_INFO SET ORDER_ID = 1 WHERE IDOC_ID = " + oInProject.Id);
            // Collects the document ids the picker listed, so the test can check that oOther was
            // filtered out before any pick.
            List<int> lListed = new List<int>();
            DataSet oDs = null;
            string sErr = "";
            using (PickDocuments(lListed, oInProject.Id)) Show().Get_Documents(true, "prj-001", ref oDs, ref sErr);
            Assert.Contains(oInProject.Id, lListed);
            Assert.DoesNotContain(oOther.Id, lListed);
            Assert.Equal(oInProject.Id, Convert.ToInt32(oDs.Tables[0].Rows[0]["IDOC_ID"]));
            // An unknown project must end the call before frmDocumentPick opens, so no text is
            // recorded from it and sErr carries the reason.
            using (Dialogs oDlg = new Dialogs("frmDocumentPick"))
            {
                Show().Get_Documents(true, "NO-SUCH-PROJECT", ref oDs, ref sErr);
                Assert.Empty(oDlg.Texts);
            }
            Assert.Contains("does not exist", sErr);
        }

        [Fact]
        public void DocumentDetailsOfTheDocumentsHanded()
        {
            Doc oDoc1 = NewDocument(".txt"), oDoc2 = NewDocument(".txt");
            DataSet oDsIn = new DataSet(), oDsOut = null;
            // The input is a one-column table of ids handed with oDoc2 first; the expected output
            // puts oDoc1 first, so the result does not follow the input row order.
            oDsIn.Tables.Add().Columns.Add("IDOC_ID", typeof(int));
            oDsIn.Tables[0].Rows.Add(oDoc2.Id);
            oDsIn.Tables[0].Rows.Add(oDoc1.Id);
            int iRet = 0;
            string sErr = "";
            Assert.Equal(1, Show().Get_DocumentDetails(oDsIn, ref oDsOut, ref iRet, ref sErr));
            Assert.Equal(1, iRet);
            Assert.Equal(new[] { oDoc1.Name, oDoc2.Name }, oDsOut.Tables[0].Rows.Cast<DataRow>().Select(r => r["ORIGINAL_F_NAME"].ToString()));
        }

        #endregion

        #region Transmittals and links

        [Fact]
        public void TransmittalLinkCountsOnlyLiveTransmittals()
        {
            Doc oDoc = NewDocument(".txt");
            // Transmittal 16100 has TRANS_STATUS 3 and 16101 status 1; at first the document sits
            // only in 16100, which the two checks that follow do not count as a link.
            Server.Sql("DELETE FROM TRANSMITTAL_MST WHERE TRANS_ID IN (16100, 16101); DELETE FROM TRANS_DOC_DET WHERE TRANS_ID IN (16100, 16101);" +
                "INSERT INTO TRANSMITTAL_MST (TRANS_ID, TRANS_REF_NO, TRANS_STATUS) VALUES (16100, 'TR-16100', 3), (16101, 'TR-16101', 1);" +
                "INSERT INTO TRANS_DOC_DET VALUES (16100, " + oDoc.Id + ")");
            string sErr = "";
            Assert.Equal(-1, Show().IsDocLinkedToOtherTransmittal(oDoc.Id, ref sErr));
            Assert.False(Show().IsDocLinkedToOtherObjects(oDoc.Id, ref sErr));
            // Linking to 16101 turns the result to 1, and sErr names only that transmittal's
            // reference number.
            Server.Sql("INSERT INTO TRANS_DOC_DET VALUES (16101, " + oDoc.Id + ")");
            Assert.Equal(1, Show().IsDocLinkedToOtherTransmittal(oDoc.Id, ref sErr));
            Assert.Contains("TR-16101", sErr);
            Assert.DoesNotContain("TR-16100", sErr);
        }

        [Fact]
        public void LinkedToOtherObjectsNamesTheTaskOrPart()
        {
            Doc oDoc = NewDocument(".txt");
            string sErr = "";
            Assert.False(Show().IsDocLinkedToOtherObjects(oDoc.Id, ref sErr));
            // One task link in WBS_OBJECTS and one part link in PART_DOCUMENTS; the message is
            // expected to mention both kinds.
            Server.Sql("INSERT INTO WBS_OBJECTS (TASK_ID, OBJECT_ID) VALUES (16100, " + oDoc.Id + "); INSERT INTO PART_DOCUMENTS (PART_ID, IDOC_ID) VALUES (16100, " + oDoc.Id + ")");
            Assert.True(Show().IsDocLinkedToOtherObjects(oDoc.Id, ref sErr));
            Assert.Contains("part", sErr);
            Assert.Contains("task", sErr);
        }

        [Fact]
        public void ReleaseTransmittalRefusesCheckedOutObsoleteAndMissingDocuments()
        {
            Doc oGood = NewDocument(".txt"), oOut = NewDocument(".txt"), oObsolete = NewDocument(".txt");
            // oOut is checked out by another user and oObsolete gets DOC_STATUS 4, which the
            // expected remarks below treat as obsolete.
            CheckedOutBy(oOut.Id, "someone");
            Server.Sql("UPDATE DOC_INFO SET DOC_STATUS = 4 WHERE IDOC_ID = " + oObsolete.Id);
            DataTable oDt = new DataTable();
            oDt.Columns.Add("IDOC_ID", typeof(int));
            oDt.Rows.Add(oGood.Id);
            string sErr = "";
            // With only the good row in the table the check passes and returns 1.
            Assert.Equal(1, Show().ValidateReleaseTransDocs(ref oDt, ref sErr));
            // -16100 is an id no document has.
            foreach (int iDoc in new[] { oOut.Id, oObsolete.Id, -16100 }) oDt.Rows.Add(iDoc);
            Assert.Equal(-1, Show().ValidateReleaseTransDocs(ref oDt, ref sErr));
            // The call writes a REMARKS column into the table handed by ref, one remark per row in
            // row order and empty for the good document; sErr names the refused documents by their
            // D- number.
            Assert.Equal(new[] { "", "The document is checked out by someone.", "The document is obsolete.", "The document does not exist." },
                oDt.Rows.Cast<DataRow>().Select(r => r["REMARKS"].ToString()));
            Assert.Contains("D-" + oObsolete.Id, sErr);
        }

        #endregion

        #region Check-in, check-out and workspace

        [Fact]
        public void CheckOutSettlesAnEarlierTransferOrWaitsForIt()
        {
            Doc oArrived = NewDocument(".txt", "arrived"), oMissing = NewDocument(".txt");
            // Both files are marked with UPLOAD_STATUS 1, but only oArrived's vault file remains
            // after the delete, so only its transfer can be settled.
            Server.Sql("UPDATE FILE_INDEX SET UPLOAD_STATUS = 1 WHERE FILE_ID IN (" + FileOf(oArrived) + ", " + FileOf(oMissing) + ")");
            File.Delete(oMissing.Vault);
            DataSet oDs = null;
            string sErr = "";
            // Messages shown during the two calls are caught by the Dialogs scope instead of
            // waiting on the test.
            using (new Dialogs())
            {
                Assert.Equal(1, Show().CheckIn_CheckOut(oArrived.Id, Shared.Enumerators.FileOperationType.CheckOut, ref oDs, ref sErr));
                Assert.Equal(-1, Show().CheckIn_CheckOut(oMissing.Id, Shared.Enumerators.FileOperationType.CheckOut, ref oDs, ref sErr));
            }
            Assert.Equal("admin", Column(oArrived.Id, "FI.COUT_BY"));
            // Settling the arrived transfer moves UPLOAD_STATUS from 1 to 2 alongside the
            // check-out.
            Assert.Equal(2, Column(oArrived.Id, "FI.UPLOAD_STATUS"));
            Assert.Contains("has not completed", sErr);
            // The refused document is left not checked out.
            Assert.Equal(DBNull.Value, Column(oMissing.Id, "FI.COUT_BY"));
        }

        [Fact]
        public void MultipleCheckInKeepsTheDocumentsCheckedIn()
        {
            Doc oDoc1 = NewDocument(".txt"), oDoc2 = NewDocument(".txt"), oNotOut = NewDocument(".txt");
            // Only oDoc1 and oDoc2 are marked checked out by admin, each with COUT_PATH set to the
            // path Local returns for its name and edited text.
            foreach (Doc oDoc in new[] { oDoc1, oDoc2 })
                Server.Sql("UPDATE FILE_INDEX SET COUT_BY = 'admin', COUT_PATH = '" + Local(oDoc.Name, "edited " + oDoc.Id) + "' WHERE FILE_ID = " + FileOf(oDoc));
            List<int> lDocs = new List<int> { oDoc1.Id, oNotOut.Id, oDoc2.Id };
            string sErr = "";
            // lDocs is passed by ref: afterwards it holds only the documents that were checked in,
            // in their original order, and sErr carries an "id: reason" line for each refused one.
            Show().MultipleCheckIn(ref lDocs, ref sErr);
            Assert.Equal(new[] { oDoc1.Id, oDoc2.Id }, lDocs);
            // The vault file now holds the edited text, so check-in takes the file found at
            // COUT_PATH.
            Assert.Equal("edited " + oDoc2.Id, File.ReadAllText(oDoc2.Vault));
            Assert.Equal(DBNull.Value, Column(oDoc1.Id, "FI.COUT_BY"));
            Assert.Contains(oNotOut.Id + ": The document D-" + oNotOut.Id + " is not checked out.", sErr);
        }

        [Fact]
        public void CopyOutWorkspaceCopiesOnlyADocumentRoutedToTheUser()
        {
            Doc oDoc = NewDocument(".txt", "routed");
            string sFolder = Path.Combine(Work, "copy-out");
            // Points admin's check-out folder at a test folder; the finally block puts NULL back
            // so other tests are not affected.
            Server.Sql("UPDATE USER_MSTR SET DEFAULT_CHECK_OUT_PATH = '" + sFolder + "' WHERE LOGIN_NAME = 'admin'");
            string sErr = "";
            try
            {
                Assert.Equal(-1, Show().CopyOutWorkspace(oDoc.Id, 0, ref sErr));
                Assert.Contains("not in your workspace", sErr);
                // Routing the document to admin puts it in the user's workspace, and the same call
                // now copies the file there under its original name.
                Routed(oDoc, 16110, "admin");
                Assert.Equal(1, Show().CopyOutWorkspace(oDoc.Id, 0, ref sErr));
                Assert.Equal("routed", File.ReadAllText(Path.Combine(sFolder, oDoc.Name)));
            }
            finally { Server.Sql("UPDATE USER_MSTR SET DEFAULT_CHECK_OUT_PATH = NULL WHERE LOGIN_NAME = 'admin'"); }
        }

        [Fact]
        public void CancelCommentingDropsOnlyTheCommentsOfTheOpenRouting()
        {
            Doc oDoc = NewDocument(".txt"), oNew = NewDocument(".txt"), oSent = NewDocument(".txt"), oAttachment = NewDocument(".txt");
            // Run 16120 has routing 16120 open to admin; routing 16121 of the same run is added
            // with STATUS 1.
            Routed(oDoc, 16120, "admin");
            Server.Sql("INSERT INTO WF_RUN_ROUTING_HISTORY (ROUTING_ID, RUN_ID, SENT_TO, STATUS) VALUES (16121, 16120, 'admin', 1)");
            // Three associations: oNew as type 1 on the open routing, oSent as type 1 on routing
            // 16121, and oAttachment as type 6 on the open routing.
            Associate(oDoc, oNew, 1, 0, "16120, 16120, 0");
            Associate(oDoc, oSent, 1, 0, "16120, 16121, 0");
            Associate(oDoc, oAttachment, 6, 0, "16120, 16120, 0");
            // Only oNew is expected to go, so the cancel removes type 1 rows of the open routing
            // alone.
            Show().CancelCommentingOrReview(new List<int> { oDoc.Id });
            // Sums the remaining FILE_IDs in one query to check which rows are left; the cast to
            // long gives the expected value the boxed type of the sum, as the 1L counts elsewhere
            // do.
            Assert.Equal((long)FileOf(oSent) + FileOf(oAttachment), Server.Sql("SELECT SUM(FILE_ID) FROM DOC_ASSOCIATED_FILES WHERE IDOC_ID = " + oDoc.Id));
            // Three Associate calls raised the count by three; the expected 2 shows the cancel
            // takes one back for the dropped row.
            Assert.Equal(2, Column(oDoc.Id, "DI.ASSOCIATION_STATUS"));
        }

        #endregion

        #region Workflow

        [Fact]
        public void AutoVueWorkflowOpensTheSendWindowOnlyForTheRoutedUser()
        {
            Doc oDoc = NewDocument(".txt");
            Routed(oDoc, 16130, "admin");
            string sErr = "";
            // Dialogs("frmWorkFlow") records that window, so a single text means the send window
            // opened once.
            using (Dialogs oDlg = new Dialogs("frmWorkFlow"))
            {
                Assert.Equal(1, Show().ShowWorkflowforAutoVue(oDoc.Id, ref sErr));
                Assert.Single(oDlg.Texts);
            }
            // Moving the open routing to another user leaves admin no longer the routed user, and
            // the call refuses with that message.
            Server.Sql("UPDATE WF_RUN_ROUTING_HISTORY SET SENT_TO = 'someone' WHERE RUN_ID = 16130");
            Assert.Equal(-1, Show().ShowWorkflowforAutoVue(oDoc.Id, ref sErr));
            Assert.Equal("This user is not an active user to send the document.", sErr);
        }

        [Fact]
        public void PromptAndSendRoutesTheDocumentOnWhenTheUserAgrees()
        {
            Doc oDoc = NewDocument(".txt");
            Routed(oDoc, 16140, "admin");
            string sErr = "";
            using (Dialogs oDlg = new Dialogs())
            {
                // The default Dialogs answer is not yes: the call returns 0 after asking, and the
                // routing stays open to admin.
                Assert.Equal(0, Show().PromptAndSentDocTask(oDoc.Id, true, ref sErr));
                Assert.Contains("Send the document to the next stage now?", oDlg.Texts);
            }
            Assert.Equal(1L, Server.Sql("SELECT COUNT(*) FROM WF_RUN_ROUTING_HISTORY WHERE RUN_ID = 16140 AND STATUS = 0 AND SENT_TO = 'admin'"));
            // Answering yes sends it on: the open routing (STATUS 0) now goes to next-user, stage
            // 2's resource set up by Routed.
            using (new Dialogs().Yes()) Assert.Equal(1, Show().PromptAndSentDocTask(oDoc.Id, true, ref sErr));
            Assert.Equal("next-user", Server.Sql("SELECT SENT_TO FROM WF_RUN_ROUTING_HISTORY WHERE RUN_ID = 16140 AND STATUS = 0"));
        }

        [Fact]
        public void PromptAndSendRoutesTheDocumentsTaskWhenItHasOne()
        {
            Doc oDoc = NewDocument(".txt");
            // The document is linked to task 16150, and the run is built on the task (object type
            // TSK, object id 16150) rather than on the document.
            Server.Sql("DELETE FROM WBS_DETAILS WHERE TASK_ID = 16150; INSERT INTO WBS_DETAILS (TASK_ID, TASK_NAME) VALUES (16150, 'Design');" +
                "INSERT INTO WBS_OBJECTS (TASK_ID, OBJECT_ID) VALUES (16150, " + oDoc.Id + ")");
            Routed(oDoc, 16150, "admin", "TSK", 16150);
            string sErr = "";
            // Called with false and outside any Dialogs scope, the send goes through without any
            // answer being given.
            Assert.Equal(1, Show().PromptAndSentDocTask(oDoc.Id, false, ref sErr));
            Assert.Equal("next-user", Server.Sql("SELECT SENT_TO FROM WF_RUN_ROUTING_HISTORY WHERE RUN_ID = 16150 AND STATUS = 0"));
        }

        #endregion

        #region Viewers and previews of vault files

        [Fact]
        public void PreviewCopiesTheVersionAskedOrRefusesAnUnknownRevision()
        {
            Doc oDoc = NewDocument(".txt", "version 1"), oKept = NewDocument(".txt", "version 0");
            // The document is at version 1 with text "version 1"; a DOC_INFO_VER row records
            // version 0 at revision 0 with oKept's file, whose text is "version 0".
            Server.Sql("UPDATE DOC_INFO SET VERSION_NO = 1 WHERE IDOC_ID = " + oDoc.Id + "; INSERT INTO DOC_INFO_VER (IDOC_ID, INT_REV_NO, VERSION_NO, FILE_ID) VALUES (" + oDoc.Id + ", 0, 0, " + FileOf(oKept) + ")");
            string sPath = "", sErr = "";
            DataSet oDsErr = null;
            using (new Dialogs())
            {
                // Revision -1 with version 0 is expected to give the file listed in DOC_INFO_VER;
                // revision 0 with version 1 gives the current file; revision 5 does not exist and
                // is refused.
                Assert.Equal(1, Show().PRevViewDocuments(oDoc.Id, -1, 0, Shared.Enumerators.ControlSettings.ViewerSettings.Default, ref sPath, ref oDsErr, ref sErr));
                Assert.Equal("version 0", File.ReadAllText(sPath));
                Assert.Equal(1, Show().PRevViewDocuments(oDoc.Id, 0, 1, Shared.Enumerators.ControlSettings.ViewerSettings.Default, ref sPath, ref oDsErr, ref sErr));
                Assert.Equal("version 1", File.ReadAllText(sPath));
                Assert.Equal(-1, Show().PRevViewDocuments(oDoc.Id, 5, -1, Shared.Enumerators.ControlSettings.ViewerSettings.Default, ref sPath, ref oDsErr, ref sErr));
            }
            // The refusal reason comes back as an ERROR row in oDsErr.
            Assert.Equal("The document " + oDoc.Id + " has no revision 5.", oDsErr.Tables[0].Rows[0]["ERROR"]);
        }

        [Fact]
        public void AssociatedFileOfAnEarlierRevisionIsViewedOnlyWhenAsked()
        {
            Doc oDoc = NewDocument(".txt"), oComment = NewDocument(".txt", "old comment");
            // The document moves to revision 1 while the comment stays associated at revision 0.
            Server.Sql("UPDATE DOC_INFO SET INT_REV_NO = 1 WHERE IDOC_ID = " + oDoc.Id);
            Associate(oDoc, oComment, 1, 0);
            string sErr = "";
            using (new Dialogs())
            {
                // With the flag false the earlier-revision file is refused; with true, asking for
                // type 6 is refused because the file is associated as type 1, and type 1 opens it.
                Assert.Equal(-1, Show().ViewAssociatedDocument(oDoc.Id, FileOf(oComment), 1, false, ref sErr));
                Assert.Contains("earlier revision", sErr);
                Assert.Equal(-1, Show().ViewAssociatedDocument(oDoc.Id, FileOf(oComment), 6, true, ref sErr));
                Assert.Equal(1, Show().ViewAssociatedDocument(oDoc.Id, FileOf(oComment), 1, true, ref sErr));
                Assert.Contains(oComment.Name, Open("frmViewDocument").Controls[0].Text);
            }
            // The viewed copy lands in the WRENCHTEMP folder under the system temp path, under the
            // file's original name.
            Assert.Equal("old comment", File.ReadAllText(Path.Combine(Path.GetTempPath(), "WRENCHTEMP", oComment.Name)));
        }

        [Fact]
        public void PreviewOfAnAssociatedFileCopiesItReadOnly()
        {
            Doc oDoc = NewDocument(".txt"), oAttachment = NewDocument(".txt", "attached");
            Associate(oDoc, oAttachment, 6, 0);
            string sPath = "", sNone = "", sErr = "";
            using (new Dialogs())
            {
                // Only a file associated with a document can be previewed; oDoc's own file is
                // refused, and a separate sNone keeps that call's output away from sPath.
                Assert.Equal(1, Show().PreviewAssoDocument(FileOf(oAttachment), Shared.Enumerators.ControlSettings.ViewerSettings.Default, ref sPath, ref sErr));
                Assert.Equal(-1, Show().PreviewAssoDocument(FileOf(oDoc), Shared.Enumerators.ControlSettings.ViewerSettings.Default, ref sNone, ref sErr));
            }
            Assert.Equal("attached", File.ReadAllText(sPath));
            // The preview copy is left read-only.
            Assert.True(new FileInfo(sPath).IsReadOnly);
        }

        [Fact]
        public void AssociatedDetailsListTheFilesOfThatType()
        {
            Doc oDoc = NewDocument(".txt"), oComment = NewDocument(".txt"), oAttachment = NewDocument(".txt");
            Associate(oDoc, oComment, 1, 0);
            Associate(oDoc, oAttachment, 6, 0);
            string sErr = "", sShown = null;
            // The Answer callback copies the first control's text of frmAssoDetails and closes the
            // form, so the listing can be checked after the call returns.
            using (new Dialogs().Answer("frmAssoDetails", f => { sShown = f.Controls[0].Text; f.Close(); }))
                Assert.Equal(1, Show().ShowAssoDetails(oDoc.Id, 6, ref sErr));
            Assert.Contains(oAttachment.Name, sShown);
            Assert.DoesNotContain(oComment.Name, sShown);
            // A missing document returns -1.
            Assert.Equal(-1, Show().ShowAssoDetails(-16100, 6, ref sErr));
        }

        [Fact]
        public void MarkupViewerOpensTheRevisionWithItsComments()
        {
            Doc oDoc = NewDocument(".txt", "drawing"), oComment = NewDocument(".txt");
            Associate(oDoc, oComment, 1, 0);
            string sErr = "";
            using (Dialogs oDlg = new Dialogs())
            {
                // With -1 as revision the markup viewer opens and shows the name of the type 1
                // comment associated with the document.
                Assert.Equal(1, Show().ViewSpector(oDoc.Id, -1, ref sErr));
                Assert.Contains(oComment.Name, Open("frmSpecterViewer").Controls[0].Text);
                // A missing document is refused with a dialog saying it has no file in the vault.
                Assert.Equal(-1, Show().ViewSpector(-16100, -1, ref sErr));
                Assert.Contains(oDlg.Texts, t => t.Contains("has no file in the vault"));
            }
        }

        [Fact]
        public void OpenSaveCopiesTheFileToTheTargetOrRefusesAnotherObjectsFile()
        {
            Doc oDoc = NewDocument(".txt"), oAttachment = NewDocument(".txt", "saved");
            Associate(oDoc, oAttachment, 6, 0);
            string sTarget = Path.Combine(Work, "save-copy", "copy.txt"), sSource = "", sErr = "";
            Directory.CreateDirectory(Path.GetDirectoryName(sTarget));
            // The attachment is copied to sTarget, and sSource is set to that same path.
            Assert.Equal(1, Show().OpenSaveDocuments(FileOf(oAttachment), sTarget, oDoc.Id, 6, ref sSource, ref sErr));
            Assert.Equal(sTarget, sSource);
            Assert.Equal("saved", File.ReadAllText(sTarget));
            // Asking for type 1 fails because the file is associated to oDoc only as type 6.
            Assert.Equal(-1, Show().OpenSaveDocuments(FileOf(oAttachment), sTarget, oDoc.Id, 1, ref sSource, ref sErr));
            Assert.Contains("not in the vault as an associated file", sErr);
        }

        #endregion
    }
}
