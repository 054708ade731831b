// Stand-in for Microsoft SQL Server: a small server that speaks the TDS protocol Microsoft.Data.SqlClient uses and keeps the data in SQLite.
//
// Start it (from the repository root):
//     dotnet run --project stubs/SqlServer -- 14330 [folder-of-sql-files]
// It listens on 127.0.0.1:14330 and prints "listening on 127.0.0.1:14330" when ready. At start it runs the *.sql files of the
// folder (default: 006_DrabezoTorveNoDataLayer/Database, looked for above the program and the current folder; a missing folder
// means an empty database) in name order, GO-separated batches, into a fresh in-memory database.
// Clients connect with e.g. "Data Source=127.0.0.1,14330;Initial Catalog=TorveNo;User ID=sa;Password=x;Encrypt=False".
// Any user and password are accepted. MultipleActiveResultSets works; Encrypt=True works with TrustServerCertificate=True
// (a self-signed certificate is made at start). Each SQL Server schema.table is kept as one SQLite table named "schema.table"
// (SQLite attaches at most 10 databases, fewer than the schemas used); T-SQL is parsed with ScriptDom and run statement by statement.
// Not kept: CHECK and FOREIGN KEY constraints, indexes, isolation between concurrent transactions (one SQLite connection serves
// all clients, each transaction a savepoint), INSTEAD OF triggers, FOR XML, PIVOT, INSERT ... EXEC.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace SqlServerStandIn
{
    static class Program
    {
        static int Main(string[] args)
        {
            if (args.Length < 1 || !int.TryParse(args[0], out int port))
            {
                Console.Error.WriteLine("usage: SqlServer PORT [folder-of-sql-files]");
                return 2;
            }
            var engine = new Engine();
            string folder = args.Length > 1 ? args[1] : FindSchemaFolder();
            if (folder != null && Directory.Exists(folder))
                foreach (var f in Directory.GetFiles(folder, "*.sql").OrderBy(x => x, StringComparer.Ordinal))
                    engine.RunScriptFile(f);

            var listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Console.WriteLine("listening on 127.0.0.1:" + port);
            Console.Out.Flush();
            while (true)
            {
                var client = listener.AcceptTcpClient();
                client.NoDelay = true;
                var session = new TdsSession(client, engine);
                new Thread(session.Run) { IsBackground = true }.Start();
            }
        }

        static string FindSchemaFolder()
        {
            foreach (var start in new[] { AppContext.BaseDirectory, Directory.GetCurrentDirectory() })
            {
                for (var d = new DirectoryInfo(start); d != null; d = d.Parent)
                {
                    var candidate = Path.Combine(d.FullName, "006_DrabezoTorveNoDataLayer", "Database");
                    if (Directory.Exists(candidate)) return candidate;
                    if (Directory.Exists(Path.Combine(d.FullName, "006_DrabezoTorveNoDataLayer"))) return candidate;
                }
            }
            return null;
        }
    }
}
