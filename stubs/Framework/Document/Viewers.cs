// Stand-ins for the framework's own document screens that Document.DocumentTools opens: the preview pane,
// the associated-files details, the markup (specter) viewer, each showing the values it was handed, and the document
// picker, which lists the rows it was handed and hands back the ones picked (nothing on Cancel).
using System.Data;
using System.IO;
using Shared;

namespace Document
{
    #region frmPreviewDocument

    /// <summary>Stand-in for the preview pane: shows the document, its local preview copy and the viewer setting.</summary>
    public class frmPreviewDocument : Transmittal.StandInForm
    {
        public frmPreviewDocument(ref Tools roTools, int viDocID, string vsLocalFile, Enumerators.ControlSettings.ViewerSettings eViewerSetting)
            : base(roTools, viDocID, vsLocalFile, eViewerSetting) { Text = "Preview - " + Path.GetFileName(vsLocalFile); }
    }

    #endregion

    #region frmAssoDetails

    /// <summary>Stand-in for the associated-files details screen: shows the document, the type and the files handed.</summary>
    public class frmAssoDetails : Transmittal.StandInForm
    {
        public frmAssoDetails(ref Tools roTools, int viDocID, int viAssoType, DataTable voDtFiles) : base(roTools, viDocID, viAssoType, voDtFiles)
        {
            foreach (DataRow oRow in voDtFiles.Rows) Handed("File", oRow["FILE_ID"], oRow["ORIGINAL_F_NAME"], oRow["INT_REV_NO"], oRow["CREATED_BY"]);
        }
    }

    #endregion

    #region frmSpecterViewer

    /// <summary>Stand-in for the markup (specter) viewer: shows the document, its revision, the local viewing copy and the
    /// comment files handed.</summary>
    public class frmSpecterViewer : Transmittal.StandInForm
    {
        public frmSpecterViewer(ref Tools roTools, int viDocID, int viRevNo, string vsLocalFile, DataTable voDtMarkups) : base(roTools, viDocID, viRevNo, vsLocalFile, voDtMarkups)
        {
            Text = "Markup - " + Path.GetFileName(vsLocalFile);
            foreach (DataRow oRow in voDtMarkups.Rows) Handed("Markup", oRow["FILE_ID"], oRow["ORIGINAL_F_NAME"], oRow["CREATED_BY"]);
        }
    }

    #endregion

    #region frmDocumentPick

    /// <summary>Stand-in for the document search picker: the rows of documents handed listed by DOC_NO; OK hands back
    /// the rows picked (Picked), Cancel nothing.</summary>
    public class frmDocumentPick : Workflow.frmWFPickList
    {
        public frmDocumentPick(string vsTitle, DataTable voDtDocs, bool vbMultiple)
        {
            Text = vsTitle;
            SetRows(voDtDocs, "DOC_NO", vbMultiple, -1);
        }
    }

    #endregion
}
