using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Xunit;

namespace TorveNo.Tests
{
    /// <summary>
    /// Starts the SQL Server stand-in (stubs/SqlServer, built with the solution) on a free port of 127.0.0.1 with the
    /// schema of 006_DrabezoTorveNoDataLayer/Database, and stops it when the tests of the collection are done.
    /// </summary>
    public sealed class SqlServerFixture : IDisposable
    {
        private readonly Process mServer;

        public string ConnectionString { get; }

        public SqlServerFixture()
        {
            string lRoot = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(lRoot, "TorveNo.sln")))
                lRoot = Path.GetDirectoryName(lRoot.TrimEnd(Path.DirectorySeparatorChar));
            string lServer = Path.Combine(lRoot, "stubs", "SqlServer", "bin", "Debug", "net10.0", "SqlServer.dll");
            string lSchema = Path.Combine(lRoot, "006_DrabezoTorveNoDataLayer", "Database");

            var lListener = new TcpListener(IPAddress.Loopback, 0);
            lListener.Start();
            int lPort = ((IPEndPoint)lListener.LocalEndpoint).Port;
            lListener.Stop();

            mServer = Process.Start(new ProcessStartInfo("dotnet", $"\"{lServer}\" {lPort} \"{lSchema}\"")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            });
            string lLine;
            while ((lLine = mServer.StandardOutput.ReadLine()) != null && !lLine.StartsWith("listening"))
            {
            }
            if (lLine == null)
                throw new InvalidOperationException("SQL Server stand-in did not start: " + mServer.StandardError.ReadToEnd());
            mServer.StandardOutput.ReadToEndAsync();
            mServer.StandardError.ReadToEndAsync();
            ConnectionString = $"Data Source=127.0.0.1,{lPort};Initial Catalog=TorveNo;User ID=sa;Password=x;Encrypt=False";
        }

        public void Dispose()
        {
            if (!mServer.HasExited)
                mServer.Kill();
            mServer.Dispose();
        }
    }

    [CollectionDefinition("Database")]
    public class DatabaseCollection : ICollectionFixture<SqlServerFixture>
    {
    }
}
