using System;
using System.Collections.Generic;
using System.IO;
using System.Net;

namespace ClubUpgrader.FTP
{
    /// <summary>
    /// FTP client over FtpWebRequest: lists a folder of the FTP server and downloads files from it.
    /// </summary>
    public class FTPclient
    {
        private readonly string mHostname;
        private readonly string mUsername;
        private readonly string mPassword;

        /// <param name="aHostname">host name, "host:port" or "ftp://host[:port]"</param>
        public FTPclient(string aHostname, string aUsername, string aPassword)
        {
            mHostname = aHostname.StartsWith("ftp://", StringComparison.OrdinalIgnoreCase) ? aHostname : "ftp://" + aHostname;
            mUsername = aUsername;
            mPassword = aPassword;
        }

        /// <summary>The file and folder names in a folder of the server ("" = the root).</summary>
        public List<string> ListDirectory(string aDirectory)
        {
            List<string> result = new List<string>();
            FtpWebRequest ftp = GetRequest(aDirectory.TrimEnd('/') + "/");
            ftp.Method = WebRequestMethods.Ftp.ListDirectory;
            using (FtpWebResponse response = (FtpWebResponse)ftp.GetResponse())
            using (StreamReader reader = new StreamReader(response.GetResponseStream()))
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    if (line.Length > 0)
                    {
                        // some servers answer with the path: keep the name
                        result.Add(line.Substring(line.LastIndexOf('/') + 1));
                    }
                }
            }
            return result;
        }

        /// <summary>Downloads a file of the server to a local file.</summary>
        public bool Download(string aSourceFilename, string aLocalFilename, bool aPermitOverwrite)
        {
            FileInfo target = new FileInfo(aLocalFilename);
            if (target.Exists)
            {
                if (!aPermitOverwrite)
                {
                    throw new ApplicationException("Target file already exists");
                }
                target.Delete();
            }
            FtpWebRequest ftp = GetRequest(aSourceFilename);
            ftp.Method = WebRequestMethods.Ftp.DownloadFile;
            ftp.UseBinary = true;
            string partial = target.FullName + ".part";
            using (FtpWebResponse response = (FtpWebResponse)ftp.GetResponse())
            using (Stream source = response.GetResponseStream())
            using (FileStream fs = new FileStream(partial, FileMode.Create, FileAccess.Write))
            {
                source.CopyTo(fs);
            }
            File.Move(partial, target.FullName);
            return true;
        }

        private FtpWebRequest GetRequest(string aPath)
        {
            FtpWebRequest request = (FtpWebRequest)WebRequest.Create(new Uri(mHostname.TrimEnd('/') + "/" + aPath.TrimStart('/')));
            request.Credentials = new NetworkCredential(mUsername, mPassword);
            request.UsePassive = true;
            request.KeepAlive = false;
            return request;
        }
    }
}
