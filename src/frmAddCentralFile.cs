/*
 * Collects the details of one Revit document and records it in the document library tables when
 * the user confirms. On load, the advanced panel is collapsed, the file name is prefilled from the
 * local Revit path, the metadata DataSet is built and a revision series is bound. The genealogy
 * and project pickers set iSelectedGenId and orderID, which drive the custom characteristic
 * lookup, the shared save path and the revision series. On OK, the form checks the required
 * fields, GetFileDetails appends a metadata row and copies values into fields, and
 * ValidateDocumentMetaData checks the name, optionally uploads to the vault and inserts
 * FILE_INDEX, DOC_INFO and custom rows. The caller sets RevitDocumentType before showing the form
 * and afterwards reads iDocID, iFileId, filePath, oDsDocMetaData and bWrenchDoc.
 */
using System;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Nucleus_GateWay;
using Document;
using FileManager;
using Search;
using System.Data.SqlClient;
using CustomProperties;
using WrenchDrive;

namespace GarraVo
{
    public partial class frmAddCentralFile : Form
    {
        /// <summary>
        /// Builds the controls only; the Tools object, drive letter and local Revit path keep their
        /// field defaults.
        /// </summary>
        public frmAddCentralFile()
        {
            InitializeComponent();
        }
        /// <summary>
        /// IDOC_ID of the DOC_INFO row, taken from NEXT_DOC_ID in ValidateDocumentMetaData; it
        /// stays 0 when the form closes without saving.
        /// </summary>
        public int iDocID=0;
        /// <summary>
        /// Receives the FILE_ID from the finally block of ValidateDocumentMetaData, so it is
        /// written even on failure: -1 if no id was allocated, otherwise the allocated id.
        /// </summary>
        public int iFileId=0;
        /// <summary>
        /// Created on Load by CreateDataSet; each OK press that passes the empty-field checks
        /// appends one row, even if later validation fails.
        /// </summary>
        public DataSet oDsDocMetaData = null;
        /// <summary>
        /// Shared Tools object passed in by ref; every query, insert, id allocation and error log
        /// in this form goes through it.
        /// </summary>
        Shared.Tools oTools = null;
        /// <summary>
        /// Set from the save path text in GetFileDetails; its file name part is what the duplicate
        /// check searches for in FILE_INDEX.
        /// </summary>
        public string filePath = string.Empty;
        /// <summary>
        /// Set only by the constructor that takes a connection object, and only when that object is
        /// non-null; it is handed to cRevitServer for the name check and upload.
        /// </summary>
        cWrenchConnection oCnnetion = null;
        /// <summary>
        /// Set to true in FormClosing, so it is true after any close, whether by OK, Cancel or the
        /// window's close box.
        /// </summary>
        public bool bWrenchDoc = false;
        private string projectID = string.Empty;
        /// <summary>
        /// Genealogy key, -1 until a genealogy is picked; it is used as GENO_KEY, as OBJ_TYPE_ID in
        /// the custom characteristic queries and in the static path lookup.
        /// </summary>
        private int iSelectedGenId = -1;
        /// <summary>
        /// ORDER_ID of the chosen project, -1 until the project dialog sets it.
        /// </summary>
        private int orderID = -1;
        private string sSheetNo = string.Empty;
        private string driveLetter = string.Empty;
        private string RevitLocalPath = string.Empty;
        /// <summary>
        /// Parsed from the controls in GetFileDetails; TryParse leaves 0 for text that is not a
        /// whole number.
        /// </summary>
        private int iSheetSize = 0;
        private int iRevisionNumber = 0;
        /// <summary>
        /// Number of sheets as parsed in GetFileDetails; this value, not the text box, is written
        /// to DOC_INFO.NO_OF_SHEETS.
        /// </summary>
        private int iNoOfSheets = 0;
        /// <summary>
        /// Chooses IS_REVIT_CENTRALFILE 1 or 0 in the FILE_INDEX insert and enables the Revit
        /// server name check for .RVT documents.
        /// </summary>
        private bool bCentralFile = false;
        /// <summary>
        /// The local Revit path prefills the file name on Load and is the source file UploadFile
        /// sends for .RVT documents.
        /// </summary>
        public frmAddCentralFile(bool centralFile, string vdriveLetter, ref Shared.Tools rTools, string RevitLocal)
        {
            InitializeComponent();
            oTools = rTools;
            bCentralFile = centralFile;
            driveLetter = vdriveLetter;
            RevitLocalPath = RevitLocal;
        }

        /// <summary>
        /// The connection object is cast to cWrenchConnection, so a non-null object of any other
        /// type throws InvalidCastException here.
        /// </summary>
        public frmAddCentralFile(bool centralFile, string vdriveLetter, ref Shared.Tools rTools, string RevitLocal,object ConnectionObject)
        {
            InitializeComponent();
            oTools = rTools;
            bCentralFile = centralFile;
            driveLetter = vdriveLetter;
            RevitLocalPath = RevitLocal;
            if (ConnectionObject != null)
                oCnnetion = (cWrenchConnection)ConnectionObject;
        }

