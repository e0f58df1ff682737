/*
 * Drives the framework's document-add calls on the object that Show() returns, then reads the
 * resulting rows back through Server.Sql to check them. Each screen the add code opens is answered
 * by a Dialogs built with AddScreen, PickDocuments or Answer. Each Dialogs is disposed right after
 * the one call it serves, so its timer stops before the asserts run. Correspondence starts a
 * thread that the reply and level tests then extend. TaskWithTeam rewrites fixed task and team
 * rows, and NewNo makes fresh numbers, so the tests can be rerun against the same database.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using static GarraVo.Tests.Setup;

namespace GarraVo.Tests
{
    /// <summary>The framework's document adds, correspondence replies, associations and references (Document.DocumentTools),
    /// reached through cInterfaceImpl as the framework calls it.</summary>
    public class DocumentAddTests
    {
        /// <summary>The user names the file (and the number, when given) on the add screen and clicks OK; vHanded gets the values it showed.</summary>
        private static Dialogs AddScreen(string vsFile, string vsDocNo = null, Action<string> vHanded = null)
        {
            // The answer reads lblHanded before it fills any field, so vHanded sees what the
            // screen was given, not what was typed. When vsDocNo is null, txtDocNo keeps whatever
            // the screen put there.
            return new Dialogs().Answer("frmNewDocument", f =>
            {
                vHanded?.Invoke(f.Controls["lblHanded"].Text);
                f.Controls["txtFilePath"].Text = vsFile;
                if (vsDocNo != null) f.Controls["txtDocNo"].Text = vsDocNo;
                ((Button)f.Controls["btnOK"]).PerformClick();
            });
        }

        /// <summary>
        /// The result is N followed by the first 10 hex digits of a new GUID, such as N3f2a9c01d4.
        /// The number is fresh on each run, which matters because an add refuses a number that
        /// already exists.
        /// </summary>
        private static string NewNo() { return "N" + Guid.NewGuid().ToString("N").Substring(0, 10); }

        /// <summary>
        /// Converts the scalar from Server.Sql to an int so that COUNT, MAX and id queries compare
        /// with Assert.Equal.
        /// </summary>
        private static int Int(string vsSql) { return Convert.ToInt32(Server.Sql(vsSql)); }

        /// <summary>Adds a correspondence starting a thread; riMailID is its mail.</summary>
        private static int Correspondence(int viDirection, ref int riMailID, string vsCaption = "")
        {
            int iDoc = 0, iWf = 0;
            string sErr = "";
            DataSet oDs = null;
            // The add screen gets a new number. The call passes true and viDirection and must
            // return 1 and fill riMailID, which later calls use as the thread's mail.
            using (AddScreen(Local("letter.txt", "letter"), NewNo()))
                Assert.Equal(1, Show().Add(1, ref iDoc, ref iWf, true, ref oDs, 0, 0, ref vsCaption, viDirection, 3, ref riMailID, 0, "", ref sErr));
            return iDoc;
        }

        [Fact]
        public void ClientCommentBecomesADocumentAttachedToTheCommentedOne()
        {
            var oDoc = NewDocument(".txt");
            DataSet oDs = new DataSet();
            DataTable oDt = oDs.Tables.Add();
            // These are the columns the comment add reads from the commented document's row. The
            // CLIENT_REF value CR plus the id reappears inside the new comment's number.
            foreach (string sCol in new[] { "GENO_KEY", "IDOC_ID", "DOC_NO", "CLIENT_REF" }) oDt.Columns.Add(sCol);
            oDt.Rows.Add("3", oDoc.Id, "D-" + oDoc.Id, "CR" + oDoc.Id);
            string sPath = "", sErr = "";
            // AddAssociatedDocument must return 1, with sErr shown on failure, and it fills sPath
            // with the new file's vault path.
            using (AddScreen(Local("comment.txt", "comment")))
                Assert.True(Show().AddAssociatedDocument(ref oDs, oDoc.Id, 1, ref sPath, ref sErr) == 1, sErr);
            // The comment text is found among the commented document's associations under 11, not
            // under the 1 passed to the call.
            Assert.Equal("comment", System.IO.File.ReadAllText(Associated(oDoc.Id, 11)));
            // The comment document is numbered PRJ-001-CR<id>-CC-1, the first comment on that
            // client reference. Its vault path is the one returned in sPath.
            Assert.Equal(sPath, Server.Sql("SELECT FI.VAULT_PATH FROM DOC_INFO DI INNER JOIN FILE_INDEX FI ON FI.FILE_ID = DI.FILE_ID WHERE DI.DOC_NO = 'PRJ-001-CR" + oDoc.Id + "-CC-1'"));
        }

        [Fact]
        public void AddRegistersTheFileNamedOnTheAddScreen()
        {
            int iDoc = 0, iWf = -1, iMail = 0;
            string sErr = "", sCaption = "", sNo = NewNo(), sHanded = null;
            DataSet oDs = null;
            // No number is typed on the screen, so the sNo passed to Add is used, as the DOC_NO
            // check shows. sHanded captures lblHanded.
            using (AddScreen(Local("plan.txt", "plan"), null, s => sHanded = s))
                Assert.Equal(1, Show().Add(1, ref iDoc, ref iWf, false, ref oDs, 0, 0, ref sCaption, 0, 3, ref iMail, 0, sNo, ref sErr));
            // The screen was told the project id 1 that was passed first.
            Assert.Contains("Project: 1", sHanded);
            // iWf goes in as -1 and comes out as 0, which shows Add wrote it.
            Assert.Equal(0, iWf);
            Assert.Equal(sNo, Column(iDoc, "DI.DOC_NO").ToString());
            // ORDER_ID 1 and GENO_KEY 3 match the 1 and 3 passed to Add. DOC_TYPE is 1 here, while
            // a correspondence is stored with 2.
            Assert.Equal("1|3|1", Column(iDoc, "DI.ORDER_ID || '|' || DI.GENO_KEY || '|' || FI.DOC_TYPE"));
            Assert.Equal("plan", System.IO.File.ReadAllText(Column(iDoc, "FI.VAULT_PATH").ToString()));
            // The same number again is refused; a cancelled screen adds nothing.
            using (AddScreen(Local("plan.txt", "plan")))
                Assert.Equal(-1, Show().Add(1, ref iDoc, ref iWf, false, ref oDs, 0, 0, ref sCaption, 0, 3, ref iMail, 0, sNo, ref sErr));
            // The refusal of the same number returns -1 and puts the reason in sErr.
            Assert.Contains("already exists", sErr);
            // A Dialogs given frmNewDocument closes the add screen without OK, and Add reports
            // that as 0, not -1.
            using (new Dialogs("frmNewDocument"))
                Assert.Equal(0, Show().Add(1, ref iDoc, ref iWf, false, ref oDs, 0, 0, ref sCaption, 0, 3, ref iMail, 0, NewNo(), ref sErr));
        }

        [Fact]
        public void CorrespondenceStartsAThreadAndALevelJoinsIt()
        {
            int iMail = 0, iDoc = 0, iMail2 = 0;
            // NewNo makes the caption unique, so the GROUP_CAPTION check below can only match this
            // thread.
            string sErr = "", sCaption = "Site letters " + NewNo();
            int iFirst = Correspondence(0, ref iMail, sCaption);
            // A correspondence gets DOC_TYPE 2, and its mail is the head of its own group.
            Assert.Equal(2, Convert.ToInt32(Column(iFirst, "FI.DOC_TYPE")));
            Assert.Equal(iMail, Int("SELECT GROUP_MAIL_ID FROM DOC_CORRESPONDENCE_MAIL WHERE IDOC_ID = " + iFirst));
            // Adds a level under mail iMail with direction 1, and iMail2 receives the new mail's
            // id.
            using (AddScreen(Local("answer.txt", "answer"), NewNo()))
                Assert.Equal(1, Show().AddCorrespondenceLevel(1, ref iDoc, iMail, 0, "", 1, 3, ref iMail2, iFirst, "", ref sErr));
            // Both the level's parent and its group are the first mail, it takes the thread's
            // caption, and its direction is the 1 passed in.
            Assert.Equal(iMail + "|" + iMail + "|" + sCaption + "|1", Server.Sql("SELECT M.PARENT_MAIL_ID || '|' || M.GROUP_MAIL_ID || '|' || M.GROUP_CAPTION || '|' || DC.MAIL_DIRECTION" +
                " FROM DOC_CORRESPONDENCE_MAIL M INNER JOIN DOC_CORRESPONDENCE DC ON DC.IDOC_ID = M.IDOC_ID WHERE M.MAIL_ID = " + iMail2));
            // The add screen is closed if it shows. The unknown mail 999999 makes the call return
            // -1 with the message checked next.
            using (new Dialogs("frmNewDocument"))
                Assert.Equal(-1, Show().AddCorrespondenceLevel(1, ref iDoc, 999999, 0, "", 1, 3, ref iMail2, iFirst, "", ref sErr));
            Assert.Contains("mail 999999 does not exist", sErr);
        }

        [Fact]
        public void ReplyGoesTheOtherWayInTheRepliedThread()
        {
            int iMail = 0;
            string sErr = "";
            // The thread starts with direction 0.
            int iFirst = Correspondence(0, ref iMail);
            using (AddScreen(Local("reply.txt", "reply"), NewNo()))
                Assert.Equal(1, Show().AddCorrespondenceReply(iFirst, iMail, 0, 0, "", 0, 55, 2, ref sErr));
            // The reply is stored with direction 1, the opposite of the 0 it answers. It sits in
            // the first mail's group, with OBJECT_ID 55 from the call.
            Assert.Equal("1|" + iMail + "|55", Server.Sql("SELECT DC.MAIL_DIRECTION || '|' || M.GROUP_MAIL_ID || '|' || M.OBJECT_ID FROM DOC_CORRESPONDENCE_MAIL M" +
                " INNER JOIN DOC_CORRESPONDENCE DC ON DC.IDOC_ID = M.IDOC_ID WHERE M.PARENT_MAIL_ID = " + iMail));
            // An id a million above the thread's document is expected to be outside the thread, so
            // the reply is refused with -1.
            Assert.Equal(-1, Show().AddCorrespondenceReply(iFirst + 1000000, iMail, 0, 0, "", 0, 0, 0, ref sErr));
            Assert.Contains("is not of the correspondence", sErr);
        }

        [Fact]
        public void ExistingDocumentsReplyToThePickedCorrespondence()
        {
            int iMail = 0, iMail2 = 0;
            string sErr = "";
            // This starts two separate threads, both with direction 1. oOnly lists both documents
            // as the ones offered for picking.
            int iFirst = Correspondence(1, ref iMail);
            int iOther = Correspondence(1, ref iMail2);
            Doc oDoc = NewDocument(".txt");
            DataSet oOnly = new DataSet();
            oOnly.Tables.Add().Columns.Add("IDOC_ID", typeof(int));
            oOnly.Tables[0].Rows.Add(iFirst);
            oOnly.Tables[0].Rows.Add(iOther);
            // iOther is picked, so the reply joins the second thread even though iFirst is listed
            // first.
            using (PickDocuments(null, iOther))
                Assert.Equal(1, Show().AddExisitingCorrespondenceReply(oDoc.Id.ToString(), ref sErr, oOnly));
            // The existing document's mail has the second thread's mail as its parent, and its
            // direction is 0, the opposite of that thread's 1.
            Assert.Equal(iMail2 + "|0", Server.Sql("SELECT M.PARENT_MAIL_ID || '|' || DC.MAIL_DIRECTION FROM DOC_CORRESPONDENCE_MAIL M" +
                " INNER JOIN DOC_CORRESPONDENCE DC ON DC.IDOC_ID = M.IDOC_ID WHERE M.IDOC_ID = " + oDoc.Id));
            // A document already in a thread is refused; nothing picked adds nothing.
            using (PickDocuments(null, iFirst))
                Assert.Equal(-1, Show().AddExisitingCorrespondenceReply(oDoc.Id.ToString(), ref sErr, oOnly));
            Assert.Contains("already in a correspondence thread", sErr);
            // When nothing is picked, the call returns 0 for a fresh document.
            using (PickDocuments(null))
                Assert.Equal(0, Show().AddExisitingCorrespondenceReply(NewDocument(".txt").Id.ToString(), ref sErr, oOnly));
        }

        [Fact]
        public void ExistingDocumentRepliesToOneOfTheThreadsLatestMails()
        {
            int iMail = 0;
            string sErr = "";
            int iFirst = Correspondence(0, ref iMail);
            // Two replies to the first mail leave the thread with two latest mails.
            for (int i = 0; i < 2; i++)
                using (AddScreen(Local("r.txt", "r"), NewNo()))
                    Assert.Equal(1, Show().AddCorrespondenceReply(iFirst, iMail, 0, 0, "", 0, 0, 0, ref sErr));
            // The test picks the later of the two replies.
            int iPick = Int("SELECT MAX(IDOC_ID) FROM DOC_CORRESPONDENCE_MAIL WHERE PARENT_MAIL_ID = " + iMail);
            List<int> lLatest = new List<int>();
            DataSet oReply = null;
            // The test expects lLatest to hold two entries afterwards. That matches the two
            // replies, not all three mails of the thread.
            using (PickDocuments(lLatest, iPick))
                Assert.Equal(1, Show().AddExisitingCorrespondenceReply(NewDocument(".txt").Id, iMail, 0, 0, "", 0, 0, ref oReply, ref sErr));
            Assert.Equal(2, lLatest.Count);
            // The first row of oReply names the parent mail, and that mail's document must be the
            // picked reply.
            Assert.Equal(iPick, Int("SELECT IDOC_ID FROM DOC_CORRESPONDENCE_MAIL WHERE MAIL_ID = " + oReply.Tables[0].Rows[0]["PARENT_MAIL_ID"]));
        }

        /// <summary>Task viTask with document number and genealogy and, when viTeam is above 0, a workflow team whose first stage is admin's.</summary>
        private static void TaskWithTeam(int viTask, int viTeam, string vsDocNo)
        {
            // Deletes the task's rows and team 16300 before inserting them again, so each run
            // starts from the same rows. Team 16300 has one stage, Check, held by admin. The
            // task's DOC_NO is vsDocNo and its client number is C- plus the task id. A viTeam of 0
            // or less stores NULL as the task's team.
            Server.Sql(string.Format("DELETE FROM WBS_DETAILS WHERE TASK_ID = {0}; DELETE FROM WBS_OBJECTS WHERE TASK_ID = {0};" +
                "DELETE FROM WF_TEAM_STAGE_RES WHERE WF_TEAM_ID = 16300; DELETE FROM WF_TEAM_STAGE_DET WHERE WF_TEAM_ID = 16300; DELETE FROM WF_TEAM_MST WHERE WF_TEAM_ID = 16300;" +
                "INSERT INTO WF_TEAM_MST VALUES (16300, 'Team 16300', 1); INSERT INTO WF_TEAM_STAGE_DET (WF_TEAM_ID, STAGE_ID, STAGE_NAME) VALUES (16300, 1, 'Check');" +
                "INSERT INTO WF_TEAM_STAGE_RES VALUES (16300, 1, 'admin');" +
                "INSERT INTO WBS_DETAILS (TASK_ID, TASK_NAME, DOC_NO, DOC_GENO_KEY, CLIENT_DOC_NO, WF_TEAM_ID) VALUES ({0}, 'Task', '{2}', 3, 'C-{0}', {1})",
                viTask, viTeam > 0 ? viTeam.ToString() : "NULL", vsDocNo));
        }

        [Fact]
        public void TaskDocumentTakesTheTasksNumbersAndStartsItsWorkflow()
        {
            int iDoc = 0;
            string sErr = "", sNo = NewNo();
            // Task 16301 gets number sNo, client number C-16301 and team 16300.
            TaskWithTeam(16301, 16300, sNo);
            // Empty numbers and vendor number V-1 are passed. The 0 before the file path allows
            // the workflow run, while the add below passes 1 there and gets no run.
            Assert.Equal(1, Show().Add_InWBS(16301, 1, ref iDoc, new Shared.Enumerators.DocumentTaskRevsionData(), 0, 0, "", "", "V-1", "", false, 0, Local("t.txt", "t"), ref sErr));
            // DOC_NO and CLIENT_DOC_NO are the task's, even though the call passed empty numbers.
            // VENDOR_DOC_NO is the V-1 from the call.
            Assert.Equal(sNo + "|C-16301|V-1", Column(iDoc, "DI.DOC_NO || '|' || DI.CLIENT_DOC_NO || '|' || DI.VENDOR_DOC_NO"));
            Assert.Equal(1, Int("SELECT COUNT(*) FROM WBS_OBJECTS WHERE TASK_ID = 16301 AND OBJECT_ID = " + iDoc));
            // The document's workflow run uses the task's team.
            Assert.Equal(16300, Int("SELECT WF_TEAM_ID FROM WF_RUN WHERE OBJECT_TYPE = 'DOC' AND OBJECT_ID = " + iDoc));
            // Prevented: no run; an unknown task adds nothing.
            Assert.Equal(1, Show().Add_InWBS(16301, 1, ref iDoc, new Shared.Enumerators.DocumentTaskRevsionData(), 0, 0, NewNo(), "", "", "", false, 1, Local("t.txt", "t"), ref sErr));
            // The assert expects null from Server.Sql, meaning the second document has no run row.
            Assert.Null(Server.Sql("SELECT RUN_ID FROM WF_RUN WHERE OBJECT_TYPE = 'DOC' AND OBJECT_ID = " + iDoc));
            Assert.Equal(-1, Show().Add_InWBS(16399, 1, ref iDoc, new Shared.Enumerators.DocumentTaskRevsionData(), 0, 0, NewNo(), "", "", "", false, 1, Local("t.txt", "t"), ref sErr));
            Assert.Contains("task 16399 does not exist", sErr);
        }

        [Fact]
        public void TaskDocumentOnTheAddScreenTakesThePredefinedRevision()
        {
            int iDoc = 0, iMail = 0;
            string sErr = "", sCaption = "", sNo = NewNo(), sOffered = null;
            DataSet oDs = null;
            // A team of 0 stores no team for task 16302.
            TaskWithTeam(16302, 0, sNo);
            using (new Dialogs().Answer("frmNewDocument", f =>
            {
                // The screen offers the task's document number in txtDocNo before the file is
                // named.
                sOffered = f.Controls["txtDocNo"].Text;
                f.Controls["txtFilePath"].Text = Local("w.txt", "w");
                ((Button)f.Controls["btnOK"]).PerformClick();
            }))
                Assert.Equal(1, Show().Add_InWBS(16302, 0, 1, ref iDoc, 2, 1, 0, "B", false, 0, ref oDs, 0, 0, ref sCaption, 0, 0, ref iMail, 0, "", ref sErr));
            Assert.Equal(sNo, sOffered);
            // The revision 2 and text B passed to Add_InWBS end up as INT_REV_NO and REV_NO_VALUE
            // 2 and USER_REV_NO_VALUE B.
            Assert.Equal("2|2|B", Column(iDoc, "DI.INT_REV_NO || '|' || DI.REV_NO_VALUE || '|' || DI.USER_REV_NO_VALUE"));
            Assert.Equal(1, Int("SELECT COUNT(*) FROM WBS_OBJECTS WHERE TASK_ID = 16302 AND OBJECT_ID = " + iDoc));
        }

        [Fact]
        public void BulkAttachAddsTheFileToEachDocumentAndRemoveTakesItOff()
        {
            Doc oOne = NewDocument(".txt"), oTwo = NewDocument(".txt");
            string sErr = "", sFile = Local("note.txt", "note");
            DataTable oDt = new DataTable();
            oDt.Columns.Add("IDOC_ID", typeof(int));
            oDt.Rows.Add(oOne.Id);
            oDt.Rows.Add(oTwo.Id);
            // The file screen is answered with sFile, and the test expects that file on both
            // documents.
            using (new Dialogs().Answer("frmReplaceFile", f => { f.Controls["txtFilePath"].Text = sFile; ((Button)f.Controls["btnOK"]).PerformClick(); }))
                Assert.Equal(1, Show().BulkAttachAssociatedDoc(oDt, "DOC", 0, 6, ref sErr));
            // The file is attached under 6, the last value passed.
            Assert.Equal("note", System.IO.File.ReadAllText(Associated(oTwo.Id, 6)));
            // ASSOCIATION_STATUS is 1 while the document has the association and goes back to 0
            // after the removal below.
            Assert.Equal(1, Convert.ToInt32(Column(oOne.Id, "DI.ASSOCIATION_STATUS")));
            // TSK in place of DOC is refused with -1.
            Assert.Equal(-1, Show().BulkAttachAssociatedDoc(oDt, "TSK", 0, 6, ref sErr));
            int iFile = Int("SELECT FILE_ID FROM DOC_ASSOCIATED_FILES WHERE IDOC_ID = " + oOne.Id);
            // Removing with 1 instead of the 6 the file was attached under is refused.
            Assert.Equal(-1, Show().RemoveAssoicatedDocument(oOne.Id, iFile, 1, ref sErr));
            Assert.Equal(1, Show().RemoveAssoicatedDocument(oOne.Id, iFile, 6, ref sErr));
            Assert.Equal(0, Convert.ToInt32(Column(oOne.Id, "DI.ASSOCIATION_STATUS")));
            // After the removal, the same call finds nothing and fails.
            Assert.Equal(-1, Show().RemoveAssoicatedDocument(oOne.Id, iFile, 6, ref sErr));
            Assert.Contains("has no associated file", sErr);
        }

        [Fact]
        public void DelinkRemovesTheLinkAtThoseRevisions()
        {
            Doc oParent = NewDocument(".dwg"), oChild = NewDocument(".dwg");
            string sErr = "";
            // Adds a link from the parent's revision 0 to the child's revision 0.
            Server.Sql(string.Format("INSERT INTO DOC_INFO_LINKS (IDOC_ID, INT_REV_NO, X_IDOC_ID, X_INT_REV_NO) VALUES ({0}, 0, {1}, 0)", oParent.Id, oChild.Id));
            // Revision 1 of the parent has no such link, so the call returns -1.
            Assert.Equal(-1, Show().DelinkDocument(oParent.Id, oChild.Id, 1, 0, ref sErr));
            Assert.Equal(1, Show().DelinkDocument(oParent.Id, oChild.Id, 0, 0, ref sErr));
            Assert.Null(Server.Sql("SELECT 1 FROM DOC_INFO_LINKS WHERE IDOC_ID = " + oParent.Id));
        }

        [Fact]
        public void ReferencesToPickedOrNewDocumentsAreAddedOnce()
        {
            Doc oDoc = NewDocument(".txt"), oRef = NewDocument(".txt");
            bool bAdded = false;
            string sErr = "";
            DataSet oSel = new DataSet();
            oSel.Tables.Add().Columns.Add("IDOC_ID", typeof(int));
            oSel.Tables[0].Rows.Add(oDoc.Id);
            // The first pick adds the reference and sets bAdded.
            using (PickDocuments(null, oRef.Id)) Assert.Equal(1, Show().AddReferencedDocument(oSel, 0, ref bAdded, ref sErr));
            Assert.True(bAdded);
            // Picking the same document again still returns 1 but adds nothing, so bAdded is
            // false.
            using (PickDocuments(null, oRef.Id)) Assert.Equal(1, Show().AddReferencedDocument(oSel, 0, ref bAdded, ref sErr));
            Assert.False(bAdded);
            // With 1 in place of 0, the add screen creates a new document, and that document
            // becomes the reference.
            using (AddScreen(Local("ref.txt", "ref"), NewNo())) Assert.Equal(1, Show().AddReferencedDocument(oSel, 1, ref bAdded, ref sErr));
            Assert.True(bAdded);
            // The count is two: the picked reference once and the new document.
            Assert.Equal(2, Int("SELECT COUNT(*) FROM DOC_REF_DOC WHERE IDOC_ID = " + oDoc.Id));
        }

        [Fact]
        public void ReferenceOperationsAddReadAndRemove()
        {
            Doc oDoc = NewDocument(".txt"), oRef = NewDocument(".txt");
            string sErr = "";
            DataSet oDs = new DataSet();
            DataTable oDt = oDs.Tables.Add();
            oDt.Columns.Add("IDOC_ID", typeof(int));
            oDt.Columns.Add("REF_IDOC_ID", typeof(int));
            oDt.Rows.Add(oDoc.Id, oRef.Id);
            // Mode 1 adds the reference named in each row.
            Show().ReferenceDocumentOperations(ref oDs, 1, ref sErr);
            // The copy is read with mode 0, so oDs keeps its ids for the two removals below.
            DataSet oRead = oDs.Copy();
            Show().ReferenceDocumentOperations(ref oRead, 0, ref sErr);
            // The read fills REF_DOC_NO, expected as D- plus the referenced id.
            Assert.Equal("D-" + oRef.Id, oRead.Tables[0].Rows.Cast<DataRow>().Single()["REF_DOC_NO"]);
            // Mode 2 removes the reference. The first removal leaves sErr empty, and the second
            // finds no reference and reports it.
            Show().ReferenceDocumentOperations(ref oDs, 2, ref sErr);
            Assert.Equal("", sErr);
            Show().ReferenceDocumentOperations(ref oDs, 2, ref sErr);
            Assert.Contains("does not refer to", sErr);
        }
    }
}
