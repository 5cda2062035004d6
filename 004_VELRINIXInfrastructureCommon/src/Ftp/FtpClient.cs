/*
 * Uploads local files over FTP with FtpWebRequest, using a base address and credentials fixed at
 * construction. Each put opens a new request, streams the file, and then checks the server's final
 * status.
 */
using System;
using System.IO;
using System.Net;

#pragma warning disable SYSLIB0014 // FtpWebRequest 已过时，但 .NET 仍自带且可用，不另引 FTP 组件

namespace VELRINIX.Infrastructure.Common.Ftp
{
    /// <summary>
    /// FTP 客户端（上传文件）
    /// </summary>
    public class FtpClient
    {
        private readonly string _server;

        private readonly NetworkCredential _credential;

        /// <summary>
        /// server：FTP 地址（如 ftp://host:21/目录），userName / password：登录用户名和密码
        /// </summary>
        public FtpClient(string server, string userName, string password)
        {
            if (string.IsNullOrWhiteSpace(server))
            {
                throw new ArgumentNullException(nameof(server));
            }
            _server = server.Trim().TrimEnd('/');
            if (!_server.StartsWith("ftp://", StringComparison.OrdinalIgnoreCase))
            {
                _server = "ftp://" + _server;
            }
            _credential = new NetworkCredential(userName, password);
        }

        /// <summary>
        /// 是否用被动模式（默认是）
        /// </summary>
        public bool UsePassive { get; set; } = true;

        /// <summary>
        /// 把本地文件 localFileName 上传到服务器，保存为 remoteFileName（相对于构造时给的地址）；同名文件被覆盖
        /// </summary>
        public void put(string remoteFileName, string localFileName)
        {
            if (string.IsNullOrWhiteSpace(remoteFileName))
            {
                throw new ArgumentNullException(nameof(remoteFileName));
            }
            var fileInfo = new FileInfo(localFileName);
            if (!fileInfo.Exists)
            {
                throw new FileNotFoundException("要上传的文件不存在", localFileName);
            }
            // Leading slashes of the remote name are dropped and the name is escaped as one
            // segment, so characters such as spaces or '#' are percent-encoded.
            var request = (FtpWebRequest)WebRequest.Create(new Uri(_server + "/" + Uri.EscapeDataString(remoteFileName.TrimStart('/'))));
            request.Method = WebRequestMethods.Ftp.UploadFile;
            request.Credentials = _credential;
            request.UseBinary = true;
            request.UsePassive = UsePassive;
            // Without keep-alive, the control connection is closed after this single transfer.
            request.KeepAlive = false;
            request.ContentLength = fileInfo.Length;
            // The request stream must be disposed before GetResponse, because closing it ends the
            // data transfer that the response then reports on.
            using (FileStream file = fileInfo.OpenRead())
            using (Stream requestStream = request.GetRequestStream())
            {
                file.CopyTo(requestStream);
            }
            using (var response = (FtpWebResponse)request.GetResponse())
            {
                // Only 226 (closing data connection) and 250 (file action OK) count as success;
                // FTP errors reported during GetResponse already throw WebException there.
                if (response.StatusCode != FtpStatusCode.ClosingData && response.StatusCode != FtpStatusCode.FileActionOK)
                {
                    throw new WebException("FTP 上传失败：" + response.StatusDescription);
                }
            }
        }
    }
}
