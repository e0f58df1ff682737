// The start of GarraVo: does the hosts' part and no more. It creates the facade a host creates (cAutoCAD,
// cRevit, cRevitServer, cMsExcelWord, cWrenchDrive), points CLientDllPath at config/WrenchConfig.xml and calls
// the public methods named on the command line, in one session:
//   Host <facade> <method> [arg ...] [: <method> [arg ...]] ...
// A method "oIShowObj.<name>" is called on the framework's IShowObjects of the connected facade. A method
// "<form>" (frmDocumentList) makes that GarraVo form on the session's Tools and the arguments given, and
// "<form>.<name>" (frmDownloadManager.startDownload) makes it on the Tools alone and calls <name> on it; the
// form is then shown until it is closed.
// Arguments are ints, strings, enum names, arrays and lists (items separated by ";"), "-" for an empty string
// or an empty DataSet, DataTable or object. A DataSet or DataTable argument is one table of rows separated by
// ";", each row column=value pairs separated by "," (a column of whole numbers is an int column), with
// "<table name>:" before them where the code looks for that name ("ATTACHMENTS:IDOC_ID=5;IDOC_ID=6"). Any other
// class or struct argument is made the same way from name=value pairs of its fields and properties, with
// "<type name>:" before them where the parameter is an object ("VersionDetails:FileId=5,DocumentId=5").
// Missing trailing DataSet/DataTable arguments are created empty; a ref List argument takes the items given at its
// place ("5;6") and is created empty when none is given there; a Tools argument is the session's Tools. The result
// and every ref/out value (or the exception thrown) are printed after the call. Of overloads, the one taking as
// many arguments as given, then the one the values convert to ("CheckIn 0 path 0 Autocad" / "CheckIn path 0
// Autocad -"), a string array (which takes any) last.
// The object parameter of cMsExcelWord.Import/Export gets the Excel stand-in (stubs/Hosts), printed after the
// call: no argument = no workbook open, "-" = an unsaved workbook, a path = a workbook saved at that path.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace GarraVo.Host
{
    public static class Program
    {
        [STAThread]
        public static int Main(string[] args)
        {
            if (args.Length < 2) { Console.Error.WriteLine("usage: Host <facade> <method> [arg ...] [: <method> [arg ...]] ..."); return 2; }
            Type oType = typeof(cAutoCAD).Assembly.GetType("GarraVo." + args[0], true);
            object oFacade = Activator.CreateInstance(oType);
            string sConfig = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", "..", "..", "config", "WrenchConfig.xml"));
            oType.GetProperty("CLientDllPath").SetValue(oFacade, Environment.GetEnvironmentVariable("GARRAVO_CONFIG") ?? sConfig);
            int iRet = 0;
            List<string> loCall = new List<string>();
            foreach (string s in args.Skip(1).Concat(new[] { ":" }))
            {
                if (s != ":") { loCall.Add(s); continue; }
                if (loCall.Count > 0 && !Call(oFacade, loCall[0], loCall.Skip(1).ToArray())) iRet = 1;
                loCall.Clear();
            }
            return iRet;
        }

        private static bool Call(object oFacade, string sMethod, string[] asArgs)
        {
            object oTarget = oFacade;
            IEnumerable<MethodBase> aoCandidates;
            Type oForm = typeof(cAutoCAD).Assembly.GetType("GarraVo." + sMethod.Split('.')[0]);
            if (sMethod.StartsWith("oIShowObj."))
            {
                object oTools = oFacade.GetType().GetProperty("ToolsObject").GetValue(oFacade);
                oTarget = oTools.GetType().GetProperty("oIShowObj").GetValue(oTools);
                sMethod = sMethod.Substring("oIShowObj.".Length);
                aoCandidates = oTarget.GetType().GetMethods();
            }
            else if (oForm != null && oForm.IsSubclassOf(typeof(Form)))
            {
                if (sMethod.Contains("."))
                {
                    if (!Invoke(oFacade, null, oForm.GetConstructors(), new string[0], ref oTarget)) return false;
                    sMethod = sMethod.Substring(sMethod.IndexOf('.') + 1);
                    aoCandidates = oForm.GetMethods();
                }
                else aoCandidates = oForm.GetConstructors();
            }
            else aoCandidates = oTarget.GetType().GetMethods();
            object oRet = null;
            if (!Invoke(oFacade, oTarget, aoCandidates.Where(m => m.IsConstructor || m.Name == sMethod), asArgs, ref oRet)) return false;
            Form oShown = (oRet as Form) ?? (oTarget as Form);
            if (oShown != null) oShown.ShowDialog();
            return true;
        }

        // Calls the candidate that fits the arguments (a constructor makes the object, handed back in roRet).
        private static bool Invoke(object oFacade, object oTarget, IEnumerable<MethodBase> aoCandidates, string[] asArgs, ref object roRet)
        {
            MethodBase oMethod = aoCandidates.OrderBy(m => Distance(m, asArgs.Length)).ThenBy(m => Fits(m, asArgs) ? 0 : 1)
                .ThenBy(m => m.GetParameters().Count(p => p.ParameterType == typeof(string[]))).FirstOrDefault();
            if (oMethod == null) { Console.WriteLine("no such public method"); return false; }
            ParameterInfo[] aoPar = oMethod.GetParameters();
            object[] aoVal = new object[aoPar.Length];
            int k = 0;
            for (int i = 0; i < aoPar.Length; i++)
            {
                Type t = aoPar[i].ParameterType.IsByRef ? aoPar[i].ParameterType.GetElementType() : aoPar[i].ParameterType;
                if (t.FullName == "Shared.Tools") aoVal[i] = oFacade.GetType().GetProperty("ToolsObject").GetValue(oFacade);
                else if (Listed(aoPar[i]) && k >= asArgs.Length) aoVal[i] = Activator.CreateInstance(t);
                else if (t == typeof(object) && (oMethod.Name == "Import" || oMethod.Name == "Export")) aoVal[i] = new Hosts.ExcelApplication(k < asArgs.Length ? Value(typeof(string), asArgs[k++]) as string : null);
                else if (k < asArgs.Length) aoVal[i] = Value(t, asArgs[k++]);
                else aoVal[i] = aoPar[i].HasDefaultValue ? aoPar[i].DefaultValue : (t == typeof(string) ? "" : t == typeof(DataSet) || t == typeof(DataTable) ? Value(t, "-") : t.IsValueType ? Activator.CreateInstance(t) : null);
            }
            Console.WriteLine("== " + oMethod.DeclaringType.Name + " " + oMethod);
            try { roRet = oMethod is ConstructorInfo ? ((ConstructorInfo)oMethod).Invoke(aoVal) : oMethod.Invoke(oTarget, aoVal); }
            catch (TargetInvocationException eX) { Console.WriteLine("exception: " + eX.InnerException.Message); return false; }
            if (oMethod is MethodInfo && ((MethodInfo)oMethod).ReturnType != typeof(void)) Print("result", roRet);
            for (int i = 0; i < aoPar.Length; i++)
                if (aoPar[i].ParameterType.IsByRef || aoVal[i] is Hosts.ExcelApplication) Print(aoPar[i].Name, aoVal[i]);
            return true;
        }

        private static bool Created(ParameterInfo p)
        {
            Type t = p.ParameterType.IsByRef ? p.ParameterType.GetElementType() : p.ParameterType;
            return t.FullName == "Shared.Tools" || Listed(p);
        }

        // A ref List argument: it takes the argument at its place when one is given, else it is created empty.
        private static bool Listed(ParameterInfo p)
        {
            Type t = p.ParameterType.IsByRef ? p.ParameterType.GetElementType() : p.ParameterType;
            return p.ParameterType.IsByRef && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
        }

        // How many arguments more or fewer are given than m takes, its ref List arguments given or not.
        private static int Distance(MethodBase m, int iGiven)
        {
            int iMin = m.GetParameters().Count(p => !Created(p)), iMax = iMin + m.GetParameters().Count(Listed);
            return iGiven < iMin ? iMin - iGiven : Math.Max(0, iGiven - iMax);
        }

        // Of overloads taking as many arguments, the one whose leading arguments the given values convert to.
        private static bool Fits(MethodBase m, string[] asArgs)
        {
            ParameterInfo[] aoPar = m.GetParameters().Where(p => !Created(p) || Listed(p)).ToArray();
            try { for (int i = 0; i < asArgs.Length && i < aoPar.Length; i++) Value(aoPar[i].ParameterType.IsByRef ? aoPar[i].ParameterType.GetElementType() : aoPar[i].ParameterType, asArgs[i]); return true; }
            catch (Exception) { return false; }
        }

        private static object Value(Type t, string s)
        {
            if (s == "-") s = "";
            if (t.IsEnum) return Enum.Parse(t, s);
            if (t == typeof(DataSet)) { DataSet oDs = new DataSet(); if (s != "") oDs.Tables.Add((DataTable)Value(typeof(DataTable), s)); return oDs; }
            if (t == typeof(DataTable))
            {
                DataTable oDt = new DataTable(Prefix(s) ?? "Table1");
                List<Dictionary<string, string>> lRows = Pairs(s);
                foreach (string sCol in lRows.SelectMany(r => r.Keys).Distinct())
                    oDt.Columns.Add(sCol, lRows.All(r => !r.ContainsKey(sCol) || int.TryParse(r[sCol], out int i)) ? typeof(int) : typeof(string));
                foreach (Dictionary<string, string> oRow in lRows)
                    oDt.Rows.Add(oDt.Columns.Cast<DataColumn>().Select(c => oRow.ContainsKey(c.ColumnName) ? Convert.ChangeType(oRow[c.ColumnName], c.DataType) : DBNull.Value).ToArray());
                return oDt;
            }
            if (t == typeof(string) || (t == typeof(object) && Prefix(s) == null)) return s;
            if (t.IsArray)
            {
                string[] asItems = s == "" && t != typeof(string[]) ? new string[0] : s.Split(';');
                Array aoItems = Array.CreateInstance(t.GetElementType(), asItems.Length);
                for (int i = 0; i < asItems.Length; i++) aoItems.SetValue(Value(t.GetElementType(), asItems[i]), i);
                return aoItems;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList lItems = (IList)Activator.CreateInstance(t);
                foreach (string sItem in s == "" ? new string[0] : s.Split(';')) lItems.Add(Value(t.GetGenericArguments()[0], sItem));
                return lItems;
            }
            if (t.IsPrimitive || t == typeof(decimal) || t == typeof(DateTime) || (s != "" && !s.Contains("="))) return Convert.ChangeType(s, t);
            if (t == typeof(object)) t = typeof(cAutoCAD).Assembly.GetType("GarraVo." + Prefix(s), true);
            object o = Activator.CreateInstance(t);
            foreach (KeyValuePair<string, string> oPair in Pairs(s).SelectMany(r => r))
            {
                PropertyInfo oProp = t.GetProperty(oPair.Key);
                if (oProp != null) oProp.SetValue(o, Value(oProp.PropertyType, oPair.Value));
                else t.GetField(oPair.Key).SetValue(o, Value(t.GetField(oPair.Key).FieldType, oPair.Value));
            }
            return o;
        }

        // The name before ":" in "name:col=value,...", or null.
        private static string Prefix(string s)
        {
            int iColon = s.IndexOf(':'), iEquals = s.IndexOf('=');
            return iColon > 0 && iColon < iEquals ? s.Substring(0, iColon) : null;
        }

        // The rows of "[name:]col=value,col=value;col=value,...", each a column -> value map.
        private static List<Dictionary<string, string>> Pairs(string s)
        {
            if (Prefix(s) != null) s = s.Substring(s.IndexOf(':') + 1);
            return s.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(r => r.Split(',').Select(p => p.Split(new[] { '=' }, 2)).ToDictionary(p => p[0], p => p[1])).ToList();
        }

        private static void Print(string sName, object o)
        {
            if (o is DataSet) { Console.WriteLine(sName + ": DataSet"); foreach (DataTable t in ((DataSet)o).Tables) Print("  " + t.TableName, t); return; }
            if (o is DataTable)
            {
                DataTable t = (DataTable)o;
                Console.WriteLine(sName + ": " + string.Join(" | ", t.Columns.Cast<DataColumn>().Select(c => c.ColumnName)));
                foreach (DataRow r in t.Rows) Console.WriteLine("    " + string.Join(" | ", r.ItemArray));
                return;
            }
            if (o is IEnumerable && !(o is string)) { Console.WriteLine(sName + ": [" + string.Join(", ", ((IEnumerable)o).Cast<object>()) + "]"); return; }
            Console.WriteLine(sName + ": " + o);
        }
    }
}
