// Stand-in declarations of the framework namespace Document (skeleton).
namespace Document
{
    public partial class DocumentTools
    {
    }
    public partial class DocumentType
    {
    }
    public partial class frmAddAssoicated
    {
    }
    public partial class frmAddDocument
    {
    }
    public partial class frmAssoVersionHistory
    {
    }
    public partial class frmCheckInComments
    {
    }
    public partial class frmCheckOutComments
    {
    }
    public partial class frmConsolidatedComment
    {
    }
    public partial class frmDocDetails
    {
    }
    public partial class frmSelectSpecterForSignature
    {
    }
}
