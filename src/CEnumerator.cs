/*
 * Groups the program's enumerations as nested types of one class, each member with an explicit
 * integer value; the class itself has no fields or methods.
 */
using System.Windows.Forms;
using System.Management;

namespace GarraVo
{
    // ********************************************************************
    public class CEnumerator
    {
        // ********************************************************************
        public enum Application_Name
        {
            MSWord = 0,
            Autocad = 1,
            MSExcel = 2,
            MicroStation = 3,
            Revit = 4
        };

        // ********************************************************************
        public enum Argument
        {
            /// <summary>
            /// Shares names with OperationMode but not numbers: CheckOut is 4 here and 1 there, so
            /// an int cast between the two lands on a different name.
            /// </summary>
            AddToWrench = 0,
            AddAsAttachment = 1,
            AddAsComment = 2,
            CheckIn = 3,
            CheckOut = 4,
            Replace = 5,
            Send = 6,
            LogIn = 7,
            LogOut = 8,
            UndoCheckOut = 9,
            Open = 10
        };

        // ********************************************************************
        public enum ButtonOption
        {
            Open = 0,
            Select = 1
        };

        // ********************************************************************
        public enum DBTransactionCode
        {
            Begin = 0,
            Commit = 1,
            Rollback = 2
        };

        // ********************************************************************
        public enum OperationMode
        {
            View    = 0,
            CheckOut    = 1,
            CheckIn = 2,
            AddAsAttachment = 3,
            AddAsComment = 4,
            Replace = 5,
            Send = 6,
            UndoCheckOut = 7

        };

        // ********************************************************************
        public enum ReturnCode
        {
            /// <summary>
            /// Empty is 0, so an unassigned ReturnCode field reads as Empty rather than Success or
            /// Failure; Failure alone is negative.
            /// </summary>
            Empty = 0,
            Success = 1,
            Failure = -1
        };

        // ********************************************************************
        public enum UserAccess
        {
            /// <summary>
            /// Deny is 0, so a default UserAccess value means Deny; NotFound is 2, distinct from
            /// both.
            /// </summary>
            Allow = 1,
            Deny = 0,
            NotFound = 2
        };

    }
}
