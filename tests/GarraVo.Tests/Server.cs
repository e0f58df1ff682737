using System;
using System.IO;

namespace GarraVo.Tests
{
    /// <summary>Where the tests find the settings file that points at the database started by db/pg.sh.</summary>
    internal static class Server
    {
        public static readonly string Root = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", "..", ".."));

        public static readonly string ConfigPath = Path.Combine(Root, "config", "WrenchConfig.xml");
    }
}
