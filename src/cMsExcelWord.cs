/*
 * Exposes document-server operations to an office plug-in host: adding documents, opening,
 * checking out, checking in, undoing a checkout, replacing, sending into workflow, attaching
 * associated documents, logging in and out, and moving spreadsheet data through the import wizard.
 * Most public commands follow the same order: show a frmReceiver form, call InitialiseTools to
 * reuse or build the shared Tools and connection objects, confirm the session with IsLogIn, close
 * the form, then drive a dialog or a DocumentTools call. oTools and oCnnetion are instance state
 * used by every method. sFile_Type is set by Send, CheckIn and Replace before
 * GetDocIdWithRefFileName passes it to the document list dialog. Results come back as
 * CEnumerator.ReturnCode values or ints, with messages added to caller lists or shown in message
 * boxes.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Drawing;
using System.Windows.Forms;
using AppLink;
using Shared;
using Nucleus_GateWay;
using System.Data;
using System.Reflection;
using WorkBreakdown;
using Utilities;
using WSecurity;
using System.Data.OleDb;
using ImportWizard;
using Document;
using WMsg;
using System.IO;
namespace GarraVo
{
    /// <summary>
    /// Holds one Tools/connection pair per instance. A host may inject its own pair through
    /// ToolsObject and ConnectionObject before the first command; otherwise InitialiseTools creates
    /// the pair on demand.
    /// </summary>
    public class cMsExcelWord
    {
        /// <summary>
        /// Caption for message boxes raised where oTools may not be ready, such as catch blocks and
        /// Login's already-logged-in warning; elsewhere oTools.ApplicationName is used.
        /// </summary>
        public static string ApplicationName = "Wrench Enterprise";

        #region Variables

        /// <summary>
        /// Session helper that carries the login name, login id, token, paths and the GetData query
        /// entry point used by every database read in this class. It is null until assigned through
        /// ToolsObject or built by InitialiseTools.
        /// </summary>
        Shared.Tools oTools = null;
        /// <summary>
        /// Connection built and connected by InitialiseTools. Each command asks it, through
        /// IsLogIn, whether a user session exists before doing any work.
        /// </summary>
        private cWrenchConnection oCnnetion = null;
        /// <summary>
        /// Quoted, comma-separated extension list such as '.XLS' ,'.XLSX', chosen per application
        /// by Send, CheckIn and Replace. It is read only when GetDocIdWithRefFileName opens
        /// frmListofDocuments, so it keeps whatever value the last of those three calls left.
        /// </summary>
        private string sFile_Type = string.Empty;
        /// <summary>
        /// Login refuses to continue while this holds any text. The field is public and is not
        /// assigned anywhere in this class, so its value comes from the host.
        /// </summary>
        public string sErrorConfig = string.Empty;
        System.Data.DataSet oDsWrenchExcelMap = null;

        #endregion

        /// <summary>
        /// Leaves oTools and oCnnetion null. They are filled later by the property setters or by
        /// InitialiseTools.
        /// </summary>
        public cMsExcelWord()
        {

        }

        /// <summary>
        /// Reads and writes straight through to oTools.sLogin_ID, so using it before oTools exists
        /// throws NullReferenceException.
        /// </summary>
        public string sLoginId
        {
            get
            {
                return oTools.sLogin_ID;
            }
            set
            {
                oTools.sLogin_ID = value;
            }
        }

        /// <summary>
        /// Typed as object so the host needs no Shared types. The setter casts to Shared.Tools:
        /// another type throws InvalidCastException, while null is accepted and leads
        /// InitialiseTools to rebuild the pair.
        /// </summary>
        public object ToolsObject
        {
            get
            {
                return this.oTools;
            }
            set
            {
                this.oTools = (Shared.Tools)value;
            }
        }

        /// <summary>
        /// Same pattern as ToolsObject. The setter casts to cWrenchConnection, and a null value
        /// makes the next InitialiseTools build a new connection.
        /// </summary>
        public object ConnectionObject
        {
            get
            {
                return this.oCnnetion;
            }
            set
            {
                this.oCnnetion = (cWrenchConnection)value;
            }
        }

        /// <summary>
        /// Copied into sConfigPath of each new connection that InitialiseTools builds. It must be
        /// set before the first command that needs a fresh connection.
        /// </summary>
        public string CLientDllPath
        {
            get;
            set;
        }

        //Description:-Initialises the connection object and sets the tools object.
        //param name="SErr: Pass SErr by reference and returns the exception

        private bool InitialiseTools(ref string sError)
        {
            // Returns true only when a usable pair is in hand. An injected pair whose connection
            // reports InilializationSuccess is reused as it is; otherwise a fresh Tools and
            // connection are built and connected. Exceptions are caught and their message is
            // written to sError.
            bool isConnected = false;
            try
            {
                if (this.ToolsObject != null)
                {
                    // ToolsObject returns this same field, so these two lines only re-cast the
                    // objects that are already held.
                    oTools = (Shared.Tools)ToolsObject;
                    this.oCnnetion = (cWrenchConnection)this.ConnectionObject;
                    isConnected = true;
                }

                // Rebuild when either object is missing or the connection did not initialise. This
                // also resets isConnected to false after the reuse branch above set it to true.
                if (this.ToolsObject == null || this.ConnectionObject == null || (this.ConnectionObject != null && (!((cWrenchConnection)this.ConnectionObject).InilializationSuccess)))
                {
                    isConnected = false;
                    // The new connection receives oTools by reference and is given the client
                    // config path before ConnectToWrenchSrv runs.
                    oTools = new Shared.Tools();
                    oCnnetion = new cWrenchConnection(ref oTools);
                    oCnnetion.sConfigPath = CLientDllPath;
                    // A result greater than zero counts as connected. Only then are the new
                    // objects published through the properties, so a failed connect leaves the
                    // previous ones in place and returns false.
                    if (oCnnetion.ConnectToWrenchSrv(ref sError) > 0)
                    {
                        // Both setters write the fields that were just built, so publishing
                        // through the properties only confirms them. It keeps the pair for the
                        // next call, which can then take the reuse branch.
                        this.ToolsObject = oTools;
                        this.ConnectionObject = oCnnetion;

                        isConnected = true;
                        // After a good connect, error logging is switched on, the business-logic
                        // gateway is initialised for the client side, and the genealogy tree data
                        // is loaded. The log lines only trace progress and do not affect the
                        // result.
                        oTools.IsLoggERROR = true;

                        WBizLogics.CAccessGateway.Initialise(WBizLogics.CEnum.AppLocation.Client, ref oTools);
                        WriteLog("InitializeTools - Finished WBizLogics.CAccessGateway.Initialise", "InitialiseTools", "CDocLibrary", "WA_DocLib");
                        WriteLog("InitializeTools - Finished ReadAndPopulateControlData", "InitialiseTools", "CDocLibrary", "WA_DocLib");
                        System.Data.DataSet oDsTempCTL = new System.Data.DataSet();
                        // The return code of GetTreeListData is not checked. Whatever DataSet it
                        // leaves is stored in the static Shared.Tools.oDsGenealogy, which every
                        // Tools user in the process shares.
                        GetTreeListData(ref oDsTempCTL);
                        WriteLog("InitializeTools - Finished GetTreeListData", "InitialiseTools", "CDocLibrary", "WA_DocLib");
                        Shared.Tools.oDsGenealogy = oDsTempCTL;
                        WriteLog("InitializeTools - Finished assigning  Shared.Tools.oDsGenealogy", "InitialiseTools", "CDocLibrary", "WA_DocLib");
                    }


                }
            }
            catch (System.Exception ex)
            {
                // Only the message is kept. isConnected keeps the value it had reached, so it can
                // be true if the throw came after a successful connect, for example from the
                // gateway initialisation.
                sError = ex.Message;
            }
            return isConnected;
        }

        /// <summary>
        /// Appends a line made of a timestamp, a tab and the message to a fixed file path. Every IO
        /// failure is swallowed, so logging never interrupts the caller.
        /// </summary>
        public static void WriteLog(string vsMsg)
        {
            try
            {
                System.IO.File.AppendAllText(@"E:\WA.txt", System.DateTime.Now.ToString("dd-MMM-yyyy HH:mm") + "\t" + vsMsg + Environment.NewLine);
            }
            catch (Exception)
            {
                //If you cant re report i cant do much about it
            }
        }

        /// <summary>
        /// Builds a prefixed line and appends it to a log file in the user's temp folder whose name
        /// carries the current day in yyyy_MMM_dd form, giving one file per day. Failures are
        /// ignored.
        /// </summary>
        public void WriteLog(string vsMsg, string sFunName, string sFormName, string sPjtName)
        {
            try
            {
                // Example: project WA_DocLib, form CDocLibrary, function InitialiseTools and
                // message x give "WA_DocLib --> CDocLibrary --> InitialiseTools : x".
                vsMsg = sPjtName + " --> " + sFormName + " --> " + sFunName + " : " + vsMsg;
                System.IO.File.AppendAllText(System.IO.Path.Combine(System.IO.Path.GetTempPath(), "WA_DocLib_Log" + DateTime.Now.ToString("yyyy_MMM_dd") + ".txt"), System.DateTime.Now.ToString("dd-MMM-yyyy HH:mm") + "\t" + vsMsg + Environment.NewLine);
            }
            catch (Exception)
            {
                //If you cant re report i cant do much about it
            }
        }

        //Description:-Populates tree view and useful for all locations when generic implementation is asked
        private CEnumerator.ReturnCode GetTreeListData(ref System.Data.DataSet oDs)
        {
            // Replaces oDs with a new DataSet, runs one query through oTools.GetData and maps a
            // GetData status of 1 to Success and any other status to Failure. oTools must already
            // be set. An exception shows a warning box and returns Failure.
            CEnumerator.ReturnCode eRetStatus = CEnumerator.ReturnCode.Failure;
            StringBuilder SQL = null;
            try
            {
                oDs = new System.Data.DataSet();
                string[] sSQL = new string[1];
                string serr = string.Empty;
                int iStatus = -1;
                SQL = new StringBuilder();
                // IS_P_FOLDER_ITEM is a constant 0 column added to every row.
                SQL.Append("*, SELECT GENEALOGY.GENO_KEY, GENEALOGY.PARENT_GENO_KEY, GENEALOGY.OBJECT, GENEALOGY.LEVEL_NUMBER,GENEALOGY.OBJECT_CATEGORY,0 as IS_P_FOLDER_ITEM,");
                SQL.Append("GENEALOGY.LEVEL_CODE, GENEALOGY.LEVEL_DESCRIPTION, LEVEL_MASTER.LARGE_ICON_FILE_ID AS LARGE_ICON, LEVEL_MASTER.SMALL_ICON_FILE_ID AS SMALL_ICON,GENEALOGY_STRING,LVL_CODE_DISP_STRING,GEN_STR_DISP_STYLE_DESCR ");
                // IMAGE_INDEX: rows at level -2 get 0, rows at level -1 get OBJECT + 1 (OBJECT 3
                // gives 4), and all other rows get 11.
                SQL.Append(",CASE WHEN GENEALOGY.LEVEL_NUMBER = -2 THEN " + " 0" + " WHEN " + " GENEALOGY.LEVEL_NUMBER = -1 THEN " + " GENEALOGY.OBJECT + 1 ELSE " + " 11 END AS IMAGE_INDEX ");
                // The left outer join keeps genealogy rows that have no matching LEVEL_MASTER
                // entry; for those rows LARGE_ICON and SMALL_ICON come back null.
                SQL.Append("FROM GENEALOGY LEFT OUTER JOIN LEVEL_MASTER ON GENEALOGY.OBJECT = LEVEL_MASTER.OBJECT AND GENEALOGY.LEVEL_NUMBER = LEVEL_MASTER.LEVEL_NUMBER ");
                // Only rows not hidden in the tree are returned, and OBJECT values 2, 8, 17 and 26
                // are left out.
                SQL.Append("WHERE GENEALOGY.IS_HIDDEN_IN_TREE=0 AND GENEALOGY.OBJECT<>2 AND GENEALOGY.OBJECT<>8 AND GENEALOGY.OBJECT<>17 AND GENEALOGY.OBJECT<>26 ");
                sSQL[0] = SQL.ToString();
                iStatus = oTools.GetData(this.oTools.Native, sSQL, ref oDs, ref serr);

                if (iStatus == 1)
                    return CEnumerator.ReturnCode.Success;
            }
            catch (System.Exception ex)
            {
                MessageBox.Show(ex.Message, ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return eRetStatus;
            }
            finally
            {
                SQL = null;
            }
            return CEnumerator.ReturnCode.Failure;
        }

        //Description:-Used for Adding the document without opening
        //param name="sFileName: filename to be added
        //param name="sErr: Pass SErr by reference and returns the exception
        //Returns:-Retruns the success or failure status

        public int AddDoc(string sFileName, ref string sErr)
        {
            // Returns 1 only when the add dialog leaves oTools.DOC_OPERATION equal to "SUCCESS".
            // Every earlier exit, a missing permission and any exception give -1.
            int iResult = -1;
            frmAddDocument ofrmAddDoc = null;

            try
            {
                // frmReceiver stays open during initialisation and the login check and is closed
                // on each return from that stage.
                frmReceiver frm = new frmReceiver();
                frm.Show();

                if (!InitialiseTools(ref sErr))
                {
                    frm.Close();
                    // An initialisation failure is shown to the user in a message box and also
                    // left in sErr. A failed login check returns quietly with whatever IsLogIn
                    // wrote to sErr.
                    MessageBox.Show(sErr, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return -1;
                }
                if (!oCnnetion.IsLogIn(ref sErr))
                {
                    frm.Close();
                    return -1;
                }
                frm.Close();
                // to set the tools property to the forms added for adding the document
                Shared.Enumerators.AddFileType eAddFileType = 0;

                Document.DocumentTools odt = new Document.DocumentTools(ref oTools);
                // The permission check passes only when it returns exactly 1. Any other value puts
                // a fixed message in sErr and returns -1 without opening the dialog.
                bool IsLoginUserHavePermission = odt.CheckCurrentUserHaveaddpermissionInanyOfGenealogy(oTools.LoginName.ToString(), false, ref sErr) == 1;
                if (IsLoginUserHavePermission == false)
                {
                    sErr = "You have no permission for adding Document";

                    return -1;
                }

                // The dialog is modal and receives the zero value of AddFileType together with the
                // file name.
                ofrmAddDoc = new frmAddDocument(ref oTools, sFileName, eAddFileType);
                ofrmAddDoc.ShowDialog();



                // The dialog reports its outcome through the shared Tools object rather than
                // through a return value, so this string is read after ShowDialog returns.
                if (oTools.DOC_OPERATION == "SUCCESS")
                {
                    iResult = 1;
                }

                else
                { iResult = -1; }
            }

            catch (System.Exception ex)
            {
                sErr = ex.Message;
                iResult = -1;
                return iResult;
            }

            return iResult;
        }

        //Description:- Gets the Document details
        //params name="sFIelNAme: filename
        //params name="rDsDocDetails: Dataset to hold document return details
        //params name="rlMsg: List to hold the error sentences
        //Returns:-Returns which contains the datatable table with all the document details
        public CEnumerator.ReturnCode GetDocList(string sFileName, ref System.Data.DataSet rDsDocDetails, ref List<string> rlMsg)
        {
            String[] sSQL = new String[1];
            // Success only when the query succeeds and returns at least one row. Zero rows add a
            // message to rlMsg. A failed query adds nothing, so rlMsg can stay empty on Failure.
            // rlMsg must be non-null for these adds.
            CEnumerator.ReturnCode retVal = CEnumerator.ReturnCode.Failure;
            string sErr = string.Empty;
            try
            {

                // Matches documents by ORIGINAL_F_NAME as a Unicode literal after passing the name
                // through oTools.CompileSQL. The query returns one row per DOC_INFO entry joined
                // to its FILE_INDEX, and COUT_BY in that row holds the checkout user or null.
                sSQL[0] = "*, SELECT DI.IDOC_ID, DI.DOC_NO, FI.COUT_BY, DI.INT_REV_NO, DI.VERSION_NO FROM DOC_INFO DI INNER JOIN FILE_INDEX FI ON FI.FILE_ID = DI.FILE_ID " +
                                         "WHERE ORIGINAL_F_NAME =N'" + oTools.CompileSQL(sFileName) + "'";

                if (oTools.GetData(oTools.Native, sSQL, ref rDsDocDetails, ref sErr) == 1)
                {
                    if (rDsDocDetails != null && rDsDocDetails.Tables.Count > 0)
                        if (rDsDocDetails.Tables[0].Rows.Count > 0)
                            retVal = CEnumerator.ReturnCode.Success;
                        else
                            rlMsg.Add("No document exists in Wrench with this file name.");
                }
                else
                    retVal = CEnumerator.ReturnCode.Failure;

            }
            catch (System.Exception ex)
            {
                // Both the exception message and its stack trace go into rlMsg, and retVal stays
                // Failure.
                rlMsg.Add(ex.Message);
                rlMsg.Add(ex.StackTrace);
            }

            return retVal;
        }

        //Description:-Gets Document id for given filename
        //params name="sFlename: filename
        //params name="eOperationMode: operation of the application
        //params name="rlError: List to hold the error sentences
        //Returns:-Returns the success or failure status
        public CEnumerator.ReturnCode GetDocIdWithRefFileName(string rsFileName, CEnumerator.OperationMode eOperationMode, ref int riDocId, ref System.Collections.Generic.List<string> rlError)
        {

            // Finds the single document for a file name and checks it against the requested
            // operation. GetDocList runs first; if it finds several rows, the user picks one in
            // frmListofDocuments; then exactly one row is tested according to eOperationMode.
            // riDocId is written only on some paths, so callers should give it a starting value.
            CEnumerator.ReturnCode retVal = CEnumerator.ReturnCode.Failure;
            string sFileName = string.Empty;
            sFileName = rsFileName;
            string serr = string.Empty;
            string sErr = string.Empty;
            System.Collections.Generic.List<string> rlMsg = new System.Collections.Generic.List<string>();
            // rlError is replaced with a new list on entry, so anything the caller had placed in
            // it is lost.
            rlError = new System.Collections.Generic.List<string>();
            System.Data.DataSet rDsDocDetails = new System.Data.DataSet();
            string COut_By = string.Empty;
            frmListofDocuments frmListofDocuments = null;
            try
            {
                if (GetDocList(sFileName, ref rDsDocDetails, ref rlMsg) == CEnumerator.ReturnCode.Success)
                {
                    // With more than one match, the list dialog opens for this file name,
                    // sFile_Type and mode. If the user's selection has rows, it replaces the query
                    // result.
                    if (rDsDocDetails != null && rDsDocDetails.Tables.Count > 0 && rDsDocDetails.Tables[0].Rows.Count > 1)
                    {
                        frmListofDocuments = new frmListofDocuments(ref oTools, rsFileName, sFile_Type, eOperationMode);
                        frmListofDocuments.ShowDialog();
                        // A dialog DataSet with no tables counts as cancellation and is recorded
                        // in serr for reporting later. A table with zero rows leaves the multi-row
                        // result in place, so none of the single-row branches run and the method
                        // ends with Failure.
                        if (frmListofDocuments.DocumentDetails.Tables.Count != 0)
                        {
                            if (frmListofDocuments.DocumentDetails.Tables[0].Rows.Count > 0)
                                rDsDocDetails = frmListofDocuments.DocumentDetails.Copy();
                        }
                        else
                            serr = " Operation cancelled by the user";
                    }
                    if (rDsDocDetails != null && rDsDocDetails.Tables.Count > 0 && rDsDocDetails.Tables[0].Rows.Count == 0)
                    {
                        riDocId = -1;
                    }
                    // Exactly one row: IDOC_ID is parsed with int.Parse, which throws on an empty
                    // or non-numeric value. That exception is caught below and its message and
                    // stack trace go into rlError.
                    if (rDsDocDetails != null && rDsDocDetails.Tables[0].Rows.Count == 1)
                    {
                        riDocId = int.Parse(rDsDocDetails.Tables[0].Rows[0]["IDOC_ID"].ToString());

                        // CheckIn succeeds only when COUT_BY equals the current login name under
                        // string.Equals, which compares ordinally and is case-sensitive. A
                        // different name yields a message naming that user, and a null COUT_BY
                        // yields the recorded cancel text or a fixed message. Each failure also
                        // sets riDocId to -1.
                        if (eOperationMode == CEnumerator.OperationMode.CheckIn)
                        {
                            if (rDsDocDetails.Tables[0].Rows[0]["COUT_BY"] != DBNull.Value)
                            {
                                if (rDsDocDetails.Tables[0].Rows[0]["COUT_BY"].ToString().Equals(oTools.LoginName.ToString()))
                                {
                                    int.TryParse(rDsDocDetails.Tables[0].Rows[0]["IDOC_ID"].ToString(), out riDocId);
                                    return retVal = CEnumerator.ReturnCode.Success;
                                }
                                else
                                {
                                    riDocId = -1;
                                    COut_By = rDsDocDetails.Tables[0].Rows[0]["COUT_BY"].ToString();
                                    // Example: COUT_BY "jdoe" produces "'jdoe' has checked out
                                    // this file.Cannot proceed".
                                    rlError.Add("'" + COut_By + "' has checked out this file.Cannot proceed");
                                    return retVal = CEnumerator.ReturnCode.Failure;
                                }
                            }
                            else
                            {
                                //Return a failure message bcoz the document is already checked in.
                                riDocId = -1;
                                if (serr != string.Empty)
                                    rlError.Add(serr);
                                else
                                    rlError.Add("Document has already checked in");

                                return retVal = CEnumerator.ReturnCode.Failure;
                            }
                        }
                        else if (eOperationMode == CEnumerator.OperationMode.Replace)
                        {
                            // Replace needs only a non-null IDOC_ID; it does not look at who holds
                            // a checkout.
                            if (rDsDocDetails.Tables[0].Rows[0]["IDOC_ID"] != DBNull.Value)
                            {
                                int.TryParse(rDsDocDetails.Tables[0].Rows[0]["IDOC_ID"].ToString(), out riDocId);
                                return retVal = CEnumerator.ReturnCode.Success;
                            }
                            else
                            {
                                riDocId = -1;
                                rlError.Add("Document not Replaced");
                                return retVal = CEnumerator.ReturnCode.Failure;
                            }
                        }
                        else if (eOperationMode == CEnumerator.OperationMode.UndoCheckOut)
                        {
                            // UndoCheckOut needs a non-null COUT_BY but, unlike CheckIn, does not
                            // compare it with the current user.
                            if (rDsDocDetails.Tables[0].Rows[0]["COUT_BY"] != DBNull.Value)
                            {
                                int.TryParse(rDsDocDetails.Tables[0].Rows[0]["IDOC_ID"].ToString(), out riDocId);
                                return retVal = CEnumerator.ReturnCode.Success;
                            }
                            else
                            {
                                riDocId = -1;
                                if (serr != string.Empty)
                                    rlError.Add(serr);
                                else
                                    rlError.Add("Document not checked out");
                                return retVal = CEnumerator.ReturnCode.Failure;
                            }
                        }
                        else if (eOperationMode == CEnumerator.OperationMode.Send || eOperationMode == CEnumerator.OperationMode.AddAsAttachment
                                || eOperationMode == CEnumerator.OperationMode.AddAsComment)
                        {
                            // Send, AddAsAttachment and AddAsComment take the id without further
                            // checks. Any other mode falls through with retVal still Failure.
                            int.TryParse(rDsDocDetails.Tables[0].Rows[0]["IDOC_ID"].ToString(), out riDocId);
                            return retVal = CEnumerator.ReturnCode.Success;
                        }

                    }
                    // Reached when no single-row branch returned. GetDocList's messages replace
                    // rlError, and the cancel text is appended if it is not already there. When
                    // GetDocList itself fails, its list becomes rlError instead.
                    if (rlMsg.Count != 0)
                        rlError = rlMsg;
                    if (serr != string.Empty)
                        if (!rlError.Contains(serr))
                            rlError.Add(serr);

                }
                else
                    rlError = rlMsg;
            }
            catch (System.Exception ex)
            {
                // rlError was created at entry, so these adds cannot hit a null list unless
                // GetDocList's list replaced it.
                rlError.Add(ex.Message);
                rlError.Add(ex.StackTrace);
            }

            return retVal;
        }


        //Description:-Gets Xrefs 
        //params name="iDocId: doc id whose xrefs are read
        //params name="sErr: Pass sErr by reference and returns the exception
        //Returns:-Returns the xref doc ids in comma seperated format


        public string GetXrefDetails(int iDocId, ref string sErr)
        {
            // Lists the documents that iDocId links to through DOC_INFO_LINKS, keeping only those
            // whose file name also appears in DOC_INFO_LINKS_LOCATIONS. A linked document with
            // several location rows appears once for each row. sErr is cleared on entry and holds
            // any query error afterwards.
            sErr = string.Empty;
            int iStatus = -1;
            string[] sqlArray1 = new string[1];
            string sDocDetails = null;
            System.Data.DataSet dstxrefDetails = new System.Data.DataSet();
            try
            {
                if (iDocId > 0)
                {
                    sqlArray1[0] = string.Format(@"*, SELECT DI.IDOC_ID, FI.COUT_COMMENT, ORIGINAL_F_NAME, LINK_FILE_NAME, DILL.LINK_FILE_LOCATION, FI.VAULT_PATH 
                                                FROM   DOC_INFO DI 
                                                INNER JOIN FILE_INDEX FI ON DI.FILE_ID = FI.FILE_ID 
                                                INNER JOIN DOC_INFO_LINKS_LOCATIONS DILL ON FI.ORIGINAL_F_NAME = DILL.LINK_FILE_NAME 
                                                WHERE  DI.IDOC_ID IN (
                                                SELECT X_IDOC_ID FROM   DOC_INFO_LINKS WHERE  IDOC_ID = {0})", iDocId);

                    iStatus = oTools.GetData(oTools.Native, sqlArray1, ref dstxrefDetails, ref sErr);
                    if (iStatus > 0)
                    {
                        if (dstxrefDetails != null && dstxrefDetails.Tables.Count > 0 && dstxrefDetails.Tables[0].Rows.Count > 0)
                        {
                            for (int iLoop = 0; iLoop < dstxrefDetails.Tables[0].Rows.Count; iLoop++)
                            {
                                // Ids are joined with a comma after each one: rows 12 and 15 give
                                // "12,15,".
                                sDocDetails += dstxrefDetails.Tables[0].Rows[iLoop]["IDOC_ID"].ToString() + ",";
                            }
                        }
                    }
                }
                // Cuts the trailing comma, so "12,15," becomes "12,15". With a non-positive id, a
                // failed query or no rows, the string is still null, this call throws, the empty
                // catch absorbs it, and the method returns null.
                sDocDetails = sDocDetails.Substring(0, sDocDetails.Length - 1);
            }
            catch (Exception)
            {
            }
            return sDocDetails;
        }

        //Description:- Return wheter document is checked out or not for the provides doc IDs
        //params name="sDocId: Docid in comma seperated format
        //Returns:- status of the document

        public bool IsCheckedOut(string sDocId)
        {
            // Takes a comma-separated id string and reports whether any of those documents has a
            // non-null COUT_BY. Null, blank or wholly unparsable input, a failed query and any
            // exception all return false, so false also covers the cases where nothing could be
            // checked.
            string sErr = string.Empty;
            int iStatus = -1;
            string[] sqlArray1 = new string[1];
            System.Data.DataSet dstxrefdetails = new System.Data.DataSet();
            bool bCheckedOut = false;
            try
            {
                if (sDocId != null && !string.IsNullOrWhiteSpace(sDocId))
                {
                    List<int> lDocIds = new List<int>();
                    // Keeps only the parts that parse as integers after trimming. For example, "
                    // 3, x ,5" gives the ids 3 and 5.
                    foreach (string sId in sDocId.Split(','))
                    {
                        int iId;
                        if (int.TryParse(sId.Trim(), out iId))
                            lDocIds.Add(iId);
                    }
                    if (lDocIds.Count > 0)
                    {
                        // The ids are rejoined with string.Join, so the previous example becomes
                        // IN (3,5). The query uses the parsed integers, not the caller's original
                        // text.
                        sqlArray1[0] = string.Format(@"*,SELECT * FROM DOC_INFO DI INNER JOIN FILE_INDEX FI ON FI.FILE_ID = DI.FILE_ID " +
                                                      "WHERE DI.IDOC_ID IN ({0}) AND FI.COUT_BY IS NOT NULL", string.Join(",", lDocIds));

                        iStatus = oTools.GetData(oTools.Native, sqlArray1, ref dstxrefdetails, ref sErr);
                        if (iStatus > 0)
                        {
                            if (dstxrefdetails != null && dstxrefdetails.Tables.Count > 0 && dstxrefdetails.Tables[0].Rows.Count > 0)
                            {
                                bCheckedOut = true;
                            }
                            else
                            {
                                bCheckedOut = false;
                            }
                        }
                        else
                        {
                            bCheckedOut = false;
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            return bCheckedOut;
        }

        //Description:-Makes the document useful for workflow
        //params name="idocid: doc id
        //params name="sFileName: Filename
        //params name="eApplication_Name: Application
        //params name="rlError: List to hold the error sentences
        //Returns:-Returns which contains the success or failure status


        public CEnumerator.ReturnCode Send(int idocid, string sFileName, CEnumerator.Application_Name eApplication_Name, ref System.Collections.Generic.List<string> rlError)
        {
            // Sends the document for a file name on through its workflow. Order: initialise and
            // confirm the session, set sFile_Type from the application, resolve the id, refuse if
            // the document or any linked reference is checked out, then branch on whether a
            // workflow is linked. idocid is only a starting value; a successful lookup overwrites
            // it.
            int iResult = -1;
            string sErr = string.Empty;
            int iDocId = idocid;
            int iTaskId = -1;
            CEnumerator.ReturnCode retVal = CEnumerator.ReturnCode.Failure;
            bool bLinked = false;
            bool bAssign = true;
            bool bAct = false;
            int iTaskNo = -1;
            string sWfErr = string.Empty;
            string[] arrFiletype = null;
            string sAllDocIds = string.Empty;

            try
            {
                frmReceiver frm = new frmReceiver();
                frm.Show();
                if (!InitialiseTools(ref sErr))
                {
                    frm.Close();
                    rlError.Add(sErr);
                    return CEnumerator.ReturnCode.Failure;
                }
                if (!oCnnetion.IsLogIn(ref sErr))
                {
                    frm.Close();
                    rlError.Add(sErr);
                    return CEnumerator.ReturnCode.Failure;
                }
                frm.Close();

                // Each of these five applications maps to a quoted extension list that the list
                // dialog uses as a filter. Any other application leaves sFile_Type at its previous
                // value.
                if (eApplication_Name == CEnumerator.Application_Name.Autocad)
                    sFile_Type = "'.DWG'";
                else if (eApplication_Name == CEnumerator.Application_Name.MSWord)
                    sFile_Type = "'.DOC' ,'.DOCX'";
                else if (eApplication_Name == CEnumerator.Application_Name.MSExcel)
                    sFile_Type = "'.XLS' ,'.XLSX'";
                else if (eApplication_Name == CEnumerator.Application_Name.MicroStation)
                    sFile_Type = "'.DGN'";
                else if (eApplication_Name == CEnumerator.Application_Name.Revit)
                    sFile_Type = "'.RVT'";

                // CommonSearch is used only to show the workflow window; cWorkFlow answers the
                // linkage and active-stage questions.
                Workflow.CommonSearch CS = new Workflow.CommonSearch(ref oTools);
                Workflow.cWorkFlow WF = new Workflow.cWorkFlow(ref oTools);
                if (GetDocIdWithRefFileName(sFileName, CEnumerator.OperationMode.Send, ref iDocId, ref rlError) == CEnumerator.ReturnCode.Success)
                {
                    if (iDocId > 0)
                    {
                        // Builds the set of ids to test: linked references plus the document
                        // itself. For example, references "12,15" and id 7 give "12,15,7"; with no
                        // references the set is just "7".
                        sAllDocIds = GetXrefDetails(iDocId, ref sErr);
                        if (sAllDocIds != null && !string.IsNullOrWhiteSpace(sAllDocIds))
                        {
                            sAllDocIds = sAllDocIds + "," + iDocId.ToString();
                        }
                        else
                        {
                            sAllDocIds = iDocId.ToString();
                        }
                        // A checked-out document or reference adds a message and ends the send
                        // with Failure.
                        if (IsCheckedOut(sAllDocIds)) //check any references files are checked out or not
                        {
                            rlError.Add("Failed to send, either the main or reference file is checked out for editing.");
                        }
                        else
                        {
                            // HasWorkFlow with "DOC" fills bLinked for the document. Only a return
                            // of 1 continues; any other value leaves retVal at Failure and adds no
                            // message.
                            iResult = WF.HasWorkFlow(iDocId, "DOC", ref bLinked, ref iTaskNo, ref sWfErr);
                            if (iResult == 1)
                            {
                                // With no workflow on the document, the task that owns it is
                                // looked up. If that task has a linked workflow, the send is
                                // refused; otherwise the user may assign a workflow. Either
                                // answer, Yes or No, returns Success.
                                if (bLinked == false)
                                {
                                    Utilities.WBSPublicTools WBSTools = new Utilities.WBSPublicTools(ref oTools);

                                    // If Get_Task_ID or the task's HasWorkFlow call does not
                                    // return 1, the method ends with Failure and adds no message.
                                    if (WBSTools.Get_Task_ID(iDocId, Shared.NucleusEnumerators.Nucleus_Objects.DOC, ref iTaskId, ref sWfErr) == 1)
                                    {
                                        if (iTaskId > 0)
                                        {
                                            if (WF.HasWorkFlow(iTaskId, "TSK", ref bLinked, ref iTaskNo, ref sWfErr) == 1)
                                            {
                                                if (bLinked == true)
                                                {
                                                    MessageBox.Show("Document cannot be send. The workflow is linked with the Task.", oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                                    retVal = CEnumerator.ReturnCode.Failure;
                                                    return retVal;
                                                }
                                                else
                                                {
                                                    DialogResult msgboxResult = MessageBox.Show("This document does not have a workflow.Do you want to assign workflow?", oTools.ApplicationName, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                                                    if (msgboxResult == DialogResult.Yes)
                                                    {
                                                        Document.DocumentTools dt = new Document.DocumentTools(ref oTools);
                                                        // The result of AssignWorkflow and its sWfErr are
                                                        // not checked before Success is set.
                                                        dt.AssignWorkflow(iDocId, bAssign, ref sWfErr);
                                                        retVal = CEnumerator.ReturnCode.Success;

                                                    }
                                                    else
                                                        retVal = CEnumerator.ReturnCode.Success;


                                                }
                                            }
                                        }
                                        else
                                        {
                                            // A task id of 0 or less means no owning task and
                                            // leads straight to the same assign prompt.
                                            DialogResult msgboxResult = MessageBox.Show("This document does not have a workflow.Do you want to assign workflow?", oTools.ApplicationName, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                                            if (msgboxResult == DialogResult.Yes)
                                            {
                                                Document.DocumentTools dt = new Document.DocumentTools(ref oTools);
                                                dt.AssignWorkflow(iDocId, bAssign, ref sWfErr);
                                                retVal = CEnumerator.ReturnCode.Success;

                                            }
                                            else
                                                retVal = CEnumerator.ReturnCode.Success;

                                        }
                                    }
                                }
                                else
                                {
                                    // With a workflow already linked, the user may act only while
                                    // in an active stage. The workflow window then opens on the
                                    // active-stages tab, and Success depends on ShowWorkFlow
                                    // returning 1. A failed stage check adds no message.
                                    if (WF.CurrUsrInActStage(iDocId, "DOC", ref bAct, ref sWfErr) == 1)//check logined user in active state for specified file.
                                    {
                                        if (bAct)
                                        {

                                            iResult = CS.ShowWorkFlow(Workflow.cWorkFlow.DefaultWorkflowTab.ActiveStages, iDocId, "DOC", ref sWfErr);
                                            if (iResult != 1)
                                            {
                                                // On failure ShowWorkFlow returns its message
                                                // through sWfErr. Only a non-blank message is shown.
                                                if (sWfErr.Trim() != "")
                                                {
                                                    MessageBox.Show(sWfErr, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                                }
                                            }
                                            else
                                                retVal = CEnumerator.ReturnCode.Success;

                                        }
                                        else
                                            rlError.Add("Current user is not in the active workflow stage");
                                    }

                                }
                            }

                        }

                    }

                }
                // Errors collected in sErr are shown using sWfErr as the message text, not sErr.
                if (sErr.Length > 0)
                {
                    MessageBox.Show(sWfErr, "Wrench Enterprise", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
            catch (System.Exception ex)
            {
                retVal = CEnumerator.ReturnCode.Failure;
                // Any exception shows a box and returns Failure without adding anything to
                // rlError.
                MessageBox.Show("Unexpected Error in Sending the Document:" + ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return retVal;
            }

            return retVal;
        }

        //Description:-Used to Checkin the Document
        //params name="iDocId: docid
        //params name="sCheckoutPath: checkout path but without path
        //params name="iKeepFileAsCheckOut: Determines whether to checkin file with keeping file as checked out
        //params name="rlError: List to hold the error sentences
        //Returns:- Success or failure status
        public CEnumerator.ReturnCode CheckIn(int iDocId, string sCheckoutPath, int iKeepFileAsCheckOut, CEnumerator.Application_Name eApplication_Name, ref System.Collections.Generic.List<string> rlError)
        {

            // Checks in a document. Unlike the other commands, it shows no frmReceiver around
            // initialisation. An iDocId of 0 is resolved from the file name of sCheckoutPath in
            // CheckIn mode, which requires the current user to hold the checkout. Any other value,
            // negative included, goes straight to DocumentTools.Checkin.
            CEnumerator.ReturnCode retVal = CEnumerator.ReturnCode.Failure;
            Document.DocumentTools dt = null;
            System.Collections.Generic.List<string> rlMsg = new System.Collections.Generic.List<string>();
            System.Data.DataSet rDsDocDetails = new System.Data.DataSet();
            string sErr = string.Empty;
            int iResult = -1;

            try
            {


                if (!InitialiseTools(ref sErr))
                {
                    rlError.Add(sErr);
                    return retVal;
                }
                if (!oCnnetion.IsLogIn(ref sErr))
                {
                    rlError.Add(sErr);
                    return retVal;
                }
                dt = new Document.DocumentTools(ref oTools);

                // Same application-to-extension mapping as in Send. It only matters when the
                // lookup below finds several matches and opens the list dialog.
                if (eApplication_Name == CEnumerator.Application_Name.Autocad)
                    sFile_Type = "'.DWG'";
                else if (eApplication_Name == CEnumerator.Application_Name.MSWord)
                    sFile_Type = "'.DOC' ,'.DOCX'";
                else if (eApplication_Name == CEnumerator.Application_Name.MSExcel)
                    sFile_Type = "'.XLS' ,'.XLSX'";
                else if (eApplication_Name == CEnumerator.Application_Name.MicroStation)
                    sFile_Type = "'.DGN'";
                else if (eApplication_Name == CEnumerator.Application_Name.Revit)
                    sFile_Type = "'.RVT'";

                if (iDocId == 0)
                {
                    if (GetDocIdWithRefFileName(System.IO.Path.GetFileName(sCheckoutPath), CEnumerator.OperationMode.CheckIn, ref iDocId, ref rlMsg) == CEnumerator.ReturnCode.Success)
                    {
                        retVal = CEnumerator.ReturnCode.Success;
                    }
                    else
                    {
                        // On a failed lookup, the lookup's message list replaces rlError, so the
                        // caller's reference now points at that list.
                        rlError = rlMsg;
                        retVal = CEnumerator.ReturnCode.Failure;
                        return retVal;
                    }
                }
                // A Checkin result of 1 means Success. sErr is appended to rlError on both
                // outcomes, so a success can leave an empty string in the list.
                iResult = dt.Checkin(iDocId, ref rDsDocDetails, ref sErr);
                if (iResult == 1)
                {
                    retVal = CEnumerator.ReturnCode.Success;
                }
                else
                {
                    retVal = CEnumerator.ReturnCode.Failure;
                }
                rlError.Add(sErr);
                return retVal;
            }
            catch (System.Exception ex)
            {
                retVal = CEnumerator.ReturnCode.Failure;
                // Exceptions are shown in a box rather than added to rlError.
                MessageBox.Show("Unexpected error while checking in the document. ERROR : " + ex.Message, ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                dt = null;
            }
            return retVal;
        }

        //Description:-Saves Token and sets it to the tools object 

        private void SaveToken()
        {
            // Writes the current session token to Token.xml in oTools.ApplicationPath, deleting
            // any older file first. The file holds a one-table DataSet with TOKEN and STRING
            // columns and a single row whose STRING value is oTools.sToken. The path is built
            // outside the try, but all file and XML failures are swallowed.
            string sTokenPth = string.Empty;
            sTokenPth = oTools.ApplicationPath + "\\Token.xml";
            try
            {
                if (System.IO.File.Exists(sTokenPth))
                {
                    System.IO.File.Delete(sTokenPth);
                }

                DataSet oDsToken = new DataSet();
                DataTable oDtToken = new DataTable();
                oDtToken.Columns.Add("TOKEN", typeof(string));
                oDtToken.Columns.Add("STRING", typeof(string));
                oDsToken.Tables.Add(oDtToken);
                oDsToken.AcceptChanges();
                DataRow rowToken = null;

                rowToken = oDsToken.Tables[0].NewRow();
                rowToken["TOKEN"] = "TOKEN";
                rowToken["STRING"] = oTools.sToken;
                oDsToken.Tables[0].Rows.Add(rowToken);
                oDsToken.AcceptChanges();

                // WriteXml writes the data without a schema, so a reader must know the two column
                // names.
                oDsToken.WriteXml(sTokenPth);
            }
            catch
            { }
        }

        //Description:-Login into Wrench database
        //Parameter:-rsLoginName
        public CEnumerator.ReturnCode Login(ref string rsLoginName)
        {
            // Signs the user in. When oTools is null it is created through InitialiseTools; when a
            // login name is already present, the call is refused. AUTHENTICATION_TYPE from
            // SYS_CONFIG picks the path. Success is decided only at the end, by oTools.LoginName
            // being non-empty, which also covers a dialog the user closed without logging in.
            CEnumerator.ReturnCode retVal = CEnumerator.ReturnCode.Failure;
            string[] sSQL1 = null;
            string sLoginName = string.Empty;
            string sPswd = string.Empty;
            string sDomainName = string.Empty;
            System.Data.DataSet dsAuthenticationType = new System.Data.DataSet();
            string sErr = string.Empty;
            int iAuthenticationType = 0;
            int iResult = 0;


            try
            {
                frmReceiver frm = new frmReceiver();
                frm.Show();
                // When oTools already exists but no one is logged in, InitialiseTools is skipped
                // and the existing connection is used as it is.
                if (oTools == null)
                {
                    if (!InitialiseTools(ref sErr))
                    {
                        frm.Close();
                        MessageBox.Show(sErr, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return retVal;
                    }
                }
                else if (oTools != null && oTools.LoginName != string.Empty)
                {
                    frm.Close();
                    MessageBox.Show("You are already logged into wrench", ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return retVal;
                }
                frm.Close();

                if (sErrorConfig != string.Empty)
                {
                    MessageBox.Show("Configuration File is Missing", oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);

                    retVal = CEnumerator.ReturnCode.Failure;
                    return retVal;
                }
                sSQL1 = new String[1];
                sSQL1[0] = "*,SELECT AUTHENTICATION_TYPE FROM SYS_CONFIG";
                // A failed query is shown as information but does not stop the login. The type
                // then stays at its default of 0, which is also used when the row or value is
                // missing or cannot be parsed.
                if (oTools.GetData(oTools.Native, sSQL1, ref dsAuthenticationType, ref sErr) != 1)
                {
                    MessageBox.Show(sErr, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                if (dsAuthenticationType != null && dsAuthenticationType.Tables.Count > 0 && dsAuthenticationType.Tables[0].Rows.Count > 0)
                {
                    if (dsAuthenticationType.Tables[0].Rows[0]["AUTHENTICATION_TYPE"] != DBNull.Value)
                    {
                        int.TryParse(dsAuthenticationType.Tables[0].Rows[0]["AUTHENTICATION_TYPE"].ToString(), out iAuthenticationType);
                    }
                }

                if (iAuthenticationType == 0) //Database Authontication
                {
                    oTools.AuthenticationType = 0;

                    Utilities.frmLogin ofrmLogin = new frmLogin(ref oTools);
                    ofrmLogin.IsCalledFromPlugIn = 1;
                    ofrmLogin.ShowDialog();
                }
                else if (iAuthenticationType == 1)//Domain Authentication
                {
                    oTools.LDAPAuthentication = false;

                    // Here a validation result of -1 ends the call with a warning, whereas type 2
                    // treats -1 like 0 and falls back to the login dialog.
                    iResult = oTools.ValidateAuthentication(ref sLoginName, ref sPswd, ref sDomainName, ref sErr);
                    if (iResult == -1)
                    {
                        MessageBox.Show("Windows authentication failed,please contact your Administrator", oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return retVal;
                    }
                    Utilities.frmLogin ofrmLogin = new frmLogin(ref oTools);
                    if (iResult == 0)//User not found in wrench but Windows authentication is successful
                    {
                        oTools.AuthenticationType = 1;
                        ofrmLogin.IsCalledFromPlugIn = 1;
                        ofrmLogin.ShowDialog();
                    }
                    else if (iResult == 1) //User found in wrench
                    {
                        oTools.AuthenticationType = 1;
                        ofrmLogin.AutoLogin = 1;
                        // With AutoLogin set, Login runs with the validated name, domain and
                        // password and shows no dialog; its sErr is not checked here.
                        ofrmLogin.Login(sLoginName, sDomainName, sPswd, ref sErr);
                    }

                }
                else if (iAuthenticationType == 2)//Database and Domain Authentication
                {
                    oTools.LDAPAuthentication = false;

                    iResult = oTools.ValidateAuthentication(ref sLoginName, ref sPswd, ref sDomainName, ref sErr);

                    Utilities.frmLogin ofrmLogin = new frmLogin(ref oTools);
                    // Both failure values open the same interactive dialog flagged as called from
                    // the plug-in.
                    if (iResult == -1 || iResult == 0)//Windows authentication is not successful,so show wrench login window
                    {
                        oTools.AuthenticationType = 2;
                        ofrmLogin.IsCalledFromPlugIn = 1;
                        ofrmLogin.ShowDialog();
                    }
                    else if (iResult == 1)
                    {
                        ofrmLogin.AutoLogin = 1;

                        oTools.AuthenticationType = 2;

                        ofrmLogin.Login(sLoginName, sDomainName, sPswd, ref sErr);
                    }
                }
                // Whatever path ran, an empty LoginName means Failure. This is also the result for
                // any AUTHENTICATION_TYPE other than 0, 1 or 2, since no login path runs for it.
                if (oTools.LoginName.ToString() == string.Empty)
                {
                    return retVal;
                }

                rsLoginName = oTools.LoginName.ToString();
                sLoginId = oTools.sLogin_ID;
                sLoginName = rsLoginName;
                retVal = CEnumerator.ReturnCode.Success;
                // The token file is written only after a successful login.
                SaveToken();
            }
            catch (System.Exception ex)
            {
                MessageBox.Show("Unexpected error during login. ERROR : " + ex.Message, ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            return retVal;
        }

        //Description:-Logout of Wrench database
        //Parameter:-rlError
        public int Logout(ref System.Collections.Generic.List<string> rlError)
        {
            // Returns 1 when oTools.LogOut returns 1, after clearing LoginName; otherwise it
            // returns -1. oTools is created through InitialiseTools only when it is null. rlError
            // is not written; outcomes are shown in message boxes, and GetWrenchData relies on
            // this return value to decide whether an expired session was closed.
            string sErr = string.Empty;

            int result = -1;
            try
            {
                frmReceiver frm = new frmReceiver();
                frm.Show();
                if (oTools == null)
                {
                    if (!InitialiseTools(ref sErr))
                    {
                        frm.Close();
                        MessageBox.Show(sErr, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);

                        return result;
                    }
                }
                frm.Close();

                // Any LogOut result other than 1 is reported as not having logged in yet.
                if (oTools.LogOut(ref sErr) == 1)
                {
                    result = 1;
                    oTools.LoginName = string.Empty;
                    MessageBox.Show("You have been successfully logged out", ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                else
                    MessageBox.Show("You haven't logged in yet", ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);

                return result;
            }
            catch (System.Exception ex)
            {
                MessageBox.Show("Logout operation failed :" + ex.Message);
                return result;
            }
        }

        //Description:- Add as associated document or Add as Attachment
        //params name="iDocId: docid
        //params name="sFileName: docfilepath
        //params name="iAssoType: associatedtype or attachmenttype
        //params name="rlError: List to hold the error sentences
        //params name="eApplication_Name: application
        //Returns:- success or failure status
        public CEnumerator.ReturnCode AddAssociatedDoc(int iDocId, string sFileName, int iAssoType, ref System.Collections.Generic.List<string> rlError, CEnumerator.Application_Name eApplication_Name = CEnumerator.Application_Name.MSWord)
        {
            // Attaches a document the user picks in frmOpen: as an attachment when iAssoType is 6
            // and as a comment for any other value. After the session check it reads the picked
            // IDOC_ID, gathers workflow ids if a workflow exists, confirms the document exists and
            // that the user holds the DAASDoc right on it, then calls AddAssociatedDocument.
            int iAssDocId = -1;
            int iResult = -1;
            int iRunId = -1;
            int iRoutingId = -1;
            int iRoutingSubId = -1;
            object result = null;
            bool bSecOper = false;
            bool bDocExists = false;
            int iSelNo = -1;
            CEnumerator.ReturnCode retVal = CEnumerator.ReturnCode.Failure;
            Workflow.cWorkFlow wf = null;
            Document.DocumentTools objdocu = null;
            CSecurity objSecure = null;
            System.Data.DataSet odataset = new System.Data.DataSet();
            System.Data.DataRow orow = null;
            string sErr = string.Empty;
            string sOpenFile = string.Empty;
            string sAttachFileName = string.Empty;
            string sFile = string.Empty;
            string serr = string.Empty;
            bool bWF = false;

            try
            {
                // to show the forms when called from plugin commands
                frmReceiver frm = new frmReceiver();
                frm.Show();

                if (!InitialiseTools(ref serr))
                {
                    frm.Close();
                    rlError.Add(serr);
                    return CEnumerator.ReturnCode.Failure;
                }
                if (!oCnnetion.IsLogIn(ref serr))
                {
                    frm.Close();
                    rlError.Add(serr);
                    return CEnumerator.ReturnCode.Failure;
                }
                frm.Close();
                wf = new Workflow.cWorkFlow(ref oTools);
                objdocu = new Document.DocumentTools(ref oTools);
                objSecure = new CSecurity(ref oTools);

                // End here

                sAttachFileName = Path.GetFileName(sFileName.ToString());

                // The full path of sFileName is handed to DocumentTools as SReplacePath; only its
                // file name is kept in sAttachFileName, for the cleanup below.
                objdocu.SReplacePath = sFileName;


                frmOpen frm1 = new frmOpen(ref oTools);
                frm1.iIsCallForAttach = 1;
                frm1.eApp = eApplication_Name;
                frm1.eBtnOption = CEnumerator.ButtonOption.Select;
                // iAssoType both chooses the dialog mode here and is passed unchanged to
                // AddAssociatedDocument.
                if (iAssoType == 6)
                    frm1.eOperMode = CEnumerator.OperationMode.AddAsAttachment;
                else
                    frm1.eOperMode = CEnumerator.OperationMode.AddAsComment;
                frm1.ShowDialog();

                if (frm1.oDsDocuDetails != null && frm1.oDsDocuDetails.Tables.Count > 0)
                {
                    int.TryParse(frm1.oDsDocuDetails.Tables[0].Rows[0]["IDOC_ID"].ToString(), out iAssDocId);
                    // An id of 0 or less, including an unparsable value, returns Failure with no
                    // message.
                    if (!(iAssDocId > 0))
                    {
                        retVal = CEnumerator.ReturnCode.Failure;
                        return retVal;
                    }

                    // This HasWorkFlow overload takes only the id and a flag. If it does not
                    // return 1, its sErr goes to rlError and nothing is associated.
                    if (wf.HasWorkFlow(iAssDocId, ref bWF, ref sErr) == 1)
                    {
                        if (bWF)
                        {
                            if (wf.GetRunId_RoutingId_RoutingsubId(iAssDocId, "DOC", ref iRunId, ref iRoutingId, ref iRoutingSubId, ref sErr) == 1)
                            {
                                // odataset stays empty when the picked document has no workflow or
                                // the run and routing lookup does not return 1. It is passed to
                                // AddAssociatedDocument in either case.
                                objdocu.GetAssociatedSchema(ref odataset, ref sErr);
                                if (odataset != null && odataset.Tables.Count > 0)
                                {
                                    orow = odataset.Tables[0].NewRow();
                                    orow["IDOC_ID"] = iAssDocId;
                                    orow["RUN_ID"] = iRunId;
                                    orow["ROUTING_ID"] = iRoutingId;
                                    orow["ROUTING_SUB_ID"] = iRoutingSubId;
                                    odataset.Tables[0].Rows.Add(orow);
                                    odataset.AcceptChanges();
                                }

                            }

                        }
                        iResult = objdocu.IsDocumentExists(iAssDocId, ref bDocExists, ref sErr);
                        if (iResult != 1)
                        {
                            MessageBox.Show(sErr, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            return retVal;
                        }
                        if (bDocExists == true)
                        {
                            // A failed security check shows its sErr in a box and returns Failure
                            // without adding to rlError.
                            bSecOper = objSecure.SM_CheckSecurity(Shared.NucleusEnumerators.Nucleus_Objects.DOC, iAssDocId, oTools.LoginName, CSecurity.SecurityAccess.DAASDoc, ref sErr);
                            if (bSecOper == false)
                            {
                                MessageBox.Show(sErr, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                return retVal;
                            }
                            // Success needs both a return of 1 and iPluginAssociatedDoc equal to
                            // 1. When the call does not return 1, a non-empty sErr is reported; an
                            // empty one is treated as the user cancelling.
                            if (objdocu.AddAssociatedDocument(iAssDocId, iAssoType, odataset, ref sErr) == 1)
                            {
                                if (objdocu.iPluginAssociatedDoc == 1)
                                {
                                    retVal = CEnumerator.ReturnCode.Success;
                                }
                            }
                                else
                                    if (sErr.Length != 0)
                                    rlError.Add(sErr);
                                else
                                {
                                    sErr = "Operation cancelled by the user";
                                    rlError.Add(sErr);

                                }
                            // The leftover copy in the Attachment folder under
                            // LocalUserAppDataPath is removed whatever the add's outcome, but only
                            // on the path where the document exists and the security check passed.
                            if (File.Exists(oTools.LocalUserAppDataPath + "\\Attachment\\" + sAttachFileName))
                            {
                                File.Delete(oTools.LocalUserAppDataPath + "\\Attachment\\" + sAttachFileName);
                            }
                        }
                        else
                            MessageBox.Show("Specified file doesnot exists in wrench", oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                    else
                        rlError.Add(sErr);
                }
                else
                    rlError.Add("Operation Cancelled by the user");
            }
            catch (System.Exception ex)
            {
                retVal = CEnumerator.ReturnCode.Failure;
                MessageBox.Show("Unexpected error while adding associated document. ERROR : " + ex.Message, ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            return retVal;
        }

        /// <summary>
        /// Shows frmOpen in the given mode, button option and application. After it closes, its
        /// chosen file name, document id and details are copied back through the ref parameters. On
        /// an early return, the ref parameters keep the caller's values.
        /// </summary>
        public void OpenFile(ref string sFileName, ref int iDoc_ID, CEnumerator.Application_Name eApplication_name, CEnumerator.OperationMode eOperationMode, CEnumerator.ButtonOption eButtonOption, ref System.Data.DataSet oDsDocDetails)
        {
            string sErr = string.Empty;
            frmOpen ofrmOpen = null;
            try
            {
                frmReceiver frm = new frmReceiver();
                frm.Show();
                if (!InitialiseTools(ref sErr))
                {
                    frm.Close();
                    MessageBox.Show(sErr, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
                // A failed login check shows its message only when the message is non-blank.
                if (!oCnnetion.IsLogIn(ref sErr))
                {
                    frm.Close();
                    if (!string.IsNullOrWhiteSpace(sErr))
                    MessageBox.Show(sErr, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
                frm.Close();
                ofrmOpen = new frmOpen(ref oTools);
                ofrmOpen.eOperMode = eOperationMode;
                ofrmOpen.eBtnOption = eButtonOption;
                ofrmOpen.eApp = eApplication_name;
                ofrmOpen.ShowDialog();

                sFileName = ofrmOpen.sFile_Name;
                iDoc_ID = ofrmOpen.iDocument_ID;
                oDsDocDetails = ofrmOpen.oDsDocuDetails;
            }
            catch (System.Exception ex)
            {
                MessageBox.Show("Unexpected error while opening the document:" + ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            finally
            {
                ofrmOpen = null;
            }

        }
        /// <summary>
        /// Lets the user pick a document in frmOpen in CheckOut mode, then checks out the first
        /// row's IDOC_ID through DocumentTools.Checkout. roDsDocInfo receives a copy of the picked
        /// details before the checkout runs, so the caller gets it even when the checkout fails.
        /// </summary>
        public CEnumerator.ReturnCode Checkout(ref System.Data.DataSet roDsDocInfo, CEnumerator.Application_Name eApplication_Name, ref System.Collections.Generic.List<string> rlError)
        {
            string sErr = string.Empty;
            System.Data.DataSet rDs = new System.Data.DataSet();
            int iDocId;
            int iResult = -1;
            CEnumerator.ReturnCode retVal = CEnumerator.ReturnCode.Failure;
            Document.DocumentTools dt = null;
            frmOpen ofrmOpen = null;

            try
            {
                frmReceiver frmrecieer = new frmReceiver();
                frmrecieer.Show();
                if (!InitialiseTools(ref sErr))
                {
                    frmrecieer.Close();
                    rlError.Add(sErr);
                    return CEnumerator.ReturnCode.Failure;
                }
                if (!oCnnetion.IsLogIn(ref sErr))
                {
                    frmrecieer.Close();
                    rlError.Add(sErr);
                    return CEnumerator.ReturnCode.Failure;
                }
                frmrecieer.Close();
                dt = new Document.DocumentTools(ref oTools);

                ofrmOpen = new frmOpen(ref oTools);
                ofrmOpen.eOperMode = CEnumerator.OperationMode.CheckOut;
                ofrmOpen.eBtnOption = CEnumerator.ButtonOption.Select;
                ofrmOpen.eApp = eApplication_Name;
                ofrmOpen.ShowDialog();

                if (ofrmOpen.oDsDocuDetails != null && ofrmOpen.oDsDocuDetails.Tables.Count > 0 && ofrmOpen.oDsDocuDetails.Tables[0].Rows.Count > 0)
                {
                    // An unparsable IDOC_ID leaves iDocId at 0, and that value is still passed to
                    // Checkout.
                    int.TryParse(ofrmOpen.oDsDocuDetails.Tables[0].Rows[0]["IDOC_ID"].ToString(), out iDocId);
                    roDsDocInfo = ofrmOpen.oDsDocuDetails.Copy();
                    roDsDocInfo.AcceptChanges();

                    // On failure, Checkout's sErr goes to rlError; success adds nothing to
                    // rlError.
                    iResult = dt.Checkout(iDocId, ref rDs, ref sErr);
                    if (iResult == 1)
                    {
                        retVal = CEnumerator.ReturnCode.Success;
                    }
                    else
                    {
                        rlError.Add(sErr);
                        retVal = CEnumerator.ReturnCode.Failure;
                    }

                }
                else
                    rlError.Add("Operation Cancelled by the user");

                return retVal;
            }
            catch (System.Exception ex)
            {
                retVal = CEnumerator.ReturnCode.Failure;
                MessageBox.Show("Unexpected error while checking out the document. ERROR : " + ex.Message, ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return retVal;
            }
            finally
            {
                dt = null;
                ofrmOpen = null;
            }
        }

        // Description:-Replaces the document already present in wrench,used when REPL command is called
        // params name="iDocId: docid
        // params name="sReplacePath: doc file path
        // params name="rlError: List to hold the error sentences
        // params name="eApplication_Name: used application
        // Returns:- success or failure status
        public CEnumerator.ReturnCode Replace(int iDocId, string sReplacePath, CEnumerator.Application_Name eApplication_Name, ref System.Collections.Generic.List<string> rlError)
        {

            // Replaces a stored document with a local file. rDsDocDetails starts as null and is
            // passed by reference to Replace_Doc.
            CEnumerator.ReturnCode retVal = CEnumerator.ReturnCode.Failure;
            Document.DocumentTools dt = null;
            System.Data.DataSet rDsDocDetails = null;
            int iResult = -1;
            string sErr = string.Empty;
            try
            {
                frmReceiver frm = new frmReceiver();
                frm.Show();
                if (!InitialiseTools(ref sErr))
                {
                    frm.Close();
                    rlError.Add(sErr);
                    return CEnumerator.ReturnCode.Failure;
                }
                if (!oCnnetion.IsLogIn(ref sErr))
                {
                    frm.Close();
                    rlError.Add(sErr);
                    return CEnumerator.ReturnCode.Failure;
                }
                frm.Close();

                dt = new Document.DocumentTools(ref oTools);

                if (eApplication_Name == CEnumerator.Application_Name.Autocad)
                    sFile_Type = "'.DWG'";
                else if (eApplication_Name == CEnumerator.Application_Name.MSWord)
                    sFile_Type = "'.DOC' ,'.DOCX'";
                else if (eApplication_Name == CEnumerator.Application_Name.MSExcel)
                    sFile_Type = "'.XLS' ,'.XLSX'";
                else if (eApplication_Name == CEnumerator.Application_Name.MicroStation)
                    sFile_Type = "'.DGN'";
                else if (eApplication_Name == CEnumerator.Application_Name.Revit)
                    sFile_Type = "'.RVT'";

                // Any iDocId of 0 or more is looked up again from the file name of sReplacePath,
                // so a caller's 42 is overwritten by the lookup result. Only a negative id skips
                // the lookup and goes unchanged to Replace_Doc.
                if (iDocId >= 0)
                {
                    // The lookup assigns a fresh list to rlError, so any entries the caller had
                    // placed in it are replaced.
                    if (GetDocIdWithRefFileName(System.IO.Path.GetFileName(sReplacePath), CEnumerator.OperationMode.Replace, ref iDocId, ref rlError) == CEnumerator.ReturnCode.Success)
                    {
                        retVal = CEnumerator.ReturnCode.Success;
                    }
                    else
                    {
                        retVal = CEnumerator.ReturnCode.Failure;
                        return retVal;
                    }
                }
                iResult = dt.Replace_Doc(iDocId, ref rDsDocDetails, ref sErr);
                if (iResult == 1)
                {
                    retVal = CEnumerator.ReturnCode.Success;
                }
                else
                {
                    rlError.Add(sErr);
                    retVal = CEnumerator.ReturnCode.Failure;
                }


            }
            catch (System.Exception ex)
            {
                retVal = CEnumerator.ReturnCode.Failure;
                MessageBox.Show("Unexpected error while Replacing the document. ERROR : " + ex.Message, ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return retVal;
            }
            finally
            {
                dt = null;
            }
            return retVal;
        }
        //Description:-Performs undocheckout
        //params name="iDocID: Document id got using GetDocIdWithRefFileName() method
        //params name="sCheckoutPath: file path 
        //params name="rlError: List to hold the error messages
        //Returns:-success or failure status
        public CEnumerator.ReturnCode UndoCheckout(int iDocID, string sCheckoutPath, ref System.Collections.Generic.List<string> rlError)
        {

            // Cancels a checkout. If linking is enabled for the file's extension, checked-out
            // published references are shown in frmReferenceHandler for the undo-checkout action,
            // and cancelling there stops the whole operation. Otherwise, or after the handler
            // closes, DocumentTools.UndoCheckout runs, and success shows a confirmation box.
            CEnumerator.ReturnCode retVal = CEnumerator.ReturnCode.Failure;

            try
            {
                int iResult = -1;
                string sErr = string.Empty;
                string[] sqlArray1 = new string[1];
                System.Data.DataSet odataSet = new System.Data.DataSet();
                int iIntRevNo = -1;
                int iVerNo = -1;
                string sFileName = string.Empty;
                bool bIsCancelled = false;
                Document.DocumentTools dt = null;

                frmReceiver frm = new frmReceiver();
                frm.Show();
                if (!InitialiseTools(ref sErr))
                {
                    frm.Close();
                    rlError.Add(sErr);
                    return CEnumerator.ReturnCode.Failure;
                }
                if (!oCnnetion.IsLogIn(ref sErr))
                {
                    frm.Close();
                    rlError.Add(sErr);
                    return CEnumerator.ReturnCode.Failure;
                }
                frm.Close();

                dt = new Document.DocumentTools(ref oTools);

                if (iDocID == 0)
                {
                    // An iDocID of 0 is resolved in UndoCheckOut mode, which requires the document
                    // to be checked out by someone. Any other id is used as given.
                    if (GetDocIdWithRefFileName(System.IO.Path.GetFileName(sCheckoutPath), CEnumerator.OperationMode.UndoCheckOut, ref iDocID, ref rlError) != CEnumerator.ReturnCode.Success)
                    {
                        retVal = CEnumerator.ReturnCode.Failure;
                        return retVal;
                    }
                }
                sFileName = Path.GetFileName(sCheckoutPath);
               

                // Reference documents are inspected only when linking is enabled for this
                // extension.
                bool bIsLinkingEnabled = dt.IsLinkingEnabled(Path.GetExtension(sFileName), -2);
                if (bIsLinkingEnabled)
                {

                    Utilities.DocumentTools objUtilDoc = new Utilities.DocumentTools(ref oTools);
                    // VERSION_NO and INT_REV_NO are read for the handler. Any GetData status other
                    // than -1 is accepted here, and a failed query or missing row leaves both
                    // values at -1.
                    sqlArray1[0] = "*,SELECT VERSION_NO,INT_REV_NO FROM DOC_INFO WHERE IDOC_ID = " + iDocID;
                    if (oTools.GetData(oTools.Native, sqlArray1, ref odataSet, ref sErr) != -1)
                    {
                        if (odataSet != null && odataSet.Tables.Count > 0 && odataSet.Tables[0].Rows.Count > 0)
                        {
                            int.TryParse(odataSet.Tables[0].Rows[0]["VERSION_NO"].ToString(), out iVerNo);
                            int.TryParse(odataSet.Tables[0].Rows[0]["INT_REV_NO"].ToString(), out iIntRevNo);

                        }

                    }
                    DataSet dsXrefFiles = new DataSet();
                    DataSet dsLinkDoc = new DataSet();
                    DataSet dsUnpublishedDocs = new DataSet();
                    DataSet dsDocDetails = new DataSet();
                    // Of the three DataSets this call fills, only dsXrefFiles is read below.
                    objUtilDoc.Get_Published_ExternalLinks(iDocID, -1, -1, ref dsXrefFiles, ref dsLinkDoc, ref dsUnpublishedDocs, ref sErr);
                    if (dsXrefFiles != null && dsXrefFiles.Tables.Count > 0 && dsXrefFiles.Tables[0].Rows.Count > 0)
                    {
                        dt.Get_DocumentDetails(dsXrefFiles, ref dsDocDetails, ref sErr);
                        if (dsDocDetails != null && dsDocDetails.Tables.Count > 0 && dsDocDetails.Tables[0].Rows.Count > 0)
                        {
                            // Rows with a non-null COUT_BY are copied through a DefaultView filter
                            // into a new table inside a new DataSet, so the handler receives only
                            // the checked-out references.
                            if (dsDocDetails.Tables[0].Select("COUT_BY IS NOT NULL").Length > 0)
                            {
                                dsDocDetails.Tables[0].DefaultView.RowFilter = "COUT_BY IS NOT NULL";
                                DataTable dtableFilter = dsDocDetails.Tables[0].DefaultView.ToTable();
                                DataSet dsReferecneFilter = new DataSet();
                                dsReferecneFilter.Tables.Add(dtableFilter);
                                Shared.Enumerators.DocumentActions oDocumentActions = Shared.Enumerators.DocumentActions.DOCUMENTSHORTCUTMENU_UNDOCHECKOUT;
                                Utilities.frmReferenceHandler frmReferenceHandler = new Utilities.frmReferenceHandler(ref oTools, dsReferecneFilter, iDocID, iIntRevNo, oDocumentActions);
                                frmReferenceHandler.ShowDialog();
                                // A cancel in the handler skips UndoCheckout entirely and returns
                                // Failure after a warning box.
                                if (frmReferenceHandler.Cancelled)
                                    bIsCancelled = true;
                            }
                        }
                    }
                }
                if (bIsCancelled)
                {
                    MessageBox.Show("Operation Cancelled.", oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return retVal;
                }
                // A result of 1 gives Success; otherwise sErr goes to rlError.
                iResult = dt.UndoCheckout(iDocID, ref sErr);
                if (iResult == 1)
                {
                    retVal = CEnumerator.ReturnCode.Success;
                    MessageBox.Show("Checkout Cancelled Successfully", oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                else
                {
                    rlError.Add(sErr);
                    retVal = CEnumerator.ReturnCode.Failure;
                }

                return retVal;
            }
            catch (System.Exception ex)
            {
                retVal = CEnumerator.ReturnCode.Failure;
                MessageBox.Show("Unexpected error while checking out the document. ERROR : " + ex.Message, ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return retVal;
            }

        }

        /// <summary>
        /// Gets the active workbook and sheet from the host application object, then opens
        /// frmImportWizard with eOperation 1 and eFrom 0 on them. If either is still null, the
        /// method returns without a message. After the wizard closes, an expired-session flag on
        /// oTools triggers Logout.
        /// </summary>
        public void Import(object oActApp)
        {
            System.Collections.Generic.List<string> rlMsg = new System.Collections.Generic.List<string>();
            try
            {
                AppLink.WrenchExcelLink oExcel = new AppLink.WrenchExcelLink();
                string strMsg = string.Empty;

                // to show the forms when called from plugin commands
                frmReceiver frm = new frmReceiver();
                frm.Show();
                if (!InitialiseTools(ref strMsg))
                {
                    frm.Close();
                    MessageBox.Show(strMsg, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
                if (!oCnnetion.IsLogIn(ref strMsg))
                {
                    frm.Close();
                    MessageBox.Show(strMsg, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
                frm.Close();
                // End here

                GetActiveExcelObjects(ref oExcel, oActApp);

                // GetActiveExcelObjects swallows its own errors, so these null checks are the only
                // signal that the objects could not be read.
                if (oExcel.moActiveBook == null || oExcel.moActiveSheet == null)
                {
                    return;
                }
                frmImportWizard frmIWizard = new frmImportWizard(ref oTools);
                frmIWizard.oExcel = oExcel;
                frmIWizard.eOperation = 1;
                frmIWizard.eFrom = 0;
                frmIWizard.ShowDialog();
                if (oTools.miLoginSessionExpired == 1)
                {
                    // If Logout does not return 1, any messages in rlMsg are shown with an
                    // exclamation icon.
                    if (Logout(ref rlMsg) != 1)
                    {
                        if (rlMsg != null && rlMsg.Count > 0)
                        {
                            CTool.ShowError(rlMsg.ToArray(), SystemIcons.Exclamation);
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                MessageBox.Show("Unexpected error while Importing WBS. ERROR : " + ex.Message, ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        //Description:-Used to get the active excel objects from the running instance,IN case of any wokrbook or worksheet is missing then those will be created
        //params name="oExcel: WrenchExcelLink class result will be given.
        //params name="oActApp: Excel application object.
        private void GetActiveExcelObjects(ref AppLink.WrenchExcelLink oExcel, object oActApp)
        {
            // Reads ActiveWorkbook from the application object and ActiveSheet from that book
            // through late-bound InvokeMember with GetProperty, so any COM object exposing these
            // properties can be passed. A null workbook leads to AddNewWorkBook and a null sheet
            // to AddNewWorkSheet(1, ...); a -1 result from either shows a warning. Every exception
            // is swallowed.
            string sMsg = string.Empty;
            try
            {
                oExcel.moExcelApp = oActApp;
                oExcel.moActiveBook = oExcel.moExcelApp.GetType().InvokeMember("ActiveWorkbook",
                                                                              BindingFlags.GetProperty, null, oExcel.moExcelApp,
                                                                              null);

                if (oExcel.moActiveBook == null)
                {
                    if (oExcel.AddNewWorkBook(ref sMsg) == -1)
                    {
                        MessageBox.Show("Please select a Workbook.", oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                }


                // The sheet is read from oExcel.moActiveBook, which is expected to be set by this
                // point.
                oExcel.moActiveSheet = oExcel.moActiveBook.GetType().InvokeMember("ActiveSheet", BindingFlags.GetProperty, null, oExcel.moActiveBook, null);

                if (oExcel.moActiveSheet == null)
                {
                    if (oExcel.AddNewWorkSheet(1, ref sMsg) == -1)
                    {
                        MessageBox.Show("Please select a Sheet.", oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }

                }
            }
            catch (System.Exception)
            {

            }
        }

        /// <summary>
        /// Finds the file behind the active workbook through oExcel.GetPath and, when that file
        /// exists on disk, opens frmImportWizard with eOperation 0, eFrom 0 and that path. When the
        /// application objects cannot be read, the method returns, and the text placed in sErr on
        /// those paths is not shown.
        /// </summary>
        public void Export(object oActApp)
        {
            string sErr = string.Empty;
            string sRetFileName = string.Empty;
            try
            {
                // to show the forms when called from plugin commands

                frmReceiver frm = new frmReceiver();
                frm.Show();
                if (!InitialiseTools(ref sErr))
                {
                    frm.Close();
                    MessageBox.Show(sErr, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
                if (!oCnnetion.IsLogIn(ref sErr))
                {
                    frm.Close();
                    MessageBox.Show(sErr, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
                frm.Close();
                // End here

                WrenchExcelLink oExcel = new WrenchExcelLink();
                try
                {
                    GetActiveExcelObjects(ref oExcel, oActApp);
                }
                catch (System.Exception)
                {
                    sErr = "Failed to retive Excel application object.";

                    return;
                }
                if (oExcel.moActiveSheet == null)
                {
                    sErr = "Failed to retive Excel application object.";

                    return;
                }

                if (oExcel.moActiveBook == null)
                {
                    if (oExcel.AddNewWorkBook(ref sErr) == -1)
                    {
                        sErr = "Failed to set Workbook";
                        return;
                    }
                }

                if (oExcel.moActiveSheet == null)
                {
                    if (oExcel.AddNewWorkSheet(1, ref sErr) == -1)
                    {

                        sErr = "Failed to set Worksheet";
                        return;
                    }

                }

                if (oExcel.moExcelApp != null && oExcel.moActiveBook != null && oExcel.moActiveSheet != null)
                {
                    // The wizard opens only when GetPath yields a path to an existing file;
                    // File.Exists returns false for an empty or null path, so that case skips
                    // silently.
                    oExcel.GetPath(ref sRetFileName, ref sErr);
                    if (System.IO.File.Exists(sRetFileName))
                    {
                        frmImportWizard frmIWiz = new frmImportWizard(ref oTools);
                        frmIWiz.oImportFileType = ImportWizard.frmImportWizard.ImportFileTypes.Wrench;
                        frmIWiz.eFrom = 0;
                        frmIWiz.sExcelFile = sRetFileName;
                        frmIWiz.eOperation = 0;
                        frmIWiz.ShowDialog();
                    }
                }
            }
            catch (System.Exception ex)
            {


                MessageBox.Show("Unexpected error while Importing WBS. ERROR : " + ex.Message, ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }


        //Description:-Check whether the connection is expired or not
        //Parameter:-None
        //Result:-true when the login session has expired
        public bool IsConnectionExpired()
        {
            // Probes the session with a query that selects LOGIN_NAME rows where LOGIN_NAME is
            // null, run through GetWrenchData. Only a result of 2, meaning the session had expired
            // and Logout succeeded, returns true. An expired session whose logout fails yields -1
            // and is reported as false, as is any exception.
            try
            {
                System.Data.DataSet oDs = new System.Data.DataSet();
                string[] saSQL = new string[1];
                string sErr = string.Empty;


                saSQL[0] = "*, SELECT LOGIN_NAME FROM USER_MSTR WHERE LOGIN_NAME IS NULL";
                int retVal = GetWrenchData(this.oTools.Native, saSQL, ref oDs, ref sErr);

                if (retVal == 2)
                {
                    return true;
                }

                return false;
            }

            catch
            {
                return false;
            }
        }

        // Desctiption:- Gets the sheet names
        // Params name="sExcelFile: filepath
        //params name="sErr: Pass by reference and sets the error

        public string[] GetExcelSheetNames(string sExcelFile, ref string sErr)
        {
            // Copies the workbook into the same folder under a prefixed name, overwriting any
            // earlier copy, and opens the copy through OLE DB. Table names come from the schema
            // table's TABLE_NAME column, in schema order. Any exception, including a failed copy,
            // sets sErr to the higher-version message and returns null.
            OleDbConnection connExcel = null;
            DataTable dtExcelSheets = null;

            string sCon = string.Empty;
            string sOriginalpath = string.Empty;
            string sTempPath = string.Empty;
            try
            {
                sTempPath = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(sExcelFile), "Wrench_Import_Copy_020177_" + System.IO.Path.GetFileName(sExcelFile));
                System.IO.File.Copy(sExcelFile, sTempPath, true);
                // Tries the Jet 4.0 provider first, with Excel 8.0 and IMEX=1 in the extended
                // properties.
                sCon = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + sTempPath + ";Extended Properties=\"Excel 8.0;IMEX=1;\"";

                connExcel = new OleDbConnection(sCon);

                try
                {
                    connExcel.Open();
                }
                catch
                {
                    // If Jet cannot open the file, the ACE 12.0 provider with Excel 12.0 is tried
                    // on the same copy.
                    sCon = "Provider=Microsoft.ACE.OLEDB.12.0;Data Source=" + sTempPath + ";Extended Properties=Excel 12.0;";
                    connExcel = new OleDbConnection(sCon);
                    try
                    {
                        connExcel.Open();
                    }
                    catch (Exception connExp)
                    {
                        // The ACE error is rethrown as a plain Exception and caught by the outer
                        // handler, so the caller sees only the fixed message.
                        throw new Exception(connExp.Message);
                    }

                }

                dtExcelSheets = connExcel.GetOleDbSchemaTable(OleDbSchemaGuid.Tables, null);
                if (dtExcelSheets == null)
                {
                    return null;
                }

                // The array is sized from the schema row count and filled in row order.
                string[] sSheetNames = new string[dtExcelSheets.Rows.Count];
                int i = 0;

                foreach (DataRow drSheet in dtExcelSheets.Rows)
                {
                    sSheetNames[i] = drSheet["TABLE_NAME"].ToString();
                    i++;
                }
                return sSheetNames;
            }
            catch (System.Exception)
            {
                sErr = "Excel file is of higher version\r\n";
                return null;
            }
            finally
            {
                // Closes and disposes whichever connection object is current, the ACE one after a
                // fallback.
                if (connExcel != null)
                {
                    connExcel.Close();
                    connExcel.Dispose();
                }

                if (dtExcelSheets != null)
                {
                    dtExcelSheets.Dispose();
                }
            }

        }

        /// <summary>
        /// Wraps oTools.GetData with session-expiry handling. If miLoginSessionExpired is 1 before
        /// or after the query, it logs out and returns 2 when Logout returns a positive value,
        /// otherwise -1. Without expiry, a GetData status of 1 gives 1 and any other status gives
        /// -1. Logout shows message boxes, so an expired session brings up UI from this data call.
        /// </summary>
        public int GetWrenchData(string vsTargetDB, string[] vsSQL, ref DataSet roDs, ref string rsErr)
        {

            try
            {
                int iRet = -1;
                List<string> rslMsg = new List<string>();
                if (oTools.miLoginSessionExpired == 1)
                {
                    if (Logout(ref rslMsg) > 0)
                    {
                        return 2;
                    }
                    else
                        return -1;
                }
                iRet = oTools.GetData(vsTargetDB, vsSQL, ref roDs, ref rsErr);
                if (oTools.miLoginSessionExpired == 1)
                {
                    // After an expiry detected during the query, the DataSet is replaced with an
                    // empty one, so callers never see rows from that call.
                    roDs = new DataSet();
                    if (Logout(ref rslMsg) > 0)
                    {
                        return 2;
                    }
                    else
                        return -1;
                   
                }
                if (iRet == 1)
                {
                    return 1;
                }

                return -1;
            }
            catch (System.Exception ex)
            {
                // The exception message is placed in rsErr after a fixed prefix and a line break.
                rsErr = "Unexpected error while reading data. \r\nERROR : " + ex.Message;

                return -1;
            }
        }
    }

}
