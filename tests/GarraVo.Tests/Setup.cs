using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace GarraVo.Tests
{
    /// <summary>Set-up shared by the test classes: facades signed in as admin, documents in the vault, local files.</summary>
    internal static class Setup
    {
        /// <summary>The folder of the local files that the tests hand to the jobs.</summary>
        public static readonly string Work = Path.Combine(Path.GetTempPath(), "garravo-vault-tests");

        /// <summary>A facade signed in as admin through the sign-in screen.</summary>
        public static T SignedIn<T>() where T : new()
        {
            T oFacade = new T();
            typeof(T).GetProperty("CLientDllPath").SetValue(oFacade, Server.ConfigPath);
            using (new Dialogs().SignIn())
                Assert.Equal("Success", typeof(T).GetMethod("Login").Invoke(oFacade, new object[] { "" }).ToString());
            return oFacade;
        }

        /// <summary>The session of one cAutoCAD signed in as admin, shared by the tests of the framework's callbacks (set by Show).</summary>
        public static Shared.Tools Session;

        /// <summary>The framework's IShowObjects (cInterfaceImpl) of that session; the first call signs in.</summary>
        public static Shared.IShowObjects Show()
        {
            if (Session == null) Session = ToolsOf(SignedIn<cAutoCAD>());
            return Session.oIShowObj;
        }

        /// <summary>The session's Tools of a facade.</summary>
        public static Shared.Tools ToolsOf(object voFacade)
        {
            return (Shared.Tools)voFacade.GetType().GetProperty("ToolsObject").GetValue(voFacade);
        }

        /// <summary>A document registered straight in the database, its file in the vault.</summary>
        public static Doc NewDocument(string vsExtension, string vsContent = "v0")
        {
            int iDoc = Convert.ToInt32(Server.Sql("UPDATE CONFIG_DOC SET NEXT_DOC_ID = NEXT_DOC_ID + 1 RETURNING NEXT_DOC_ID - 1"));
            int iFile = Convert.ToInt32(Server.Sql("UPDATE CONFIG_DOC SET NEXT_FILE_ID = NEXT_FILE_ID + 1 RETURNING NEXT_FILE_ID - 1"));
            string sName = "T" + Guid.NewGuid().ToString("N").Substring(0, 10) + vsExtension;
            string sVault = Server.Sql("SELECT SERVER_VAULT_PATH FROM SERVER_MST WHERE SERVER_ID = 1") + "\\" + iFile + "_" + sName.ToUpperInvariant();
            Directory.CreateDirectory(Path.GetDirectoryName(sVault));
            File.WriteAllText(sVault, vsContent);
            Server.Sql(string.Format("INSERT INTO FILE_INDEX (FILE_ID, VAULT_PATH, SERVER_ID, ORIGINAL_F_NAME, FILE_TYPE) VALUES ({0}, '{1}', 1, '{2}', '{3}');" +
                "INSERT INTO DOC_INFO (IDOC_ID, DOC_NO, FILE_ID, GENO_KEY, CREATED_BY) VALUES ({4}, 'D-{4}', {0}, 3, 'admin')", iFile, sVault, sName, vsExtension.ToUpperInvariant(), iDoc));
            return new Doc { Id = iDoc, Name = sName, Vault = sVault };
        }

        /// <summary>A local file of that name and content, in a folder of its own.</summary>
        public static string Local(string vsName, string vsContent)
        {
            string sPath = Path.Combine(Work, Guid.NewGuid().ToString("N"), vsName);
            Directory.CreateDirectory(Path.GetDirectoryName(sPath));
            File.WriteAllText(sPath, vsContent);
            return sPath;
        }

        /// <summary>A column of the document's DOC_INFO (DI) or FILE_INDEX (FI) row.</summary>
        public static object Column(int viDoc, string vsColumn)
        {
            return Server.Sql("SELECT " + vsColumn + " FROM DOC_INFO DI INNER JOIN FILE_INDEX FI ON FI.FILE_ID = DI.FILE_ID WHERE DI.IDOC_ID = " + viDoc);
        }

        /// <summary>Marks the document checked out by that user.</summary>
        public static void CheckedOutBy(int viDoc, string vsUser)
        {
            Server.Sql("UPDATE FILE_INDEX SET COUT_BY = '" + vsUser + "' WHERE FILE_ID = (SELECT FILE_ID FROM DOC_INFO WHERE IDOC_ID = " + viDoc + ")");
        }

        /// <summary>The vault file of the document's kept (previous) version.</summary>
        public static string Kept(int viDoc)
        {
            return Server.Sql("SELECT FI.VAULT_PATH FROM DOC_INFO_VER V INNER JOIN FILE_INDEX FI ON FI.FILE_ID = V.FILE_ID WHERE V.IDOC_ID = " + viDoc).ToString();
        }

        /// <summary>The vault file added to the document as an attachment (6) or comment (1).</summary>
        public static string Associated(int viDoc, int viAssoType)
        {
            return Server.Sql("SELECT FI.VAULT_PATH FROM DOC_ASSOCIATED_FILES A INNER JOIN FILE_INDEX FI ON FI.FILE_ID = A.FILE_ID WHERE A.IDOC_ID = " + viDoc + " AND A.ASSO_TYPE = " + viAssoType).ToString();
        }

        /// <summary>The user picks document viDoc in the open screen.</summary>
        public static Dialogs Pick(int viDoc)
        {
            return new Dialogs().Answer("frmOpen", f =>
            {
                DataSet oDs = new DataSet();
                oDs.Tables.Add().Columns.Add("IDOC_ID");
                oDs.Tables[0].Rows.Add(viDoc.ToString());
                ((frmOpen)f).oDsDocuDetails = oDs;
                f.Close();
            });
        }
        /// <summary>Removes the workflow runs of objects viFrom..viFrom+99 and workflow team viFrom, then adds that team
        /// again (WF_TEAM_MST only: its stages are the caller's).</summary>
        public static void NewTeam(int viFrom)
        {
            string sRuns = "(SELECT RUN_ID FROM WF_RUN WHERE OBJECT_ID BETWEEN " + viFrom + " AND " + (viFrom + 99) + ")";
            Server.Sql("DELETE FROM WF_RUN_ROUTING_HISTORY WHERE RUN_ID IN " + sRuns + "; DELETE FROM WF_RUN_STAGE_RES_LIST WHERE RUN_ID IN " + sRuns +
                "; DELETE FROM WF_RUN_STAGE_STATUS WHERE RUN_ID IN " + sRuns + "; DELETE FROM WF_RUN WHERE RUN_ID IN " + sRuns +
                string.Format("; DELETE FROM WF_TEAM_STAGE_RES WHERE WF_TEAM_ID = {0}; DELETE FROM WF_TEAM_STAGE_DET WHERE WF_TEAM_ID = {0}" +
                "; DELETE FROM WF_TEAM_MST WHERE WF_TEAM_ID = {0}; INSERT INTO WF_TEAM_MST VALUES ({0}, 'Team {0}', 1)", viFrom));
        }

        /// <summary>The user picks the rows of these documents (IDOC_ID) in the document picker and clicks OK, or closes it
        /// when none is given; vlListed gets the documents it listed.</summary>
        public static Dialogs PickDocuments(List<int> vlListed, params int[] viDocs)
        {
            return new Dialogs().Answer("frmDocumentPick", f =>
            {
                ListBox oList = (ListBox)f.Controls["lstRows"];
                oList.ClearSelected();
                for (int i = 0; i < oList.Items.Count; i++)
                {
                    int iDoc = Convert.ToInt32(((DataRowView)oList.Items[i])["IDOC_ID"]);
                    vlListed?.Add(iDoc);
                    if (viDocs.Contains(iDoc)) oList.SetSelected(i, true);
                }
                if (viDocs.Length > 0) ((Button)f.Controls["btnOK"]).PerformClick(); else f.Close();
            });
        }
    }

    /// <summary>A document made by Setup.NewDocument: its id, file name and vault file.</summary>
    internal sealed class Doc
    {
        public int Id;
        public string Name, Vault;

        /// <summary>The vault file as the shared drive W: shows it.</summary>
        public string Drive { get { return @"W:\" + Path.GetFileName(Vault); } }
    }
}
