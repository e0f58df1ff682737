using System.Collections.Generic;
using System.Data;
using Xunit;
using static GarraVo.Tests.Setup;

namespace GarraVo.Tests
{
    /// <summary>Connect without its settings file, and cAutoCAD's data providers on the seeded database (the connect itself: SignInTests.AutoCADLoginConnectsAndOpensASession).</summary>
    public class ConnectTests
    {
        [Fact]
        public void ConnectWithoutSettingsFileFails()
        {
            // The settings path is given a suffix so that nothing is read from it. Login must
            // return Failure and show a dialog rather than throw.
            cAutoCAD oCad = new cAutoCAD { CLientDllPath = Server.ConfigPath + ".missing" };
            string sName = "";
            using (Dialogs oDlg = new Dialogs())
            {
                Assert.Equal(CEnumerator.ReturnCode.Failure, oCad.Login(ref sName));
                Assert.NotEmpty(oDlg.Texts);
            }
        }

        [Fact]
        public void DataProvidersReturnSeededRows()
        {
            cAutoCAD oCad = SignedIn<cAutoCAD>();
            List<string> lMsg = new List<string>();
            DataSet oDs = null;
            Assert.Equal(1, oCad.GetGeneologyList(1, 0, ref oDs, ref lMsg));
            // The expected values come from the seeded database: genealogy key 3, user admin, and
            // eight schema tables.
            Assert.Equal("3", oDs.Tables[0].Rows[0]["GENO_KEY"].ToString());
            oDs = null;
            Assert.Equal(1, oCad.GetUserInformations(ref oDs, ref lMsg));
            Assert.Equal("admin", oDs.Tables[0].Rows[0]["LOGIN_NAME"].ToString());
            oDs = null;
            Assert.Equal(1, oCad.GetSchema(ref oDs, ref lMsg));
            Assert.Equal(8, oDs.Tables.Count);
            Assert.True(oDs.Tables["DOC_INFO"].Columns.Contains("DOC_NO"));
            // GetDocumentList takes a GENO_KEY/FILE_TYPE table as input and hands back the
            // document rows through the same reference.
            oDs = new DataSet();
            oDs.Tables.Add().Columns.AddRange(new[] { new DataColumn("GENO_KEY"), new DataColumn("FILE_TYPE") });
            oDs.Tables[0].Rows.Add("3", ".DWG");
            Assert.Equal(1, oCad.GetDocumentList(ref oDs, ref lMsg));
            Assert.True(oDs.Tables[0].Columns.Contains("IDOC_ID"));
            oDs = null;
            Assert.Equal(1, oCad.GetDocumentWorkSpaceData(ref oDs, ref lMsg));
            oDs = null;
            Assert.Equal(1, oCad.GetTaskWorkSpaceDocuments(ref oDs, ref lMsg));
            Assert.True(oDs.Tables[0].Columns.Contains("ORIGINAL_F_NAME"));
            oDs = null;
            Assert.Equal(CEnumerator.ReturnCode.Success, oCad.Get_Data("SELECT LOGIN_NAME FROM USER_MSTR WHERE LOGIN_NAME = N'admin'", ref oDs, ref lMsg));
            Assert.Single(oDs.Tables[0].Rows);
            // lMsg is shared by every call above, so this checks that none of the providers
            // reported a message.
            Assert.Empty(lMsg);
        }
    }
}