        /// <summary>
        /// Without a local path RevitLocalPath stays empty, so Load leaves the file name blank.
        /// </summary>
        public frmAddCentralFile(bool centralFile, string vdriveLetter, ref Shared.Tools rTools)
        {
            InitializeComponent();
            oTools = rTools;
            bCentralFile = centralFile;
            driveLetter = vdriveLetter;
        }
        #region Events
        //To save the data in the documentlibrary tables
        private void btnOk_Click(object sender, EventArgs e)
        {
            string sErr = string.Empty;
            try
            {
                // Checks run in this order and the first empty field decides the message; on any
                // failure the catch shows it and the form stays open.
                if (string.IsNullOrWhiteSpace(txtDocNo.Text))
                    throw new Exception("Document number cannot be empty");
                if (string.IsNullOrWhiteSpace(txtGenealogy.Text))
                    throw new Exception("Document genealogy cannot be empty");
                if (string.IsNullOrWhiteSpace(txtFileName.Text))
                    throw new Exception("File name cannot be empty");
                if (string.IsNullOrWhiteSpace(txtNoOfSheets.Text))
                    throw new Exception("Number of sheets cannot be empty");
                if (string.IsNullOrWhiteSpace(txtSheetNo.Text))
                    throw new Exception("Sheet number cannot be empty");
                // Must run before validation: it sets filePath and iNoOfSheets, which
                // ValidateDocumentMetaData reads.
                if (GetFileDetails(ref oDsDocMetaData, ref filePath, ref sErr) < 1)
                    throw new Exception(sErr);
                // Anything below 1 counts as failure, so the final ExecuteSQL result must be at
                // least 1 for the form to close.
                if (ValidateDocumentMetaData(ref iFileId, ref sErr) < 1)
                    throw new Exception(sErr);

                // Reached only when both steps succeed; FormClosing then sets bWrenchDoc.
                this.Close();
            }
            catch (Exception ex) 
            {
                try
                {
                    // A failure while logging is swallowed so the warning box is still shown.
                    oTools.ErrorLog(ex.ToString(), ex.Message, "btnOk_Click", this.Name, "WA_DocLib");
                }
                catch { }
                // An exception built from an empty error text gets only the log entry, with no
                // message box.
                if (!string.IsNullOrWhiteSpace(ex.Message))
                    MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            try
            {
                // Closing from here also raises FormClosing, which sets bWrenchDoc to true; iDocID
                // stays 0.
                this.Close();
            }
            catch (Exception ex)
            {
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "btnCancel_Click", this.Name, "WA_DocLib");
                }
                catch { }
                MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }
        //To select the genealogy
        private void btnGenealogy_Click(object sender, EventArgs e)
        {
            string sErr = string.Empty;
            DataTable dtTable = new DataTable();
            string sReturn = string.Empty;
            CommomSearch objCom = null;
            try
            {
                // The current genealogy key is passed by ref; the chosen text and key are read
                // back from sGeno and iGenoKey after the dialog closes.
                frmDocGenealogy obFrmdoc = new frmDocGenealogy(ref oTools, ref iSelectedGenId);
                obFrmdoc.ShowDialog();
                // An empty sGeno, for instance from a dialog closed without a choice, keeps the
                // previous genealogy and its dependent values.
                if (obFrmdoc.sGeno.Length > 0)
                {
                    txtGenealogy.Text = obFrmdoc.sGeno;
                    iSelectedGenId = obFrmdoc.iGenoKey;

                    // The custom characteristic is refreshed first because it resets
                    // sCustFieldName and the custom value; the revision series then uses the
                    // current orderID, -1 if no project has been picked.
                    GetCustomCharDetails();
                    FillRevisionSeries(orderID, iSelectedGenId, ref sReturn);
                } 
            }

            catch (Exception ex)
            {
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "btnGenealogy_Click", this.Name, "WA_DocLib");
                }
                catch { }
                MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            finally
            {
                objCom = null;
                dtTable = null;
            
            }
        }
        //To get the document details with the file details
        private int GetFileDetails(ref DataSet oDsFiles, ref string filePath,ref string sErr)
        {
            string sql = string.Empty;
            string docId = string.Empty;
            string Return = string.Empty;
            try
            {
                // Tables[0] exists only after CreateDataSet has run on Load; otherwise the
                // exception is caught and -1 returned with its message.
                DataRow drFiles = oDsFiles.Tables[0].NewRow();
                drFiles["ORIGINAL_F_NAME"] = txtFileName.Text.Trim();
                drFiles["ORDER_ID"] = orderID;
                drFiles["ORDER_NO"] = txtOrderNo.Text.Trim();
                drFiles["GENO_KEY"] = iSelectedGenId;
                drFiles["DOC_NO"] = txtDocNo.Text.Trim();
                drFiles["DOC_DESCRIPTION"] = txtDocDescription.Text.Trim();
                drFiles["FILE_PATH"] = txtSavePath.Text.Trim();
                drFiles["SHEET_NO"] = txtSheetNo.Text;
                // With no sheet size selected, SHEET_SIZE stays DBNull in the row.
                if (cmbSheetSize.SelectedIndex != -1)
                    drFiles["SHEET_SIZE"] = cmbSheetSize.SelectedItem.ToString();
                // NO_OF_SHEETS is an int column, so the DataRow converts the text: "2" is stored
                // as 2, while "two" throws, and the catch returns -1 with that message.
                drFiles["NO_OF_SHEETS"] = txtNoOfSheets.Text;

                // The row is added before the fields below are parsed, so it stays in the table
                // even if a later step throws.
                oDsFiles.Tables[0].Rows.Add(drFiles);
                sSheetNo =txtSheetNo.Text.Trim();
                // TryParse leaves the target at 0 when the text is not a number.
                int.TryParse(cmbSheetSize.SelectedItem.ToString(), out iSheetSize);
                int.TryParse(cmbRevSeries.SelectedItem.ToString(), out iRevisionNumber);
                int.TryParse(txtNoOfSheets.Text, out iNoOfSheets);
                // The ref parameter has the same name as the field; btnOk passes the field itself,
                // so this assignment updates it.
                filePath = txtSavePath.Text.Trim();
                return 1;
            }
            catch (Exception _exp) 
            {
                sErr = _exp.Message;
                try
                {
                    oTools.ErrorLog(_exp.ToString(), _exp.Message, "GetFileDetails", this.Name, "WA_DocLib");
                }
                catch { }
                return -1;
            }
        }
        //create Datset
        private void CreateDataSet(ref System.Data.DataSet oDsDocMetaData)
        {
            // Replaces any existing DataSet with a single schema-only table; ORDER_ID, GENO_KEY
            // and NO_OF_SHEETS are typed int, and the rest are strings.
            oDsDocMetaData = new DataSet();
            oDsDocMetaData.Tables.Add(new DataTable());
            oDsDocMetaData.Tables[0].Columns.Add("ORIGINAL_F_NAME", typeof(string));
            oDsDocMetaData.Tables[0].Columns.Add("ORDER_ID", typeof(int));
            oDsDocMetaData.Tables[0].Columns.Add("ORDER_NO", typeof(string));
            oDsDocMetaData.Tables[0].Columns.Add("GENO_KEY", typeof(int));
            oDsDocMetaData.Tables[0].Columns.Add("DOC_NO", typeof(string));
            oDsDocMetaData.Tables[0].Columns.Add("DOC_DESCRIPTION", typeof(string));
            oDsDocMetaData.Tables[0].Columns.Add("SHEET_NO", typeof(string));
            oDsDocMetaData.Tables[0].Columns.Add("SHEET_SIZE", typeof(string));
            oDsDocMetaData.Tables[0].Columns.Add("NO_OF_SHEETS", typeof(int));
            oDsDocMetaData.Tables[0].Columns.Add("FILE_PATH", typeof(string));
            
            oDsDocMetaData.AcceptChanges();
        }
         
