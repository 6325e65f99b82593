using System;
using System.IO;
using Talrilia.DradaRex.Providers.Microsoft.Access;

namespace Talrilia.DradaRex.Tests
{
    // Database files in a temporary folder of the test's own; an empty file is an empty database.
    public abstract class TempDatabases : IDisposable
    {
        private readonly string _folder = Directory.CreateTempSubdirectory("dradarex").FullName;

        protected string NewFile(string name = "test.mdb")
        {
            string path = Path.Combine(_folder, name);
            File.WriteAllBytes(path, new byte[0]);
            return path;
        }

        protected AccessDB Open(string path = null)
        {
            AccessDB db = new AccessDB();
            db.DatabasePath = path ?? NewFile();
            db.OpenConnection();
            return db;
        }

        public void Dispose()
        {
            Directory.Delete(_folder, true);
        }
    }
}
