// Replacement of the framework's database server dialect: adapts the T-SQL (SQL Server) that GarraVo hands to
// Tools.GetData/ExecuteSQL to PostgreSQL, in this one place, for the constructs the code uses.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Shared
{
    internal static class TSql
    {
        private enum TokKind { Ws, Str, Word, Num, Punct }

        private class Tok
        {
            public TokKind Kind; public string Text;
            public Tok(TokKind k, string t) { Kind = k; Text = t; }
            public bool Is(string s) { return (Kind == TokKind.Word || Kind == TokKind.Punct) && string.Equals(Text, s, StringComparison.OrdinalIgnoreCase); }
            public override string ToString() { return Text; }
        }

        // Identifiers that PostgreSQL reserves and that [brackets] quote in the code's SQL.
        private static readonly string[] Reserved = { "TO", "ORDER", "USER", "GROUP", "TABLE", "DESC", "ASC", "DEFAULT", "END", "LIMIT", "COLUMN", "CHECK" };

        private static readonly string[] StatementWords = { "SELECT", "INSERT", "UPDATE", "DELETE", "WITH", "IF", "CREATE", "DROP", "ALTER", "BEGIN", "DECLARE", "SET", "TRUNCATE", "VALUES" };

        /// <summary>The statement as PostgreSQL takes it.</summary>
        public static string Adapt(string vsSql)
        {
            List<Tok> loToks = Lex(vsSql);
            List<List<Tok>> loStmts = new List<List<Tok>>();
            List<Tok> loCur = new List<Tok>();
            int iDepth = 0;
            foreach (Tok t in loToks)
            {
                if (t.Is("(")) iDepth++;
                if (t.Is(")")) iDepth--;
                if (iDepth == 0 && t.Is(";")) { loStmts.Add(loCur); loCur = new List<Tok>(); continue; }
                loCur.Add(t);
            }
            loStmts.Add(loCur);
            return string.Join(";", loStmts.Where(s => s.Any(t => t.Kind != TokKind.Ws)).Select(s => Join(Statement(s))));
        }

        /// <summary>Splits "IF EXISTS(cond) BEGIN body END" into the condition's query and the body; false when it is not one.</summary>
        public static bool SplitIfExists(string vsSql, ref string rsCondition, ref string rsBody)
        {
            List<Tok> t = Lex(vsSql).Where(x => x.Kind != TokKind.Ws).ToList();
            if (t.Count < 6 || !t[0].Is("IF") || !t[1].Is("EXISTS") || !t[2].Is("(")) return false;
            List<Tok> all = Lex(vsSql);
            int iOpen = all.FindIndex(x => x.Is("("));
            int iClose = Close(all, iOpen);
            int iBegin = Next(all, iClose);
            int iEnd = all.FindLastIndex(x => x.Kind != TokKind.Ws);
            if (iBegin < 0 || !all[iBegin].Is("BEGIN") || !all[iEnd].Is("END")) return false;
            rsCondition = "SELECT EXISTS(" + Join(all.GetRange(iOpen + 1, iClose - iOpen - 1)) + ")";
            rsBody = Join(all.GetRange(iBegin + 1, iEnd - iBegin - 1));
            return true;
        }

        #region "Lexer"

        private static List<Tok> Lex(string s)
        {
            List<Tok> r = new List<Tok>();
            int i = 0;
            while (i < s.Length)
            {
                char c = s[i];
                int j = i + 1;
                if (char.IsWhiteSpace(c))
                {
                    while (j < s.Length && char.IsWhiteSpace(s[j])) j++;
                    r.Add(new Tok(TokKind.Ws, s.Substring(i, j - i)));
                }
                else if (c == '-' && j < s.Length && s[j] == '-')
                {
                    while (j < s.Length && s[j] != '\n') j++;
                    r.Add(new Tok(TokKind.Ws, s.Substring(i, j - i)));
                }
                else if (c == '/' && j < s.Length && s[j] == '*')
                {
                    int e = s.IndexOf("*/", j + 1, StringComparison.Ordinal);
                    j = e < 0 ? s.Length : e + 2;
                    r.Add(new Tok(TokKind.Ws, s.Substring(i, j - i)));
                }
                else if (c == '\'' || ((c == 'N' || c == 'n') && j < s.Length && s[j] == '\'' && !(r.Count > 0 && r[r.Count - 1].Kind == TokKind.Word && Adjacent(s, i))))
                {
                    int k = c == '\'' ? i + 1 : i + 2;
                    while (k < s.Length)
                    {
                        if (s[k] == '\'') { if (k + 1 < s.Length && s[k + 1] == '\'') { k += 2; continue; } break; }
                        k++;
                    }
                    int iStart = c == '\'' ? i : i + 1;
                    j = Math.Min(k + 1, s.Length);
                    r.Add(new Tok(TokKind.Str, s.Substring(iStart, j - iStart)));
                }
                else if (c == '[')
                {
                    int e = s.IndexOf(']', j);
                    j = e < 0 ? s.Length : e + 1;
                    string sName = s.Substring(i + 1, j - i - 2);
                    r.Add(new Tok(TokKind.Word, Reserved.Contains(sName.ToUpperInvariant()) || sName.Contains(" ") ? "\"" + sName + "\"" : sName));
                }
                else if (char.IsLetter(c) || c == '_' || c == '@' || c == '#')
                {
                    while (j < s.Length && (char.IsLetterOrDigit(s[j]) || s[j] == '_' || s[j] == '@' || s[j] == '#' || s[j] == '$')) j++;
                    r.Add(new Tok(TokKind.Word, s.Substring(i, j - i)));
                }
                else if (char.IsDigit(c))
                {
                    while (j < s.Length && (char.IsDigit(s[j]) || s[j] == '.')) j++;
                    r.Add(new Tok(TokKind.Num, s.Substring(i, j - i)));
                }
                else
                {
                    if (j < s.Length && "<>!|".IndexOf(c) >= 0 && "=>|".IndexOf(s[j]) >= 0) j++;
                    r.Add(new Tok(TokKind.Punct, s.Substring(i, j - i)));
                }
                i = j;
            }
            return r;
        }

        private static bool Adjacent(string s, int i) { return i > 0 && (char.IsLetterOrDigit(s[i - 1]) || s[i - 1] == '_'); }

        private static string Join(IEnumerable<Tok> t) { return string.Concat(t.Select(x => x.Text)); }

        private static int Close(List<Tok> t, int iOpen)
        {
            int d = 0;
            for (int i = iOpen; i < t.Count; i++)
            {
                if (t[i].Is("(")) d++;
                else if (t[i].Is(")") && --d == 0) return i;
            }
            return t.Count - 1;
        }

        private static int Next(List<Tok> t, int i) { for (i++; i < t.Count; i++) if (t[i].Kind != TokKind.Ws) return i; return -1; }

        private static int Prev(List<Tok> t, int i) { for (i--; i >= 0; i--) if (t[i].Kind != TokKind.Ws) return i; return -1; }

        // The comma-separated arguments of the group t[iOpen..iClose].
        private static List<List<Tok>> Args(List<Tok> t, int iOpen, int iClose)
        {
            List<List<Tok>> r = new List<List<Tok>> { new List<Tok>() };
            int d = 0;
            for (int i = iOpen + 1; i < iClose; i++)
            {
                if (t[i].Is("(")) d++;
                if (t[i].Is(")")) d--;
                if (d == 0 && t[i].Is(",")) { r.Add(new List<Tok>()); continue; }
                r[r.Count - 1].Add(t[i]);
            }
            return r;
        }

        #endregion

        #region "Rewriting"

        private static List<Tok> Statement(List<Tok> t)
        {
            int f = Next(t, -1);
            if (f >= 0 && (t[f].Is("EXEC") || t[f].Is("EXECUTE"))) { t.RemoveRange(0, f + 1); f = Next(t, -1); }
            if (f >= 0 && t[f].Kind == TokKind.Word && !StatementWords.Any(w => t[f].Is(w)))
            {
                // A bare procedure call: NAME arg, arg → SELECT * FROM name(arg, arg)
                List<Tok> loCall = Lex("SELECT * FROM " + t[f].Text.ToLowerInvariant() + "(");
                loCall.AddRange(t.Skip(f + 1));
                loCall.Add(new Tok(TokKind.Punct, ")"));
                t = loCall;
            }
            else if (f >= 0 && t[f].Is("WITH") && !t[Next(t, f)].Is("RECURSIVE"))
            {
                t.Insert(f + 1, new Tok(TokKind.Word, " RECURSIVE"));
            }
            return Group(t);
        }

        // Rewrites one level of tokens; groups in parentheses are rewritten first, on their own.
        private static List<Tok> Group(List<Tok> t)
        {
            List<Tok> r = new List<Tok>();
            for (int i = 0; i < t.Count; i++)
            {
                if (!t[i].Is("(")) { r.Add(t[i]); continue; }
                int c = Close(t, i);
                r.Add(t[i]);
                r.AddRange(Group(t.GetRange(i + 1, c - i - 1)));
                if (c < t.Count && t[c].Is(")")) r.Add(t[c]);
                i = c;
            }
            return Level(r);
        }

        private static List<Tok> Level(List<Tok> t)
        {
            string sLimit = null;
            for (int i = 0; i < t.Count; i++)
            {
                Tok x = t[i];
                int n = Next(t, i);
                if (x.Is("dbo") && n >= 0 && t[n].Is(".")) { t.RemoveRange(i, n - i + 1); i--; continue; }
                if (x.Is("GETDATE") && n >= 0 && t[n].Is("(")) { t.RemoveRange(i, Close(t, n) - i + 1); t.Insert(i, new Tok(TokKind.Word, "LOCALTIMESTAMP")); continue; }
                if (x.Is("TOP") && n >= 0 && t[n].Kind == TokKind.Num)
                {
                    sLimit = t[n].Text;
                    t.RemoveRange(i, n - i + 1);
                    i--; continue;
                }
                if (x.Is("+") && (IsText(t, Prev(t, i)) || IsText(t, n))) { t[i] = new Tok(TokKind.Punct, "||"); continue; }
                if ((x.Is("OUTER") || x.Is("CROSS")) && n >= 0 && t[n].Is("APPLY"))
                {
                    bool bOuter = x.Is("OUTER");
                    t.RemoveRange(i, n - i + 1);
                    t.InsertRange(i, Lex(bOuter ? "LEFT JOIN LATERAL" : "CROSS JOIN LATERAL"));
                    if (bOuter)
                    {
                        int iOpen = Next(t, i + 2);
                        int iAlias = Next(t, Close(t, iOpen));
                        if (iAlias >= 0 && t[iAlias].Is("AS")) iAlias = Next(t, iAlias);
                        t.InsertRange(iAlias + 1, Lex(" ON TRUE"));
                    }
                    continue;
                }
                if (x.Is("LIKE") && n >= 0 && t[n].Kind == TokKind.Str && t[n].Text.Contains("\\"))
                {
                    int a = Next(t, n);
                    if (a < 0 || !t[a].Is("ESCAPE")) t.InsertRange(n + 1, Lex(" ESCAPE ''"));
                    continue;
                }
                if ((x.Is("ISNULL") || x.Is("CONVERT") || x.Is("STUFF")) && n >= 0 && t[n].Is("("))
                {
                    int c = Close(t, n);
                    List<List<Tok>> a = Args(t, n, c);
                    string s = x.Is("ISNULL") ? IsNull(a) : x.Is("STUFF") ? Stuff(a) : Convert(a);
                    if (s == null) continue;
                    t.RemoveRange(i, c - i + 1);
                    t.InsertRange(i, Lex(s));
                    continue;
                }
            }
            t = ForXml(t);
            // LIMIT is appended after the whole level, so after a UNION it caps the combined rows,
            // while SQL Server's TOP caps only the SELECT it stands in.
            if (sLimit != null) t.AddRange(Lex(" LIMIT " + sLimit));
            return t;
        }

        private static bool IsText(List<Tok> t, int i) { return i >= 0 && t[i].Kind == TokKind.Str; }

        private static string IsNull(List<List<Tok>> a)
        {
            if (a.Count != 2) return null;
            List<Tok> b = a[1].Where(x => x.Kind != TokKind.Ws).ToList();
            // ISNULL(x,'') compares any column with text on SQL Server: PostgreSQL needs the text form.
            if (b.Count == 1 && b[0].Kind == TokKind.Str) return "COALESCE(CAST(" + Join(a[0]) + " AS TEXT)," + b[0].Text + ")";
            return "COALESCE(" + Join(a[0]) + "," + Join(a[1]) + ")";
        }

        private static string Stuff(List<List<Tok>> a)
        {
            if (a.Count != 4) return null;
            return "OVERLAY(" + Join(a[0]) + " PLACING " + Join(a[3]) + " FROM " + Join(a[1]) + " FOR " + Join(a[2]) + ")";
        }

        private static string Convert(List<List<Tok>> a)
        {
            if (a.Count < 2) return null;
            string sType = Join(a[0]).Trim().ToUpperInvariant();
            // The style is read only for character targets; a CONVERT to a date or number drops
            // it, where SQL Server uses the style to parse the input text.
            string sStyle = a.Count > 2 ? Join(a[2]).Trim() : "";
            string sVal = Join(a[1]);
            if (sType.StartsWith("VARCHAR") || sType.StartsWith("NVARCHAR") || sType.StartsWith("CHAR") || sType.StartsWith("NCHAR"))
            {
                // Only style 106 becomes a format. Any other style number is dropped and the value
                // takes PostgreSQL's default text form, while SQL Server's CONVERT lays it out by
                // that style, such as day/month/year for 103.
                if (sStyle == "106") return "TO_CHAR(" + sVal + ",'DD Mon YYYY')";
                return "CAST(" + sVal + " AS TEXT)";
            }
            if (sType.StartsWith("DATETIME") || sType == "DATE") return "CAST(" + sVal + " AS " + (sType == "DATE" ? "DATE" : "TIMESTAMP") + ")";
            if (sType.StartsWith("DECIMAL") || sType.StartsWith("NUMERIC")) return "CAST(" + sVal + " AS " + sType.Replace("DECIMAL", "NUMERIC") + ")";
            return "CAST(" + sVal + " AS " + sType + ")";
        }

        // SELECT <expr> FROM ... [ORDER BY o] FOR XML PATH('') → SELECT string_agg(CAST(<expr> AS TEXT), '' ORDER BY o) FROM ...
        private static List<Tok> ForXml(List<Tok> t)
        {
            int iFor = -1;
            for (int i = 0; i < t.Count; i++)
                if (t[i].Is("FOR") && Next(t, i) >= 0 && t[Next(t, i)].Is("XML")) { iFor = i; break; }
            if (iFor < 0) return t;
            int iSel = t.FindIndex(x => x.Is("SELECT"));
            int iFrom = -1, iOrder = -1, d = 0;
            for (int i = iSel + 1; i < iFor; i++)
            {
                if (t[i].Is("(")) d++;
                if (t[i].Is(")")) d--;
                if (d != 0) continue;
                if (iFrom < 0 && t[i].Is("FROM")) iFrom = i;
                if (t[i].Is("ORDER") && Next(t, i) >= 0 && t[Next(t, i)].Is("BY")) iOrder = i;
            }
            if (iSel < 0 || iFrom < 0) return t;
            string sOrder = iOrder < 0 ? "" : " " + Join(t.GetRange(iOrder, iFor - iOrder));
            List<Tok> r = t.GetRange(0, iSel + 1);
            r.AddRange(Lex(" STRING_AGG(CAST(" + Join(t.GetRange(iSel + 1, iFrom - iSel - 1)) + " AS TEXT), ''" + sOrder + ") "));
            r.AddRange(t.GetRange(iFrom, (iOrder < 0 ? iFor : iOrder) - iFrom));
            return r;
        }

        #endregion
    }
}
