/*
 * Connects host applications to the Wrench document server for file-based work: showing a
 * document's details, adding a file, checking it out and checking it in, and locating the overlay
 * icon and checkout XML on the shared drive. Each public operation first calls InitialiseTools,
 * which either reuses the cached tools and connection or builds and connects new ones, initialises
 * the access gateway and loads genealogy tree data into a static dataset. Document operations then
 * require an active login, resolve the file path to a document ID through cAutoCAD, and pass that
 * ID to a document form or to DocumentTools. They return 1 for success and -1 for failure, and
 * report errors through message boxes and/or a daily log file in the temp folder.
 */
using System;
using System.Data;
using System.IO;
using System.Security.Principal;
using System.Text;
using System.Windows.Forms;

namespace GarraVo
{
    /// <summary>
    /// The tools, connection and cAutoCAD objects live in fields that every operation shares; oAcad
    /// is assigned during a call and set back to null in that call's finally block.
    /// </summary>
    public class cWrenchDrive
    {
        #region "Properties"
        /// <summary>
        /// Static caption for the message boxes in the catch blocks of GetTreeListData,
        /// ShowDocumentDetails and Checkout; other messages use oTools.ApplicationName.
        /// </summary>
        public static String ApplicationName = "Wrench Enterprise";
        /// <summary>
        /// Exposed as object and backed directly by oTools. The setter casts to Shared.Tools, so
        /// assigning any other type throws InvalidCastException, and null clears the field.
        /// InitialiseTools reads this to decide whether cached tools can be reused.
        /// </summary>
        public object ToolsObject
        {
            get
            {
                return oTools;
            }
            set
            {
                oTools = (Shared.Tools)value;
            }
        }
        /// <summary>
        /// Backed by oCnnetion with the same casting rule. If this is null, or the connection's
        /// InilializationSuccess is false, InitialiseTools builds a fresh tools and connection
        /// pair.
        /// </summary>
        public object ConnectionObject
        {
            get
            {
                return oCnnetion;
            }
            set
            {
                oCnnetion = (cWrenchConnection)value;
            }
        }
        /// <summary>
        /// Copied into the new connection's sConfigPath whenever InitialiseTools rebuilds the
        /// connection. The constructor that takes roTools = null connects before any property can
        /// be assigned, so that first connection gets null here.
        /// </summary>
        public String CLientDllPath { get; set; }
        #endregion "Properties"

        #region Variables

        /// <summary>
        /// Tools object passed by ref to every helper created here (cAutoCAD, DocumentTools and the
        /// forms). It carries the login name, the checkout settings and the result of the
        /// add-document dialog.
        /// </summary>
        Shared.Tools oTools = null;
        cAutoCAD oAcad = null;
        /// <summary>
        /// Server connection; its IsLogIn check gates every document operation.
        /// </summary>
        cWrenchConnection oCnnetion = null;
        /// <summary>
        /// CodeBase is a URI, so GetDirectoryName returns a string starting with "file:\" that the
        /// constructor strips off. For example, "file:\C:\Apps\Wrench" becomes "C:\Apps\Wrench".
        /// </summary>
        string path = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().CodeBase);
        /// <summary>
        /// Quoted extension list that CheckIn chooses from the application. Because it is a field,
        /// it keeps its last value between calls.
        /// </summary>
        private string sFile_Type = string.Empty;
        #endregion

