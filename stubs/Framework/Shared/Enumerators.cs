// Replacement of the framework's Shared enumerations: the names and members that GarraVo uses.
namespace Shared
{
    public class Enumerators
    {
        public enum AddFileType { NewFile = 0, ADDFILE = 1, NSTAsLinked = 2 }
        public enum BOM_Actions { Release = 0 }
        public enum BOM_Status { Draft = 0 }
        public struct DocumentTaskRevsionData { }
        public enum DocumentActions { UndoCheckout = 0, DOCUMENTSHORTCUTMENU_UNDOCHECKOUT = UndoCheckout }
        public enum EnumExplorerView { Explorer = 0, Simple = 1, Advanced = 2, QuickSearch = 3, FullTextSearch = 4, SavedSearch = 5, Personal = 6 }
        public enum FileOperationType { CheckIn = 0, CheckOut = 1 }
        public enum ObjectType { DOC = 0 }
        public enum Objects { Document = 0, WBS = 1, Part = 2, ChangeRequest = 3, ChangeNote = 4, Project = 5, ProjectIssue = 6, ProductStructure = 8, Transmittal = 13, ReportView = 16, CostBreakDown = 17, FrontOffice = 26, Task = 27 }
        public class ChangeManagement { public enum EDCR_ORIGINS { DocUsageInfo = 0 } }
        public class ControlSettings { public enum ViewerSettings { Default = 0 } }
        public class Document { public enum DocumentBrand { REFERENCE_DOC = 3, BOM = 4 } }
        public class Transmittal { public enum UICalledFrom { Default = 0 } }
        public class WorkBreakdownEnumerators { public enum WrenchMessages { } }
        public class WorkFlowEnumerators { public enum WrenchMessages { } }
    }

    public class NucleusEnumerators
    {
        public enum Nucleus_Objects { Document = 0, DOC = Document, DOCUMENT = Document, WDOCUMENT = Document, BOM = 1, PART = 2 }
        public enum ReturnCode_Nucleus { Failed = -1, FAILURE = Failed, Success = 1, SUCCESS = Success }
        public class Document
        {
            public enum DocumentType { None = 0 }
            public enum Objects { Document = 0 }
            public enum ObjectSubType { None = 0 }
            public enum Operations { CheckOut, CheckIn, UndoCheckOut, Get_Replica_Local }
        }
        public class Utilities { public enum WrenchDriveSecurityOperation { None = 0 } }
    }
}
