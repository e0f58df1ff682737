/*
 * Checks each picker the framework opens through the shared session's IShowObjects, with a Dialogs
 * answer either selecting a row by its shown text and clicking OK or clicking Cancel. Each test
 * then reads what the callback hands back through its ref arguments or return value. PartsAndBoms
 * seeds fixed parts, BOMs and factory orders with ON CONFLICT DO NOTHING, so every test may call
 * it and reruns keep the same rows. Outputs are often preset to stale values, so an assertion
 * shows whether Cancel reset them or kept them.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using static GarraVo.Tests.Setup;

namespace GarraVo.Tests
{
    /// <summary>The framework's pickers as cInterfaceImpl reads them back: the row the user picks, nothing on Cancel.</summary>
    public class PickerTests
    {
        /// <summary>The user picks the row shown as vsText in the picker of that type and confirms.</summary>
        private static Dialogs Choose(string vsFormName, string vsText)
        {
            // The answer finds the list anywhere in the form (a recursive Find) and clears any
            // preselection, so only the wanted row ends up selected. It matches the row by
            // GetItemText, the text the list displays. An unmatched text gives index -1, which
            // leaves nothing selected.
            return new Dialogs().Answer(vsFormName, f =>
            {
                ListBox oList = (ListBox)f.Controls.Find("lstRows", true)[0];
                oList.ClearSelected();
                oList.SelectedIndex = oList.Items.Cast<object>().ToList().FindIndex(o => oList.GetItemText(o) == vsText);
                ((Button)f.Controls["btnOK"]).PerformClick();
            });
        }

        private static Dialogs Cancel(string vsFormName)
        {
            // Clicks Cancel in the named picker without touching its list.
            return new Dialogs().Answer(vsFormName, f => ((Button)f.Controls["btnCancel"]).PerformClick());
        }

        /// <summary>Parts PART-1 and PART-2, each the parent of a BOM (1701, 1702), and factory orders FO-1 and FO-2.</summary>
        private static void PartsAndBoms()
        {
            // Each part is the parent of the BOM with its own id, so BOM 1702 belongs to PART-2,
            // and both factory orders fall under order 1.
            Server.Sql(@"INSERT INTO PART_MASTER (PART_ID, PART_NO, GENO_KEY) VALUES (1701, 'PART-1', 3), (1702, 'PART-2', 3) ON CONFLICT DO NOTHING;
                INSERT INTO BOM_HDR (BOM_ID, PARENT_PART_ID) VALUES (1701, 1701), (1702, 1702) ON CONFLICT DO NOTHING;
                INSERT INTO FO_HDR (FO_ID, FO_NO, ORDER_ID) VALUES (1701, 'FO-1', 1), (1702, 'FO-2', 1) ON CONFLICT DO NOTHING");
        }

        [Fact]
        public void BOMSearchHandsBackThePickedBOM()
        {
            PartsAndBoms();
            int iBOMId = 5;
            // The start values 5 and "old" show that the pick overwrites both outputs.
            string sPartNo = "old";
            using (Choose("frmBOMDisplay", "PART-2")) Show().ShowBOMSearch(ref iBOMId, ref sPartNo);
            Assert.Equal(new object[] { 1702, "PART-2" }, new object[] { iBOMId, sPartNo });
            // Cancel sets the id to 0 but leaves the part number at PART-2.
            using (Cancel("frmBOMDisplay")) Show().ShowBOMSearch(ref iBOMId, ref sPartNo);
            Assert.Equal(new object[] { 0, "PART-2" }, new object[] { iBOMId, sPartNo });
        }

        [Fact]
        public void NewBOMHandsBackThePickedBOM()
        {
            PartsAndBoms();
            int iBOMId = 0;
            // The pick returns 1 along with the BOM id; Cancel returns 0.
            using (Choose("frmNewBOM", "PART-1")) Assert.Equal(1, Show().ShowNewBOM(3, new DataTable(), Shared.Enumerators.ObjectType.DOC, false, true, ref iBOMId));
            Assert.Equal(1701, iBOMId);
            using (Cancel("frmNewBOM")) Assert.Equal(0, Show().ShowNewBOM(3, new DataTable(), Shared.Enumerators.ObjectType.DOC, false, true, ref iBOMId));
        }

        [Fact]
        public void FactoryOrderSearchHandsBackThePickedOrder()
        {
            PartsAndBoms();
            int iFOId = 0;
            string sFONo = "";
            using (Choose("frmSearchFO", "FO-2")) Show().ShowFOSearch(ref iFOId, ref sFONo);
            Assert.Equal(new object[] { 1702, "FO-2" }, new object[] { iFOId, sFONo });
            // Cancel zeroes the id.
            using (Cancel("frmSearchFO")) Show().ShowFOSearch(ref iFOId, ref sFONo);
            Assert.Equal(0, iFOId);
        }

        [Fact]
        public void PartSearchHandsBackThePickedPart()
        {
            PartsAndBoms();
            // Show is called first so that Session exists. IntegratePart is set to 1 for the
            // search, and the finally puts 0 back even when an assertion fails.
            Show();
            Session.IntegratePart = 1;
            try
            {
                int iPartId = 0;
                string sPartNo = "";
                using (Choose("frmPartSearch", "PART-1")) Show().GetPartNo(ref iPartId, ref sPartNo);
                Assert.Equal(new object[] { 1701, "PART-1" }, new object[] { iPartId, sPartNo });
                using (Cancel("frmPartSearch")) Show().GetPartNo(ref iPartId, ref sPartNo);
                // Cancel clears the part number.
                Assert.Equal("", sPartNo);
            }
            finally
            {
                Session.IntegratePart = 0;
            }
        }

        [Fact]
        public void OrderSearchHandsBackThePickedOrder()
        {
            DataSet oDs = null;
            string sType = "", sErr = "";
            // PRJ-001 is order 1; this test doesn't seed it.
            using (Choose("frmOrderSearch", "PRJ-001")) Assert.Equal(1, Show().Get_Order(ref oDs, ref sType, ref sErr, false));
            Assert.Equal(new object[] { 1, "PRJ-001" }, new[] { oDs.Tables[0].Rows[0]["ORDER_ID"], oDs.Tables[0].Rows[0]["ORDER_NO"] });
            // Cancel still returns 1, but hands back a DataSet with no tables.
            using (Cancel("frmOrderSearch")) Assert.Equal(1, Show().Get_Order(ref oDs, ref sType, ref sErr, false));
            Assert.Equal(0, oDs.Tables.Count);
        }

        [Fact]
        public void CorrespondenceHandsBackThePickedDocument()
        {
            Doc oDoc = Setup.NewDocument(".txt");
            int iDocId = 0;
            // The picker lists documents by the number D-{id} that NewDocument gives them.
            using (Choose("frmNewCorrespondence", "D-" + oDoc.Id)) Show().ShowCorrespondence(new DataSet(), 3, ref iDocId);
            Assert.Equal(oDoc.Id, iDocId);
            // Cancel resets the id to 0.
            using (Cancel("frmNewCorrespondence")) Show().ShowCorrespondence(new DataSet(), 3, ref iDocId);
            Assert.Equal(0, iDocId);
        }

        [Fact]
        public void TemplateSelecterHandsBackThePickedFields()
        {
            DataSet oDs = null;
            bool bChooseCols = false, bBasic = false;
            string sPath = "", sErr = "";
            int iGenoKey = 3;
            // Picking "Sheet number" gives one field row SHEET_NO and sets bChooseCols; Cancel
            // returns 0.
            using (Choose("frmGenerateTemplate", "Sheet number")) Assert.Equal(1, Show().ShowTemplateSelecter(0, ref oDs, ref bChooseCols, ref bBasic, ref sPath, ref iGenoKey, ref sErr));
            Assert.Equal("SHEET_NO", oDs.Tables[0].Rows.Cast<DataRow>().Single()["FIELD_NAME"]);
            Assert.True(bChooseCols);
            using (Cancel("frmGenerateTemplate")) Assert.Equal(0, Show().ShowTemplateSelecter(0, ref oDs, ref bChooseCols, ref bBasic, ref sPath, ref iGenoKey, ref sErr));
        }

        [Fact]
        public void AnEmptyCommentIsTheDefaultText()
        {
            string sComm = "", sErr = "";
            // OK on an empty box returns 1 with the text "Acitivity completed". Typed text comes
            // back trimmed, and Cancel returns -1.
            using (new Dialogs().OK("frmHoldingComment")) Assert.Equal(1, Show().AddComments(ref sComm, ref sErr, false, true));
            Assert.Equal("Acitivity completed", sComm);
            using (new Dialogs().Answer("frmHoldingComment", f => { f.Controls["txtComment"].Text = " checked "; ((Button)f.Controls["btnOK"]).PerformClick(); }))
                Assert.Equal(1, Show().AddComments(ref sComm, ref sErr, false, true));
            Assert.Equal("checked", sComm);
            using (Cancel("frmHoldingComment")) Assert.Equal(-1, Show().AddComments(ref sComm, ref sErr, false, true));
        }

        [Fact]
        public void AssigningAWorkflowWithoutObjectsHandsBackTheTeam()
        {
            // Team 1790 is added only if it is missing. With an empty object table the call
            // returns the picked team's id.
            Server.Sql("INSERT INTO WF_TEAM_MST VALUES (1790, 'Team 1790', 1) ON CONFLICT DO NOTHING");
            DataTable oDt = new DataTable();
            int iTeam = -1;
            bool bBypass = false;
            string sErr = "";
            using (Choose("frmAssignWF", "Team 1790")) Assert.Equal(1790, Show().AssignWF(ref oDt, "DOC", ref iTeam, 1, 0, 0, false, false, ref bBypass, ref sErr));
        }
    }
}
