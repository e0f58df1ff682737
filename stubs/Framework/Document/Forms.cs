// Stand-ins for the framework's document screens (host program's screens): the forms GarraVo opens from
// namespace Document, with the members it sets and reads; frmDocDetails and the viewer show the values they were handed. frmAddDocument becomes a working replacement later.
using System;
using System.Data;
using System.IO;
using System.Windows.Forms;
using Shared;

namespace Document
{
    #region frmAddDocument

    /// <summary>Add-document screen. Sets Tools.DOC_OPERATION to "SUCCESS" when the document was added.</summary>
    public class frmAddDocument : Form
    {
        private Tools oTools;
        private string sFileName;
        private Enumerators.AddFileType eAddFileType;

        public frmAddDocument(ref Tools roTools, string vsFileName, Enumerators.AddFileType veAddFileType)
        {
            oTools = roTools;
            sFileName = vsFileName;
            eAddFileType = veAddFileType;
        }
    }

    #endregion

    #region frmDocDetails

    /// <summary>Document details screen (stand-in: shows the values it was handed); also used unshown for ShowFileSize and AddComment.</summary>
    public class frmDocDetails : Transmittal.StandInForm
    {
        public int DocumentID { get; set; }
        public bool CallForWfDetals { get; set; }
        public int WS_CalledFromWorkspace { get; set; }
        public int WS_IsCalledFromRoutedDocument { get; set; }
        public DataSet WS_WorkSpaceDetails { get; set; }
        public bool CanUpdateStatus { get; set; }
        public bool bExpandGroup { get; set; }
        public int iGroupToExpand { get; set; }
        public bool showDocumentAttachments { get; set; }

        public frmDocDetails(ref Tools roTools) : base(roTools) { }

        /// <summary>frmDocumentList.cs:111,144 pass the document's REVISION_NO as the third argument;
        /// cInterfaceImpl.cs:325 passes -1 there.</summary>
        public frmDocDetails(ref Tools roTools, int viDocID, int viRevNo) : base(roTools, viDocID, viRevNo)
        {
            DocumentID = viDocID;
        }

        public void ShowFileSize(int viFileId)
        {
            throw new NotImplementedException();
        }

        public void AddComment(int viComment, int viDocId)
        {
            throw new NotImplementedException();
        }
    }

    #endregion

    #region frmViewDocument

    /// <summary>Stand-in for the framework's viewer: shows the document and the local viewing copy it was handed.</summary>
    public class frmViewDocument : Transmittal.StandInForm
    {
        public frmViewDocument(ref Tools roTools, int viDocID, string vsLocalFile) : base(roTools, viDocID, vsLocalFile) { Text = "View - " + Path.GetFileName(vsLocalFile); }
    }

    #endregion

    #region Check-in and check-out comments

    public class frmCheckInComments : Form
    {
        private Tools oTools;
        private DataSet oDs;
        private int iDocID;

        public DataSet oDsXrefsSet { get; set; }
        public DataSet NucleusDocDetails { get; set; }
        public int OrderId { get; set; }
        public bool bKeepCo_Status_ChkinCmmt { get; set; }
        public bool bFromAutoCadPlugin { get; set; }
        public string sCheckiFileTodelete { get; set; } = "";
        public DataSet coDs { get; set; }
        public bool bReplaceCancelled { get; set; }

        public frmCheckInComments(ref Tools roTools, ref DataSet roDs, int viDocID)
        {
            oTools = roTools;
            oDs = roDs;
            iDocID = viDocID;
        }

        public void CheckinCommentLoad_Main()
        {
            throw new NotImplementedException();
        }

        public void CheckinFileMain()
        {
            throw new NotImplementedException();
        }
    }

    public class frmCheckOutComments : Form
    {
        private Tools oTools;
        private DataSet oDs;
        private int iDocID;

        public DataSet coDs { get; set; }

        public frmCheckOutComments(ref Tools roTools, ref DataSet roDs, int viDocID)
        {
            oTools = roTools;
            oDs = roDs;
            iDocID = viDocID;
        }

        public int CheckOutComments_Load_Main(ref string rsErr)
        {
            throw new NotImplementedException();
        }

        public void CheckoutFile_Main()
        {
            throw new NotImplementedException();
        }
    }

    #endregion

    #region Associated documents

    public class frmAddAssoicated : Form
    {
        private Tools oTools;
        private int iLnkObjId;
        private int iAssoDocID;
        private string sLCSRevNo;
        private string sUsrRevNo;
        private int iAssoVerNo;
        private bool bReplace;

        public frmAddAssoicated(int viLnkObjId, int viAssoDocID, string vsLCSRevNo, string vsUsrRevNo, int viAssoVerNo, bool vbReplace, ref Tools roTools)
        {
            iLnkObjId = viLnkObjId;
            iAssoDocID = viAssoDocID;
            sLCSRevNo = vsLCSRevNo;
            sUsrRevNo = vsUsrRevNo;
            iAssoVerNo = viAssoVerNo;
            bReplace = vbReplace;
            oTools = roTools;
        }
    }

    public class frmAssoVersionHistory : Form
    {
        private Tools oTools;
        private int iDocID;

        public frmAssoVersionHistory(int viDocID, ref Tools roTools)
        {
            iDocID = viDocID;
            oTools = roTools;
        }
    }

    #endregion

    #region Comments and signatures

    public class frmConsolidatedComment : Form
    {
        private Tools oTools;

        public int DocID { get; set; }
        public int iDocRevNo { get; set; }

        public frmConsolidatedComment(ref Tools roTools)
        {
            oTools = roTools;
        }
    }

    public class frmSelectSpecterForSignature : Form
    {
        private Tools oTools;

        public int IDOC_ID { get; set; }
        public DataSet GridData { get; set; }
        public bool IsOKclicked { get; set; }
        public int SelectedSpecter { get; set; }
        public int SelectedSpecterFileID { get; set; }
        public string SelectedFilename { get; set; } = "";

        public frmSelectSpecterForSignature(ref Tools roTools)
        {
            oTools = roTools;
        }
    }

    #endregion

    #region Numbering and bulk add

    public class frmDocumentNumberGeneration : Form
    {
        private Tools oTools;
        private DataSet oDsNumOpt;

        public bool bIsFromDefaultproperties { get; set; }

        public frmDocumentNumberGeneration(ref Tools roTools, ref DataSet roDsNumOpt)
        {
            oTools = roTools;
            oDsNumOpt = roDsNumOpt;
        }
    }

    public class frmBulkDocumentHandling : Form
    {
        private Tools oTools;

        public DataSet OutlookMailData { get; set; }
        public int IsFromTaskDetails { get; set; }
        public Enumerators.AddFileType EAddFileType { get; set; }
        public WBizLogics.CEnum.MultipleDocumentAccessMode ECallFrom { get; set; }
        public WBizLogics.CEnum.MultipleDocumentAccessMode AccessMode { get; set; }
        public Tools OTools { get; set; }
        public int IGenoKey { get; set; }
        public int IAttcah { get; set; }

        public frmBulkDocumentHandling(ref Tools roTools)
        {
            oTools = roTools;
        }

        public int ShowWindow(ref DataSet roDsTask, int viFlag1, string vsFlag1, int viFlag2, string vsFlag2, ref string rsErr, ref bool rbHasMultipleDocs)
        {
            throw new NotImplementedException();
        }
    }

    #endregion
}