        #region Methods

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="roTools"></param>
        public cWrenchDrive(ref Shared.Tools roTools)
        {
            // With no tools passed in, this builds and connects them, fills in the paths and hands
            // the new object back through roTools. Tools passed in are only stored; because the
            // connection is still null, the first InitialiseTools call replaces them with new
            // ones.
            string err = string.Empty;
            if (roTools == null)
            {
                if (!InitialiseTools(ref err))
                {
                    MessageBox.Show(err, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                else
                {
                    oTools.ApplicationPath = path.Replace(@"file:\", "");
                    // Creates a WRENCH TEMP folder beside the assembly if it is absent.
                    if (!Directory.Exists(oTools.ApplicationPath + "\\WRENCH TEMP"))
                        Directory.CreateDirectory(oTools.ApplicationPath + "\\WRENCH TEMP");
                    // GetTempPath ends with a separator, so this names a WRENCHTEMP folder
                    // directly under the user's temp directory; the folder is not created here.
                    oTools.LocalUserAppDataPath = Path.GetTempPath() + "WRENCHTEMP";
                    roTools = oTools;
                }
            }
            else
            {
                oTools = roTools;
            }
        }
        /// <summary>
        /// Constructor
        /// </summary>
        public cWrenchDrive()
        {
        }
        /// <summary>
        /// This function initialize the tools object and connects to the server when needed.
        /// </summary>
        /// <param name="sError"></param>
        /// <returns></returns>
        private bool InitialiseTools(ref String sError)
        {
            // Returns true only when usable objects are in place: either cached ones whose
            // connection initialised successfully, or new ones whose ConnectToWrenchSrv returned a
            // positive value. Exceptions are caught, and their message comes back in sError with
            // false.
            bool bConnect = false;
            try
            {
                // ToolsObject reads oTools itself, so this step adopts the objects the fields
                // already hold.
                if (ToolsObject != null)
                {
                    oTools = (Shared.Tools)ToolsObject;
                    oCnnetion = (cWrenchConnection)ConnectionObject;
                    bConnect = true;
                }

                // Rebuilds when the tools or the connection is missing, or when the connection
                // failed to initialise. bConnect is reset first, so a failed reconnect returns
                // false even if tools were cached.
                if (ToolsObject == null || ConnectionObject == null || (ConnectionObject != null && ((cWrenchConnection)ConnectionObject).InilializationSuccess == false))
                {
                    bConnect = false;
                    oTools = new Shared.Tools();
                    oCnnetion = new cWrenchConnection(ref oTools);
                    oCnnetion.sConfigPath = CLientDllPath;
                    if (oCnnetion.ConnectToWrenchSrv(ref sError) > 0)
                    {
                        ToolsObject = oTools;
                        ConnectionObject = oCnnetion;
                        bConnect = true;

                        oTools.IsLoggERROR = true;
                        // The gateway is initialised only on a fresh connection; the log lines
                        // after it are diagnostics.
                        WBizLogics.CAccessGateway.Initialise(WBizLogics.CEnum.AppLocation.DESKTOP, ref oTools);
                        this.WriteLog("InitializeTools - Finished WBizLogics.CAccessGateway.Initialise", "InitialiseTools", "CDocLibrary", "WA_DocLib");
                        this.WriteLog("InitializeTools - Finished ReadAndPopulateControlData", "InitialiseTools", "CDocLibrary", "WA_DocLib");
                            
                        DataSet oDs = new DataSet();
                        // The genealogy dataset goes into a static member of Shared.Tools, so all
                        // tools instances share it, and it is reloaded on every reconnect.
                        GetTreeListData(ref oDs);
                        this.WriteLog("InitializeTools - Finished GetTreeListData", "InitialiseTools", "CDocLibrary", "WA_DocLib");
                        Shared.Tools.oDsGenealogy = oDs;
                        this.WriteLog("InitializeTools - Finished assigning  Shared.Tools.oDsGenealogy", "InitialiseTools", "CDocLibrary", "WA_DocLib");
                    }
                }
            }
            catch (Exception ex)
            {
                sError = ex.Message;
            }
            return bConnect;
        }

        /// <summary>
        /// Function to fetch Dataset for Genealogy data
        /// </summary>
        /// <param name="oDs"></param>
        /// <returns></returns>
        private CEnumerator.ReturnCode GetTreeListData(ref DataSet oDs)
        {
            // Builds one SQL statement for visible genealogy rows joined with their level icons
            // and runs it through oTools.GetData on the native connection. A GetData result of 1
            // gives Success and anything else gives Failure; an exception shows a message box and
            // returns Failure.
            CEnumerator.ReturnCode oRetVal = CEnumerator.ReturnCode.Failure;
            StringBuilder oStrBuilder = null;
            try
            {
                oDs = new DataSet();
                string[] ssql = new string[1];
                string sMsg = string.Empty;
                int iRetVal = -1;
                oStrBuilder = new StringBuilder();
                oStrBuilder.Append("*, SELECT GENEALOGY.GENO_KEY, GENEALOGY.PARENT_GENO_KEY, GENEALOGY.OBJECT, GENEALOGY.LEVEL_NUMBER,GENEALOGY.OBJECT_CATEGORY,0 as IS_P_FOLDER_ITEM,");
                oStrBuilder.Append("GENEALOGY.LEVEL_CODE, GENEALOGY.LEVEL_DESCRIPTION, LEVEL_MASTER.LARGE_ICON_FILE_ID AS LARGE_ICON, LEVEL_MASTER.SMALL_ICON_FILE_ID AS SMALL_ICON,GENEALOGY_STRING,LVL_CODE_DISP_STRING,GEN_STR_DISP_STYLE_DESCR ");
                // IMAGE_INDEX picks a tree icon. Level -2 gives 0, level -1 gives OBJECT + 1
                // (OBJECT 3 gives 4), and every other level gives 11.
                oStrBuilder.Append(",CASE WHEN GENEALOGY.LEVEL_NUMBER = -2 THEN  0 WHEN  GENEALOGY.LEVEL_NUMBER = -1 THEN  GENEALOGY.OBJECT + 1 ELSE  11 END AS IMAGE_INDEX ");
                // The left outer join keeps genealogy rows that have no matching LEVEL_MASTER
                // entry; their icon columns are null.
                oStrBuilder.Append("FROM GENEALOGY LEFT OUTER JOIN LEVEL_MASTER ON GENEALOGY.OBJECT = LEVEL_MASTER.OBJECT AND GENEALOGY.LEVEL_NUMBER = LEVEL_MASTER.LEVEL_NUMBER ");
                // Leaves out rows hidden in the tree and four specific OBJECT values.
                oStrBuilder.Append("WHERE GENEALOGY.IS_HIDDEN_IN_TREE=0 AND GENEALOGY.OBJECT<>2 AND GENEALOGY.OBJECT<>8 AND GENEALOGY.OBJECT<>17 AND GENEALOGY.OBJECT<>26 ");
                ssql[0] = oStrBuilder.ToString();
                iRetVal = oTools.GetData(oTools.Native, ssql, ref oDs, ref sMsg);
                if (iRetVal == 1) return CEnumerator.ReturnCode.Success;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return CEnumerator.ReturnCode.Failure;
            }
            finally
            {
                oStrBuilder = null;
            }
            return oRetVal;
        }
        /// <summary>
        /// Appends a timestamped line to a fixed file path. Any I/O failure is swallowed, so
        /// logging never interrupts the caller.
        /// </summary>
        public static void WriteLog(string vsMsg)
        {
            try
            {
                System.IO.File.AppendAllText(@"E:\WA.txt", DateTime.Now.ToString("dd-MMM-yyyy HH:mm") + "\t" + vsMsg + Environment.NewLine);
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Prefixes the message with project, form and function, e.g. "WA_DocLib --&gt; CDocLibrary
        /// --&gt; CheckIn : msg". It then appends the line, with a minute-resolution timestamp, to
        /// a temp-folder file whose name includes the current day, so each day gets its own log.
        /// Failures are ignored.
        /// </summary>
        public void WriteLog(string vsMsg, string sFunName, string sFormName, string sPjtName)
        {
            try
            {
                vsMsg = sPjtName + " --> " + sFormName + " --> " + sFunName + " : " + vsMsg;
                System.IO.File.AppendAllText(Path.Combine(Path.GetTempPath(), ("WA_DocLib_Log" + DateTime.Now.ToString("yyyy_MMM_dd") + ".txt")), DateTime.Now.ToString("dd-MMM-yyyy HH:mm") + "\t" + vsMsg + Environment.NewLine);
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Function to Show Document Details
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="userName"></param>
        /// <param name="rsErr"></param>
        /// <returns></returns>
        public int ShowDocumentDetails(string filePath, string userName, string rsErr)
        {
            // Returns 1 once the details form is shown. It returns -1 for an empty path, failed
            // initialisation, no login, no matching document or an exception. The form is shown
            // modelessly, so the method returns while the form is still open.
            rsErr = string.Empty;
            DataSet oDs = new DataSet();
            int idoc_id = -1;
            Document.frmDocDetails ofrm = null;
            try
            {
                this.WriteLog("*************************ShowDocumentDetails***************************", "Checkout", "CDocLibrary", "WA_DocLib");
                this.WriteLog("Show document details - Login name is " + userName, "ShowDocumentDetails", "CDocLibrary", "WA_DocLib");
                if (string.IsNullOrWhiteSpace(filePath))
                {
                    throw new Exception("File path is empty");
                }

                if (!InitialiseTools(ref rsErr))
                {
                    MessageBox.Show(rsErr, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return -1;
                }
                // Without an active login, the method falls through to return -1 without showing a
                // message.
                if (oCnnetion.IsLogIn(ref rsErr))
                {
                    oAcad = new cAutoCAD(ref oTools);
                    //get idoc_id based on the path
                    oAcad.GetDocInfoFromFilePath(ref filePath, ref oDs, ref rsErr);
                    this.WriteLog(string.Format("Show document details - Finished the method of fetching the document details based on the file path ({0})", filePath), "ShowDocumentDetails", "CDocLibrary", "WA_DocLib");
                    if (oDs != null && oDs.Tables.Count > 0 && oDs.Tables[0].Rows.Count > 0)
                    {
                        // TryParse leaves idoc_id at 0 when IDOC_ID is not an integer, and the
                        // form then opens with document ID 0.
                        int.TryParse(oDs.Tables[0].Rows[0]["IDOC_ID"].ToString(), out idoc_id);
                        ofrm = new Document.frmDocDetails(ref oTools);
                        this.WriteLog("Show document details - Finished object creation of documentdetails. IDOCID- " + idoc_id, "ShowDocumentDetails", "CDocLibrary", "WA_DocLib");
                        ofrm.DocumentID = idoc_id;
                        ofrm.Show();
                        return 1;
                    }
                    else
                    {
                        rsErr = string.Format("Failed to read the document details of the file ({0}).{1}", filePath, rsErr);
                        MessageBox.Show(rsErr, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        this.WriteLog(rsErr, "ShowDocumentDetails", "CDocLibrary", "WA_DocLib");
                        return -1;
                    }
                }
                return -1;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                this.WriteLog(string.Format("Show document details (Exception) : " + ex.StackTrace, filePath), "ShowDocumentDetails", "CDocLibrary", "WA_DocLib");
                return -1;
            }
            finally
            {
                ofrm = null;
                oAcad = null;
            }
        }
        /// <summary>
        /// Function to Add Document to Wrench
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="sErr"></param>
        /// <returns></returns>
        public int AddToWrench(string filePath, ref string sErr)
        {
            // Returns 1 only when the add dialog reports success through oTools.DOC_OPERATION.
            // Each refusal (path already on the shared drive, no add permission, dialog not
            // succeeding) shows a message and returns -1. Exceptions are only logged and copied
            // into sErr.
            Document.frmAddDocument ofrmAddDoc = null;
            Document.DocumentTools oDocTools = null;
            sErr = string.Empty;
            string sMessage = string.Empty;
            try
            {
                if (!InitialiseTools(ref sErr))
                {
                    MessageBox.Show(sErr, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return -1;
                }
                // The duplicate check asks whether the path lies on the shared drive, and a true
                // result is treated as the file already being in Wrench.
                if (oCnnetion.IsLogIn(ref sErr))
                {
                    //Check whether the file is already in wrench or not
                    if (!cAutoCAD.IsFilePathIsInSharedDrvie(ref filePath, ref sErr))
                    {
                        Shared.Enumerators.AddFileType iAddFileType = Shared.Enumerators.AddFileType.ADDFILE;
                        oDocTools = new Document.DocumentTools(ref oTools);
                        // The permission check must return exactly 1, and it uses the login name
                        // held by oTools.
                        if (oDocTools.CheckCurrentUserHaveaddpermissionInanyOfGenealogy(oTools.LoginName
                            .ToString(), false, ref sErr) == 1)
                        {
                            ofrmAddDoc = new Document.frmAddDocument(ref oTools, filePath, iAddFileType);
                            // ShowDialog blocks until the form closes, so DOC_OPERATION is read
                            // only after the dialog has finished.
                            ofrmAddDoc.ShowDialog();
                            if (oTools.DOC_OPERATION == "SUCCESS")
                            {
                                return 1;
                            }
                            else
                            {
                                MessageBox.Show("Failed to add the document.", oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                                return -1;
                            }
                        }
                        else
                        {
                            MessageBox.Show("You do not have enough permission to add the document to the selected genealogy.", oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                            return -1;
                        }
                    }
                    else
                    {
                        MessageBox.Show("The file has already been added to Wrench", oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        return -1;
                    }

                }
                return -1;
            }
            catch (Exception ex)
            {
                this.WriteLog(ex.Message, "AddToWrench", "CDocLibrary", "WA_DocLib");
                sErr = ex.Message;
                return -1;
            }
            finally
            {
                ofrmAddDoc = null;
                oDocTools = null;
            }
        }
        
        /// <summary>
        /// Function to Check Out
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="userName"></param>
        /// <param name="isCheckoutOriginal"></param>
        /// <param name="rsErr"></param>
        /// <returns></returns>
        public int Checkout(string filePath, string userName, int isCheckoutOriginal, ref string rsErr)
        {
            // Returns 1 when DocumentTools.Checkout succeeds and -1 otherwise. The path check runs
            // before initialisation, so an empty path reaches the catch block like any other
            // failure and is shown there.
            rsErr = string.Empty;
            DataSet oDs = new DataSet();
            DataSet oDsPath = new DataSet();
            int idoc_id = -1;
            int retVal = -1;
            Document.DocumentTools oDocTools = null;
            try
            {
                if (string.IsNullOrWhiteSpace(filePath))
                {
                    throw new Exception("File path is empty");
                }

                this.WriteLog("*************************Check out***************************", "Checkout", "CDocLibrary", "WA_DocLib");
                this.WriteLog("Check out - Login name is " + userName, "Checkout", "CDocLibrary", "WA_DocLib");
                if (!InitialiseTools(ref rsErr))
                {
                    MessageBox.Show(rsErr, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return -1;
                }
                // oAcad is created before the login check and is cleared in the finally block
                // either way.
                oAcad = new cAutoCAD(ref oTools);
                if (oCnnetion.IsLogIn(ref rsErr))
                {                //checkoutpath stores the checked out path
                                 //if isCheckoutOriginal   is 0 then the checkout wont happen in same folder which is not checked
                    if (isCheckoutOriginal.Equals(1))
                    {
                        // Only a value of exactly 1 checks the file out to its own location; 0 or
                        // any other value clears checkoutPath and sets CheckoutToOriginal to 0.
                        // Both settings are placed on oTools before DocumentTools is created with
                        // it.
                        oTools.checkoutPath = filePath;
                        oTools.CheckoutToOriginal = 1;
                    }
                    else
                    {
                        oTools.checkoutPath = string.Empty;
                        oTools.CheckoutToOriginal = 0;
                    }
                    //get idoc_id based on the path
                    oAcad.GetDocInfoFromFilePath(ref filePath, ref oDsPath, ref rsErr);
                    this.WriteLog(string.Format("Check out - Finished the method of fetching the document details based on the file path ({0})", filePath), "Checkout", "CDocLibrary", "WA_DocLib");
                    if (oDsPath != null && oDsPath.Tables.Count > 0 && oDsPath.Tables[0].Rows.Count > 0)
                    {
                        int.TryParse(oDsPath.Tables[0].Rows[0]["IDOC_ID"].ToString(), out idoc_id);
                        oDocTools = new Document.DocumentTools(ref oTools);
                        this.WriteLog("Check out - Finished object creation of document tools. IDOC_ID- " + idoc_id, "Checkout", "CDocLibrary", "WA_DocLib");
                        //Check out process
                        retVal = oDocTools.Checkout(idoc_id, ref oDs, ref rsErr);
                        // A result below 1 becomes an exception carrying rsErr, so the catch block
                        // logs and reports it in one place.
                        if (retVal < 1)
                            throw new Exception(rsErr);
                        else
                            return 1;
                    }
                    else
                    {
                        // A path that matches no document is logged and returns -1 without a
                        // message box.
                        rsErr = string.Format("Failed to read the document details of the file ({0}).{1}", filePath, rsErr);
                        this.WriteLog(rsErr, "Checkout", "CDocLibrary", "WA_DocLib");
                        return -1;
                    }
                }
                return -1;
            }
            catch (Exception ex)
            {
                this.WriteLog(string.Format("Check out (Exception) : " + ex.StackTrace, filePath), "Checkout", "CDocLibrary", "WA_DocLib");
                // Messages that contain "already checked out", and empty messages, are logged but
                // not shown.
                if (!string.IsNullOrWhiteSpace(ex.Message) && !ex.Message.Contains("already checked out"))
                    MessageBox.Show(ex.Message, ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return -1;
            }
            finally
            {
                oDocTools = null;
                oDs = null;
                oDsPath = null;
                oAcad = null;
            }
        }
        /// <summary>
        /// Function to Check In
        /// </summary>
        /// <param name="sCheckoutPath"></param>
        /// <param name="iKeepFileAsCheckOut"></param>
        /// <param name="eApplication_Name"></param>
        /// <param name="sErr"></param>
        /// <returns></returns>
        public int CheckIn(string sCheckoutPath, int iKeepFileAsCheckOut,
                            CEnumerator.Application_Name eApplication_Name, ref string sErr)
        {
            // Returns 1 when DocumentTools.Checkin succeeds. A failed path lookup or a check-in
            // result below 1 becomes an exception that is only logged, so the method returns -1
            // with the reason in sErr and no message box. Only initialisation failures are shown
            // to the user.
            Document.DocumentTools oDocumentTools = null;
            DataSet oDs = new DataSet();
            DataSet oDsPath = new DataSet();
            sErr = string.Empty;
            int iDocId = -1;
            int iRetVal = -1;
            try
            {
                if (!InitialiseTools(ref sErr))
                {
                    MessageBox.Show(sErr, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return -1;
                }
                oAcad = new cAutoCAD(ref oTools);
                if (oCnnetion.IsLogIn(ref sErr))
                {
                    // Maps the application to a quoted list of upper-case extensions; for example,
                    // MSExcel gives "'.XLS' ,'.XLSX'". Any other application value keeps the
                    // previous value.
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
                    //this function is avaliable in Document Tools class
                    oDocumentTools = new Document.DocumentTools(ref oTools);
                    //get idoc_id based on the path
                    oAcad.GetDocInfoFromFilePath(ref sCheckoutPath, ref oDsPath, ref sErr);
                    if (oDsPath != null && oDsPath.Tables.Count > 0 && oDsPath.Tables[0].Rows.Count > 0)
                    {
                        int.TryParse(oDsPath.Tables[0].Rows[0]["IDOC_ID"].ToString(), out iDocId);
                        this.WriteLog("Finished fetching details of the checkout file. Path :" + sCheckoutPath + " IDOCID- " + iDocId, "CheckIn", "CDocLibrary", "WA_DocLib");
                        //Check in process
                        iRetVal = oDocumentTools.Checkin(iDocId, ref oDs, ref sErr);
                        if (iRetVal < 1)
                            throw new Exception(sErr);
                        else
                            return 1;
                    }
                    else
                    {
                        // Any error text from the path lookup is appended after the guidance.
                        sErr = string.Format("Failed to retrieve the details of the current file ({0}). Please try from Wrench Client. {1} ", sCheckoutPath, sErr);
                        throw new Exception(sErr);
                    }
                }
                return -1;
            }
            catch (Exception ex)
            {
                this.WriteLog(ex.Message, "CheckIn", "CDocLibrary", "WA_DocLib");
                return -1;
            }
            finally
            {
                oDocumentTools = null;
                oAcad = null;
            }
        }

        /// <summary>
        /// Function to get icon path
        /// </summary>
        /// <returns></returns>
        public string GetIconPath()
        {
            // Unlike the document operations, this throws when initialisation fails, using the
            // error text as the message. It returns the overlay icon path under the shared drive's
            // TEMP folder and throws if that file does not exist.
            DataSet oDs = new DataSet();
            string[] ssql = new string[1];
            string sErr = string.Empty;
            string sDrivePath = string.Empty;
            string sSharePath = string.Empty;

            if (!InitialiseTools(ref sErr))
            {
                throw new Exception(string.Format(sErr));
            }

            sDrivePath = oTools.GetSharedDrivePath();
            sSharePath = Path.Combine(sDrivePath, "TEMP", "overlay.ico");
            if (!File.Exists(sSharePath))
                throw new Exception(string.Format("Icon file does not exists in the path ({0})", sSharePath));
            return sSharePath;
        }
        /// <summary>
        /// return the XMl path set in the Shared Dreive
        /// </summary>
        /// <returns></returns>
        public string GetOverlayXMLPath()
        {
            // Builds the Checkout.xml path under the shared drive's TEMP folder without checking
            // that the file exists. Initialisation failure throws, as in GetIconPath.
            string sErr = string.Empty;
            string sDrivePath = string.Empty;

            if (!InitialiseTools(ref sErr))
            {
                throw new Exception(string.Format(sErr));
            }
            sDrivePath = oTools.GetSharedDrivePath();
            return Path.Combine(sDrivePath, "TEMP", "Checkout.xml");
        }

        #endregion
    }
}
