/*
 * Acts as a bridge between a host and the module libraries through Shared.IShowObjects. Each
 * public method either opens a form, mostly modal, and copies the user's choices back through ref
 * parameters, or hands the work to a tools class such as DocumentTools, WBSTools, BOMUtilities,
 * CommonSearch or cAccessControl. Results are mostly turned into 1 for success and -1 for failure.
 * Every helper and form is built from the single Tools instance given to the constructor. Helper
 * fields are created on demand and usually cleared in finally blocks; the transmittal window is
 * looked up and reused between calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

using System.Data;


using Shared;
using Transmittal;
using FileManager;
using WSecurity;
using WorkBreakdown;
using Nucleus_GateWay;
using Document;
using System.Windows.Forms;
using Utilities;
using DevExpress.XtraGrid.Views.Grid;
using Microsoft.Win32;
using ChangeManagement;
using Workflow;
using WBizLogics;
using MOM;
using LevelManager;
using Search;
using WorkOrder;
using DevExpress.XtraGrid.Columns;
using Dash_Board;
using Mail;
using WMsg;
using Factory_Order;
using WrenchDrive;
using Reports.CustomReports;
using BOM;
using PartMaster;
using DocumentTools = Document.DocumentTools;

namespace GarraVo
{
    // This interface covers only the functions of the plugin as of now.
    class cInterfaceImpl : Shared.IShowObjects
    {
        #region "Declaration"

        /// <summary>
        /// MDI parent supplied by the host. Both ShowTransmittal overloads make the reused
        /// transmittal window a child of it, so it should be set before those calls if the window
        /// is to be hosted inside that parent; while it is null the window is shown without a
        /// parent.
        /// </summary>
        public Form oFrmMDIParent = null; 

        /// <summary>
        /// Transmittal window kept between calls. ShowTransmittal adopts any open form found under
        /// the caption "Document Transmittal" and only builds a new one when this field is null or
        /// disposed. ShowTransmittalFrmWS instead disposes the open one first.
        /// </summary>
        private frmTransmittal oTransmittal;
        /// <summary>
        /// Document details form. ShowDocumentDetails(int) replaces it on each call, the
        /// many-argument ShowDocumentDetails clears it in its finally block, and HandleCheck_In_Out
        /// and ReplaceDoc_AutoVue store a new instance here only to call ShowFileSize on it.
        /// </summary>
        private frmDocDetails oDocDetails;
        /// <summary>
        /// Replaced with a new task details form on every ShowTaskDetails call; nothing reads an
        /// earlier instance.
        /// </summary>
        private frmTaskDetails oTaskDetails;                 
        /// <summary>
        /// BOM property form used by ShowBOMDetails and ViewBOMDetails; each of them assigns a new
        /// instance before showing it.
        /// </summary>
        private frmBOMPropertyValues oBOMDetails;
        private frmPartDetails oPartDetails;
        /// <summary>
        /// Change request form for ShowCRDetails, recreated on each call.
        /// </summary>
        private frmDCR oCRDetails;
        /// <summary>
        /// Change note form for ShowCNDetails, recreated on each call.
        /// </summary>
        private frmDCN oCNDetails;
        /// <summary>
        /// Action item form for ShowActionItemDetails, recreated on each call.
        /// </summary>
        private frmMOMPointsAdd oActDetails;
        /// <summary>
        /// BOM search form; ShowBOMSearch reads its coDs result after the dialog closes.
        /// </summary>
        private frmBOMDisplay oBOMSearch;
        /// <summary>
        /// FO search form; ShowFOSearch reads coDsSearchResults after the dialog closes.
        /// </summary>
        private frmSearchFO oFOSearch;
        /// <summary>
        /// Document helper created on demand by most document methods below. Nearly all of them set
        /// it back to null in finally, so a call normally starts with a fresh DocumentTools.
        /// Add_InWBS, View with a revision number, CancelCommentingOrReview and
        /// AddReferencedDocument leave it assigned, so the next method that checks for null may
        /// reuse that instance.
        /// </summary>
        private DocumentTools oDocTools;
        /// <summary>
        /// Utilities-side document helper used by Copy_Associated and Copy_Referenced; both create
        /// it when null and clear it in finally.
        /// </summary>
        private Utilities.DocumentTools oUtiTools;
        /// <summary>
        /// File manager used by Copy with a file id; created when null and cleared after the call.
        /// </summary>
        private FileManager.FileManager oFileMgr;       
        /// <summary>
        /// Used only by ShowCustomerWorkspace, which clears it in its finally block.
        /// </summary>
        private WBSTools oWBSTools;
        private BOMUtilities oBomUtil;       
        /// <summary>
        /// Workflow helper for GetTeamId, created on first use.
        /// </summary>
        private cWorkFlow oWorkflow;
        private Utilities.MailTools oUtiMailTools;

        /// <summary>
        /// Tools instance received in the constructor. Every helper, form and database query in
        /// this class is built from it, and its login name, application name, message pump and
        /// error log are used throughout.
        /// </summary>
        private Tools oTools = null;

        #endregion

        #region "Constructors"
        /// <summary>
        /// Stores the Tools reference that every method relies on; nothing else is set up, so
        /// oFrmMDIParent stays null until the host assigns it.
        /// </summary>
        public cInterfaceImpl(ref Tools roTools)
        {
            oTools = roTools;
        }
        #endregion

        #region "Public Functions"
        /// <summary>
        /// Looks up the restricted file types for an object through a new DocumentTools and returns
        /// them in oDsSelFileType.
        /// </summary>
        public int GetRestrictedFileTypes(ref DataSet oDsSelFileType, int iObjectId, Shared.NucleusEnumerators.Document.Objects ObjectType, Shared.NucleusEnumerators.Document.ObjectSubType ObjectSubType, ref string rsErr)
        {
            int iReturn = -1;
            try
            {
                DocumentTools oDocument = new DocumentTools(ref oTools);
                iReturn = oDocument.GetRestrictedFileTypes(ref oDsSelFileType, iObjectId, ObjectType, ObjectSubType, ref rsErr);
                // Any result other than 1 is rethrown so that it lands in the catch; the caller
                // therefore sees only 1 or -1. Example: a helper result of 0 returns -1 with rsErr
                // holding the helper's message.
                if (iReturn != 1) { throw new Exception(rsErr); }
                return iReturn;
            }
            catch (System.Exception exc)
            {
                rsErr = exc.Message;
                return -1;
            }
        }

        /// <summary>
        /// Shows one transmittal in the shared, non-modal transmittal window, reusing an open
        /// instance where one exists.
        /// </summary>
        public void ShowTransmittal(int iTransID)
        {
            try
            {
                Form oTransmittalForm = null;

                UIOperations oUIOperations = new UIOperations();

                // Looks for a window already open under this caption so a second request reuses it
                // instead of opening a duplicate; if none is found the field keeps whatever
                // instance it already held.
                oTransmittalForm = oUIOperations.GetExistingFormObject("Document Transmittal");
                if (oTransmittalForm != null) { oTransmittal = (frmTransmittal)(oTransmittalForm); }
                oUIOperations = null;

                // Passed by ref to UIOperations.Load below; its value is not read afterwards in
                // this method.
                bool blCreated = true;
                Cursor.Current = Cursors.WaitCursor;

                // A missing instance, or one the user has closed and so disposed, is rebuilt and
                // registered through UIOperations.Load under the form's own caption.
                if (oTransmittal == null)
                {
                    oTransmittal = new frmTransmittal(ref oTools);
                    UIOperations.Load(oTransmittal.Text, oTransmittal, ref blCreated);
                }
                else if (oTransmittal.IsDisposed)
                {
                    oTransmittal = new frmTransmittal(ref oTools);
                    UIOperations.Load(oTransmittal.Text, oTransmittal, ref blCreated);
                }

                // The window is restored from a minimised state, attached to the host's MDI parent
                // and kept on top before it is shown.
                oTransmittal.WindowState = FormWindowState.Normal;
                oTransmittal.MdiParent = this.oFrmMDIParent;
                oTransmittal.TopMost = true;
                // Show is non-modal, so the method returns while the window stays open; the
                // transmittal data is loaded only after the window exists.
                oTransmittal.Show();

                oTransmittal.ShowTransmittal(iTransID);
                oTransmittal.BringToFront();
                // The wait cursor is reset only on this success path; on an exception the catch
                // shows and logs the error instead.
                oTools.Msg(); Cursor.Current = Cursors.Default;
            }
            catch (Exception exc)
            {
                // The user sees the warning first; the log write sits in its own try so a logging
                // failure cannot escape from the catch.
                MessageBox.Show(exc.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                try { oTools.ErrorLog(exc.ToString(), exc.Message, "", "ShowTransmittal", "Framework"); }
                catch { }
            }
        }

        // Document
        public void CallMailTransmittalUI(int iDocID, string sOrderid)
        {
            try
            {
                // Modal mail-transmittal dialog for one document and order id. Any exception is
                // swallowed without a message or a log entry.
                frmMailTransmittalUI oTrnsForm = new frmMailTransmittalUI(ref oTools, iDocID, sOrderid);
                oTrnsForm.ShowDialog();
            }
            catch (Exception exc)
            {
                return;
            }
        }

        /// <summary>
        /// Same reuse and creation rules as the single-argument overload, with the option to open
        /// the window in copy mode.
        /// </summary>
        public void ShowTransmittal(int iTransID, bool blCreateCopy)
        {
            try
            {
                Form oTransmittalForm = null;

                UIOperations oUIOperations = new UIOperations();

                oTransmittalForm = oUIOperations.GetExistingFormObject("Document Transmittal");
                if (oTransmittalForm != null) { oTransmittal = (frmTransmittal)(oTransmittalForm); }
                oUIOperations = null;

                bool blCreated = true;
                Cursor.Current = Cursors.WaitCursor;

                if (oTransmittal == null)
                {
                    oTransmittal = new frmTransmittal(ref oTools);
                    UIOperations.Load(oTransmittal.Text, oTransmittal, ref blCreated);
                }
                else if (oTransmittal.IsDisposed)
                {
                    oTransmittal = new frmTransmittal(ref oTools);
                    UIOperations.Load(oTransmittal.Text, oTransmittal, ref blCreated);
                }

                oTransmittal.WindowState = FormWindowState.Normal;
                oTransmittal.MdiParent = this.oFrmMDIParent;
                oTransmittal.TopMost = true;
                // Copy mode and the direct-call marker are set before Show and before any data is
                // filled in, so the form already has them when the transmittal is loaded below.
                oTransmittal.IsCreateFrom = blCreateCopy;
                oTransmittal.iCalledDirectly = 1;
                oTransmittal.Show();
                // With blCreateCopy the given transmittal is used as the source for filling a new
                // one through FillCreateFromDetails; otherwise the transmittal itself is
                // displayed.
                if (blCreateCopy)
                {
                    oTransmittal.FillCreateFromDetails(iTransID);
                }
                else
                    oTransmittal.ShowTransmittal(iTransID);
                oTransmittal.BringToFront();
                oTools.Msg(); Cursor.Current = Cursors.Default;
            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                try { oTools.ErrorLog(exc.ToString(), exc.Message, "", "ShowTransmittal", "Framework"); }
                catch { }
            }
        }

        /// <summary>
        /// Opens the transmittal window modally for documents handed over from a workspace and
        /// reports whether the workspace needs refreshing after a release.
        /// </summary>
        public void ShowTransmittalFrmWS(bool bIsFrmWS, string sOrderId, string sOrderNo, DataSet oDsWSDocDetails, int iTransCategory, string sTransType, string sTransTypeId, ref bool bRfrshWSByTransRelease, int iMode, Enumerators.Transmittal.UICalledFrom eCallFrom)
        {
            try
            {
                Form oTransmittalForm = null;

                UIOperations oUIOperations = new UIOperations();

                oTransmittalForm = oUIOperations.GetExistingFormObject("Document Transmittal");
                if (oTransmittalForm != null) { oTransmittal = (frmTransmittal)(oTransmittalForm); }
                oUIOperations = null;

                // An open transmittal window is disposed first so the workspace call never works
                // on a form that still holds another transmittal; clearing the field forces a new
                // instance below.
                if (oTransmittalForm != null)
                {
                    oUIOperations = new UIOperations();
                    oUIOperations.DisposeExistingTransForm("Document Transmittal");
                    oUIOperations = null;
                    oTransmittal = null;
                }

                bool blCreated = true;
                Cursor.Current = Cursors.WaitCursor;

                if (oTransmittal == null)
                {
                    oTransmittal = new frmTransmittal(ref oTools);                    
                }
                else if (oTransmittal.IsDisposed)
                {
                    oTransmittal = new frmTransmittal(ref oTools);
                }
                else if (oTransmittal != null)
                {
                    oTransmittal.BRfrshWSByTransRelease = false;
                }

                // All workspace inputs, the mode and the caller kind must be set before
                // ShowDialog, because the dialog runs to completion inside that call.
                oTransmittal.BIsFrmWS = true;
                oTransmittal.SOrderIdFrmWs = sOrderId;
                oTransmittal.SOrderNoFrmWS = sOrderNo;
                oTransmittal.ODsWSDocDetails = oDsWSDocDetails;
                oTransmittal.ITransCategoryFrmWS = iTransCategory;
                oTransmittal.STransTypeFrmWS = sTransType;
                oTransmittal.STransTypeIdFrmWS = sTransTypeId;
                oTransmittal.TransmittalMode = iMode;
                oTransmittal.ThisCallFrom = eCallFrom;
                // Modal: the release flag below is read only after the user has closed the dialog.
                oTransmittal.ShowDialog();
                // Only ever sets the caller's flag to true, never back to false, so callers should
                // pass it in as false.
                if (oTransmittal.BRfrshWSByTransRelease)
                {
                    bRfrshWSByTransRelease = true;
                }                
                oTransmittal.Close();
            }
            catch (Exception ex)
            {
                // Failures are only logged here; the user sees no message.
                try { oTools.ErrorLog(ex.ToString(), ex.Message, "", "ShowTransmittalFrmWS", "Framework"); }
                catch { }
            }
        }

        /// <summary>
        /// Opens the document details form modally for one document, with -1 as the
        /// workspace-caller value.
        /// </summary>
        public void ShowDocumentDetails(int iDocId)
        {
            try
            {
                Form oDocDetailsForm = null;                
                UIOperations oUIOperations = new UIOperations();                

                bool blCreated = true;
                Cursor.Current = Cursors.WaitCursor;                
                int iCalledFromWorkSpace = -1;                
                // The form is built with -1 as the caller marker and CallForWfDetals switched on
                // before it is displayed.
                oDocDetails = new frmDocDetails(ref this.oTools, iDocId,iCalledFromWorkSpace);
                oDocDetails.CallForWfDetals = true;
                Cursor.Current = Cursors.Default;
                // ShowDialog blocks until the user closes the form; the lines after it run only
                // then.
                oDocDetails.ShowDialog();
                oDocDetails.Close();
                oTools.Msg(); Cursor.Current = Cursors.Default;
                oDocDetails.BringToFront();
                oTools.Msg(); Cursor.Current = Cursors.Default;
            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                try { oTools.ErrorLog(exc.ToString(), exc.Message, "", "ShowDocumentDetails", "Framework"); }
                catch { }
            }
        }

        /// <summary>
        /// Opens the task details form modally for one task in Completed or Checking mode.
        /// </summary>
        public void ShowTaskDetails(int iTaskId, int iOperationMode)
        {
            try
            {
                Form oTaskDetailsForm = null;
                UIOperations oUIOperations = new UIOperations();

                bool blCreated = true;
                Cursor.Current = Cursors.WaitCursor;

                oTaskDetails = new frmTaskDetails(ref oTools);
                // The task id and the caller flags (workspace, send and task) are set before the
                // modal display.
                oTaskDetails.iTask_ID = iTaskId;
                oTaskDetails.iCalledFromWS = 1;
                oTaskDetails.iCalledSend = 1;
                oTaskDetails.bCalledFromTask = true;
                oTaskDetails.CallForWfDetals = true;
                // Mode 2 opens the task as Completed; any other value, including 0 or a negative
                // number, opens it in Checking mode.
                if (iOperationMode == 2)
                    oTaskDetails.eOperationMode = WorkBreakdown.frmTaskDetails.OperationMode.Completed;
                else
                    oTaskDetails.eOperationMode = WorkBreakdown.frmTaskDetails.OperationMode.Checking;
                Cursor.Current = Cursors.Default;

                oTaskDetails.ShowDialog();
                oTaskDetails.Close();
                oTools.Msg(); Cursor.Current = Cursors.Default;
                oTaskDetails.BringToFront();
                oTools.Msg(); Cursor.Current = Cursors.Default;
            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                try { oTools.ErrorLog(exc.ToString(), exc.Message, "", "ShowTaskDetails", "Framework"); }
                catch { }
            }
        }

        /// <summary>
        /// Opens the BOM property form in view mode after checking that the user may see both the
        /// BOM and the part behind it. Each failed check shows a message and returns without
        /// opening anything.
        /// </summary>
        public void ShowBOMDetails(int iBOMId, string sObjNo)
        {
            try
            {
                UIOperations oUIOperations = new UIOperations();                
                Cursor.Current = Cursors.WaitCursor;
                int iLinkObjectID = 0;
                bool blCreated = true;
                int iTaskId = 0;
                int iBOMCategory = 0;
                int iGenoKey = 1;
                string sPartNo = string.Empty;
                string sMessage = string.Empty;
                int iProjectId = 0;
                int iPartId = 0;
                // The form is only built when ShowExistingForm returns less than 1 for the caption
                // "BOM-" plus the number; the new form receives that same caption further down, so
                // later calls check the same text.
                if (oUIOperations.ShowExistingForm("BOM-" + sObjNo) < 1)
                {
                    WBizLogics.CBom oBom = new WBizLogics.CBom();
                    sMessage = string.Empty;
                    // Fills the BOM category and geno key; iGenoKey keeps its default of 1 if the
                    // call leaves it unchanged.
                    oBom.GetBOMCategoryGenoKey(iBOMId, ref iBOMCategory, ref iGenoKey, ref sMessage);
                    WSecurity.CSecurity oSecurity = new WSecurity.CSecurity(ref oTools);
                    // The BOM show right is checked first; without it the method stops with
                    // message M_4813.
                    if (!oSecurity.SM_CheckSecurity(NucleusEnumerators.Nucleus_Objects.BOM, iBOMId, oTools.LoginName, WSecurity.CSecurity.SecurityAccess.BOMShow, ref sMessage))
                    {
                        MessageBox.Show(MsgManager.GetMessage("M_4813"), oTools.ApplicationName
                                           , MessageBoxButtons.OK, MessageBoxIcon.Information);
                        return; //Frame_work error so we don't allow to view details.
                    }
                    // If the part link of the BOM cannot be read, nothing opens and message M_6064
                    // is shown. If the link is read but GetPartDetailsByBOM does not succeed, the
                    // part right is not checked and the form still opens.
                    if (oBom.GetPartGenokeyByBOM(iBOMId, ref iLinkObjectID, ref sPartNo, ref sMessage) == CEnum.ReturnCodes.SUCCESS)
                    {
                        iProjectId = -1;

                        if (oBom.GetPartDetailsByBOM(iBOMId, ref iLinkObjectID, ref iPartId, ref sPartNo, ref sMessage) == CEnum.ReturnCodes.SUCCESS)
                        {
                            // Part view right for the part that owns the BOM; the refusal message
                            // ends with the part number and a closing parenthesis.
                            if (!oSecurity.SM_CheckSecurity(NucleusEnumerators.Nucleus_Objects.PART, iPartId, oTools.LoginName, WSecurity.CSecurity.SecurityAccess.ViewPart, ref sMessage))
                            {
                                MessageBox.Show(MsgManager.GetMessage("M_4816") + sPartNo + ").", oTools.ApplicationName
                                                           , MessageBoxButtons.OK, MessageBoxIcon.Information);
                                return; //Frame_work error so we don't allow to view details.
                            }
                        }
                    }
                    else
                    {
                        MessageBox.Show(MsgManager.GetMessage("M_6064"), oTools.ApplicationName
                                               , MessageBoxButtons.OK, MessageBoxIcon.Information);
                        return; //Frame_work error so we don't allow to view details.
                    }

                    // Built with the VIEW action, so the form opens for viewing.
                    this.oBOMDetails = new frmBOMPropertyValues(ref oTools, WBizLogics.CEnum.Action.VIEW);

                    // Category 0 maps to MAINREV; any other value, for example 2, maps to
                    // EXECUTION.
                    if (iBOMCategory == 0)
                    {
                        this.oBOMDetails.BOMCategory = WBizLogics.CEnum.BOMCategory.MAINREV;
                    }
                    else
                    {
                        this.oBOMDetails.BOMCategory = WBizLogics.CEnum.BOMCategory.EXECUTION;
                    }

                    Cursor.Current = Cursors.Default;
                    this.oBOMDetails.GenoKey = iGenoKey;
                    this.oBOMDetails.BOM_ID = iBOMId;
                    this.oBOMDetails.WS_CalledFromWorkspace = 1;
                    // Same caption as the ShowExistingForm check above.
                    this.oBOMDetails.Text = "BOM-" + sObjNo;
                    this.oBOMDetails.ShowDialog();
                    this.oBOMDetails.Close();
                    oTools.Msg(); Cursor.Current = Cursors.Default;
                    this.oBOMDetails.BringToFront();

                    oTools.Msg(); Cursor.Current = Cursors.Default;
                }
            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                try { oTools.ErrorLog(exc.ToString(), exc.Message, "", "ShowBOMDetails", "Framework"); }
                catch { }
            }
        }

        /// <summary>
        /// Lets the user pick a BOM from a modal search and returns BOM_ID and PART_NO from the
        /// first selected row.
        /// </summary>
        public void ShowBOMSearch(ref int iBOMId, ref string sPPartNo)
        {
            try
            {
                // Reset first so the caller gets 0 when nothing is chosen; sPPartNo keeps its
                // incoming value in that case.
                iBOMId = 0;
                DataSet oDsSearch = new DataSet();
                Cursor.Current = Cursors.WaitCursor;

                oBOMSearch = new frmBOMDisplay(ref oTools);
                Cursor.Current = Cursors.Default;

                oBOMSearch.ShowDialog();

                oDsSearch = oBOMSearch.coDs;

                // No dataset, no table or no rows all count as "nothing selected": the form is
                // closed and the method returns.
                if (oDsSearch != null && oDsSearch.Tables.Count > 0 && oDsSearch.Tables[0].Rows.Count > 0)
                {
                    // Only the first row is read, and each value only when its column exists. A
                    // BOM_ID that does not parse sets iBOMId to 0, because TryParse writes 0 on
                    // failure.
                    if (oDsSearch.Tables[0].Columns.Contains("BOM_ID")) int.TryParse(oDsSearch.Tables[0].Rows[0]["BOM_ID"].ToString(), out iBOMId);
                    if (oDsSearch.Tables[0].Columns.Contains("PART_NO")) sPPartNo = oDsSearch.Tables[0].Rows[0]["PART_NO"].ToString();
                }
                else
                {
                    oBOMSearch.Close();
                    return;
                }
                oBOMSearch.Close();
                oTools.Msg(); Cursor.Current = Cursors.Default;
                oBOMSearch.BringToFront();

                oTools.Msg(); Cursor.Current = Cursors.Default;
            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                try { oTools.ErrorLog(exc.ToString(), exc.Message, "", "ShowBOMSearch", "Framework"); }
                catch { }
            }
        }

        /// <summary>
        /// Opens the part details form modally with CalledFrom and LockEdit both set to 1.
        /// </summary>
        public void ShowPartDetails(int iPartId)
        {
            try
            {
                Cursor.Current = Cursors.WaitCursor;
                this.oPartDetails = new frmPartDetails(iPartId, ref oTools);
                this.oPartDetails.CalledFrom = 1;
                this.oPartDetails.LockEdit = 1;
                Cursor.Current = Cursors.Default;
                this.oPartDetails.ShowDialog();

                this.oPartDetails.Close();
                oTools.Msg(); Cursor.Current = Cursors.Default;
                this.oPartDetails.BringToFront();

                oTools.Msg(); Cursor.Current = Cursors.Default;
            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                try { oTools.ErrorLog(exc.ToString(), exc.Message, "", "ShowPartDetails", "Framework"); }
                catch { }
            }
        }

        /// <summary>
        /// Opens the change request form modally for one id with LockEdit set to 1.
        /// </summary>
        public void ShowCRDetails(int iCRId)
        {
            try
            {
                Cursor.Current = Cursors.WaitCursor;
                this.oCRDetails = new frmDCR(ref oTools, iCRId);
                this.oCRDetails.LockEdit = 1;
                Cursor.Current = Cursors.Default;
                this.oCRDetails.ShowDialog();

                this.oCRDetails.Close();
                oTools.Msg(); Cursor.Current = Cursors.Default;
                this.oCRDetails.BringToFront();
                oTools.Msg(); Cursor.Current = Cursors.Default;
            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                try { oTools.ErrorLog(exc.ToString(), exc.Message, "", "ShowCRDetails", "Framework"); }
                catch { }
            }
        }

        /// <summary>
        /// Opens the change note form modally for one id with LockEdit set to 1.
        /// </summary>
        public void ShowCNDetails(int iCNId)
        {
            try
            {
                this.oCNDetails = new frmDCN(ref oTools, iCNId);
                Cursor.Current = Cursors.Default;
                this.oCNDetails.LockEdit = 1;
                this.oCNDetails.ShowDialog();

                this.oCNDetails.Close();
                oTools.Msg(); Cursor.Current = Cursors.Default;
                this.oCNDetails.BringToFront();
                oTools.Msg(); Cursor.Current = Cursors.Default;
            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                try { oTools.ErrorLog(exc.ToString(), exc.Message, "", "ShowCNDetails", "Framework"); }
                catch { }
            }
        }

        public void CreateProcessStructureFromPartSearch(int iPartID, string sProcessExists, string sPartNo, string sPartDesc, string sUOM)
        {
            try
            {
                Cursor.Current = Cursors.Default;
            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                try { oTools.ErrorLog(exc.ToString(), exc.Message, "", "ProcessStructure Details", "ProcessStructure"); }
                catch { }
            }
        }

        public void ViewProcessStructureDetails(int iPartID)
        {
            try
            {
                Cursor.Current = Cursors.Default;
            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                try { oTools.ErrorLog(exc.ToString(), exc.Message, "", "ProcessStructure Details", "ProcessStructure"); }
                catch { }
            }
        }

        /// <summary>
        /// Same pattern as ShowBOMSearch for the FO search: iFOId is reset to 0, and FO_ID and
        /// FO_NO come from the first result row when those columns exist.
        /// </summary>
        public void ShowFOSearch(ref int iFOId, ref string sFONo)
        {
            try
            {
                iFOId = 0;
                DataSet oDsSearch = new DataSet();
                Cursor.Current = Cursors.WaitCursor;

                oFOSearch = new frmSearchFO(ref oTools);
                Cursor.Current = Cursors.Default;

                oFOSearch.ShowDialog();

                oDsSearch = oFOSearch.coDsSearchResults;

                if (oDsSearch != null && oDsSearch.Tables.Count > 0 && oDsSearch.Tables[0].Rows.Count > 0)
                {
                    // A non-numeric FO_ID gives 0 through TryParse, the same value as "nothing
                    // chosen".
                    if (oDsSearch.Tables[0].Columns.Contains("FO_ID")) int.TryParse(oDsSearch.Tables[0].Rows[0]["FO_ID"].ToString(), out iFOId);
                    if (oDsSearch.Tables[0].Columns.Contains("FO_NO")) sFONo = oDsSearch.Tables[0].Rows[0]["FO_NO"].ToString();
                }
                else
                {
                    oFOSearch.Close();
                    return;
                }
                oFOSearch.Close();
                oTools.Msg(); Cursor.Current = Cursors.Default;
                oFOSearch.BringToFront();

                oTools.Msg(); Cursor.Current = Cursors.Default;
            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                try { oTools.ErrorLog(exc.ToString(), exc.Message, "", "ShowBOMSearch", "Framework"); }
                catch { }
            }
        }

        // MOM        
        public void ShowActionItemDetails(int iMOMID, int iActItemId)
        {
            try
            {
                // Opens the action item form modally for the given meeting and item ids, with an
                // empty string as the last constructor argument and the minimise and maximise
                // buttons removed.
                this.oActDetails = new frmMOMPointsAdd(ref oTools, iMOMID, iActItemId,"");
                this.oActDetails.WindowState = FormWindowState.Normal;
                oActDetails.CallForEdit = 3;
                oActDetails.MinimizeBox = false;
                oActDetails.MaximizeBox = false;
                this.oActDetails.ShowDialog();
                oActDetails.BringToFront();
            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                try { oTools.ErrorLog(exc.ToString(), exc.Message, "", "ShowMOMDetails", "Framework"); }
                catch { }
            }
        }

        //To View BOM
        public void ViewBOM(int iBOMId)
        {
            // Starts as the BOM object code; it becomes -1 once the part check has run and is read
            // only after the explorer call.
            int iObject = (int)Shared.NucleusEnumerators.Nucleus_Objects.BOM;
            int iProcessAction = -1;
            int iLinkObjectID = -1;
            int iBOMType = 0;
            // Starts at -1 so a lookup that leaves it unset fails the genealogy key > 0 test and
            // nothing opens.
            int iGenoKey = -1;
            string sPartNo = string.Empty;
            string sMsg = string.Empty;
            WBizLogics.CEnum.BOMCategory eBOMCategory = WBizLogics.CEnum.BOMCategory.MAINREV;
            WBizLogics.CBom oBom = new WBizLogics.CBom();
            BOMUtilities oBOMUtilities = new BOMUtilities(ref oTools);

            try
            {
                sMsg = string.Empty;
                // The category lookup result is checked here; on FAILURE its message is shown and
                // nothing opens.
                if (oBom.GetBOMCategoryGenoKey(iBOMId, ref iBOMType, ref iGenoKey, ref sMsg) == CEnum.ReturnCodes.FAILURE)
                {
                    MessageBox.Show(sMsg, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }

                // Both ids must be positive. A zero or negative BOM id, or a geno key still at -1,
                // ends the method without any message.
                if (iBOMId > 0 && iGenoKey > 0)
                {
                    CSecurity oSecurity = new CSecurity(ref oTools);
                    // The BOM show right is checked first and a refusal shows M_4811.
                    if (!oSecurity.SM_CheckSecurity(NucleusEnumerators.Nucleus_Objects.BOM, iBOMId, oTools.LoginName, WSecurity.CSecurity.SecurityAccess.BOMShow, ref sMsg))
                    {
                        MessageBox.Show(MsgManager.GetMessage("M_4811"), oTools.ApplicationName
                                       , MessageBoxButtons.OK, MessageBoxIcon.Information);
                        return; //Frame_work error so we don't allow to view details.
                    }

                    //Check Security rights for this user to view part belogs to the particular BOM.
                    int iPartId = -1;
                    sMsg = string.Empty;
                    // The part right is checked for the part GetPartIDByBOM returns; if that
                    // lookup fails the explorer is not opened and M_6064 is shown.
                    if (oBom.GetPartIDByBOM(iBOMId, ref iPartId, ref sPartNo, ref sMsg) == CEnum.ReturnCodes.SUCCESS)
                    {
                        iObject = -1;
                        if (!oSecurity.SM_CheckSecurity(NucleusEnumerators.Nucleus_Objects.PART, iPartId, oTools.LoginName, WSecurity.CSecurity.SecurityAccess.ViewPart, ref sMsg))
                        {
                            MessageBox.Show(MsgManager.GetMessage("M_4816") + sPartNo + ").", oTools.ApplicationName
                                                       , MessageBoxButtons.OK, MessageBoxIcon.Information);
                            return; //Frame_work error so we don't allow to view details.
                        }
                    }
                    else
                    {
                        MessageBox.Show(MsgManager.GetMessage("M_6064"), oTools.ApplicationName
                                               , MessageBoxButtons.OK, MessageBoxIcon.Information);
                        return; //Frame_work error so we don't allow to view details.
                    }

                    // Type 0 maps to MAINREV, any other value to EXECUTION, as in ShowBOMDetails.
                    if (iBOMType == 0)
                    {
                        eBOMCategory = WBizLogics.CEnum.BOMCategory.MAINREV;
                    }
                    else
                    {
                        eBOMCategory = WBizLogics.CEnum.BOMCategory.EXECUTION;
                    }
                    // Opens the BOM explorer rather than the property form; any text placed in
                    // sMsg here is not shown.
                    oBOMUtilities.ShowBOMExplorer(iBOMId, eBOMCategory, iGenoKey, ref sMsg);
                    if (iObject == -1)
                    {
                        return;
                    }
                }
            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                try { oTools.ErrorLog(exc.ToString(), exc.Message, "", "ViewBOM", "FrameWork"); }
                catch { }
            }
            finally
            {
                // The finally drops both local helpers on every path, including the early returns
                // above.
                oBom = null;
                oBOMUtilities = null;
            }
        }

        /// <summary>
        /// Same checks as ViewBOM, but opens the BOM property form with its default action under
        /// the caption "BOM-" plus sBOMNo, and does nothing when ShowExistingForm returns 1 or more
        /// for that caption.
        /// </summary>
        public void ViewBOMDetails(int iBOMId, string sBOMNo)
        {
            try
            {
                int iLinkObjectID = -1;
                int iTaskId = 0;
                int iBOMCategory = 0;
                int iGenoKey = 1;
                string sMessage = string.Empty;
                string sPartNo = string.Empty;
                UIOperations oUIOperations = new UIOperations();
                Cursor.Current = Cursors.WaitCursor;
                int iPartId = -1;

                WBizLogics.CBom oBom = new WBizLogics.CBom();
                if (oUIOperations.ShowExistingForm("BOM-" + sBOMNo) < 1)
                {
                    sMessage = string.Empty;
                    // A FAILURE from the category lookup shows its message and stops before any
                    // security check.
                    if (oBom.GetBOMCategoryGenoKey(iBOMId, ref iBOMCategory, ref iGenoKey, ref sMessage) == CEnum.ReturnCodes.FAILURE)
                    {
                        MessageBox.Show(sMessage, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                        return;
                    }

                    // Both the BOM id and the geno key must be positive; otherwise the method ends
                    // without a message.
                    if (iBOMId > 0 && iGenoKey > 0)
                    {
                        //Check security rights for the current user to do bom related operations
                        CSecurity oSecurity = new CSecurity(ref oTools);
                        if (!oSecurity.SM_CheckSecurity(NucleusEnumerators.Nucleus_Objects.BOM, iBOMId, oTools.LoginName, WSecurity.CSecurity.SecurityAccess.BOMShow, ref sMessage))
                        {
                            MessageBox.Show(MsgManager.GetMessage("M_4811"), oTools.ApplicationName
                                           , MessageBoxButtons.OK, MessageBoxIcon.Information);
                            return; //Frame_work error so we don't allow to view details.
                        }

                        // Part right check as in ViewBOM: lookup failure shows M_6064, a refused
                        // right shows M_4816 with the part number.
                        if (oBom.GetPartIDByBOM(iBOMId, ref iPartId, ref sPartNo, ref sMessage) == CEnum.ReturnCodes.SUCCESS)
                        {
                            if (!oSecurity.SM_CheckSecurity(NucleusEnumerators.Nucleus_Objects.PART, iPartId, oTools.LoginName, WSecurity.CSecurity.SecurityAccess.ViewPart, ref sMessage))
                            {
                                MessageBox.Show(MsgManager.GetMessage("M_4816") + sPartNo + ").", oTools.ApplicationName
                                                           , MessageBoxButtons.OK, MessageBoxIcon.Information);
                                return; //Frame_work error so we don't allow to view details.
                            }
                        }
                        else
                        {
                            MessageBox.Show(MsgManager.GetMessage("M_6064"), oTools.ApplicationName
                                                   , MessageBoxButtons.OK, MessageBoxIcon.Information);
                            return; //Frame_work error so we don't allow to view details.
                        }

                        // Unlike ShowBOMDetails, the form is built without the VIEW action
                        // argument.
                        this.oBOMDetails = new frmBOMPropertyValues(ref oTools);

                        if (iBOMCategory == 0)
                        {
                            oBOMDetails.BOMCategory = WBizLogics.CEnum.BOMCategory.MAINREV;
                        }
                        else
                        {
                            oBOMDetails.BOMCategory = WBizLogics.CEnum.BOMCategory.EXECUTION;
                        }
                        Cursor.Current = Cursors.Default;
                        this.oBOMDetails.GenoKey = iGenoKey;
                        this.oBOMDetails.BOM_ID = iBOMId;
                        this.oBOMDetails.WS_CalledFromWorkspace = 1;
                        this.oBOMDetails.Text = "BOM-" + sBOMNo;
                        this.oBOMDetails.ShowDialog();

                        this.oBOMDetails.Close();
                        oTools.Msg(); Cursor.Current = Cursors.Default;
                        this.oBOMDetails.BringToFront();

                        oTools.Msg(); Cursor.Current = Cursors.Default;
                    }
                }
            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                try { oTools.ErrorLog(exc.ToString(), exc.Message, "", "ShowBOMDetails", "Framework"); }
                catch { }
            }
        }
        
        /// <summary>
        /// Adds a document under a WBS task through DocumentTools. A positive helper result becomes
        /// 1 and anything else -1. There is no catch, so exceptions reach the caller, and the
        /// helper built here stays in oDocTools.
        /// </summary>
        public int Add_InWBS(int iTaskID, int viOrderID, ref int riDocID
           , Shared.Enumerators.DocumentTaskRevsionData structDocumentTaskRevisionData, int iSelectedIndex
           , int iGeno, string vsDocumentNo, string vsClientDocNo, string vsVendorDocNo, string vsSheetNumber, bool IsCorrespondence, int iPreventWF, string sFilePath, ref string rsErr)
        {
            int iReturn = -1;
            try
            {
                if (oDocTools == null)
                    this.oDocTools = new DocumentTools(ref oTools);
                // Example: a helper result of 3 returns 1, while 0 or -2 return -1; riDocID and
                // rsErr are filled by the helper.
                if (this.oDocTools.Add_InWBS(iTaskID, viOrderID, ref riDocID, structDocumentTaskRevisionData, iSelectedIndex, iGeno, vsDocumentNo, vsClientDocNo, vsVendorDocNo, vsSheetNumber
                    , IsCorrespondence, iPreventWF, sFilePath, ref rsErr) > 0)
                {
                    iReturn = 1;
                }
            }
            finally
            {
            }
            return iReturn;
        }

        public int ShowExplorer(ref string sErr)
        {
            return 1;
        }

        /// <summary>
        /// Shows a question dialog listing oDsError. Returns -1 when the user chose No (bNoclick),
        /// 1 otherwise, and -1 after an exception.
        /// </summary>
        public int ShowDetailErrorGrid(DataSet oDsError, string sError, string sErrMsg)
        {
            int iReturn = -1;
            try
            {
                frmMessageDetails frmMessageDetails = new frmMessageDetails(MessageBoxIcon.Question, ref oTools);
                frmMessageDetails.sShowMessage = sErrMsg;
                // sError is passed as the form's UIFrom value; the text shown to the user is
                // sErrMsg.
                frmMessageDetails.UIFrom = sError;
                frmMessageDetails.oDsValues = oDsError;
                frmMessageDetails.BringToFront();
                frmMessageDetails.ShowDialog();
                if (frmMessageDetails.bNoclick)
                    iReturn = -1;
                else
                    iReturn = 1;

            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                try { oTools.ErrorLog(exc.ToString(), exc.Message, "", "ShowDetailErrorGrid","GarraVo"); }
                catch { }
            }
            return iReturn;
        }

        public void ShowWFteam(int ICalledFrom, ref DataSet oDsSearch)
        {

            // The search result is delivered through oDsSearch; iRet and sErr are set but not
            // returned or shown.
            int iRet = -1;
            string sErr = string.Empty;
            try
            {
                // CommonSearch.Get_WFTeam fills oDsSearch with the chosen team; ICalledFrom is set
                // on the search before the call.
                CommonSearch oCS = new CommonSearch(ref oTools);
                oCS.ICalledFrom = ICalledFrom;
                iRet = oCS.Get_WFTeam(ref oDsSearch, ref sErr);

            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                try { oTools.ErrorLog(exc.ToString(), exc.Message, "", "ShowTransmittal", "Framework"); }
                catch { }
            }
        }

        /// <summary>
        /// Multi-select variant of ShowWFteam: the comma-separated team ids go into WFT_IDs and the
        /// document flag passed on is false.
        /// </summary>
        public void ShowWFteamMultiple(int ICalledFrom, ref DataSet oDsSearch, string sWFT_IDs)
        {
            int iRet = -1;
            string sErr = string.Empty;
            bool bDocument = false;
            string sName = string.Empty;
            try
            {

                CommonSearch oCS = new CommonSearch(ref oTools);
                oCS.ICalledFrom = ICalledFrom;
                // ForMultySearch and WFT_IDs must be set on the search before Get_WFTeam runs.
                oCS.ForMultySearch = true;
                oCS.WFT_IDs = sWFT_IDs;
                iRet = oCS.Get_WFTeam(ref oDsSearch, ref sName, bDocument, ref sErr);

            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                try { oTools.ErrorLog(exc.ToString(), exc.Message, "", "ShowTransmittal", "Framework"); }
                catch { }
            }
        }

        /// <summary>
        /// Shows oDsError in a modal help grid whose title is sError.
        /// </summary>
        public void ShowErrorGrid(DataSet oDsError, string sError)
        {
            try
            {
                frmHelpGrid FrmHelpGrid;


                FrmHelpGrid = new Utilities.frmHelpGrid(sError, oDsError);

                FrmHelpGrid.ShowDialog();

            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                try { oTools.ErrorLog(exc.ToString(), exc.Message, "", "ShowTransmittal", "Framework"); }
                catch { }
            }
        }

        public void ConfigureMail(ref Tools roTools, int iAllowInternalMail, int iAllowExternalMail, int iAllowSMS, int iCtrlSettings = 0, int iPrefix = 1)
        {
            try
            {
                frmExternalMailConfigure FrmExternalMailConfigure;

                // Opens the mail configuration dialog with the three permission flags and the two
                // optional settings (defaults 0 and 1), for the current login; errors are
                // swallowed.
                FrmExternalMailConfigure = new Mail.frmExternalMailConfigure(ref oTools, iAllowInternalMail, iAllowExternalMail, iAllowSMS, iCtrlSettings, iPrefix);
                FrmExternalMailConfigure.sCurrentLoginName = oTools.LoginName;
                FrmExternalMailConfigure.ShowDialog();

            }
            catch (Exception)
            {
                return;
            }
        }

        /// <summary>
        /// Opens the new-correspondence form for an existing document id; errors are ignored.
        /// </summary>
        public void ShowCorrespondence(int iDoc_ID)
        {
            try
            {
                Correspondence.frmNewCorrespondence oNewCorrespondenceForm = new Correspondence.frmNewCorrespondence(ref oTools);
                oNewCorrespondenceForm.DocumentID = iDoc_ID;
                oNewCorrespondenceForm.ShowDialog();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Opens the new-correspondence form with reference data and a geno key, then returns the
        /// document id the form holds once the dialog closes; after an exception iDoc_ID keeps its
        /// incoming value.
        /// </summary>
        public void ShowCorrespondence(DataSet oDsRef, int iGeno_Key, ref int iDoc_ID)
        {
            try
            {
                Correspondence.frmNewCorrespondence oNewCorrespondenceForm = new Correspondence.frmNewCorrespondence(ref oTools);
                oNewCorrespondenceForm.ODsRef = oDsRef;
                oNewCorrespondenceForm.DocGenKey = iGeno_Key;
                oNewCorrespondenceForm.ShowDialog();
                iDoc_ID = oNewCorrespondenceForm.DocumentID;
            }
            catch
            {

            }
        }

        public void UnHideWorkspaceDetails(ref Tools roTools, int iModValue)
        {          
           
        }

        #region Document Linking/Delinking

        /// <summary>
        /// Forwards to DocumentTools.DelinkDocument and returns its code; an exception returns -1
        /// without changing rsErr.
        /// </summary>
        public int DelinkDocument(int iParentId, int iChildId, int iMainIntRevNo, int iChildIntRevNo, ref string rsErr)
        {
            int iReturn = -1;

            try
            {
                DocumentTools oDocument = new DocumentTools(ref oTools);

                iReturn = oDocument.DelinkDocument(iParentId, iChildId, iMainIntRevNo, iChildIntRevNo, ref rsErr);
              
                return iReturn;
            }
            catch (System.Exception e)
            {
                return iReturn;
            }

        }

        #endregion

        /// <summary>
        /// Opens the order search modally and returns its result dataset. 1 is returned even when
        /// the user closes without choosing; oDs then holds whatever the form exposes, possibly
        /// null.
        /// </summary>
        public int Get_Order(ref DataSet oDs, ref string sProjectTypeID, ref string sErr, bool bFromReport)
        {
            int iReturn = -1;

            try
            {
                bool bAllowEdit = true;
                // sErr doubles as an input flag: the exact text "#Don't allow edit#" opens the
                // search read-only and is then cleared so it is not taken for an error afterwards.
                if (sErr == "#Don't allow edit#")
                {
                    bAllowEdit = false;
                    sErr = "";
                }
                frmOrderSearch orderFrm = new frmOrderSearch(ref oTools, ref sProjectTypeID, ref bFromReport, bAllowEdit);
                orderFrm.ShowDialog();
                oDs = orderFrm.oDsSearchResult;
                // The result reference is read before Dispose, so the caller still gets the
                // dataset.
                orderFrm.Dispose();
            }
            catch (Exception err)
            {
                // On an exception sErr holds the message, the error is logged and -1 is returned.
                sErr = err.Message;
                try { oTools.ErrorLog(err.ToString(), err.Message, "", "CommomSearch", "Search"); }
                catch { }
                return iReturn;
            }

            iReturn = 1;

            return iReturn;
        }

        public void TaskNotification(ref Shared.Tools oTools, int iGenoKey)
        {
        }

        public void ShowDocSubmittal(int iSubmittalID, int iCalledFor = -1)
        {
            bool blCreated = true;
            Cursor.Current = Cursors.WaitCursor;


            try
            {
            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                try { oTools.ErrorLog(exc.ToString(), exc.Message, "", "ShowSubmittal", "Framework"); }
                catch { }
            }
        }

        public void TimesheetCustomizationView(ref Tools roTools, ref string sViewName, ref int iViewID)
        {
        }

        public void ShowReplicationDownload(ref Tools oTools, DataSet voDsInfo)
        {
            try
            {
            }
            catch (Exception e)
            {
                oTools.ErrorLog(e.ToString(), e.Message, "ShowReplicationDownload", "cInterFaceImpl", "Framework");
            }
        }

        public int ShowMOM(int iMOM_ID, ref Tools roTools, ref string rsError)
        {

            int iRet = -1;

            return iRet;
        }

        public void SetWSPreviewCancel()
        {
        }

        public int PromptToCacheStampingWFStageDetails(ref int iStages, ref string sErr)
        {
            int iRet = -1;
            Utilities.DocumentTools oDocument = new Utilities.DocumentTools(ref oTools);

            try
            {
            }
            catch (System.ApplicationException ae)
            {
                iRet = 0;
                sErr = ae.Message;
            }
            catch (System.Exception exc)
            {
                iRet = -1;
                sErr = exc.Message;
            }

            return iRet;
        }

        public int GetFileRepCacheDtls(ref string sErr)
        {
            return 1;
        }

        /// <summary>
        /// Forwards to DocumentTools.Get_Documents; exceptions are swallowed and leave -1.
        /// </summary>
        public int Get_Documents(ref DataSet roDs, ref string rsErr, bool bAllowMultiSelection)
        {
            int iRet = -1;
            DocumentTools oDocument = new DocumentTools(ref oTools);

            try
            {
                iRet = oDocument.Get_Documents(ref roDs, ref rsErr, bAllowMultiSelection);
            }
            catch
            {
            }

            return iRet;
        }

        #region "Correspondence Replies"

        /// <summary>
        /// To show search UI and select correspondence to reply earlier correspondence.        
        /// </summary>
        public int AddExisitingCorrespondenceReply(string sDoc_ID, ref string sErr, DataSet oDsCorrId = null)
        {
            // Returns the helper's code for adding a reply to an existing correspondence, or -1 if
            // it throws; sErr is filled only by the helper.
            int iRet = -1;
            DocumentTools oDocument = new DocumentTools(ref oTools);

            try
            {
                iRet = oDocument.AddExisitingCorrespondenceReply(sDoc_ID, ref sErr, oDsCorrId);
            }
            catch
            {
            }

            return iRet;
        }

        /// <summary>
        /// To show search UI and select correspondence to reply earlier correspondence in the case of having more than one latest correspondence.        
        /// </summary>
        public int AddExisitingCorrespondenceReply(int iDoc_ID, int iMail_ID, int iParentMailId, int iGroupMailId, string sGroupCaption, int iObject_type,
                                                    int iObject_ID, ref DataSet oDsReply, ref string sErr)
        {
            // Variant for several latest correspondences: mail, parent, group and object ids pass
            // through and oDsReply comes back by ref; exceptions give -1.
            int iRet = -1;
            DocumentTools oDocument = new DocumentTools(ref oTools);

            try
            {
                iRet = oDocument.AddExisitingCorrespondenceReply(iDoc_ID, iMail_ID, iParentMailId, iGroupMailId, sGroupCaption,
                                                                    iObject_type, iObject_ID, ref oDsReply, ref sErr);
            }
            catch
            {
            }

            return iRet;
        }

        /// <summary>
        ///	To create new correspondence document by selecting previous correspondence in the particular order
        /// </summary>
        /// <param name="iDoc_ID">MasterDocID of the correspondence to be replied</param>
        /// <param name="iMail_ID">MailGenoKey of earlier selected correspondence</param>
        /// <param name="iObject_type">Linked type of the earlier correspondence</param>
        /// <param name="iObject_ID">LinkKey of the earlier correspondence</param>
        /// <param name="iObjRevNo">Document rev number of the selected object</param>
        /// <param name="rsErr">Error Message</param>
        public int AddCorrespondenceReply(int iDoc_ID, int iMail_ID, int iParentMailId, int iGroupMailId, string sGroupCaption, int iObject_type, int iObject_ID,
                                         int iObjRevNo, ref string rsErr)
        {
            // Returns the helper's code for the new reply document; an exception gives -1 with
            // rsErr unchanged by this method.
            int iRet = -1;
            DocumentTools oDocument = new DocumentTools(ref oTools);

            try
            {
                iRet = oDocument.AddCorrespondenceReply(iDoc_ID, iMail_ID, iParentMailId, iGroupMailId, sGroupCaption, iObject_type, iObject_ID,
                                                        iObjRevNo, ref rsErr);
            }
            catch
            {
            }

            return iRet;
        }

        /// <summary>
        ///	To create new correspondence document by attaching to existing correspondence at defined level
        /// </summary>        
        /// <param name="iOrderid">Order Id of the new correspondence</param>
        /// <param name="iGeno_key">Document Geno key of the earlier selected correspondence</param>
        /// <param name="imailDirection">0 means inbond, -1 means clientcomments and 1means outbond</param>
        /// <param name="rsErr">Error Message</param>
        public int AddCorrespondenceLevel(int iOrderid, ref int IDocID, int iParentMailId, int iGroupMailId, string sGroupCaption, int imailDirection, int iGeno_key, ref int MailID, int iParentId, string sDocNo, ref string rsErr)
        {
            // Returns the helper's code; IDocID and MailID come back by ref. Exceptions are
            // swallowed and give -1.
            int iRet = -1;
            Document.DocumentTools oDocument = new DocumentTools(ref oTools);

            try
            {
                iRet = oDocument.AddCorrespondenceLevel(iOrderid, ref IDocID, iParentMailId, iGroupMailId, sGroupCaption, imailDirection, iGeno_key, ref MailID, iParentId, sDocNo, ref rsErr);
            }
            catch
            {
            }

            return iRet;
        }
        #endregion

        #region "Download to store location"

        public int CreateAtomDownloadLink(string sFileIds, string sError, int iObject_Type, string sObjectIds, DataSet oDsObjectDetails)
        {
            int iRet = -1;

            try
            {
                iRet = 1;
            }
            catch (System.Exception exc)
            {
                iRet = -1;
                sError = exc.Message;
            }
            return iRet;
        }

        #endregion

        // Document
        public int Add_InWBS(int iTaskID, int iTaskRevNo, int viOrderID, ref int riDocID, int iPredefined_RevisionNo, int iPredefined_MajorNumber, int iPredefined_MinorNumber, string sPredefined_UserRevisionNumber
            , bool IsCorrespondence, int iPreventWF, ref DataSet oDsCorDet, int iGroupCorMailId, int iParentCorMailId, ref string sGroupCaption, int iMailDirection, int iGenoKey, ref int MailID
            , int iParentDoc_id, string sDocNo, ref string rsErr)
        {
            // Second Add_InWBS: exceptions are swallowed and leave -1, unlike the first overload.
            int iRet = -1;

            DocumentTools oDocument = new DocumentTools(ref oTools);

            try
            {
                // Packs the four predefined revision values into a DocumentTaskRevsionData in the
                // order revision, major, minor, user revision; riDocID, oDsCorDet, sGroupCaption
                // and MailID come back by ref.
                iRet = oDocument.Add_InWBS(iTaskID, iTaskRevNo, viOrderID, ref riDocID
                                , new DocumentTools.DocumentTaskRevsionData(iPredefined_RevisionNo
                                , iPredefined_MajorNumber, iPredefined_MinorNumber, sPredefined_UserRevisionNumber)
                                , IsCorrespondence, iPreventWF, ref oDsCorDet, iGroupCorMailId, iParentCorMailId
                                , ref sGroupCaption, iMailDirection, iGenoKey, ref MailID, iParentDoc_id, sDocNo, ref rsErr);
            }
            catch
            {
            }

            return iRet;
        }     
  
        public void BypassTasks(string[] TaskIdsToBypass, bool bAskConfirmation, int iCalledFor)
        {
            try
            {
                // A new WBSTools bypasses the given task ids; failures are swallowed and raise
                // nothing to the caller.
                WorkBreakdown.WBSTools oWBS = new WBSTools(ref this.oTools);
                oWBS.BypassTasks(TaskIdsToBypass, true, iCalledFor);
            }
            catch (Exception exc)
            {
            }
        }

        public int Add(int viOrderID, ref int riDocID, ref int riWorkflowStarted
            , bool IsCorrespondence, ref DataSet oDsCorDet, int iGroupCorMailId, int iParentCorMailId, ref string sGroupCaption, int iMailDirection, int iGenoKey, ref int Mail_ID
            , int iParentDoc_id, string sDocNo, ref string rsErr, System.Collections.Specialized.StringCollection scFileList = null)
        {
            int iRet = -1;
            Document.DocumentTools oDocument = new DocumentTools(ref oTools);

            try
            {
                // Creates a document through DocumentTools.Add; riDocID, riWorkflowStarted,
                // Mail_ID, sGroupCaption and oDsCorDet come back by ref, and an exception leaves
                // -1.
                iRet = oDocument.Add(viOrderID, ref riDocID, ref riWorkflowStarted, IsCorrespondence, ref oDsCorDet, iGroupCorMailId
                    , iParentCorMailId, ref sGroupCaption, iMailDirection, iGenoKey, ref Mail_ID, iParentDoc_id, sDocNo, ref rsErr, null);
            }
            catch { }

            return iRet;
        }

        public void ConsolidatedComments(int iDocID, int iRev_No)
        {
            try
            {
                // Opens the consolidated comment view for one document revision; errors are
                // ignored.
                Document.frmConsolidatedComment oFrmCon = new Document.frmConsolidatedComment(ref oTools);
                oFrmCon.DocID = iDocID;
                oFrmCon.iDocRevNo = iRev_No;
                oFrmCon.ShowDialog();
            }
            catch
            { }
        }

        public void MakeCacheDirty()
        {
            try
            {
                LevelTools oTool = new LevelTools(ref oTools);
                // Marks the level cache dirty and then clears the explorer view cache, in that
                // order; errors are swallowed.
                oTool.MakeCacheDirty();
                UIOperations.ExplorerViewOperations(UIOperations.ExpViewOprTypes.ClearViewCache);
                Cursor.Current = Cursors.Default;
            }
            catch (Exception ex)
            {
            }
        }

        #region WORK BREAKDOWN

        /// <summary>
        /// Starts workflow for the copied rows through WBSTools and returns its code, or -1 after
        /// an exception; the four ref values are written by WBSTools.
        /// </summary>
        public int StartWF(DataSet oDsCopiedRows, int iOrderId, ref string sErr, ref bool bRouteSuccess
           , ref int iRet_Bypass, ref bool bEnableMenu)
        {
            int iRet = 0;
            try
            {
                WBSTools oWbSTools = new WBSTools(ref oTools);
                iRet = oWbSTools.StartWF(oDsCopiedRows, iOrderId, ref sErr, ref bRouteSuccess
                , ref iRet_Bypass, ref bEnableMenu);
            }
            catch
            {
                iRet = -1;
            }
            return iRet;
        }

        /// <summary>
        /// Same as the overload above, with bAssignRequired passed to the WBSTools constructor.
        /// </summary>
        public int StartWF(DataSet oDsCopiedRows, int iOrderId, ref string sErr, ref bool bRouteSuccess
          , ref int iRet_Bypass, ref bool bEnableMenu,bool bAssignRequired)
        {
            int iRet = 0;
            try
            {
                WBSTools oWbSTools = new WBSTools(ref oTools,bAssignRequired);
                iRet = oWbSTools.StartWF(oDsCopiedRows, iOrderId, ref sErr, ref bRouteSuccess
                , ref iRet_Bypass, ref bEnableMenu);
            }
            catch
            {
                iRet = -1;
            }
            return iRet;
        }

        /// <summary>
        /// Reads the inherit rules of a personal folder and takes the geno key and order defaults
        /// from them. Returns true unless an exception occurs, including when the query finds
        /// nothing; the ref values then keep what the caller passed.
        /// </summary>
        public bool ShowInheritRulePF(int iFolderID, ref int iGenoKey, ref int iOrderID, ref string sOrderNo, ref DataSet oDsPrsnlFldr, ref string sErr)
        {
            bool bRetVal = false;
            string[] sSQL = new string[1];

            try
            {
                // Folder ids below 1 need no lookup: true is returned and oDsPrsnlFldr is left
                // untouched.
                if (iFolderID < 1)
                {
                    bRetVal = true;
                    return bRetVal;
                }

                oDsPrsnlFldr = new DataSet();

                // Rules for this folder with CUSTOMIZE_OBJECT 0, with the group description joined
                // in; rules without a matching group still appear because of the LEFT JOIN.
                sSQL[0] = "*" + ",SELECT *,OGG.GROUP_DESCRIPTION " +
                        "FROM PRSNL_FLDR_INHERIT_RULE PFIR LEFT JOIN OBJECT_GENO_GROUP OGG " +
                        "ON  PFIR.GROUP_ID=OGG.GROUP_ID " +
                        "WHERE PFIR.FOLDER_ID=" + iFolderID + " AND PFIR.CUSTOMIZE_OBJECT=" + 0 + "";

                if (this.oTools.GetData(this.oTools.Native, sSQL, ref oDsPrsnlFldr, ref sErr) > 0)
                {
                    if (oDsPrsnlFldr != null && oDsPrsnlFldr.Tables.Count > 0 && oDsPrsnlFldr.Tables[0].Rows.Count > 0)
                    {
                        // Each row names one field in FIELD_NAME. GENO_KEY sets iGenoKey and
                        // ORDER_ID sets iOrderID from DEFAULT_VALUE_INTERNAL, so a repeated field
                        // is decided by its last row. A non-numeric internal value sets the target
                        // to 0, since TryParse writes 0 on failure.
                        for (int iPtr = 0; iPtr < oDsPrsnlFldr.Tables[0].Rows.Count; iPtr++)
                        {
                            if (oDsPrsnlFldr.Tables[0].Rows[iPtr]["FIELD_NAME"].ToString().Trim() == "GENO_KEY")
                                int.TryParse(oDsPrsnlFldr.Tables[0].Rows[iPtr]["DEFAULT_VALUE_INTERNAL"].ToString(), out iGenoKey);
                            else if (oDsPrsnlFldr.Tables[0].Rows[iPtr]["FIELD_NAME"].ToString().Trim() == "ORDER_ID")
                            {
                                int.TryParse(oDsPrsnlFldr.Tables[0].Rows[iPtr]["DEFAULT_VALUE_INTERNAL"].ToString(), out iOrderID);
                                // The order number is only taken when DEFAULT_VALUE is non-blank.
                                // Example: "ORDER_ID " with internal value 42 and value " P7 "
                                // gives iOrderID 42 and sOrderNo "P7"; a blank value keeps the
                                // caller's sOrderNo.
                                if (oDsPrsnlFldr.Tables[0].Rows[iPtr]["DEFAULT_VALUE"] != null && oDsPrsnlFldr.Tables[0].Rows[iPtr]["DEFAULT_VALUE"].ToString().Trim() != string.Empty)
                                    sOrderNo = oDsPrsnlFldr.Tables[0].Rows[iPtr]["DEFAULT_VALUE"].ToString().Trim();
                            }
                        }
                    }
                }

                bRetVal = true;
            }
            catch
            {
                bRetVal = false;
            }

            finally
            {
                // The finally drops the SQL array on every path, including the early return.
                sSQL = null;
            }

            return bRetVal;
        }

        public void Prepare_PFPropertiesToInherit(int iFolderID, int iFolderType, ref DataSet oDsPFProperties2Inherit, ref int iDocGenoKey, ref int iOrderID, ref string sOrderNo)
        {
        }

        public void Prepare_PFPropertiesToInherit_New(int iFolderID, int iFolderType , ref DataSet oDsPFProperties2Inherit, ref int iDocGenoKey, ref int iOrderID, ref string sOrderNo)
        {
        }

        public int GetPersonalFolderContents(Enumerators.Objects eObjectType
            , Int32 iPersonalFoderId, Enumerators.EnumExplorerView eExplorerView
            , ref DataSet oDsObjectItems, string sCondition, ref string rsErr)
        {
            int iRet = 0;

            try
            {                
            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                iRet = -1;
            }

            return iRet;
        }

        #region Change Management

        public int CheckMandatoryCustomProperties(int iDCRId)
        {
            int iResult = 0;

            try
            {
                // Builds the change request form without showing it, only to run its
                // mandatory-property check; an exception shows a warning and returns -1.
                frmDCR oDcForm = new frmDCR(ref oTools, iDCRId);
                iResult = oDcForm.CheckMandatoryCustomProperties();
            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                iResult = -1;
            }

            return iResult;
        }

        #endregion

        //Explorer Related
        /// <summary>
        /// Method to get the explorer columns joins ,where clause, orderby.
        /// </summary>
        /// <param name="eObjectType">Object type</param>
        /// <param name="iGenoKey_OR_BOMCategory">Geno key or BOM Category</param>
        /// <param name="eExplorerView">explorer view</param>
        /// <param name="sFields">explorer columns to be fetched</param>
        /// <param name="sJoins">joins required</param>
        /// <param name="sWhere">Where clause</param>
        /// <param name="sOrderBy">Orderby</param>
        /// <param name="rsErr">Error Message</param>
        public int GetObjectTypeSQL(Enumerators.Objects eObjectType
            , int iGenoKey_OR_BOMCategory
            , Enumerators.EnumExplorerView eExplorerView
            , ref string sFields, ref string sJoins
            , ref string sWhere, ref string sOrderBy, ref string rsErr)
        {
            int iRet = 0;

            try
            {
                FrameworkTools oCommon = new FrameworkTools(ref this.oTools); string sTblName = string.Empty;

                // An empty string is passed as the table-name argument; the field, join, where and
                // order-by fragments come back through the ref strings.
                iRet = oCommon.GetObjectTypeSQL(eObjectType, iGenoKey_OR_BOMCategory, eExplorerView, string.Empty
                ,  ref sFields, ref sJoins, ref sWhere, ref sOrderBy, ref rsErr);
            }
            catch (Exception exc)
            {
                // On an exception the user sees a warning and -1 is returned; rsErr is not changed
                // here.
                MessageBox.Show(exc.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                iRet = -1;
            }            

            return iRet;
        }

        //Get PartNo From PartSearch form
        public void GetPartNo(ref int iPart_ID, ref string sPartNo)
        {
            DataSet dsSearch = new DataSet();
            // The part number is cleared first, so it stays empty when part integration is off or
            // nothing is chosen; iPart_ID keeps its incoming value in both cases.
            sPartNo = string.Empty;
            try
            {
                // The search opens only when IntegratePart is exactly 1.
                if (oTools.IntegratePart == 1)
                {
                    //Call partsearch windows
                    PartMaster.frmPartSearch oPartSearch = new PartMaster.frmPartSearch(ref oTools, 1, "");
                    oPartSearch.MaximizeBox = false;
                    oPartSearch.MinimizeBox = false;
                    oPartSearch.ShowDialog();
                    dsSearch = oPartSearch.PropDsSearchResults;
                    // The result is read before Dispose, so the dataset reference survives the
                    // form.
                    oPartSearch.Dispose();
                    if (dsSearch != null && dsSearch.Tables.Count > 0 && dsSearch.Tables[0].Rows.Count > 0)
                    {
                        sPartNo = dsSearch.Tables[0].Rows[0]["PART_NO"].ToString();
                        // Convert.ToInt32 throws on a non-numeric PART_ID; the catch then shows
                        // the message, by which point sPartNo has already been set.
                        iPart_ID = Convert.ToInt32(dsSearch.Tables[0].Rows[0]["PART_ID"].ToString());
                    }
                }
            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            finally
            {
                dsSearch = null;
            }
        }

        //Show BOM window
        public int ShowNewBOM(int iPart_Geno_Key, DataTable oDtGenealogy, Shared.Enumerators.ObjectType Obj, bool link,bool bISsNew, ref int iBOM_ID)
        {
            int iReturn = 0;
           
           

            // No try block here, so exceptions from the form reach the caller.
            frmNewBOM oBOMForm = new frmNewBOM(ref this.oTools, iPart_Geno_Key, oDtGenealogy, Obj, link);
            oBOMForm.IsNew = bISsNew;
                oBOMForm.ShowDialog();


                // A positive iBOM_iD after the dialog means a BOM was produced: it is copied out
                // and 1 returned. Otherwise 0 is returned and iBOM_ID keeps its incoming value.
                if (oBOMForm.iBOM_iD > 0)
                {
                    iBOM_ID = oBOMForm.iBOM_iD;
                    iReturn = 1;
                }
            return iReturn;
        }

        public int CustomizeGenoGroups(ref Tools oTools, ref DataSet oDsViewDtls, int iObject, ref int iUpdStat, ref string sDeletedGroups, ref string sRenamedGroups, ref string sErr)
        {
            frmCustomizedGroup obj = null;

            try
            {
                // The ref parameter named oTools hides the field of the same name, so the form is
                // built with the caller's Tools.
                obj = new frmCustomizedGroup(ref oTools);
                obj.oDsGroupDetails = oDsViewDtls;
                obj.ObjectType = iObject;
                obj.ShowDialog();
                // The update status and the deleted and renamed group lists are read once the
                // dialog closes, however it was closed.
                iUpdStat = obj.iGroupUpdated;
                sDeletedGroups = obj.sDeletedGroups;
                sRenamedGroups = obj.sRenamedGroups;
                return 1;
            }
            catch (System.Exception Ex)
            {
                sErr = Ex.Message;
                return -1;
            }
            finally
            {
                obj = null;
            }
        }

        /// <summary>
        /// Method to show Scheduling window
        /// </summary>
        /// <param name="oTools">Tools object</param>
        /// <param name="riRuleSetID">Ruleset Id</param>
        /// <param name="riTaskId">Task Id</param>
        /// <param name="riOrderID">Order Id</param>
        /// <param name="rsCalledFrom">Caller Function Name</param>
        public void ShowScheduling(ref Tools oTools, int riRuleSetID, int riTaskId, int riOrderID, string rsCalledFrom)
        {
            try
            {
                // The ref parameter oTools hides the field, so the scheduling form uses the
                // caller's Tools; errors are swallowed.
                frmScheduling oSchedulingForm = new frmScheduling(ref oTools, riRuleSetID, riTaskId, riOrderID, rsCalledFrom);
                
                oSchedulingForm.ShowDialog();
            }
            catch
            {
            }
            finally
            {
                
            }
        }

        /// <summary>
        /// To complete Submitted BOM To Generate Child BOM.
        /// </summary>
        /// <param name="roTools">Tools Object</param>
        /// <param name="iBOMId">BOM To Complete</param>
        /// <param name="bCompleteSingle">Complete Single BOM or All Submitted BOM By R1 And R2</param>
        /// <param name="sBOMStatus">R1 Or R2 Or Released For Transmittal Creation</param>
        /// <returns>Integer</returns>
        public int CompleteBOMOnTaskRelease(ref Tools roTools, int iBOMId, bool bCompleteSingle, ref string sBOMStatus, ref string sErr)
        {
            // Uses the roTools passed in rather than the stored Tools; there is no try, so
            // exceptions reach the caller.
            BOMUtilities oBomutil = new BOMUtilities(ref roTools);
            return oBomutil.CompleteBOMOnTaskRelease(iBOMId, bCompleteSingle, ref sBOMStatus, ref sErr);
        }

        public int ReleaseBOMOnTaskRelease(ref Tools roTools, int iBOMId, Enumerators.BOM_Actions eBOMAction, ref string sBOMStatus, ref string sErr)
        {
            // Same shape as CompleteBOMOnTaskRelease, with the BOM action deciding the release
            // step; sBOMStatus and sErr come back by ref.
            BOMUtilities oBomutil = new BOMUtilities(ref roTools);
            return oBomutil.ReleaseBOMOnTaskRelease(iBOMId, eBOMAction, ref sBOMStatus, ref sErr);
        }

        public void ShowNumberingOptions(ref Tools roTools, Shared.Enumerators.ObjectType eObject, ref DataSet oDsNumOpt)
        {
            // Only DOC objects have a numbering dialog; other object types return without any UI.
            // The form gets oDsNumOpt by ref and runs in default-properties mode.
            if (eObject == Enumerators.ObjectType.DOC)
            {
                frmDocumentNumberGeneration oDocNumGen = new frmDocumentNumberGeneration(ref oTools, ref oDsNumOpt);
                oDocNumGen.bIsFromDefaultproperties = true;
                oDocNumGen.ShowDialog();
            }
        }

        public void Get_Documents(bool IsCalledFromTimesheet, string sOrderNumber, ref DataSet roDsDoc, ref string sErr)
        {
            // No try here: exceptions from DocumentTools reach the caller.
            DocumentTools oDocument = new DocumentTools(ref oTools);
            oDocument.Get_Documents( IsCalledFromTimesheet,sOrderNumber,ref roDsDoc,ref sErr);
        }
        

        /// <summary>
        /// Opens a new mail with the documents in the ATTACHMENTS table of oDsMail attached, each
        /// given a serial number and a file type id. Nothing opens when the cached file-type table
        /// is missing or empty, when oDsMail lacks ATTACHMENTS rows with an IDOC_ID column, or when
        /// the document query does not return 1.
        /// </summary>
        public void SendDocsByMail(DataSet oDsMail, string sSub, string sMsg)
        {
            string sQuery = string.Empty;
            string sErr = string.Empty;
            string [] sSQL = new string[1];
            DataSet oDSFileTypeID = new DataSet();
            DataSet oDsIDs = new DataSet();
            int iRet = 0;
            try
            {
                CacheManager oCacheManager = new CacheManager(ref oTools);
                // The MAIL_FILEATTACHTYPE cache maps FILETYPE names to the FILETYPE_ID values
                // written below.
                iRet = oCacheManager.GetFromCache("MAIL_FILEATTACHTYPE", ref oDSFileTypeID, ref sErr);

                if (iRet < 0)
                {
                    return;
                }
                else if (oDSFileTypeID == null || oDSFileTypeID.Tables.Count == 0 || oDSFileTypeID.Tables[0].Rows.Count == 0)
                {
                    return;
                }

                if (oDsMail != null && oDsMail.Tables.Contains("ATTACHMENTS") && (oDsMail.Tables["ATTACHMENTS"].Rows.Count > 0)
                    && oDsMail.Tables["ATTACHMENTS"].Columns.Contains("IDOC_ID"))
                {

                    // Builds an OR chain of document ids. Example: ids 5 and 9 give " IDOC_ID = 5
                    // OR  IDOC_ID = 9"; a value that does not parse becomes 0.
                    for (int iPtrRo = 0; iPtrRo < oDsMail.Tables["ATTACHMENTS"].Rows.Count; ++iPtrRo)
                    {
                        if (sQuery.Length > 0)
                            sQuery += " OR ";

                        int iAttachDocId = 0;
                        int.TryParse(oDsMail.Tables["ATTACHMENTS"].Rows[iPtrRo]["IDOC_ID"].ToString(), out iAttachDocId);
                        sQuery += " IDOC_ID = " + iAttachDocId;
                    }

                    // SL_NO and FILETYPE_ID are selected as constant 0 so the loop below can write
                    // into them, and FILE_PATH is selected as constant text.
                    sSQL[0] = "*, SELECT IDOC_ID,DOC_NO,DOC_DESCRIPTION,FILE_TYPE,0 as WRENCH_DOC,INT_REV_NO as REV_NO,'N.A' as FILE_PATH,0 as SL_NO,0 as FILETYPE_ID " + 
                                " FROM DOC_INFO INNER JOIN FILE_INDEX FI ON FI.FILE_ID = DOC_INFO.FILE_ID " +
                                " WHERE " + sQuery;

                    iRet = oTools.GetData(oTools.Native, sSQL, ref oDsIDs, ref sErr);

                    // Any result other than 1 ends the method without a message.
                    if (iRet != 1) { return; }

                    if (oDsIDs != null && oDsIDs.Tables.Count > 0 && oDsIDs.Tables[0].Rows.Count > 0)
                    {
                        int iRowCount = 1;
                        int iFileTypeId = 0;

                        DataRow[] oRowRows = null;
                        string sCompareValue = string.Empty;

                        // Serial numbers run 1, 2, 3 in query order. FILETYPE_ID is found by
                        // matching FILE_TYPE against the cached table and stays 0 when there is no
                        // match.
                        for (int iPtrRo = 0; iPtrRo < oDsIDs.Tables[0].Rows.Count; ++iPtrRo)
                        {
                            iFileTypeId = 0;
                            oDsIDs.Tables[0].Rows[iPtrRo]["SL_NO"] = iRowCount; ++iRowCount;
                            sCompareValue = oDsIDs.Tables[0].Rows[iPtrRo]["FILE_TYPE"].ToString();

                            oRowRows = oDSFileTypeID.Tables[0].Select("FILETYPE='" + sCompareValue + "'");
                            if (oRowRows != null && oRowRows.Length > 0)
                            {
                                int.TryParse(oRowRows[0]["FILETYPE_ID"].ToString(), out iFileTypeId);
                                oDsIDs.Tables[0].Rows[iPtrRo]["FILETYPE_ID"] = iFileTypeId;
                            }
                            // AcceptChanges commits each row's edits so the table carries no
                            // pending changes when it reaches the mail form.
                            oDsIDs.Tables[0].AcceptChanges();
                        }                        

                        frmNewMail FrmNew = new frmNewMail(ref oTools, oDsIDs, sSub, sMsg);
                        FrmNew.ShowDialog();               
                    }
                }
            }
            catch(Exception exc)
            {
                MessageBox.Show(exc.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                try { oTools.ErrorLog(exc.ToString(), exc.Message, "", "ShowBOMDetails", "Framework"); }
                catch { }
            }
        }

        #endregion

        #region New Request

        /// <summary>
        /// Returns 1 only when DocumentTools reports exactly 1; oDt is passed by ref and may be
        /// changed by the helper. On an exception sErr gets the message and the error is logged.
        /// </summary>
        public int ValidateReleaseTransDocs(ref DataTable oDt, ref string sErr)
        {
            int iReturn = -1;
            try
            {
                if (oDocTools == null)
                    oDocTools = new DocumentTools(ref oTools);
                if (oDocTools.ValidateReleaseTransDocs(ref oDt, ref sErr) == 1)
                    iReturn = 1;
            }
            catch (Exception exc)
            {
                sErr = exc.Message;
                oTools.ErrorLog(exc.ToString(), exc.Message, "StartThread", "InterFaceThread", "Framework");
            }
            finally
            {
                // The finally clears the helper on every path, so the next call builds a new one.
                oDocTools = null;
            }
            return iReturn;
        }

        /// <summary>
        /// Returns DocumentTools' status code as it comes, not narrowed to 1 or -1, or -1 after an
        /// exception.
        /// </summary>
        public int GetDocStatus(int iDocID, ref string sErr)
        {
            int iReturn = -1;
            try
            {
                if (oDocTools == null)
                    oDocTools = new DocumentTools(ref oTools);
                iReturn = oDocTools.GetDocStatus(iDocID, ref sErr);
            }
            catch (Exception exc)
            {
                sErr = exc.Message;
                oTools.ErrorLog(exc.ToString(), exc.Message, "StartThread", "InterFaceThread", "Framework");
            }
            finally
            {
                oDocTools = null;
            }
            return iReturn;
        }

        /// <summary>
        /// 1 when the helper reports exactly 1, otherwise -1; exceptions set sErr and are logged.
        /// </summary>
        public int IsDocLinkedToOtherTransmittal(int iDocID, ref string sErr)
        {
            int iReturn = -1;
            try
            {
                if (oDocTools == null)
                    oDocTools = new DocumentTools(ref oTools);
                if (oDocTools.IsDocLinkedToOtherTransmittal(iDocID, ref sErr) == 1)
                    iReturn = 1;
            }
            catch (Exception exc)
            {
                sErr = exc.Message;
                oTools.ErrorLog(exc.ToString(), exc.Message, "StartThread", "InterFaceThread", "Framework");
            }
            finally
            {
                oDocTools = null;
            }
            return iReturn;
        }

        /// <summary>
        /// Returns the helper's answer, or false after an exception with sErr set.
        /// </summary>
        public bool IsDocLinkedToOtherObjects(int iDocID, ref string sErr)
        {
            bool bLinked= false;
            try
            {
                if (oDocTools == null)
                    oDocTools = new DocumentTools(ref oTools);
                bLinked = oDocTools.IsDocLinkedToOtherObjects(iDocID, ref sErr);
             }
            catch (Exception exc)
            {
                sErr = exc.Message;
                oTools.ErrorLog(exc.ToString(), exc.Message, "StartThread", "InterFaceThread", "Framework");
            }
            finally
            {
                oDocTools = null;
            }
            return bLinked;
        }

        /// <summary>
        /// Opens the bulk document window to add mail items as linked documents for a task under
        /// the given geno key. With iAttach equal to 1 the attachments dataset is fed in place of
        /// the mails and IAttcah is set. A ShowWindow result below 1 is thrown and swallowed by the
        /// empty catch, so the method ends without a message.
        /// </summary>
        public void ShowMultipleDocumentUI_AddEmailAsLinked(ref Tools roTools, ref int iTaskid, ref DataSet OdsMails, ref DataSet odtAttachments, ref DataSet oDsTempTask, ref int iGenoKey, ref int iAttach)
        {
            frmBulkDocumentHandling FrmMultipleDocumentUI = null;
            try
            {
                string sErrorMsg = "";
                FrmMultipleDocumentUI = new frmBulkDocumentHandling(ref roTools);
                // Mail data is assigned here and assigned again in the branch below; the
                // attachment branch replaces it with odtAttachments.
                FrmMultipleDocumentUI.OutlookMailData = OdsMails;
                FrmMultipleDocumentUI.IsFromTaskDetails = 1;
                FrmMultipleDocumentUI.StartPosition = FormStartPosition.CenterScreen;
                FrmMultipleDocumentUI.EAddFileType = Shared.Enumerators.AddFileType.NSTAsLinked;
                FrmMultipleDocumentUI.ECallFrom = WBizLogics.CEnum.MultipleDocumentAccessMode.AddDocument;
                FrmMultipleDocumentUI.AccessMode = WBizLogics.CEnum.MultipleDocumentAccessMode.AddDocument;
                FrmMultipleDocumentUI.OTools = roTools;
                FrmMultipleDocumentUI.IGenoKey = iGenoKey;
                if (iAttach != 1)
                {
                    FrmMultipleDocumentUI.OutlookMailData = OdsMails;
                    bool HasMultipleDocs = false;
                    if (FrmMultipleDocumentUI.ShowWindow(ref oDsTempTask
                        , -1, string.Empty, -1, string.Empty
                        , ref sErrorMsg, ref HasMultipleDocs) < 1)
                        throw new Exception(sErrorMsg);
                }
                else
                {
                    FrmMultipleDocumentUI.OutlookMailData = odtAttachments;
                    FrmMultipleDocumentUI.IAttcah = 1;
                    bool HasMultipleDocs = false;
                    if (FrmMultipleDocumentUI.ShowWindow(ref oDsTempTask
                        , -1, string.Empty, -1, string.Empty
                        , ref sErrorMsg, ref HasMultipleDocs) < 1)
                        throw new Exception(sErrorMsg);
                }
            }
            catch { }
            finally{ FrmMultipleDocumentUI = null; }
        }

        #endregion

        #region Task_Review_Related

        public void GetDocDetails(int iTaskid, ref int iDocId, ref Tools roTools)
        {
        }
        #endregion

        /// <summary>
        /// Numbers the rows of the first table of oDsHelp in a new SL_NO column (1, 2, 3 and so
        /// on), shows the help-context picker and returns the chosen help id in sContextID. The
        /// first table must not already have an SL_NO column, or Add throws and -1 is returned with
        /// sContextID unchanged.
        /// </summary>
        public int ShowHelp(DataSet oDsHelp, ref string sContextID)
        {
            int iReturn = -1;
            int iSlNo = 1;
            try
            {
                oDsHelp.Tables[0].Columns.Add("SL_NO", typeof(int));
                // AcceptChanges before and after numbering leaves the table without pending
                // changes when the form receives it.
                oDsHelp.AcceptChanges();
                foreach (DataRow oDr in oDsHelp.Tables[0].Rows)
                {
                    oDr["SL_NO"] = iSlNo;
                    iSlNo++;
                }
                oDsHelp.AcceptChanges();
                Utilities.frmHelpContext oHelpContext = new Utilities.frmHelpContext(ref oTools, oDsHelp);
                oHelpContext.StartPosition = FormStartPosition.CenterScreen;
                oHelpContext.ShowDialog();
                sContextID = oHelpContext.Help_id;
                // The help id is read before Close, so the selection is kept.
                oHelpContext.Close();
                iReturn = 1;
            }
            catch { }
            return iReturn;
        }

        /// <summary>
        /// Starts the download on a new highest-priority thread and returns at once. The ref
        /// parameter oTools hides the field, so the caller's Tools drives the worker and the log.
        /// The catch only covers creating and starting the thread; exceptions inside StartThread
        /// are not caught here.
        /// </summary>
        public void ShowDownload(ref Tools oTools, DataSet voDsInfo)
        {
            try
            {
                InterFaceThread oInterface = new InterFaceThread(ref oTools);
                System.Threading.Thread oThread = new System.Threading.Thread(new System.Threading.ThreadStart(() =>
                {
                    oInterface.StartThread(voDsInfo);
                }));
                oThread.Priority = System.Threading.ThreadPriority.Highest;
                oThread.Start();
            }
            catch (Exception exc)
            {
                oTools.ErrorLog(exc.ToString(), exc.Message, "ShowDownload", "cInterFaceImpl", "Framework");
            }
        }

        public void ShowProjectDetails(int iOrderID, string sOrderNo, ref string sErr)
        {
            WorkOrder.frmOrder oOrderForm = null;
            try
            {
                // Opens the project form modally under the caption "Project-" plus the order
                // number; errors are ignored.
                oOrderForm = new WorkOrder.frmOrder(ref oTools);
                oOrderForm.Text = "Project-" + sOrderNo;
                oOrderForm.iProjectId = iOrderID;
                oOrderForm.ShowDialog();
            }
            catch (Exception)
            {
            }
            finally
            {
                oOrderForm = null;
            }
        }

        public int ViewFile(int iFileID, ref string sErr)
        {
            int iReturn = -1;
            bool bShowViewer = true;
            Utilities.DocumentTools oUTDoc = null;
            try
            {
                oUTDoc = new Utilities.DocumentTools(ref oTools);
                // Shows the file in the PDF viewer through Utilities.DocumentTools with both flags
                // true; the viewer call's code is returned, or -1 if it throws (logged).
                iReturn = oUTDoc.ViewinPDFViewer(iFileID, true, bShowViewer, ref sErr);
            }
            catch (Exception exc)
            {
                try { oTools.ErrorLog(exc.ToString(), exc.Message, "", "ShowTransmittal", "Framework"); }
                catch { }
            }
            finally
            {
                oUTDoc = null;
            }
            return iReturn;
        }

        public void GetTaskWorkflowResources(int riWFTeamId, int riTaskId, int riTaskRevNo, bool rbDocumentTask, int riDocumentGenealogyId, int riOrderId, int riSystemId, int riAreaId, int riDoNotCalculateBudgetted, ref decimal riBudgettedCost, ref decimal riBudgettedHrs, ref decimal riTotalLeadTime, ref DataSet oDsResources, ref DataSet oDsResGrpDetails, ref DataSet oDsCopyTaskRes, ref string sErr)
        {
            // No try: exceptions reach the caller. Budget cost, hours, lead time and the three
            // datasets come back by ref from WBSTools.Get_UsersFromWorkflow.
            WBSTools oWBS = new WBSTools(ref oTools);
            oWBS.Get_UsersFromWorkflow(riWFTeamId, riTaskId, riTaskRevNo, rbDocumentTask, riDocumentGenealogyId, riOrderId, riSystemId, riAreaId, riDoNotCalculateBudgetted
                , ref riBudgettedCost, ref riBudgettedHrs, ref riTotalLeadTime, ref oDsResources, ref oDsResGrpDetails, ref oDsCopyTaskRes, ref sErr);
            oWBS = null;
        }

        public void AddResourcesToTask(int riTaskId, int riTaskRevNo, DataSet oDsResource, ref string[] rsInsertResourceQuery, ref string rsErr)
        {
            // rsInsertResourceQuery and rsErr are passed by ref to WBSTools.AddResources; there is
            // no try here.
            WBSTools oWBS = new WBSTools(ref oTools);
            oWBS.AddResources(riTaskId, riTaskRevNo, oDsResource, ref rsInsertResourceQuery, ref rsErr);
            oWBS = null;
        }

        public int ViewAssociatedDocument(int iDocID, int iAssociatedID, int iAssoicatedType, bool bCalledForOldRev, ref string sErr)
        {
            int iReturn = -1;
            try
            {
                if (oDocTools == null)
                    oDocTools = new DocumentTools(ref oTools);
                // 1 only when the helper returns exactly 1; exceptions set rsErr-style text in
                // sErr and are logged.
                if (oDocTools.ViewAssociatedDocument(iDocID, iAssociatedID, iAssoicatedType, bCalledForOldRev, ref sErr) == 1)
                    iReturn = 1;
            }
            catch (Exception exc)
            {
                sErr = exc.Message;
                oTools.ErrorLog(exc.ToString(), exc.Message, "StartThread", "InterFaceThread", "Framework");
            }
            finally
            {
                oDocTools = null;
            }
            return iReturn;
        }

        public int ShowAssoDetails(int iDocIDAsso, int iAssoicatedType, ref string rsErr)
        {
            int iReturn = -1;
            try
            {
                if (oDocTools == null)
                    oDocTools = new DocumentTools(ref oTools);
                // Shows the associated document's details; 1 only on an exact 1, otherwise -1.
                if (oDocTools.ShowAssoDetails(iDocIDAsso, iAssoicatedType, ref rsErr) == 1)
                    iReturn = 1;
            }
            catch (Exception exc)
            {
                rsErr = exc.Message;
                oTools.ErrorLog(exc.ToString(), exc.Message, "StartThread", "InterFaceThread", "Framework");
            }
            finally
            {
                oDocTools = null;
            }
            return iReturn;
        }

        public int Copy_Associated(int viAssociatedDocumentID, int iCheckRight, ref string rsErr)
        {
            int iReturn = -1;
            try
            {
                // Uses the Utilities-side helper rather than the document helper; 1 only when it
                // returns exactly 1.
                if (oUtiTools == null)
                    oUtiTools = new Utilities.DocumentTools(ref oTools);
                if (oUtiTools.Copy_Associated(viAssociatedDocumentID, iCheckRight, ref rsErr) == 1)
                    iReturn = 1;
            }
            catch (Exception exc)
            {
                rsErr = exc.Message;
                oTools.ErrorLog(exc.ToString(), exc.Message, "StartThread", "InterFaceThread", "Framework");
            }
            finally
            {
                oUtiTools = null;
            }
            return iReturn;
        }

        public int Copy_Referenced(int viReferencedDocID, int viReferencedDocRevNo, ref string rsTargetPath, ref string rsErr)
        {
            int iReturn = -1;
            try
            {
                if (oUtiTools == null)
                    oUtiTools = new Utilities.DocumentTools(ref oTools);
                // Any result other than 1 becomes an ApplicationException carrying rsErr, so that
                // failure is logged the same way as real exceptions; rsTargetPath comes back by
                // ref.
                if (oUtiTools.Copy_Referenced(viReferencedDocID, viReferencedDocRevNo, ref rsTargetPath, ref rsErr) == 1)
                    iReturn = 1;
                else
                    throw new ApplicationException(rsErr);
            }
            catch (Exception exc)
            {
                rsErr = exc.Message;
                oTools.ErrorLog(exc.ToString(), exc.Message, "StartThread", "InterFaceThread", "Framework");
            }
            finally
            {
                oUtiTools = null;
            }
            return iReturn;
        }

        public int Show(int viDocID, ref string rsErr)
        {
            int iReturn = -1;
            try
            {
                if (oDocTools == null)
                    oDocTools = new DocumentTools(ref oTools);
                // Shows the document through DocumentTools.Show; 1 only on an exact 1.
                if (oDocTools.Show(viDocID, ref rsErr) == 1)
                    iReturn = 1;
            }
            catch (Exception exc)
            {
                rsErr = exc.Message;
                oTools.ErrorLog(exc.ToString(), exc.Message, "StartThread", "InterFaceThread", "Framework");
            }
            finally
            {
                oDocTools = null;
            }
            return iReturn;
        }

        public int View(int viDocID, ref string rsErr, int iRevNo = -1, int iVersionNo = -1)
        {
            int iReturn = -1;
            try
            {
                if (oDocTools == null)
                    oDocTools = new DocumentTools(ref oTools);
                // Views the document through DocumentTools.View; 1 only on an exact 1, with errors
                // logged.
                if (oDocTools.View(viDocID, ref rsErr, -1, -1) == 1)
                    iReturn = 1;
            }
            catch (Exception exc)
            {
                rsErr = exc.Message;
                oTools.ErrorLog(exc.ToString(), exc.Message, "StartThread", "InterFaceThread", "Framework");
            }
            finally
            {
                oDocTools = null;
            }
            return iReturn;
        }

        public int View(int viDocID, int viRevisionNo, ref string rsErr)
        {
            int iReturn = -1;
            try
            {
                if (oDocTools == null)
                    oDocTools = new DocumentTools(ref oTools);
                // Returns the helper's code unchanged; exceptions are swallowed and give -1. The
                // helper stays in oDocTools afterwards.
                iReturn = oDocTools.View(viDocID, viRevisionNo, ref rsErr);
            }
            catch
            {
            }
            return iReturn;
        }

        public void CancelCommentingOrReview(List<int> iDocIDList)
        {
            try
            {
                if (oDocTools == null)
                    oDocTools = new DocumentTools(ref oTools);
                // Exceptions are ignored, and the helper stays assigned after the call.
                oDocTools.CancelCommentingOrReview(iDocIDList);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Opens the document details form modally with workspace context. The form field is reused
        /// only if still alive, but the finally clears it, so each call in practice builds a new
        /// form.
        /// </summary>
        public void ShowDocumentDetails(int iDocId, bool bExternal, DataSet oDsPassDoc, int iCalledForRcpt, int iCalledFromRoutedDocument, int iCalledFromWorkspace, ref string rsErr)
        {
            try
            {
                if (oDocDetails == null || oDocDetails.IsDisposed)
                    oDocDetails = new frmDocDetails(ref oTools);
                oDocDetails.DocumentID = iDocId;
                oDocDetails.MaximizeBox = true;
                oDocDetails.MinimizeBox = false;
                oDocDetails.WS_CalledFromWorkspace = iCalledFromWorkspace;
                oDocDetails.WS_IsCalledFromRoutedDocument = iCalledFromRoutedDocument;
                oDocDetails.WS_WorkSpaceDetails = oDsPassDoc;
                oDocDetails.CanUpdateStatus = bExternal;
                // A recipient call (iCalledForRcpt equal to 1) tells the form to expand a group
                // when it opens.
                if (iCalledForRcpt == 1)
                {
                    oDocDetails.bExpandGroup = true;
                    oDocDetails.iGroupToExpand = 5;
                }
                // Attachment display follows the Tools setting bShowAttachments.
                if (oTools.bShowAttachments)
                {
                    oDocDetails.showDocumentAttachments = true;
                }
                else
                {
                    oDocDetails.showDocumentAttachments = false;
                }
                oDocDetails.ShowDialog();
                oDocDetails.BringToFront();
            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                try { oTools.ErrorLog(exc.ToString(), exc.Message, "", "ShowDocumentDetails", "Framework"); }
                catch { }
            }
            finally
            {
                oDocDetails = null;
            }
        }

        public int RemoveAssoicatedDocument(int iDocID, int iAssociatedID, int iAssoicatedType, ref string rsErr)
        {
            int iReturn = -1;
            try
            {
                if (oDocTools == null)
                    oDocTools = new DocumentTools(ref oTools);
                // Returns the helper's code as it comes; exceptions put the message in rsErr and
                // are logged.
                iReturn = oDocTools.RemoveAssoicatedDocument(iDocID, iAssociatedID, iAssoicatedType, ref rsErr);
            }
            catch (Exception exc)
            {
                rsErr = exc.Message;
                try { oTools.ErrorLog(exc.ToString(), exc.Message, " ", "cInterface.cs", "FrameWork"); }
                catch { }
            }
            finally
            {
                oDocTools = null;
            }
            return iReturn;
        }

        public int RemoveReferencedDocument(int iReferencedDocID, int iReferencedDocRevNo, int iDocID, int iDocRevno, ref string rsErr)
        {
            int iReturn = -1;
            try
            {
                if (oDocTools == null)
                    oDocTools = new DocumentTools(ref oTools);
                // Returns the helper's code as it comes; exceptions put the message in rsErr and
                // are logged.
                iReturn = oDocTools.RemoveReferencedDocument(iReferencedDocID, iReferencedDocRevNo, iDocID, iDocRevno, ref rsErr);
            }
            catch (Exception exc)
            {
                rsErr = exc.Message;
                try { oTools.ErrorLog(exc.ToString(), exc.Message, " ", "cInterfaceImpl.cs", "FrameWork"); }
                catch { }
            }
            finally
            {
                oDocTools = null;
            }
            return iReturn;
        }

        public int CheckIn_CheckOut(int iDocID, ref DataSet oDsDocs, ref string rsErr)
        {
            int iReturn = -1;
            try
            {
                if (oDocTools == null)
                    oDocTools = new DocumentTools(ref oTools);
                // Returns DocumentTools.Check_In_Out's code; oDsDocs comes back by ref.
                iReturn = oDocTools.Check_In_Out(iDocID, ref oDsDocs, ref rsErr);
            }
            catch (Exception exc)
            {
                rsErr = exc.Message;
                try { oTools.ErrorLog(exc.ToString(), exc.Message, " ", "cInterfaceImpl.cs", "Framework"); }
                catch { }
            }
            finally
            {
                oDocTools = null;
            }
            return iReturn;
        }

        public void ShowDocGenoKeys(ref Tools roTools, ref string sGenoKey, ref string sDocLevels)
        {
            try
            {
                frmDocGenealogy oDocGenealogy = new frmDocGenealogy(ref roTools, ref sGenoKey, ref sDocLevels);
                oDocGenealogy.ShowDialog();
                // Three outcomes. OK copies the new key and levels out. Cancel with a non-empty
                // incoming key keeps both as they were. Any other close, or Cancel with an empty
                // key, clears both. Example: incoming "12" and Cancel keeps "12"; incoming "" and
                // Cancel leaves both empty.
                if (oDocGenealogy.DialogResult == DialogResult.OK)
                {
                    sGenoKey = oDocGenealogy.iGenoKey.ToString();
                    sDocLevels = oDocGenealogy.sGeno;
                }
                else if (oDocGenealogy.DialogResult == DialogResult.Cancel && sGenoKey != string.Empty)
                {
                    // Keep the earlier selection.
                }
                else
                {
                    sGenoKey = string.Empty;
                    sDocLevels = string.Empty;
                }
            }
            catch (Exception exc)
            {
                try { oTools.ErrorLog(exc.ToString(), exc.Message, "ShowDocGenoKeys", "cInterfaceImpl.cs", "Framework"); }
                catch { }
            }
        }

        public void MultipleCheckIn(ref List<int> IDocList, ref string ErrorOnFailure)
        {
            try
            {
                if (oDocTools == null)
                    oDocTools = new DocumentTools(ref oTools);
                // IDocList is passed by ref to DocumentTools.MultipleCheckIn; on an exception
                // ErrorOnFailure takes the message.
                oDocTools.MultipleCheckIn(ref IDocList, ref ErrorOnFailure);
            }
            catch (Exception exc)
            {
                ErrorOnFailure = exc.Message;
                try { oTools.ErrorLog(exc.ToString(), exc.Message, "MultipleCheckIn", "cInterfaceImpl.cs", "Framework"); }
                catch { }
            }
            finally
            {
                oDocTools = null;
            }
        }

        public int Get_DocumentDetails(DataSet oDsInput, ref DataSet roDsDocDetails, ref int iRet, ref string rsErr)
        {
            // iRet is both a ref output and the return value: it starts at -1, takes the helper's
            // result, and is -1 again after an exception.
            iRet = -1;
            try
            {
                if (oDocTools == null)
                    oDocTools = new DocumentTools(ref oTools);
                iRet = oDocTools.Get_DocumentDetails(oDsInput, ref roDsDocDetails, ref iRet, ref rsErr);
            }
            catch (Exception exc)
            {
                iRet = -1;
                rsErr = exc.Message;
                try { oTools.ErrorLog(exc.ToString(), exc.Message, "Get_DocumentDetails", "cInterfaceImpl.cs", "Framework"); }
                catch { }
            }
            finally
            {
                oDocTools = null;
            }
            return iRet;
        }

        /// <summary>
        /// Checks that the document still exists and reads its details before deciding whether a
        /// check in or out should run at all.
        /// </summary>
        public int CheckIn_CheckOut(int iDocID, Enumerators.FileOperationType eFileOperationType, ref DataSet oDsDocs, ref string rsErr)
        {
            int iReturn = -1;
            try
            {
                if (oDocTools == null)
                    oDocTools = new DocumentTools(ref oTools);
                bool bDocExists = false;
                string sErr = string.Empty;
                // A failed existence lookup and a missing document both become exceptions,
                // reported as -1 with rsErr set.
                if (oDocTools.IsDocumentExists(iDocID, ref bDocExists, ref sErr) < 1)
                    throw new Exception(sErr);
                if (!bDocExists)
                    throw new Exception(oTools.GetMessage("Failed to show document details, Selected document seems to be deleted from 'WRENCH'", 700059, true));
                DataSet oDsDocDetails = new DataSet();
                if (oDocTools.Get_DocumentDetails(iDocID, ref oDsDocDetails, ref sErr) < 1)
                    throw new Exception(sErr);
                string sTransportErr = string.Empty;
                int iTransportStatus = 0;
                // The previous file transport status decides the path: below 1 with a message is
                // an error; below 1 with no message returns 1 without any check in or out; exactly
                // 1 runs Check_In_Out and returns its code; above 1 leaves -1.
                iTransportStatus = oDocTools.HandlePrevFileTransportStatus(iDocID, oDsDocDetails, eFileOperationType, ref sTransportErr);
                if (iTransportStatus < 1)
                {
                    if (sTransportErr.Length > 0)
                        throw new Exception(sTransportErr);
                    iReturn = 1;
                }
                else if (iTransportStatus == 1)
                    iReturn = oDocTools.Check_In_Out(iDocID, ref oDsDocs, ref rsErr);
            }
            catch (Exception exc)
            {
                rsErr = exc.Message;
                iReturn = -1;
                try { oTools.ErrorLog(exc.ToString(), exc.Message, " ", "cInterfaceImpl.cs", "Framework"); }
                catch { }
            }
            finally
            {
                oDocTools = null;
            }
            return iReturn;
        }

        public int Copy(int iFileID, string sDestinationFileName, ref string ErrorOnFailure)
        {
            int iReturn = -1;
            try
            {
                if (oFileMgr == null)
                    oFileMgr = new FileManager.FileManager(ref oTools);
                // Copies the stored file to sDestinationFileName with 0 as the last argument; 1
                // only on an exact 1.
                if (oFileMgr.Copy(iFileID, sDestinationFileName, ref ErrorOnFailure, 0) == 1)
                    iReturn = 1;
            }
            catch (Exception exc)
            {
                ErrorOnFailure = exc.Message;
                try { oTools.ErrorLog(exc.ToString(), exc.Message, " ", "cInterfaceImpl.cs", "Framework"); }
                catch { }
            }
            finally
            {
                oFileMgr = null;
            }
            return iReturn;
        }

        public int Copy(int viDocID, ref string rsErr)
        {
            int iReturn = -1;
            try
            {
                if (oDocTools == null)
                    oDocTools = new DocumentTools(ref oTools);
                // Copies the document through DocumentTools.Copy; 1 only on an exact 1.
                if (oDocTools.Copy(viDocID, ref rsErr) == 1)
                    iReturn = 1;
            }
            catch (Exception exc)
            {
                rsErr = exc.Message;
                oTools.ErrorLog(exc.ToString(), exc.Message, "StartThread", "InterFaceThread", "Framework");
            }
            finally
            {
                oDocTools = null;
            }
            return iReturn;
        }

        public int CopyOutWorkspace(int viDocID, int iCategory, ref string rsErr)
        {
            int iReturn = -1;
            try
            {
                if (oDocTools == null)
                    oDocTools = new DocumentTools(ref oTools);
                // Copies the document out of the workspace for the given category; 1 only on an
                // exact 1.
                if (oDocTools.CopyOutWorkspace(viDocID, iCategory, ref rsErr) == 1)
                    iReturn = 1;
            }
            catch (Exception exc)
            {
                rsErr = exc.Message;
                oTools.ErrorLog(exc.ToString(), exc.Message, "StartThread", "InterFaceThread", "Framework");
            }
            finally
            {
                oDocTools = null;
            }
            return iReturn;
        }

        public void ShowItemDetails(int iBomId, ref string sErr)
        {
            BOM.frmBOMDetails oBOMDetailsForm = null;
            try
            {
                // BOM details form with the VIEW action, centred on screen; an error's text is
                // returned in sErr.
                oBOMDetailsForm = new BOM.frmBOMDetails(iBomId, WBizLogics.CEnum.Action.VIEW, ref oTools);
                oBOMDetailsForm.StartPosition = FormStartPosition.CenterScreen;
                oBOMDetailsForm.ShowDialog();
            }
            catch (Exception exc)
            {
                sErr = exc.Message;
                oTools.ErrorLog(exc.ToString(), exc.Message, "ShowItemDetails", "InterFaceThread", "Framework");
            }
            finally
            {
                oBOMDetailsForm = null;
            }
        }

        public int Show(int viDocID, DataSet voDsWorkspace, bool vbCallFromTask, ref string rsErr)
        {
            int iReturn = -1;
            try
            {
                if (oDocTools == null)
                    oDocTools = new DocumentTools(ref oTools);
                // Shows the document with workspace data and the task-call flag; 1 only on an
                // exact 1.
                if (oDocTools.Show(viDocID, voDsWorkspace, vbCallFromTask, ref rsErr) == 1)
                    iReturn = 1;
            }
            catch (Exception exc)
            {
                rsErr = exc.Message;
                oTools.ErrorLog(exc.ToString(), exc.Message, "Show", "InterFaceThread", "Framework");
            }
            finally
            {
                oDocTools = null;
            }
            return iReturn;
        }

        public int ShowDocumentDetails(int viDocID, ref int riMoveUpDownStatus, ref string rsErr, int iRevNo = -1, int iVersioNo = -1)
        {
            int iReturn = -1;
            try
            {
                if (oDocTools == null)
                    oDocTools = new DocumentTools(ref oTools);
                // riMoveUpDownStatus comes back by ref from DocumentTools.Show; 1 only on an exact
                // 1.
                if (oDocTools.Show(viDocID, ref riMoveUpDownStatus, ref rsErr, -1, -1) == 1)
                    iReturn = 1;
            }
            catch (Exception exc)
            {
                rsErr = exc.Message;
                oTools.ErrorLog(exc.ToString(), exc.Message, "ShowDocumentDetails", "InterFaceThread", "Framework");
            }
            finally
            {
                oDocTools = null;
            }
            return iReturn;
        }

        public int OpenSaveDocuments(int iFileId, string sTargetPath, int iObjId, int iAssoType, ref string sSourcePath, ref string rsErr, Panel oPanel = null)
        {
            int iReturn = -1;
            try
            {
                if (oDocTools == null)
                    oDocTools = new DocumentTools(ref oTools);
                // The optional panel passes straight to DocumentTools, and sSourcePath comes back
                // by ref.
                if (oDocTools.OpenSaveDocuments(iFileId, sTargetPath, iObjId, iAssoType, ref sSourcePath, ref rsErr, oPanel) == 1)
                    iReturn = 1;
            }
            catch (Exception exc)
            {
                rsErr = exc.Message;
                oTools.ErrorLog(exc.ToString(), exc.Message, "OpenSaveDocuments", "InterFaceThread", "Framework");
            }
            finally
            {
                oDocTools = null;
            }
            return iReturn;
        }

        /// <summary>
        /// Moves a document on in its workflow, or assigns a workflow first if it has none.
        /// </summary>
        public int ShowWorkflowforAutoVue(int iDocID, ref string rsErr)
        {
            int iReturn = -1;
            bool bHasWorkflow = false;
            bool bIsGuided = false;
            int iStageId = 0;
            DataSet oDsWorkspace = new DataSet();
            string sErr = "";
            DocumentTools oDocument = new DocumentTools(ref oTools);
            Utilities.WBSPublicTools oWBSPublicTools = new Utilities.WBSPublicTools(ref oTools);
            cWorkFlow oWF = new cWorkFlow(ref oTools);
            CommonSearch oCS = new CommonSearch(ref oTools);
            try
            {
                int iTaskId = -1;
                string sTaskErr = string.Empty;
                if (oWBSPublicTools.Get_Task_ID(iDocID, NucleusEnumerators.Nucleus_Objects.DOC, ref iTaskId, ref sTaskErr) < 1)
                {
                    rsErr = sTaskErr;
                    iReturn = -1;
                }
                // Decides between assigning a workflow (none yet) and opening the send dialog
                // (workflow already present).
                iReturn = oWF.HasWorkFlowIsGuidedWorkflow(iDocID, "DOC", ref bHasWorkflow, ref bIsGuided, ref iStageId, ref sErr);
                if (!bHasWorkflow)
                {
                    // The workflow is assigned with the second argument true. On 1 the user sees
                    // message M_825; a non-1 result with text returns -1 with rsErr set, and a
                    // non-1 result with empty text is returned as it is.
                    iReturn = oDocument.AssignWorkflow(iDocID, true, ref sErr);
                    if (iReturn != 1 && sErr != "")
                    {
                        rsErr = sErr;
                        iReturn = -1;
                    }
                    else if (iReturn == 1)
                    {
                        MessageBox.Show(MsgManager.GetMessage("M_825"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                        iReturn = 1;
                    }
                }
                else
                {
                    bool bWFDetails = false;
                    List<string> lstObjectIds = new List<string>();
                    lstObjectIds.Add(Convert.ToString(iDocID));
                    // Workflow details are read first; only when that returns a positive result is
                    // the workspace data fetched and the send dialog considered.
                    if (oWF.GetWorkFlowDetails("DOC", ref lstObjectIds, ref bWFDetails, ref sErr) > 0)
                    {
                        if (oDocument.GetDocumentWorkspaceData(iDocID, ref oDsWorkspace, ref sErr) < 1)
                        {
                            throw new Exception(sErr);
                        }
                        if (oDsWorkspace != null && oDsWorkspace.Tables.Count > 0 && oDsWorkspace.Tables[0].Rows.Count > 0)
                        {
                            // The send dialog opens on the Guided tab only when
                            // OBJECT_GUID_UNGUIDED is the text "1" or "0"; any other value skips
                            // it. No workspace row at all raises the "not an active user" error.
                            if (oDsWorkspace.Tables[0].Rows[0]["OBJECT_GUID_UNGUIDED"].ToString() == "1" || oDsWorkspace.Tables[0].Rows[0]["OBJECT_GUID_UNGUIDED"].ToString() == "0")
                                iReturn = oCS.ShowWorkFlow(cWorkFlow.DefaultWorkflowTab.Guided, oDsWorkspace, cWorkFlow.SendUIOption.Send, ref sErr);
                        }
                        else
                            throw new Exception("This user is not an active user to send the document.");
                    }
                    // This branch returns 1 after the workspace steps, whatever ShowWorkFlow
                    // returned.
                    iReturn = 1;
                }
            }
            catch (Exception exc)
            {
                // Every exception ends with rsErr holding the message and -1 returned.
                sErr = exc.Message;
                try { oTools.ErrorLog(exc.ToString(), exc.Message, " ", "", "Document"); }
                catch { }
                rsErr = sErr;
                iReturn = -1;
            }
            finally
            {
                oWF = null;
                oWBSPublicTools = null;
            }
            return iReturn;
        }

        /// <summary>
        /// Checks out a document after three guards and then refreshes the shown file size. Order:
        /// read the details (silent return on failure), confirm the document exists (message on
        /// failure), then refuse if COUT_BY already names someone.
        /// </summary>
        public void HandleCheck_In_Out(int iDocID, ref bool bCheckOutCancelled)
        {
            bool bDocExists = false;
            string sErr = string.Empty;
            int iRet = -1;
            DataSet oDsCheckout = new DataSet();
            DataSet oDsDocDetails = new DataSet();
            string sCheckoutBy = string.Empty;
            DocumentTools oDocument = new DocumentTools(ref oTools);
            try
            {
                iRet = oDocument.Get_DocumentDetails(iDocID, ref oDsDocDetails, ref sErr);
                if (iRet != 1)
                {
                    return;
                }
                iRet = oDocument.IsDocumentExists(iDocID, ref bDocExists, ref sErr);
                if (iRet != 1)
                {
                    MessageBox.Show(sErr, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
                if (!bDocExists)
                {
                    MessageBox.Show(oTools.GetMessage(MsgManager.GetMessage("M_1653"), 708090, true), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
                // CheckinCheckoutStatus fills sCheckoutBy from COUT_BY; any non-empty value counts
                // as already checked out.
                if (iDocID > 0)
                {
                    CheckinCheckoutStatus(iDocID, ref sCheckoutBy);
                }
                if (sCheckoutBy.Length > 0)
                {
                    iRet = -1;
                    sErr = " The file is already been checked out.";
                }
                else
                {
                    iRet = oDocument.Checkout(iDocID, ref oDsCheckout, ref sErr);
                    // bCheckOutCancelled is copied from the helper only when Checkout actually
                    // runs.
                    bCheckOutCancelled = oDocument.bCheckOutCancelled;
                }
                if (iRet != 1)
                {
                    // An empty error text suppresses the message box; the method still returns.
                    if (!sErr.Trim().Equals(""))
                    {
                        MessageBox.Show(sErr, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                    return;
                }
            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                try { oTools.ErrorLog(exc.ToString(), exc.Message, " ", "", "Interface"); }
                catch { }
                return;
            }
            // Runs after the try block, so only successful check-outs reach it; a failing FILE_ID
            // query here throws to the caller because nothing catches it.
            if (iDocID > 0)
            {
                DataSet oDsFile = new DataSet();
                string[] sSQL = new string[1];
                sSQL[0] = "*,select FILE_ID from DOC_INFO where IDOC_ID=" + iDocID;
                if (oTools.GetData(oTools.Native, sSQL, ref oDsFile, ref sErr) < 0)
                    throw new Exception(sErr);
                int iFileId = -1;
                if (oDsFile != null && oDsFile.Tables != null && oDsFile.Tables.Count > 0 && oDsFile.Tables[0].Rows.Count > 0)
                {
                    int.TryParse(oDsFile.Tables[0].Rows[0]["FILE_ID"].ToString(), out iFileId);
                    // A new details form is created only to call ShowFileSize for the document's
                    // file id; it is never displayed.
                    oDocDetails = new frmDocDetails(ref oTools);
                    oDocDetails.ShowFileSize(iFileId);
                }
            }
        }

        /// <summary>
        /// Reads COUT_BY for the document. sCheckoutby keeps its incoming value when no row comes
        /// back, and errors are shown as information messages rather than passed on.
        /// </summary>
        private void CheckinCheckoutStatus(int iDocId, ref string sCheckoutby)
        {
            try
            {
                int iRet = -1;
                string[] sSQL = new string[1];
                DataSet oDsCheckout = new DataSet();
                string sErr = string.Empty;
                sSQL[0] = "*,SELECT COUT_BY FROM DOC_INFO INNER JOIN FILE_INDEX FI  ON FI.FILE_ID = DOC_INFO.FILE_ID  WHERE IDOC_ID=" + iDocId;
                iRet = oTools.GetData(oTools.Native, sSQL, ref oDsCheckout, ref sErr);
                if (oDsCheckout != null && oDsCheckout.Tables.Count > 0 && oDsCheckout.Tables[0].Rows.Count > 0)
                {
                    sCheckoutby = oDsCheckout.Tables[0].Rows[0]["COUT_BY"].ToString();
                }
            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        /// <summary>
        /// Replaces a document's file and then calls ShowFileSize for the FILE_ID of the first
        /// returned row.
        /// </summary>
        public void ReplaceDoc_AutoVue(int iDocID, ref bool bReplaceCancelled)
        {
            DataSet oDsReplace = new DataSet();
            string sErr = string.Empty;
            DocumentTools oDocument = new DocumentTools(ref oTools);
            try
            {
                // A result below 1 is thrown with sErr; bReplaceCancelled is only set after a
                // successful call.
                if (oDocument.Replace_Doc(iDocID, ref oDsReplace, ref sErr) < 1)
                    throw new Exception(sErr);
                bReplaceCancelled = oDocument.bReplaceCancelled;
                if (oDsReplace != null && oDsReplace.Tables.Count > 0 && oDsReplace.Tables[0].Rows.Count > 0)
                {
                    int iFileId = -1;
                    int.TryParse(oDsReplace.Tables[0].Rows[0]["FILE_ID"].ToString(), out iFileId);
                    oDocDetails = new frmDocDetails(ref oTools);
                    oDocDetails.ShowFileSize(iFileId);
                }
            }
            catch (Exception exc)
            {
                // An empty message means no box is shown; the error is still logged.
                if (!exc.Message.Trim().Equals(string.Empty))
                    MessageBox.Show(exc.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                try { oTools.ErrorLog(exc.ToString(), exc.Message, " ", "", "Interface"); }
                catch { }
            }
            finally
            {
                // The finally drops the local helper on every path.
                oDocument = null;
            }
        }

        public int PromptAndSentDocTask(int iDocId, bool bPrompt, ref string sErr)
        {
            int iReturn = -1;
            try
            {
                if (oDocTools == null)
                    oDocTools = new DocumentTools(ref oTools);
                // Returns the helper's code. The early return inside try still runs the finally,
                // so the helper is cleared either way.
                iReturn = oDocTools.PromptAndSentDocTask(iDocId, bPrompt, ref sErr);
                return iReturn;
            }
            catch (Exception exc)
            {
                sErr = exc.Message;
                iReturn = -1;
                oTools.ErrorLog(exc.ToString(), exc.Message, "PromptAndSentDocTask", "InterFaceThread", "Framework");
            }
            finally
            {
                oDocTools = null;
            }
            return iReturn;
        }

        public int AddAssociatedDocument(int iDocId, int iAssoType, DataSet oDsAssoSchema, ref string rsErr, int iPromptToSend = 1)
        {
            int iReturn = -1;
            try
            {
                if (oDocTools == null)
                    oDocTools = new DocumentTools(ref oTools);
                // PromptToSend must be set on the helper before AddAssociatedDocument runs; it
                // defaults to 1.
                oDocTools.PromptToSend = iPromptToSend;
                iReturn = oDocTools.AddAssociatedDocument(iDocId, iAssoType, oDsAssoSchema, ref rsErr);
                return iReturn;
            }
            catch (Exception exc)
            {
                rsErr = exc.Message;
                iReturn = -1;
                oTools.ErrorLog(exc.ToString(), exc.Message, "StartThread", "InterFaceThread", "Framework");
            }
            finally
            {
                oDocTools = null;
            }
            return iReturn;
        }

        public void GetAssociatedSchema(ref DataSet oDsAssoSchema, ref string sErr)
        {
            try
            {
                if (oDocTools == null)
                    oDocTools = new DocumentTools(ref oTools);
                // The schema comes back in oDsAssoSchema; an exception only sets sErr.
                oDocTools.GetAssociatedSchema(ref oDsAssoSchema, ref sErr);
            }
            catch (Exception exc)
            {
                sErr = exc.Message;
            }
            finally
            {
                oDocTools = null;
            }
        }

        public int Replace_Doc(int viDocID, ref DataSet roDs, ref string rsErr)
        {
            int iReturn = -1;
            try
            {
                if (oDocTools == null)
                    oDocTools = new DocumentTools(ref oTools);
                // Replaces the document's file; roDs comes back by ref and the result is 1 only on
                // an exact 1.
                if (oDocTools.Replace_Doc(viDocID, ref roDs, ref rsErr) == 1)
                    iReturn = 1;
            }
            catch (Exception exc)
            {
                rsErr = exc.Message;
            }
            finally
            {
                oDocTools = null;
            }
            return iReturn;
        }

        public void ReplaceAssoDoc(int iLnkObjId, int iAssoDocID, string sLCSRevNO, string sUsrRevNo, int iAssoVerNo, bool bReplace, ref Tools roTools)
        {
            Document.frmAddAssoicated oAddAssociated = null;
            try
            {
                // Opens the associated-document form with the replace argument true for the given
                // link and associated ids; errors are ignored.
                oAddAssociated = new Document.frmAddAssoicated(iLnkObjId, iAssoDocID, sLCSRevNO, sUsrRevNo, iAssoVerNo, true, ref oTools);
                oAddAssociated.StartPosition = FormStartPosition.CenterScreen;
                oAddAssociated.ShowDialog();
            }
            catch
            {
            }
            finally
            {
                oAddAssociated = null;
            }
        }

        public void ShowAssoDetails(int iDocIDAsso, ref string sErr)
        {
            Document.frmAssoVersionHistory oAssoHistory = null;
            try
            {
                // Opens the version history of an associated document, centred; an error's text is
                // returned in sErr.
                oAssoHistory = new Document.frmAssoVersionHistory(iDocIDAsso, ref oTools);
                oAssoHistory.StartPosition = FormStartPosition.CenterScreen;
                oAssoHistory.ShowDialog();
            }
            catch (Exception exc)
            {
                sErr = exc.Message;
            }
            finally
            {
                oAssoHistory = null;
            }
        }

        public int PRevViewDocuments(int iDocID, int iRevNo, int iVerNo, Enumerators.ControlSettings.ViewerSettings eViewerSetting, ref string sPath, ref DataSet oDsErr, ref string rsErr)
        {
            int iReturn = -1;
            try
            {
                if (oDocTools == null)
                    oDocTools = new DocumentTools(ref oTools);
                // sPath and oDsErr come back by ref; 1 only on an exact 1.
                if (oDocTools.PRevViewDocuments(iDocID, iRevNo, iVerNo, eViewerSetting, ref sPath, ref oDsErr, ref rsErr) == 1)
                    iReturn = 1;
            }
            catch (Exception exc)
            {
                rsErr = exc.Message;
            }
            finally
            {
                oDocTools = null;
            }
            return iReturn;
        }

        public int Get_WFTeam(ref DataSet oDsSearch, int iCalledFrom, ref bool bDocument, ref string sErr, int iWFTeamId, bool bSelMultiple = false)
        {
            int iReturn = 0;
            string sName = string.Empty;
            CommonSearch oCS = new CommonSearch(ref oTools);
            try
            {
                oCS.ICalledFrom = iCalledFrom;
                // Picks a workflow team through CommonSearch and returns its code, or -1 after an
                // exception with sErr set.
                iReturn = oCS.Get_WFTeam(ref oDsSearch, ref sName, bDocument, ref sErr, iWFTeamId, false);
                return iReturn;
            }
            catch (Exception exc)
            {
                sErr = exc.Message;
                return -1;
            }
            finally
            {
                oCS = null;
            }
        }

        public int Get_WFTeam(ref DataSet oDsSearch, int iCalledFrom, ref bool bNonTransWFTOnly, bool bCanChangeWFName, ref string sErr, string sDesignName, int iWFTeamId)
        {
            int iReturn = 0;
            string sName = string.Empty;
            CommonSearch oCS = new CommonSearch(ref oTools);
            try
            {
                // sDesignName seeds the name passed by ref to the search, and bCanChangeWFName is
                // set on the search before it runs.
                sName = sDesignName;
                oCS.ICalledFrom = iCalledFrom;
                oCS.bCanChangeWFName = bCanChangeWFName;
                iReturn = oCS.Get_WFTeam(ref oDsSearch, ref sName, bNonTransWFTOnly, ref sErr, iWFTeamId, false);
                return iReturn;
            }
            catch (Exception exc)
            {
                sErr = exc.Message;
                return -1;
            }
            finally
            {
                oCS = null;
            }
        }

        public int Get_WfDesgin(ref DataSet oDsDesign, bool bNonTransWF, ref string sErr)
        {
            try
            {
                Workflow.frmSelWorkFlow oSelWorkFlow = new Workflow.frmSelWorkFlow(1, ref oTools);
                oSelWorkFlow.bNonTransWF = bNonTransWF;
                oSelWorkFlow.ShowDialog();
                // oDsDesign is replaced only when the form produced a result, so a cancelled
                // dialog keeps the caller's dataset; 1 is returned in both cases.
                if (oSelWorkFlow.oDsRes != null)
                {
                    oDsDesign = oSelWorkFlow.oDsRes;
                }
                return 1;
            }
            catch (Exception exc)
            {
                sErr = exc.Message;
                return -1;
            }
        }

        /// <summary>
        /// Returns 0 on Cancel (message M_6607), -1 when the form reports iAssignSuccess -1
        /// (M_6192) or throws, and otherwise the chosen workflow team id rather than 1. Example:
        /// the user picks team 17 and 17 is returned.
        /// </summary>
        public int AssignWF(ref DataTable oDtObjects, string sObjType, ref int iWFTeam_id, int iOrderID, int iSystem, int iArea, bool bForMulti, bool bShowExtStages, ref bool bBypassOnStartWorkFlow, ref string sErr)
        {
            try
            {
                frmAssignWF oAssignWF = new frmAssignWF(ref oDtObjects, ref oTools);
                oAssignWF.iSystemId = iSystem;
                oAssignWF.iAreaCodeId = iArea;
                oAssignWF.iOrderID = iOrderID;
                oAssignWF.iWorkFlowTeamID = iWFTeam_id;
                oAssignWF.sObjectType = sObjType;
                oAssignWF.bIsMultipleAssign = bForMulti;
                oAssignWF.ShowWorkflowsWithExternalStages = bShowExtStages;
                oAssignWF.ShowDialog();
                if (oAssignWF.DialogResult == DialogResult.Cancel)
                {
                    bBypassOnStartWorkFlow = false;
                    sErr = MsgManager.GetMessage("M_6607");
                    return 0;
                }
                if (oAssignWF.iAssignSuccess == -1)
                {
                    bBypassOnStartWorkFlow = false;
                    sErr = MsgManager.GetMessage("M_6192");
                    return -1;
                }
                // The bypass flag is only taken from the form on success; both failure paths set
                // it to false.
                bBypassOnStartWorkFlow = oAssignWF.BypassOnStartWorkFlow;
                return oAssignWF.iWorkFlowTeamID;
            }
            catch (Exception exc)
            {
                sErr = exc.Message;
                return -1;
            }
        }

        public int BulkRoute(ref DataSet oDsRoutingData, string sObject, ref DataSet oDsErrors_Route, ref string sErr_RouteTask)
        {
            int iReturn = 0;
            try
            {
                // Routes the given data through CommonSearch.BulkRoute; errors come back in
                // oDsErrors_Route and sErr_RouteTask, and an exception returns -1.
                CommonSearch oCS = new CommonSearch(ref oTools);
                iReturn = oCS.BulkRoute(ref oDsRoutingData, "TSK", ref oDsErrors_Route, ref sErr_RouteTask);
                return iReturn;
            }
            catch (Exception exc)
            {
                sErr_RouteTask = exc.Message;
                return -1;
            }
        }

        public int PreviewAssoDocument(int viAssociatedDocumentID, Enumerators.ControlSettings.ViewerSettings eViewerSetting, ref string sTargetPath, ref string rsErr)
        {
            int iReturn = -1;
            try
            {
                if (oDocTools == null)
                    oDocTools = new DocumentTools(ref oTools);
                // sTargetPath comes back by ref; 1 only on an exact 1.
                if (oDocTools.PreviewAssoDocument(viAssociatedDocumentID, eViewerSetting, ref sTargetPath, ref rsErr) == 1)
                    iReturn = 1;
            }
            catch (Exception exc)
            {
                rsErr = exc.Message;
            }
            finally
            {
                oDocTools = null;
            }
            return iReturn;
        }

        public int ShowCustomerWorkspace(DataSet voDsTaskWSDetails, ref string rsEr)
        {
            int iReturn = -1;
            try
            {
                // No catch: exceptions pass to the caller after the finally clears the helper.
                if (oWBSTools == null)
                    oWBSTools = new WBSTools(ref oTools);
                if (oWBSTools.ShowCustomerWorkspace(voDsTaskWSDetails, ref rsEr) == 1)
                {
                    iReturn = 1;
                }
            }
            finally
            {
                oWBSTools = null;
            }
            return iReturn;
        }

        public int BulkAttachAssociatedDoc(DataTable voDtObjectDetails, string vsObjectType, int viLoadFrom, int viAssoType, ref string rsErr)
        {
            int iReturn = -1;
            try
            {
                if (oDocTools == null)
                    oDocTools = new DocumentTools(ref oTools);
                // Attaches associated documents in bulk; no catch, so exceptions reach the caller
                // after the helper is cleared.
                if (oDocTools.BulkAttachAssociatedDoc(voDtObjectDetails, vsObjectType, viLoadFrom, viAssoType, ref rsErr) == 1)
                {
                    iReturn = 1;
                }
            }
            finally
            {
                oDocTools = null;
            }
            return iReturn;
        }

        public int ImportSelectedItems(bool bGeneratebom, DataSet oDsCopiedRows, DataSet oDsBomDtl, int IsUnderRevision, Enumerators.BOM_Status eBOMStatus, int iBOMCategory, int iOriginalParentBOMID, int iOriginalParentPartID, int iGenokey, bool bItemGenerate, ref string sErrMsg)
        {
            int iReturn = -1;
            try
            {
                WBizLogics.CEnum.BOMCategory eBOMCategory = (WBizLogics.CEnum.BOMCategory)iBOMCategory;
                if (oBomUtil == null)
                    oBomUtil = new BOMUtilities(ref oTools);
            }
            finally
            {
                oBomUtil = null;
            }
            return iReturn;
        }

        public int GetTeamId(int iObjId, string sObjType, ref int riWfTeamId, ref string rsErr)
        {
            int iReturn = -1;
            try
            {
                if (oWorkflow == null)
                    oWorkflow = new cWorkFlow(ref oTools);
                // Reads the workflow team id for the object; 1 only on an exact 1, with no catch.
                if (oWorkflow.GetTeamId(iObjId, sObjType, ref riWfTeamId, ref rsErr) == 1)
                {
                    iReturn = 1;
                }
            }
            finally
            {
                oDocTools = null;
            }
            return iReturn;
        }

        public void ShowCRFromDocUsageInfo(int iCRId, string sCrNo, ref Tools roTools)
        {
            try
            {
                // Opens the change request with the DocUsageInfo origin, centred, with caption and
                // tag "CR-" plus its number.
                frmDCR oCRForm = new frmDCR(ref oTools, Enumerators.ChangeManagement.EDCR_ORIGINS.DocUsageInfo, iCRId);
                oCRForm.Text = "CR-" + sCrNo;
                oCRForm.Tag = "CR-" + sCrNo;
                oCRForm.StartPosition = FormStartPosition.CenterScreen;
                oCRForm.ShowDialog();
            }
            catch (Exception)
            {
            }
        }

        public void ShowCNFromDocUsageInfo(int iCNId, string sCnNo, ref Tools roTools)
        {
            try
            {
                // Opens the change note modally under the caption "CN-" plus its number; errors
                // are ignored.
                frmDCN oCNForm = new frmDCN(ref oTools, iCNId);
                oCNForm.Text = "CN-" + sCnNo;
                oCNForm.Tag = "CR-" + sCnNo;
                oCNForm.StartPosition = FormStartPosition.CenterScreen;
                oCNForm.ShowDialog();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Marked obsolete with error set to true, so any code that calls this method fails to
        /// compile.
        /// </summary>
        [Obsolete("Method not in use", true)]
        public int SendExternalMail(int iMail_ID, ref string sErr)
        {
            int iReturn = -1;
            try
            {
                if (oUtiMailTools == null)
                    oUtiMailTools = new Utilities.MailTools(ref oTools);
                if (oUtiMailTools.SendExternalMail(iMail_ID, ref sErr) == 1)
                {
                    iReturn = 1;
                }
            }
            finally
            {
                oDocTools = null;
            }
            return iReturn;
        }

        public int UserInAdminGroup(ref bool bIsAdminGrp, ref string ErrorOnFailure)
        {
            int iReturn = -1;
            LevelSecurity oLevelSecurity = null;
            try
            {
                // Outputs are reset before the check.
                ErrorOnFailure = string.Empty;
                bIsAdminGrp = false;
                oLevelSecurity = new LevelSecurity(ref oTools);
                // Admin membership is true only when GetAdminAccess returns 1. The method returns
                // 1 whenever the check ran, even for a non-admin, and -1 only after an exception.
                if (oLevelSecurity.GetAdminAccess(oTools.LoginName, ref ErrorOnFailure) == 1)
                    bIsAdminGrp = true;
                iReturn = 1;
            }
            catch (Exception exc)
            {
                ErrorOnFailure = exc.Message;
            }
            finally
            {
                oLevelSecurity = null;
            }
            return iReturn;
        }

        public string ViewReasonRevise()
        {
            string sReason = string.Empty;
            try
            {
                frmReqRejRes oReqRejRes = new frmReqRejRes(ref oTools, "Revise");
                // The entered reason is returned only when the dialog ends with OK; otherwise, or
                // on an error, an empty string.
                if (oReqRejRes.ShowDialog() == DialogResult.OK)
                    sReason = oReqRejRes.RejectReason;
            }
            catch (Exception)
            {
            }
            return sReason;
        }

        public void ViewReviseHistory(int iWBS_ID, DataSet oDsReviseDtls, bool bOnlyHistory)
        {
            try
            {
                // Opens the revise history for WBS object iWBS_ID with the details dataset and the
                // history-only flag.
                WorkOrder.Reopen oReopen = new WorkOrder.Reopen(iWBS_ID, bOnlyHistory, "WBS", oDsReviseDtls, ref oTools);
                oReopen.ShowDialog();
            }
            catch (Exception exc)
            {
                try { oTools.ErrorLog(exc.ToString(), exc.Message, "", "approve WBS", "cInterfaceImpl"); }
                catch { }
                MessageBox.Show(exc.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        public void ShowMultipleHelpWindow(string sMessage, DataSet oDsHelp, string UIFrom, bool bNoChoice, ref string s_YesNO)
        {
            try
            {
                frmMessageDetails oMessageDetails = new frmMessageDetails(MessageBoxIcon.Question, ref oTools);
                oMessageDetails.sShowMessage = sMessage;
                oMessageDetails.oDsDetails = oDsHelp;
                oMessageDetails.UIFrom = UIFrom;
                oMessageDetails.NoChoice = bNoChoice;
                oMessageDetails.ShowDialog();
                // frmMessageDetails exposes DialogResult as a string here, and that text is copied
                // into s_YesNO; errors are only logged.
                s_YesNO = oMessageDetails.DialogResult;
            }
            catch (Exception exc)
            {
                try { oTools.ErrorLog(exc.ToString(), exc.Message, "ShowMultipleHelpWindow", "cInterfaceImpl", "Framework"); }
                catch { }
            }
        }

        public void SelectTaskGenealogy(ref Tools roTools, ref string rsGeno, ref string rsTskLevels, bool rIsSingle, ref bool bCancelled)
        {
            try
            {
                frmTaskGenealogy oTaskGenealogy = new frmTaskGenealogy(ref oTools, ref rsGeno, ref rsTskLevels, false);
                oTaskGenealogy.ShowDialog();
                // Copies the selected geno and levels unless the user cancelled. bCancelled is
                // only ever set to true here, so callers should pass it in as false.
                if (!oTaskGenealogy.bCancelled)
                {
                    rsGeno = oTaskGenealogy.sTaskGeno;
                    rsTskLevels = oTaskGenealogy.sTskLevels;
                }
                else
                    bCancelled = oTaskGenealogy.bCancelled;
                oTaskGenealogy.Dispose();
            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        public int SetRuleset(int iTaskId, ref Tools oTools, ref string sErr)
        {
            int iReturn = -1;
            try
            {
                // The ref parameter oTools hides the field, so the caller's Tools drives WBSTools
                // and the error log.
                WBSTools oWBS = new WBSTools(ref oTools);
                iReturn = oWBS.SetRuleset(iTaskId, ref sErr);
            }
            catch (Exception exc)
            {
                iReturn = -1;
                try { oTools.ErrorLog(exc.ToString(), exc.Message, "SetRuleset", "cInterfaceImpl", "Framework"); }
                catch { }
            }
            return iReturn;
        }

        public void AddComment(int iComment, int iDocId)
        {
            try
            {
                // Creates a details form without showing it, only to call its AddComment with the
                // comment and document ids.
                frmDocDetails oDocDetailsForm = new frmDocDetails(ref oTools);
                oDocDetailsForm.AddComment(iComment, iDocId);
            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                try { oTools.ErrorLog(exc.ToString(), exc.Message, "", "ViewSpecter", "Framework"); }
                catch { }
            }
        }

        public int AssignDocumentGenealogyintoTask(int iTaskId, ref string sErr)
        {
            int iReturn = 0;
            try
            {
                WBSFunctions oWBSFunctions = new WBSFunctions(ref oTools);
                // Returns the WBS result; after an exception it stays 0 rather than -1, and the
                // user sees a warning.
                iReturn = oWBSFunctions.AssignDocumentGenealogyintoTask(iTaskId, ref sErr);
            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                try { oTools.ErrorLog(exc.ToString(), exc.Message, "", "AssignDocumentGenealogyintoTask", "Framework"); }
                catch { }
            }
            return iReturn;
        }

        public int ViewSpector(int iDocID, int iRev, ref string sErr)
        {
            int iReturn = 0;
            try
            {
                DocumentTools oDocument = new DocumentTools(ref oTools);
                iReturn = oDocument.ViewSpecter(iDocID, iRev, ref sErr);
                // A negative result with text becomes an exception, shown to the user and returned
                // as -1; a negative result with empty text is returned as it is without a message.
                if (iReturn < 0 && sErr.Length > 0)
                    throw new Exception(sErr);
            }
            catch (Exception exc)
            {
                iReturn = -1;
                MessageBox.Show(exc.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                try { oTools.ErrorLog(exc.ToString(), exc.Message, "", "AssignDocumentGenealogyintoTask", "Framework"); }
                catch { }
            }
            return iReturn;
        }

        /// <summary>
        /// Lets the user pick one entry from oDsSpecter and trims the dataset to the rows of that
        /// choice. The first row must have a LINK_OBJECT_ID, which becomes the form's document id.
        /// </summary>
        public void ViewSpecter(ref DataSet oDsSpecter, ref bool bOK)
        {
            try
            {
                int iSelectedSpecter = -1;
                int iSpecterFileId = -1;
                string sExtension = string.Empty;
                Document.frmSelectSpecterForSignature oSelectSpecter = new Document.frmSelectSpecterForSignature(ref oTools);
                oSelectSpecter.IDOC_ID = Convert.ToInt32(oDsSpecter.Tables[0].Rows[0]["LINK_OBJECT_ID"].ToString());
                oSelectSpecter.GridData = oDsSpecter;
                oSelectSpecter.ShowDialog();
                // Cancelling leaves oDsSpecter unchanged and sets bOK to false.
                if (!oSelectSpecter.IsOKclicked)
                {
                    bOK = false;
                    return;
                }
                bOK = true;
                iSelectedSpecter = oSelectSpecter.SelectedSpecter;
                iSpecterFileId = oSelectSpecter.SelectedSpecterFileID;
                sExtension = Path.GetExtension(oSelectSpecter.SelectedFilename);
                DataSet oDsCopy = new DataSet();
                // Rows are selected from a copy because the original table is cleared next; the
                // matching rows are then imported back. Example: DOC_ID_ASSO values 4, 7, 7 and
                // selection 7 leave two rows.
                oDsCopy = oDsSpecter.Copy();
                DataRow[] oDrSelected = oDsCopy.Tables[0].Select("DOC_ID_ASSO=" + iSelectedSpecter);
                oDsSpecter.Tables[0].Rows.Clear();
                if (oDrSelected != null && oDrSelected.Length > 0)
                {
                    foreach (DataRow oDr in oDrSelected)
                    {
                        oDsSpecter.Tables[0].ImportRow(oDr);
                    }
                }
                // AcceptChanges leaves the trimmed table without pending changes for the caller.
                oDsSpecter.AcceptChanges();
            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                try { oTools.ErrorLog(exc.ToString(), exc.Message, "", "ViewSpecter", "Framework"); }
                catch { }
            }
        }

        /// <summary>
        /// Sends one task on through the guided workflow dialog using its workflow details. If no
        /// details come back, -1 is returned without a dialog.
        /// </summary>
        public int SentTask(int iTaskId, ref string sErr)
        {
            int iReturn = -1;
            WBSTools oWBS = new WBSTools(ref oTools);
            List<string> lstTaskIds = new List<string>();
            lstTaskIds.Add(iTaskId.ToString());
            DataSet oDsWFDetails = new DataSet();
            CommonSearch oCS = new CommonSearch(ref oTools);
            int iSentStatus = -1;
            try
            {
                if (oWBS.GetWorkFolwDetails(lstTaskIds, ref oDsWFDetails, ref sErr) > 0)
                {
                    if (oDsWFDetails != null && oDsWFDetails.Tables.Count > 0 && oDsWFDetails.Tables[0].Rows.Count > 0)
                    {
                        // The first row's SEQUENCE becomes the selected sequence, or -1 when it is
                        // empty.
                        if (Convert.ToString(oDsWFDetails.Tables[0].Rows[0]["SEQUENCE"]) != string.Empty)
                        {
                            oCS.iSelectedSequence = Convert.ToInt32(oDsWFDetails.Tables[0].Rows[0]["SEQUENCE"].ToString());
                        }
                        else
                        {
                            oCS.iSelectedSequence = -1;
                        }
                        iReturn = oCS.ShowWorkFlow(cWorkFlow.DefaultWorkflowTab.Guided, oDsWFDetails, cWorkFlow.SendUIOption.Send, ref iSentStatus, ref sErr);
                        // A -1 from the dialog is thrown only to reach the logging catch; the
                        // return value stays -1.
                        if (iReturn == -1)
                            throw new Exception(sErr);
                    }
                }
            }
            catch (Exception exc)
            {
                iReturn = -1;
                try { oTools.ErrorLog(exc.ToString(), exc.Message, "SentTask", "cInterfaceImpl", "Framework"); }
                catch { }
            }
            return iReturn;
        }

        public void ShowCompareDashBoard(ref Tools roTools, int iWBS_ID, int iSourceValue, int iDestinationValue, int iOrderId)
        {
            // No try here: errors from the dashboard form reach the caller.
            frmCompareDashBoard oCompareDashBoard = new frmCompareDashBoard(ref roTools, iWBS_ID, iSourceValue, iDestinationValue, iOrderId);
            oCompareDashBoard.ShowDialog();
        }

        /// <summary>
        /// bKeepCo_Status needs at least two entries: [1] is the keep-checked-out flag given to the
        /// form, and [0] chooses between running check-in directly, without a dialog, and showing
        /// the dialog. With iCheck equal to 1 the cross-reference set is passed too. The form's
        /// file path, result dataset and replace-cancel flag are copied out afterwards.
        /// </summary>
        public void ShowCheckinComments_Form(ref Tools roTools, ref DataSet roDs, int viDocID, DataSet oDsXrefSet, DataSet oDsNucleusDoc, int iOrderID, ref string sCheckoutPath_DT, ref DataSet coDs_DT, ref bool bReplaceCancelled, int iCheck, ref DataTable oDtCheckinDet, bool[] bKeepCo_Status)
        {
            Document.frmCheckInComments oCheckInComments = new Document.frmCheckInComments(ref roTools, ref roDs, viDocID);
            if (iCheck == 1)
            {
                oCheckInComments.oDsXrefsSet = oDsXrefSet;
            }
            oCheckInComments.NucleusDocDetails = oDsNucleusDoc;
            oCheckInComments.OrderId = iOrderID;
            oCheckInComments.bKeepCo_Status_ChkinCmmt = bKeepCo_Status[1];
            oCheckInComments.bFromAutoCadPlugin = true;
            if (bKeepCo_Status[0])
            {
                oCheckInComments.CheckinCommentLoad_Main();
                oCheckInComments.CheckinFileMain();
            }
            else
            {
                oCheckInComments.ShowDialog();
            }
            sCheckoutPath_DT = oCheckInComments.sCheckiFileTodelete;
            coDs_DT = oCheckInComments.coDs;
            bReplaceCancelled = oCheckInComments.bReplaceCancelled;
        }

        /// <summary>
        /// When the cache status flag is true the form is loaded first: an empty error shows the
        /// dialog, and a non-empty one runs the check-out directly without it. Otherwise the dialog
        /// is shown at once. The result dataset and the form's DialogResult are copied out.
        /// </summary>
        public void ShowCheckOutComments_Form(ref Tools roTools, ref DataSet roDs, int viDocID, bool bChkOutWindowCache_Status, ref DataSet coDs_DT, ref DialogResult DialogResult_ref)
        {
            string sErr = string.Empty;
            Document.frmCheckOutComments oCheckOutComments = new Document.frmCheckOutComments(ref roTools, ref roDs, viDocID);
            if (bChkOutWindowCache_Status)
            {
                oCheckOutComments.CheckOutComments_Load_Main(ref sErr);
                if (sErr == string.Empty)
                {
                    oCheckOutComments.ShowDialog();
                }
                else
                {
                    oCheckOutComments.CheckoutFile_Main();
                }
            }
            else
            {
                oCheckOutComments.ShowDialog();
            }
            coDs_DT = oCheckOutComments.coDs;
            DialogResult_ref = oCheckOutComments.DialogResult;
        }

        /// <summary>
        /// Signs in through cAccessControl. LoginSuccessStatus is set to false before the attempt
        /// and true only on SUCCESS, when the next idle time is also refreshed. A FAILURE is
        /// thrown, logged and returns -1 with rsError as the service left it; any other code
        /// returns -1 without logging.
        /// </summary>
        public int Login(int iServerID, string sLoginName, string sPassword, string sWorkStationId, string sWorkStationName, ref string sToken, ref string sLoginId, ref int iActionFlag, ref string sLanguage, ref string rsError)
        {
            string sErr = string.Empty;
            DateTime dIdleTime = default(DateTime);
            int iReturn = -1;
            try
            {
                cAccessControl oAccessControl = new cAccessControl(ref oTools);
                NucleusEnumerators.ReturnCode_Nucleus eReturn = NucleusEnumerators.ReturnCode_Nucleus.FAILURE;
                oTools.LoginSuccessStatus = false;
                eReturn = oAccessControl.Login(iServerID, sLoginName, sPassword, sWorkStationId, sWorkStationName, ref sToken, ref sLoginId, ref iActionFlag, ref sLanguage, ref rsError);
                if (eReturn == NucleusEnumerators.ReturnCode_Nucleus.FAILURE)
                {
                    throw new Exception(rsError);
                }
                if (eReturn == NucleusEnumerators.ReturnCode_Nucleus.SUCCESS)
                {
                    iReturn = 1;
                    oTools.LoginSuccessStatus = true;
                    // NextIdleTime is only updated when GetNextIdleTime returns 1; otherwise Tools
                    // keeps its earlier value.
                    if (GetNextIdleTime(ref dIdleTime, ref sErr) == 1)
                    {
                        oTools.NextIdleTime = dIdleTime;
                    }
                }
            }
            catch (Exception exc)
            {
                oTools.ErrorLog(exc.ToString(), exc.Message, "Login", "InterFaceThread", "Framework");
            }
            return iReturn;
        }

        /// <summary>
        /// Login with a one-time code and user id. Failures are not logged here: the message goes
        /// into rsError, with "Failed to login." used when the service gave none.
        /// </summary>
        public int Login(int iServerID, string sOTP, int iUserId, string sLoginName, string sPassword, string sWorkStationId, string sWorkStationName, ref string sToken, ref string sLoginId, ref int iActionFlag, ref string sLanguage, ref string rsError)
        {
            string sErr = string.Empty;
            DateTime dIdleTime = default(DateTime);
            int iReturn = -1;
            try
            {
                cAccessControl oAccessControl = new cAccessControl(ref oTools);
                NucleusEnumerators.ReturnCode_Nucleus eReturn = NucleusEnumerators.ReturnCode_Nucleus.FAILURE;
                oTools.LoginSuccessStatus = false;
                eReturn = oAccessControl.Login(iServerID, sOTP, iUserId, sLoginName, sPassword, sWorkStationId, sWorkStationName, ref sToken, ref sLoginId, ref iActionFlag, ref sLanguage, ref rsError);
                if (eReturn == NucleusEnumerators.ReturnCode_Nucleus.FAILURE && rsError.Length > 0)
                {
                    throw new Exception(rsError);
                }
                if (eReturn == NucleusEnumerators.ReturnCode_Nucleus.FAILURE && rsError.Length == 0)
                {
                    throw new Exception("Failed to login.");
                }
                if (eReturn == NucleusEnumerators.ReturnCode_Nucleus.SUCCESS)
                {
                    iReturn = 1;
                    oTools.LoginSuccessStatus = true;
                    if (GetNextIdleTime(ref dIdleTime, ref sErr) == 1)
                    {
                        oTools.NextIdleTime = dIdleTime;
                    }
                }
            }
            catch (Exception exc)
            {
                rsError = exc.Message;
            }
            return iReturn;
        }

        /// <summary>
        /// Login with a one-time code but no password or action flag; same failure handling as the
        /// overload above.
        /// </summary>
        public int Login(int iServerID, string sOTP, string sLoginName, string sWorkStationId, string sWorkStationName, ref string sToken, ref string sLoginId, ref string sLanguage, ref string rsError)
        {
            string sErr = string.Empty;
            DateTime dIdleTime = default(DateTime);
            int iReturn = -1;
            try
            {
                cAccessControl oAccessControl = new cAccessControl(ref oTools);
                NucleusEnumerators.ReturnCode_Nucleus eReturn = NucleusEnumerators.ReturnCode_Nucleus.FAILURE;
                oTools.LoginSuccessStatus = false;
                eReturn = oAccessControl.Login(iServerID, sOTP, sLoginName, sWorkStationId, sWorkStationName, ref sToken, ref sLoginId, ref sLanguage, ref rsError);
                if (eReturn == NucleusEnumerators.ReturnCode_Nucleus.FAILURE && rsError.Length > 0)
                {
                    throw new Exception(rsError);
                }
                if (eReturn == NucleusEnumerators.ReturnCode_Nucleus.FAILURE && rsError.Length == 0)
                {
                    throw new Exception("Failed to login.");
                }
                if (eReturn == NucleusEnumerators.ReturnCode_Nucleus.SUCCESS)
                {
                    iReturn = 1;
                    oTools.LoginSuccessStatus = true;
                    if (GetNextIdleTime(ref dIdleTime, ref sErr) == 1)
                    {
                        oTools.NextIdleTime = dIdleTime;
                    }
                }
            }
            catch (Exception exc)
            {
                rsError = exc.Message;
            }
            return iReturn;
        }

        /// <summary>
        /// 1 on SUCCESS; FAILURE is thrown and logged and returns -1, and any other code also gives
        /// -1.
        /// </summary>
        public int Logout(string sToken, ref string rsError)
        {
            int iReturn = -1;
            try
            {
                cAccessControl oAccessControl = new cAccessControl(ref oTools);
                NucleusEnumerators.ReturnCode_Nucleus eReturn = NucleusEnumerators.ReturnCode_Nucleus.FAILURE;
                eReturn = oAccessControl.Logout(sToken, ref rsError);
                if (eReturn == NucleusEnumerators.ReturnCode_Nucleus.FAILURE)
                {
                    throw new Exception(rsError);
                }
                if (eReturn == NucleusEnumerators.ReturnCode_Nucleus.SUCCESS)
                {
                    iReturn = 1;
                }
            }
            catch (Exception exc)
            {
                oTools.ErrorLog(exc.ToString(), exc.Message, "Logout", "InterFaceThread", "Framework");
            }
            return iReturn;
        }

        /// <summary>
        /// Works out when the session goes idle in local clock terms: it reads the server time and
        /// the login expiry and shifts the expiry by the whole-minute gap between server and local
        /// clocks. If the server date or the expiry cannot be read, the result is two minutes from
        /// local now and -1 is returned.
        /// </summary>
        public int GetNextIdleTime(ref DateTime dNextIdleTime, ref string sServiceError)
        {
            DateTime dExpiryTime = default(DateTime);
            string sServerDate = string.Empty;
            DateTime dServerTime = default(DateTime);
            DateTime dLocalTime = default(DateTime);
            try
            {
                cAccessControl oAccessControl = new cAccessControl(ref oTools);
                NucleusEnumerators.ReturnCode_Nucleus eReturn = NucleusEnumerators.ReturnCode_Nucleus.FAILURE;
                // Round-trips through a seconds-precision string so fractions of a second are
                // dropped before the clocks are compared.
                DateTime.TryParse(DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss"), out dLocalTime);
                if (oTools.GetDate(ref sServerDate, ref sServiceError) != 1)
                {
                    dNextIdleTime = dLocalTime.AddMinutes(2d);
                    return -1;
                }
                // Convert.ToDateTime throws on an unreadable server date; the catch then returns
                // -1 without setting dNextIdleTime.
                DateTime.TryParse(Convert.ToDateTime(sServerDate).ToString("yyyy/MM/dd HH:mm:ss"), out dServerTime);
                eReturn = oAccessControl.GetLoginTimeExpiry(ref dExpiryTime, ref sServiceError);
                if (eReturn == NucleusEnumerators.ReturnCode_Nucleus.FAILURE)
                {
                    dNextIdleTime = dLocalTime.AddMinutes(2d);
                    return -1;
                }
                // Example: local 10:00, server 10:05, expiry 10:30 gives 10:25 local. The gap is
                // cut to whole minutes by the int cast, so 4.9 minutes shifts by 4; equal clocks
                // leave the expiry as it is.
                if (dServerTime > dLocalTime)
                {
                    dExpiryTime = dExpiryTime.AddMinutes(-(int)(dServerTime - dLocalTime).TotalMinutes);
                }
                else if (dServerTime < dLocalTime)
                {
                    dExpiryTime = dExpiryTime.AddMinutes((int)(dLocalTime - dServerTime).TotalMinutes);
                }
                dNextIdleTime = dExpiryTime;
                return 1;
            }
            catch (Exception)
            {
                return -1;
            }
        }

        /// <summary>
        /// Routes selected documents in bulk from the current user's workspace. Three queries sort
        /// the selection into documents whose own workflow waits on this user, documents whose task
        /// workflow waits on this user, and documents with no run at all. Conflicts and leftovers
        /// are listed for the user, then one group is routed through CommonSearch.BulkRoute. Other
        /// object types, or an empty selection, return -1 without touching the outputs.
        /// </summary>
        public int BulkRoute(Enumerators.Objects ObjectType, DataSet SelectedObjectInfo, string ObjectIdColumnName, bool SendTaskForDocument, bool ExcludeNoWfObjects, bool AssignWfForNoWfObjects, ref bool ObjectsSent, ref string ErrorMsg, ref DataSet oDsErrors, bool bFromExplorer = false)
        {
            int iReturn = -1;
            string[] sSQL = null;
            DataSet oDs_Result = null;
            DataSet oDsResult = null;
            DataSet oDsTempResult = null;
            DataSet oDsDetails = null;
            DocumentTools oDocTools = null;
            frmHelpGrid FrmHelpGrid = null;
            DataRow oDrError = null;
            bool bShowDetails = false;
            string sErr_Details = string.Empty;
            try
            {
                // The outputs are reset only once the selection is known to hold rows.
                if (SelectedObjectInfo != null && SelectedObjectInfo.Tables.Count > 0 && SelectedObjectInfo.Tables[0].Rows.Count > 0)
                {
                    ObjectsSent = false;
                    ErrorMsg = string.Empty;
                    oDsErrors = new DataSet();
                    string sErr_Getvalues = string.Empty;
                    string sObjectIDS = string.Empty;
                    if (ObjectType == Enumerators.Objects.Document)
                    {
                        // The id column must hold non-null integers, since Field<int> throws
                        // otherwise and the catch returns -1. Example: ids 5, 8 and 12 give
                        // "5,8,12".
                        sObjectIDS = string.Join(",", SelectedObjectInfo.Tables[0].AsEnumerable().Select(r => r.Field<int>(ObjectIdColumnName)));
                        if (sObjectIDS.Trim().Length > 0)
                        {
                            sSQL = new string[3];
                            // Query 1: documents with a DOC workflow run whose routing history has
                            // a pending entry (ROUTE_SUB_TYPE 2, STATUS 0) sent to the current
                            // login; CompileSQL is applied to the login name before it is
                            // embedded.
                            sSQL[0] = "*,SELECT  DI.IDOC_ID AS OBJECT_ID,0 AS TASK_ID ,'DOC' WF_FOR,1 AS IS_ACTIVE, " +
                                " WRH.SENT_TO_STAGE_ID, WR.WF_TEAM_ID FROM DOC_INFO DI " +
                                " INNER JOIN WF_RUN WR ON WR.OBJECT_ID=DI.IDOC_ID AND WR.OBJECT_TYPE='DOC' " +
                                " INNER JOIN WF_RUN_ROUTING_HISTORY WRH ON WRH.RUN_ID=WR.RUN_ID " +
                                " AND ROUTE_SUB_TYPE=2 AND  WRH.STATUS=0 AND SENT_TO=N'" + oTools.CompileSQL(oTools.LoginName) + "' WHERE DI.IDOC_ID IN(" + sObjectIDS + ") ORDER BY OBJECT_ID";

                            // Query 2: the same pending condition, but on the workflow run of the
                            // task each document is linked to (OBJECT_TYPE 0, LINK_TYPE 0).
                            sSQL[1] = "*,SELECT WO.OBJECT_ID, WO.TASK_ID,'TSK' WF_FOR,1 AS IS_ACTIVE, " +
                                " WRH.SENT_TO_STAGE_ID ,WR.WF_TEAM_ID FROM WBS_OBJECTS WO " +
                                " INNER JOIN WF_RUN WR ON WR.OBJECT_ID=WO.TASK_ID AND WR.OBJECT_TYPE='TSK' " +
                                " INNER JOIN WF_RUN_ROUTING_HISTORY WRH ON WRH.RUN_ID=WR.RUN_ID " +
                                " AND ROUTE_SUB_TYPE=2 AND  WRH.STATUS=0 AND WRH.SENT_TO=N'" + oTools.CompileSQL(oTools.LoginName) + "' WHERE WO.OBJECT_TYPE=0 AND WO.LINK_TYPE=0 AND WO.OBJECT_ID IN(" + sObjectIDS + ") ORDER BY OBJECT_ID";

                            // Query 3: documents with no run on either the document or its task.
                            // The first half tags those whose task has no workflow team as DOC,
                            // the second half those whose task has one as TSK. Documents with no
                            // task link fall into the first half, because WD.WF_TEAM_ID is null
                            // for them.
                            sSQL[2] = "*, SELECT DI.IDOC_ID AS OBJECT_ID,ISNULL(WO.TASK_ID,0) AS TASK_ID,'DOC' WF_FOR , " +
                                " CASE WHEN WR.RUN_ID IS NULL THEN 0 ELSE 1 END AS IS_ACTIVE, " +
                                " 0 AS SENT_TO_STAGE_ID ,DI.DOC_WF_TEAM_ID " +
                                " FROM  DOC_INFO DI " +
                                " LEFT JOIN WBS_OBJECTS WO ON DI.IDOC_ID=WO.OBJECT_ID AND WO.OBJECT_TYPE=0 AND WO.LINK_TYPE=0 " +
                                " LEFT JOIN WBS_DETAILS WD ON WD.TASK_ID=WO.TASK_ID " +
                                " LEFT JOIN WF_RUN WR ON WR.OBJECT_ID=WO.TASK_ID AND WR.OBJECT_TYPE='TSK' " +
                                " LEFT JOIN WF_RUN WR1 ON WR1.OBJECT_ID=DI.IDOC_ID AND WR1.OBJECT_TYPE='DOC' " +
                                " WHERE DI.IDOC_ID IN(" + sObjectIDS + ") AND WR1.RUN_ID IS NULL AND  WR.RUN_ID IS NULL AND (WD.WF_TEAM_ID IS NULL OR LTRIM(WD.WF_TEAM_ID)='')  UNION " +
                                " SELECT DI.IDOC_ID AS OBJECT_ID,ISNULL(WO.TASK_ID,0) AS TASK_ID,'TSK' WF_FOR , " +
                                " CASE WHEN WR.RUN_ID IS NULL THEN 0 ELSE 1 END AS IS_ACTIVE, " +
                                " 0 AS SENT_TO_STAGE_ID ,DI.DOC_WF_TEAM_ID " +
                                " FROM  DOC_INFO DI " +
                                " LEFT JOIN WBS_OBJECTS WO ON DI.IDOC_ID=WO.OBJECT_ID AND WO.OBJECT_TYPE=0 AND WO.LINK_TYPE=0 " +
                                " LEFT JOIN WBS_DETAILS WD ON WD.TASK_ID=WO.TASK_ID " +
                                " LEFT JOIN WF_RUN WR ON WR.OBJECT_ID=WO.TASK_ID AND WR.OBJECT_TYPE='TSK' " +
                                " LEFT JOIN WF_RUN WR1 ON WR1.OBJECT_ID=DI.IDOC_ID AND WR1.OBJECT_TYPE='DOC' " +
                                " WHERE WR.RUN_ID IS NULL AND WR1.RUN_ID IS NULL AND WD.WF_TEAM_ID IS NOT NULL " +
                                " AND DI.IDOC_ID IN (" + sObjectIDS + ") ORDER BY OBJECT_ID";

                            // A negative GetData result counts as an error only when it comes with
                            // text; otherwise processing goes on with whatever dataset came back.
                            if (oTools.GetData(oTools.Native, sSQL, ref oDs_Result, ref sErr_Getvalues) < 0 && sErr_Getvalues.Length > 0)
                                throw new Exception(sErr_Getvalues);

                            if (oDs_Result != null)
                            {
                                // Main branch: at least one document or task is waiting on this
                                // user.
                                if (oDs_Result.Tables[0].Rows.Count > 0 || oDs_Result.Tables[1].Rows.Count > 0)
                                {
                                    // Documents pending on both their own workflow and their
                                    // task's workflow are not routed together: both lists are
                                    // shown in a help grid with a Workflow For column and the
                                    // method returns 1 without routing.
                                    if (oDs_Result.Tables.Count > 1 && oDs_Result.Tables[0].Rows.Count > 0 && oDs_Result.Tables[1].Rows.Count > 0)
                                    {
                                        ErrorMsg = MsgManager.GetMessage("M_8092");
                                        oDsResult = new DataSet();
                                        oDsTempResult = new DataSet();
                                        oDsDetails = new DataSet();
                                        oDsResult.Tables.Add();
                                        oDsResult.Tables[0].Columns.Add(new DataColumn("Document Number", typeof(string)));
                                        oDsResult.Tables[0].Columns.Add(new DataColumn("Sheet Number", typeof(string)));
                                        oDsResult.Tables[0].Columns.Add(new DataColumn("Workflow For", typeof(string)));

                                        oDsTempResult.Tables.Add(oDs_Result.Tables[0].Copy());
                                        // Renamed to IDOC_ID because every Get_DocumentDetails
                                        // call in this method is given the ids under that column
                                        // name.
                                        oDsTempResult.Tables[0].Columns["OBJECT_ID"].ColumnName = "IDOC_ID";
                                        oDsTempResult.AcceptChanges();
                                        oDocTools = new DocumentTools(ref oTools);
                                        oDocTools.Get_DocumentDetails(oDsTempResult, ref oDsDetails, ref sErr_Details);
                                        foreach (DataRow oDr in oDsDetails.Tables[0].Rows)
                                        {
                                            oDrError = oDsResult.Tables[0].NewRow();
                                            oDrError["Document Number"] = oDr["DOC_NO"].ToString();
                                            oDrError["Sheet Number"] = oDr["SHEET_NO"].ToString();
                                            oDrError["Workflow For"] = "Document";
                                            oDsResult.Tables[0].Rows.Add(oDrError);
                                        }

                                        oDsDetails = new DataSet();
                                        oDsTempResult = new DataSet();
                                        oDsTempResult.Tables.Add(oDs_Result.Tables[1].Copy());
                                        oDsTempResult.Tables[0].Columns["OBJECT_ID"].ColumnName = "IDOC_ID";
                                        oDsTempResult.AcceptChanges();
                                        if (oDocTools.Get_DocumentDetails(oDsTempResult, ref oDsDetails, ref sErr_Details) < 0 && sErr_Details.Length > 0)
                                            throw new Exception(sErr_Details);

                                        foreach (DataRow oDr in oDsDetails.Tables[0].Rows)
                                        {
                                            oDrError = oDsResult.Tables[0].NewRow();
                                            oDrError["Document Number"] = oDr["DOC_NO"].ToString();
                                            oDrError["Sheet Number"] = oDr["SHEET_NO"].ToString();
                                            oDrError["Workflow For"] = "Task";
                                            oDsResult.Tables[0].Rows.Add(oDrError);
                                        }
                                        FrmHelpGrid = new Utilities.frmHelpGrid(ErrorMsg, oDsResult, "Document NumbeR");
                                        FrmHelpGrid.ShowDialog();

                                        iReturn = 1;
                                        return iReturn;
                                    }

                                    oDsResult = new DataSet();
                                    oDsTempResult = new DataSet();
                                    oDsDetails = new DataSet();
                                    oDsResult.Tables.Add();
                                    DataColumn oDcComments = new DataColumn("Comments", typeof(string));
                                    oDsResult.Tables[0].Columns.Add(new DataColumn("Document Number", typeof(string)));
                                    oDsResult.Tables[0].Columns.Add(new DataColumn("Sheet Number", typeof(string)));

                                    // Documents with no workflow run at all are listed with
                                    // comment M_4048, but only when something else is routable
                                    // too.
                                    if (oDs_Result.Tables.Count > 2 && oDs_Result.Tables[2].Rows.Count > 0
                                        && (oDs_Result.Tables[0].Rows.Count > 0 || oDs_Result.Tables[1].Rows.Count > 0))
                                    {
                                        oDocTools = new DocumentTools(ref oTools);
                                        oDcComments.DefaultValue = MsgManager.GetMessage("M_4048");
                                        oDsResult.Tables[0].Columns.Add(oDcComments);
                                        oDsDetails.Tables.Add(oDs_Result.Tables[2].Copy());
                                        oDsDetails.Tables[0].Columns["OBJECT_ID"].ColumnName = "IDOC_ID";
                                        oDsDetails.AcceptChanges();
                                        if (oDocTools.Get_DocumentDetails(oDsDetails, ref oDsTempResult, ref sErr_Details) < 0 && sErr_Details.Length > 0)
                                            throw new Exception(sErr_Details);
                                        foreach (DataRow oDr in oDsTempResult.Tables[0].Rows)
                                        {
                                            oDrError = oDsResult.Tables[0].NewRow();
                                            oDrError["Document Number"] = oDr["DOC_NO"].ToString();
                                            oDrError["Sheet Number"] = oDr["SHEET_NO"].ToString();
                                            oDsResult.Tables[0].Rows.Add(oDrError);
                                        }
                                        oDsResult.Tables[0].AcceptChanges();
                                        bShowDetails = true;
                                    }

                                    // If the three queries together return a different row count
                                    // from the selection, the ids found in none of them are picked
                                    // out with NOT IN and listed with comment M_4398. Example: 5
                                    // selected and 2 + 0 + 1 = 3 query rows, so the other 2
                                    // documents are listed.
                                    if ((oDs_Result.Tables[0].Rows.Count > 0 || oDs_Result.Tables[1].Rows.Count > 0 || oDs_Result.Tables[2].Rows.Count > 0)
                                        && oDs_Result.Tables[0].Rows.Count + oDs_Result.Tables[1].Rows.Count + oDs_Result.Tables[2].Rows.Count != SelectedObjectInfo.Tables[0].Rows.Count)
                                    {
                                        oDsDetails = new DataSet();
                                        oDsDetails.Tables.Add();
                                        oDsDetails.Tables[0].Merge(oDs_Result.Tables[0].Copy());
                                        oDsDetails.Tables[0].Merge(oDs_Result.Tables[1].Copy());
                                        oDsDetails.Tables[0].Merge(oDs_Result.Tables[2].Copy());
                                        // All three query tables carry an integer OBJECT_ID
                                        // column, which this join relies on.
                                        string sRoutableIDs = string.Join(",", oDsDetails.Tables[0].AsEnumerable().Select(r => r.Field<int>("OBJECT_ID")));
                                        DataRow[] oDrNotRoutable = SelectedObjectInfo.Tables[0].Select(ObjectIdColumnName + " NOT IN ( " + sRoutableIDs + ")");
                                        oDsDetails = new DataSet();
                                        oDsDetails.Tables.Add(oDrNotRoutable.CopyToDataTable());
                                        oDsDetails.AcceptChanges();
                                        oDocTools = new DocumentTools(ref oTools);
                                        if (!oDsDetails.Tables[0].Columns.Contains("IDOC_ID"))
                                            oDsDetails.Tables[0].Columns[ObjectIdColumnName].ColumnName = "IDOC_ID";
                                        if (oDocTools.Get_DocumentDetails(oDsDetails, ref oDsTempResult, ref sErr_Details) < 0 && sErr_Details.Length > 0)
                                            throw new Exception(sErr_Details);
                                        // The Comments column is added only once; if the block
                                        // above already added it, its default stays M_4048 and
                                        // these rows get M_4398 written explicitly.
                                        if (!oDsResult.Tables[0].Columns.Contains(oDcComments.ColumnName))
                                        {
                                            oDcComments.DefaultValue = MsgManager.GetMessage("M_4398");
                                            oDsResult.Tables[0].Columns.Add(oDcComments);
                                        }
                                        foreach (DataRow oDr in oDsTempResult.Tables[0].Rows)
                                        {
                                            oDrError = oDsResult.Tables[0].NewRow();
                                            oDrError["Document Number"] = oDr["DOC_NO"].ToString();
                                            oDrError["Sheet Number"] = oDr["SHEET_NO"].ToString();
                                            oDrError["Comments"] = MsgManager.GetMessage("M_4398");
                                            oDsResult.Tables[0].Rows.Add(oDrError);
                                        }
                                        oDsResult.Tables[0].AcceptChanges();
                                        bShowDetails = true;
                                    }

                                    // The user confirms before routing; any answer other than "OK"
                                    // returns 1 without routing.
                                    if (bShowDetails)
                                    {
                                        frmMessageDetails oMessageDetails = new frmMessageDetails(MessageBoxIcon.Question, ref oTools);
                                        oMessageDetails.sShowMessage = "Some of the selected documents cannot be routed.Do you want to continue?";
                                        oMessageDetails.sDetailedMsg = "The following documents could not be routed. Please refer the comments.";
                                        oMessageDetails.UIFrom = "BULK_ROUTE";
                                        oMessageDetails.oDsDetails = oDsResult;
                                        oMessageDetails.vsKeyColumnForHelpGrid = "Document NumbeR";
                                        oMessageDetails.ShowDialog();
                                        if (oMessageDetails.DialogResult != "OK")
                                        {
                                            iReturn = 1;
                                            return iReturn;
                                        }
                                    }

                                    // One group is routed per call: pending documents by OBJECT_ID
                                    // as DOC when there are any, otherwise pending tasks by
                                    // TASK_ID as TSK.
                                    if (oDs_Result.Tables[0].Rows.Count > 0 || oDs_Result.Tables.Count > 1 && oDs_Result.Tables[1].Rows.Count > 0)
                                    {
                                        CommonSearch oCS = new CommonSearch(ref oTools);
                                        string sRouteIDs = string.Empty;
                                        DataSet oDsRoute = new DataSet();
                                        string sRouteObject = "DOC";
                                        if (oDs_Result.Tables[0].Rows.Count > 0)
                                        {
                                            sRouteObject = "DOC";
                                            oDsRoute.Tables.Add(oDs_Result.Tables[0].Copy());
                                            sRouteIDs = string.Join(",", oDsRoute.Tables[0].AsEnumerable().Select(r => r.Field<int>("OBJECT_ID")));
                                        }
                                        else if (oDs_Result.Tables.Count > 1 && oDs_Result.Tables[1].Rows.Count > 0)
                                        {
                                            sRouteObject = "TSK";
                                            oDsRoute.Tables.Add(oDs_Result.Tables[1].Copy());
                                            sRouteIDs = string.Join(",", oDsRoute.Tables[0].AsEnumerable().Select(r => r.Field<int>("TASK_ID")));
                                        }
                                        if (oDsRoute != null && oDsRoute.Tables.Count > 0 && oDsRoute.Tables[0].Rows.Count > 0)
                                        {
                                            DataSet oDsWorkspace = new DataSet();
                                            // The current user's workspace rows for the chosen
                                            // objects become the input for CommonSearch.BulkRoute.
                                            if (GetWorkSpcaeData(sRouteObject == "TSK" ? Enumerators.Objects.Task : Enumerators.Objects.Document, sRouteIDs, true, ref oDsWorkspace, ref sErr_Getvalues) < 0 && sErr_Getvalues.Length > 0)
                                                throw new Exception(sErr_Getvalues);
                                            iReturn = oCS.BulkRoute(ref oDsWorkspace, sRouteObject, ref oDsErrors, ref ErrorMsg);
                                            if (iReturn < 0)
                                            {
                                                // Result codes: -3 offers to list the failed
                                                // documents with ErrorMsg as their comment, -2 and
                                                // -1 show ErrorMsg when it has text, and 2 marks
                                                // objects as sent and refreshes the whole workspace.
                                                // The code is returned to the caller in every case.
                                                switch (iReturn)
                                                {
                                                    case -3:
                                                        if (MessageBox.Show(oTools.GetMessage(MsgManager.GetMessage("M_7810"), 2400036, true), oTools.ApplicationName, MessageBoxButtons.OKCancel, MessageBoxIcon.Information) == DialogResult.OK)
                                                        {
                                                            oDsErrors.Tables[0].Columns["OBJECT_ID"].ColumnName = "IDOC_ID";
                                                            oDsErrors.AcceptChanges();
                                                            oDocTools = new DocumentTools(ref oTools);
                                                            if (oDocTools.Get_DocumentDetails(oDsErrors, ref oDsTempResult, ref sErr_Details) < 0 && sErr_Details.Length > 0)
                                                                throw new Exception(sErr_Details);
                                                            if (oDsResult.Tables[0].Columns.Contains(oDcComments.ColumnName))
                                                                oDsResult.Tables[0].Columns.Remove(oDcComments);
                                                            oDcComments.DefaultValue = ErrorMsg;
                                                            oDsResult.Tables[0].Columns.Add(oDcComments);
                                                            // Clear removes the rows of earlier lists so only
                                                            // the failed documents appear in the grid.
                                                            oDsResult.Clear();
                                                            foreach (DataRow oDr in oDsTempResult.Tables[0].Rows)
                                                            {
                                                                oDrError = oDsResult.Tables[0].NewRow();
                                                                oDrError["Document Number"] = oDr["DOC_NO"].ToString();
                                                                oDrError["Sheet Number"] = oDr["SHEET_NO"].ToString();
                                                                oDsResult.Tables[0].Rows.Add(oDrError);
                                                            }
                                                            FrmHelpGrid = new Utilities.frmHelpGrid("The following documents could not be routed. Please refer the comments", oDsResult, "Document NumbeR");
                                                            FrmHelpGrid.ShowDialog();
                                                        }
                                                        break;
                                                    case -2:
                                                    case -1:
                                                        if (ErrorMsg.Length > 0)
                                                            MessageBox.Show(ErrorMsg, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                                        break;
                                                }
                                            }
                                            else if (iReturn == 2)
                                            {
                                                ObjectsSent = true;
                                                oTools.RefreshWorkspace_Event(Tools.RefreshWS.All, 0, 0, 0, false);
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    // Nothing is pending. If every selected document is in query
                                    // 3, a selection of more than one shows M_8091 and returns -1,
                                    // and a single document returns -1 without a message.
                                    // Otherwise the message depends on whether query 3 found
                                    // anything.
                                    if (oDs_Result.Tables[2].Rows.Count > 0 && oDs_Result.Tables[2].Rows.Count == SelectedObjectInfo.Tables[0].Rows.Count)
                                    {
                                        if (oDs_Result.Tables[2].Rows.Count != 1)
                                        {
                                            ErrorMsg = MsgManager.GetMessage("M_8091");
                                            MessageBox.Show(ErrorMsg, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                        }
                                        return iReturn;
                                    }
                                    if (oDs_Result.Tables[2].Rows.Count == 0)
                                    {
                                        MessageBox.Show(MsgManager.GetMessage("M_4398"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                                    }
                                    else if (oDs_Result.Tables[2].Rows.Count > 0)
                                    {
                                        MessageBox.Show(MsgManager.GetMessage("M_8094"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                                    }
                                }
                            }
                            else
                            {
                                // Shown when GetData leaves the result dataset null.
                                MessageBox.Show(MsgManager.GetMessage("M_1523"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                            }
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                // Errors are logged and returned in ErrorMsg; no message box is shown from here.
                iReturn = -1;
                ErrorMsg = exc.Message;
                try { oTools.ErrorLog(exc.ToString(), ErrorMsg, "BulkRout", "FrameworkTools", "WrenchENT"); }
                catch { }
            }
            finally
            {
                oDocTools = null;
                FrmHelpGrid = null;
                sSQL = null;
                oDsResult = null;
                oDsTempResult = null;
                oDsDetails = null;
                oDs_Result = null;
            }
            return iReturn;
        }

        /// <summary>
        /// Fetches the current user's workspace rows for the given ids and merges them into
        /// WorkspaceData.
        /// </summary>
        public int GetWorkSpcaeData(Enumerators.Objects ObjectType, string CommaSeperatedObjectIds, bool InCurrentStageUsersWS, ref DataSet WorkspaceData, ref string ErrorMsg)
        {
            int iReturn = -1;
            DataSet oDsWorkspace = new DataSet();
            string sSafeIds = string.Empty;
            // The id list is rebuilt from the entries that parse as integers before it goes into
            // the SQL condition. Example: "12, x,7" becomes "12,7"; a null or empty input gives an
            // empty list.
            foreach (string sId in (CommaSeperatedObjectIds ?? string.Empty).Split(','))
            {
                int iId;
                if (int.TryParse(sId.Trim(), out iId))
                    sSafeIds += (sSafeIds.Length > 0 ? "," : "") + iId;
            }
            string sCondition = " AND OBJECT_ID IN(" + sSafeIds + ")";
            string sFieldList = string.Empty;
            string sJoin = string.Empty;
            string[] sSQL = new string[1];
            ErrorMsg = string.Empty;
            DocumentTools oDocument = new DocumentTools(ref oTools);
            try
            {
                // With InCurrentStageUsersWS false nothing is fetched and the method still returns
                // 1.
                if (InCurrentStageUsersWS)
                {
                    if (ObjectType == Enumerators.Objects.Document)
                    {
                        if (oDocument.GetDocumentWorkspaceData(ref oDsWorkspace, ref ErrorMsg, ref sFieldList, ref sJoin, 0, false, ref sCondition, ref sSQL, "") < 0 && ErrorMsg.Length > 0)
                            throw new Exception(ErrorMsg);
                    }
                    else if (ObjectType == Enumerators.Objects.Task)
                    {
                        cWorkBreakdownStructure oWBS = new cWorkBreakdownStructure(ref oTools);
                        if (oWBS.GetTaskWorkspace(oTools.CompileSQL(oTools.LoginName), 0, "", sCondition, ref oDsWorkspace, ref ErrorMsg) != NucleusEnumerators.ReturnCode_Nucleus.SUCCESS && ErrorMsg.Length > 0)
                            throw new Exception(ErrorMsg);
                    }
                }
                if (oDsWorkspace != null && oDsWorkspace.Tables.Count > 0 && oDsWorkspace.Tables[0].Rows.Count > 0)
                {
                    // When WorkspaceData already has rows, a key of RUN_ID, ROUTING_ID and
                    // ROUTING_SUB_ID is set so Merge updates matching rows instead of adding
                    // duplicates.
                    if (WorkspaceData != null && WorkspaceData.Tables.Count > 0 && WorkspaceData.Tables[0].Rows.Count > 0)
                    {
                        WorkspaceData.Tables[0].PrimaryKey = new DataColumn[] { WorkspaceData.Tables[0].Columns["RUN_ID"], WorkspaceData.Tables[0].Columns["ROUTING_ID"], WorkspaceData.Tables[0].Columns["ROUTING_SUB_ID"] };
                        WorkspaceData.AcceptChanges();
                    }
                    // WorkspaceData must not be null when rows were fetched: Merge is called on it
                    // directly and a null would throw into the catch, giving -1.
                    WorkspaceData.Merge(oDsWorkspace);
                }
                iReturn = 1;
            }
            catch (Exception exc)
            {
                iReturn = -1;
                ErrorMsg = exc.Message;
                try { oTools.ErrorLog(exc.ToString(), ErrorMsg, "GetWorkSpcaeData", "FrameworkTools", "WrenchENT"); }
                catch { }
            }
            finally
            {
                sSQL = null;
                oDsWorkspace = null;
                oDocument = null;
            }
            return iReturn;
        }

        public int AddReferencedDocument(DataSet oDsDocSelected, int ReferenceType, ref bool bReferenceAdded, ref string sErr)
        {
            int iReturn = -1;
            try
            {
                bReferenceAdded = false;
                // The integer is cast straight to DocumentTools.ReferenceAddType, so its value
                // must match one of that enum's members; the helper is kept in oDocTools
                // afterwards.
                DocumentTools.ReferenceAddType RefType = (Document.DocumentTools.ReferenceAddType)ReferenceType;
                oDocTools = new DocumentTools(ref oTools);
                iReturn = oDocTools.AddReference(oDsDocSelected, RefType, ref bReferenceAdded, ref sErr);
            }
            catch (Exception exc)
            {
                iReturn = -1;
                sErr= exc.Message;
            }
            return iReturn;
        }
        
        /// <summary>
        /// Shows the assign-workflow form for a single document add, prefilled with the caller's
        /// current choices. On Cancel it returns -1 with message M_6609 and leaves every ref value
        /// as it was; otherwise all selections are copied back and 1 is returned.
        /// </summary>
        public int AssignWorkflowToObjects(int iOrderID, int iDocSystemCodeId, int iDocAreaCodeId, int iGenoKey, ref int iTeamID
            , ref string sWorkflowTeam, ref bool bGuidedorUnguided, bool bShowExtenalStage, int iAddDocUi
            ,ref int iDefaultMail, ref string sApproveType, ref DataSet oDsPreUsersInfo, ref DataSet oDsMFUsers, 
            ref DataSet oDsmailInfo, ref DataTable oDtRes, ref bool bBypassOnStartWf,ref string sErr)
        {
            int iReturn = -1;
            try
            {
                frmAssignWF frmAssignWF = new frmAssignWF(iOrderID, iGenoKey, ref oTools);
                frmAssignWF.ShowWorkflowsWithExternalStages = bShowExtenalStage;

                frmAssignWF.bCallforSingleAdd = true;
                frmAssignWF.oDsGuidedUsers = oDsPreUsersInfo;
                frmAssignWF.oDsUnGuidedUsers = oDsMFUsers;
                frmAssignWF.oDsConfigMail = oDsmailInfo;
                frmAssignWF.oDtToBeReplyUser = oDtRes;


                frmAssignWF.iWorkFlowTeamID = iTeamID;
                frmAssignWF.sTeamName = sWorkflowTeam;
                frmAssignWF.iDefMail = iDefaultMail;
                frmAssignWF.sAppType = sApproveType;
                // The object type is fixed to DOC and the area code comes from the document's
                // area.
                frmAssignWF.sObjectType = "DOC";
                frmAssignWF.bSelectedTab = bGuidedorUnguided;
                frmAssignWF.AreaCodeForDoc = iDocAreaCodeId;
                frmAssignWF.ShowDialog();

                if (frmAssignWF.DialogResult == DialogResult.Cancel)
                {
                    sErr = MsgManager.GetMessage("M_6609");
                    return iReturn;
                }

                oDsPreUsersInfo = frmAssignWF.oDsGuidedUsers;
                oDsMFUsers = frmAssignWF.oDsUnGuidedUsers;
                oDsmailInfo = frmAssignWF.oDsConfigMail;
                iTeamID = frmAssignWF.iWorkFlowTeamID;
                sWorkflowTeam = frmAssignWF.sTeamName;
                iDefaultMail = frmAssignWF.iDefMail;
                sApproveType = frmAssignWF.sAppType;
                bGuidedorUnguided = frmAssignWF.bSelectedTab;
                bBypassOnStartWf = frmAssignWF.BypassOnStartWorkFlow;
                iReturn = 1;
                return iReturn;
            }
            catch (Exception exc)
            {
                try
                {
                    oTools.ErrorLog(exc.ToString(), exc.Message, "AssignWorkflowToObjects", "DocumentTools", "Document");
                }
                catch { }
                // Exceptions are logged and give -1 with sErr left unchanged.
                return iReturn;
            }
            finally
            { }
        }

        public int ShowExportTemplate(int iExportTmpltObjectType, ref string sErr)
        {
            // Returns 1 once the dialog closes, 0 on an ApplicationException and -1 on any other
            // exception, with sErr set in both error cases.
            int iRet = -1;
            try
            {
                WorkBreakdown.frmExportTemplate frmExport = new WorkBreakdown.frmExportTemplate(ref oTools, iExportTmpltObjectType);
                frmExport.ShowDialog();
                iRet = 1;
            }
            catch (System.ApplicationException ex)
            {
                iRet = 0;
                sErr = ex.Message;
            }
            catch (System.Exception exc)
            {
                iRet = -1;
                sErr = exc.Message;
            }
            return iRet;
        }

        public int ShowTemplateSelecter(int iExportTmpltObjectType, ref DataSet oDsTemplateFields
            , ref bool bChooseCols, ref bool bBasic, ref string sFilePath, ref int iGenoKey, ref string sErr)
        {
            int iRet = -1;
            try
            {
                WorkBreakdown.frmGenerateTemplate frmExport = new WorkBreakdown.frmGenerateTemplate(ref oTools, iExportTmpltObjectType);
                frmExport.ShowDialog();

                // Outputs are filled only when the form reports OK; the field dataset is copied so
                // the caller's data does not depend on the form. Returns 1, 0 when not OK, and 0
                // or -1 on exceptions as in ShowExportTemplate.
                if (frmExport.bOk)
                {
                    oDsTemplateFields = frmExport.oDsTemplateFiels.Copy();
                    bChooseCols = frmExport.bChooseCols;
                    bBasic = frmExport.bBasic;
                    sFilePath = frmExport.sFilePath;
                    iRet = 1;
                }
                else
                    iRet = 0;

            }
            catch (System.ApplicationException ex)
            {
                iRet = 0;
                sErr = ex.Message;
            }
            catch (System.Exception exc)
            {
                iRet = -1;
                sErr = exc.Message;
            }
            return iRet;
        }

        /// <summary>
        /// Checks the selected documents for workflow pending on the document or on its task. If
        /// both kinds are pending it lists them under "Failed to reassign." and returns 1;
        /// otherwise it merges the task details into SelectedObjectInfo, sets sType and returns -1.
        /// Exceptions are logged and return the current code.
        /// </summary>
        public int DocWorkflowValidation(Enumerators.Objects ObjectType, ref DataTable SelectedObjectInfo, ref string sType)
        {
            int iReturn = -1;
            string[] sSQL = null;
            DataSet oDs_Result = null;
            DataSet oDsErrors = null;
            DataSet oDsResult = null;
            DataSet oDsTempResult = null;
            DocumentTools oDocTools = null;
            frmHelpGrid FrmHelpGrid = null;
            DataRow oDrError = null;
            string sErr_Getvalues = string.Empty;
            string sError = string.Empty;
            string sErr_RouteTask = string.Empty;
            string sObjectIDS = string.Empty;

            try
            {
                // SelectedObjectInfo must have an integer IDOC_ID column without nulls.
                sObjectIDS = string.Join(",", SelectedObjectInfo.AsEnumerable().Select(r => r.Field<int>("IDOC_ID")));
                if (sObjectIDS.Trim().Length > 0)
                {
                    sSQL = new string[3];
                    // The SQL text holds a "--" line comment; the \r\n after it ends that comment,
                    // so the FROM clause and joins on the following lines still run. DISTINCT
                    // keeps one row per document.
                    sSQL[0] = "*,SELECT DISTINCT DI.IDOC_ID AS OBJECT_ID,0 AS TASK_ID ,'DOC' WF_FOR,1 AS IS_ACTIVE,\r\n                                                         WR.WF_TEAM_ID FROM DOC_INFO DI --WRH.SENT_TO_STAGE_ID,\r\n" +
                        "                                                        INNER JOIN WF_RUN WR ON WR.OBJECT_ID=DI.IDOC_ID AND WR.OBJECT_TYPE='DOC' \r\n" +
                        "                                                        INNER JOIN WF_RUN_ROUTING_HISTORY WRH ON WRH.RUN_ID=WR.RUN_ID \r\n" +
                        "                                                        AND ROUTE_SUB_TYPE=2 AND  WRH.STATUS=0 AND SENT_TO=N'" + oTools.CompileSQL(oTools.LoginName) + "' WHERE DI.IDOC_ID IN(" + sObjectIDS + ") ORDER BY OBJECT_ID";

                    // TASK_NAME comes through a LEFT JOIN on WBS_DETAILS, so a pending task
                    // without a details row still appears with a null name.
                    sSQL[1] = "*,SELECT DISTINCT WO.OBJECT_ID, WO.TASK_ID,WD.TASK_NAME,'TSK' WF_FOR,1 AS IS_ACTIVE,\r\n" +
                        "                                                        WR.WF_TEAM_ID FROM WBS_OBJECTS WO --WRH.SENT_TO_STAGE_ID ,\r\n" +
                        "                                                        INNER JOIN WF_RUN WR ON WR.OBJECT_ID=WO.TASK_ID AND WR.OBJECT_TYPE='TSK' \r\n" +
                        "                                                        INNER JOIN WF_RUN_ROUTING_HISTORY WRH ON WRH.RUN_ID=WR.RUN_ID \r\n" +
                        "                                                        AND ROUTE_SUB_TYPE=2 AND  WRH.STATUS=0 AND WRH.SENT_TO=N'" + oTools.CompileSQL(oTools.LoginName) + "' LEFT JOIN WBS_DETAILS WD ON WD.TASK_ID = WO.TASK_ID WHERE WO.OBJECT_TYPE=0 AND WO.LINK_TYPE=0 AND WO.OBJECT_ID IN(" + sObjectIDS + ") ORDER BY OBJECT_ID";

                    sSQL[2] = "*, SELECT DI.IDOC_ID AS OBJECT_ID,ISNULL(WO.TASK_ID,0) AS TASK_ID,'DOC' WF_FOR , " +
                        " CASE WHEN WR.RUN_ID IS NULL THEN 0 ELSE 1 END AS IS_ACTIVE, " +
                        " 0 AS SENT_TO_STAGE_ID ,DI.DOC_WF_TEAM_ID " +
                        " FROM  DOC_INFO DI " +
                        " LEFT JOIN WBS_OBJECTS WO ON DI.IDOC_ID=WO.OBJECT_ID AND WO.OBJECT_TYPE=0 AND WO.LINK_TYPE=0 " +
                        " LEFT JOIN WBS_DETAILS WD ON WD.TASK_ID=WO.TASK_ID " +
                        " LEFT JOIN WF_RUN WR ON WR.OBJECT_ID=WO.TASK_ID AND WR.OBJECT_TYPE='TSK' " +
                        " LEFT JOIN WF_RUN WR1 ON WR1.OBJECT_ID=DI.IDOC_ID AND WR1.OBJECT_TYPE='DOC' " +
                        " WHERE DI.IDOC_ID IN(" + sObjectIDS + ") AND WR1.RUN_ID IS NULL AND  WR.RUN_ID IS NULL AND (WD.WF_TEAM_ID IS NULL OR LTRIM(WD.WF_TEAM_ID)='')  UNION " +
                        " SELECT DI.IDOC_ID AS OBJECT_ID,ISNULL(WO.TASK_ID,0) AS TASK_ID,'TSK' WF_FOR , " +
                        " CASE WHEN WR.RUN_ID IS NULL THEN 0 ELSE 1 END AS IS_ACTIVE, " +
                        " 0 AS SENT_TO_STAGE_ID ,DI.DOC_WF_TEAM_ID " +
                        " FROM  DOC_INFO DI " +
                        " LEFT JOIN WBS_OBJECTS WO ON DI.IDOC_ID=WO.OBJECT_ID AND WO.OBJECT_TYPE=0 AND WO.LINK_TYPE=0 " +
                        " LEFT JOIN WBS_DETAILS WD ON WD.TASK_ID=WO.TASK_ID " +
                        " LEFT JOIN WF_RUN WR ON WR.OBJECT_ID=WO.TASK_ID AND WR.OBJECT_TYPE='TSK' " +
                        " LEFT JOIN WF_RUN WR1 ON WR1.OBJECT_ID=DI.IDOC_ID AND WR1.OBJECT_TYPE='DOC' " +
                        " WHERE WR.RUN_ID IS NULL AND WR1.RUN_ID IS NULL AND WD.WF_TEAM_ID IS NOT NULL " +
                        " AND DI.IDOC_ID IN (" + sObjectIDS + ") ORDER BY OBJECT_ID";
                    if (oTools.GetData(oTools.Native, sSQL, ref oDs_Result, ref sErr_Getvalues) < 0 && sErr_Getvalues.Length > 0)
                        throw new Exception(sErr_Getvalues);

                    if (oDs_Result != null)
                    {
                        if (oDs_Result.Tables.Count > 0)
                        {
                            // Both kinds pending: their document numbers are shown with a Workflow
                            // For column and 1 is returned.
                            if (oDs_Result.Tables.Count > 1 && oDs_Result.Tables[0].Rows.Count > 0 && oDs_Result.Tables[1].Rows.Count > 0)
                            {
                                oDsResult = new DataSet();
                                oDsErrors = new DataSet();

                                oDsTempResult = new DataSet();
                                oDsResult.Tables.Add();
                                oDsResult.Tables[0].Columns.Add(new DataColumn("Document Number", typeof(string)));
                                oDsResult.Tables[0].Columns.Add(new DataColumn("Sheet Number", typeof(string)));
                                oDsResult.Tables[0].Columns.Add(new DataColumn("Workflow For", typeof(string)));

                                oDsTempResult.Tables.Add(oDs_Result.Tables[0].Copy());
                                oDsTempResult.Tables[0].Columns["OBJECT_ID"].ColumnName = "IDOC_ID";
                                oDsTempResult.AcceptChanges();
                                oDocTools = new DocumentTools(ref this.oTools);
                                oDocTools.Get_DocumentDetails(oDsTempResult, ref oDsErrors, ref sErr_Getvalues);
                                foreach (DataRow oDr in oDsErrors.Tables[0].Rows)
                                {
                                    oDrError = oDsResult.Tables[0].NewRow();
                                    oDrError["Document Number"] = oDr["DOC_NO"].ToString();
                                    oDrError["Sheet Number"] = oDr["SHEET_NO"].ToString();
                                    oDrError["Workflow For"] = "Document";
                                    oDsResult.Tables[0].Rows.Add(oDrError);
                                }

                                oDsErrors = new DataSet();
                                oDsTempResult = new DataSet();
                                oDsTempResult.Tables.Add(oDs_Result.Tables[1].Copy());
                                oDsTempResult.Tables[0].Columns["OBJECT_ID"].ColumnName = "IDOC_ID";
                                oDsTempResult.AcceptChanges();
                                if (oDocTools.Get_DocumentDetails(oDsTempResult, ref oDsErrors, ref sErr_Getvalues) < 0 && sErr_Getvalues.Length > 0)
                                    throw new Exception(sErr_Getvalues);

                                foreach (DataRow oDr in oDsErrors.Tables[0].Rows)
                                {
                                    oDrError = oDsResult.Tables[0].NewRow();
                                    oDrError["Document Number"] = oDr["DOC_NO"].ToString();
                                    oDrError["Sheet Number"] = oDr["SHEET_NO"].ToString();
                                    oDrError["Workflow For"] = "Task";
                                    oDsResult.Tables[0].Rows.Add(oDrError);
                                }
                                FrmHelpGrid = new Utilities.frmHelpGrid("Failed to reassign.", oDsResult, "Document NumbeR");
                                FrmHelpGrid.ShowDialog();

                                iReturn = 1;
                            }
                            else
                            {
                                // Task rows are renamed to IDOC_ID and both tables keyed on it so
                                // Merge adds TASK_ID, TASK_NAME and the other query columns to the
                                // matching selected rows rather than appending new ones.
                                if (oDs_Result.Tables[1].Rows.Count > 0)
                                {
                                    sType = "TSK";
                                    oDs_Result.Tables[1].Columns["OBJECT_ID"].ColumnName = "IDOC_ID";                                    
                                    oDs_Result.Tables[1].AcceptChanges();

                                    oDs_Result.Tables[1].PrimaryKey = new DataColumn[] { oDs_Result.Tables[1].Columns["IDOC_ID"] };
                                    SelectedObjectInfo.PrimaryKey = new DataColumn[] { SelectedObjectInfo.Columns["IDOC_ID"] };
                                    oDs_Result.Tables[1].AcceptChanges();
                                    SelectedObjectInfo.AcceptChanges();
                                    SelectedObjectInfo.Merge(oDs_Result.Tables[1]);
                                    SelectedObjectInfo.AcceptChanges();
                                }
                                // In this branch at most one of the two lists has rows, so sType
                                // ends as "TSK" or "Doc", or unchanged when neither has rows.
                                if (oDs_Result.Tables[0].Rows.Count > 0)
                                {
                                    sType = "Doc";
                                }
                                iReturn = -1;
                            }
                        }
                    }
                }
                return iReturn;
            }
            catch (Exception exc)
            {
                try
                {
                    oTools.ErrorLog(exc.ToString(), exc.Message, "DocWorkflowValidation", "cInterfaceImpl", "Framework");
                }
                catch { }
                return iReturn;
            }
        }

        /// <summary>
        /// Fills the origin name and code from a lookup chosen by OriginTypeId: 0 customer (NAME,
        /// CUSTOMER_CODE), 1 vendor (VENDOR_NAME, VENDOR_CODE), 2 other unit, 3 discipline.
        /// Negative or unknown ids return with the outputs unchanged, as does an empty lookup
        /// result. Only the first row is used.
        /// </summary>
        public void SelectOriginName(int OriginTypeId, ref string OriginName, ref string OriginNameCode)
        {
            int iReturn = -1;
            DataSet oDs = null;
            string sErr = string.Empty, sShowCol = string.Empty, sMatchCol = string.Empty;
            CommomSearch oCS = null;
            try
            {
                if (OriginTypeId < 0) return;
                oDs = new DataSet();
                oCS = new CommomSearch(ref this.oTools);
                if (OriginTypeId == 0)
                {

                    sShowCol = "NAME";
                    sMatchCol = "CUSTOMER_CODE";
                    iReturn = oCS.Get_Customer(ref oDs, ref sErr);
                }
                else if (OriginTypeId == 1)
                {
                    sShowCol = "VENDOR_NAME";
                    sMatchCol = "VENDOR_CODE";
                    iReturn = oCS.Get_Vendor(ref oDs, ref sErr);
                }
                else if (OriginTypeId == 2)
                {
                    sShowCol = "OTHER_UNIT_NAME";
                    sMatchCol = "OTHER_UNIT_CODE";
                    iReturn = oCS.Get_OtherUnit(ref oDs, ref sErr);
                }
                else if (OriginTypeId == 3)
                {
                    sShowCol = "DISPLN_NAME";
                    sMatchCol = "DISPLN_CODE";
                    iReturn = oCS.Get_Discipline(ref oDs, 0, ref sErr);
                }                
                else return;

                // A lookup result other than 1 is thrown with its text; an empty text suppresses
                // the message box but is still logged.
                if (iReturn != 1)
                    throw new System.Exception(sErr);
                if (oDs == null || oDs.Tables.Count == 0 || oDs.Tables[0].Rows.Count == 0)
                    return;
                OriginName = oDs.Tables[0].Rows[0][sShowCol].ToString();
                OriginNameCode = oDs.Tables[0].Rows[0][sMatchCol].ToString();
            }
            catch (System.Exception ex)
            {
                if(ex.Message.Length>0)
                    MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);

                try { oTools.ErrorLog(ex.ToString(), ex.Message, "SelectOriginName", "DocumentTools", "Document"); }
                catch { }
            }
            finally
            {
                oDs = null;
                oCS = null;
            }
        }

        /// <summary>
        /// Opens the holding comment dialog under "Rejected". On OK it returns 1 and the trimmed
        /// comment, replacing a blank one with the fixed text "Acitivity completed"; otherwise it
        /// returns -1 and sComm keeps its value.
        /// </summary>
        public int AddComments(ref string sComm, ref string sErr,bool bFromCP, bool bRemarks)
        {
            int iReturn = -1;

            try
            {
                frmHoldingComment oHoldingComment = new frmHoldingComment("Rejected", ref oTools);

                if (bFromCP)
                { oHoldingComment.bFromCP = true; }
                if (bRemarks)
                { oHoldingComment.bRemarks = true; }

                oHoldingComment.ShowDialog();
                if (oHoldingComment.btnoK)
                {
                    sComm = oHoldingComment.sComment;
                    sComm = sComm.Trim();
                    if (sComm == "")
                    {
                        sComm = "Acitivity completed";
                    }
                    iReturn = 1;
                }
                else
                {
                    return iReturn;
                }
                return iReturn;
            }
            catch (System.Exception ex)
            {
                sErr = ex.Message;
                iReturn = 1;

                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "AddComments", "cInterfaceImpl", "WrenchENT");
                }
                catch { }

                return iReturn;
            }
        }

        public int GetRevisionSeriesDetailsForDocument(int iRevSeriesId, ref DataSet oDsRevSeries, ref string sErr)
        {
            string[] sSQL = new string[1];
            int iReturn = 0;
            try
            {
                // Reads the header description and the external and internal revision numbers of
                // each detail row of the revision series.
                sSQL[0] = "*,SELECT REV_SERIES_HDR_MST.DESCR,REV_SERIES_DTL_MSTR.EXTERNAL_REV_NO,REV_SERIES_DTL_MSTR.INTERNAL_REV_NO,REV_SERIES_DTL_MSTR.REV_SERIES_ID FROM  REV_SERIES_HDR_MST INNER JOIN REV_SERIES_DTL_MSTR ON REV_SERIES_HDR_MST.REV_SERIES_ID = REV_SERIES_DTL_MSTR.REV_SERIES_ID WHERE REV_SERIES_HDR_MST.REV_SERIES_ID=" + iRevSeriesId;
                
                // Returns GetData's own code, and 0 after an exception with sErr set.
                iReturn = (oTools.GetData(oTools.Native, sSQL, ref oDsRevSeries, ref sErr));

                return iReturn;
            }
            catch (Exception exc)
            {
                sErr = exc.Message;
                try { oTools.ErrorLog(exc.ToString(), exc.Message, "GetRevisionSeriesDetailsForDocument", "cInterfaceImpl", " WrenchENT"); }
                catch { }
                return iReturn;
            }
        }

        public int Get_Documents(ref DataSet roDs, bool bMultiple, bool bCorrespondence, ref string rsErr)
        {
            int iRet = -1;
            try
            {
                // Opens the advanced search as a fixed 900 by 600 select dialog, optionally
                // multi-select and in correspondence mode.
                frmAdvancedSearch FrmAdvancedSearch = new frmAdvancedSearch(ref oTools);
                FrmAdvancedSearch.Height = 600;
                FrmAdvancedSearch.Width = 900;
                FrmAdvancedSearch.StartPosition = FormStartPosition.CenterScreen;
                FrmAdvancedSearch.MaximizeBox = false;
                FrmAdvancedSearch.MinimizeBox = false;
                FrmAdvancedSearch.MDI_ChildMode = 1;
                FrmAdvancedSearch.iCalledForSerachAndSelect = 1;
                FrmAdvancedSearch.bIsMultiple = bMultiple;
                if (bCorrespondence)
                {
                   FrmAdvancedSearch.CallFromCorrespondence  = 1; 
                }
                FrmAdvancedSearch.FormBorderStyle = FormBorderStyle.FixedSingle;
                FrmAdvancedSearch.ShowDialog();
                // roDs is replaced only when the form has a result; 1 is returned either way.
                if (FrmAdvancedSearch.coDs != null)
                {
                    roDs = FrmAdvancedSearch.coDs;
                }
                FrmAdvancedSearch.Dispose();
                iRet = 1;
                return iRet;
            }
            catch (System.Exception ex)
            {
                rsErr = ex.Message;
                iRet = -1;
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "Get_Documents", "cInterfaceImpl", " WrenchENT");
                }
                catch { }
                return iRet;
            }
        }
#region correspodence report jpg

        /// <summary>
        /// To add correspondence reply for the selected document.
        /// </summary>
        /// <param name="oDsPassedDetails"> DocId to insert as parent doc in document reply </param>
        /// <param name="iDocumentID">Document Id to attach reply as attachment</param>
        /// <param name="sFilePath">File path</param>
        /// <param name="sErr">Error response</param>
        public int AddAssociatedDocument(ref DataSet oDsPassedDetails, int iDocumentID, int iOrderID, ref string sFilePath, ref string sErr)
        {
            // Creates a client-comment document from the first row of oDsPassedDetails and
            // attaches its file to document iDocumentID. Steps: build the template, fill order,
            // geno key and parent, create the document, attach it, prompt to send the target's
            // task, raise a replication request and send the notification. Returns 1 when all
            // steps ran, -1 on an exception, and a helper's own code when it fails without text.
            int iRet = -1;
            int iOrderIDRet = 0;
            int iGenokeyRet = -1;
            int iGenokeyRet1 = -1;
            int iGenoKeyRet2 = 0;
            int iDocIDNew = -1;
            int iDocIDRet = -1;
            int iVersionNo = -1;
            int iFileId = -1;
            int idoc_id = 0;
            int iAssoType = 0;
            int iMaxRevNoNew = 0;
            int iAttachmentCount = 0;
            int iRevNoRet = 0;
            int iFileSize = 0;

            string sOrderNo = string.Empty;
            string sDocDesc = string.Empty;
            string sSheetNo = string.Empty;
            string sassoDocNo = string.Empty;
            string sShareType = "0";
            string sOriginalFileName = string.Empty;
            string[] sSQL = new string[1];

            DataSet oDsTemplate = new DataSet();
            DataSet oDsOrder = new DataSet();
            DataSet oDsDocDetails = new DataSet();
            DataTable oDt = new DataTable();
            DataSet oDsCur = new DataSet();
            cDocument oDocument;
            DataSet oDsAddAssociated = null;
            string sErrMsg = string.Empty;
            DataRow oDRowAsso = null;
            DocumentTools oDocTool = new DocumentTools(ref oTools);
            Utilities.DocumentTools oUTDoc = new Utilities.DocumentTools(ref this.oTools);
            try
            {
                oDocTool = new DocumentTools(ref oTools);
                iRet = oDocTool.CreateDocAssoAddTemplate(ref oDsTemplate, ref sErr);
                if (iRet != 1)
                {
                    if (sErr.ToString() != string.Empty)
                    {
                        throw new Exception(sErr);
                    }
                    return iRet;
                }

                // An order id of -2 skips the order lookup and leaves ORDER_NO empty; otherwise a
                // row for that order must exist, since row 0 is read directly.
                if (iOrderID != -2)
                {
                    sSQL = new string[1];
                    sSQL[0] = "*, Select ORDER_NO From ORDER_MASTER Where ORDER_ID = " + iOrderID;
                    iRet = oTools.GetData(oTools.Native, sSQL, ref oDsOrder, ref sErr);
                    if (iRet != 1)
                    {
                        return iRet;
                    }
                    sOrderNo = oDsOrder.Tables[0].Rows[0]["ORDER_NO"].ToString();
                }

                DataSet oDs = null;
                int iGeno_Key = 0;
                Utilities.DocumentTools oObj = new Utilities.DocumentTools(ref oTools);
                // GENO_KEY of the first passed row is the starting key; a non-numeric value parses
                // to 0.
                int.TryParse(oDsPassedDetails.Tables[0].Rows[0]["GENO_KEY"].ToString(), out iGenokeyRet1);
                oObj.GetClientCommentGenealogy(iGenokeyRet1, ref iGeno_Key);

                oDsTemplate.Tables[0].Rows.Add();

                // A positive key from GetClientCommentGenealogy replaces the passed key; otherwise
                // the passed key is used.
                if (iGeno_Key > 0)
                {
                    oDsTemplate.Tables[0].Rows[0]["GENO_KEY"] = iGeno_Key;
                }
                else
                {
                    oDsTemplate.Tables[0].Rows[0]["GENO_KEY"] = iGenokeyRet1;
                }

                oDsTemplate.Tables[0].Rows[0]["ORDER_ID"] = iOrderID;
                oDsTemplate.Tables[0].Rows[0]["ORDER_NO"] = sOrderNo;
                if (oDsPassedDetails.Tables[0].Columns.Contains("CLIENT_REF"))
                    oDsTemplate.Tables[0].Rows[0]["CLIENT_REF_NO"] = oDsPassedDetails.Tables[0].Rows[0]["CLIENT_REF"].ToString();
                oDsTemplate.Tables[0].Rows[0]["PARENT_DOC_ID"] = oDsPassedDetails.Tables[0].Rows[0]["IDOC_ID"].ToString();
                oDsTemplate.Tables[0].Rows[0]["PARENT_DOC_NO"] = oDsPassedDetails.Tables[0].Rows[0]["DOC_NO"].ToString();

                // The count becomes 1 here and is then passed by ref to GetClientCommentDocNo
                // along with the client reference and order number.
                iAttachmentCount++;
                oDsTemplate.Tables[0].Rows[0]["ATTACHMENT_COUNT"] = iAttachmentCount;

                // Document number and description come from GetClientCommentDocNo only when the
                // passed table has a CLIENT_REF column; otherwise both stay empty.
                if (oDsPassedDetails.Tables[0].Columns.Contains("CLIENT_REF"))
                {
                    iRet = oUTDoc.GetClientCommentDocNo(oDsPassedDetails.Tables[0].Rows[0]["CLIENT_REF"].ToString(), sOrderNo, ref iAttachmentCount, ref sassoDocNo, ref sDocDesc, ref sErr);
                    if (iRet != 1)
                    {
                        if (sErr.ToString() != string.Empty)
                        {
                            throw new Exception(sErr);
                        }
                        return iRet;
                    }
                }

                oDsTemplate.Tables[0].Rows[0]["ASSO_DOC_NO"] = sassoDocNo;
                oDsTemplate.Tables[0].Rows[0]["ASSO_DOC_DESC"] = sDocDesc;
                oDsTemplate.Tables[0].Rows[0]["ASSOCATION_TYPE"] = 11;

                oDocTool.PromptToSend = 0;
                oDocTool = new DocumentTools(ref oTools);
                iRet = oDocTool.Addin_Doc_Asso(oDsTemplate, ref iDocIDRet, ref sErr);
                // Result 4 is accepted alongside 1; other codes stop here, as an exception when
                // sErr has text.
                if (iRet != 1 && iRet != 4)
                {                   
                    if (sErr.ToString() != string.Empty)
                    {
                        throw new Exception(sErr);
                    }
                    return iRet;
                }

                // Everything after this needs a new document id; with 0 or less the method still
                // returns 1.
                if (iDocIDRet > 0)
                {
                    oDocTool = new DocumentTools(ref oTools);
                    iRet = oDocTool.Get_DocumentDetails(iDocIDRet, ref oDs, ref sErr);
                    if (iRet != 1)
                    {
                        throw new Exception(sErr);
                    }
                    if (oDs.Tables[0].Rows.Count > 0)
                    {
                        iDocIDNew = Convert.ToInt32(oDs.Tables[0].Rows[0]["IDOC_ID"].ToString());
                        iAssoType = 11;
                        sSheetNo = oDs.Tables[0].Rows[0]["SHEET_NO"] == System.DBNull.Value ? "0" : oDs.Tables[0].Rows[0]["SHEET_NO"].ToString();
                        iVersionNo = oDs.Tables[0].Rows[0]["VERSION_NO"] == System.DBNull.Value ? 0 : Convert.ToInt32(oDs.Tables[0].Rows[0]["VERSION_NO"].ToString());
                        iRevNoRet = oDs.Tables[0].Rows[0]["INT_REV_NO"] == System.DBNull.Value ? 0 : Convert.ToInt32(oDs.Tables[0].Rows[0]["INT_REV_NO"].ToString());
                        // From here iDocIDRet is the target document iDocumentID: the
                        // association's main document is that target and the attachment is the new
                        // document's file.
                        iDocIDRet = iDocumentID;
                        sOriginalFileName = oDs.Tables[0].Rows[0]["ORIGINAL_F_NAME"].ToString();
                        iFileId = Convert.ToInt32(oDs.Tables[0].Rows[0]["FILE_ID"].ToString());
                        oDocument = new cDocument(ref this.oTools);
                        if (oDocument.GetSchemaAddAssoDocument(ref oDsAddAssociated, ref sErrMsg) != NucleusEnumerators.ReturnCode_Nucleus.SUCCESS)
                        {
                            throw new Exception(sErrMsg);
                        }
                        oDRowAsso = oDsAddAssociated.Tables["INPUT_MAIN"].NewRow();
                        oDRowAsso["PROCESS_ID"] = 1;
                        oDRowAsso["MAIN_DOC_ID"] = iDocIDRet;
                        // Revision, routing id and routing sub id are written from variables that
                        // are still 0.
                        oDRowAsso["MAIN_DOC_REV_NO"] = iMaxRevNoNew;
                        oDsAddAssociated.Tables["INPUT_MAIN"].Rows.Add(oDRowAsso);
                        oDsAddAssociated.AcceptChanges();
                        oDRowAsso = oDsAddAssociated.Tables["INPUT_DOC_ATTACHMENTS"].NewRow();
                        oDRowAsso["PROCESS_ID"] = 1;
                        oDRowAsso["ASSO_TYPE"] = iAssoType;
                        oDRowAsso["SHARE_TYPE"] = oTools.GetDefaultCommentShareType(iAssoType);
                        oDRowAsso["FILE_NAME"] = sOriginalFileName;
                        oDRowAsso["FILE_ID"] = iFileId;
                        oDRowAsso["DESCRIPTION"] = oDs.Tables[0].Rows[0]["DOC_DESCRIPTION"].ToString();
                        oDRowAsso["ASSO_PURPOSE"] = string.Empty;
                        oDRowAsso["RUN_ID"] = 0;
                        oDRowAsso["ROUTING_ID"] = iGenoKeyRet2;
                        oDRowAsso["ROUTING_SUB_ID"] = iMaxRevNoNew;
                        oDsAddAssociated.Tables["INPUT_DOC_ATTACHMENTS"].Rows.Add(oDRowAsso);
                        oDsAddAssociated.AcceptChanges();
                        // sFilePath returns the new document's SOURCE_LOCATION.
                        sFilePath = oDs.Tables[0].Rows[0]["SOURCE_LOCATION"].ToString();

                        if (oDocument.AddAssoDocument(ref oDsAddAssociated, ref sErrMsg) != NucleusEnumerators.ReturnCode_Nucleus.SUCCESS)
                        {
                            throw new Exception(sErrMsg);
                        }

                        oDsCur = new DataSet();
                        oDt.Columns.Add("DESCRIPTION", typeof(string));
                        oDt.Columns.Add("DOC_ID_ASSO", typeof(int));
                        oDt.Columns.Add("ASSOCIATION_TYPE", typeof(int));
                        oDt.Columns.Add("ORIGINAL_F_NAME", typeof(string));
                        oDt.Columns.Add("ASSOC_PURPOSE", typeof(string));
                        oDt.Columns.Add("LINK_OBJECT_INT_REV_NO", typeof(string));
                        oDt.AcceptChanges();
                        DataRow oDRow = oDt.NewRow();
                        oDRow["DESCRIPTION"] = oDs.Tables[0].Rows[0]["DOC_DESCRIPTION"];
                        oDRow["DOC_ID_ASSO"] = iDocIDNew;
                        oDRow["ASSOCIATION_TYPE"] = iAssoType;
                        oDRow["ORIGINAL_F_NAME"] = oDs.Tables[0].Rows[0]["ORIGINAL_F_NAME"];
                        oDRow["ASSOC_PURPOSE"] = DBNull.Value;
                        oDRow["LINK_OBJECT_INT_REV_NO"] = oDs.Tables[0].Rows[0]["INT_REV_NO"].ToString();
                        oDt.Rows.Add(oDRow);
                        oDt.AcceptChanges();
                        oDsCur.Tables.Add(oDt);
                        oDsCur.AcceptChanges();

                        // The send prompt runs for the target document, and its result is not
                        // checked.
                        oDocTool.PromptAndSentDocTask(iDocumentID, true, ref sErr);

                        FileManager.FileManager oFileManager = new FileManager.FileManager(ref this.oTools);
                        string sErrorOnFailure = string.Empty;
                        string sRuleParamter = string.Empty;
                        // Replication for the target document and the new file; only -1 stops the
                        // method, returning -1 without throwing.
                        iRet = oFileManager.CheckAndRaiseReplicationRequest(iDocIDRet, iFileId, true, false, sRuleParamter, -1, ref sErrorOnFailure);

                        if (iRet == -1) { return iRet; }

                        Workflow.cWorkFlow oWF = new Workflow.cWorkFlow(ref oTools);

                        DataTable oDt1 = new DataTable();
                        oDt1.Columns.Add("OBJECT_ID", typeof(int));
                        DataRow oDr = oDt1.NewRow();
                        oDr["OBJECT_ID"] = iDocumentID;
                        oDt1.Rows.Add(oDr);
                        oDt1.AcceptChanges();
                                                  
                        // Notification for the target document id; its result is overwritten by
                        // the final assignment of 1.
                        iRet = oWF.SendClientCommNotification(1, true, oDt1,ref sErr);

                        oWF = null;
                        oDt1 = null;
                        oDr = null;
                    }
                }

                iRet = 1;
                return iRet;
            }
            catch (System.Exception ex)
            {
                iRet = -1;
                sErr = ex.Message;

                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, " ", "cInterfaceImpl", "WrenchENT");
                }
                catch { }

                return iRet;
            }
        }

#endregion

        public int Get_TaskName(ref DataSet oDs, ref string serr)
        {
            return 1;
        }

        public int Add_File(ref int riFileID, string vsFilePath, ref string rsErr, Shared.NucleusEnumerators.Document.DocumentType eDocType = NucleusEnumerators.Document.DocumentType.None)
        {
            int iReturn = -1;
            try
            { 
                Utilities.DocumentTools oDoc = new Utilities.DocumentTools(ref oTools);
                // Adds a file through Utilities.DocumentTools and returns its new id in riFileID;
                // results below 1 become -1 with rsErr set.
                iReturn = oDoc.Add_File(ref riFileID, vsFilePath, ref rsErr, eDocType);
                if (iReturn < 1) { throw new System.Exception(rsErr); }
                iReturn = 1;
            }
            catch (System.Exception ex)
            {
                rsErr = ex.Message;
                iReturn = -1;
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "Get_TaskName", "WBSPublicTools", "Utilities");
                }
                catch { }
            }
            return iReturn;
        }

        public int GetObjectPersonalFolderDetailsNucleus(int iFolderID, NucleusEnumerators.Nucleus_Objects oObjectType, string sFiltercondition, ref string sFieldList, int iViewType, ref int iRowCount, string sCustomCharFields, ref DataSet oDsExplorer, ref string sError, int iPageNumber = 1, bool bGetCount = true)
        {
            int iResult = -1;
            try
            {
            }
            catch (System.Exception exc)
            {
                MessageBox.Show(exc.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                iResult = -1;
            }
            return iResult;
        }

        public int GetExplorerObjectDetailsNucleus(int iGenokey,
            NucleusEnumerators.Nucleus_Objects oObjectType,
            string sFilterCondition, ref string sFieldList, int iViewType, ref int iRowCount,
            string sCustomCharFields, ref DataSet oDsExplorer, ref string sError)
        {
            int iResult = -1;
            try
            {
            }
            catch (System.Exception exc)
            {
                MessageBox.Show(exc.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                iResult = -1;
            }
            return iResult;
        }

        //Create security license flag for each version of active document when log in to particular workstation
        public int CreateWrenchDriveSecurityFlag(int iObjectId, Shared.NucleusEnumerators.Nucleus_Objects oObjectType,
            int iOrder_id, Shared.NucleusEnumerators.Utilities.WrenchDriveSecurityOperation oOperation,
            string sLoginName, string sRemark)
        {
            // Nothing is done and 1 is returned unless the drive integration flag on oTools is
            // exactly 1. A Failure or Invalid result is turned into an exception and reported as
            // -1 after logging.
            FunctionReturn oReturn = null;
            int iResult = -1;
            try
            {
                if (oTools.IntegrateWrenchDrive == 1)
                {
                    WrenchDrive.WrenchDrive oWrench = new WrenchDrive.WrenchDrive(ref this.oTools);
                    oReturn = oWrench.CreateWrenchDriveSecurityFlag(iObjectId, oObjectType, iOrder_id, oOperation, sLoginName, sRemark);
                    if (oReturn.FunctionResult == FunctionReturn.Result.Failure)
                        throw new Exception(oReturn.Message);
                    else if (oReturn.FunctionResult == FunctionReturn.Result.Invalid)
                        throw new ApplicationException(oReturn.Message);
                }
                iResult = 1;
            }
            catch (Exception exc)
            {
                iResult = -1;
                try
                {
                    this.oTools.ErrorLog(exc.ToString(), exc.Message, "CreateWrenchDriveSecurityFlag", "cInterfaceImpl", "WrenchENT");
                }
                catch { }
            }
            return iResult;
        }

        /// <summary>
        /// Opens the new-correspondence form for a personal folder and geno key. Order details are
        /// set only when iOrderID is positive, and only the first entry of scFileList is used as
        /// the file path. Errors are ignored.
        /// </summary>
        public void ShowNewCorrespondence
(int iFolderID,
 int iGenoKey, int iCallingFromExplore,
 bool bGenoFromPFExist, int iOrderID,
 string sOrderNo, bool bOrderFromPFExist, int CallingFromWorksspace, System.Collections.Specialized.StringCollection scFileList = null)
        {
            try
            {
                Correspondence.frmNewCorrespondence oNewCorrespondenceForm = new Correspondence.frmNewCorrespondence(ref oTools);

                oNewCorrespondenceForm.FolderID = iFolderID;
                oNewCorrespondenceForm.DocGenKey = iGenoKey;
                oNewCorrespondenceForm.CallingFromExplore = iCallingFromExplore;
                oNewCorrespondenceForm.bGenoFromPFExist = true;
                if (iOrderID > 0)
                {
                    oNewCorrespondenceForm.OrderID = iOrderID;
                    oNewCorrespondenceForm.OrderNo = sOrderNo;
                    oNewCorrespondenceForm.bOrderFromPFExist = true;
                }
                oNewCorrespondenceForm.CallingFromWorksspace = 1;
                if (scFileList != null && scFileList.Count > 0)
                {
                    oNewCorrespondenceForm.FilePath = scFileList[0];
                }
                oNewCorrespondenceForm.ShowDialog();
            }
            catch
            {
            }
        }

        public void WBSGenerateTemplate(ref Tools roTools, int iWBSId, ref bool bChooseCols, ref bool bOk, ref bool bBasic, ref DataSet oDsTemplateFields)
        {
            try
            {
            }
            catch
            {}
        }

        public void ReferenceDocumentOperations(ref DataSet oDsRefDtls, int eOperations, ref string sErr, bool bReferenceDocOperation=true)
        {
            try
            {
                DocumentTools oDocument = new Document.DocumentTools(ref oTools);

                // Runs the reference operation through DocumentTools with the operation code as
                // given.
                oDocument.ReferenceDocumentOperations(ref oDsRefDtls, eOperations, ref sErr, bReferenceDocOperation=true);

                // The result is reported only through sErr: a non-empty text is thrown and caught,
                // so sErr ends holding the same message.
                if(sErr.Length>0)   throw new Exception(sErr);
            }
            catch(Exception exc)
            {
                sErr = exc.Message;
            }
        }

        public bool FileInUse(string path)
        {
            bool bret = false;
            try
            {
                Utilities.DocumentTools oDT = new Utilities.DocumentTools(ref oTools);
                // Any exception from the check, I/O or other, is treated as the file being in use,
                // so failures return true.
                bret = oDT.FileInUse(path);
            }
            catch (IOException ex)
            {
                bret = true;
            }
            catch (System.Exception ex)
            {
                bret = true;
            }
            return bret;
        }

        public void showCopyCompleted(int iCopyOut, string sTargetPath, bool isCalledForGenerateTempalate = false, DataSet oDsBulkCopyOut = null)
        {
           try
           {
               // With a bulk dataset the bulk constructor is used; otherwise the form gets a
               // single target path. The template flag is set in both cases.
               if (oDsBulkCopyOut != null)
               {
                   frmCopyComplete FrmCopyComplete = new frmCopyComplete(ref oTools, iCopyOut, oDsBulkCopyOut, sTargetPath);
                   FrmCopyComplete.bCalledForGenerateTemplate = isCalledForGenerateTempalate;
                   FrmCopyComplete.ShowDialog();
               }
               else
               {
                   frmCopyComplete FrmCopyComplete = new frmCopyComplete(ref oTools, iCopyOut, sTargetPath);
                   FrmCopyComplete.bCalledForGenerateTemplate = isCalledForGenerateTempalate;
                   FrmCopyComplete.ShowDialog();
               }
               
            }
            catch (Exception ex)
            {
                // Exceptions are rethrown as a new Exception carrying only the message, so the
                // original exception type and stack trace do not reach the caller.
                throw new Exception(ex.Message);
            }
        }

        #endregion

    }
}
