// The start of GarraVo: does the hosts' part and no more. It creates the facade a host creates (cAutoCAD,
// cRevit, cRevitServer, cMsExcelWord, cWrenchDrive), points CLientDllPath at config/WrenchConfig.xml and calls
// the public methods named on the command line, in one session:
//   Host <facade> <method> [arg ...] [: <method> [arg ...]] ...
// A method "oIShowObj.<name>" is called on the framework's IShowObjects of the connected facade.
// Arguments are ints, strings, one-item string arrays, string lists (items separated by ";") or enum names ("-" for an empty string);
// DataSet, DataTable and ref/out List arguments are created (empty) and a Tools argument is the session's
// Tools. The result and every ref/out value (or the exception thrown) are printed after the call. Of
// overloads, the one taking as many arguments as given, then the one the values convert to
// ("CheckIn 0 path 0 Autocad" / "CheckIn path 0 Autocad -").
// The object parameter of cMsExcelWord.Import/Export gets the Excel stand-in (stubs/Hosts), printed after the
// call: no argument = no workbook open, "-" = an unsaved workbook, a path = a workbook saved at that path.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;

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
            if (sMethod.StartsWith("oIShowObj."))
            {
                object oTools = oFacade.GetType().GetProperty("ToolsObject").GetValue(oFacade);
                oTarget = oTools.GetType().GetProperty("oIShowObj").GetValue(oTools);
                sMethod = sMethod.Substring("oIShowObj.".Length);
            }
            MethodInfo oMethod = oTarget.GetType().GetMethods().Where(m => m.Name == sMethod)
                .OrderBy(m => Math.Abs(m.GetParameters().Count(p => !Created(p)) - asArgs.Length)).ThenBy(m => Fits(m, asArgs) ? 0 : 1).FirstOrDefault();
            if (oMethod == null) { Console.WriteLine(sMethod + ": no such public method"); return false; }
            ParameterInfo[] aoPar = oMethod.GetParameters();
            object[] aoVal = new object[aoPar.Length];
            int k = 0;
            for (int i = 0; i < aoPar.Length; i++)
            {
                Type t = aoPar[i].ParameterType.IsByRef ? aoPar[i].ParameterType.GetElementType() : aoPar[i].ParameterType;
                if (t.FullName == "Shared.Tools") aoVal[i] = oFacade.GetType().GetProperty("ToolsObject").GetValue(oFacade);
                else if (Created(aoPar[i])) aoVal[i] = Activator.CreateInstance(t);
                else if (t == typeof(object) && (sMethod == "Import" || sMethod == "Export")) aoVal[i] = new Hosts.ExcelApplication(k < asArgs.Length ? Value(typeof(string), asArgs[k++]) as string : null);
                else if (k < asArgs.Length) aoVal[i] = Value(t, asArgs[k++]);
                else aoVal[i] = aoPar[i].HasDefaultValue ? aoPar[i].DefaultValue : (t == typeof(string) ? "" : t.IsValueType ? Activator.CreateInstance(t) : null);
            }
            Console.WriteLine("== " + oMethod);
            object oRet;
            try { oRet = oMethod.Invoke(oTarget, aoVal); }
            catch (TargetInvocationException eX) { Console.WriteLine("exception: " + eX.InnerException.Message); return false; }
            if (oMethod.ReturnType != typeof(void)) Print("result", oRet);
            for (int i = 0; i < aoPar.Length; i++)
                if (aoPar[i].ParameterType.IsByRef || aoVal[i] is Hosts.ExcelApplication) Print(aoPar[i].Name, aoVal[i]);
            return true;
        }

        private static bool Created(ParameterInfo p)
        {
            Type t = p.ParameterType.IsByRef ? p.ParameterType.GetElementType() : p.ParameterType;
            return t == typeof(DataSet) || t == typeof(DataTable) || t.FullName == "Shared.Tools" || (p.ParameterType.IsByRef && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>));
        }

        // Of overloads taking as many arguments, the one whose leading arguments the given values convert to.
        private static bool Fits(MethodInfo m, string[] asArgs)
        {
            ParameterInfo[] aoPar = m.GetParameters().Where(p => !Created(p)).ToArray();
            try { for (int i = 0; i < asArgs.Length && i < aoPar.Length; i++) Value(aoPar[i].ParameterType.IsByRef ? aoPar[i].ParameterType.GetElementType() : aoPar[i].ParameterType, asArgs[i]); return true; }
            catch (Exception) { return false; }
        }

        private static object Value(Type t, string s)
        {
            if (s == "-") s = "";
            if (t.IsEnum) return Enum.Parse(t, s);
            if (t == typeof(string) || t == typeof(object)) return s;
            if (t == typeof(string[])) return new[] { s };
            if (t == typeof(List<string>)) return s.Split(';').ToList();
            return Convert.ChangeType(s, t);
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
