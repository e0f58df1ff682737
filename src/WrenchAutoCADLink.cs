/*
 * Drives an AutoCAD application through COM late binding. Every call on the application, its
 * documents, entities and collections goes through Type.InvokeMember on plain object references,
 * so no interop types are needed. Two fields hold the shared state: the application and the
 * working document. Connect, start and open calls fill them, and most other methods check them
 * first and return Failure if either is missing. Row-driven methods read CHAR_MODE, LOCATION,
 * CONTAINER and VALUE from table 0 of a caller's DataSet, dispatch each row to an attribute or
 * property getter, checker or setter, and write TARGET_EXISTS, VALUE and EXCEPTION back. The xref
 * methods build a FILES/GENEALOGY DataSet by walking block tables, file dependencies and selection
 * sets, opening each listed drawing to collect raster images.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Data;
using System.Management;
using System.Security.Principal;
using System.Runtime.InteropServices;
using System.Text;

namespace GarraVo
{
    /// <summary>
    /// This class interacts with an AutoCAD installation
    /// </summary>
    class WrenchAutoCADLink
    {
        #region Nested types

        /// <summary>
        /// Return codes used by this class
        /// </summary>
        public enum ReturnCodes : int
        {
            /// <summary>
            /// Return code indicating successful operation
            /// </summary>
            Success = 1,
            /// <summary>
            /// Return code indicating operation failure
            /// </summary>
            Failure = -1,
            /// <summary>
            /// Return code for partial success
            /// </summary>
            NoDocuments = 0
        }

        /// <summary>
        /// Window states used by this class
        /// </summary>
        public enum AcWindowState : int
        {
            /// <summary>
            /// Window state to set when maximize
            /// </summary>
            acMax = 3,
            /// <summary>
            /// Window state to set when minimize
            /// </summary>
            acMin = 2,
            /// <summary>
            /// Window state to set when normal state
            /// </summary>
            acNorm = 1
        }

        /// <summary>
        /// Show Mode used by this class
        /// </summary>
        public enum ShowMode : int
        {
            /// <summary>
            /// Window state to set when visible
            /// </summary>
            Visible = 1,
            /// <summary>
            /// Window state to set when noi visible
            /// </summary>
            Invisible = 0
        }

        /// <summary>
        /// Save mode used while closing a drawing
        /// </summary>
        public enum SaveMode : int
        {
            /// <summary>
            /// Save mode is save
            /// </summary>
            Save = 1,
            /// <summary>
            /// Save mode is abandon
            /// </summary>
            Abandon = 2
        }

        /// <summary>
        /// Space types
        /// </summary>
        public enum AcadSpace : int
        {
            /// <summary>
            /// Acad Model space
            /// </summary>
            AcadModelSpace = 0,
            /// <summary>
            /// ACAD Paper space
            /// </summary>
            AcadPaperSpace = 1
        }

        /// <summary>
        /// Holds the selection mode passed as the first argument of every Select call in this
        /// class. Each select-all in this file, filtered or not, takes its mode from here.
        /// </summary>
        private static class SelectionMode
        {
            /// <summary>
            /// Passed unchanged as element 0 of the Select argument array in SelectionSet,
            /// GetBlocks, TestSelectionSet, GetListOfFirstLevelXrefs, ResetPath and ResetPath1.
            /// </summary>
            public const int acSelectionSetAll = 5;
        }

        /// <summary>
        /// Name of the selection set shared by GetBlocks (through MakeSelectionSet) and
        /// GetListOfFirstLevelXrefs. Each use deletes any set of this name and adds it again, so a
        /// set object returned by one call should not be relied on after another call has reused
        /// the name.
        /// </summary>
        private const string C_SSET_NAME = "W_SSET_MAIN";
        #region AutoCAD Original Field types

        /// <summary>
        /// AutoCAD field types
        /// </summary>
        public static class FieldType
        {
            /// <summary>
            /// Value of an attribute property
            /// </summary>
            public const int AttributeValue = 0;
            /// <summary>
            /// File property of a drawing
            /// </summary>
            public const int FileProperties = 1;
            /// <summary>
            /// Custom file property of a drawing
            /// </summary>
            public const int CustomFileProperties = 2;
        }

        #endregion

        #endregion

        #region Class instance variables

        /// <summary>
        /// Late-bound reference to the application. ConnectToAutoCAD and StartAutoCAD set it.
        /// QuitApplication and the cleanup of the AutoCAD_* file methods clear it. While it is
        /// null, most methods return Failure without calling into AutoCAD at all.
        /// </summary>
        private  object moAcadApp = null;
        /// <summary>
        /// The document that the single-document methods act on. ConnectToAutoCAD sets it from
        /// ActiveDocument, and OpenFile and the AutoCAD_* file methods set it from Documents.Open.
        /// CloseDocument(SaveMode, ...) closes it but keeps the reference, so open or connect again
        /// before making further document calls.
        /// </summary>
        private  object moActiveDoc = null;

        #endregion

        #region Public Methods

        #region Connect/Start/Open AutoCAD

        /// <summary>
        /// For the active instance of AutoCAD
        /// </summary>
        /// <param name="viShowMode">AutoCAD window show mode</param>
        /// <param name="rsErr">error string</param>
        /// <returns>ReturnCodes. Possible values are NoDocuments when AutoCAD is running but no documents are open</returns>
        public  ReturnCodes ConnectToAutoCAD(ShowMode viShowMode, ref string rsErr)
        {
            // Starts as Failure so the catch path and any early exit report failure without
            // further assignment.
            ReturnCodes lReturnCode = ReturnCodes.Failure;

            try
            {
                // Delegates with the normal window state. The overload catches its own exceptions,
                // so this outer try only guards the delegation itself.
                lReturnCode = ConnectToAutoCAD(viShowMode, AcWindowState.acNorm, ref rsErr);
            }
            catch(System.Exception eX)
            {
                lReturnCode = ReturnCodes.Failure;
                rsErr = eX.Message;
            }
            return lReturnCode;
        }

        /// <summary>
        /// For the active instance of AutoCAD
        /// </summary>
        /// <param name="viShowMode">AutoCAD window show mode</param>
        /// <param name="viState">AutoCAD window state</param>
        /// <param name="rsErr">error string</param>
        /// <returns>ReturnCodes. Possible values are NoDocuments when AutoCAD is running but no documents are open</returns>
        public  ReturnCodes ConnectToAutoCAD(ShowMode viShowMode, AcWindowState viState, ref string rsErr)
        {
            // Attaches to an instance that is already running and never launches one. Three
            // outcomes: Success when a document is active, NoDocuments when the application
            // answered but has no open document, and Failure when no instance is registered or any
            // call throws.
            ReturnCodes lReturnCode = ReturnCodes.Failure;
            object[] loArgArray;
            object loObjDocs = null;
            object loObjCount = null;
            // Because lsAppID starts empty, the branch below always asks for the
            // AutoCAD.Application ProgID.
            string lsAppID = string.Empty;

            try
            {
                // Marshal.GetActiveObject throws when no object with that ProgID is registered as
                // running. The catch turns that into Failure with the exception text in rsErr.
                if (lsAppID != string.Empty)
                    moAcadApp = Marshal.GetActiveObject(lsAppID);
                else
                    moAcadApp = Marshal.GetActiveObject("AutoCAD.Application");

                // Visible is set on every connect. Attaching with ShowMode.Invisible therefore
                // hides an instance the user may already have on screen.
                if (viShowMode == ShowMode.Visible)
                {
                    loArgArray = new object[1];
                    loArgArray[0] = true;
                    moAcadApp.GetType().InvokeMember("Visible", System.Reflection.BindingFlags.SetProperty, null, moAcadApp, loArgArray);
                }
                else
                {
                    loArgArray = new object[1];
                    loArgArray[0] = false;
                    moAcadApp.GetType().InvokeMember("Visible", System.Reflection.BindingFlags.SetProperty, null, moAcadApp, loArgArray);
                }

                // viState is boxed into the argument array for the WINDOWSTATE setter, so the
                // numbers declared in AcWindowState are exactly the values sent.
                loArgArray = new object[1];
                loArgArray[0] = viState;
                moAcadApp.GetType().InvokeMember("WINDOWSTATE", System.Reflection.BindingFlags.SetProperty, null, moAcadApp, loArgArray);

                // Documents and its Count are read before ActiveDocument. With zero documents the
                // method returns NoDocuments without asking for an active document.
                loObjDocs = moAcadApp.GetType().InvokeMember("Documents", System.Reflection.BindingFlags.GetProperty, null, moAcadApp, null);
                if (loObjDocs != null)
                {
                    loObjCount = loObjDocs.GetType().InvokeMember("Count", System.Reflection.BindingFlags.GetProperty, null, loObjDocs, null);
                    if (loObjCount != null)
                    {
                        // Count comes back as an object and is converted with Convert.ToInt32, so
                        // any numeric boxed type is accepted.
                        if (Convert.ToInt32(loObjCount) > 0)
                        {
                            // moActiveDoc is replaced only when at least one document exists. On
                            // every NoDocuments path the field keeps whatever it held before this
                            // call.
                            moActiveDoc = moAcadApp.GetType().InvokeMember("ActiveDocument", System.Reflection.BindingFlags.GetProperty, null, moAcadApp, null);
                            if (moActiveDoc != null)
                                lReturnCode = ReturnCodes.Success;
                            else
                                lReturnCode = ReturnCodes.NoDocuments;
                        }
                        else
                        {
                            // NoDocuments is not treated as success by callers such as
                            // AutoCAD_ValidateFields, which then fall through to StartAutoCAD on
                            // the instance just attached.
                            lReturnCode = ReturnCodes.NoDocuments;
                        }
                    }
                    else
                    {
                        lReturnCode = ReturnCodes.NoDocuments;
                    }
                }
                else
                {
                    lReturnCode = ReturnCodes.NoDocuments;
                }

            }
            catch (System.Exception eX)
            {
                // Reached when no running instance is found or any late-bound call throws. The
                // field assignments done before the throw are not undone.
                lReturnCode = ReturnCodes.Failure;
                rsErr = eX.Message;
            }

            return lReturnCode;
        }

        /// <summary>
        /// Start AutoCAD
        /// </summary>
        public  ReturnCodes StartAutoCAD(ShowMode viShowMode, ref string rsErr)
        {
            // Creates a new instance only when moAcadApp is null. If a connect has already filled
            // the field, the method only sets visibility on that instance and returns Success.
            // This is what lets the AutoCAD_* file methods call it after ConnectToAutoCAD returned
            // NoDocuments.
            ReturnCodes lReturnCode = ReturnCodes.Failure;
            try
            {
                Type loType;
                object[] loArgArray;
                // With an application already held, the ProgID lookup and CreateInstance are
                // skipped entirely.
                if (moAcadApp == null)
                {
                    string lsAppID = string.Empty;
                     if (lsAppID != string.Empty)
                         loType = Type.GetTypeFromProgID(lsAppID);
                     else
                         loType = Type.GetTypeFromProgID("AutoCAD.Application");
                    // Type.GetTypeFromProgID returns null for an unregistered ProgID, and
                    // Activator.CreateInstance then throws ArgumentNullException. The catch
                    // records that in rsErr, and the method returns Failure.
                    moAcadApp = Activator.CreateInstance(loType);
                }

                // Only Visible is set here. No window state is set and no active document is read,
                // so moActiveDoc is unchanged and OpenFile must follow before the document methods
                // can run.
                if (viShowMode == ShowMode.Visible)
                {
                    loArgArray = new object[1];
                    loArgArray[0] = true;
                }
                else
                {
                    loArgArray = new object[1];
                    loArgArray[0] = false;
                }

                moAcadApp.GetType().InvokeMember("Visible", System.Reflection.BindingFlags.SetProperty, null, moAcadApp, loArgArray);

                lReturnCode = ReturnCodes.Success;

            }
            catch (System.Exception eX)
            {
                // The return code is still the Failure it was initialised with, because the
                // Success assignment sits after every call that can throw.
                rsErr = eX.Message;
            }

            return lReturnCode;
        }

        /// <summary>
        /// Open specified file in AutoCAD. AutoCAD should be active by now.
        /// </summary>
        /// <param name="vsPath">full path to the Drawing</param>
        /// <param name="rsErr">error string</param>
        /// <returns>return code</returns>
        public  ReturnCodes OpenFile(string vsPath, ref string rsErr)
        {
            // Opens the drawing through the application's Documents collection and makes it the
            // working document in moActiveDoc. ConnectToAutoCAD or StartAutoCAD must have run
            // first.
            ReturnCodes lReturnCode = ReturnCodes.Failure;
            
            object loObjDocs = null;
            try
            {
                // moActiveDoc is cleared first. Any failure below then leaves no previous drawing
                // behind, and the attribute and property methods return Failure instead of acting
                // on it.
                moActiveDoc = null;
                if (moAcadApp != null)
                {
                    // The path is checked locally before AutoCAD is asked, giving a specific
                    // message for a missing file. File.Exists also returns false for a null or
                    // empty path.
                    if (File.Exists(vsPath))
                    {
                        loObjDocs = moAcadApp.GetType().InvokeMember("Documents", System.Reflection.BindingFlags.GetProperty, null, moAcadApp, null);
                        if (loObjDocs != null)
                        {
                            object[] loParams = new object[] { vsPath };
                            // This inner try keeps an Open failure apart from the outer catch.
                            // moActiveDoc stays null, and the null check that follows decides the
                            // return code.
                            try
                            {
                                moActiveDoc = loObjDocs.GetType().InvokeMember("Open", System.Reflection.BindingFlags.InvokeMethod, null, loObjDocs, loParams);
                            }
                            catch (System.Exception eX)
                            {
                                rsErr = eX.Message;
                            }
                            // The result of Open becomes the working document directly, so later
                            // calls act on this drawing even when another document is active in
                            // the application.
                            if (moActiveDoc != null)
                                lReturnCode = ReturnCodes.Success;
                            else
                            {
                                rsErr = "Failed to open document. Unknown error.";
                            }
                        }
                        else
                        {
                            rsErr = "failed to connect to the document container of AutoCAD";
                        }
                    }
                    else
                    {
                        rsErr = "Specified source file does not exist!";
                    }
                }
                else
                {
                    // Reached when neither ConnectToAutoCAD nor StartAutoCAD has set the
                    // application field, or after QuitApplication cleared it.
                    rsErr = "AutoCAD is either not running or not connected.";
                }
            }
            catch (System.Exception eX)
            {
                rsErr = eX.Message;
            }

            return lReturnCode;
        }

        #endregion

        #region Get Field values

        /// <summary>
        /// Get the value of an attribute
        /// </summary>
        /// <param name="vsAttrib">Name of an attribute in an AutoCAD block</param>
        /// <param name="rsValue">value of the attribute</param>
        /// <param name="rsErr">error string, in case of failure</param>
        /// <returns></returns>
        public  ReturnCodes GetAttributeValue(string vsAttrib, ref object rsValue, ref string rsErr)
        {
            // Scans every entity in model space for block references that have attributes, and
            // compares each attribute tag with vsAttrib. Both sides are trimmed and upper-cased,
            // so " title " matches a tag TITLE. Block names are ignored here; the overload that
            // takes vsBlock narrows the search.
            ReturnCodes lReturnCode = ReturnCodes.Failure;

            object[] loArgs;
            int[] loIndices=new int[1];
            object[] loParams = new object[1];
            object loObjCount = null;
            object loObjCollection = null;
            object loObjEntity = null;
            int liIdx;
            int liAIdx, liItmCount = 0;
            int liAttrCount = 0;

            // rsValue is reset before any lookup, so a call that finds no match leaves an empty
            // string rather than the caller's previous value.
            rsValue=string.Empty;

            try
            {
                if (moAcadApp != null && moActiveDoc != null)
                {
                    // Only model space is searched. Block references placed on paper-space layouts
                    // are not seen by this scan.
                    loObjCollection = moActiveDoc.GetType().InvokeMember("ModelSpace", System.Reflection.BindingFlags.GetProperty, null, moActiveDoc, null);
                    if (loObjCollection != null)
                    {
                        loObjCount = loObjCollection.GetType().InvokeMember("Count", System.Reflection.BindingFlags.GetProperty, null, loObjCollection, null);
                        if (loObjCount != null)
                        {
                            // An empty model space gives a count of 0; the loop is skipped and the
                            // method returns Failure with rsErr untouched.
                            liItmCount = Convert.ToInt32(loObjCount);
                            if (liItmCount > 0)
                            {
                                loArgs = null;
                                loArgs = new object[1];
                                // The loop does not stop at the first match. Each matching tag
                                // overwrites rsValue, so when several blocks carry the tag, the
                                // value from the last one in model-space order is returned.
                                for (liIdx = 0; liIdx < liItmCount; liIdx++)
                                {
                                    loArgs[0] = liIdx;
                                    loObjEntity = loObjCollection.GetType().InvokeMember("Item", System.Reflection.BindingFlags.InvokeMethod, null, loObjCollection, loArgs);
                                    if (loObjEntity != null)
                                    {
                                        loObjCount = loObjEntity.GetType().InvokeMember("ObjectName", System.Reflection.BindingFlags.GetProperty, null, loObjEntity, null);
                                        // ObjectName is compared with the block-reference class
                                        // name, so lines, text and other entities are skipped.
                                        // Equals on the boxed string compares contents, not
                                        // references.
                                        if (loObjCount.Equals("AcDbBlockReference"))
                                        {
                                            loObjCount = loObjEntity.GetType().InvokeMember("HasAttributes", System.Reflection.BindingFlags.GetProperty, null, loObjEntity, null);
                                            // Block references without attributes are skipped
                                            // before GetAttributes is called.
                                            if (Convert.ToBoolean(loObjCount))
                                            {
                                                // The result is cast to object[]. Each element is an
                                                // attribute reference read by late binding below,
                                                // and Length is read through reflection on that
                                                // array.
                                                object[] loAttribs = (object[])loObjEntity.GetType().InvokeMember("GetAttributes", System.Reflection.BindingFlags.InvokeMethod, null, loObjEntity, null);
                                                if (loAttribs != null)
                                                {
                                                    loObjCount = loAttribs.GetType().InvokeMember("Length", System.Reflection.BindingFlags.GetProperty, null, loAttribs, null);
                                                    if (loObjCount != null)
                                                    {
                                                        liAttrCount = Convert.ToInt32(loObjCount);

                                                        for (liAIdx = 0; liAIdx < liAttrCount; liAIdx++)
                                                        {
                                                            loArgs[0] = liAIdx;
                                                            loObjCount = loAttribs[liAIdx].GetType().InvokeMember("TagString", System.Reflection.BindingFlags.GetProperty, null, loAttribs[liAIdx], null);

                                                            if ((loObjCount != null) && ((loObjCount.ToString().Trim().ToUpper()) == (vsAttrib.Trim().ToUpper())))
                                                            {

                                                                // TextString holds the attribute's value. A null
                                                                // result is stored as an empty string, and the match
                                                                // still counts as Success.
                                                                loObjCount = loAttribs[liAIdx].GetType().InvokeMember("TextString", System.Reflection.BindingFlags.GetProperty, null, loAttribs[liAIdx], null);
                                                                if (loObjCount != null)
                                                                    rsValue = loObjCount.ToString();
                                                                else
                                                                    rsValue = string.Empty;
                                                                lReturnCode = ReturnCodes.Success;
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (System.Exception eX)
            {
                rsErr = eX.Message;
            }

            return lReturnCode;
        }

        /// <summary>
        /// Get the value of an attribute
        /// </summary>
        /// <param name="vsBlock">Name of the block in which the attribute is located</param>
        /// <param name="vsAttrib">Name of an attribute in an AutoCAD block</param>
        /// <param name="rsValue">value of the attribute</param>
        /// <param name="rsErr">error string, in case of failure</param>
        /// <returns></returns>
        public  ReturnCodes GetAttributeValue(string vsBlock,string vsAttrib, ref object rsValue, ref string rsErr)
        {
            // Same scan as the tag-only overload with one extra filter: the block reference's Name
            // must equal vsBlock ignoring case. Unlike the tag test, the block name is not
            // trimmed, so "FRAME " will not match FRAME.
            ReturnCodes lReturnCode = ReturnCodes.Failure;

            object[] loArgs;
            int[] loIndices = new int[1];
            object[] loParams = new object[1];
            object loObjName= null;
            object loObjCount = null ;
            object loObjCollection = null ;
            object loObjEntity = null ;
            int liIdx;
            int liAIdx,liItmCount=0;
            int liAttrCount=0;
            
            // Cleared up front so that a block or tag that is not found yields an empty value
            // together with Failure.
            rsValue=string.Empty;

            try
            {


                if (moAcadApp != null && moActiveDoc != null)
                {
                    loObjCollection = moActiveDoc.GetType().InvokeMember("ModelSpace", System.Reflection.BindingFlags.GetProperty, null, moActiveDoc, null);
                    if (loObjCollection != null)
                    {
                        loObjCount = loObjCollection.GetType().InvokeMember("Count", System.Reflection.BindingFlags.GetProperty, null, loObjCollection, null);
                        if (loObjCount != null)
                        {
                            liItmCount = Convert.ToInt32(loObjCount);
                            if (liItmCount > 0)
                            {
                                loArgs = null;
                                loArgs = new object[1];
                                    for (liIdx = 0; liIdx < liItmCount; liIdx++)
                                    {
                                    loArgs[0] = liIdx;
                                    loObjEntity = loObjCollection.GetType().InvokeMember("Item", System.Reflection.BindingFlags.InvokeMethod, null, loObjCollection, loArgs);
                                    if (loObjEntity != null)
                                    {
                                        loObjCount = loObjEntity.GetType().InvokeMember("ObjectName", System.Reflection.BindingFlags.GetProperty, null, loObjEntity, null);
                                        if (loObjCount.Equals("AcDbBlockReference"))
                                        {
                                            // Name is read before HasAttributes, so blocks with
                                            // other names are skipped without their attributes
                                            // being fetched.
                                            loObjName = loObjEntity.GetType().InvokeMember("Name", System.Reflection.BindingFlags.GetProperty, null, loObjEntity, null);
                                            // Both names are upper-cased with ToUpper, which uses
                                            // the current culture.
                                            if ((loObjName.ToString().ToUpper()).Equals(vsBlock.ToUpper()))
                                            {
                                                loObjCount = loObjEntity.GetType().InvokeMember("HasAttributes", System.Reflection.BindingFlags.GetProperty, null, loObjEntity, null);
                                                if (Convert.ToBoolean(loObjCount))
                                                {
                                                    object[] loAttribs = (object[])loObjEntity.GetType().InvokeMember("GetAttributes", System.Reflection.BindingFlags.InvokeMethod, null, loObjEntity, null);
                                                    if (loAttribs != null)
                                                    {
                                                        loObjCount = loAttribs.GetType().InvokeMember("Length", System.Reflection.BindingFlags.GetProperty, null, loAttribs, null);
                                                        if (loObjCount != null)
                                                        {
                                                            liAttrCount = Convert.ToInt32(loObjCount);

                                                            for (liAIdx = 0; liAIdx < liAttrCount; liAIdx++)
                                                            {
                                                                loArgs[0] = liAIdx;
                                                                loObjCount = loAttribs[liAIdx].GetType().InvokeMember("TagString", System.Reflection.BindingFlags.GetProperty, null, loAttribs[liAIdx], null);

                                                                if((loObjCount!=null)&&((loObjCount.ToString().Trim().ToUpper())==(vsAttrib.Trim().ToUpper())))
                                                                {

                                                                    // As in the tag-only overload, later matches
                                                                    // overwrite earlier ones. AutoCad_GetValues and
                                                                    // AutoCAD_GetValue use this overload for attribute
                                                                    // rows.
                                                                    loObjCount = loAttribs[liAIdx].GetType().InvokeMember("TextString", System.Reflection.BindingFlags.GetProperty, null, loAttribs[liAIdx], null);
                                                                    if (loObjCount != null)
                                                                        rsValue = loObjCount.ToString();
                                                                    else
                                                                        rsValue = string.Empty;
                                                                    // Success is set on every match and never reset, so
                                                                    // one match anywhere is enough for the call to
                                                                    // succeed.
                                                                    lReturnCode = ReturnCodes.Success;
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (System.Exception eX)
            {
                rsErr = eX.Message;
            }

            return lReturnCode;
        }

        /// <summary>
        /// Set the value of an attribute on any block
        /// </summary>
        /// <param name="vsAttrib">Attribute Name</param>
        /// <param name="rsValue">Value to write in the attribute</param>
        /// <param name="rsErr">error string, in case of failure</param>
        /// <returns></returns>
        public  ReturnCodes SetAttributeValue(string vsAttrib, string rsValue, ref string rsErr)
        {
            // Writes rsValue into every attribute whose tag matches vsAttrib, across all block
            // references in model space whatever their block name. Success means at least one
            // attribute was written.
            ReturnCodes lReturnCode = ReturnCodes.Failure;

            object[] loArgs;
            object[] loParams=new object[1] ;
            // The value is copied into the argument array before rsValue is cleared below.
            // Clearing only affects this local parameter, not what gets written.
            loParams[0]= rsValue.ToString();
            int[] loIndices = new int[1];
            object[] loArgArray=new object[1];
            object loObjCount = null;
            object loObjCollection = null;
            object loObjEntity = null;
            int liIdx;
            int liAIdx, liItmCount = 0;
            int liAttrCount = 0;

            rsValue=string.Empty;

            try
            {


                if (moAcadApp != null && moActiveDoc != null)
                {
                    loObjCollection = moActiveDoc.GetType().InvokeMember("ModelSpace", System.Reflection.BindingFlags.GetProperty, null, moActiveDoc, null);
                    if (loObjCollection != null)
                    {
                        loObjCount = loObjCollection.GetType().InvokeMember("Count", System.Reflection.BindingFlags.GetProperty, null, loObjCollection, null);
                        if (loObjCount != null)
                        {
                            liItmCount = Convert.ToInt32(loObjCount);
                            if (liItmCount > 0)
                            {
                                loArgs = null;
                                loArgs = new object[1];
                                for (liIdx = 0; liIdx < liItmCount; liIdx++)
                                {
                                    loArgs[0] = liIdx;
                                    loObjEntity = loObjCollection.GetType().InvokeMember("Item", System.Reflection.BindingFlags.InvokeMethod, null, loObjCollection, loArgs);

                                    if (loObjEntity != null)
                                    {
                                        loObjCount = loObjEntity.GetType().InvokeMember("ObjectName", System.Reflection.BindingFlags.GetProperty, null, loObjEntity, null);
                                        // Non-block entities are skipped by class name, as in the
                                        // readers above.
                                        if (loObjCount.Equals("AcDbBlockReference"))
                                        {
                                                loObjCount = loObjEntity.GetType().InvokeMember("HasAttributes", System.Reflection.BindingFlags.GetProperty, null, loObjEntity, null);
                                                if (Convert.ToBoolean(loObjCount))
                                                {
                                                    object[] loAttribs = (object[])loObjEntity.GetType().InvokeMember("GetAttributes", System.Reflection.BindingFlags.InvokeMethod, null, loObjEntity, null);
                                                    if (loAttribs != null)
                                                    {
                                                        loObjCount = loAttribs.GetType().InvokeMember("Length", System.Reflection.BindingFlags.GetProperty, null, loAttribs, null);
                                                        if (loObjCount != null)
                                                        {
                                                            liAttrCount = Convert.ToInt32(loObjCount);

                                                            for (liAIdx = 0; liAIdx < liAttrCount; liAIdx++)
                                                            {
                                                                loArgs[0] = liAIdx;
                                                                loObjCount = loAttribs[liAIdx].GetType().InvokeMember("TagString", System.Reflection.BindingFlags.GetProperty, null, loAttribs[liAIdx], null);

                                                                // Tags are matched trimmed and upper-cased on both
                                                                // sides.
                                                                if ((loObjCount != null) && ((loObjCount.ToString().Trim().ToUpper()) == (vsAttrib.Trim().ToUpper())))
                                                                {

                                                                    // Every matching attribute receives the same
                                                                    // argument array and the loop keeps going, so a tag
                                                                    // repeated in one block, or present in many blocks,
                                                                    // is updated everywhere.
                                                                    loAttribs[liAIdx].GetType().InvokeMember("TextString", System.Reflection.BindingFlags.SetProperty, null, loAttribs[liAIdx],loParams);
                                                                    lReturnCode = ReturnCodes.Success;
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (System.Exception eX)
            {
                rsErr = eX.Message;
            }

            return lReturnCode;
        }

        /// <summary>
        /// Selection-set variant. GetBlocks collects block references by name, GetAttribute picks
        /// the tag in each, and TextString is set on every hit. "*" or an empty name means any
        /// block. Returns Success if any block was updated. AutoCad_SetValues uses this overload.
        /// </summary>
        public  ReturnCodes SetAttributeValue(string vsBlockName, string vsAttribName, string vsValue, ref string rsErr)
        {
            ReturnCodes lReturnCode = ReturnCodes.Failure;
            string lsBlock = string.Empty;
            
                        
            object[] loBlocks = null;
            object loBlock = null;
            int i;
            object[] loParams = new object[1];
 

            try
            {
                // Normalising here means GetBlocks always receives "*" or a real name, never an
                // empty string, from this caller.
                if (vsBlockName == "*" || vsBlockName == string.Empty)
                    lsBlock="*";
                else
                    lsBlock=vsBlockName;


                // GetBlocks returns Success even for an empty selection. In that case loBlocks has
                // length 0, the loop does nothing, and the method returns Failure.
                if (GetBlocks(lsBlock, ref loBlocks, ref rsErr) == ReturnCodes.Success)
                {
                    for (i = 0; i < loBlocks.Length; i++)
                    {
                        // GetAttribute returns NoDocuments, not Success, for a block that has
                        // attributes but none with this tag. Such blocks are skipped, and rsErr
                        // may still hold "Attribute Not Found" from one of them when the method
                        // returns Success.
                        if (GetAttribute(vsAttribName, loBlocks[i], ref loBlock, ref rsErr) == ReturnCodes.Success)
                        {
                            loParams[0] =vsValue;

                            // Each block gets its own TextString set. Changes stay in the drawing
                            // until it is saved or closed with saving.
                            loBlock.GetType().InvokeMember("TextString", System.Reflection.BindingFlags.SetProperty, null, loBlock, loParams);
                            
                            lReturnCode = ReturnCodes.Success;
                        }
                    }
                }

            }
            catch (System.Exception eX)
            {
                rsErr = eX.Message;
            }

            loBlocks = null;
            loBlock = null;
            loParams = null;


            return lReturnCode;
        }


        /// <summary>
        /// Get a document property value
        /// </summary>
        /// <param name="vsProperty">Name of the property</param>
        /// <param name="roValue">Value of the property</param>
        /// <param name="rsErr">error string</param>
        /// <returns></returns>
        public  ReturnCodes GetPropertyValue(string vsProperty, ref object roValue, ref string rsErr)
        {
            // Reads any document property by name through late binding. FullName and Name are read
            // the same way elsewhere in this class. An unknown name makes InvokeMember throw,
            // giving Failure with the exception text.
            ReturnCodes lReturnCode = ReturnCodes.Failure;

            try
            {
                if (moAcadApp != null && moActiveDoc != null)
                {
                    roValue = moActiveDoc.GetType().InvokeMember(vsProperty, System.Reflection.BindingFlags.GetProperty, null, moActiveDoc, null);
                    // Success does not depend on the value read. A property that exists but
                    // returns null still succeeds, with roValue null. Validate_Property is the
                    // variant that treats null as missing.
                    lReturnCode = ReturnCodes.Success;
                }

            }
            catch (System.Exception eX)
            {
                rsErr = eX.Message;
            }

            return lReturnCode;
        }

        #endregion

        #region Validate Named fields

        /// <summary>
        /// Validate the existence of am attribute in any of the BLOCKS found in a drawing.
        /// </summary>
        /// <param name="vsBlock">Block Name</param>
        /// <param name="vsAttrib">Attribute Name</param>
        /// <param name="rsErr">error string</param>
        /// <returns></returns>
        public  ReturnCodes Validate_Attribute(string vsBlock, string vsAttrib, ref string rsErr)
        {
            // Same model-space scan as the block-filtered GetAttributeValue, but only the return
            // code matters. Success means at least one block named vsBlock (any case) has an
            // attribute tagged vsAttrib (trimmed, any case). AutoCad_ValidateValue and
            // AutoCAD_ValidateValue call it for attribute rows.
            ReturnCodes lReturnCode = ReturnCodes.Failure;

            object[] loArgs;
            int[] loIndices = new int[1];
            object[] loParams = new object[1];
            object loObjCount = null;
            object loObjCollection = null;
            object loObjEntity = null;
            string lsCompoAttr = string.Empty;
            int liIdx;
            int liAIdx, liItmCount = 0;
            int liAttrCount = 0;

            lsCompoAttr = string.Empty;

            try
            {


                if (moAcadApp != null && moActiveDoc != null)
                {
                    loObjCollection = moActiveDoc.GetType().InvokeMember("ModelSpace", System.Reflection.BindingFlags.GetProperty, null, moActiveDoc, null);
                    if (loObjCollection != null)
                    {
                        loObjCount = loObjCollection.GetType().InvokeMember("Count", System.Reflection.BindingFlags.GetProperty, null, loObjCollection, null);
                        if (loObjCount != null)
                        {
                            liItmCount = Convert.ToInt32(loObjCount);
                            if (liItmCount > 0)
                            {
                                loArgs = null;
                                loArgs = new object[1];
                                for (liIdx = 0; liIdx < liItmCount; liIdx++)
                                {
                                    loArgs[0] = liIdx;
                                    loObjEntity = loObjCollection.GetType().InvokeMember("Item", System.Reflection.BindingFlags.InvokeMethod, null, loObjCollection, loArgs);

                                    if (loObjEntity != null)
                                    {
                                        loObjCount = loObjEntity.GetType().InvokeMember("ObjectName", System.Reflection.BindingFlags.GetProperty, null, loObjEntity, null);
                                        if (loObjCount.Equals("AcDbBlockReference"))
                                        {
                                            loObjCount = loObjEntity.GetType().InvokeMember("Name", System.Reflection.BindingFlags.GetProperty, null, loObjEntity, null);
                                            // The block name comparison ignores case but does not
                                            // trim, so stray spaces in a LOCATION cell make the
                                            // block miss.
                                            if ((loObjCount.ToString().ToUpper()).Equals(vsBlock.ToUpper()))
                                            {
                                                loObjCount = loObjEntity.GetType().InvokeMember("HasAttributes", System.Reflection.BindingFlags.GetProperty, null, loObjEntity, null);
                                                if (Convert.ToBoolean(loObjCount))
                                                {
                                                    object[] loAttribs = (object[])loObjEntity.GetType().InvokeMember("GetAttributes", System.Reflection.BindingFlags.InvokeMethod, null, loObjEntity, null);
                                                    if (loAttribs != null)
                                                    {
                                                        loObjCount = loAttribs.GetType().InvokeMember("Length", System.Reflection.BindingFlags.GetProperty, null, loAttribs, null);
                                                        if (loObjCount != null)
                                                        {
                                                            liAttrCount = Convert.ToInt32(loObjCount);

                                                            for (liAIdx = 0; liAIdx < liAttrCount; liAIdx++)
                                                            {
                                                                loArgs[0] = liAIdx;
                                                                loObjCount = loAttribs[liAIdx].GetType().InvokeMember("TagString", System.Reflection.BindingFlags.GetProperty, null, loAttribs[liAIdx], null);

                                                                if ((loObjCount != null) && ((loObjCount.ToString().Trim().ToUpper()) == (vsAttrib.Trim().ToUpper())))
                                                                {

                                                                    loObjCount = loAttribs[liAIdx].GetType().InvokeMember("TextString", System.Reflection.BindingFlags.GetProperty, null, loAttribs[liAIdx], null);
                                                                    if (loObjCount != null)
                                                                        lsCompoAttr = loObjCount.ToString();
                                                                    else
                                                                        lsCompoAttr = string.Empty;
                                                                    // Success is set for every match, and the scan still
                                                                    // visits the rest of model space afterwards.
                                                                    lReturnCode = ReturnCodes.Success;
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (System.Exception eX)
            {
                rsErr = eX.Message;
            }

            return lReturnCode;
        }

        /// <summary>
        /// Validate the existence of am attribute in any of the BLOCKS found in a drawing.
        /// </summary>
        /// <param name="vsAttrib">Attribute Name</param>
        /// <param name="rsErr">Error String</param>
        /// <returns></returns>
        public  ReturnCodes Validate_Attribute(string vsAttrib, ref string rsErr)
        {
            // Tag-only variant. Any block reference in model space with an attribute tagged
            // vsAttrib makes it succeed, regardless of the block's name.
            ReturnCodes lReturnCode = ReturnCodes.Failure;

            object[] loArgs;
            int[] loIndices = new int[1];
            object[] loParams = new object[1];
            object loObjCount = null;
            object loObjCollection = null;
            object loObjEntity = null;
            string lsCompoAttr = string.Empty;
            int liIdx;
            int liAIdx, liItmCount = 0;
            int liAttrCount = 0;

            lsCompoAttr = string.Empty;

            try
            {

                if (moAcadApp != null && moActiveDoc != null)
                {
                    loObjCollection = moActiveDoc.GetType().InvokeMember("ModelSpace", System.Reflection.BindingFlags.GetProperty, null, moActiveDoc, null);
                    if (loObjCollection != null)
                    {
                        loObjCount = loObjCollection.GetType().InvokeMember("Count", System.Reflection.BindingFlags.GetProperty, null, loObjCollection, null);
                        if (loObjCount != null)
                        {
                            liItmCount = Convert.ToInt32(loObjCount);
                            if (liItmCount > 0)
                            {
                                loArgs = null;
                                loArgs = new object[1];
                                for (liIdx = 0; liIdx < liItmCount; liIdx++)
                                {
                                    loArgs[0] = liIdx;
                                    loObjEntity = loObjCollection.GetType().InvokeMember("Item", System.Reflection.BindingFlags.InvokeMethod, null, loObjCollection, loArgs);

                                    if (loObjEntity != null)
                                    {
                                        loObjCount = loObjEntity.GetType().InvokeMember("ObjectName", System.Reflection.BindingFlags.GetProperty, null, loObjEntity, null);
                                        // Unlike the block-filtered variant, no Name is read, so
                                        // every attributed block reference in model space is
                                        // inspected.
                                        if (loObjCount.Equals("AcDbBlockReference"))
                                        {
                                                loObjCount = loObjEntity.GetType().InvokeMember("HasAttributes", System.Reflection.BindingFlags.GetProperty, null, loObjEntity, null);
                                                if (Convert.ToBoolean(loObjCount))
                                                {
                                                    object[] loAttribs = (object[])loObjEntity.GetType().InvokeMember("GetAttributes", System.Reflection.BindingFlags.InvokeMethod, null, loObjEntity, null);
                                                    if (loAttribs != null)
                                                    {
                                                        loObjCount = loAttribs.GetType().InvokeMember("Length", System.Reflection.BindingFlags.GetProperty, null, loAttribs, null);
                                                        if (loObjCount != null)
                                                        {
                                                            liAttrCount = Convert.ToInt32(loObjCount);

                                                            for (liAIdx = 0; liAIdx < liAttrCount; liAIdx++)
                                                            {
                                                                loArgs[0] = liAIdx;
                                                                loObjCount = loAttribs[liAIdx].GetType().InvokeMember("TagString", System.Reflection.BindingFlags.GetProperty, null, loAttribs[liAIdx], null);

                                                                if ((loObjCount != null) && ((loObjCount.ToString().Trim().ToUpper()) == (vsAttrib.Trim().ToUpper())))
                                                                {

                                                                    loObjCount = loAttribs[liAIdx].GetType().InvokeMember("TextString", System.Reflection.BindingFlags.GetProperty, null, loAttribs[liAIdx], null);
                                                                    if (loObjCount != null)
                                                                        lsCompoAttr = loObjCount.ToString();
                                                                    else
                                                                        lsCompoAttr = string.Empty;
                                                                    // One matching attribute anywhere is enough for
                                                                    // Success.
                                                                    lReturnCode = ReturnCodes.Success;
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (System.Exception eX)
            {
                rsErr = eX.Message;
            }

            return lReturnCode;
        }

        /// <summary>
        /// Validate the existence of a property
        /// </summary>
        /// <param name="vsProperty">Property Name</param>
        /// <param name="rsErr">error string</param>
        /// <returns></returns>
        public  ReturnCodes Validate_Property(string vsProperty, ref string rsErr)
        {
            // A property counts as present when reading it returns a non-null value. An unknown
            // name throws and gives Failure with the exception text in rsErr. A known property
            // that returns null gives Failure with rsErr untouched.
            ReturnCodes lReturnCode = ReturnCodes.Failure;
            object loResult = null;
            try
            {
                if (moAcadApp != null && moActiveDoc != null)
                {
                    // The property name is passed straight to InvokeMember, so its spelling must
                    // match the document's member name.
                    loResult = moActiveDoc.GetType().InvokeMember(vsProperty, System.Reflection.BindingFlags.GetProperty, null, moActiveDoc, null);
                    
                        if (loResult != null)
                        lReturnCode = ReturnCodes.Success;

                }

            }
            catch (System.Exception eX)
            {
                rsErr = eX.Message;
            }

            return lReturnCode;
        }

        #endregion

        #region Save/Close/Terminate

        /// <summary>
        /// Save the active drawing and keep it opened.
        /// </summary>
        /// <param name="vsPath">Full path of the drawing</param>
        /// <param name="rsErr">error string</param>
        /// <returns></returns>
        public  ReturnCodes SaveDocument(string vsPath, ref string rsErr)
        {
            // An empty vsPath means save in place, which is only allowed once the document has a
            // non-empty Path. Any other vsPath calls SaveAs with that path.
            ReturnCodes lReturnCode = ReturnCodes.Failure;

            try
            {
                object loObjPath=null;
                if (moAcadApp != null && moActiveDoc != null)
                {
                    if (vsPath == string.Empty)
                    {
                        // Path is read as the document's folder. An empty value is taken to mean
                        // the drawing was never saved, so Save is refused and the caller is asked
                        // to save once first.
                        loObjPath = moActiveDoc.GetType().InvokeMember("Path", System.Reflection.BindingFlags.GetProperty, null, moActiveDoc, null);
                        if (loObjPath != null && loObjPath.ToString() != string.Empty)
                        {
                            try
                            {
                                // Save has its own try so its failure is reported with the
                                // exception text while the outer structure still returns a code.
                                moActiveDoc.GetType().InvokeMember("Save", System.Reflection.BindingFlags.InvokeMethod, null, moActiveDoc, null);
                                lReturnCode = ReturnCodes.Success;
                            }
                            catch (System.Exception eX)
                            {
                                rsErr = eX.Message;
                            }
                        }
                        else
                        {
                            rsErr = "The current document is not saved yet. Please Save it once.";
                        }
                    }
                    else
                    {
                        object[] loParams = new object[1];
                        loParams[0] = vsPath;
                        try
                        {
                            // SaveAs receives vsPath as its only argument, so the target format
                            // and other options are whatever the application applies by default.
                            moActiveDoc.GetType().InvokeMember("SaveAs", System.Reflection.BindingFlags.InvokeMethod, null, moActiveDoc, loParams);
                            lReturnCode = ReturnCodes.Success;
                        }
                        catch (System.Exception Ex)
                        {
                            rsErr = Ex.Message;
                            // On SaveAs failure the message goes into rsErr and is also shown in a
                            // modal MessageBox, which blocks the calling thread until it is
                            // dismissed.
                            MessageBox.Show("****Save Failed : " + vsPath + "  eX.Message : " + Ex.Message + "   eX.ToString :  " + Ex.ToString());
                        }
                    }
                }
                else
                {
                    rsErr = "No active document found";
                }
            }
            catch (System.Exception eX)
            {
                rsErr = eX.Message;
            }

            return lReturnCode;
        }

        /// <summary>
        /// Close the currently open document. If the document has been changed, you will get a warning message.
        /// </summary>
        /// <param name="vSavemode">SaveMode</param>
        /// <param name="rsErr">error string</param>
        /// <returns></returns>
        public  ReturnCodes CloseDocument(SaveMode vSavemode, ref string rsErr)
        {
            // Closes moActiveDoc. Abandon closes without saving. Save requires a document that has
            // been saved before (non-empty Path); it regenerates the drawing and then closes with
            // saving. moActiveDoc is not cleared, so reopen or reconnect before further document
            // calls.
            ReturnCodes lReturnCode = ReturnCodes.Failure;

            try
            {
                object[] loParams;
                object loObjPath = null;
                if (moActiveDoc != null)
                {
                    if (vSavemode == SaveMode.Abandon)
                    {
                        loParams = new object[1];
                        // False as the Close argument discards changes; the Save branch below
                        // passes true instead.
                        loParams[0] = false;
                        moActiveDoc.GetType().InvokeMember("Close", System.Reflection.BindingFlags.InvokeMethod, null, moActiveDoc, loParams);
                        lReturnCode = ReturnCodes.Success;
                    }
                    else
                    {
                        loObjPath = moActiveDoc.GetType().InvokeMember("Path", System.Reflection.BindingFlags.GetProperty, null, moActiveDoc, null);
                        // The same "saved at least once" test as SaveDocument. An unsaved drawing
                        // gives Failure and stays open.
                        if (loObjPath != null && loObjPath.ToString() != string.Empty)
                        {
                            loParams = new object[1];
                            loParams[0] = "1";
                            // Regen runs before Close, so the drawing is regenerated just before
                            // it is saved on close.
                            moActiveDoc.GetType().InvokeMember("Regen", System.Reflection.BindingFlags.InvokeMethod, null, moActiveDoc, loParams);
                            loParams = new object[1];
                            loParams[0] = true;
                            moActiveDoc.GetType().InvokeMember("Close", System.Reflection.BindingFlags.InvokeMethod, null, moActiveDoc, loParams);
                            lReturnCode = ReturnCodes.Success;
                        }
                        else
                        {
                            rsErr = "The current document is not saved yet. Please Save it once.";
                        }
                    }
                }
                else
                {
                    // Reached when no connect or open has set the working document.
                    rsErr = "No active document found.";
                }
            }
            catch (System.Exception eX)
            {
                rsErr = eX.Message;
            }

            return lReturnCode;
        }

        /// <summary>
        /// Quit the AutoCAD application. If there are unsaved changes, you will get a warning message.
        /// </summary>
        /// <param name="rsErr">error string</param>
        /// <returns></returns>
        public  ReturnCodes QuitApplication(ref string rsErr)
        {
            // Quits the application held in moAcadApp and drops both references. After this call
            // every document method returns Failure until a new connect or start.
            ReturnCodes lReturnCode = ReturnCodes.Failure;

            try
            {
                if (moAcadApp != null)
                {
                    // Quit is called before the fields are cleared. If it throws, both fields keep
                    // their references and the catch returns Failure.
                    moAcadApp.GetType().InvokeMember("Quit", System.Reflection.BindingFlags.InvokeMethod, null, moAcadApp, null);
                    lReturnCode = ReturnCodes.Success;
                    // Dropping both references and forcing a collection that waits for pending
                    // finalizers lets the runtime release the COM wrappers it no longer holds,
                    // rather than waiting for a later collection.
                    moAcadApp = null;
                    moActiveDoc = null;
                    GC.Collect();
                    GC.WaitForPendingFinalizers(); 
                }
                else
                {
                    // Reached only when no application is held.
                    rsErr = "No active documents found.";
                }
            }
            catch (System.Exception eX)
            {
                rsErr = eX.Message;
            }

            return lReturnCode;
        }

        #endregion

        #region Attribute Functions
        /// <summary>
        /// Returns -1 if Error. 1 if the given selection set exists. 0 if selection set doesnt exist
        /// </summary>
        /// <param name="vsName"></param>
        /// <param name="viRemove"></param>
        /// <param name="rsErr"></param>
        /// <returns></returns>
        private int IsSelectionSetFound(string vsName, int viRemove, ref string rsErr)
        {
            // Returns -1 when there is no document or a call throws. Returns 1 when a set with
            // this name (trimmed, any case) was found and viRemove is 1, so it was deleted.
            // Returns 0 otherwise. A match with viRemove other than 1 also yields 0, because
            // liFound is only set on deletion.
            object[] loParams;
            object loSelSets = null;
            int liReturn = -1;
            int liIndex;
            int liFound = 0;
            int liCount = 0;
            object loObjCount = null;
            object loObjItem = null;
            try
            {
                // Without both references the method returns -1 with a message. Callers that test
                // != -1 treat this as a hard failure.
                if (moActiveDoc != null && moAcadApp!=null)
                {
                    loSelSets = moActiveDoc.GetType().InvokeMember("SelectionSets", System.Reflection.BindingFlags.GetProperty, null, moActiveDoc, null);
                    if (loSelSets != null)
                    {
                        loObjCount = loSelSets.GetType().InvokeMember("Count", System.Reflection.BindingFlags.GetProperty, null, loSelSets, null);
                        if (loObjCount != null)
                        {
                            // The SelectionSets collection is read fresh on each call, so sets
                            // added by other code are seen too.
                            liCount = Convert.ToInt32(loObjCount);
                            loParams = new object[1];
                            
                            // The loop stops at the first name match via break, whether or not it
                            // deleted anything.
                            for (liIndex = 0; liIndex < liCount; liIndex++)
                            {
                                loParams[0] = liIndex;
                                loObjItem = loSelSets.GetType().InvokeMember("Item", System.Reflection.BindingFlags.InvokeMethod, null, loSelSets, loParams);
                                loObjCount = loObjItem.GetType().InvokeMember("Name", System.Reflection.BindingFlags.GetProperty, null, loObjItem, null);
                                // Both names are trimmed and upper-cased, so " w_sset_main " would
                                // match the constant name.
                                if ((loObjCount.ToString().Trim().ToUpper()) == (vsName.Trim().ToUpper()))
                                {
                                    if (viRemove == 1)
                                    {
                                        liFound = 1;
                                        // Deleting frees the name, so the Add calls that follow in
                                        // GetBlocks, MakeSelectionSet and the other callers work
                                        // on a name no longer in the collection.
                                        loObjItem.GetType().InvokeMember("Delete", System.Reflection.BindingFlags.InvokeMethod, null, loObjItem, null);
                                        // rsErr is overwritten with "Deleted". A caller passing
                                        // its own error string sees this text after a successful
                                        // delete.
                                        rsErr = "Deleted";
                                        liReturn = 1;
                                    }
                                    break;
                                }
                            }
                            // Callers other than SelectionSet only test != -1, so both 0 and 1
                            // mean the name is free to add.
                            if (liFound == 0)
                            {
                                liReturn = 0;
                            }
                        }
                        else
                        {
                            // A collection or count that cannot be read counts as "not found", not
                            // as an error.
                            liReturn = 0;
                        }
                    }
                    else
                    {
                        liReturn = 0;
                    }
                }
                else
                {
                    rsErr = "No active documents found!.";
                }
            }
            catch (System.Exception eX)
            {
                rsErr = eX.Message;
            }
            return liReturn;
        }
        /// <summary>
        /// Row-driven reader for the working document that is already open. For each row of table 0
        /// it reads CHAR_MODE, LOCATION and CONTAINER, fetches the value, and writes TARGET_EXISTS
        /// (1 found, 0 not found, "-1" skipped) plus VALUE or EXCEPTION. Unlike AutoCAD_GetValues
        /// it neither opens nor closes a drawing.
        /// </summary>
        public ReturnCodes AutoCad_GetValues(ref DataSet roDsAutoCADFileData, ref string rsErr)
        {
            ReturnCodes lReturnCode = ReturnCodes.Failure;
            int liIdx = 0;
            int liRecordCnt = 0;
            int liReadMode = 0;
            string lsAttributeBlock = "";
            string lsAttribute = "";
            object loValue = null;
            string lsException = "";
            int liTargetExists = -1;

            try
            {

                // The row count is taken once. The loop only edits cells, so the count stays valid
                // throughout.
                liRecordCnt = roDsAutoCADFileData.Tables[0].Rows.Count;
                for (liIdx = 0; liIdx < liRecordCnt; liIdx++)
                {
                    // CHAR_MODE must hold an integer. A DBNull cell becomes an empty string,
                    // Convert.ToInt32 throws, and the whole loop ends in the catch with Failure,
                    // leaving the rows before it already updated.
                    liReadMode = Convert.ToInt32(roDsAutoCADFileData.Tables[0].Rows[liIdx]["CHAR_MODE"].ToString());

                    lsAttributeBlock = roDsAutoCADFileData.Tables[0].Rows[liIdx]["LOCATION"].ToString();
                    lsAttribute = roDsAutoCADFileData.Tables[0].Rows[liIdx]["CONTAINER"].ToString();

                    // A row with both LOCATION and CONTAINER empty has nothing to look up. It is
                    // flagged "-1" and skipped.
                    if (lsAttributeBlock.Equals("") && lsAttribute.Equals(""))
                    {
                        roDsAutoCADFileData.Tables[0].Rows[liIdx]["TARGET_EXISTS"] = "-1"; //no compositions
                        continue;
                    }



                    // Reset per row so the outcome of the previous row cannot leak into this one.
                    liTargetExists = -1;
                    switch (liReadMode)
                    {

                        // Mode 0 reads an attribute, with LOCATION as the block name and CONTAINER
                        // as the tag. Mode 1 reads a document property named by CONTAINER. Any
                        // other mode leaves liTargetExists at -1, and the row is marked as failed.
                        case 0:
                            if (GetAttributeValue(lsAttributeBlock, lsAttribute, ref loValue, ref lsException) == ReturnCodes.Success)
                                liTargetExists = 1;
                            break;
                        case 1:
                            if (GetPropertyValue(lsAttribute, ref loValue, ref lsException) == ReturnCodes.Success)
                                liTargetExists = 1;
                            break;

                    }
                    if (liTargetExists != 1)
                    {

                        roDsAutoCADFileData.Tables[0].Rows[liIdx]["TARGET_EXISTS"] = 0; //failed
                        // EXCEPTION receives the callee's rsErr text for the failed lookup.
                        roDsAutoCADFileData.Tables[0].Rows[liIdx]["EXCEPTION"] = lsException;
                    }
                    else
                    {
                        roDsAutoCADFileData.Tables[0].Rows[liIdx]["TARGET_EXISTS"] = 1; //success
                        // loValue is stored as returned; for properties it can be any boxed type
                        // the document property yields.
                        roDsAutoCADFileData.Tables[0].Rows[liIdx]["VALUE"] = loValue;
                    }
                }
                // AcceptChanges commits the edits, so afterwards the rows report Unchanged and
                // GetChanges returns nothing for them.
                roDsAutoCADFileData.AcceptChanges();
                lReturnCode = ReturnCodes.Success;
            }
            catch (System.Exception eX)
            {
                rsErr = eX.Message;
            }

            return lReturnCode;
        }

        /// <summary>
        /// Same row loop as AutoCad_GetValues, but it only checks existence: Validate_Attribute for
        /// mode 0 (block in LOCATION, tag in CONTAINER) and Validate_Property for mode 1 (property
        /// in CONTAINER). VALUE is never written.
        /// </summary>
        public ReturnCodes AutoCad_ValidateValue(ref DataSet roDsAutoCADFileData, ref string rsErr)
        {
            ReturnCodes lReturnCode = ReturnCodes.Failure;
            int liIdx = 0;
            int liRecordCnt = 0;
            int liReadMode = 0;
            string lsAttributeBlock = "";
            string lsAttribute = "";
            string lsException = "";
            int liTargetExists = -1;

            try
            {

                liRecordCnt = roDsAutoCADFileData.Tables[0].Rows.Count;
                for (liIdx = 0; liIdx < liRecordCnt; liIdx++)
                {
                    liReadMode = Convert.ToInt32(roDsAutoCADFileData.Tables[0].Rows[liIdx]["CHAR_MODE"].ToString());

                    lsAttributeBlock = roDsAutoCADFileData.Tables[0].Rows[liIdx]["LOCATION"].ToString();
                    lsAttribute = roDsAutoCADFileData.Tables[0].Rows[liIdx]["CONTAINER"].ToString();

                    if (lsAttributeBlock.Equals("") && lsAttribute.Equals(""))
                    {
                        roDsAutoCADFileData.Tables[0].Rows[liIdx]["TARGET_EXISTS"] = "-1"; //no compositions
                        continue;
                    }

                    liTargetExists = -1;
                    switch (liReadMode)
                    {

                        case 0:
                            // Uses the block-filtered overload, so an attribute with the right tag
                            // on a block with another name does not count.
                            if (Validate_Attribute(lsAttributeBlock, lsAttribute, ref lsException) == ReturnCodes.Success)
                                liTargetExists = 1;
                            break;
                        case 1:
                            // A property whose value is null counts as missing here, because
                            // Validate_Property requires a non-null value.
                            if (Validate_Property(lsAttribute, ref lsException) == ReturnCodes.Success)
                                liTargetExists = 1;
                            break;

                    }
                    if (liTargetExists != 1)
                    {

                        roDsAutoCADFileData.Tables[0].Rows[liIdx]["TARGET_EXISTS"] = 0; //failed
                        roDsAutoCADFileData.Tables[0].Rows[liIdx]["EXCEPTION"] = lsException;
                    }
                    else
                    {
                        // EXCEPTION is left as it was for rows that pass.
                        roDsAutoCADFileData.Tables[0].Rows[liIdx]["TARGET_EXISTS"] = 1; //success
                    }
                }
                roDsAutoCADFileData.AcceptChanges();
                lReturnCode = ReturnCodes.Success;
            }
            catch (System.Exception eX)
            {
                rsErr = eX.Message;
            }

            return lReturnCode;
        }

        /// <summary>
        /// Write counterpart. The VALUE of each row is pushed into attributes through the
        /// selection-set overload of SetAttributeValue. Only mode 0 is handled; mode 1 and any
        /// other mode are marked TARGET_EXISTS 0. Changes stay in the open document until
        /// SaveDocument, or CloseDocument with Save.
        /// </summary>
        public ReturnCodes AutoCad_SetValues(ref DataSet roDsAutoCADFileData, ref string rsErr)
        {
            ReturnCodes lReturnCode = ReturnCodes.Failure;
            int liIdx = 0;
            int liRecordCnt = 0;
            int liReadMode = 0;
            string lsAttributeBlock = "";
            string lsAttribute = "";
            string lsException = "";
            int liTargetExists = -1;
            string lsValue = "";

            try
            {
                liRecordCnt = roDsAutoCADFileData.Tables[0].Rows.Count;
                for (liIdx = 0; liIdx < liRecordCnt; liIdx++)
                {
                    liReadMode = Convert.ToInt32(roDsAutoCADFileData.Tables[0].Rows[liIdx]["CHAR_MODE"].ToString());

                    lsAttributeBlock = roDsAutoCADFileData.Tables[0].Rows[liIdx]["LOCATION"].ToString();
                    lsAttribute = roDsAutoCADFileData.Tables[0].Rows[liIdx]["CONTAINER"].ToString();
                    // VALUE is read with ToString, so a DBNull cell becomes an empty string and
                    // the attribute is cleared.
                    lsValue = roDsAutoCADFileData.Tables[0].Rows[liIdx]["VALUE"].ToString();

                    if (lsAttributeBlock.Equals("") && lsAttribute.Equals(""))
                    {
                        roDsAutoCADFileData.Tables[0].Rows[liIdx]["TARGET_EXISTS"] = "-1"; //no compositions
                        continue;
                    }

                    liTargetExists = -1;
                    switch (liReadMode)
                    {

                        case 0:
                            // An empty LOCATION turns into "*" inside SetAttributeValue, so the
                            // tag is written on every block that carries it.
                            if (SetAttributeValue(lsAttributeBlock, lsAttribute, lsValue, ref lsException) == ReturnCodes.Success)
                                liTargetExists = 1;
                            break;
                    }

                    if (liTargetExists != 1)
                    {

                        roDsAutoCADFileData.Tables[0].Rows[liIdx]["TARGET_EXISTS"] = 0; //failed
                        roDsAutoCADFileData.Tables[0].Rows[liIdx]["EXCEPTION"] = lsException;
                    }
                    else
                    {
                        roDsAutoCADFileData.Tables[0].Rows[liIdx]["TARGET_EXISTS"] = 1; //success
                    }
                }
                roDsAutoCADFileData.AcceptChanges();
                lReturnCode = ReturnCodes.Success;
            }
            catch (System.Exception eX)
            {
                rsErr = eX.Message;
            }

            return lReturnCode;
        }

        /// <summary>
        /// Works only through the document's SelectionSets collection, using a set named DELWRENCH.
        /// </summary>
        public ReturnCodes SelectionSet(string vsAttrib, ref object rsValue, ref string rsErr)
        {
            ReturnCodes lReturnCode = ReturnCodes.Failure;

            object[] loArgs;
            int[] loIndices = new int[1];
            object[] loParams = new object[1];
            object loObjCount = null;
            object loObjCollection = null;
            object loObjEntity = null;
            int liIdx;
 

            rsValue = string.Empty;

            try
            {


                if (moAcadApp != null && moActiveDoc != null)
                {
                    loObjCollection = moActiveDoc.GetType().InvokeMember("SelectionSets", System.Reflection.BindingFlags.GetProperty, null, moActiveDoc, null);
                    if (loObjCollection != null)
                    {
                        loArgs = null;
                        loArgs = new object[1];
                        loArgs[0] = "DELWRENCH";
                        // With viRemove 1, an existing DELWRENCH set is deleted and 1 is returned.
                        // The Add below therefore runs only when no such set existed beforehand.
                        if (IsSelectionSetFound("DELWRENCH", 1, ref rsErr) == 0)
                        {
                            loObjCollection.GetType().InvokeMember("Add", System.Reflection.BindingFlags.InvokeMethod, null, loObjCollection, loArgs);
                            loArgs = null;
                            loArgs = new object[5];
                            loArgs[0] = SelectionMode.acSelectionSetAll;

                            loArgs[1] = Type.Missing;
                            loArgs[2] = Type.Missing;
                            loArgs[3] = Type.Missing;
                            loArgs[4] = Type.Missing;
                            loObjCollection.GetType().InvokeMember("Select", System.Reflection.BindingFlags.InvokeMethod, null, loObjCollection, loArgs);
                            if (loObjEntity != null)
                            {
                                liIdx = Convert.ToInt32(loObjEntity);
                            }
                        }
                    }
                }
            }
            catch (System.Exception eX)
            {
                rsErr = eX.Message;
            }

            return lReturnCode;
        }
  
        #endregion

        /// <summary>
        /// Returns the model-space collection, or for paper space the PaperSpace property read with
        /// iSpaceIndex as its argument. moActiveDoc is not checked, so a null document surfaces as
        /// an exception recorded in rsErr.
        /// </summary>
        private ReturnCodes GetAcadSpace(AcadSpace iSpace, int iSpaceIndex, ref object roAcadSpace, ref string rsErr)
        {
            ReturnCodes lReturnCode = ReturnCodes.Failure;
            object[] loParams;
            object loObjCollection = null;
            try
            {
                // An AcadSpace value other than the two declared leaves the collection null, and
                // the method returns Failure.
                if (iSpace == AcadSpace.AcadModelSpace)
                {
                    loObjCollection = moActiveDoc.GetType().InvokeMember("ModelSpace", System.Reflection.BindingFlags.GetProperty, null, moActiveDoc, null);
                }
                else if (iSpace == AcadSpace.AcadPaperSpace)
                {
                    loParams = null;
                    loParams = new object[1];
                    loParams[0] = iSpaceIndex;
                    loObjCollection = moActiveDoc.GetType().InvokeMember("PaperSpace", System.Reflection.BindingFlags.GetProperty, null, moActiveDoc, loParams);
                }
                if(loObjCollection!=null)
                {
                    // roAcadSpace is only written on success; on failure the caller's reference is
                    // left as it was.
                    roAcadSpace=loObjCollection;
                    lReturnCode=ReturnCodes.Success;
                }
            }
            catch (System.Exception eX)
            {
                rsErr = eX.Message;
            }
            loParams = null;
            loObjCollection = null;
            return lReturnCode;
        }

        /// <summary>
        /// Collects block references through the shared C_SSET_NAME selection set. The filter pairs
        /// code 0 with "INSERT" and code 2 with the block name, so only entities matching both are
        /// kept. roBlocks receives a fresh array of the selected entities; an empty selection gives
        /// a zero-length array with Success.
        /// </summary>
        private ReturnCodes GetBlocks(string vsBlockName, ref object[] roBlocks, ref string rsErr)
        {
            ReturnCodes lReturnCode = ReturnCodes.Failure;
            string lsBlock = string.Empty;
            Int16[] loFilterType = new Int16[2];
            object[] loFilterData = new object[2];
            object[] loParams = new object[5];
            object loObjSelSet = null;
            object loObjCount = null;

            try
            {

                if (vsBlockName == string.Empty)
                    lsBlock = "*";
                else
                    lsBlock = vsBlockName;

                // This first delete is repeated inside MakeSelectionSet. The second call finds
                // nothing and returns 0, which still passes the != -1 test there.
                if (IsSelectionSetFound(C_SSET_NAME, 1, ref rsErr) != -1)
                {

                    // Filter codes and filter data are parallel arrays: element i of one pairs
                    // with element i of the other.
                    loFilterType[0] = 0;
                    loFilterData[0] = "INSERT";

                    loFilterType[1] = 2;
                    loFilterData[1] = vsBlockName;

                    // The two filter arrays become the fourth and fifth Select arguments. The two
                    // points in between are Type.Missing, so the late-bound call leaves them out.
                    loParams[0] = SelectionMode.acSelectionSetAll;
                    loParams[1] = Type.Missing;
                    loParams[2] = Type.Missing;
                    loParams[3] = loFilterType;
                    loParams[4] = loFilterData;

                    // MakeSelectionSet receives the finished argument array and passes it to
                    // Select unchanged.
                    if (MakeSelectionSet(C_SSET_NAME, loParams, ref loObjSelSet, ref rsErr) == ReturnCodes.Success)
                    {
                        loObjCount = loObjSelSet.GetType().InvokeMember("Count", System.Reflection.BindingFlags.GetProperty, null, loObjSelSet, null);
                        if (loObjCount != null)
                        {
                            // Count is converted through its string form. Items are then read by
                            // zero-based index from 0 to Count minus 1.
                            int liCount = Convert.ToInt32(loObjCount.ToString());
                            roBlocks = null;
                            // The array is sized to the count before filling, so roBlocks.Length
                            // always equals the selection's Count on Success.
                            roBlocks = new object[liCount];
                            loParams = null;
                            loParams = new object[1];
                            for (int i = 0; i < liCount; i++)
                            {
                                loParams[0] = i;
                                roBlocks[i] = loObjSelSet.GetType().InvokeMember("Item", System.Reflection.BindingFlags.InvokeMethod, null, loObjSelSet, loParams);
                            }
                            lReturnCode = ReturnCodes.Success;

                        }
                        else
                        {
                            // Only a null Count leads here; a count of zero is a normal, empty
                            // result.
                            rsErr = "Failed to fetch Block count";
                        }
                    }
                }
            }
            catch (System.Exception eX)
            {
                rsErr = eX.Message;
            }



            loFilterType = null;
            loFilterData = null;
            loParams = null;
            loObjSelSet = null;
            loObjCount = null;



            return lReturnCode;
        }

        /// <summary>
        /// Deletes any set of the same name, adds a new one to the document's SelectionSets, and
        /// runs Select with the caller's argument array unchanged. voParams must therefore be laid
        /// out as Select expects: mode, two points, filter codes, filter data. The new set stays in
        /// the document until its name is next deleted.
        /// </summary>
        private ReturnCodes MakeSelectionSet(string vsName, object[] voParams, ref object roSelSet, ref string rsErr)
        {
            object loObjSelSetColl = null;
            object loObjMySelSet = null;
            object[] loParams;
            ReturnCodes lReturnCode = ReturnCodes.Failure;
            try
            {
                // Any result other than -1 (deleted or never there) lets the Add go ahead under
                // the same name.
                if (IsSelectionSetFound(vsName, 1, ref rsErr) != -1)
                {
                    loObjSelSetColl = moActiveDoc.GetType().InvokeMember("SelectionSets", System.Reflection.BindingFlags.GetProperty, null, moActiveDoc, null);
                    if (loObjSelSetColl != null)
                    {
                        loParams = new object[1];
                        loParams[0] = vsName;
                        loObjMySelSet = loObjSelSetColl.GetType().InvokeMember("Add", System.Reflection.BindingFlags.InvokeMethod, null, loObjSelSetColl, loParams);

                        if (loObjMySelSet != null)
                        {
                            // Select fills the set in place. The set object itself is what goes
                            // back to the caller, and its Count and Item give the entities.
                            loObjMySelSet.GetType().InvokeMember("Select", System.Reflection.BindingFlags.InvokeMethod, null, loObjMySelSet, voParams);
                            roSelSet = loObjMySelSet;
                            lReturnCode = ReturnCodes.Success;
                        }
                    }
                    else
                    {
                        rsErr = "Failed to make selection set.";
                    }
                }
                else
                {
                    // Reached only when IsSelectionSetFound returned -1, meaning no document or an
                    // exception while scanning the sets.
                    rsErr = "failed to get Selectionset interface.";
                }
            }
            catch (System.Exception eX)
            {
                rsErr = eX.Message;
            }
            loObjSelSetColl = null;
            loObjMySelSet = null;
            loParams = null;
            return lReturnCode;
        }

        /// <summary>
        /// Fills roAttribs only for a block reference that reports attributes. Otherwise it returns
        /// Failure, leaves roAttribs as it was, and does not set rsErr.
        /// </summary>
        private ReturnCodes GetAttributes(object oBlock, ref object[] roAttribs, ref string rsErr)
        {
            object loParams = null;
            ReturnCodes lReturnCode = ReturnCodes.Failure;
            try
            {
                // loParams holds first the class name and then the HasAttributes flag; it is never
                // an argument array here.
                loParams = (oBlock).GetType().InvokeMember("ObjectName", System.Reflection.BindingFlags.GetProperty, null, oBlock, null);
                if (loParams.Equals("AcDbBlockReference"))
                {
                    loParams = (oBlock).GetType().InvokeMember("HasAttributes", System.Reflection.BindingFlags.GetProperty, null, oBlock, null);
                    if (Convert.ToBoolean(loParams))
                    {
                        // The attribute references are cast to object[], which GetAttribute then
                        // indexes directly.
                        roAttribs = (object[])(oBlock).GetType().InvokeMember("GetAttributes", System.Reflection.BindingFlags.InvokeMethod, null, oBlock, null);

                        if (roAttribs != null)
                        {
                            lReturnCode = ReturnCodes.Success;
                        }
                    }
                }
            }
            catch (System.Exception eX)
            {
                rsErr = eX.Message;
            }

            loParams = null;
            return lReturnCode;
        }

        /// <summary>
        /// Three outcomes. Success sets roAttrib to the matching attribute, the last one if the tag
        /// repeats, since the loop does not stop. NoDocuments with "Attribute Not Found" means the
        /// block has attributes but none match. Failure means the entity is not an attributed block
        /// reference or a call threw.
        /// </summary>
        private ReturnCodes GetAttribute(string vsAttribName, object oBlock, ref object roAttrib, ref string rsErr)
        {
            object[] loAttribs = null;
            int liAttrCount;
            int liAttrIdx;
            object[] loParams = new object[1];
            object loObjCount = null;
            ReturnCodes lReturnCode = ReturnCodes.Failure;
            int liFound = 0;
            try
            {
                // A block without attributes fails here, so rsErr is not set to "Attribute Not
                // Found" for it.
                if (GetAttributes(oBlock, ref loAttribs, ref rsErr) == ReturnCodes.Success)
                {
                    loObjCount = loAttribs.GetType().InvokeMember("Length", System.Reflection.BindingFlags.GetProperty, null, loAttribs, null);
                    if (loObjCount != null)
                    {
                        liAttrCount = Convert.ToInt32(loObjCount);

                        for (liAttrIdx = 0; liAttrIdx < liAttrCount; liAttrIdx++)
                        {
                            loParams[0] = liAttrIdx;
                            loObjCount = loAttribs[liAttrIdx].GetType().InvokeMember("TagString", System.Reflection.BindingFlags.GetProperty, null, loAttribs[liAttrIdx], null);

                            // Tags are compared trimmed and upper-cased, the same rule as the
                            // model-space scans.
                            if ((loObjCount != null) && ((loObjCount.ToString().Trim().ToUpper()) == (vsAttribName.Trim().ToUpper())))
                            {
                                liFound = 1;
                                roAttrib = loAttribs[liAttrIdx];
                                lReturnCode = ReturnCodes.Success;
                            }
                        }

                        // NoDocuments is reused here as "not found", which callers comparing with
                        // Success simply treat as a miss.
                        if (liFound == 0)
                        {
                            rsErr = "Attribute Not Found";
                            lReturnCode = ReturnCodes.NoDocuments;
                        }
                    }
                }
            }
            catch (System.Exception eX)
            {
                rsErr = eX.Message;
            }



            loAttribs = null;
            loParams = null;
            loObjCount = null;

            return lReturnCode;
        }
       
        /// <summary>
        /// Insert a raster image at the insertion point of the given attribute.
        /// </summary>
        /// <param name="vsBlockName"></param>
        /// <param name="vsAttribName"></param>
        /// <param name="vsPath"></param>
        /// <param name="rsErr"></param>
        /// <returns></returns>
        public ReturnCodes InsertImage(string vsBlockName, string vsAttribName, string vsPath, ref string rsErr)
        {
            // For each block reference matching vsBlockName ("*" or empty means any) that has
            // attribute vsAttribName, it reads that attribute's InsertionPoint and adds the raster
            // at vsPath to model space there. The two trailing AddRaster arguments are passed as 1
            // and 0. One image is added per matching block; Success means at least one was added.
            ReturnCodes lReturnCode = ReturnCodes.Failure;
            string lsBlock = string.Empty;            

            object[] loParams = new object[4];
            double[] loInsPoint=new double[3];                        
            object loObjItm;
            object[] loBlocks = null;
            object loBlock = null;
            object loObjRslt = null;
            int i;
            try
            {
                if (vsBlockName == "*" || vsBlockName == string.Empty)
                    lsBlock = "*";
                else
                    lsBlock = vsBlockName;

                // GetBlocks runs through the shared C_SSET_NAME selection set, which is deleted
                // and rebuilt by this call.
                if (GetBlocks(lsBlock, ref loBlocks, ref rsErr) == ReturnCodes.Success)
                {                    
                    for (i = 0; i < loBlocks.Length; i++)
                    {
                        if (GetAttribute(vsAttribName, loBlocks[i], ref loBlock, ref rsErr) == ReturnCodes.Success)
                        {
                            // The point is read from the attribute reference, not the block
                            // reference, so the image is placed where the attribute sits.
                            loObjItm = loBlock.GetType().InvokeMember("InsertionPoint", System.Reflection.BindingFlags.GetProperty, null, loBlock, null);
                            if (loObjItm != null)
                            {
                                // InsertionPoint comes back as a double array and is cast
                                // directly. The same array then becomes the AddRaster
                                // insertion-point argument.
                                loInsPoint = (double[])loObjItm;
                                loParams[0] = vsPath;
                                loParams[1] = loInsPoint;
                                loParams[2] = 1;
                                loParams[3] = 0;
                                // Model space is fetched again on every match. GetAcadSpace
                                // ignores the index for model space, so 0 has no effect here.
                                if (GetAcadSpace(AcadSpace.AcadModelSpace, 0, ref loObjRslt, ref rsErr) == ReturnCodes.Success)
                                {
                                    loObjItm = loObjRslt.GetType().InvokeMember("AddRaster", System.Reflection.BindingFlags.InvokeMethod, null, loObjRslt, loParams);
                                    lReturnCode = ReturnCodes.Success;
                                }
                            }
                            else
                            {
                                // A null InsertionPoint is recorded, but the loop continues with
                                // the next block.
                                rsErr = "Failed to calculate Insertion point.";
                            }                            
                        }
                    }
                }
            }
            catch (System.Exception eX)
            {
                rsErr = eX.Message;
            }




            loBlocks = null;
            loBlock = null;
            loParams = null;
            loInsPoint = null;
            loObjItm = null;
            loObjRslt = null;

            return lReturnCode;
        }

        /// <summary>
        /// Inserts a Block in the given space. Args - (Space,Space Index (For Layoutouts),BlockPath or Name,Insertpoint (3d array),Scale (3d array),RotationAngle (double),Password (for passwordprotected block))
        /// </summary>
        /// <param name="viSpace"></param>
        /// <param name="viSpaceIndex"></param>
        /// <param name="vsBlockPath"></param>
        /// <param name="vdInsPoint"></param>
        /// <param name="vdScale"></param>
        /// <param name="vdRotation"></param>
        /// <param name="vsPassword"></param>
        /// <param name="rsErr"></param>
        /// <returns></returns>
        public ReturnCodes InsertBlock(AcadSpace viSpace, int viSpaceIndex, string vsBlockPath, double[] vdInsPoint, double[] vdScale, double vdRotation, string vsPassword,ref string rsErr)
        {
            // Inserts the drawing at vsBlockPath into model space or into a layout's paper space.
            // Unusable geometry is replaced by defaults: a missing or wrong-length point becomes
            // (0,0,0), a wrong scale becomes (1,1,1), and a rotation outside 0 to 360 becomes 0,
            // so 450 and -10 both become 0.
            ReturnCodes lReturnCode = ReturnCodes.Failure;

            int iLayoutCnt=0;

            string lsBlockName=string.Empty;
            object[] loParams = new object[7];
            object[] loParamsLayout = new object[1];

            double[] loInsertPoint;
            object[] loRslt = null;
     

            object loObjCollection;
            object loObjCount;
            object loObjLayouts = null;
            object loObjEntity;
            object loObjRslt;

            try
            {
                
                // The file must exist even when a block with the same name is already in the
                // drawing, because this check runs before the name lookup.
                if (!File.Exists(vsBlockPath))
                    rsErr = "Specified block does not exist.";
                else if (moActiveDoc != null)
                {
                    // Fresh arrays are built, so the caller's arrays are never modified.
                    if (vdInsPoint == null || vdInsPoint.Length != 3)
                    {
                        vdInsPoint = null;
                        vdInsPoint = new double[3];
                        vdInsPoint[0] = 0;
                        vdInsPoint[1] = 0;
                        vdInsPoint[2] = 0;
                    }
                    if (vdScale == null || vdScale.Length != 3)
                    {
                        vdScale = null;
                        vdScale = new double[3];
                        vdScale[0] = 1;
                        vdScale[1] = 1;
                        vdScale[2] = 1;
                    }

                    if (vdRotation > 360 || vdRotation < 0)
                        vdRotation = 0;


                    // Argument order for InsertBlock: point, name or path, X, Y and Z scale,
                    // rotation, password. Slot 1 is filled only after GetBlocks has run.
                    loParams[0] = vdInsPoint;
                    loParams[2] = vdScale[0];
                    loParams[3] = vdScale[1];
                    loParams[4] = vdScale[2];
                    loParams[5] = vdRotation;
                    loParams[6] = vsPassword;
                    // The block name is the file name without its extension. "C:\Parts\Door.dwg"
                    // gives "Door.dwg"; IndexOf(".dwg") is 4, and Substring(0, 4) yields "Door".
                    // With no extension, GetExtension returns an empty string, IndexOf returns 0,
                    // and the name becomes empty.
                    lsBlockName = Path.GetFileName(vsBlockPath);
                    lsBlockName = lsBlockName.Substring(0, lsBlockName.IndexOf(Path.GetExtension(lsBlockName)));
                    // GetBlocks searches for existing references by that name through the shared
                    // selection set. A failure here stops the insert and prefixes its message.
                    if (GetBlocks(lsBlockName, ref loRslt, ref rsErr) == ReturnCodes.Success)
                    {
                        // If references with that name already exist in the drawing, the block is
                        // inserted by name. Otherwise the full file path is passed.
                        if (loRslt != null && loRslt.Length != 0)
                        {
                            loParams[1] = lsBlockName;
                        }
                        else
                        {
                            loParams[1]= vsBlockPath;
                        }
                        if (viSpace == AcadSpace.AcadModelSpace)
                        {
                            // Model space is read and InsertBlock is invoked on it in one step.
                            // The returned block reference object is not kept beyond this method.
                            loObjCollection = moActiveDoc.GetType().InvokeMember("ModelSpace", System.Reflection.BindingFlags.GetProperty, null, moActiveDoc, null);
                            loObjCollection = loObjCollection.GetType().InvokeMember("InsertBlock", System.Reflection.BindingFlags.InvokeMethod, null, loObjCollection, loParams);
                            lReturnCode = ReturnCodes.Success;
                        }
                        else
                        {
                            // For paper space, the layout is chosen by index and must satisfy
                            // viSpaceIndex <= Count - 2. With three layouts, only indexes 0 and 1
                            // pass.
                            loObjLayouts = moActiveDoc.GetType().InvokeMember("Layouts", System.Reflection.BindingFlags.GetProperty, null, moActiveDoc, null);
                            loObjCount = loObjLayouts.GetType().InvokeMember("Count", System.Reflection.BindingFlags.GetProperty, null, loObjLayouts, null);
                            if (loObjCount != null)
                                iLayoutCnt = Convert.ToInt32(loObjCount);
                            else
                                iLayoutCnt = 0;

                            if (viSpaceIndex <= (iLayoutCnt - 2))
                            {

                                loParamsLayout[0] = viSpaceIndex;
                                loObjEntity = loObjLayouts.GetType().InvokeMember("Item", System.Reflection.BindingFlags.InvokeMethod, null, loObjLayouts, loParamsLayout);

                                loParamsLayout[0] = loObjEntity;
                                // The chosen layout is made the ActiveLayout before PaperSpace is
                                // read, so that PaperSpace refers to it when the block is
                                // inserted.
                                loObjEntity = moActiveDoc.GetType().InvokeMember("ActiveLayout", System.Reflection.BindingFlags.SetProperty, null, moActiveDoc, loParamsLayout);

                                loObjCollection = moActiveDoc.GetType().InvokeMember("PaperSpace", System.Reflection.BindingFlags.GetProperty, null, moActiveDoc, null);
                                loObjCollection = loObjCollection.GetType().InvokeMember("InsertBlock", System.Reflection.BindingFlags.InvokeMethod, null, loObjCollection, loParams);
                                lReturnCode = ReturnCodes.Success;
                            }
                            else
                            {
                                rsErr = "Specified Layout does not exist.";
                            }

                        }
                    }
                    else
                    {
                        // The GetBlocks message is kept by appending it after this prefix.
                        rsErr = "Failed to get Blocks. ERROR : " + rsErr;
                    }
                }
                else
                {
                    rsErr = "No Active documents found open in AutoCAD";
                }
            }
            catch (System.Exception eX)
            {
                rsErr = eX.Message;
            }
            loRslt = null;
            loObjCollection = null;
            loParams = null;
            loParamsLayout = null;
            loObjLayouts = null;

            return lReturnCode;
        }

        /// <summary>
        /// Diagnostic routine. It recreates the W_SSET_TEST_ set, selects everything, and collects
        /// each block reference's IsXRef value into the local lsErr string.
        /// </summary>
        public int TestSelectionSet()
        {
            int liRetVal = -1;
            object[] loArgs;
            object[] loParams = new object[1];
            object loObjCollection = null;
            object loObjSelSet = null;
            object loObjEntity = null;
            int liFound=0;
            int liIdx, liItmCount = 0;
            int iCnt = 0;
            string lsErr=string.Empty;
            string lsVal=string.Empty;

            lsVal = string.Empty;

            try
            {

                if (moAcadApp != null && moActiveDoc != null)
                {
                    loArgs = new object[1];
                    loArgs[0] = "W_SSET_TEST_";
                    // Deleting first frees the name for the Add below. Only -1 (no document or an
                    // error) stops the routine.
                    liFound = IsSelectionSetFound("W_SSET_TEST_", 1, ref lsErr);
                    if (liFound != -1)
                    {
                        loObjCollection = moActiveDoc.GetType().InvokeMember("SelectionSets", System.Reflection.BindingFlags.GetProperty, null, moActiveDoc, null);
                        if (loObjCollection != null)
                        {
                            loObjSelSet = loObjCollection.GetType().InvokeMember("Add", System.Reflection.BindingFlags.InvokeMethod, null, loObjCollection, loArgs);
                            loParams[0] = 1;

                            loArgs = null;
                            loArgs = new object[5];

                            loArgs[0] = SelectionMode.acSelectionSetAll;
                            loArgs[1] = Type.Missing;
                            loArgs[2] = Type.Missing;
                            loArgs[3] = Type.Missing;
                            loArgs[4] = Type.Missing;
                            // Select is called without filters, so every entity the selection mode
                            // covers is included.
                            loObjSelSet.GetType().InvokeMember("Select", System.Reflection.BindingFlags.InvokeMethod, null, loObjSelSet, loArgs);
                            if (loObjSelSet != null)
                            {
                                loObjCollection = loObjSelSet.GetType().InvokeMember("Count", System.Reflection.BindingFlags.GetProperty, null, loObjSelSet, null);
                                if (loObjCollection != null)
                                {
                                    iCnt = Convert.ToInt32(loObjCollection.ToString());

                                    liItmCount = 0;
                                    for (liIdx = 0; liIdx < iCnt; liIdx++)
                                    {
                                            loArgs = null;
                                            loArgs = new object[1];
                                            loArgs[0] = liIdx;
                                            loObjEntity = loObjSelSet.GetType().InvokeMember("Item", System.Reflection.BindingFlags.InvokeMethod, null, loObjSelSet, loArgs);

                                            loObjCollection = loObjEntity.GetType().InvokeMember("ObjectName", System.Reflection.BindingFlags.GetProperty, null, loObjEntity, null);
                                            // Only block references are inspected; their IsXRef
                                            // text is appended line by line.
                                            if (loObjCollection.Equals("AcDbBlockReference"))
                                            {
                                                loObjCollection = loObjEntity.GetType().InvokeMember("IsXRef", System.Reflection.BindingFlags.GetProperty, null, loObjEntity, null);
                                                if (loObjCollection != null)
                                                {
                                                    if (loObjCollection != null)
                                                    {
                                                        lsErr = lsErr + "\n" + loObjCollection.ToString();
                                                       
                                                    }
                                                }
                                            }
                                    }
                                }
                            }
                        }
                        else
                        {
                            lsErr = "Failed to create selectionsets -AutoCAD Error";
                        }

                    }
                }
            }
            catch (System.Exception eX)
            {
                lsErr = eX.ToString();
            }

            return liRetVal;
        }

        /// <summary>
        /// Function to find an attribute definition in the model space of the drawing.
        /// </summary>
        /// <param name="vsAttribName"></param>
        /// <param name="rsErr"></param>
        /// <returns></returns>
        public ReturnCodes FindAttribute_NoBlock(string vsAttribName,ref string rsErr)
        {
            // Looks in model space for a free-standing attribute definition, not an attribute
            // inside a block reference, whose tag equals vsAttribName. The comparison ignores case
            // but does not trim. It stops at the first match and returns Success when one is
            // found, Failure otherwise. rsErr is set only when no document is open or a call
            // throws.
            ReturnCodes lReturnCode = ReturnCodes.Failure;
            object loObjSpace = null;
            object loObjItm = null;
            object loObjRslt = null;
            int liIndex=0;
            int liCount;
            object[] loParams;
            int liFound = 0;

            try
            {
                if (moAcadApp != null && moActiveDoc != null)
                {
                    loObjSpace = moActiveDoc.GetType().InvokeMember("ModelSpace", System.Reflection.BindingFlags.GetProperty, null, moActiveDoc, null);
                    if (loObjSpace != null)
                    {
                        loObjRslt = loObjSpace.GetType().InvokeMember("Count", System.Reflection.BindingFlags.GetProperty, null, loObjSpace, null);
                        if (loObjRslt != null)
                        {
                            liCount = Convert.ToInt32(loObjRslt);
                            if (liCount > 0)
                            {
                                loParams = null;
                                loParams = new object[1];
                                for (liIndex = 0; liIndex < liCount; liIndex++)
                                {
                                    loParams[0] = liIndex;
                                    loObjItm = loObjSpace.GetType().InvokeMember("Item", System.Reflection.BindingFlags.InvokeMethod, null, loObjSpace, loParams);
                                    if (loObjItm != null)
                                    {
                                        loObjRslt = loObjItm.GetType().InvokeMember("ObjectName", System.Reflection.BindingFlags.GetProperty, null, loObjItm, null);
                                        // The class name for attribute definitions differs from
                                        // the block-reference name used by the other scans, so the
                                        // two kinds never match each other.
                                        if (loObjRslt.Equals("AcDbAttributeDefinition"))
                                        {
                                            loObjRslt = loObjItm.GetType().InvokeMember("TagString", System.Reflection.BindingFlags.GetProperty, null, loObjItm, null);
                                            // Unlike the attribute-reference scans, the tag is not
                                            // trimmed here.
                                            if (loObjRslt != null && loObjRslt.ToString().ToUpper() == vsAttribName.ToUpper())
                                            {
                                                liFound = 1;
                                                break;
                                            }
                                        }
                                    }
                                }
                                if (liFound == 1)
                                    lReturnCode = ReturnCodes.Success;
                            }
                        }
                    }
                }
                else
                {
                    rsErr = "No documents open!.";
                }
                
            }
            catch (System.Exception eX)
            {
                rsErr = "Unexpected error while finding attribute. ERROR : " + eX.Message;
            }
            
            return lReturnCode;
        }

        /// <summary>
        /// Gets the Path of an xref block
        /// </summary>
        /// <param name="roBlock"></param>
        /// <param name="rsXrefPath"></param>
        /// <param name="rsErr"></param>
        /// <returns></returns>
        private ReturnCodes GetXrefPath(ref object roBlock, ref string rsXrefPath , ref string rsErr)
        {
            // Resolves an xref block's stored Path to an existing file. A bare file name or a ".\"
            // relative path is rebuilt against the host drawing's folder: ".\a.dwg" with host Path
            // "C:\Proj" becomes "C:\Proj\a.dwg". Returns Success if that file exists. Otherwise it
            // returns NoDocuments and searches the host's FileDependencies for an existing file
            // with the same name, returning Success if one is found.
            ReturnCodes lReturnCode = ReturnCodes.Failure;
            object loRslt = null;
            object loFDColl = null;
            object loFD = null;
            object[] loParams = new object[1];
            object loObj = null;
            int i = 0;
            int iCnt = 0;
            
            lReturnCode = ReturnCodes.Failure;
            
            try
            {
                // A null Path leaves rsXrefPath untouched and the method returns Failure, which
                // GetListOfAllXrefs uses to leave the block out.
                loRslt = roBlock.GetType().InvokeMember("Path", System.Reflection.BindingFlags.GetProperty, null, roBlock, null);
                if (loRslt != null)
                {
                    rsXrefPath = loRslt.ToString();

                    // Path.GetFileName equals the whole string only when there is no directory
                    // part, so "a.dwg" takes this branch and "C:\x\a.dwg" does not.
                    if (Path.GetFileName(rsXrefPath) == rsXrefPath || rsXrefPath.Substring(0, 2) ==".\\")
                    {
                        loObj = moActiveDoc.GetType().InvokeMember("Path", System.Reflection.BindingFlags.GetProperty, null, moActiveDoc, null);
                        if (loObj != null)
                        {
                            // The host folder comes from the working document's Path. Only the
                            // file name of the stored path is kept.
                            rsXrefPath = loObj.ToString().Trim() + "\\" + Path.GetFileName(rsXrefPath);
                        }
                    }
                    if (File.Exists(rsXrefPath))
                        lReturnCode = ReturnCodes.Success;
                    else
                    {
                        // NoDocuments signals "listed but not on disk". GetListOfAllXrefs records
                        // such rows with READ_STATUS 0.
                        lReturnCode = ReturnCodes.NoDocuments;
                        loRslt = moActiveDoc.GetType().InvokeMember("FileDependencies", System.Reflection.BindingFlags.GetProperty, null, moActiveDoc, null);
                        if (loRslt != null)
                        {
                            loFDColl = loRslt.GetType().InvokeMember("Count", System.Reflection.BindingFlags.GetProperty, null, loRslt, null);
                            // int.TryParse keeps a non-numeric count from throwing; it reports a
                            // specific message instead.
                            if (loFDColl != null && int.TryParse(loFDColl.ToString(), out iCnt))
                            {
                                for (i = 0; i < iCnt; i++)
                                {
                                    loParams[0] = i;
                                    loFD = loRslt.GetType().InvokeMember("Item", System.Reflection.BindingFlags.GetProperty, null, loRslt, loParams);
                                    if (loRslt != null)
                                    {
                                        loFDColl = loFD.GetType().InvokeMember("FullFileName", System.Reflection.BindingFlags.GetProperty, null, loFD, null);
                                        if (loFDColl != null)
                                        {
                                            // Dependencies are matched on file name only, ignoring
                                            // case and folder.
                                            if (Path.GetFileName(rsXrefPath).ToUpper() == Path.GetFileName(loFDColl.ToString().ToUpper()))
                                            {
                                                if (File.Exists(loFDColl.ToString()))
                                                {
                                                    lReturnCode = ReturnCodes.Success;
                                                    break;
                                                }
                                            }
                                        }
                                        else
                                        {
                                            rsErr = "Failed to read FULLFILENAME. AutoCAD error.";
                                        }
                                    }
                                    else
                                    {
                                        rsErr = "Failed to acess file individual dependencies. AutoCAD error.";
                                    }
                                }
                            }
                            else
                            {
                                rsErr = "Failed to read count of file dependencies. AutoCAD error.";
                            }
                        }
                        else
                        {
                            rsErr = "Failed to access file dependencies collection. AutoCAD error.";
                        }
                    }
                       
                }
            }
            catch (System.Exception eX)
            {
                rsErr = "Unexpected error while reading XREF path. ERROR : \n" + eX.Message;
            }
            return lReturnCode;
        }

        /// <summary>
        /// Clean up this file
        /// </summary>
        /// <param name="bFixErr"></param>
        /// <param name="rsErr"></param>
        /// <returns></returns>
        public ReturnCodes Audit(bool bFixErr, ref string rsErr)
        {
            // AuditInfo receives bFixErr as its only argument. With no application or document the
            // call is skipped, and the method still returns Success.
            ReturnCodes lReturnCode = ReturnCodes.Failure;
            object[] loParams = new object[1];
            try
            {
                if (moAcadApp != null && moActiveDoc != null)
                {
                    loParams[0] = bFixErr;
                    moActiveDoc.GetType().InvokeMember("AuditInfo", System.Reflection.BindingFlags.InvokeMethod, null, moActiveDoc, loParams);
                }

                // Success here only means nothing threw; the audit results themselves are not read
                // back.
                lReturnCode = ReturnCodes.Success;

            }
            catch (System.Exception eX)
            {
                rsErr = "Unexpected error while Auditing. ERROR : " + eX.Message;
            }

            return lReturnCode;
        }

        /// <summary>
        /// Do the purge ops
        /// </summary>
        /// <param name="rsErr"></param>
        /// <returns></returns>
        public ReturnCodes PurgeAll(ref string rsErr)
        {
            // PurgeAll is invoked on the working document with no arguments. As with Audit, a
            // missing application or document skips the call and still returns Success.
            ReturnCodes lReturnCode = ReturnCodes.Failure;
            try
            {
                if (moAcadApp != null && moActiveDoc != null)
                {
                    moActiveDoc.GetType().InvokeMember("PurgeAll", System.Reflection.BindingFlags.InvokeMethod, null, moActiveDoc, null);
                }

                lReturnCode = ReturnCodes.Success;

            }
            catch (System.Exception eX)
            {
                rsErr = "Unexpected error while Purging. ERROR : " + eX.Message;
            }

            return lReturnCode;
        }

        /// <summary>
        /// get all xrefs
        /// </summary>
        /// <param name="rDSXrefs"></param>
        /// <param name="rsErr"></param>
        /// <returns></returns>
        public ReturnCodes GetXrefs(ref DataSet rDSXrefs, ref string rsErr)
        {
            // Builds the xref report for the working document without images. It makes a fresh
            // FILES/GENEALOGY DataSet, adds one FILES row per resolvable xref block, sets
            // IS_FIRST_LEVEL flags from the inserts in the drawing, and then adds nested
            // parent/child links. Each step must succeed before the next runs. There is no try
            // here, so an exception from the Database or Name read reaches the caller.
            ReturnCodes lReturnCode = ReturnCodes.Failure;


            if (moAcadApp != null && moActiveDoc != null)
            {
                // MakeXrefDataSet replaces the DataSet the caller passed in with a new one.
                if (MakeXrefDataSet(ref rDSXrefs, ref rsErr) == ReturnCodes.Success)
                {
                    if (GetListOfAllXrefs(ref rDSXrefs, ref rsErr) == ReturnCodes.Success)
                    {
                        if (GetListOfFirstLevelXrefs(ref rDSXrefs, ref rsErr) == ReturnCodes.Success)
                        {
                            object loDb = moActiveDoc.GetType().InvokeMember("Database", System.Reflection.BindingFlags.GetProperty, null, moActiveDoc, null);
                            if (loDb != null)
                            {
                                object loRslt = moActiveDoc.GetType().InvokeMember("Name", System.Reflection.BindingFlags.GetProperty, null, moActiveDoc, null);
                                if (loRslt != null)
                                {
                                    string lsParentName = loRslt.ToString();
                                    // GetXrefRelation reads the drawing's database again itself
                                    // and walks its xref blocks for the GENEALOGY links.
                                    if (GetXrefRelation(ref rDSXrefs, ref rsErr) == ReturnCodes.Success)
                                        lReturnCode = ReturnCodes.Success;
                                }
                            }
                        }
                    }
                }
            }

            return lReturnCode;
        }

        /// <summary>
        /// get all xrefs
        /// </summary>
        /// <param name="rDSXrefs"></param>
        /// <param name="rsErr"></param>
        /// <returns></returns>
        public ReturnCodes GetXrefsWithRasterImages(ref DataSet rDSXrefs, ref string rsErr)
        {
            // Lists drawings from the document's file dependencies instead of the block table,
            // then opens every listed drawing to add its raster images.
            ReturnCodes lReturnCode = ReturnCodes.Failure;
            object loRslt;
            if (moAcadApp != null && moActiveDoc != null)
            {
                if (MakeXrefDataSet(ref rDSXrefs, ref rsErr) == ReturnCodes.Success)
                {
                    loRslt = moActiveDoc.GetType().InvokeMember("FullName", System.Reflection.BindingFlags.GetProperty, null, moActiveDoc, null);
                    if (loRslt != null)
                    {
                        string lsParentName = loRslt.ToString();
                        DataRow lDrRow;
                        // The root row is added first with SL_NO 0, IS_ROOT 1 and FILE_TYPE 0.
                        // Image rows found later are then either linked to their parent or, for
                        // the root, marked first-level.
                        lDrRow = rDSXrefs.Tables["FILES"].NewRow();
                        lDrRow["SL_NO"] = 0;
                        lDrRow["FILE_NAME"] = Path.GetFileName(lsParentName);
                        lDrRow["FILE_PATH"] = lsParentName;
                        lDrRow["IS_ROOT"] = 1;
                        lDrRow["WRENCH_STATUS"] = 0;
                        lDrRow["IS_FIRST_LEVEL"] = 0;
                        lDrRow["MESSAGE"] = "";
                        lDrRow["READ_STATUS"] = 1;
                        lDrRow["HAS_CHILD"] = 0;
                        lDrRow["IDOC_ID"] = 0;
                        lDrRow["REVISION_NO"] = 0;
                        lDrRow["REQUIRED"] = 1;
                        lDrRow["FILE_TYPE"] = 0;

                        rDSXrefs.Tables["FILES"].Rows.Add(lDrRow);

                        // Committing here makes the root row part of the baseline before the
                        // dependency scan updates or adds rows.
                        rDSXrefs.AcceptChanges();

                        // GetAllVectorFileReferences returns NoDocuments when the dependency
                        // collection is missing. That is accepted here, so a drawing without
                        // dependencies carries on with just its root row.
                        if(GetAllVectorFileReferences(ref rDSXrefs, ref rsErr)!= ReturnCodes.Failure)
                        {

                            if (GetListOfFirstLevelXrefs(ref rDSXrefs, ref rsErr) == ReturnCodes.Success)
                            {

                                if (GetXrefRelation(ref rDSXrefs, ref rsErr) == ReturnCodes.Success)
                                {

                                    // GetXrefTree opens each drawing listed in FILES. It is the
                                    // slowest step and the only one that opens files other than
                                    // the working document.
                                    if (GetXrefTree(ref rDSXrefs, ref rsErr) == ReturnCodes.Success)
                                    {
                                        lReturnCode = ReturnCodes.Success;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            loRslt = null;
            
            return lReturnCode;
        }

        /// <summary>
        /// Adds a FILES row for each file dependency whose Feature is "Acad:XRef", without
        /// duplicating file names. An existing row is only updated when it was unreadable and a
        /// readable path has now been found. New rows are numbered from 1 upward by iSlNo, after
        /// the root's 0.
        /// </summary>
        private ReturnCodes GetAllVectorFileReferences(ref DataSet rDSXrefs, ref string rsErr)
        {
            ReturnCodes lReturnCode = ReturnCodes.Failure;
            string lsFileName = string.Empty;
            object loRslt=null;
            object loDb=null;
            object loFileDependency=null;
            object loObj =null;
            string lsPath=string.Empty;
            object loPath=null;
            string lsPath2=string.Empty;
            string lsRelPath=string.Empty;
            
            
            object[] loParams;
            int liErr = 0;
            int i;
            DataRow dr;

            int iSlNo;


            int iCount;

            DataRow[] arrRow=null;

            try
            {
                // Dependencies are read from the working document's Database, so moActiveDoc must
                // be set; a null document ends in the catch.
                loDb = moActiveDoc.GetType().InvokeMember("Database", System.Reflection.BindingFlags.GetProperty, null, moActiveDoc, null);
                if (loDb != null)
                {
                    loFileDependency = loDb.GetType().InvokeMember("FileDependencies", System.Reflection.BindingFlags.GetProperty, null, loDb, null);
                    if (loFileDependency != null)
                    {
                        loObj = loFileDependency.GetType().InvokeMember("Count", System.Reflection.BindingFlags.GetProperty, null, loFileDependency, null);
                        if (loObj != null)
                        {
                            // Count is converted through its string form and drives a loop from 1
                            // to Count.
                            iCount = Convert.ToInt32(loObj.ToString());
                            loParams = new object[1];

                            iSlNo = 1;
                            // The dependency collection is indexed from 1 to Count here, not from
                            // 0 as the block and selection collections elsewhere in this class.
                            for (i = 1; i <= iCount; i++)
                            {
                                // Each dependency is handled in its own try, so an unreadable
                                // entry is skipped without ending the scan.
                                try
                                {
                                    loParams[0] = i;
                                    loRslt = loFileDependency.GetType().InvokeMember("Item", System.Reflection.BindingFlags.InvokeMethod, null, loFileDependency, loParams);
                                    if (loRslt != null)
                                    {
                                        loObj = loRslt.GetType().InvokeMember("Feature", System.Reflection.BindingFlags.GetProperty, null, loRslt, null);
                                        // Only xref dependencies are taken; fonts, images and
                                        // other features are ignored in this pass.
                                        if (loObj != null && loObj.ToString().Equals("Acad:XRef"))
                                        {
                                            loPath = loRslt.GetType().InvokeMember("FullFileName", System.Reflection.BindingFlags.GetProperty, null, loRslt, null);
                                            if (loPath != null)
                                            {
                                                // FoundPath is preferred when it names an existing
                                                // directory. The file name is appended and
                                                // normalised with GetFullPath, so "C:\Proj\" plus
                                                // "a.dwg" gives "C:\Proj\a.dwg". Otherwise the
                                                // stored FullFileName is used as it is.
                                                loObj = loRslt.GetType().InvokeMember("FoundPath", System.Reflection.BindingFlags.GetProperty, null, loRslt, null);
                                                lsPath2 = loObj.ToString().Trim();
                                                lsPath = loPath.ToString().Trim();
                                                if (lsPath2 == string.Empty || !Directory.Exists(lsPath2))
                                                    lsPath2 = lsPath;
                                                else
                                                    lsPath2 = Path.GetFullPath(lsPath2 + Path.GetFileName(lsPath));

                                                lsFileName = Path.GetFileName(lsPath);

                                                // Quotes in the file name are doubled for the
                                                // DataTable.Select filter: a file named a'b.dwg
                                                // appears as 'a''b.dwg' in the expression.
                                                arrRow = rDSXrefs.Tables["FILES"].Select("FILE_NAME ='" + lsFileName.Replace("'", "''") + "'");
                                                if (arrRow != null && arrRow.Length != 0)
                                                {
                                                    // An existing unreadable row is promoted only when
                                                    // the newly resolved file is on disk; a readable row
                                                    // is never overwritten.
                                                    if (Convert.ToInt32(arrRow[0]["READ_STATUS"].ToString()) == 0 && File.Exists(lsPath2))
                                                    {
                                                        arrRow[0]["FILE_PATH"] = lsPath2;//update the file_path with the newly found path
                                                        arrRow[0]["MESSAGE"] = "";
                                                        arrRow[0]["READ_STATUS"] = 1;
                                                    }
                                                }
                                                else
                                                {
                                                    dr = rDSXrefs.Tables["FILES"].NewRow();
                                                    // iSlNo only advances when a row is actually added,
                                                    // so numbers stay consecutive.
                                                    dr["SL_NO"] = iSlNo++;
                                                    dr["FILE_NAME"] = lsFileName;
                                                    dr["FILE_PATH"] = lsPath2;
                                                    dr["IS_ROOT"] = 0;
                                                    dr["WRENCH_STATUS"] = 0;
                                                    dr["IS_FIRST_LEVEL"] = 0;
                                                    // READ_STATUS 0 with a message marks a dependency
                                                    // whose file is not at the resolved path.
                                                    // GetXrefTree still tries to open it and reports the
                                                    // failure.
                                                    if (!File.Exists(lsPath2))
                                                    {
                                                        dr["MESSAGE"] = "The XREF file is not existing in the path";
                                                        dr["READ_STATUS"] = 0;
                                                    }
                                                    else
                                                    {
                                                        dr["MESSAGE"] = "";
                                                        dr["READ_STATUS"] = 1;
                                                    }

                                                    dr["HAS_CHILD"] = 0;
                                                    dr["IDOC_ID"] = 0;
                                                    dr["REVISION_NO"] = 0;
                                                    dr["REQUIRED"] = 1;
                                                    dr["FILE_TYPE"] = 0;

                                                    rDSXrefs.Tables["FILES"].Rows.Add(dr);
                                                }

                                            }
                                            else
                                            {
                                                rsErr = "Failed to read the path of some of the XREF files.";
                                                liErr = 1;
                                                // A missing FullFileName stops the scan. Rows added
                                                // so far are kept and committed below, but the
                                                // method returns Failure.
                                                break;
                                            }


                                        }
                                    }
                                }
                                catch
                                {
                                }

                            }
                            // Commits the added and updated rows, including those added before a
                            // break.
                            rDSXrefs.AcceptChanges();
                            if (liErr == 0)
                                lReturnCode = ReturnCodes.Success;
                        }
                        else
                        {
                            rsErr = "Failed to read count of xrefs.";
                        }
                    }
                    else
                    {
                        // NoDocuments here means the dependency collection could not be read; the
                        // caller accepts it as "no xrefs".
                        rsErr = "No xrefs found.";
                        lReturnCode = ReturnCodes.NoDocuments;
                    }
                }
                else
                {
                    rsErr = "Failed to access drawing database.";
                }
            }
            catch (System.Exception eX)
            {
                rsErr = "Unexpected error while reading list of XREFs. ERROR : " + eX.Message;
            }
            return lReturnCode;
        }


        /// <summary>
        /// Same chain as GetXrefs with GetXrefTree added at the end. Rows come from the block
        /// table, and each listed drawing, including the root, is opened to collect its raster
        /// images.
        /// </summary>
        public ReturnCodes GetXrefsWithRaster(ref DataSet rDSXrefs, ref string rsErr)
        {
            ReturnCodes lReturnCode = ReturnCodes.Failure;


            if (moAcadApp != null && moActiveDoc != null)
            {
                if (MakeXrefDataSet(ref rDSXrefs, ref rsErr) == ReturnCodes.Success)
                {
                    if (GetListOfAllXrefs(ref rDSXrefs, ref rsErr) == ReturnCodes.Success)
                    {
                        if (GetListOfFirstLevelXrefs(ref rDSXrefs, ref rsErr) == ReturnCodes.Success)
                        {
                            object loDb = moActiveDoc.GetType().InvokeMember("Database", System.Reflection.BindingFlags.GetProperty, null, moActiveDoc, null);
                            if (loDb != null)
                            {
                                object loRslt = moActiveDoc.GetType().InvokeMember("Name", System.Reflection.BindingFlags.GetProperty, null, moActiveDoc, null);
                                if (loRslt != null)
                                {
                                    string lsParentName = loRslt.ToString();
                                    if (GetXrefRelation(ref rDSXrefs, ref rsErr) == ReturnCodes.Success)
                                    {
                                        // GetXrefTree adds image rows with FILE_TYPE 1; rows from
                                        // GetListOfAllXrefs leave FILE_TYPE unset.
                                        if (GetXrefTree(ref rDSXrefs, ref rsErr) == ReturnCodes.Success)
                                        {
                                            lReturnCode = ReturnCodes.Success;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }


            return lReturnCode;
        }

        /// <summary>
        /// Opens each drawing listed in FILES as a separate document, collects its image
        /// dependencies through GetXrefImages, and closes it without saving. Any open or image
        /// failure sets liErr and the method returns Failure, but the remaining files are still
        /// processed and rsErr holds the last message.
        /// </summary>
        private ReturnCodes GetXrefTree(ref DataSet rdsXrefs, ref string rsErr)
        {
            ReturnCodes lReturnCode = ReturnCodes.Failure;
            int liErr = 0;
            object loRslt = null;
            object loObj = null;
            object loObjCol = null;
            object loDB = null;
            object[] loParams = new object[1];
            short[] liFilterType = new Int16[1];
            object[] loFilterData = new object[1];
            DataRow[] loFilRow;
            DataRow dr;
            liFilterType[0] = 0;
            loFilterData[0] = "insert";
            int iIndex_, iFileCnt;
            int iLen;
            string lsXrefPath=string.Empty;
            try
            {
                // The row count is captured before the loop, so rows that GetXrefImages appends
                // are not opened in turn.
                iLen = rdsXrefs.Tables["FILES"].Rows.Count;
                for (iFileCnt = 0; iFileCnt < iLen; iFileCnt++)
                {
                        // This OpenFile overload leaves moActiveDoc alone, so the working document
                        // stays current for the caller while each listed drawing is read.
                        if (OpenFile(rdsXrefs.Tables["FILES"].Rows[iFileCnt]["FILE_PATH"].ToString(), ref loObj, ref rsErr) == ReturnCodes.Success)
                        {
                            // SL_NO identifies the parent for the image rows. GetXrefImages uses
                            // it to decide between a GENEALOGY link and the first-level flag.
                            if (GetXrefImages(Convert.ToInt32(rdsXrefs.Tables["FILES"].Rows[iFileCnt]["SL_NO"].ToString()), ref loObj, ref rdsXrefs, ref rsErr) == ReturnCodes.Failure)
                            {
                                liErr = 1;
                                rsErr = "Error while collecting image INSERTs. ERROR : " + rsErr;
                            }
                        }
                        else
                        {
                            liErr = 1;
                            // The path is included in the message so the caller can tell which
                            // listed file failed.
                            rsErr = "Failed to open the XREF ("+rdsXrefs.Tables["FILES"].Rows[iFileCnt]["FILE_PATH"].ToString()+"). ERROR : " + rsErr;
                        }
                        // Closing runs after every row, whether or not it succeeded, with Abandon
                        // so nothing is written to the listed drawings.
                        CloseDocument(SaveMode.Abandon, ref loObj, ref rsErr);
                }

                if (liErr == 0)
                    lReturnCode = ReturnCodes.Success;

            }
            catch (System.Exception eX)
            {
                rsErr = "Unexpected error while processing XREFs. ERROR : " + eX.Message;
            }

            loRslt = null;
            loObj = null;
            loObjCol = null;
            loDB = null;
            loParams = null;
            liFilterType = null;
            loFilterData = null;
            loFilRow = null;
            return lReturnCode;
        }

        /// <summary>
        /// Open a specific Drawing
        /// </summary>
        /// <param name="vsPath">Drawing Path</param>
        /// <param name="roDoc">returns the doc object</param>
        /// <param name="rsErr">error string</param>
        /// <returns></returns>
        public ReturnCodes OpenFile(string vsPath, ref  object roDoc, ref string rsErr)
        {
            // Opens a drawing without making it the working document. The result goes only to
            // roDoc, and the caller is responsible for closing it, as GetXrefTree does. On failure
            // roDoc is left as it was.
            ReturnCodes lReturnCode = ReturnCodes.Failure;

            object loObjDocs = null;
            try
            {
                
                if (moAcadApp != null)
                {
                    // The local existence check gives a clear message before AutoCAD is involved;
                    // a null or empty path also fails here.
                    if (File.Exists(vsPath))
                    {
                        loObjDocs = moAcadApp.GetType().InvokeMember("Documents", System.Reflection.BindingFlags.GetProperty, null, moAcadApp, null);
                        if (loObjDocs != null)
                        {
                            object[] loParams = new object[1] { vsPath };
                            // No inner try here, unlike the other OpenFile overload: an Open
                            // exception goes to the outer catch with its own message.
                            roDoc = loObjDocs.GetType().InvokeMember("Open", System.Reflection.BindingFlags.InvokeMethod, null, loObjDocs, loParams);
                            if (roDoc != null)
                                lReturnCode = ReturnCodes.Success;
                            else
                                rsErr = "Failed to open document. Unknown error.";
                        }
                        else
                        {
                            rsErr = "failed to connect to the document container of AutoCAD";
                        }
                    }
                    else
                    {
                        rsErr = "Specified source file does not exist!";
                    }
                }
                else
                {
                    rsErr = "AutoCAD is either not running or not connected.";
                }
            }
            catch (System.Exception eX)
            {
                rsErr = eX.Message;
            }

            return lReturnCode;
        }

        /// <summary>
        /// Close the given document. If the document has been changed, you will get a warning message.
        /// </summary>
        /// <param name="vSavemode">SaveMode</param>
        /// <param name="roDoc">document to close</param>
        /// <param name="rsErr">error string</param>
        /// <returns></returns>
        public ReturnCodes CloseDocument(SaveMode vSavemode, ref object roDoc, ref string rsErr)
        {
            // Same rules as the moActiveDoc overload, applied to the given document. roDoc is not
            // set to null after closing.
            ReturnCodes lReturnCode = ReturnCodes.Failure;

            try
            {
                object[] loParams;
                object loObjPath = null;
                if (roDoc != null)
                {
                    if (vSavemode == SaveMode.Abandon)
                    {
                        loParams = new object[1];
                        loParams[0] = false;
                        // False discards changes, which is how GetXrefTree closes every drawing it
                        // opened for reading.
                        roDoc.GetType().InvokeMember("Close", System.Reflection.BindingFlags.InvokeMethod, null, roDoc, loParams);
                        lReturnCode = ReturnCodes.Success;
                    }
                    else
                    {
                        loObjPath = roDoc.GetType().InvokeMember("Path", System.Reflection.BindingFlags.GetProperty, null, roDoc, null);
                        // Save mode needs a document that has a folder. A drawing that was never
                        // saved returns Failure and stays open.
                        if (loObjPath != null && loObjPath.ToString() != string.Empty)
                        {
                            loParams = new object[1];
                            loParams[0] = "1";
                            roDoc.GetType().InvokeMember("Regen", System.Reflection.BindingFlags.InvokeMethod, null, roDoc, loParams);
                            loParams = new object[1];
                            loParams[0] = true;
                            roDoc.GetType().InvokeMember("Close", System.Reflection.BindingFlags.InvokeMethod, null, roDoc, loParams);
                            lReturnCode = ReturnCodes.Success;
                        }
                        else
                        {
                            rsErr = "The current document is not saved yet. Please Save it once.";
                        }
                    }
                }
                else
                {
                    rsErr = "No active document found.";
                }
            }
            catch (System.Exception eX)
            {
                rsErr = eX.Message;
            }

            return lReturnCode;
        }
        /// <summary>
        /// Appends one FILES row per "Acad:Image" file dependency of roAcadDoc, with FILE_TYPE 1 to
        /// tell images from drawings. There is no lookup by file name, so an image used by two
        /// drawings gets two rows. If the parent viParentID is not the root, a GENEALOGY link from
        /// parent to image is added; images of the root are flagged IS_FIRST_LEVEL 1 instead.
        /// </summary>
        private ReturnCodes GetXrefImages(int viParentID, ref object roAcadDoc, ref DataSet rdsXrefs, ref string rsErr)
        {
            ReturnCodes lReturnCode = ReturnCodes.Failure;
            string lsRootPath = string.Empty;
            string lsRelPath = string.Empty;
            string lsPath=string.Empty;
            string lsName=string.Empty;
            object loRslt = null;
            object loDb = null;
            object loFileDependency = null;
            object loObj = null;
            object loPath = null;
            object[] loParams;

            int i;
            DataRow dr;

            int iSlNo;

            int iCount, liIndex=0;
            try
            {
                // The dependencies come from roAcadDoc, the drawing GetXrefTree just opened, not
                // from the working document.
                loDb = roAcadDoc.GetType().InvokeMember("Database", System.Reflection.BindingFlags.GetProperty, null, roAcadDoc, null);
                if (loDb != null)
                {
                    loFileDependency = loDb.GetType().InvokeMember("FileDependencies", System.Reflection.BindingFlags.GetProperty, null, loDb, null);
                    if (loFileDependency != null)
                    {
                        loObj = loFileDependency.GetType().InvokeMember("Count", System.Reflection.BindingFlags.GetProperty, null, loFileDependency, null);
                        if (loObj != null)
                        {
                            iCount = Convert.ToInt32(loObj.ToString());
                            loParams = new object[1];

                            iSlNo = 1;
                            // As with the xref scan, dependencies are indexed from 1 to Count.
                            for (i = 1; i <= iCount; i++)
                            {
                                try
                                {
                                    loParams[0] = i;
                                    loRslt = loFileDependency.GetType().InvokeMember("Item", System.Reflection.BindingFlags.InvokeMethod, null, loFileDependency, loParams);
                                    if (loRslt != null)
                                    {
                                        loObj = loRslt.GetType().InvokeMember("Feature", System.Reflection.BindingFlags.GetProperty, null, loRslt, null);
                                        // Only image dependencies are taken here; xref
                                        // dependencies of the opened drawing are ignored.
                                        if (loObj != null && loObj.ToString().Equals("Acad:Image"))
                                        {

                                            loPath = loRslt.GetType().InvokeMember("FullFileName", System.Reflection.BindingFlags.GetProperty, null, loRslt, null);
                                            if (loPath != null)
                                            {

                                                loObj = loRslt.GetType().InvokeMember("FoundPath", System.Reflection.BindingFlags.GetProperty, null, loRslt, null);
                                                lsPath = loObj.ToString().Trim();
                                                lsRelPath = loPath.ToString().Trim();
                                                // The same FoundPath-or-FullFileName rule as
                                                // GetAllVectorFileReferences: a usable directory in
                                                // FoundPath gets the file name appended, otherwise
                                                // the stored name is used.
                                                if (lsPath == string.Empty || !Directory.Exists(lsPath))
                                                    lsPath = lsRelPath;
                                                else
                                                    lsPath = Path.GetFullPath(lsPath + Path.GetFileName(lsRelPath));

                                                lsName = Path.GetFileName(lsRelPath);
                                              
                                                 // The new SL_NO is the current row count plus one:
                                                 // with five rows already present, the image gets 6.
                                                 liIndex = rdsXrefs.Tables["FILES"].Rows.Count + 1;
                                         
                                                dr = rdsXrefs.Tables["FILES"].NewRow();
                                                dr["SL_NO"] = liIndex;
                                                dr["FILE_NAME"] = lsName;
                                                dr["FILE_PATH"] = lsPath;
                                                dr["IS_ROOT"] = 0;
                                                dr["WRENCH_STATUS"] = 0;
                                                dr["IS_FIRST_LEVEL"] = 0;
                                                dr["MESSAGE"] = "";
                                                // Image rows are marked readable without checking
                                                // the file on disk, unlike the xref rows.
                                                dr["READ_STATUS"] = 1;
                                                dr["HAS_CHILD"] = 0;
                                                dr["IDOC_ID"] = 0;
                                                dr["REVISION_NO"] = 0;
                                                dr["REQUIRED"] = 1;
                                                dr["FILE_TYPE"] = 1;
                                                rdsXrefs.Tables["FILES"].Rows.Add(dr);

                                                // The filter matches the parent only when it is not
                                                // the root. In the else branch dr still points at
                                                // the new FILES row, so IS_FIRST_LEVEL is set on the
                                                // image row itself.
                                                if (rdsXrefs.Tables["FILES"].Select("IS_ROOT <> 1 AND SL_NO = "+viParentID.ToString()).Length != 0) //If this is the root file being read, skip
                                                {
                                                    dr = rdsXrefs.Tables["GENEALOGY"].NewRow();
                                                    dr["PARENT_SL_NO"] = viParentID;
                                                    dr["CHILD_SL_NO"] = liIndex;
                                                    rdsXrefs.Tables["GENEALOGY"].Rows.Add(dr);
                                                }
                                                else
                                                {
                                                    dr["IS_FIRST_LEVEL"] = 1;
                                                }

                                                // Committed after each image, so rows added before a
                                                // later exception are kept.
                                                rdsXrefs.AcceptChanges();
                                            }

                                        }
                                    }
                                }
                                catch
                                {

                                }

                            }

                             // Success once the count was read, however many items the per-item
                             // catch skipped. GetXrefTree only treats Failure as an error.
                             lReturnCode = ReturnCodes.Success;
                        }
                        else
                        {
                            // Missing dependency data gives NoDocuments, which GetXrefTree does
                            // not count as an error.
                            lReturnCode = ReturnCodes.NoDocuments;
                        }
                    }
                    else
                    {
                        lReturnCode = ReturnCodes.NoDocuments;
                    }
                }
                else
                {
                    rsErr = "Failed to access drawing datanase. Operation failed.";
                }
            }
            catch (System.Exception eX)
            {
                rsErr = "Unexpected error while reading raster XREFs. ERROR : " + eX.Message;
            }


            loDb = null;
            loFileDependency = null;
            loRslt = null;
            loObj = null;
            loPath = null;
            loParams = null;

            return lReturnCode;
        }

        /// <summary>
        /// Fills FILES from the working document's block table. The root drawing comes first with
        /// SL_NO 0, then each block whose IsXref is True, numbered 1, 2 and so on in block order.
        /// Each xref is reloaded and then resolved with GetXrefPath.
        /// </summary>
        private ReturnCodes GetListOfAllXrefs(ref DataSet rDSXrefs, ref string rsErr)
        {
            ReturnCodes lReturnCode = ReturnCodes.Failure;
            object loRslt = null;
            object loBlocks = null;
            object loItem = null;
            object[] loParams = new object[1];
            DataRow lDrRow = null;
            int liErr = 0;
            int iCnt = 0;
            int iIndex_ = 0;
            int liSlNo = 0;
            ReturnCodes lrc = ReturnCodes.Failure;
            string lsXrefPath = string.Empty;
            string lsXrefName = string.Empty;
            try
            {
                if (moActiveDoc != null)
                {
                    // FullName is the root drawing's full path. The method continues only if that
                    // path is a file on disk.
                    loRslt = moActiveDoc.GetType().InvokeMember("FullName", System.Reflection.BindingFlags.GetProperty, null, moActiveDoc, null);
                    lsXrefPath = loRslt.ToString();

                    if (File.Exists(lsXrefPath)) //the root file path resolves to an existing file
                    {
                        lDrRow = rDSXrefs.Tables["FILES"].NewRow();
                        // liSlNo++ gives the root 0 and the first xref 1. The counter only
                        // advances when a row is added.
                        lDrRow["SL_NO"] = liSlNo++;
                        lDrRow["FILE_NAME"] = Path.GetFileName(lsXrefPath);
                        lDrRow["FILE_PATH"] = lsXrefPath;
                        lDrRow["IS_ROOT"] = 1;
                        lDrRow["WRENCH_STATUS"] = 0;
                        lDrRow["IS_FIRST_LEVEL"] = 0;
                        lDrRow["MESSAGE"] = "";
                        lDrRow["READ_STATUS"] = 1;
                        lDrRow["HAS_CHILD"] = 0;
                        lDrRow["IDOC_ID"] = 0;
                        lDrRow["REVISION_NO"] = 0;
                        lDrRow["REQUIRED"] = 1;
                        rDSXrefs.Tables["FILES"].Rows.Add(lDrRow);

                        loRslt = moActiveDoc.GetType().InvokeMember("Blocks", System.Reflection.BindingFlags.GetProperty, null, moActiveDoc, null);
                        if (loRslt != null)
                        {
                            loBlocks = loRslt.GetType().InvokeMember("Count", System.Reflection.BindingFlags.GetProperty, null, loRslt, null);
                            // int.TryParse guards the count; a non-numeric value ends with "Failed
                            // to read the count of blocks."
                            if (loBlocks != null && int.TryParse(loBlocks.ToString(), out iCnt))
                            {

                                for (iIndex_ = 0; iIndex_ < iCnt; iIndex_++)
                                {

                                    loParams[0] = iIndex_;
                                    loItem = loRslt.GetType().InvokeMember("Item", System.Reflection.BindingFlags.InvokeMethod, null, loRslt, loParams);
                                    if (loItem != null)
                                    {
                                        loBlocks = loItem.GetType().InvokeMember("IsXref", System.Reflection.BindingFlags.GetProperty, null, loItem, null);
                                        // IsXref is compared as text; a boolean true converts to
                                        // the string "True" here.
                                        if (loBlocks != null && loBlocks.ToString() == "True") //Block is XREF
                                        {
                                            try
                                            {
                                                // Reload failures are ignored, so an xref whose file
                                                // is gone is still listed and resolved as far as
                                                // GetXrefPath can.
                                                loItem.GetType().InvokeMember("Reload", System.Reflection.BindingFlags.InvokeMethod, null, loItem, null);
                                            }
                                            catch (System.Exception)
                                            {
                                            }

                                            lsXrefPath = string.Empty;
                                            // lsXrefPath is reset first because GetXrefPath leaves
                                            // it untouched when the block's Path is null.
                                            lrc = GetXrefPath(ref loItem, ref lsXrefPath, ref rsErr);
                                            // A Failure from GetXrefPath leaves the block out.
                                            // NoDocuments still adds a row, marked unreadable.
                                            if (lrc != ReturnCodes.Failure)
                                            {
                                                lDrRow = rDSXrefs.Tables["FILES"].NewRow();
                                                lDrRow["SL_NO"] = liSlNo++;
                                                lDrRow["FILE_NAME"] = Path.GetFileName(lsXrefPath);
                                                lDrRow["FILE_PATH"] = lsXrefPath;
                                                lDrRow["IS_ROOT"] = 0;
                                                lDrRow["WRENCH_STATUS"] = 0;
                                                lDrRow["IS_FIRST_LEVEL"] = 0;
                                                // The "File not found." message embeds whatever
                                                // rsErr GetXrefPath left, which may be a
                                                // dependency-scan message.
                                                if (lrc == ReturnCodes.NoDocuments)
                                                {

                                                    lDrRow["MESSAGE"] = "File not found. (" + rsErr + ")";
                                                    lDrRow["READ_STATUS"] = 0;
                                                }
                                                else
                                                {
                                                    lDrRow["MESSAGE"] = "";
                                                    lDrRow["READ_STATUS"] = 1;
                                                }
                                                lDrRow["HAS_CHILD"] = 0;
                                                lDrRow["IDOC_ID"] = 0;
                                                lDrRow["REVISION_NO"] = 0;
                                                lDrRow["REQUIRED"] = 1;
                                                rDSXrefs.Tables["FILES"].Rows.Add(lDrRow);

                                            }
                                        }
                                    }
                                    else
                                    {
                                        liErr = 1;
                                        rsErr = "Failed to access individual blocks in the drawing. AutoCAD Error.";
                                        // Throwing sends control to the outer catch, which wraps
                                        // this text in the "Unexpected error" message. Rows added
                                        // before stay in the table uncommitted.
                                        throw new Exception(rsErr);
                                    }
                                }

                                // Success means the block table was walked fully; unreadable xrefs
                                // are recorded as rows, not as a failure.
                                lReturnCode = ReturnCodes.Success;
                            }
                            else
                            {
                                rsErr = "Failed to read the count of blocks.";
                            }
                        }
                        else
                        {
                            rsErr = "Failed to read the blocks collection.";
                        }
                    }
                    else
                    {
                        rsErr = "Failed to read the main file path."; 
                    }
                }
                else
                {
                    rsErr = "No documents are open in AutoCAD. Cannot fetch list of XREFs.";
                }
            }
            catch (System.Exception eX)
            {
                rsErr = "Unexpected error while reading list of xrefs from main file : \n"+eX.Message;
            }
            return lReturnCode;
        }

        /// <summary>
        /// Always builds a new DataSet, so the caller's reference ends up pointing at fresh, empty
        /// FILES and GENEALOGY tables. FILES holds one row per drawing or image, keyed by SL_NO.
        /// GENEALOGY holds parent and child SL_NO pairs.
        /// </summary>
        private ReturnCodes MakeXrefDataSet(ref DataSet rDSXrefs, ref string rsErr)
        {
            DataTable dtFiles;
            DataTable dtGene; //genealogy
            ReturnCodes lReturnCode = ReturnCodes.Failure;

            try
            {
                rDSXrefs = null;
                rDSXrefs = new DataSet();

                // Tables are addressed by name ("FILES", "GENEALOGY") throughout the xref methods,
                // so these names must stay in step with them.
                dtFiles = rDSXrefs.Tables.Add("FILES");
                dtFiles.Columns.Add("SL_NO", typeof(int));// serial number of the file
                dtFiles.Columns.Add("READ_STATUS", typeof(int));// status of file read. 1 - Read OK. 0 - Failed
                dtFiles.Columns.Add("FILE_NAME", typeof(string));// Name of the file
                dtFiles.Columns.Add("FILE_PATH", typeof(string));// Path of the file
                dtFiles.Columns.Add("IS_ROOT", typeof(int));// 1 - if it is root file
                dtFiles.Columns.Add("WRENCH_STATUS", typeof(int));
                dtFiles.Columns.Add("IS_FIRST_LEVEL", typeof(int));// 1 - if it is referenced directly by the root file
                dtFiles.Columns.Add("MESSAGE", typeof(string));// Exception or message (if any)
                dtFiles.Columns.Add("HAS_CHILD", typeof(int));
                dtFiles.Columns.Add("IDOC_ID", typeof(int));
                dtFiles.Columns.Add("REVISION_NO", typeof(int));
                dtFiles.Columns.Add("REQUIRED", typeof(int));
                dtFiles.Columns.Add("WF_TEAM_ID", typeof(int));
                dtFiles.Columns.Add("WF_TEAM_NAME", typeof(string));
                dtFiles.Columns.Add("FILE_TYPE", typeof(int));
                dtFiles.Columns.Add("COUT_BY", typeof(string));
                dtFiles.Columns.Add("ORIGINAL_PATH", typeof(string)); 

                dtGene = rDSXrefs.Tables.Add("GENEALOGY");
                dtGene.Columns.Add("PARENT_SL_NO", typeof(int));// Serial number of parent
                dtGene.Columns.Add("CHILD_SL_NO", typeof(int));// Serial Number of child

                // Accepting the empty schema gives the later per-step AcceptChanges calls a clean
                // starting point.
                rDSXrefs.AcceptChanges();

                lReturnCode = ReturnCodes.Success;
            }
            catch (System.Exception eX)
            {
                rsErr = "Failed to construct Dataset for xref. ERROR : " + eX.Message;
            }
            return lReturnCode;
        }

        /// <summary>
        /// Marks FILES rows as IS_FIRST_LEVEL when an insert entity in the working document
        /// references a file of the same name. It uses the shared C_SSET_NAME set with a filter of
        /// code 0 and "insert", reads each entity's Path, and matches by file name only. Exceptions
        /// are swallowed, so any failure simply returns Failure.
        /// </summary>
        private ReturnCodes GetListOfFirstLevelXrefs(ref DataSet rdsXrefs, ref string rsErr)
        {
            object[] loArgs;
            object loObjSelSetColl = null;
            object loObjMySelSet = null;
            object loObjCount = null;
            object loObjItem = null;
            string lsXrefName;
            DataRow[] loFilRow;
            
            short[] liFilterType = new Int16[1];
            object[] loFilterData = new object[1];


            ReturnCodes lReturnCode = ReturnCodes.Failure;

            liFilterType[0] = 0;
            loFilterData[0] = "insert";
            try
            {
                // Deleting the shared set first lets Add reuse the name. A -1 result means no
                // document, and the method returns Failure silently.
                if (IsSelectionSetFound(C_SSET_NAME, 1, ref rsErr) != -1)
                {
                    loObjSelSetColl = moActiveDoc.GetType().InvokeMember("SelectionSets", System.Reflection.BindingFlags.GetProperty, null, moActiveDoc, null);
                    if (loObjSelSetColl != null)
                    {
                        loArgs = new object[1];
                        loArgs[0] = C_SSET_NAME;
                        loObjMySelSet = loObjSelSetColl.GetType().InvokeMember("Add", System.Reflection.BindingFlags.InvokeMethod, null, loObjSelSetColl, loArgs);

                        loArgs = null;
                        loArgs = new object[5];

                        loArgs[0] = SelectionMode.acSelectionSetAll;

                        loArgs[1] = Type.Missing;
                        loArgs[2] = Type.Missing;
                        loArgs[3] = liFilterType;
                        loArgs[4] = loFilterData;
                        // Select fills the new set with every entity that passes the insert
                        // filter, across all spaces the selection mode covers.
                        loObjMySelSet.GetType().InvokeMember("Select", System.Reflection.BindingFlags.InvokeMethod, null, loObjMySelSet, loArgs);

                        if (loObjMySelSet != null)
                        {
                            loObjCount = loObjMySelSet.GetType().InvokeMember("Count", System.Reflection.BindingFlags.GetProperty, null, loObjMySelSet, null);
                            if (loObjCount != null)
                            {
                                // Count comes back boxed and goes through its string form before
                                // conversion.
                                int iCount = Convert.ToInt32(loObjCount.ToString());

                                for (int iIndex_ = 0; iIndex_ < iCount; iIndex_++)
                                {
                                    loArgs = null;
                                    loArgs = new object[1];
                                    loArgs[0] = iIndex_;
                                    loObjItem = loObjMySelSet.GetType().InvokeMember("Item", System.Reflection.BindingFlags.InvokeMethod, null, loObjMySelSet, loArgs);
                                    if (loObjItem != null)
                                    {
                                        try
                                        {
                                            // An entity without a readable Path throws, and the
                                            // inner catch skips it. Only entities that expose Path
                                            // can set the flag.
                                            loObjCount = loObjItem.GetType().InvokeMember("Path", System.Reflection.BindingFlags.GetProperty, null, loObjItem, null);
                                            if (loObjCount != null)
                                            {
                                                // rsErr is used as a scratch string for the path, so
                                                // it holds the last xref path even on Success.
                                                rsErr = loObjCount.ToString();
                                                lsXrefName = Path.GetFileName(rsErr);
                                                loFilRow = rdsXrefs.Tables["FILES"].Select("FILE_NAME = '" + lsXrefName.Replace("'", "''") + "'");
                                                // Only the first FILES row with that file name is
                                                // flagged; file names are assumed unique in FILES.
                                                if (loFilRow != null && loFilRow.Length != 0)
                                                {
                                                    loFilRow[0]["IS_FIRST_LEVEL"] = 1;
                                                }
                                            }
                                        }
                                        catch (System.Exception)
                                        {
                                        }
                                    }
                                }

                                lReturnCode = ReturnCodes.Success;
                                // Commits all the IS_FIRST_LEVEL flags at once after the scan.
                                rdsXrefs.AcceptChanges();
                            }
                        }
                    }
                }
            }
            catch (System.Exception)
            {
            }
            return lReturnCode;
        }
        /// <summary>
        /// Walk through the xrefs
        /// </summary>
        /// <param name="rdsXrefs"></param>
        /// <param name="rsErr"></param>
        /// <returns></returns>
        private ReturnCodes GetXrefRelation(ref DataSet rdsXrefs, ref string rsErr)
        {
            // Walks the working document's database block table and hands each xref block's
            // XRefDatabase to GetXrefRelationNested under the xref's file name.
            // Root-to-first-level links are not written to GENEALOGY here; IS_FIRST_LEVEL carries
            // them. A nested Failure or an unreadable name stops the walk and returns Failure;
            // exceptions for single blocks are skipped.
            ReturnCodes lReturnCode = ReturnCodes.Failure;
            string lsParentName = string.Empty;
            object loRslt = null;
            object loBlocks = null;
            object loItem = null;
            object lodb = null;
            object loBlocksColl = null;


            object[] loParams;
            string lsXrefName = string.Empty;
            object loRsltName = null;
            object loRsltPath = null;
            string lsPath=string.Empty;
            string lsExt=string.Empty;
            int i, iCnt;
            int loExists=1;
            string lsVersion=string.Empty;
            try
            {
                // The database comes from the working document, so moActiveDoc must be set;
                // otherwise the outer catch silently returns Failure.
                lodb = moActiveDoc.GetType().InvokeMember("Database", System.Reflection.BindingFlags.GetProperty, null, moActiveDoc, null);
                if (lodb != null)
                {
                    loBlocksColl = lodb.GetType().InvokeMember("Blocks", System.Reflection.BindingFlags.GetProperty, null, lodb, null);
                    if (loBlocksColl != null)
                    {

                        loBlocks = loBlocksColl.GetType().InvokeMember("Count", System.Reflection.BindingFlags.GetProperty, null, loBlocksColl, null);
                        if (loBlocks != null)
                        {
                            iCnt = Convert.ToInt32(loBlocks.ToString());
                            loParams = new object[1];

                            for (i = 0; i < iCnt; i++)
                            {
                                try
                                {
                                    loParams[0] = i;
                                    loItem = loBlocksColl.GetType().InvokeMember("Item", System.Reflection.BindingFlags.InvokeMethod, null, loBlocksColl, loParams);
                                    if (loItem != null)
                                    {

                                        loBlocks = loItem.GetType().InvokeMember("IsXref", System.Reflection.BindingFlags.GetProperty, null, loItem, null);
                                        // Blocks that are not xrefs fall through without any
                                        // lookup.
                                        if (loBlocks.ToString().Equals("True"))
                                        {
                                            // The application version decides how the xref file
                                            // name is found. The integer before the first dot is
                                            // used: "16.2" gives 16, below 17, so Name plus ".dwg"
                                            // is used; "18.0" gives 18, so the file name of the
                                            // block's path is used.
                                            loBlocks = moAcadApp.GetType().InvokeMember("Version", System.Reflection.BindingFlags.GetProperty, null, moAcadApp, null);
                                            if (loBlocks != null)
                                            {
                                                lsVersion = loBlocks.ToString();
                                                if (Convert.ToInt32(lsVersion.Substring(0, lsVersion.IndexOf("."))) < 17)
                                                {
                                                    lsXrefName = string.Empty;
                                                    loRsltName = loItem.GetType().InvokeMember("Name", System.Reflection.BindingFlags.GetProperty, null, loItem, null);
                                                    if (loRsltName != null)
                                                    {
                                                        lsXrefName = loRsltName.ToString();
                                                        if (lsXrefName != "")
                                                        {

                                                            // The name built this way is what
                                                            // GetXrefRelationNested looks up in FILES as the
                                                            // parent, so it must equal a FILE_NAME there.
                                                            lsXrefName = lsXrefName + ".dwg";
                                                            loRslt = loItem.GetType().InvokeMember("XRefDatabase", System.Reflection.BindingFlags.GetProperty, null, loItem, null);
                                                            if (loRslt != null)
                                                            {
                                                                // A Failure from any nested call stops the walk, and
                                                                // the method returns Failure.
                                                                if (GetXrefRelationNested(lsXrefName, loRslt, ref rdsXrefs, ref rsErr) == ReturnCodes.Failure)
                                                                {
                                                                    loExists = 0;
                                                                    break;
                                                                }
                                                            }
                                                        }
                                                        else
                                                        {
                                                            rsErr = "Failed to read the path of some of the XREF files.";
                                                            loExists = 0;
                                                            break;
                                                        }
                                                    }
                                                    else
                                                    {
                                                        rsErr = "Failed to read the path of some of the XREF files.";
                                                        loExists = 0;
                                                        break;
                                                    }
                                                }
                                                else
                                                {
                                                    loRsltPath = loItem.GetType().InvokeMember("path", System.Reflection.BindingFlags.GetProperty, null, loItem, null);
                                                    if (loRsltPath != null)
                                                    {
                                                        // Only the file name is kept; the folder part of the
                                                        // stored path plays no role in matching.
                                                        lsXrefName = Path.GetFileName(loRsltPath.ToString());
                                                        loRslt = loItem.GetType().InvokeMember("XRefDatabase", System.Reflection.BindingFlags.GetProperty, null, loItem, null);
                                                        if (loRslt != null)
                                                        {
                                                            if (GetXrefRelationNested(lsXrefName, loRslt, ref rdsXrefs, ref rsErr) == ReturnCodes.Failure)
                                                            {
                                                                loExists = 0;
                                                                break;
                                                            }
                                                        }
                                                    }
                                                    else
                                                    {
                                                        rsErr = "Failed to read the path of some of the XREF files.";
                                                        loExists = 0;
                                                        break;
                                                    }
                                                }
                                            }
                                        }
                                        else
                                        {
                                            //This block is not an xref. skip it.
                                        }
                                    }
                                    else
                                    {
                                        //Block could not be accessed
                                    }
                                }
                                catch (System.Exception)
                                {
                                }
                            }
                            // loExists stays 1 only when no break was taken, so a clean walk is
                            // required for Success.
                            if (loExists == 1)
                                lReturnCode = ReturnCodes.Success;
                        }
                        else
                        {
                            rsErr = "Failed to get count of xrefs.";
                        }
                    }
                    else
                    {
                        // NoDocuments here means the block table could not be read.
                        rsErr = "No xrefs found.";
                        lReturnCode = ReturnCodes.NoDocuments;
                    }
                }
                else
                {
                    rsErr = "Failed to access drawing database.";
                }
            }
            catch (System.Exception)
            { }



            return lReturnCode;
        }

        /// <summary>
        /// Recursive step. The parent's SL_NO is found by looking up vsParentName in FILES. Each
        /// xref block in voAcadDB is looked up the same way, and a GENEALOGY row (parent, child) is
        /// added unless that pair already exists; the method then recurses into the child's own
        /// XRefDatabase. It returns Failure when the parent or a child is not in FILES, when a
        /// block cannot be fetched, or when a deeper call fails.
        /// </summary>
        private ReturnCodes GetXrefRelationNested(string vsParentName, object voAcadDB, ref DataSet rdsXrefs, ref string rsErr)
        {
            ReturnCodes lReturnCode = ReturnCodes.Failure;
            string lsParentName = string.Empty;
            object loRslt = null;
            object loBlocks = null;
            object loItem = null;
            object loBlocksColl = null;


            object[] loParams;
            string lsXrefName = string.Empty;
            object loRsltName = null;
            object loRsltPath = null;
            string lsPath = string.Empty;
            string lsRelPath=string.Empty;
            string lsExt = string.Empty;
            int i, iCnt;
            DataRow dr;
            int loExists = 1;
            int iPIndex = -1;
            int iCIndex = -1;
            string lsVersion=string.Empty;
            DataRow[] loRRow = null;

            // A null database returns Failure immediately with rsErr untouched.
            if (voAcadDB != null)
            {

                // A parent that is not in FILES ends the call with Failure and no rsErr text.
                iPIndex = GetIndex(vsParentName, ref rdsXrefs);
                if (iPIndex != -1)
                {
                    loBlocksColl = voAcadDB.GetType().InvokeMember("Blocks", System.Reflection.BindingFlags.GetProperty, null, voAcadDB, null);
                    if (loBlocksColl != null)
                    {

                        loBlocks = loBlocksColl.GetType().InvokeMember("Count", System.Reflection.BindingFlags.GetProperty, null, loBlocksColl, null);
                        if (loBlocks != null)
                        {
                            iCnt = Convert.ToInt32(loBlocks.ToString());

                            loParams = new object[1];

                            for (i = 0; i < iCnt; i++)
                            {
                                loParams[0] = i;
                                loItem = loBlocksColl.GetType().InvokeMember("Item", System.Reflection.BindingFlags.InvokeMethod, null, loBlocksColl, loParams);
                                if (loItem != null)
                                {

                                    loBlocks = loItem.GetType().InvokeMember("IsXref", System.Reflection.BindingFlags.GetProperty, null, loItem, null);
                                    // The IsXref null check protects the string comparison;
                                    // non-xref blocks are skipped.
                                    if (loBlocks != null && loBlocks.ToString().Equals("True"))
                                    {
                                        loBlocks = moAcadApp.GetType().InvokeMember("Version", System.Reflection.BindingFlags.GetProperty, null, moAcadApp, null);
                                        if (loBlocks != null)
                                        {
                                            lsVersion = loBlocks.ToString();
                                            // The same version rule as GetXrefRelation applies,
                                            // read from the application on every xref block.
                                            if (Convert.ToInt32(lsVersion.Substring(0, lsVersion.IndexOf("."))) < 17)
                                            {
                                                lsXrefName = string.Empty;
                                                loRsltName = loItem.GetType().InvokeMember("Name", System.Reflection.BindingFlags.GetProperty, null, loItem, null);
                                                if (loRsltName != null)
                                                {
                                                    lsXrefName = loRsltName.ToString();
                                                    if (lsXrefName != "")
                                                    {
                                                        lsXrefName = lsXrefName + ".dwg";
                                                        // The child must already be listed in FILES. An xref
                                                        // that only exists nested inside another xref, and
                                                        // was never listed, stops the walk.
                                                        iCIndex = GetIndex(lsXrefName, ref rdsXrefs);
                                                        if (iCIndex != -1)
                                                        {
                                                            // The pair check keeps the same link from being
                                                            // added twice when a drawing is reached through more
                                                            // than one parent.
                                                            loRRow = rdsXrefs.Tables["GENEALOGY"].Select("PARENT_SL_NO =" + iPIndex + " AND CHILD_SL_NO = " + iCIndex);
                                                            if (loRRow.Length == 0)
                                                            {
                                                                dr = rdsXrefs.Tables["GENEALOGY"].NewRow();
                                                                dr["PARENT_SL_NO"] = iPIndex;
                                                                dr["CHILD_SL_NO"] = iCIndex;
                                                                rdsXrefs.Tables["GENEALOGY"].Rows.Add(dr);

                                                                // Committing after each link keeps the pair check
                                                                // above working against committed rows.
                                                                rdsXrefs.AcceptChanges();
                                                            }

                                                            loRslt = loItem.GetType().InvokeMember("XRefDatabase", System.Reflection.BindingFlags.GetProperty, null, loItem, null);
                                                            if (loRslt != null)
                                                            {
                                                                // Recursion goes one level deeper with the child as
                                                                // the new parent.
                                                                if (GetXrefRelationNested(lsXrefName, loRslt, ref rdsXrefs, ref rsErr) == ReturnCodes.Failure)
                                                                {
                                                                    loExists = 0;
                                                                    break;
                                                                }
                                                            }

                                                        }
                                                        else
                                                        {
                                                            rsErr = "Failed to get block file index. May be some of the xref files are not found.";
                                                            loExists = 0;
                                                            break;
                                                        }
                                                    }
                                                    else
                                                    {
                                                        rsErr = "Failed to get xref path";
                                                        loExists = 0;
                                                        break;
                                                    }
                                                }
                                                else
                                                {
                                                    rsErr = "Failed to get xref path";
                                                    loExists = 0;
                                                    break;
                                                }
                                            }
                                            else
                                            {
                                                loRsltPath = loItem.GetType().InvokeMember("Path", System.Reflection.BindingFlags.GetProperty, null, loItem, null);
                                                if (loRsltPath != null)
                                                {
                                                    lsXrefName = Path.GetFileName(loRsltPath.ToString());
                                                    // GetFileName is applied twice. The second call
                                                    // returns its input unchanged because the first
                                                    // already removed any folder.
                                                    lsXrefName = Path.GetFileName(lsXrefName);
                                                    iCIndex = GetIndex(lsXrefName, ref rdsXrefs);
                                                    if (iCIndex != -1)
                                                    {
                                                        loRRow = rdsXrefs.Tables["GENEALOGY"].Select("PARENT_SL_NO =" + iPIndex + " AND CHILD_SL_NO = " + iCIndex);
                                                        if (loRRow.Length == 0)
                                                        {
                                                            dr = rdsXrefs.Tables["GENEALOGY"].NewRow();
                                                            dr["PARENT_SL_NO"] = iPIndex;
                                                            dr["CHILD_SL_NO"] = iCIndex;
                                                            rdsXrefs.Tables["GENEALOGY"].Rows.Add(dr);

                                                            rdsXrefs.AcceptChanges();
                                                        }

                                                        loRslt = loItem.GetType().InvokeMember("XRefDatabase", System.Reflection.BindingFlags.GetProperty, null, loItem, null);
                                                        if (loRslt != null)
                                                        {
                                                            if (GetXrefRelationNested(lsXrefName, loRslt, ref rdsXrefs, ref rsErr) == ReturnCodes.Failure)
                                                            {
                                                                loExists = 0;
                                                                break;
                                                            }
                                                        }
                                                    }
                                                    else
                                                    {
                                                        rsErr = "Failed to get block file index. May be some of the xref files are not found.";
                                                        loExists = 0;
                                                        break;
                                                    }
                                                }
                                                else
                                                {
                                                    rsErr = "Failed to get xref path";
                                                    loExists = 0;
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                    else
                                    {
                                        //This block is not an xref. skip it.
                                    }
                                }
                                else
                                {
                                    // A block that cannot be fetched stops the walk for this
                                    // database.
                                    rsErr = "Failed to fetch xref block";
                                    loExists = 0;
                                    break;
                                }
                            }
                            // Success only when every xref block at this level, and everything
                            // below it, resolved.
                            if (loExists == 1)
                            {

                                lReturnCode = ReturnCodes.Success;
                            }
                        }
                    }
                }
            }


            return lReturnCode;
        }

        /// <summary>
        /// Returns SL_NO of the first FILES row whose FILE_NAME equals vsFileName, or -1 when none
        /// does. DataTable.Select compares strings case-insensitively unless CaseSensitive is set,
        /// which MakeXrefDataSet does not do, so "A.DWG" finds "a.dwg".
        /// </summary>
        private int GetIndex(string vsFileName, ref DataSet rdsXrefs)
        {
            int iPIndex = -1;
            // Single quotes are doubled so a name like a'b.dwg stays inside the quoted literal of
            // the filter expression.
            DataRow[] loPData = rdsXrefs.Tables["FILES"].Select("FILE_NAME = '" + vsFileName.Replace("'", "''") + "'");
            if (loPData != null && loPData.Length != 0)
            {
                // With duplicate names, the first row in table order decides the index.
                iPIndex = Convert.ToInt32(loPData[0]["SL_NO"].ToString());
            }
            return iPIndex;
        }

        /// <summary>
        /// SlowWayofFindingXrefs
        /// </summary>
        /// <param name="rsErr"></param>
        /// <returns></returns>
        public ReturnCodes HasXrefsOLD(ref string rsErr)
        {
            // Returns Success as soon as any file dependency of the working document has Feature
            // "Acad:XRef" or "Acad:Image". The document must have a non-empty Name and Path. In
            // every other case, including any exception, it returns Failure with rsErr untouched.
            ReturnCodes lReturnCode = ReturnCodes.Failure;
            string lsParentName = string.Empty;
            object loRslt = null;
            object loBlocks = null;
            object loItem = null;
            object lodb = null;
            object loDB = null;
            object loObj = null;
            object[] loParams;
            string lsXrefName = string.Empty;
            object loRsltName = null;
            string loDocName = string.Empty;
            object loDocPath = null;
            string lsPath=string.Empty;
            string lsVersion = string.Empty;
            string lsExt=string.Empty;
            int i, iCnt;
            int iIndex_;
            try
            {
                iIndex_ = 1;
                loObj = moActiveDoc.GetType().InvokeMember("Name", System.Reflection.BindingFlags.GetProperty, null, moActiveDoc, null);
                if (loObj != null)
                    loDocName = loObj.ToString();

                loDocPath = moActiveDoc.GetType().InvokeMember("Path", System.Reflection.BindingFlags.GetProperty, null, moActiveDoc, null);
                if (loDocPath != null)
                    lsPath = loDocPath.ToString();

                lodb = moActiveDoc.GetType().InvokeMember("Database", System.Reflection.BindingFlags.GetProperty, null, moActiveDoc, null);
                // A drawing that has no Path yet skips the scan and returns Failure.
                if (lodb != null && loDocName != string.Empty && lsPath != string.Empty)
                {
                    loRslt = lodb.GetType().InvokeMember("FileDependencies", System.Reflection.BindingFlags.GetProperty, null, lodb, null);
                    if (loRslt != null)
                    {
                        loObj = loRslt.GetType().InvokeMember("Count", System.Reflection.BindingFlags.GetProperty, null, loRslt, null);
                        if (loObj != null)
                        {
                            iCnt = Convert.ToInt32(loObj.ToString());
                            loParams = new object[1];

                            // Dependencies are indexed from 1 to Count, and each item has its own
                            // try so a bad entry is skipped.
                            for (i = 1; i <= iCnt; i++)
                            {
                                try
                                {
                                    loParams[0] = i;
                                    loItem = loRslt.GetType().InvokeMember("Item", System.Reflection.BindingFlags.InvokeMethod, null, loRslt, loParams);
                                    if (loItem != null)
                                    {
                                        loObj = (loItem).GetType().InvokeMember("Feature", System.Reflection.BindingFlags.GetProperty, null, loItem, null);
                                        // Images count as references here, unlike HasXrefs, which
                                        // only accepts xrefs.
                                        if (loObj != null && (loObj.ToString().Equals("Acad:XRef") || loObj.ToString().Equals("Acad:Image")))
                                        {
                                            // Returning from inside the loop ends the scan at the
                                            // first reference found.
                                            return ReturnCodes.Success;
                                        }
                                    }
                                }
                                catch
                                {
                                }
                            }
                            loObj = moActiveDoc.GetType().InvokeMember("", System.Reflection.BindingFlags.GetProperty, null, loRslt, null);

                        }
                    }
                }
            }
            catch (System.Exception)
            {
            }



            return lReturnCode;
        }

        /// <summary>
        /// ret success if found
        /// </summary>
        /// <param name="rsErr"></param>
        /// <returns></returns>
        public ReturnCodes HasXrefs(ref string rsErr)
        {
            // Two-stage check on the working document. First its FileDependencies, indexed 1 to
            // Count, are searched for an "Acad:XRef" feature. Only if none is found, its block
            // table, indexed 0 to Count minus 1, is searched for a block whose IsXref is True.
            // Success when either finds one; NoDocuments when both run without finding any;
            // Failure when no document is open or an exception escapes.
            ReturnCodes lReturnCode = ReturnCodes.Failure;

            string lsParentName = string.Empty;
            object loRslt = null;
            object loRs = null;
            object loBlocks = null;
            object loItem = null;
            object loDB=null;
            object lodb = null;
            object loObj = null;
            object[] loParams;
            string lsXrefName = string.Empty;
            object loRsltName = null;
            string loDocName = string.Empty;
            object loDocPath = null;
            string lsPath = string.Empty;
            string lsVersion = string.Empty;
            string lsExt = string.Empty;
            int i, iCnt;
            System.Text.StringBuilder lsLog = new System.Text.StringBuilder();
            try
            {

                // lsLog gathers a trace of every step but stays local to the method.
                lsLog.AppendLine("[HasXrefs] STARTED");
                if (moActiveDoc != null)
                {
                    #region File Dependency
                    // Each stage has its own try, so an exception in the dependency scan still
                    // lets the block scan run.
                    try
                    {
                        loRs = moActiveDoc.GetType().InvokeMember("FileDependencies", System.Reflection.BindingFlags.GetProperty, null, moActiveDoc, null);
                        if (loRs != null)
                        {
                            loBlocks = loRs.GetType().InvokeMember("Count", System.Reflection.BindingFlags.GetProperty, null, loRs, null);
                            if (loBlocks != null)
                            {
                                if (int.TryParse(loBlocks.ToString(), out iCnt))
                                {
                                    loParams = new object[1];

                                    for (i = 1; i <= iCnt; i++)
                                    {
                                        loParams[0] = i;
                                        loBlocks = loRs.GetType().InvokeMember("Item", System.Reflection.BindingFlags.InvokeMethod, null, loRs, loParams);
                                        if (loBlocks != null)
                                        {
                                            loBlocks = (loBlocks).GetType().InvokeMember("Feature", System.Reflection.BindingFlags.GetProperty, null, loBlocks, null);
                                            if (loBlocks != null)
                                            {
                                                // The feature text is trimmed before comparison,
                                                // which HasXrefsOLD does not do.
                                                if (loBlocks.ToString().Trim() == "Acad:XRef")
                                                {
                                                    lReturnCode = ReturnCodes.Success;
                                                    break;
                                                }
                                                else
                                                {
                                                    lsLog.AppendLine("Dependency " + i + " is not xref " + loBlocks.ToString().Trim());
                                                }
                                            }
                                            else
                                            {
                                                lsLog.AppendLine(i + " Feature Not found");
                                            }
                                        }
                                        else
                                        {
                                            lsLog.AppendLine(i + " Dependency could not be accessed");
                                        }
                                    }
                                }
                                else
                                {
                                    lsLog.AppendLine("Count of Dependencies not a valid number");
                                }
                            }
                            else
                            {
                                lsLog.AppendLine("Dependencies count could not be read");
                            }
                        }
                        else
                        {
                            lsLog.AppendLine("File Dependencies NULL");
                        }
                    }
                    catch (Exception eFD)
                    {
                        lsLog.AppendLine("Exception in file dependencies cycle : " + eFD.ToString());
                    }
                    #endregion

                    #region Blocks
                    // The block scan runs only when the dependency scan found nothing, so the
                    // cheaper check can end the search early.
                    if (lReturnCode != ReturnCodes.Success)
                    {
                        try
                        {
                            loRs = moActiveDoc.GetType().InvokeMember("Blocks", System.Reflection.BindingFlags.GetProperty, null, moActiveDoc, null);
                            if (loRs != null)
                            {
                                loBlocks = loRs.GetType().InvokeMember("Count", System.Reflection.BindingFlags.GetProperty, null, loRs, null);
                                if (loBlocks != null)
                                {
                                    if (int.TryParse(loBlocks.ToString(), out iCnt))
                                    {
                                        loParams = new object[1];

                                        for (i = 0; i < iCnt; i++)
                                        {
                                            loParams[0] = i;
                                            loBlocks = loRs.GetType().InvokeMember("Item", System.Reflection.BindingFlags.InvokeMethod, null, loRs, loParams);
                                            if (loBlocks != null)
                                            {
                                                loBlocks = (loBlocks).GetType().InvokeMember("IsXref", System.Reflection.BindingFlags.GetProperty, null, loBlocks, null);
                                                if (loBlocks != null)
                                                {
                                                    // IsXref is compared as trimmed text with "True",
                                                    // matching how a boolean converts to a string.
                                                    if (loBlocks.ToString().Trim() == "True")
                                                    {
                                                        lReturnCode = ReturnCodes.Success;
                                                        break;
                                                    }
                                                    else
                                                    {
                                                        lsLog.AppendLine("Block " + i + " is not xref " + loBlocks.ToString().Trim());
                                                    }
                                                }
                                                else
                                                {
                                                    lsLog.AppendLine(i + " IsXREF Not found");
                                                }
                                            }
                                            else
                                            {
                                                lsLog.AppendLine(i + " Block could not be accessed");
                                            }
                                        }
                                    }
                                    else
                                    {
                                        lsLog.AppendLine("Count of Blocks is not a valid number");
                                    }
                                }
                                else
                                {
                                    lsLog.AppendLine("Blocks count could not be read");
                                }
                            }
                            else
                            {
                                lsLog.AppendLine("Blocks Null");
                            }
                        }
                        catch (Exception eFD)
                        {
                            lsLog.AppendLine("Exception in Blocks cycle : " + eFD.ToString());
                        }
                    }
                    else
                    {
                        lsLog.AppendLine("XREF Found in file dependencies");
                    }
                    #endregion

                    // NoDocuments here means "no xrefs", not "no document"; the no-document case
                    // keeps Failure.
                    if (lReturnCode != ReturnCodes.Success)
                        lReturnCode = ReturnCodes.NoDocuments;
                }
                else
                {
                    lsLog.AppendLine("No active documents open. Could not trace for XREFs.");
                    rsErr = "No active documents open. Could not trace for XREFs.";
                }
            }
            catch (System.Exception eX)
            {
                lsLog.AppendLine("Unexpected error while looking for XREFs. ERROR : " + eX.ToString());
                rsErr = "Unexpected error while looking for XREFs. ERROR : " + eX.Message;
            }



            return lReturnCode;
        }
        /// <summary>
        /// Reset the path of block to resolve Xref error
        /// </summary>
        /// <param name="rsErr"></param>
        /// <returns></returns>
        public ReturnCodes ResetPath(ref string rsErr)
        {
            // Sets the Path of every insert entity that exposes one to its bare file name, so
            // "C:\Proj\x\a.dwg" becomes "a.dwg". It uses its own selection-set name and does not
            // disturb C_SSET_NAME. It returns Success once the set was scanned, whatever happened
            // to single entities.
            object[] loArgs;
            object loObjSelSetColl = null;
            object loObjMySelSet = null;
            object loObjCount = null;
            object loObjItem = null;
            short[] liFilterType = new Int16[1];
            object[] loFilterData = new object[1];
            DataRow[] ldrDelRows;

            ReturnCodes lReturnCode = ReturnCodes.Failure;

            liFilterType[0] = 0;
            loFilterData[0] = "insert";
            try
            {
                // The set is deleted first so that Add can reuse the name.
                if (IsSelectionSetFound("W_SSET_MAINRESETPATH", 1, ref rsErr) != -1)
                {
                    loObjSelSetColl = moActiveDoc.GetType().InvokeMember("SelectionSets", System.Reflection.BindingFlags.GetProperty, null, moActiveDoc, null);
                    if (loObjSelSetColl != null)
                    {
                        loArgs = new object[1];
                        loArgs[0] = "W_SSET_MAINRESETPATH";
                        loObjMySelSet = loObjSelSetColl.GetType().InvokeMember("Add", System.Reflection.BindingFlags.InvokeMethod, null, loObjSelSetColl, loArgs);

                        loArgs = null;
                        loArgs = new object[5];

                        loArgs[0] = SelectionMode.acSelectionSetAll;

                        loArgs[1] = Type.Missing;
                        loArgs[2] = Type.Missing;
                        loArgs[3] = liFilterType;
                        loArgs[4] = loFilterData;
                        // The filter codes and data from the top of the method restrict the
                        // selection to insert entities.
                        loObjMySelSet.GetType().InvokeMember("Select", System.Reflection.BindingFlags.InvokeMethod, null, loObjMySelSet, loArgs);

                        if (loObjMySelSet != null)
                        {
                            loObjCount = loObjMySelSet.GetType().InvokeMember("Count", System.Reflection.BindingFlags.GetProperty, null, loObjMySelSet, null);
                            if (loObjCount != null)
                            {
                                int iCount = Convert.ToInt32(loObjCount.ToString());

                                // Entities are read by zero-based index; each one is handled in
                                // its own try.
                                for (int iIndex_ = 0; iIndex_ < iCount; iIndex_++)
                                {
                                    loArgs = null;
                                    loArgs = new object[1];
                                    loArgs[0] = iIndex_;
                                    loObjItem = loObjMySelSet.GetType().InvokeMember("Item", System.Reflection.BindingFlags.InvokeMethod, null, loObjMySelSet, loArgs);
                                    if (loObjItem != null)
                                    {
                                        try
                                        {
                                            loObjCount = loObjItem.GetType().InvokeMember("Path", System.Reflection.BindingFlags.GetProperty, null, loObjItem, null);
                                            if (loObjCount != null)
                                            {
                                                // rsErr again serves as scratch and ends up holding
                                                // the last path read.
                                                rsErr = loObjCount.ToString();
                                                string lsXrefPath = Path.GetFileName(rsErr);
                                                loArgs = null;
                                                loArgs = new object[1];
                                                loArgs[0] = lsXrefPath;
                                                try
                                                {
                                                    // Writing Path with only a file name leaves the xref
                                                    // to be found by the application's own search rules
                                                    // instead of a fixed folder.
                                                    loObjItem.GetType().InvokeMember("Path", System.Reflection.BindingFlags.SetProperty, null, loObjItem, loArgs);
                                                }
                                                catch (System.Exception Ex)
                                                {
                                                    // A failed setter shows a modal message box, which
                                                    // blocks until it is dismissed.
                                                    MessageBox.Show("Reset Path Success : " + lsXrefPath + "  eX.Message :" + Ex.Message + "  eX.InnerException.Message :" + Ex.InnerException.Message);
                                                }
                                            }
                                        }
                                        catch (System.Exception) { }
                                    }
                                }
                                lReturnCode = ReturnCodes.Success;
                            }
                        }
                    }
                }
            }
            catch (System.Exception)
            {
            }
            return lReturnCode;
        }

        /// <summary>
        /// Walks the document's block definitions rather than a selection set. For each block whose
        /// Path has the same file name as vsFilePath (ignoring case), iISCheckin 1 sets Path to the
        /// full vsFilePath. Any other value sets it to the bare file name and shows a confirmation
        /// box.
        /// </summary>
        public ReturnCodes ResetPath2(string vsFilePath, int iISCheckin, ref string rsErr)
        {
            object[] loArgs;
            object loObjSelSetColl = null;
            object loObjMySelSet = null;
            object loObjCount = null;
            object loObjItem = null;
            short[] liFilterType = new Int16[1];
            object[] loFilterData = new object[1];
            DataRow[] ldrDelRows;

            ReturnCodes lReturnCode = ReturnCodes.Failure;

            liFilterType[0] = 0;
            loFilterData[0] = "insert";
            try
            {
                // The block table is read from the working document, so moActiveDoc must be set;
                // otherwise the outer catch returns Failure.
                object loRsltfrmAD = moActiveDoc.GetType().InvokeMember("Blocks", System.Reflection.BindingFlags.GetProperty, null, moActiveDoc, null);
                if (loRsltfrmAD != null)
                {
                    loObjCount = loRsltfrmAD.GetType().InvokeMember("Count", System.Reflection.BindingFlags.GetProperty, null, loRsltfrmAD, null);
                    if (loObjCount != null)
                    {
                        int iCount = Convert.ToInt32(loObjCount.ToString());
                        int iIndex_=0;
                        // The index is advanced at the bottom of the loop for every block, whether
                        // or not it matched.
                        while(iIndex_<iCount)
                        {
                            loArgs = null;
                            loArgs = new object[1];
                            loArgs[0] = iIndex_;
                            loObjItem = loRsltfrmAD.GetType().InvokeMember("Item", System.Reflection.BindingFlags.InvokeMethod, null, loRsltfrmAD, loArgs);
                            if (loObjItem != null)
                            {
                                try
                                {
                                    try
                                    {
                                        loObjCount = loObjItem.GetType().InvokeMember("Path", System.Reflection.BindingFlags.GetProperty, null, loObjItem, null);
                                    }
                                    catch
                                    {
                                        // loObjCount is nulled so that a block without Path is not
                                        // matched against the previous block's value.
                                        loObjCount = null;
                                    }
                                    if (loObjCount != null)
                                    {
                                        rsErr = loObjCount.ToString();
                                        string lsXrefPath = Path.GetFileName(rsErr);
                                        // Matching is by file name only, ignoring case, so every
                                        // definition that points to that file is changed.
                                        if (Path.GetFileName(vsFilePath).ToUpper() == lsXrefPath.ToUpper())
                                        {
                                            loArgs = null;
                                            loArgs = new object[1];
                                            if (iISCheckin == 1)
                                            {
                                                loArgs[0] = vsFilePath;
                                                try
                                                {
                                                    // With check-in, the full path is written so the
                                                    // xref points at exactly the given file.
                                                    loObjItem.GetType().InvokeMember("Path", System.Reflection.BindingFlags.SetProperty, null, loObjItem, loArgs);
                                                }
                                                catch (System.Exception Ex)
                                                {
                                                    MessageBox.Show("Reset Path Failed " + vsFilePath + "  eX.Message : " + Ex.Message + "  eX.InnerException.Message " + Ex.InnerException.Message);
                                                }
                                            }
                                            else
                                            {
                                                loArgs[0] = lsXrefPath;
                                                try
                                                {
                                                    // Without check-in, only the bare file name is
                                                    // written, and success is announced in a modal box.
                                                    loObjItem.GetType().InvokeMember("Path", System.Reflection.BindingFlags.SetProperty, null, loObjItem, loArgs);
                                                    MessageBox.Show("Reset Path Success " + vsFilePath);
                                                }
                                                catch (System.Exception Ex)
                                                {
                                                    MessageBox.Show("Reset Path Failed " + vsFilePath + "  eX.Message : " + Ex.Message + "  eX.InnerException.Message " + Ex.InnerException.Message);
                                                }
                                            }
                                        }
                                    }
                                }
                                catch (System.Exception) { }
                            }
                            iIndex_++;
                        }
                        // Success only means the block table was walked; failures on single blocks
                        // were shown in message boxes or skipped.
                        lReturnCode = ReturnCodes.Success;
                    }
                }
            }
            catch (System.Exception)
            {
            }
            return lReturnCode;
        }

        /// <summary>
        /// Same selection scan as ResetPath, but only entities whose Path file name matches
        /// vsFilePath (ignoring case) are changed, to the bare file name. No message boxes are
        /// shown, and setter failures are skipped by the per-entity catch.
        /// </summary>
        public ReturnCodes ResetPath1(string vsFilePath, ref string rsErr)
        {
            object[] loArgs;
            object loObjSelSetColl = null;
            object loObjMySelSet = null;
            object loObjCount = null;
            object loObjItem = null;
            short[] liFilterType = new Int16[1];
            object[] loFilterData = new object[1];
            DataRow[] ldrDelRows;

            ReturnCodes lReturnCode = ReturnCodes.Failure;

            liFilterType[0] = 0;
            loFilterData[0] = "insert";
            try
            {
                if (IsSelectionSetFound("W_SSET_MAINRESETPATH", 1, ref rsErr) != -1)
                {
                    loObjSelSetColl = moActiveDoc.GetType().InvokeMember("SelectionSets", System.Reflection.BindingFlags.GetProperty, null, moActiveDoc, null);
                    if (loObjSelSetColl != null)
                    {
                        loArgs = new object[1];
                        loArgs[0] = "W_SSET_MAINRESETPATH";
                        loObjMySelSet = loObjSelSetColl.GetType().InvokeMember("Add", System.Reflection.BindingFlags.InvokeMethod, null, loObjSelSetColl, loArgs);

                        loArgs = null;
                        loArgs = new object[5];

                        loArgs[0] = SelectionMode.acSelectionSetAll;

                        loArgs[1] = Type.Missing;
                        loArgs[2] = Type.Missing;
                        loArgs[3] = liFilterType;
                        loArgs[4] = loFilterData;
                        loObjMySelSet.GetType().InvokeMember("Select", System.Reflection.BindingFlags.InvokeMethod, null, loObjMySelSet, loArgs);

                        if (loObjMySelSet != null)
                        {
                            loObjCount = loObjMySelSet.GetType().InvokeMember("Count", System.Reflection.BindingFlags.GetProperty, null, loObjMySelSet, null);
                            if (loObjCount != null)
                            {
                                int iCount = Convert.ToInt32(loObjCount.ToString());

                                for (int iIndex_ = 0; iIndex_ < iCount; iIndex_++)
                                {
                                    loArgs = null;
                                    loArgs = new object[1];
                                    loArgs[0] = iIndex_;
                                    loObjItem = loObjMySelSet.GetType().InvokeMember("Item", System.Reflection.BindingFlags.InvokeMethod, null, loObjMySelSet, loArgs);
                                    if (loObjItem != null)
                                    {
                                        try
                                        {
                                            loObjCount = loObjItem.GetType().InvokeMember("Path", System.Reflection.BindingFlags.GetProperty, null, loObjItem, null);
                                            if (loObjCount != null)
                                            {
                                                rsErr = loObjCount.ToString();
                                                string lsXrefPath = Path.GetFileName(rsErr);
                                                // Only the matching entity's Path is rewritten; all
                                                // other inserts are left as they are.
                                                if (Path.GetFileName(vsFilePath).ToUpper() == lsXrefPath.ToUpper())
                                                {
                                                    loArgs = null;
                                                    loArgs = new object[1];
                                                    loArgs[0] = lsXrefPath;
                                                    loObjItem.GetType().InvokeMember("Path", System.Reflection.BindingFlags.SetProperty, null, loObjItem, loArgs);
                                                }
                                            }
                                        }
                                        catch (System.Exception) { }
                                    }
                                }
                                // Success once the set was scanned, as in ResetPath.
                                lReturnCode = ReturnCodes.Success;
                            }
                        }
                    }
                }
            }
            catch (System.Exception)
            {
            }
            return lReturnCode;
        }

        /// <summary>
        /// Get the short file path with 8.3format
        /// </summary>
        /// <param name="vsFullPath"></param>
        /// <param name="rsShortPath"></param>
        /// <param name="rsErr"></param>
        /// <returns></returns>
        public int GetShortPath(string vsFullPath, ref string rsShortPath, ref string rsErr)
        {
            // Asks for the short form of vsFullPath through Win32API.GetShortPathName, passing 128
            // as the buffer length. Only the buffer content is used, not the returned liRslt. If
            // the buffer stays empty, the full path is used unchanged. Returns 1 in both cases and
            // -1 only if the call throws.
            int liReturnCode = -1;
            long liRslt = -1;
            System.Text.StringBuilder loBufAsT = new System.Text.StringBuilder(256);
            try
            {
                liRslt = Win32API.GetShortPathName(vsFullPath, loBufAsT, 128);
                // An empty buffer means no short name came back, so the caller still gets a usable
                // path.
                if (loBufAsT.ToString() != "")
                {
                    rsShortPath = loBufAsT.ToString();
                }
                else
                {
                    rsShortPath = vsFullPath;
                }
            }
            catch (System.Exception eX)
            {
                rsErr = eX.Message;
                return liReturnCode;
            }

            // Assigns and returns 1 in one step; any path that reaches here counts as success.
            return liReturnCode = 1;
        }

        /// <summary>
        /// Function to validate the AutoCAD file properties read by UI runtime. Returns -1 for failure and 1 for success
        /// </summary>
        /// <param name="vsSourceFilePath">Path of the drawing</param>
        /// <param name="roDsAutoCADFileData">DataSet with the fields LOCATION - file property name/Block Name, CONTAINER - Attribute Name, CHAR_MODE 1 - file property, 0 - Attribute property</param>
        /// <param name="rsErr"></param>
        /// <returns></returns>
        public int AutoCAD_ValidateFields(string vsSourceFilePath, ref DataSet roDsAutoCADFileData, ref string rsErr)
        {
            // Self-contained validation of one drawing file. It checks the path and the .dwg
            // extension, attaches to or starts a hidden AutoCAD, opens the file by its short path
            // as the working document, checks each row of table 0 through AutoCAD_ValidateValue,
            // then closes the document and quits the application. It returns 1 once the row loop
            // has completed and -1 on any earlier failure.
            int liReturnCode = -1;
            int liRetVal = -1;
            int iIndex = 0;
            int iCount = 0;
            int iChMode = -1;
            int liTargetExists = 0;
            int liCloseDoc = 0;
            int liQuitApp = 0;
            object loRslt = null;
            object[] loParams;
            string lsFileExt = "";
            string lsAttributeBlock = "";
            string lsAttribute = "";
            string lsErr = "";
            string lsShortPath = "";
            object loVisible = "true";
            // All four checks return before AutoCAD is touched, so a bad request never starts or
            // quits the application.
            if (File.Exists(vsSourceFilePath) == false) //path is not valid.
            {
                rsErr = "Specified file doesnot exists";
                return liRetVal;
            }

            // The extension test trims and upper-cases, so "plan.Dwg" passes while "plan.dxf" is
            // rejected.
            if (Path.GetExtension(vsSourceFilePath).Trim().ToUpper().Equals(".DWG") == false) //file is not a drawing
            {
                rsErr = "Specified file is not an AutoCAD file";
                return liRetVal;
            }

            if (roDsAutoCADFileData == null) // no validation data supplied
            {
                rsErr = "Invalid data set supplied";
                return liRetVal;
            }

            // Only table 0 is read; further tables in the DataSet are ignored.
            if (roDsAutoCADFileData.Tables.Count == 0) // no validation data supplied
            {
                rsErr = "Invalid data set supplied";
                return liRetVal;
            }
            try
            {
                // StartAutoCAD runs only when ConnectToAutoCAD did not return Success. After a
                // NoDocuments connect moAcadApp is already set, so StartAutoCAD hides that
                // instance rather than launching another.
                if (ConnectToAutoCAD(ShowMode.Invisible, ref lsErr) != ReturnCodes.Success
                    && StartAutoCAD(ShowMode.Invisible, ref lsErr) != ReturnCodes.Success)
                {
                    rsErr = "This operation requires the drawing to be opened in the native application. Wrench could not initialize the native application.";
                    liReturnCode = -1;
                }
                else if (moAcadApp == null)
                {
                    rsErr = "AutoCAD could not be started!";
                }
                else
                {
                    // From here on, the cleanup quits the application, including an instance that
                    // was already running before this call.
                    liQuitApp = 1;

                    // liReturnCode is reused for the short-path result, then for the open, then
                    // per row.
                    liReturnCode = GetShortPath(vsSourceFilePath, ref lsShortPath, ref lsErr);
                    if (liReturnCode != 1)
                    {
                        rsErr = "Document could not be opened.  Failed to read the short path";
                    }
                    else
                    {
                        // The short path replaces the original for the Open call and for nothing
                        // else in this method.
                        vsSourceFilePath = lsShortPath;

                        loRslt = moAcadApp.GetType().InvokeMember("Documents", System.Reflection.BindingFlags.GetProperty, null, moAcadApp, null);
                        if (loRslt == null)
                        {
                            rsErr = "Document could not be opened";
                        }
                        else
                        {
                            loParams = new object[1] { vsSourceFilePath };
                            // The opened drawing becomes the working document, so the Validate_*
                            // methods called per row act on it.
                            moActiveDoc = loRslt.GetType().InvokeMember("Open", System.Reflection.BindingFlags.InvokeMethod, null, loRslt, loParams);
                            if (moActiveDoc != null)
                            {
                                liReturnCode = 1;
                                liCloseDoc = 1;

                                iCount = roDsAutoCADFileData.Tables[0].Rows.Count;
                                for (iIndex = 0; iIndex < iCount; iIndex++)
                                {

                                    // liTargetExists is reset for each row because
                                    // AutoCAD_ValidateValue only ever sets it to 1, never back to
                                    // 0.
                                    liTargetExists = 0;

                                    // CHAR_MODE follows FieldType: 0 is an attribute (block in
                                    // LOCATION, tag in CONTAINER), 1 is a file property named by
                                    // LOCATION, and 2 is a custom property, which
                                    // AutoCAD_ValidateValue does not check, so such rows end as 0
                                    // with EXCEPTION.
                                    iChMode = Convert.ToInt32(roDsAutoCADFileData.Tables[0].Rows[iIndex]["CHAR_MODE"].ToString());

                                    lsAttributeBlock = roDsAutoCADFileData.Tables[0].Rows[iIndex]["LOCATION"].ToString();
                                    lsAttribute = roDsAutoCADFileData.Tables[0].Rows[iIndex]["CONTAINER"].ToString();
                                    if (lsAttributeBlock.Equals("") && lsAttribute.Equals("")) //no compositions
                                    {
                                        roDsAutoCADFileData.Tables[0].Rows[iIndex]["TARGET_EXISTS"] = "-1"; //no compositions
                                        continue;
                                    }

                                    // liReturnCode is overwritten per row. The method's result
                                    // comes from liRetVal, so a failed row does not change the
                                    // overall 1.
                                    liReturnCode = AutoCAD_ValidateValue(iChMode, lsAttributeBlock, lsAttribute, ref liTargetExists, ref lsErr);
                                    if (liReturnCode != 1)
                                    {
                                        roDsAutoCADFileData.Tables[0].Rows[iIndex]["TARGET_EXISTS"] = liTargetExists.ToString();
                                        roDsAutoCADFileData.Tables[0].Rows[iIndex]["EXCEPTION"] = lsErr;
                                    }
                                    else
                                    {
                                        roDsAutoCADFileData.Tables[0].Rows[iIndex]["TARGET_EXISTS"] = liTargetExists.ToString();
                                    }
                                }
                                // The per-row results are committed before the document is closed.
                                roDsAutoCADFileData.AcceptChanges();

                                liRetVal = 1;
                            }
                            else
                            {
                                rsErr = "Failed to open document. Unknown error.";
                            }
                        }
                    }
                }
            }
            catch (System.Exception eX)
            {
                rsErr = eX.Message;
            }

            try
            {
                // liCloseDoc is set only after a successful Open, so Close never runs on a null
                // document.
                if (liCloseDoc == 1)
                {
                    loParams = new object[1];
                    loParams[0] = true;
                    moActiveDoc.GetType().InvokeMember("Close", System.Reflection.BindingFlags.InvokeMethod, null, moActiveDoc, loParams);
                }
                // Quitting also clears both fields and forces a collection, as QuitApplication
                // does, so the next use needs a fresh connect or start.
                if (liQuitApp == 1)
                {
                    moAcadApp.GetType().InvokeMember("Quit", System.Reflection.BindingFlags.InvokeMethod, null, moAcadApp, null);
                    moAcadApp = null;
                    moActiveDoc = null;
                    GC.Collect();
                    GC.WaitForPendingFinalizers(); 
                }
            }
            catch
            {
            }



            return liRetVal;
        }

        /// <summary>
        /// Check whether the attribute or property is present.
        /// </summary>
        /// <param name="viFieldType"></param>
        /// <param name="vsLocation"></param>
        /// <param name="vsContainer"></param>
        /// <param name="riTargetExists"></param>
        /// <param name="rsErr"></param>
        /// <returns></returns>
        private int AutoCAD_ValidateValue(int viFieldType, string vsLocation, string vsContainer, ref int riTargetExists, ref string rsErr)
        {
            // Maps FieldType to a check. AttributeValue uses Validate_Attribute with vsLocation as
            // the block and vsContainer as the tag. FileProperties uses Validate_Property on
            // vsLocation. CustomFileProperties does nothing. Returns 1 and sets riTargetExists to
            // 1 on success; otherwise returns -1 and leaves riTargetExists untouched.
            int liReturnCode = -1;
            int liRetVal = -1;
            ReturnCodes loRslt;
            object loValue=string.Empty;
            switch (viFieldType)
            {
                case FieldType.AttributeValue:
                    loRslt = Validate_Attribute(vsLocation, vsContainer, ref rsErr);
                    if (loRslt != ReturnCodes.Success)
                    {
                        liReturnCode = -1;
                    }
                    else
                    {
                        liReturnCode = 1;
                        riTargetExists = 1;
                    }
                    break;
                case FieldType.FileProperties:
                    // For file properties the property name is LOCATION; CONTAINER is not used.
                    loRslt = Validate_Property(vsLocation, ref rsErr);
                    if (loRslt != ReturnCodes.Success)
                    {
                        liReturnCode = -1;
                    }
                    else
                    {
                        liReturnCode = 1;
                        riTargetExists = 1;
                    }
                    break;
                case FieldType.CustomFileProperties:
                    // A custom-property row leaves liReturnCode at -1, so it is reported as not
                    // found.
                    break;
            }

            if (liReturnCode == 1)
            {
                liRetVal = 1;
            }

            return liRetVal;
        }

        /// <summary>
        /// Read value from autocad for given field.Returns -1 for failure and 1 for sucess
        /// </summary>
        /// <param name="vsSourceFilePath">Path of the drawing</param>
        /// <param name="roDsAutoCADFileData"></param>
        /// <param name="rsErr"></param>
        /// <returns></returns>
        public int AutoCAD_GetValues(string vsSourceFilePath, ref DataSet roDsAutoCADFileData, ref string rsErr)
        {
            // File-based reader with the same start-up and shutdown as AutoCAD_ValidateFields.
            // Each row's value comes from AutoCAD_GetValue and is written to VALUE. At the end the
            // document is saved back with SaveAs to the short path it was opened from, then closed
            // with saving, and the application is quit.
            int liReturnCode = -1;
            int liRetVal = -1;
            int iIndex = 0;
            int iCount = 0;
            int iChMode = -1;
            int liTargetExists = 0;
            object loValue = null;
            object loRslt;
            int liCloseDoc = 0;
            int liQuitApp = 0;
            object[] loParams;
            string lsErr = "";
            string lsFileExt = "";
            string lsAttributeBlock = "";
            string lsAttribute = "";
            string lsShortPath = "";
            object loVisible = "true";
            object loObject = null;
            if (File.Exists(vsSourceFilePath) == false) //path is not valid.
            {
                rsErr = "Specified file doesnot exists";
                return liRetVal;
            }

            if (Path.GetExtension(vsSourceFilePath).Trim().ToUpper().Equals(".DWG") == false) //file is not a drawing
            {
                rsErr = "Specified file is not an AutoCAD file";
                return liRetVal;
            }

            if (roDsAutoCADFileData == null) // no validation data supplied
            {
                rsErr = "Invalid data set supplied";
                return liRetVal;
            }

            if (roDsAutoCADFileData.Tables.Count == 0) // no validation data supplied
            {
                rsErr = "Invalid data set supplied";
                return liRetVal;
            }
            try
            {
                // The same connect-then-start order as AutoCAD_ValidateFields, with the window
                // hidden either way.
                if (ConnectToAutoCAD(ShowMode.Invisible, ref lsErr) != ReturnCodes.Success
                    && StartAutoCAD(ShowMode.Invisible, ref lsErr) != ReturnCodes.Success)
                {
                    rsErr = "This operation requires the drawing to be opened in the native application. Wrench could not initialize the native application.";
                    liReturnCode = -1;
                }
                else if (moAcadApp == null)
                {
                    rsErr = "AutoCAD could not be started!";
                }
                else
                {
                    liQuitApp = 1;

                    liReturnCode = GetShortPath(vsSourceFilePath, ref lsShortPath, ref lsErr);
                    if (liReturnCode != 1)
                    {
                        rsErr = "Document could not be opened.  Failed to read the short path";
                    }
                    else
                    {
                        vsSourceFilePath = lsShortPath;

                        loRslt = moAcadApp.GetType().InvokeMember("Documents", System.Reflection.BindingFlags.GetProperty, null, moAcadApp, null);
                        if (loRslt == null)
                        {
                            rsErr = "Document could not be opened";
                        }
                        else
                        {
                            liCloseDoc = 1;

                            loParams = new object[1] { vsSourceFilePath };
                            // The document opened here becomes moActiveDoc, so GetAttributeValue
                            // and GetPropertyValue read from this file.
                            moActiveDoc = loRslt.GetType().InvokeMember("Open", System.Reflection.BindingFlags.InvokeMethod, null, loRslt, loParams);
                            if (moActiveDoc != null)
                            {
                                liReturnCode = 1;

                                iCount = roDsAutoCADFileData.Tables[0].Rows.Count;
                                for (iIndex = 0; iIndex < iCount; iIndex++)
                                {
                                    liTargetExists = 0;

                                    iChMode = Convert.ToInt32(roDsAutoCADFileData.Tables[0].Rows[iIndex]["CHAR_MODE"].ToString());

                                    lsAttributeBlock = roDsAutoCADFileData.Tables[0].Rows[iIndex]["LOCATION"].ToString();
                                    lsAttribute = roDsAutoCADFileData.Tables[0].Rows[iIndex]["CONTAINER"].ToString();
                                    if (lsAttributeBlock.Equals("") && lsAttribute.Equals("")) //no compositions
                                    {
                                        roDsAutoCADFileData.Tables[0].Rows[iIndex]["TARGET_EXISTS"] = "-1"; //no compositions
                                        continue;
                                    }


                                    // For mode 1 the property name comes from LOCATION here,
                                    // whereas the DataSet-only AutoCad_GetValues takes it from
                                    // CONTAINER.
                                    liReturnCode = AutoCAD_GetValue(iChMode, lsAttributeBlock, lsAttribute, ref loValue, ref liTargetExists, ref lsErr);
                                    if (liReturnCode != 1)
                                    {
                                        roDsAutoCADFileData.Tables[0].Rows[iIndex]["TARGET_EXISTS"] = 0; //failed
                                        roDsAutoCADFileData.Tables[0].Rows[iIndex]["EXCEPTION"] = lsErr;
                                    }
                                    else
                                    {
                                        roDsAutoCADFileData.Tables[0].Rows[iIndex]["TARGET_EXISTS"] = 1; //success
                                        // VALUE receives the boxed value as read: attribute text
                                        // as a string, properties as whatever type the document
                                        // returns.
                                        roDsAutoCADFileData.Tables[0].Rows[iIndex]["VALUE"] = loValue;
                                    }
                                }
                                // Row results are committed before the document is saved and
                                // closed.
                                roDsAutoCADFileData.AcceptChanges();

                                liRetVal = 1;
                            }
                            else
                            {
                                rsErr = "Failed to open document. Unknown error.";
                            }
                        }
                    }
                }
            }
            catch (System.Exception eX)
            {
                rsErr = eX.Message;
            }

            try
            {
                if (liCloseDoc == 1)
                {
                    loParams = new object[1];
                    // SaveAs targets the short path, which names the same file that was opened.
                    loParams[0] = vsSourceFilePath;
                    try
                    {
                        // A SaveAs failure is ignored, so closing and quitting still run.
                        moActiveDoc.GetType().InvokeMember("SaveAs", System.Reflection.BindingFlags.InvokeMethod, null, moActiveDoc, loParams);
                    }
                    catch
                    {
                    }
                    loParams = new object[1];
                    loParams[0] = true;
                    // Close with true saves again on close.
                    moActiveDoc.GetType().InvokeMember("Close", System.Reflection.BindingFlags.InvokeMethod, null, moActiveDoc, loParams);
                }
                if (liQuitApp == 1)
                {
                    moAcadApp.GetType().InvokeMember("Quit", System.Reflection.BindingFlags.InvokeMethod, null, moAcadApp, null);
                    moAcadApp = null;
                    moActiveDoc = null;
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                }
            }
            catch
            {
            }



            return liRetVal;
        }

        /// <summary>
        /// Get value from autocad as configured in the dataset
        /// </summary>
        /// <param name="viFieldType"></param>
        /// <param name="vsLocation"></param>
        /// <param name="vsContainer"></param>
        /// <param name="rsValue"></param>
        /// <param name="riTargetExists"></param>
        /// <param name="rsErr"></param>
        /// <returns></returns>
        private int AutoCAD_GetValue(int viFieldType, string vsLocation, string vsContainer, ref object rsValue, ref int riTargetExists, ref string rsErr)
        {
            // Dispatches on FieldType. Attributes go through the block-filtered GetAttributeValue,
            // and file properties through GetPropertyValue on vsLocation; custom properties fall
            // through with -1. riTargetExists is never set here, and the caller derives
            // TARGET_EXISTS from the return value.
            int liReturnCode = -1;
            int liRetVal = -1;

            switch (viFieldType)
            {
                case FieldType.AttributeValue:
                    // LOCATION is the block name and CONTAINER the tag, the same layout as the
                    // validate path.
                    if (GetAttributeValue(vsLocation, vsContainer, ref rsValue, ref rsErr) != ReturnCodes.Success)
                    {
                        liReturnCode = -1;
                    }
                    else
                    {
                        liReturnCode = 1;
                    }
                    break;
                case FieldType.FileProperties:
                    // A property that exists but reads as null still succeeds, because
                    // GetPropertyValue does not test the value.
                    if (GetPropertyValue(vsLocation, ref rsValue, ref rsErr) != ReturnCodes.Success)
                    {
                        liReturnCode = -1;
                    }
                    else
                    {
                        liReturnCode = 1;
                    }
                    break;
                case FieldType.CustomFileProperties:
                    break;
            }

            if (liReturnCode == 1)
            {
                liRetVal = 1;
            }

            return liRetVal;
        }

        /// <summary>
        /// Set the values back to Values/properties in AutoCAD
        /// </summary>
        /// <param name="vsSourceFilePath"></param>
        /// <param name="roDsAutoCADFileData"></param>
        /// <param name="rsErr"></param>
        /// <returns></returns>
        public int AutoCAD_SetValues(string vsSourceFilePath, ref DataSet roDsAutoCADFileData, ref string rsErr)
        {
            // Writes each row's VALUE into the drawing file, then saves it with SaveAs to the
            // short path, closes it and quits the application.
            int liReturnCode = -1;
            int liRetVal = -1;
            int iIndex = 0;
            int iCount = 0;
            int iChMode = -1;
            int liTargetExists = 0;
            object loRslt;
            int liCloseDoc = 0;
            int liQuitApp = 0;
            object[] loParams;
            string lsErr = "";
            string lsFileExt = "";
            string lsAttributeBlock = "";
            string lsAttribute = "";
            string lsShortPath = "";
            string lsValue = "";
            object loVisible = "true";
            if (File.Exists(vsSourceFilePath) == false) //path is not valid.
            {
                rsErr = "Specified file doesnot exists";
                return liRetVal;
            }

            if (Path.GetExtension(vsSourceFilePath).Trim().ToUpper().Equals(".DWG") == false) //file is not a drawing
            {
                rsErr = "Specified file is not an AutoCAD file";
                return liRetVal;
            }

            if (roDsAutoCADFileData == null) // no validation data supplied
            {
                rsErr = "Invalid data set supplied";
                return liRetVal;
            }

            if (roDsAutoCADFileData.Tables.Count == 0) // no validation data supplied
            {
                rsErr = "Invalid data set supplied";
                return liRetVal;
            }
            try
            {
                // If both connect and start fail, no document is opened and liCloseDoc stays 0, so
                // the cleanup skips Close.
                if (ConnectToAutoCAD(ShowMode.Invisible, ref lsErr) != ReturnCodes.Success
                    && StartAutoCAD(ShowMode.Invisible, ref lsErr) != ReturnCodes.Success)
                {
                    rsErr = "This operation requires the drawing to be opened in the native application. Wrench could not initialize the native application.";
                    liReturnCode = -1;
                }
                else
                {
                    liQuitApp = 1;

                    liReturnCode = GetShortPath(vsSourceFilePath, ref lsShortPath, ref lsErr);
                    if (liReturnCode != 1)
                    {
                        rsErr = "Document could not be opened.  Failed to read the short path";
                    }
                    else
                    {
                        vsSourceFilePath = lsShortPath;

                        loRslt = moAcadApp.GetType().InvokeMember("Documents", System.Reflection.BindingFlags.GetProperty, null, moAcadApp, null);
                        if (loRslt == null)
                        {
                            rsErr = "Document could not be opened";
                        }
                        else
                        {
                            liCloseDoc = 1;

                            loParams = new object[1] { vsSourceFilePath };
                            // The opened file becomes the working document that SetAttributeValue
                            // writes into.
                            moActiveDoc = loRslt.GetType().InvokeMember("Open", System.Reflection.BindingFlags.InvokeMethod, null, loRslt, loParams);
                            if (moActiveDoc != null)
                            {
                                liReturnCode = 1;

                                iCount = roDsAutoCADFileData.Tables[0].Rows.Count;
                                for (iIndex = 0; iIndex < iCount; iIndex++)
                                {
                                    liTargetExists = 0;

                                    iChMode = Convert.ToInt32(roDsAutoCADFileData.Tables[0].Rows[iIndex]["CHAR_MODE"].ToString());

                                    lsAttributeBlock = roDsAutoCADFileData.Tables[0].Rows[iIndex]["LOCATION"].ToString();
                                    lsAttribute = roDsAutoCADFileData.Tables[0].Rows[iIndex]["CONTAINER"].ToString();
                                    // VALUE goes through ToString, so a DBNull cell clears the
                                    // attribute.
                                    lsValue = roDsAutoCADFileData.Tables[0].Rows[iIndex]["VALUE"].ToString();
                                    if (lsAttributeBlock.Equals("") && lsAttribute.Equals("")) //no compositions
                                    {
                                        roDsAutoCADFileData.Tables[0].Rows[iIndex]["TARGET_EXISTS"] = "-1"; //no compositions
                                        continue;
                                    }

                                    // Only attribute rows can succeed. AutoCAD_SetValue ignores
                                    // file and custom property modes, so those rows are marked 0.
                                    liReturnCode = AutoCAD_SetValue(iChMode, lsAttributeBlock, lsAttribute, lsValue, ref liTargetExists, ref lsErr);
                                    if (liReturnCode != 1)
                                    {
                                        roDsAutoCADFileData.Tables[0].Rows[iIndex]["TARGET_EXISTS"] = 0; //failed
                                        roDsAutoCADFileData.Tables[0].Rows[iIndex]["EXCEPTION"] = lsErr;
                                    }
                                    else
                                    {
                                        roDsAutoCADFileData.Tables[0].Rows[iIndex]["TARGET_EXISTS"] = 1; //success
                                    }
                                }
                                roDsAutoCADFileData.AcceptChanges();

                                liRetVal = 1;
                            }
                            else
                            {
                                rsErr = "Failed to open document. Unknown error.";
                            }
                        }
                    }
                }
            }
            catch (System.Exception eX)
            {
                rsErr = eX.Message;
            }

            try
            {
                if (liCloseDoc == 1)
                {
                    loParams = new object[1];
                    loParams[0] = vsSourceFilePath;
                    try
                    {
                        // The save runs even when the row loop stopped on an exception, so
                        // attributes written before it are kept in the file.
                        moActiveDoc.GetType().InvokeMember("SaveAs", System.Reflection.BindingFlags.InvokeMethod, null, moActiveDoc, loParams);
                    }
                    catch
                    {
                    }
                    loParams = new object[1];
                    loParams[0] = true;
                    moActiveDoc.GetType().InvokeMember("Close", System.Reflection.BindingFlags.InvokeMethod, null, moActiveDoc, loParams);
                }
                if (liQuitApp == 1)
                {
                    // As in the other file methods, the application is quit even if it was running
                    // before the call.
                    moAcadApp.GetType().InvokeMember("Quit", System.Reflection.BindingFlags.InvokeMethod, null, moAcadApp, null);
                    moAcadApp = null;
                    moActiveDoc = null;
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                }
            }
            catch
            {
            }



            return liRetVal;
        }

        /// <summary>
        /// Set the value and save it to AutoCAD
        /// </summary>
        /// <param name="viFieldType"></param>
        /// <param name="vsLocation"></param>
        /// <param name="vsContainer"></param>
        /// <param name="vsValue"></param>
        /// <param name="riTargetExists"></param>
        /// <param name="rsErr"></param>
        /// <returns></returns>
        private int AutoCAD_SetValue(int viFieldType, string vsLocation, string vsContainer, string vsValue, ref int riTargetExists, ref string rsErr)
        {
            // Only AttributeValue rows are written, through the five-argument SetAttributeValue.
            // Passing true selects that overload, which scans model space by block name instead of
            // using a selection set. The other field types return -1.
            int liReturnCode = -1;
            int liRetVal = -1;

            switch (viFieldType)
            {
                case FieldType.AttributeValue:
                    // The block comes from vsLocation and the tag from vsContainer, matching the
                    // read and validate paths.
                    if (SetAttributeValue(vsLocation, vsContainer, true, vsValue, ref rsErr) != ReturnCodes.Success)
                    {
                        liReturnCode = -1;
                    }
                    else
                    {
                        liReturnCode = 1;

                        riTargetExists = 1;
                    }
                    break;
                case FieldType.FileProperties:
                    break;
                case FieldType.CustomFileProperties:
                    break;
            }

            if (liReturnCode == 1)
            {
                liRetVal = 1;
            }

            return liRetVal;
        }

        /// <summary>
        /// Set the value of an attribute on a given block
        /// </summary>
        /// <param name="vsBlock">Block Name</param>
        /// <param name="vsAttrib">Attribute Name</param>
        /// <param name="value"></param>
        /// <param name="rsValue">Value to write in the attribute</param>
        /// <param name="rsErr">error string, in case of failure</param>
        /// <returns></returns>
        public ReturnCodes SetAttributeValue(string vsBlock, string vsAttrib, bool value, string rsValue, ref string rsErr)
        {
            // Scans model space for block references named vsBlock (ignoring case, not trimmed)
            // and writes rsValue into every attribute tagged vsAttrib (trimmed, ignoring case).
            // The bool parameter is not read; it only sets this overload apart from the
            // four-argument one.
            ReturnCodes lReturnCode = ReturnCodes.Failure;

            object[] loArgs;
            object[] loParams = new object[1];
            // The value is copied into the argument array before rsValue is cleared, so the write
            // uses the caller's value.
            loParams[0] = rsValue.ToString();
            int[] loIndices = new int[1];
            object[] loArgArray = new object[1];
            object loObjName = null;
            object loObjCount = null;
            object loObjCollection = null;
            object loObjEntity = null;
            int liIdx;

            int liAIdx, liItmCount = 0;
            int liAttrCount = 0;

            rsValue = string.Empty;

            try
            {


                if (moAcadApp != null && moActiveDoc != null)
                {
                    loObjCollection = moActiveDoc.GetType().InvokeMember("ModelSpace", System.Reflection.BindingFlags.GetProperty, null, moActiveDoc, null);
                    if (loObjCollection != null)
                    {
                        loObjCount = loObjCollection.GetType().InvokeMember("Count", System.Reflection.BindingFlags.GetProperty, null, loObjCollection, null);
                        if (loObjCount != null)
                        {
                            liItmCount = Convert.ToInt32(loObjCount);
                            if (liItmCount > 0)
                            {
                                loArgs = null;
                                loArgs = new object[1];
                                for (liIdx = 0; liIdx < liItmCount; liIdx++)
                                {
                                    loArgs[0] = liIdx;
                                    loObjEntity = loObjCollection.GetType().InvokeMember("Item", System.Reflection.BindingFlags.InvokeMethod, null, loObjCollection, loArgs);

                                    if (loObjEntity != null)
                                    {
                                        loObjCount = loObjEntity.GetType().InvokeMember("ObjectName", System.Reflection.BindingFlags.GetProperty, null, loObjEntity, null);
                                        if (loObjCount.Equals("AcDbBlockReference"))
                                        {
                                            loObjName = loObjEntity.GetType().InvokeMember("Name", System.Reflection.BindingFlags.GetProperty, null, loObjEntity, null);
                                            // The block name filter is what separates this
                                            // overload from the tag-only SetAttributeValue, which
                                            // writes on any block.
                                            if ((loObjName.ToString().ToUpper()).Equals(vsBlock.ToUpper()))
                                            {
                                                loObjCount = loObjEntity.GetType().InvokeMember("HasAttributes", System.Reflection.BindingFlags.GetProperty, null, loObjEntity, null);
                                                if (Convert.ToBoolean(loObjCount))
                                                {
                                                    object[] loAttribs = (object[])loObjEntity.GetType().InvokeMember("GetAttributes", System.Reflection.BindingFlags.InvokeMethod, null, loObjEntity, null);
                                                    if (loAttribs != null)
                                                    {
                                                        loObjCount = loAttribs.GetType().InvokeMember("Length", System.Reflection.BindingFlags.GetProperty, null, loAttribs, null);
                                                        if (loObjCount != null)
                                                        {
                                                            liAttrCount = Convert.ToInt32(loObjCount);

                                                            for (liAIdx = 0; liAIdx < liAttrCount; liAIdx++)
                                                            {
                                                                loArgs[0] = liAIdx;
                                                                loObjCount = loAttribs[liAIdx].GetType().InvokeMember("TagString", System.Reflection.BindingFlags.GetProperty, null, loAttribs[liAIdx], null);

                                                                if ((loObjCount != null) && ((loObjCount.ToString().Trim().ToUpper()) == (vsAttrib.Trim().ToUpper())))
                                                                {

                                                                    // Every matching attribute in every matching block
                                                                    // receives the value; the loop does not stop at the
                                                                    // first one.
                                                                    loAttribs[liAIdx].GetType().InvokeMember("TextString", System.Reflection.BindingFlags.SetProperty, null, loAttribs[liAIdx], loParams);
                                                                    lReturnCode = ReturnCodes.Success;
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (System.Exception eX)
            {
                rsErr = eX.Message;
            }

            return lReturnCode;
        }

        #endregion

        /// <summary>
        /// Builds the path of WrenchConfig.xml in the application's startup folder, adding a
        /// backslash only when it is missing. Both "C:\App" and "C:\App\" give
        /// "C:\App\WrenchConfig.xml".
        /// </summary>
        private string LocalSettingFile()
        {
            string lsLDPathunc = System.Windows.Forms.Application.StartupPath;
            // The last character is checked so that a startup path already ending in a backslash
            // does not get a second one.
            if (!lsLDPathunc[lsLDPathunc.Length - 1].ToString().Equals("\\"))
            {
                lsLDPathunc = lsLDPathunc + "\\";
            }
            lsLDPathunc += "WrenchConfig.xml";
            return lsLDPathunc;
        }
    }
}
