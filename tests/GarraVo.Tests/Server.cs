using System;
using System.IO;
using Npgsql;

namespace GarraVo.Tests
{
    /// <summary>The settings file that points at the database started by db/pg.sh, and direct SQL for test data.</summary>
    internal static class Server
    {
        public static readonly string Root = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", "..", ".."));

        public static readonly string ConfigPath = Path.Combine(Root, "config", "WrenchConfig.xml");

        /// <summary>The database connection that SERVER_URL names, read as cWrenchConnection reads it.</summary>
        public static string ConnectionString
        {
            get
            {
                string sCipher = "", sPlain = "", sErr = "";
                Shared.Manager.ReadData("SERVER", "SERVER_URL", ref sCipher, ConfigPath, ref sErr);
                Shared.Cryptography.Decrypt_String(sCipher, ref sPlain, ref sErr);
                return sPlain;
            }
        }

        /// <summary>Runs test-data SQL (setup and clean-up) and returns the first value, if any.</summary>
        public static object Sql(string vsSql)
        {
            using (NpgsqlConnection oCon = new NpgsqlConnection(ConnectionString))
            {
                oCon.Open();
                using (NpgsqlCommand oCmd = new NpgsqlCommand(vsSql, oCon)) return oCmd.ExecuteScalar();
            }
        }
    }
}
