// Stand-in for the framework's transmittal module (host program's screens): the transmittal window
// with the members GarraVo sets and calls. Also holds StandInForm, the base of every module-screen
// stand-in (Transmittal, WorkBreakdown, BOM, PartMaster, ChangeManagement, MOM, WorkOrder,
// Dash_Board, Mail, Correspondence) and of the plain stand-ins of the
// document, utility, search and workflow screens: a read-only list of the values the screen was handed.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Shared;

namespace Transmittal
{
    #region StandInForm

    /// <summary>
    /// Base of the module-screen and other plain screen stand-ins. Lists the constructor arguments, the calls recorded with
    /// Handed and the public properties the concrete form declares (as set by the caller), in a
    /// read-only text box filled in OnLoad. ShowDialog returns as usual.
    /// </summary>
    public class StandInForm : Form
    {
        private readonly List<string> lsHanded = new List<string>();
        private readonly TextBox txtValues = new TextBox { Multiline = true, ReadOnly = true, WordWrap = false, ScrollBars = ScrollBars.Both, Dock = DockStyle.Fill };

        protected StandInForm(params object[] voArgs)
        {
            Text = GetType().Name;
            Width = 520;
            Height = 360;
            Controls.Add(txtValues);
            Handed("new " + GetType().Name, voArgs);
        }

        /// <summary>Records a call or values handed to the screen; shown at once when it is open.</summary>
        protected void Handed(string sWhat, params object[] voValues)
        {
            lsHanded.Add(sWhat + "(" + string.Join(", ", voValues.Select(Describe)) + ")");
            if (IsHandleCreated) FillValues();
        }

        protected override void OnLoad(EventArgs e)
        {
            FillValues();
            base.OnLoad(e);
        }

        private void FillValues()
        {
            IEnumerable<string> lsProps = GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)
                .Select(oProp => oProp.Name + " = " + Describe(oProp.GetValue(this)));
            txtValues.Lines = lsHanded.Concat(lsProps).ToArray();
        }

        private static string Describe(object voValue)
        {
            if (voValue == null) return "null";
            if (voValue is string sValue) return "\"" + sValue + "\"";
            if (voValue is DataTable oDt) return "DataTable " + oDt.TableName + " (" + oDt.Rows.Count + " rows)";
            if (voValue is DataSet oDs) return "DataSet [" + string.Join(", ", oDs.Tables.Cast<DataTable>().Select(Describe)) + "]";
            return voValue.ToString();
        }
    }

    #endregion StandInForm

    #region frmTransmittal

    /// <summary>Stand-in for the transmittal window; its caption is the key GarraVo looks it up by.</summary>
    public class frmTransmittal : StandInForm
    {
        public frmTransmittal(ref Tools roTools) : base(roTools) { Text = "Document Transmittal"; }

        public bool IsCreateFrom { get; set; }
        public int iCalledDirectly { get; set; }
        public bool BRfrshWSByTransRelease { get; set; }
        public bool BIsFrmWS { get; set; }
        public string SOrderIdFrmWs { get; set; } = "";
        public string SOrderNoFrmWS { get; set; } = "";
        public DataSet ODsWSDocDetails { get; set; }
        public int ITransCategoryFrmWS { get; set; }
        public string STransTypeFrmWS { get; set; } = "";
        public string STransTypeIdFrmWS { get; set; } = "";
        public int TransmittalMode { get; set; }
        public Enumerators.Transmittal.UICalledFrom ThisCallFrom { get; set; }

        public void ShowTransmittal(int viTransID) { Handed("ShowTransmittal", viTransID); }

        public void FillCreateFromDetails(int viTransID) { Handed("FillCreateFromDetails", viTransID); }
    }

    #endregion frmTransmittal
}