        //to select the project from lov
        private void btnProject_Click(object sender, EventArgs e)
        {
            string sError = string.Empty;
            DataSet oDs = new DataSet();
            string sReturn = string.Empty;
            CommomSearch objCom = null;
            try
            {
                
                frmSelectProject obFrm = new frmSelectProject(ref oTools);
                // ProjectNo and iOrderID are read after the dialog closes, whatever the result,
                // and overwrite the current project.
                obFrm.ShowDialog();
                
                txtOrderNo.Text = obFrm.ProjectNo;
                orderID = obFrm.iOrderID;
                // The area code is always 0 here, and the genealogy key is -1 when no genealogy
                // has been picked yet, so the static path query then finds rows for key -1 only.
                txtSavePath.Text = GetSharedPathDetails(orderID, 0, iSelectedGenId, ref sReturn);
                // An empty path from the lookup is replaced by a fixed display text, so the save
                // path box is never left blank after a project is picked.
                if ((txtSavePath.Text != null) && (string.IsNullOrWhiteSpace(txtSavePath.Text)))
                {
                    txtSavePath.Text = "Revit Servr";
                }
                // The revision series is refilled because the project's own series takes
                // precedence over the genealogy's.
                FillRevisionSeries(orderID, iSelectedGenId, ref sReturn);

            }

            catch (Exception ex)
            {
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "btnProject_Click", this.Name, "WA_DocLib");
                }
                catch { }
                MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            finally
            {
                objCom = null;
                oDs = null;
              
            }
        }
        //the form load 
        private void frmAddCentralFile_Load(object sender, EventArgs e)
        {
            string sErr = string.Empty;
            try
            {
                // Starts in the compact layout of 436 by 325 with the buttons at y 255, the same
                // values the link handler uses when it collapses the panel.
                splitContainer1.Panel2Collapsed = true;
                this.Width = 436;
                this.Height = 325;
                btnOk.Location = new System.Drawing.Point(250, 255);
                btnCancel.Location = new System.Drawing.Point(330, 255);
                // For example, a local path "C:\Models\Tower.rvt" prefills the file name "Tower".
                if(!string.IsNullOrWhiteSpace(RevitLocalPath))
                    txtFileName.Text = System.IO.Path.GetFileNameWithoutExtension(RevitLocalPath);
                // Selects the first size, "1", so GetFileDetails has an item to read.
                cmbSheetSize.SelectedIndex = 0;
                // Must run before OK, since GetFileDetails appends to Tables[0] of this DataSet.
                CreateDataSet(ref oDsDocMetaData);

                // With order -1 the ORDER_MASTER query matches no row unless one has that id, and
                // genealogy -1 skips the genealogy lookup, so the default series is normally
                // bound.
                FillRevisionSeries(-1,-1,ref sErr);

            }
            catch (Exception ex)
            {
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "frmAddCentralFile_Load", this.Name, "WA_DocLib");
                }
                catch { }
                MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        //to validate the document metadata before adding the file to revit server
        private int ValidateDocumentMetaData(ref int iFileID, ref string sErr)
        {
            // Two slots are passed to every ExecuteSQL call; slot 1 stays null unless a second
            // statement is needed.
            string[] sSql = new string[2];
            string[] strOutput = new string[2];
            int iReturn = -1;
            DataSet dsDocCount = new DataSet();
            int iCount = -1;
            int iNewFileID = -1;
            string dRevDate = string.Empty;
            try
            {
                try
                {
                    // Uses the date from GetDate and formats it as "yyyy/MM/dd HH:mm"; if the call
                    // fails or throws, the local DateTime.Now.ToString() in the current culture's
                    // format is used instead.
                    iReturn = oTools.GetDate(ref dRevDate, ref sErr);
                    if (iReturn != 1)
                    {
                        dRevDate = DateTime.Now.ToString();
                    }
                    else
                    {
                        dRevDate = Convert.ToDateTime(dRevDate).ToString("yyyy/MM/dd HH:mm");
                    }
                }
                catch
                {
                    dRevDate = DateTime.Now.ToString();
                }

                sSql[0] = string.Format("*,SELECT COUNT(FILE_ID)  AS DOCCOUNT FROM FILE_INDEX WHERE ORIGINAL_F_NAME = N'{0}' ", oTools.CompileSQL(System.IO.Path.GetFileName(filePath)));

                iReturn = oTools.GetData(oTools.Native, sSql, ref dsDocCount, ref sErr);

                // With no row returned, iCount stays -1 and the file counts as new.
                if (dsDocCount != null && dsDocCount.Tables.Count > 0 && dsDocCount.Tables[0].Rows.Count > 0)
                    int.TryParse(dsDocCount.Tables[0].Rows[0]["DOCCOUNT"].ToString(), out iCount);
                // A central model kept in the vault is recorded under its vault name (FILE_ID_NAME.RVT); its own name is its Revit server path.
                if (bCentralFile && RevitDocumentType == 0 && new cRevitServer { ToolsObject = oTools, ConnectionObject = oCnnetion }.GetRevitFileInforForRSN(txtFileName.Text.ToUpper().Trim() + ".RVT", ref sErr) == CEnumerator.ReturnCode.Success)
                    iCount = 1;

                // On a duplicate nothing is inserted; -1 is returned with this message, which
                // btnOk shows.
                if (iCount > 0)
                {

                    sErr = "The file name already exists";
                    iReturn = -1;
                }
                else
                {
                    // A copy is converted so filePath keeps the drive-letter form; if the
                    // conversion fails, this method returns -1 at once, and the finally block
                    // still copies the file id out.
                    string sFilePathSave = filePath;
                    FileManager.FileManager oFileManager = new FileManager.FileManager(ref oTools);
                    if (oFileManager.replaceDriveLetterWithSharedPath(ref sFilePathSave, ref sErr) < 0)
                        return -1;
                    
                    // The new FILE_ID is allocated before any upload or insert and is used for the
                    // vault file name, FILE_INDEX and DOC_INFO.FILE_ID.
                    if (oTools.GetNextID("NEXT_FILE_ID", "CONFIG_DOC", ref iNewFileID, ref sErr) < 1)
                        throw new System.Exception(sErr);

                    #region Vault_Server Ting

                    //To add the revit meta data in the revitfile meta data table
                    if (RevitDocumentType == 0)
                    {
                        string[] sSQl = new string[1];
                        string sServerPath = string.Empty;
                        string sFileURL = string.Empty;
                        string sVaultFileName = string.Empty;
                        string sFileName1 = string.Empty;
                        int iEncrypted = -1;
                        DataSet dsPath = new DataSet();
                        // Looks up the vault folder of the current server; without a row, no
                        // upload happens and sServerPath stays empty.
                        sSQl[0] = "*,SELECT SERVER_VAULT_PATH FROM SERVER_MST WHERE SERVER_ID=" +oTools.ServerID;
                        iReturn = oTools.GetData(oTools.Native, sSQl, ref dsPath, ref sErr);
                        if (iReturn == 1 && dsPath != null && dsPath.Tables != null && dsPath.Tables.Count > 0 && dsPath.Tables[0].Rows.Count > 0)
                        {
                            sServerPath = dsPath.Tables[0].Rows[0]["SERVER_VAULT_PATH"].ToString();
                            // For example, id 120 and file name "tower" give "120_TOWER.RVT",
                            // stored under the vault folder as "...\120_TOWER.RVT".
                            sVaultFileName = iNewFileID + "_" + txtFileName.Text.ToUpper().Trim() + ".RVT";
                            sServerPath = sServerPath + "\\" + sVaultFileName;
                            // The upper-cased name with .RVT, for example "TOWER.RVT", is what
                            // REVIT_SERVER_FILES records as the Revit server path.
                            sFileName1 = txtFileName.Text.ToUpper().Trim() + ".RVT";
                            //Add the document to revit server
                            cFileManager oNucl = new cFileManager(ref oTools);
                            cRevitServer oRev = new cRevitServer();
                            oRev.ToolsObject = oTools;
                            oRev.ConnectionObject = oCnnetion;
                            // A result below 1 aborts with sErr before any insert. On success
                            // sFileURL carries a path whose file name is looked up in the temp
                            // folder and copied to the vault; when it is empty nothing is copied.
                            if (oRev.UploadFile(RevitLocalPath, ref sFileURL, ref iEncrypted, ref sErr, -1, null) < 1)
                            {
                                throw new System.Exception(sErr);
                            }
                            //Copy it to the server vault path
                            if (!string.IsNullOrWhiteSpace(sFileURL))
                            {
                                // The uploaded file is taken from the temp folder under the URL's
                                // file name and copied to the vault path built above.
                                string sPathFile = System.IO.Path.Combine(oNucl.GetTempFilePath(ref sErr), System.IO.Path.GetFileName(sFileURL));                                   
                                iReturn = oNucl.CopyFile(sPathFile, sServerPath, ref sErr);
                                if (iReturn < 1)
                                    throw new System.Exception(sErr);
                            }
                        }
                        
                        // Non-central models are recorded at their shared path with
                        // IS_REVIT_CENTRALFILE 0; the trailing literals 1, 1 and 2 are the same in
                        // all four FILE_INDEX insert shapes.
                        if (bCentralFile.Equals(false))
                        {
                            sSql[0] = string.Format(@"INSERT INTO FILE_INDEX(FILE_ID,VAULT_PATH,SERVER_ID,IS_ENCRYPTED,PDF_CREATION_STATUS,LOGIN_NAME,
                                        IS_REVIT_CENTRALFILE,FILE_TYPE,ORIGINAL_F_NAME,DOC_TYPE,VAULT_TYPE,UPLOAD_STATUS) 
                                        VALUES({0},N'{1}',{2},{3},{4},N'{5}',0,N'{6}',N'{7}',1,1,2)",
                                        iNewFileID, oTools.CompileSQL(sFilePathSave), oTools.ServerID, 0, 0, oTools.CompileSQL(oTools.LoginName), ".RVT", oTools.CompileSQL(System.IO.Path.GetFileName(sFilePathSave)));
                        }
                        else
                        {
                            // A central file placed in the vault records the vault path and vault
                            // name, and also gets a REVIT_SERVER_FILES row in slot 1, executed
                            // with the FILE_INDEX insert.
                            if (!string.IsNullOrWhiteSpace(sServerPath))
                            {
                                sSql[0] = string.Format(@"INSERT INTO FILE_INDEX(FILE_ID,VAULT_PATH,SERVER_ID,IS_ENCRYPTED,PDF_CREATION_STATUS,LOGIN_NAME,
                                            IS_REVIT_CENTRALFILE,FILE_TYPE,ORIGINAL_F_NAME,DOC_TYPE,VAULT_TYPE,UPLOAD_STATUS) 
                                            VALUES({0},N'{1}',{2},{3},{4},N'{5}',1,N'{6}',N'{7}',1,1,2)",
                                            iNewFileID, oTools.CompileSQL(sServerPath), oTools.ServerID, 0, 0, oTools.CompileSQL(oTools.LoginName), ".RVT", oTools.CompileSQL(sVaultFileName));
                                sSql[1] = string.Format(@"INSERT INTO REVIT_SERVER_FILES(FILE_ID,REVIT_SERVER_PATH) VALUES({0},N'{1}')", iNewFileID, oTools.CompileSQL(sFileName1));
                            }
                            else
                            {
                                // A central file with no vault folder row is recorded at its
                                // shared path, as the non-central case is, but with the central
                                // flag set.
                                sSql[0] = string.Format(@"INSERT INTO FILE_INDEX(FILE_ID,VAULT_PATH,SERVER_ID,IS_ENCRYPTED,PDF_CREATION_STATUS,LOGIN_NAME,
                                            IS_REVIT_CENTRALFILE,FILE_TYPE,ORIGINAL_F_NAME,DOC_TYPE,VAULT_TYPE,UPLOAD_STATUS) 
                                            VALUES({0},N'{1}',{2},{3},{4},N'{5}',1,N'{6}',N'{7}',1,1,2)",
                                            iNewFileID, oTools.CompileSQL(sFilePathSave), oTools.ServerID, 0, 0, oTools.CompileSQL(oTools.LoginName), ".RVT", oTools.CompileSQL(System.IO.Path.GetFileName(sFilePathSave)));
                            }
                        }                          
                    }
                    else if (RevitDocumentType == 1)
                    {
                        // Family (.RFA) documents are never uploaded here; only the FILE_INDEX row
                        // is written, with the central flag taken from bCentralFile.
                        if (bCentralFile.Equals(false))
                        {
                            sSql[0] = string.Format(@"INSERT INTO FILE_INDEX(FILE_ID,VAULT_PATH,SERVER_ID,IS_ENCRYPTED,PDF_CREATION_STATUS,LOGIN_NAME,
                                        IS_REVIT_CENTRALFILE,FILE_TYPE,ORIGINAL_F_NAME,DOC_TYPE,VAULT_TYPE,UPLOAD_STATUS) 
                                        VALUES({0},N'{1}',{2},{3},{4},N'{5}',0,N'{6}',N'{7}',1,1,2)",
                                        iNewFileID, oTools.CompileSQL(sFilePathSave), oTools.ServerID, 0, 0, oTools.CompileSQL(oTools.LoginName), ".RFA", oTools.CompileSQL(System.IO.Path.GetFileName(sFilePathSave)));
                        }
                        else
                            sSql[0] = string.Format(@"INSERT INTO FILE_INDEX(FILE_ID,VAULT_PATH,SERVER_ID,IS_ENCRYPTED,PDF_CREATION_STATUS,LOGIN_NAME,
                                            IS_REVIT_CENTRALFILE,FILE_TYPE,ORIGINAL_F_NAME,DOC_TYPE,VAULT_TYPE,UPLOAD_STATUS) 
                                            VALUES({0},N'{1}',{2},{3},{4},N'{5}',1,N'{6}',N'{7}',1,1,2)",
                                            iNewFileID, oTools.CompileSQL(sFilePathSave), oTools.ServerID, 0, 0, oTools.CompileSQL(oTools.LoginName), ".RFA", oTools.CompileSQL(System.IO.Path.GetFileName(sFilePathSave)));
                    }
                    #endregion
                    // Runs the FILE_INDEX insert, plus REVIT_SERVER_FILES in the central vault
                    // case; only a negative result aborts.
                    if (oTools.ExecuteSQL(oTools.Native, sSql, ref strOutput, ref sErr) < 0)
                        throw new System.Exception(sErr);
                    // The document id is allocated only after the file row is written.
                    if (oTools.GetNextID("NEXT_DOC_ID", "CONFIG_DOC", ref iDocID, ref sErr) < 1)
                        throw new System.Exception(sErr);
                    string sVersion = string.Empty;
                    int iRev = 0;
                    if (cmbRevSeries.Text != null)
                    {
                        // The displayed external revision, for example "A", becomes REV_NO_VALUE.
                        sVersion = cmbRevSeries.Text;
                        int.TryParse(cmbRevSeries.SelectedValue.ToString(), out iRev);
                    }
                    sSql[0] = null;
                    // INT_REV_NO, VERSION_NO, DOC_STATUS, REV_REQ and FILE_COMPOSITION are written
                    // as 0 and SHEET_SIZE as NULL; the chosen size reaches only the metadata
                    // DataSet. The one date fills both the created and edited columns, and FILE_ID
                    // links to the row inserted above.
                    sSql[0] = string.Format(@"INSERT INTO DOC_INFO (IDOC_ID,INT_REV_NO,DOC_NO,REV_NO_VALUE,VERSION_NO,DOC_DESCRIPTION,SHEET_NO,SHEET_SIZE,NO_OF_SHEETS,
                                          DOC_STATUS,ORDER_ID,SRV_ID,CREATED_BY,CREATED_ON,LAST_EDITED_BY,LAST_EDITED_ON,REV_REQ,FILE_ID,REV_SERIES_ID,GENO_KEY,FILE_COMPOSITION)
                                          VALUES({0},{1},N'{2}',N'{3}',{4},N'{5}',N'{6}',NULL,{7},{8},{9},{10},N'{11}',N'{12}',N'{13}',N'{14}',{15},{16},{17},{18},{19})",
                                          iDocID, 0, oTools.CompileSQL(txtDocNo.Text), oTools.CompileSQL(sVersion), 0, oTools.CompileSQL(txtDocDescription.Text),
                                          oTools.CompileSQL(txtSheetNo.Text), iNoOfSheets, 0, orderID, oTools.LogOnServerID, oTools.CompileSQL(oTools.LoginName), dRevDate, oTools.CompileSQL(oTools.LoginName),
                                          dRevDate, 0, iNewFileID, iRevSeriesId,iSelectedGenId,0);
                   
                    // The custom value goes into the column named by sCustFieldName, keyed by the
                    // new document id with revision 0 and object type 0.
                    if (txtCustomValue.Text.Length > 0)
                    {
                        sSql[1] = string.Format(@"INSERT INTO CUSTOM_DOC_CHAR_DETAILS (OBJECT_ID,OBJECT_REV_NO,OBJECT_TYPE,{0}) VALUES ({1},0,0,N'{2}')", sCustFieldName, iDocID, oTools.CompileSQL(txtCustomValue.Text));
                    }
                    else
                    {
                        sSql[1] = null;
                    }
                    
                    // DOC_INFO and the optional custom row are sent in one ExecuteSQL call.
                    iReturn = oTools.ExecuteSQL(oTools.Native, sSql, ref strOutput, ref sErr);
                    if (iReturn < 0)
                    {
                        // Known database texts become user messages; a DOC_INFO unique key clash
                        // means the document number and sheet number pair already exists.
                        if (sErr.Equals("Violation of UNIQUE KEY constraint 'IX_DOC_INFO'. Cannot insert duplicate key in object 'dbo.DOC_INFO'.The statement has been terminated."))
                            sErr = "A Document with the given Document Number and Sheet Number combination is already existing in Wrench.\r\nSpecify a new Document/Sheet Number.";
                        // Keeps only what follows the first colon: "Value cannot be
                        // null.\nParameter name: sql" becomes " sql".
                        if (sErr.Contains("Value cannot be null.\nParameter name:"))
                            sErr = sErr.Substring(sErr.IndexOf(':') + 1);
                        if (sErr.Contains("Given document number already exists"))
                            sErr = "A Document with the given Document Number and Sheet Number combination is already existing in Wrench.\r\nSpecify a new Document/Sheet Number.";
                        if (sErr.Equals("Object reference not set to an instance of an object."))
                            sErr = "Unable to process the request.\r\nSpecify a new Document/Sheet Number.";
                        throw new Exception(sErr);
                    }
                }

                // Returns -1 for a duplicate name, otherwise the result of the second ExecuteSQL.
                return iReturn;
            }
            catch (Exception Ex)
            {
                sErr = Ex.Message;
                try
                {
                    // The log includes whatever statement slot 0 held when the failure happened.
                    oTools.ErrorLog(Ex.ToString(), Ex.Message + "\r\n Executed Query : " + sSql[0], "ValidateDocumentMetaData", this.Name, "WA_DocLib");
                }
                catch { }
                return -1;
            }
            finally
            {
                // Runs on every exit, including the early return, so the caller always receives
                // the allocated id or -1.
                iFileID = iNewFileID;
                dsDocCount = null;
                sSql = null;
                strOutput = null;
                
            }
        }

        //to create the file path for the document
        private int CreateFilePath(ref string sErr) 
        {
            string sFileName = string.Empty;
            try
            {
                string sTempFilePath = string.Empty;
                string sFilePath = string.Empty;
                string sAppend = txtGenealogy.Text.Trim();
                string[] sMultipleCharacters = { " --> " };
                // A genealogy such as "Civil --> Roads --> Drains" becomes the folder chain
                // "Civil\Roads\Drains".
                string[] sResult = sAppend.Split(sMultipleCharacters, StringSplitOptions.None);
                sAppend = string.Empty;
                sAppend = String.Join(@"\", sResult);
                // The check is a case-insensitive substring test, so a name containing ".RVT"
                // anywhere gets no extension added.
                if (!txtFileName.Text.ToUpper().Contains(".RVT"))
                    sFileName = txtFileName.Text + ".rvt";
                else
                    sFileName = txtFileName.Text;
                if (!string.IsNullOrWhiteSpace(txtOrderNo.Text))
                {
                    // No separator is inserted after the save path, so it must end in one: "V:\"
                    // with project "P100" gives "V:\P100\Civil\Roads\Drains\WIP\Tower.rvt".
                    sFilePath = string.Format(@"{0}{1}\{2}\{3}\{4}", txtSavePath.Text, txtOrderNo.Text, sAppend, "WIP", sFileName);
                    sTempFilePath = string.Format(@"{0}{1}\{2}\{3}", txtSavePath.Text, txtOrderNo.Text, sAppend, "WIP");
                }
                else
                {
                    // Without a project, the folder tree is rooted at "NON PROJECT" under the save
                    // path.
                    sTempFilePath = string.Format(@"{0}NON PROJECT\{1}\{2}", txtSavePath.Text, sAppend, "WIP");
                    sFilePath = string.Format(@"{0}NON PROJECT\{1}\{2}\{3}", txtSavePath.Text, sAppend, "WIP", sFileName);
                }
                // Only the WIP folder is requested; CreateDirectory also creates any missing
                // parent folders.
                if (!System.IO.Directory.Exists(sTempFilePath))
                    System.IO.Directory.CreateDirectory(sTempFilePath);
                // Overwrites the save path box with the full file path, not the folder.
                txtSavePath.Text = sFilePath.Trim();
                return 1;
            }
            catch (Exception exp)
            {
                sErr = exp.Message;
                try
                {
                    oTools.ErrorLog(exp.ToString(), exp.Message, "CreateFilePath", this.Name, "WA_DocLib");
                }
                catch { }
                return -1;
            }
        }
        private void rbnWrench_CheckedChanged(object sender, EventArgs e)
        {
        }

        private void frmAddCentralFile_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Runs on every close, so true means only that the form has closed.
            bWrenchDoc = true;
        }

        private void rbtnLocal_CheckedChanged(object sender, EventArgs e)
        {
        }

        #region ver 37 changes
        //Get the shared path detail from wrench drive staict configuration
        private string GetSharedPathDetails(int projectID, int areaCodeID, int genoKey, ref string sErr)
        {
            // The projectID parameter receives orderID and hides the string field of the same
            // name.
            string[] sSql = new string[1];
            DataSet oDs = new DataSet();
            string sFileName = string.Empty;
            sFileName = txtFileName.Text;

            // Type 0 adds ".rvt" and type 1 adds ".rfa" when the name lacks it; any other type
            // leaves the name unchanged.
            if (RevitDocumentType == 0)
            {
                if (!sFileName.ToUpper().Contains(".RVT"))
                    sFileName = sFileName + ".rvt";
            }
            else if (RevitDocumentType == 1)
            {
                if (!sFileName.ToUpper().Contains(".RFA"))
                {
                    sFileName = sFileName + ".rfa";
                }
            }
            int iReturn = -1;
            if (txtCustomValue.Text.Length > 0)
            {
                // With a custom value, the static path must also match that characteristic field
                // and value; the IF EXISTS guard returns no result set unless PATH_CREATION_TYPE 1
                // is configured, which leads to an empty return.
                sSql[0] = string.Format(@"*,IF EXISTS(SELECT 1 FROM CONFIG_WRENCH_DRIVE WHERE PATH_CREATION_TYPE = 1)
                                        BEGIN    
                                      SELECT WDPS.STATIC_PATH FROM WRENCH_DRIVE_PATH_STATIC WDPS INNER JOIN WRENCH_DRIVE_PATH_STATIC_DET WDPST ON 
                                       WDPS.PATH_ID=WDPST.PATH_ID WHERE WDPS.GENO_KEY={0} AND WDPS.ORDER_ID={1}  AND WDPST.CHAR_FIELD=N'{2}' AND CHAR_VALUE=N'{3}'

                                        END", genoKey, projectID, oTools.CompileSQL(sCustFieldName), oTools.CompileSQL(txtCustomValue.Text));
            }
            else
            {
                // Without a custom value, the first static path for the genealogy and order is
                // used.
                sSql[0] = string.Format(@"*,IF EXISTS(SELECT 1 FROM CONFIG_WRENCH_DRIVE WHERE PATH_CREATION_TYPE = 1)
                                        BEGIN    
                                       select STATIC_PATH from  WRENCH_DRIVE_PATH_STATIC where   geno_key={0} and order_id={1}
                                        END", genoKey, projectID);
            }
            iReturn = oTools.GetData(oTools.Native, sSql, ref oDs, ref sErr);
            if (iReturn > 0 && oDs != null && oDs.Tables.Count > 0 && oDs.Tables[0].Rows.Count > 0)
            {
                string sPath = oDs.Tables[0].Rows[0]["STATIC_PATH"].ToString();
                if ((!string.IsNullOrWhiteSpace(sPath)) && (sPath.Contains("RSN")))
                {
                    sPath = sPath + "/" + sFileName;
                    return oDs.Tables[0].Rows[0]["STATIC_PATH"].ToString() + "/" + sFileName;
                }
                else if (!string.IsNullOrWhiteSpace(sPath))
                {
                    sPath = sPath + "\\" + sFileName;
                    return oDs.Tables[0].Rows[0]["STATIC_PATH"].ToString() + "\\" + sFileName;
                }
                else
                    return sPath;
            }
            else
                return string.Empty;
        }

        //Fill the Revision series
        private int FillRevisionSeries(int iOrderID, int iDOC_GENO_Key, ref string sErr)
        {
            DataSet oDs = new DataSet();
            DataSet oDsRevision = new DataSet();
            int iReturn = -1;
            int iSeriesId = -1;
            int iRevNo = -1;
            sErr = string.Empty;
            string sRevNo = string.Empty;
            string[] sSql = new string[1];
            Document.DocumentTools oDocument = new Document.DocumentTools(ref oTools);
            try
            {
                // Only -2 skips the project lookup; -1 still runs the ORDER_MASTER query.
                if (iOrderID != -2)
                {
                    sSql[0] = "*,SELECT REV_SERIES_ID  FROM ORDER_MASTER WHERE ORDER_ID =" + iOrderID;
                    iReturn = oTools.GetData(oTools.Native, sSql, ref oDs, ref sErr);
                    if (iReturn == 1 && oDs != null && oDs.Tables.Count > 0 && oDs.Tables[0].Rows.Count > 0)
                    {
                        int.TryParse(oDs.Tables[0].Rows[0]["REV_SERIES_ID"].ToString(), out iSeriesId);
                        // The project's series wins when its details have rows; iRevSeriesId is
                        // updated only then.
                        iReturn = oDocument.GetRevisionSeriesDetailsForDocument(iSeriesId, ref oDsRevision, ref sErr);
                        if (iReturn == 1 && oDsRevision != null && oDsRevision.Tables.Count > 0 && oDsRevision.Tables[0].Rows.Count > 0)
                        {
                            sRevNo = oDsRevision.Tables[0].Rows[0]["EXTERNAL_REV_NO"].ToString();
                            int.TryParse(oDsRevision.Tables[0].Rows[0]["INTERNAL_REV_NO"].ToString(), out iRevNo);
                            iRevSeriesId = iSeriesId;
                        }
                    }
                }
                // Falls back to the genealogy's series, and after that to the default series,
                // whenever the previous source produced no rows.
                if (oDsRevision == null || oDsRevision.Tables.Count == 0 || oDsRevision.Tables[0].Rows.Count == 0)
                {
                    if (iDOC_GENO_Key != -1)
                    {
                        // GetGenealogyRevisionSeries also returns the series id through iSeriesId.
                        iReturn = oDocument.GetGenealogyRevisionSeries(iDOC_GENO_Key, ref iSeriesId, ref oDsRevision, ref sErr);
                        if (oDsRevision != null && oDsRevision.Tables.Count > 0 && oDsRevision.Tables[0].Rows.Count > 0)
                        {
                            sRevNo = oDsRevision.Tables[0].Rows[0]["EXTERNAL_REV_NO"].ToString();
                            int.TryParse(oDsRevision.Tables[0].Rows[0]["INTERNAL_REV_NO"].ToString(), out iRevNo);
                            iRevSeriesId = iSeriesId;                            
                        }
                    }                    
                    if (oDsRevision == null || oDsRevision.Tables.Count == 0 || oDsRevision.Tables[0].Rows.Count == 0)
                    {
                        iReturn = oDocument.DefaultRevisionSeries(ref oDsRevision);
                        if (oDsRevision != null && oDsRevision.Tables.Count > 0 && oDsRevision.Tables[0].Rows.Count > 0)
                        {
                            sRevNo = oDsRevision.Tables[0].Rows[0]["EXTERNAL_REV_NO"].ToString();
                            int.TryParse(oDsRevision.Tables[0].Rows[0]["INTERNAL_REV_NO"].ToString(), out iRevNo);
                            // Here iRevSeriesId takes whatever iSeriesId holds after the earlier
                            // lookups, -1 if none of them set it.
                            iRevSeriesId = iSeriesId;
                        }
                    }
                }
                // The combo shows EXTERNAL_REV_NO and exposes INTERNAL_REV_NO as its value.
                cmbRevSeries.ValueMember = "INTERNAL_REV_NO";
                cmbRevSeries.DisplayMember = "EXTERNAL_REV_NO";
                // If all three sources leave no table, this line throws; the catch logs it and
                // returns -1, and the combo keeps its previous items.
                cmbRevSeries.DataSource = oDsRevision.Tables[0].DefaultView;
                cmbRevSeries.SelectedIndex = 0;
                
                return 1;
            }
            catch (Exception _exp)
            {
                sErr = _exp.Message;
                try
                {
                    oTools.ErrorLog(_exp.ToString(), _exp.Message, "FillRevisionSeries", this.Name, "WA_DocLib");
                }
                catch { }
                return -1;
            }
            finally
            {
                // Clearing the local does not affect the binding, which holds the table through
                // its DefaultView.
                oDs = null;
                oDsRevision = null;
                oDocument = null;
           
            }
        }

        #endregion


        #endregion

        private void splitContainer1_Panel1_Paint(object sender, PaintEventArgs e)
        {

        }

        private void splitContainer1_SplitterMoved(object sender, SplitterEventArgs e)
        {
           
        }

        /// <summary>
        /// Bound to the link's plain Click event and empty, so the panel toggles only through the
        /// LinkClicked overload below.
        /// </summary>
        private void lnklblAdvncDetails_LinkClicked(object sender, EventArgs e)
        {
           
        }

        private void lnklblAdvncDetails_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Toggles between 436 by 462 with the buttons at y 389, which shows the sheet and
            // custom fields, and 436 by 325 with the buttons at y 255.
            if (splitContainer1.Panel2Collapsed)
            {
                this.Width = 436;
                this.Height = 462;
                btnOk.Location = new System.Drawing.Point(250, 389);
                btnCancel.Location = new System.Drawing.Point(330, 389);
                splitContainer1.Panel2Collapsed = false;
            }
            else
            {
                btnOk.Location = new System.Drawing.Point(250, 255);
                btnCancel.Location = new System.Drawing.Point(330, 255);
                splitContainer1.Panel2Collapsed = true;
                this.Width = 436;
                this.Height = 325;
            }
        }


        private int ShowCustomCharValues()
        {
            string[] sSql = new string[2];
            string sErr = string.Empty;
            int iReturn = -1;
            int iClassID = -1;
            int iCharID = -1;
            string sFieldName = string.Empty;
            DataSet oDs_Cust = new DataSet();
            bool bwrenchDriveLinked = true;
            DataTable dtOld = new DataTable();
            
            
            try
            {
                // Reads the first characteristic linked to the genealogy's class; without rows,
                // the LOV below opens with class and characteristic ids of -1.
                sSql[0] = string.Format(@"*,SELECT CCM.CHAR_NAME,COT.FIELD_NAME,CCCM.CLASS_ID,CCM.CHAR_ID  FROM CUSTOM_CHAR_MSTR CCM
                                            INNER JOIN CUSTOM_CLASS_CHAR_MSTR CCCM ON CCM.CHAR_ID=CCCM.CHAR_ID  
                                            INNER JOIN CUSTOM_OBJ_TYPE_CLASS_LINK COTCL ON CCCM.CLASS_ID=COTCL.CLASS_ID
                                            INNER JOIN CUSTOM_OBJECT_TYPE_CHAR_LINK COT ON CCM.CHAR_ID = COT.CHAR_ID AND COT.OBJECT_TYPE = COTCL.FIELD_OBJECT_TYPE
                                            WHERE COTCL.OBJ_TYPE_ID={0}", iSelectedGenId);
                // Both statements are sent in one GetData call, but only Tables[0] is read here.
                sSql[1] = string.Format("*,GET_CUSTOM_CHAR_DETAILS {0} ,0,N'{1}'", iSelectedGenId, oTools.CompileSQL(oTools.LoginName));

                iReturn = oTools.GetData(oTools.Native, sSql, ref oDs_Cust, ref sErr);
                if (iReturn > 0 && oDs_Cust != null && oDs_Cust.Tables.Count > 0 && oDs_Cust.Tables[0].Rows.Count > 0)
                {
                    lblCustPropName.Text = oDs_Cust.Tables[0].Rows[0]["CHAR_NAME"].ToString();
                    int.TryParse(oDs_Cust.Tables[0].Rows[0]["CLASS_ID"].ToString(), out iClassID);
                    int.TryParse(oDs_Cust.Tables[0].Rows[0]["CHAR_ID"].ToString(), out iCharID);
                    sCustFieldName = oDs_Cust.Tables[0].Rows[0]["FIELD_NAME"].ToString();
                }
                // Opens the value list with wrench drive linking on and takes only the first
                // LOV_VALUE picked; any exception returns -1 without a log or message.
                CustomProperties.frmSearchLOV opObj = new CustomProperties.frmSearchLOV(ref oTools, iClassID, iCharID, 0, 0, 0, dtOld, false);
                opObj.WrenchDriveEnabled = bwrenchDriveLinked;
                opObj.GenoKey = iSelectedGenId;
                opObj.StartPosition = FormStartPosition.CenterScreen;

                opObj.ShowDialog();
                System.Data.DataSet dsLOV = opObj.coDs;
                if (dsLOV != null)
                {
                    if (dsLOV.Tables.Count > 0 && dsLOV.Tables[0].Rows.Count > 0)
                    {
                        txtCustomValue.Text = dsLOV.Tables[0].Rows[0]["LOV_VALUE"].ToString();
                    }
                }
                return 1;
            }

            catch (Exception)
            {
                return -1;
            }

        }

        private int GetCustomCharDetails()
        {
            string sErr = string.Empty;
            string[] sSql = new string[1];
            int iReturn = -1;
            DataSet ds = new DataSet();
            
            try
            {
                // The field, value and controls of a previously picked genealogy are cleared, so
                // a genealogy without a custom characteristic saves none.
                sCustFieldName = string.Empty;
                txtCustomValue.Text = string.Empty;
                lblCustPropName.Visible = txtCustomValue.Visible = btnCustomValueSelect.Visible = false;
                sSql[0] = string.Format(@"*,SELECT CCM.CHAR_NAME,COT.FIELD_NAME FROM CUSTOM_CHAR_MSTR CCM
                                            INNER JOIN CUSTOM_CLASS_CHAR_MSTR CCCM ON CCM.CHAR_ID=CCCM.CHAR_ID  
                                            INNER JOIN CUSTOM_OBJ_TYPE_CLASS_LINK COTCL ON CCCM.CLASS_ID=COTCL.CLASS_ID
                                            INNER JOIN CUSTOM_OBJECT_TYPE_CHAR_LINK COT ON CCM.CHAR_ID = COT.CHAR_ID AND COT.OBJECT_TYPE = COTCL.FIELD_OBJECT_TYPE
                                            WHERE COTCL.OBJ_TYPE_ID={0}", iSelectedGenId);

                iReturn = oTools.GetData(oTools.Native, sSql, ref ds, ref sErr);
                // Any error text is shown in a box, even when rows were also returned.
                if (sErr.Length > 0)
                {
                    MessageBox.Show(sErr);
                }
                // Only the first characteristic row is used; the three controls sit in the lower
                // panel, which is visible only when the advanced details are expanded.
                if (iReturn > 0 && ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    lblCustPropName.Visible = true;
                    txtCustomValue.Visible = true;
                    btnCustomValueSelect.Visible = true;
                    sCustFieldName = ds.Tables[0].Rows[0]["FIELD_NAME"].ToString();
                    lblCustPropName.Text = ds.Tables[0].Rows[0]["CHAR_NAME"].ToString();
                 }
                return 1;
            }

            catch (Exception)
            {
                return -1;
            }

        }
        /// <summary>
        /// Revision series written to DOC_INFO.REV_SERIES_ID, set by FillRevisionSeries; it starts
        /// at 0.
        /// </summary>
        public int iRevSeriesId=0;
        /// <summary>
        /// Set by the caller: 0 handles .rvt files with the vault upload and Revit server check, 1
        /// handles .rfa files, and any other value adds no extension and builds no FILE_INDEX
        /// insert.
        /// </summary>
        public int RevitDocumentType = -1;
        /// <summary>
        /// Column name of the genealogy's custom characteristic; it names the column in the
        /// CUSTOM_DOC_CHAR_DETAILS insert, filters the static path query and picks the row in
        /// ShowLovValues.
        /// </summary>
        private string sCustFieldName = string.Empty;

        /// <summary>
        /// Checks whether wrench drive is configured for the selected genealogy
        /// </summary>
        /// <param name="iGenoKey"></param>
        /// <param name="iDynamicCount">Will hold count of configured selection in dynamic wrench drive setup</param>
        /// <param name="iStaticCount">Will hold count of configured selection in static wrench drive setup</param>
        /// <param name="sErr"></param>
        /// <returns></returns>
        public int CheckWrenchDriveConfigured(int iGenoKey, out int iDynamicCount, out int iStaticCount, ref string sErr)
        {
            // Both counts are -1 and the result is -1 unless wrench drive integration is on; when
            // it is on, the result is 1 whenever the inner call does not throw, whatever it
            // returned.
            int iReturn = -1;
            iDynamicCount = -1;
            iStaticCount = -1;

            try
            {
                //dll holding wrench drive functionality
                if (oTools.IntegrateWrenchDrive == 1)
                {
                    WrenchDrive.WrenchDrive objWrenchDrive = new WrenchDrive.WrenchDrive(ref oTools);
                    iReturn = objWrenchDrive.CheckWrenchDriveConfigured(iGenoKey,  ref iDynamicCount, ref iStaticCount, ref sErr);
                    iReturn = 1;
                }
            }
            catch (ApplicationException ex)
            {
                // ApplicationException yields 0 and any other exception -1, with its message
                // placed in sErr.
                iReturn = 0;
                sErr = ex.Message;
            }
            catch (Exception ex)
            {
                iReturn = -1;
                sErr = ex.Message;
            }
            return iReturn;
        }
        /// <summary>
        /// Launches LOV for custom properties linked to to category attached to the the selected genealogy
        /// </summary>
        private void ShowLovValues()
        {
            int iClass_Id = -1;
            int iChar_Id = -1;
            string sCharValue = string.Empty;
            string sOldCharVal = string.Empty;
            System.Data.DataRow[] drChar = null;
            System.Data.DataTable LovData = new System.Data.DataTable();
            CustomProperties.Custom objLov = null;
            string sErr = string.Empty;
            System.Data.DataRow[] dr1 = null;
            int iReturn = -1;
            //If wrench drive configured then by default it will remain checked
            bool bwrenchDriveLinked = false;
            int iDynaCount;
            int iStc;


            System.Data.DataSet dsLovData = new DataSet();
            string[] sSQl = new string[2];
            try
            {
                // Fetches the characteristic details for the current genealogy and user; the row
                // for the current field supplies class id, characteristic id and current value.
                sSQl[0] = string.Format("*,GET_CUSTOM_CHAR_DETAILS {0} ,0,N'{1}'", iSelectedGenId, oTools.CompileSQL(oTools.LoginName));
               
                iReturn = oTools.GetData(oTools.Native, sSQl, ref dsLovData, ref sErr);
                if (dsLovData != null && dsLovData.Tables.Count > 0 && dsLovData.Tables[0].Rows.Count > 0)
                {
                    if (oTools.IntegrateWrenchDrive == 1)
                    {
                        iReturn = CheckWrenchDriveConfigured(iSelectedGenId, out iDynaCount, out iStc, ref sErr);
                        // Wrench drive linking is turned on only when more than one dynamic
                        // selection is configured; a count of 1 leaves it off.
                        if(iDynaCount>1)
                        bwrenchDriveLinked = true;
                    }
                    // DataTable.Select filters on the field name found by GetCustomCharDetails;
                    // with no match, no list is shown and the value is unchanged.
                    drChar = dsLovData.Tables[0].Select("FIELD_NAME='" + oTools.CompileSQL(sCustFieldName) + "'");
                   
                    if (drChar != null && drChar.Length > 0)
                    {
                        int.TryParse(drChar[0]["CLASS_ID"].ToString(), out iClass_Id);
                        int.TryParse(drChar[0]["CHAR_ID"].ToString(), out iChar_Id);
                        sCharValue = drChar[0]["CHAR_VALUE"].ToString();


                        // An empty DataTable is passed as the previous values.
                        CustomProperties.frmSearchLOV Opfrm = new CustomProperties.frmSearchLOV(ref oTools, iClass_Id, iChar_Id, 0, 0, 0, LovData, false);
                        Opfrm.WrenchDriveEnabled = bwrenchDriveLinked;
                        Opfrm.GenoKey = iSelectedGenId;
                        Opfrm.StartPosition = FormStartPosition.CenterScreen;

                        Opfrm.ShowDialog();
                        System.Data.DataSet dsLOV = Opfrm.coDs;

                        //This is to know whether user has done any selection in wrench drive dialog
                       
                        if (dsLOV != null)
                        {
                            // Only the first picked value is kept in the text box, even if several
                            // rows come back.
                            if (dsLOV.Tables.Count > 0 && dsLOV.Tables[0].Rows.Count > 0)
                            {
                                //MULTIPLE SELECT NOT SUPPORTED.
                                txtCustomValue.Text = dsLOV.Tables[0].Rows[0]["LOV_VALUE"].ToString();
                                string sAppendValues = string.Empty;
                                foreach (System.Data.DataRow dr in dsLOV.Tables[0].Rows)
                                    sAppendValues = sAppendValues + dr["LOV_VALUE"].ToString() + ",";


                            }
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                try
                {
                    // Errors are only logged, under module "Document" rather than "WA_DocLib", and
                    // no message box appears.
                    this.oTools.ErrorLog(ex.ToString(), ex.Message, "ShowLovValues", this.Name, "Document");
                }
                catch { }
            }
        }
        /// <summary>
        /// Custom property values search,picking LOV
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCustomValueSelect_Click(object sender, EventArgs e)
        {
            // The button is shown only after GetCustomCharDetails has found a characteristic for
            // the chosen genealogy.
            ShowLovValues();
        }
  
     }

}
