using Drabezo.TorveNo.BusinessLayer.BlobStorage.Models;
using Microsoft.WindowsAzure.Storage;
using Microsoft.WindowsAzure.Storage.Blob;
using SkiaSharp;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

#pragma warning disable 1591

namespace Drabezo.TorveNo.BusinessLayer.BlobStorage
{
    /// <summary>
    /// Defines the <see cref="BlobStorageService" />.
    /// </summary>
    public class BlobStorageService
    {
        /// <summary>
        /// Defines the _connectionString.
        /// </summary>
        private readonly string _connectionString;

        /// <summary>
        /// Defines the _containerName.
        /// </summary>
        private readonly string _containerName;

        /// <summary>
        /// Defines the _blobClient.
        /// </summary>
        private readonly CloudBlobClient _blobClient;

        /// <summary>
        /// Defines the _container.
        /// </summary>
        private readonly CloudBlobContainer _container;

        /// <summary>
        /// Initializes a new instance of the <see cref="BlobStorageService"/> class.
        /// </summary>
        /// <param name="connectionString">The connectionString<see cref="string"/>.</param>
        /// <param name="containerName">The containerName<see cref="string"/>.</param>
        public BlobStorageService(string connectionString, string containerName)
        {
            _connectionString = connectionString;
            _containerName = containerName;
            // The client and container are resolved once here and reused by the methods that use
            // the fields; the other methods parse the connection string again on each call.
            _blobClient = CloudStorageAccount.Parse(_connectionString).CreateCloudBlobClient();
            _container = _blobClient.GetContainerReference(_containerName);
        }

        /// <summary>
        /// Gets the ContainerUrl.
        /// </summary>
        public string ContainerUrl => _container.Uri.AbsoluteUri.TrimEnd('/');

        /// <summary>
        /// The CreateContainerAsync.
        /// </summary>
        /// <param name="containerName">The containerName<see cref="string"/>.</param>
        /// <param name="blobType">The blobType<see cref="BlobContainerPublicAccessType"/>.</param>
        /// <returns>The <see cref="Task{bool}"/>.</returns>
        public async Task<bool> CreateContainerAsync(string containerName, BlobContainerPublicAccessType blobType)
        {
            // Permissions are set only when this call created the container, so an existing
            // container keeps its current access level. The containerName argument is not used,
            // and the container comes from the constructor.
            if (await _container.CreateIfNotExistsAsync())
            {
                var permissions = new BlobContainerPermissions
                {
                    PublicAccess = blobType,
                };

                await _container.SetPermissionsAsync(permissions);
            }

            return true;
        }

        /// <summary>
        /// Uploads an image and resizes it as specified by the user.
        /// </summary>
        /// <param name="folderPath">Is where the image has to be placed in Azure Blob storage.</param>
        /// <param name="fileName">Is the name of the file that will be placed to the destination folder.</param>
        /// <param name="fileStream">Will be the stream of the image that will be uploaded.</param>
        /// <param name="ContentType">Defines the ContentType<see cref="string"/>.</param>
        /// <param name="maxWidth">Maximum size to resize width.</param>
        /// <param name="maxHeight">Maximum size to resize height.</param>
        /// <param name="jpegQuality">Image Quality for resize image.</param>
        /// <returns>A fully qualified url address to access this file.</returns>
        public async Task<string> UploadImageAndResizeAsync(string folderPath, string fileName, Stream fileStream, string ContentType, int maxWidth, int maxHeight, int jpegQuality = 100)
        {
            var storageAccount = CloudStorageAccount.Parse(_connectionString);
            var blobClient = storageAccount.CreateCloudBlobClient();
            var container = blobClient.GetContainerReference(_containerName);

            // Public blob-level access is applied only when the container is first created here,
            // so the returned URL is anonymously readable only if that is how the container was
            // first set up.
            if (await container.CreateIfNotExistsAsync())
            {
                var permissions = new BlobContainerPermissions
                {
                    PublicAccess = BlobContainerPublicAccessType.Blob,
                };

                await container.SetPermissionsAsync(permissions);
            }

            var directory = container.GetDirectoryReference(folderPath);
            var blockBlob = directory.GetBlockBlobReference(fileName);

            // get contenttype value
            var contenttype = string.IsNullOrEmpty(ContentType) ? GetImageContentType(fileName) : ContentType;

            // image resize
            fileStream = ResizeImage(fileStream, maxWidth, maxHeight, GetSKEncodeForm(contenttype), new SKSamplingOptions(SKCubicResampler.Mitchell), jpegQuality);

            // set as blobcontenttype
            blockBlob.Properties.ContentType = contenttype;

            // Upload file in blob storage
            await blockBlob.UploadFromStreamAsync(fileStream);

            return blockBlob.Uri.AbsoluteUri;
        }

        /// <summary>
        /// Uploads an Image.
        /// </summary>
        /// <param name="folderPath">Is where the image has to be placed in Azure Blob storage.</param>
        /// <param name="fileName">Is the name of the file that will be placed to the destination folder.</param>
        /// <param name="fileStream">Will be the stream of the image that will be uploaded.</param>
        /// <returns>A fully qualified url address to access this file.</returns>
        public async Task<string> UploadImageAsync(string folderPath, string fileName, Stream fileStream)
        {
            var storageAccount = CloudStorageAccount.Parse(_connectionString);
            var blobClient = storageAccount.CreateCloudBlobClient();
            var container = blobClient.GetContainerReference(_containerName);

            if (await container.CreateIfNotExistsAsync())
            {
                var permissions = new BlobContainerPermissions
                {
                    PublicAccess = BlobContainerPublicAccessType.Blob,
                };

                await container.SetPermissionsAsync(permissions);
            }

            var directory = container.GetDirectoryReference(folderPath);
            var blockBlob = directory.GetBlockBlobReference(fileName);

            // set as blobcontenttype
            blockBlob.Properties.ContentType = GetImageContentType(fileName);

            // Upload file in blob storage
            await blockBlob.UploadFromStreamAsync(fileStream);

            return blockBlob.Uri.AbsoluteUri;
        }

        /// <summary>
        /// Derives an image <c>Content-Type</c> from the file extension.
        /// </summary>
        /// <param name="fileName">The destination file name, possibly with an extension.</param>
        /// <returns>The image <c>Content-Type</c>, or <c>application/octet-stream</c> when unrecognized.</returns>
        private static string GetImageContentType(string fileName)
        {
            // A null name is treated as empty and yields application/octet-stream. Matching is
            // case-insensitive through the lower-casing.
            var extension = Path.GetExtension(fileName ?? string.Empty).ToLowerInvariant();

            return extension switch
            {
                ".jpg" or ".jpeg" => "image/jpeg",
                ".png" => "image/png",
                ".gif" => "image/gif",
                ".bmp" => "image/bmp",
                ".webp" => "image/webp",
                ".svg" => "image/svg+xml",
                _ => "application/octet-stream",
            };
        }

        /// <summary>
        /// Ensures an already uploaded blob carries an image <c>Content-Type</c> matching its extension.
        /// </summary>
        /// <param name="blobUrl">The absolute URL of the blob to repair.</param>
        public async Task EnsureImageContentTypeAsync(string blobUrl)
        {
            // Credentials from this account are applied only to HTTPS URLs on this account's
            // blob endpoint, using the same check as DownloadOwnBlobAsync.
            if (!Uri.TryCreate(blobUrl, UriKind.Absolute, out var uri) ||
                uri.Scheme != Uri.UriSchemeHttps ||
                !string.Equals(uri.Host, _blobClient.BaseUri.Host, StringComparison.OrdinalIgnoreCase))
            {
                return;
            }

            var storageAccount = CloudStorageAccount.Parse(_connectionString);
            var blob = new CloudBlockBlob(uri, storageAccount.Credentials);

            await blob.FetchAttributesAsync();

            var correctType = GetImageContentType(blob.Name);

            // Unknown extensions are left untouched, so this never downgrades an existing specific
            // type to octet-stream. The comparison ignores case.
            if (correctType != "application/octet-stream" &&
                !string.Equals(blob.Properties.ContentType, correctType, StringComparison.OrdinalIgnoreCase))
            {
                blob.Properties.ContentType = correctType;
                await blob.SetPropertiesAsync();
            }
        }

        /// <summary>
        /// Downloads the bytes of a blob in this storage account after validating the blob URL.
        /// </summary>
        /// <remarks>
        /// Only HTTPS URLs whose host matches this service's blob endpoint are accepted, so the
        /// storage account key is never applied to an arbitrary URL supplied by a caller. The download is
        /// bounded so an oversized blob cannot exhaust memory.
        /// </remarks>
        /// <param name="blobUrl">The absolute URL of the blob to download.</param>
        /// <param name="aMaxBytes">The largest blob to download, in bytes.</param>
        /// <returns>The blob content, or <c>null</c> when the URL does not refer to a readable blob.</returns>
        public async Task<byte[]> DownloadOwnBlobAsync(string blobUrl, long aMaxBytes = 10 * 1024 * 1024)
        {
            // The scheme and host check runs before any credentials are attached, so only URLs on
            // this account's blob endpoint ever get the account key. A malformed or relative URL
            // fails TryCreate and also returns null.
            if (!Uri.TryCreate(blobUrl, UriKind.Absolute, out var uri) ||
                uri.Scheme != Uri.UriSchemeHttps ||
                !string.Equals(uri.Host, _blobClient.BaseUri.Host, StringComparison.OrdinalIgnoreCase))
            {
                return null;
            }

            try
            {
                var lBlob = new CloudBlockBlob(uri, CloudStorageAccount.Parse(_connectionString).Credentials);

                // Length is only populated after the attributes are fetched.
                await lBlob.FetchAttributesAsync();

                // Zero-length blobs are rejected along with oversized ones, so an empty blob and a
                // missing blob both come back as null. The cap is compared as long before
                // allocating the array, and the default of 10 * 1024 * 1024 is 10,485,760 bytes.
                if (lBlob.Properties.Length <= 0 || lBlob.Properties.Length > aMaxBytes)
                {
                    return null;
                }

                var lBytes = new byte[lBlob.Properties.Length];

                // The buffer is sized from the fetched length; if the blob grows between the fetch
                // and the download, the library can throw, and that StorageException is turned
                // into null below.
                await lBlob.DownloadToByteArrayAsync(lBytes, 0);

                return lBytes;
            }
            catch (StorageException)
            {
                return null;
            }
        }

        /// <summary>
        /// Uploads a video to the specified folder path in the blob storage.
        /// </summary>
        /// <param name="folderPath">The folder path where the video will be uploaded.</param>
        /// <param name="fileName">The name of the video file.</param>
        /// <param name="fileStream">The stream of the video file to be uploaded.</param>
        /// <returns>The absolute URI of the uploaded video blob.</returns>
        public async Task<string> UploadVideoAsync(string folderPath, string fileName, Stream fileStream)
        {
            var storageAccount = CloudStorageAccount.Parse(_connectionString);
            var blobClient = storageAccount.CreateCloudBlobClient();
            var container = blobClient.GetContainerReference(_containerName);

            if (await container.CreateIfNotExistsAsync())
            {
                var permissions = new BlobContainerPermissions
                {
                    PublicAccess = BlobContainerPublicAccessType.Blob,
                };

                await container.SetPermissionsAsync(permissions);
            }

            var directory = container.GetDirectoryReference(folderPath);
            var blockBlob = directory.GetBlockBlobReference(fileName);

            // Upload file in blob storage
            await blockBlob.UploadFromStreamAsync(fileStream);

            return blockBlob.Uri.AbsoluteUri;
        }

        public async Task<string> UploadFileAsync(string folderPath, string fileName, string contentType, byte[] fileByte, bool noCache = true)
        {
            // initialize objects
            var storageAccount = CloudStorageAccount.Parse(_connectionString);
            var blobClient = storageAccount.CreateCloudBlobClient();
            var container = blobClient.GetContainerReference(_containerName);

            // if there is not the container, you need to create and set permission for blob.
            if (await container.CreateIfNotExistsAsync())
            {
                var permissions = new BlobContainerPermissions
                {
                    PublicAccess = BlobContainerPublicAccessType.Blob,
                };

                await container.SetPermissionsAsync(permissions);
            }

            // get folder and create blob object
            var directory = container.GetDirectoryReference(folderPath);
            var blockBlob = directory.GetBlockBlobReference(fileName);

            blockBlob.Properties.ContentType = contentType;

            if (noCache)
            {
                // By default the blob is marked not to be cached, so clients re-fetch it whenever
                // it is overwritten under the same name.
                blockBlob.Properties.CacheControl = "no-cache, no-store, must-revalidate";
            }

            // upload file stream
            using (var stream = new MemoryStream(fileByte))
            {
                await blockBlob.UploadFromStreamAsync(stream);
            }

            return blockBlob.Uri.AbsoluteUri;
        }

        /// <summary>
        /// Stages one block of a resumable upload. Called once per chunk as the client sends it,
        /// so memory stays bounded by the chunk size rather than the whole file.
        /// </summary>
        /// <param name="folderPath">Is where the file is collected in Azure Blob storage.</param>
        /// <param name="fileName">Is the name of the file being assembled.</param>
        /// <param name="blockId">Identifies this block within the assembled blob. All blocks must use ids of equal length.</param>
        /// <param name="blockBytes">The bytes of this chunk.</param>
        public async Task StageBlockAsync(string folderPath, string fileName, string blockId, byte[] blockBytes)
        {
            var blockBlob = await GetBlockBlobAsync(folderPath, fileName);

            using var lStream = new MemoryStream(blockBytes);
            // Staged blocks stay uncommitted and invisible until PutBlockListAsync; block ids
            // within one blob must all be the same length.
            await blockBlob.PutBlockAsync(blockId, lStream, null);
        }

        /// <summary>
        /// Assembles the staged blocks into the final blob in the order given and sets its content type.
        /// Azure reads the full content from block storage, so the whole file is never held in memory.
        /// </summary>
        /// <param name="folderPath">Is where the file is collected in Azure Blob storage.</param>
        /// <param name="fileName">Is the name of the file being assembled.</param>
        /// <param name="blockIds">The staged block ids in the order they compose the final blob.</param>
        /// <param name="contentType">Is the content type to record on the assembled blob.</param>
        /// <returns>The absolute url of the assembled blob.</returns>
        public async Task<string> CommitBlocksAsync(string folderPath, string fileName, IEnumerable<string> blockIds, string contentType)
        {
            var lBlob = await GetBlockBlobAsync(folderPath, fileName);

            lBlob.Properties.ContentType = string.IsNullOrEmpty(contentType) ? "application/octet-stream" : contentType;

            // Only the listed ids are committed, in list order. The ContentType set above is sent
            // along with the commit.
            await lBlob.PutBlockListAsync(blockIds);

            return lBlob.Uri.AbsoluteUri;
        }

        /// <summary>
        /// Gets the block blob for a folder and file name, creating and granting access to the
        /// container when it does not exist yet.
        /// </summary>
        /// <param name="folderPath">Is the folder the file lives in.</param>
        /// <param name="fileName">Is the file name.</param>
        /// <returns>A reference to the block blob.</returns>
        private async Task<CloudBlockBlob> GetBlockBlobAsync(string folderPath, string fileName)
        {
            var storageAccount = CloudStorageAccount.Parse(_connectionString);
            var blobClient = storageAccount.CreateCloudBlobClient();
            var container = blobClient.GetContainerReference(_containerName);

            if (await container.CreateIfNotExistsAsync())
            {
                await container.SetPermissionsAsync(new BlobContainerPermissions
                {
                    PublicAccess = BlobContainerPublicAccessType.Blob,
                });
            }

            return container.GetDirectoryReference(folderPath).GetBlockBlobReference(fileName);
        }

        public async Task<Stream> GetFileAsync(string folderPath, string fileName)
        {
            // Initialize objects
            var storageAccount = CloudStorageAccount.Parse(_connectionString);
            var blobClient = storageAccount.CreateCloudBlobClient();
            var container = blobClient.GetContainerReference(_containerName);

            // Check if container exists
            if (!await container.ExistsAsync())
            {
                throw new FileNotFoundException($"Container '{_containerName}' not found.");
            }

            // Get folder and blob object
            var directory = container.GetDirectoryReference(folderPath);
            var blockBlob = directory.GetBlockBlobReference(fileName);

            // Check if blob exists
            if (!await blockBlob.ExistsAsync())
            {
                throw new FileNotFoundException($"File '{fileName}' not found in folder '{folderPath}'.");
            }

            // Download blob as stream
            var memoryStream = new MemoryStream();
            await blockBlob.DownloadToStreamAsync(memoryStream);

            // Reset stream position to the beginning
            memoryStream.Position = 0;

            return memoryStream;
        }

        public async Task<List<string>> ListDirectoriesAsync()
        {
            var storageAccount = CloudStorageAccount.Parse(_connectionString);
            var blobClient = storageAccount.CreateCloudBlobClient();
            var container = blobClient.GetContainerReference(_containerName);

            var directories = new List<string>();
            BlobContinuationToken token = null;

            do
            {
                // This overload lists one level with the default delimiter, so only top-level
                // virtual folders appear. It does not create the container.
                BlobResultSegment resultSegment = await container.ListBlobsSegmentedAsync(token);
                token = resultSegment.ContinuationToken;

                foreach (var blobItem in resultSegment.Results)
                {
                    if (blobItem is CloudBlobDirectory directory)
                    {
                        // AbsolutePath includes the container name and ends with a slash, for
                        // example "/container/folder/".
                        directories.Add(directory.Uri.AbsolutePath);
                    }
                }
            }
            while (token != null);

            return directories;
        }

        /// <summary>
        /// The ListBlobFoldersAsync.
        /// </summary>
        /// <param name="prefix">The prefix<see cref="string"/>.</param>
        /// <returns>The <see cref="Task{List{string}}"/>.</returns>
        public async Task<List<string>> ListBlobFoldersAsync(string prefix = null)
        {
            var folders = new List<string>();

            await ListBlobFoldersAsyncRecursive(prefix, folders);

            return folders;
        }

        /// <summary>
        /// The ListBlobFoldersAsyncRecursive.
        /// </summary>
        /// <param name="prefix">The prefix<see cref="string"/>.</param>
        /// <param name="folders">The folders<see cref="List{string}"/>.</param>
        /// <returns>The <see cref="Task"/>.</returns>
        private async Task ListBlobFoldersAsyncRecursive(string prefix, List<string> folders)
        {
            BlobContinuationToken token = null;

            do
            {
                var resultSegment = await _container.ListBlobsSegmentedAsync(prefix, true, BlobListingDetails.None, null, token, null, null);
                token = resultSegment.ContinuationToken;

                foreach (var blobItem in resultSegment.Results)
                {
                    var blobUri = blobItem.Uri.AbsolutePath.Substring(_container.Uri.AbsolutePath.Length);

                    // Extract the folder path after the prefix
                    var containerIndex = blobUri.IndexOf(prefix ?? string.Empty, StringComparison.OrdinalIgnoreCase);
                    if (containerIndex < 0)
                    {
                        continue;
                    }

                    // Only the first non-empty path segment after the prefix is kept, so nested
                    // files collapse into their top-level folder. A blob sitting exactly at the
                    // prefix yields null, and that null can be added to the list once.
                    var folderPath = blobUri.Substring(containerIndex + (prefix?.Length ?? 0)).Split('/').FirstOrDefault(f => !string.IsNullOrEmpty(f));

                    if (!folders.Contains(folderPath))
                    {
                        folders.Add(folderPath);
                    }
                }
            }
            while (token != null);
        }

        /// <summary>
        /// The GetContainerFoldersAsync.
        /// </summary>
        /// <returns>The <see cref="Task{List{string}}"/>.</returns>
        public async Task<List<string>> GetContainerFoldersAsync()
        {
            var folders = new List<string>();
            await ListBlobFoldersAsyncRecursiveAllFolder(string.Empty, folders);
            return folders;
        }

        /// <summary>
        /// The ListBlobFoldersAsyncRecursiveAllFolder.
        /// </summary>
        /// <param name="prefix">The prefix<see cref="string"/>.</param>
        /// <param name="folders">The folders<see cref="List{string}"/>.</param>
        /// <returns>The <see cref="Task"/>.</returns>
        private async Task ListBlobFoldersAsyncRecursiveAllFolder(string prefix, List<string> folders)
        {
            BlobContinuationToken token = null;

            do
            {
                // A page size of 100 only limits each round trip; the continuation token loop
                // still walks the whole container.
                var resultSegment = await _container.ListBlobsSegmentedAsync(prefix, true, BlobListingDetails.None, 100, token, null, null);
                token = resultSegment.ContinuationToken;

                foreach (var blobItem in resultSegment.Results)
                {
                    if (blobItem is Microsoft.WindowsAzure.Storage.Blob.CloudBlobDirectory directory)
                    {
                        // Leading and trailing slashes are trimmed so directory entries compare
                        // equal to the folder paths derived from blob paths.
                        var folderPath = directory.Uri.AbsolutePath.TrimStart('/').TrimEnd('/');

                        if (!folders.Contains(folderPath))
                        {
                            folders.Add(folderPath);
                        }
                    }
                    else
                    {
                        var filePath = blobItem.Uri.AbsolutePath.TrimStart('/');
                        // A flat listing yields only blobs, never directories, so the folder comes
                        // from the path up to the last slash. A blob at the container root has
                        // only the container name before its last slash, so that name is added as
                        // a folder.
                        var folder = filePath.Substring(0, filePath.LastIndexOf('/'));

                        if (!folders.Contains(folder))
                        {
                            folders.Add(folder);
                        }
                    }
                }
            }
            while (token != null);
        }

        /// <summary>
        /// The ListBlobsAsync.
        /// </summary>
        /// <param name="folderName">The folderName<see cref="string"/>.</param>
        /// <returns>The <see cref="Task{List{string}}"/>.</returns>
        public async Task<List<string>> ListBlobsAsync(string folderName)
        {
            var blobs = new List<string>();
            BlobContinuationToken token = null;

            do
            {
                var resultSegment = await _container.ListBlobsSegmentedAsync(folderName, true, BlobListingDetails.None, null, token, null, null);
                token = resultSegment.ContinuationToken;

                foreach (var blobItem in resultSegment.Results)
                {
                    if (blobItem is CloudBlockBlob blockBlob)
                    {
                        // Only block blobs are returned, as URL paths that include the container
                        // name.
                        blobs.Add(blockBlob.Uri.AbsolutePath);
                    }
                }
            }
            while (token != null);

            return blobs;
        }

        /// <summary>
        /// The ListFileByFoldersAsync.
        /// </summary>
        /// <param name="prefix">The prefix<see cref="string"/>.</param>
        /// <returns>A Task.</returns>
        public async Task<List<BlobFileInfo>> ListFileByFoldersAsync(string prefix = null)
        {
            var files = new List<BlobFileInfo>();

            await GetFilesByFolderNameAsync(prefix, files);

            return files;
        }

        /// <summary>
        /// The GetFilesByFolderNameAsync.
        /// </summary>
        /// <param name="prefix">The prefix<see cref="string"/>.</param>
        /// <param name="files">The files<see cref="List{BlobFileInfo}"/>.</param>
        /// <returns>The <see cref="Task"/>.</returns>
        public async Task GetFilesByFolderNameAsync(string prefix, List<BlobFileInfo> files)
        {
            BlobContinuationToken token = null;
            var storageAccount = CloudStorageAccount.Parse(_connectionString);
            var blobClient = storageAccount.CreateCloudBlobClient();
            var container = blobClient.GetContainerReference(_containerName);

            if (await container.CreateIfNotExistsAsync())
            {
                var permissions = new BlobContainerPermissions
                {
                    PublicAccess = BlobContainerPublicAccessType.Blob,
                };

                await container.SetPermissionsAsync(permissions);
            }

            // Handle "images", "videos", "documents" folders without adding additional "/"
            var prefixWithSlash = prefix is not ("images" or "videos" or "documents") && prefix != null ? prefix + "/" : null;

            do
            {
                var resultSegment = await container.ListBlobsSegmentedAsync(
                   prefixWithSlash,
                   true,
                   BlobListingDetails.Metadata, // Include metadata
                   500,
                   token,
                   null,
                   null);

                token = resultSegment.ContinuationToken;

                foreach (var blobItem in resultSegment.Results.OfType<CloudBlockBlob>())
                {
                    var fileInfo = new BlobFileInfo
                    {
                        FileUrl = blobItem.Uri.AbsoluteUri,
                        FolderName = blobItem.Parent?.Prefix ?? string.Empty,
                        Date = blobItem.Properties.Created?.DateTime ?? blobItem.Properties.LastModified?.UtcDateTime ?? DateTime.MinValue,
                        FileName = Path.GetFileName(blobItem.Name),
                        Bytes = blobItem.Properties.Length,
                    };

                    // Files above 1 MB show in MB and the rest in KB, both with two decimals. For
                    // example, 1,572,864 bytes becomes "1.50 MB" and 524,288 bytes becomes "512.00
                    // KB".
                    fileInfo.FileSize = (blobItem.Properties.Length / 1024D / 1024D) > 1
                        ? string.Format("{0:F2} MB", (blobItem.Properties.Length / 1024D / 1024D))
                        : string.Format("{0:F2} KB", (blobItem.Properties.Length / 1024D));

                    var extension = Path.GetExtension(fileInfo.FileName)?.ToLowerInvariant();
                    fileInfo.FileType = extension switch
                    {
                        ".jpg" or ".png" or ".gif" or ".bmp" or ".svg" or ".ico" or ".jpeg" => "Image",
                        ".mp4" or ".mov" or ".avi" => "Video",
                        ".pdf" or ".doc" or ".docx" => "Document",
                        _ => "Unknown",
                    };

                    // A null prefix keeps every file. A category prefix keeps only files whose
                    // extension maps to that category, and any other prefix keeps everything
                    // listed under that folder.
                    if (prefix == null ||
                        ((prefix != "images" || fileInfo.FileType == "Image") &&
                         (prefix != "videos" || fileInfo.FileType == "Video") &&
                         (prefix != "documents" || fileInfo.FileType == "Document")))
                    {
                        files.Add(fileInfo);
                    }
                }
            }
            while (token != null);
        }

        /// <summary>
        /// Renames a blob by copying it to a new name and deleting the original.
        /// </summary>
        /// <param name="oldBlobName">The old blob name.</param>
        /// <param name="newBlobName">The new blob name.</param>
        /// <returns>The absolute URI of the renamed blob, or null on failure.</returns>
        public async Task<string> RenameBlobAsync(string oldBlobName, string newBlobName)
        {
            if (string.IsNullOrWhiteSpace(oldBlobName) || string.IsNullOrWhiteSpace(newBlobName))
            {
                return null;
            }

            // Renaming to the same name makes no copy; the URL is returned only when the blob
            // exists, so the result matches the normal path.
            if (oldBlobName == newBlobName)
            {
                var same = _container.GetBlockBlobReference(oldBlobName);
                return await same.ExistsAsync() ? same.Uri.AbsoluteUri : null;
            }

            var sourceBlob = _container.GetBlockBlobReference(oldBlobName);
            var destBlob = _container.GetBlockBlobReference(newBlobName);

            if (!await sourceBlob.ExistsAsync())
            {
                return null;
            }

            // An existing destination makes the rename fail instead of overwriting that blob.
            if (await destBlob.ExistsAsync())
            {
                return null;
            }

            // Server-side copy is asynchronous, so the loop polls every 100 ms until the copy is
            // no longer pending. The source is deleted only after the copy reports success, so a
            // failed copy leaves the original in place.
            await destBlob.StartCopyAsync(sourceBlob);

            while (true)
            {
                await destBlob.FetchAttributesAsync();

                // A null CopyState also ends the loop; the check below then treats it as success,
                // because it only rejects a state that is present and not Success.
                if (destBlob.CopyState == null || destBlob.CopyState.Status != CopyStatus.Pending)
                {
                    break;
                }

                await Task.Delay(100);
            }

            if (destBlob.CopyState != null && destBlob.CopyState.Status != CopyStatus.Success)
            {
                return null;
            }

            await sourceBlob.DeleteAsync();

            return destBlob.Uri.AbsoluteUri;
        }

        /// <summary>
        /// Uploads a private (non-public) blob. When the container does not exist yet it is
        /// created with non-public access.
        /// </summary>
        /// <param name="aBlobName">The full blob path within the container.</param>
        /// <param name="aContentType">The content type to record on the blob.</param>
        /// <param name="aBytes">The blob content.</param>
        public async Task UploadPrivateAsync(string aBlobName, string aContentType, byte[] aBytes)
        {
            // Off is applied only if this call creates the container. When the container already
            // exists, for example after a public upload created it, its access level is left as
            // is, and only the no-store cache header is added.
            if (await _container.CreateIfNotExistsAsync())
            {
                await _container.SetPermissionsAsync(new BlobContainerPermissions
                {
                    PublicAccess = BlobContainerPublicAccessType.Off,
                });
            }

            var lBlob = _container.GetBlockBlobReference(aBlobName);

            lBlob.Properties.ContentType = aContentType;

            // Keep the blob out of shared caches.
            lBlob.Properties.CacheControl = "private, no-store";

            using var lStream = new MemoryStream(aBytes);

            await lBlob.UploadFromStreamAsync(lStream);
        }

        /// <summary>
        /// Downloads a private blob, or returns null when it does not exist.
        /// </summary>
        /// <param name="aBlobName">The full blob path within the container.</param>
        /// <returns>The blob content, or null when absent.</returns>
        public async Task<byte[]> DownloadPrivateAsync(string aBlobName)
        {
            var lBlob = _container.GetBlockBlobReference(aBlobName);

            if (!await lBlob.ExistsAsync())
            {
                return null;
            }

            // The full content is buffered twice, in the stream and in the returned array, so this
            // suits small blobs.
            using var lStream = new MemoryStream();

            await lBlob.DownloadToStreamAsync(lStream);

            return lStream.ToArray();
        }

        /// <summary>
        /// Stages one block of a resumable private upload. The blocks are committed into the
        /// file once every block has arrived.
        /// </summary>
        /// <param name="aBlobName">The full target blob name.</param>
        /// <param name="aBlockId">Identifies this block within the assembled blob.</param>
        /// <param name="aBytes">The bytes of this chunk.</param>
        public async Task StagePrivateBlockAsync(string aBlobName, string aBlockId, byte[] aBytes)
        {
            if (await _container.CreateIfNotExistsAsync())
            {
                await _container.SetPermissionsAsync(new BlobContainerPermissions
                {
                    PublicAccess = BlobContainerPublicAccessType.Off,
                });
            }

            var lBlob = _container.GetBlockBlobReference(aBlobName);

            using var lStream = new MemoryStream(aBytes);

            await lBlob.PutBlockAsync(aBlockId, lStream, null);
        }

        /// <summary>
        /// Commits previously staged blocks into the final private blob and returns its total
        /// length. Blocks are committed in the order given.
        /// </summary>
        /// <param name="aBlobName">The full target blob name.</param>
        /// <param name="aBlockIds">The staged block ids in file order.</param>
        /// <param name="aContentType">The content type to record on the assembled blob.</param>
        /// <returns>The total number of bytes the assembled blob contains.</returns>
        public async Task<long> CommitPrivateBlocksAsync(string aBlobName, IEnumerable<string> aBlockIds, string aContentType)
        {
            var lBlob = _container.GetBlockBlobReference(aBlobName);

            // An empty or null content type falls back to application/octet-stream, matching the
            // public commit path.
            lBlob.Properties.ContentType = string.IsNullOrEmpty(aContentType) ? "application/octet-stream" : aContentType;
            lBlob.Properties.CacheControl = "private, no-store";

            await lBlob.PutBlockListAsync(aBlockIds);
            // PutBlockListAsync does not fill in Length locally, so attributes are fetched again
            // to report the assembled size.
            await lBlob.FetchAttributesAsync();

            return lBlob.Properties.Length;
        }

        /// <summary>
        /// Opens a private blob for streaming download, so a large file is never held in memory.
        /// Returns null when the blob does not exist.
        /// </summary>
        /// <param name="aBlobName">The full blob path within the container.</param>
        /// <returns>A readable stream over the blob content, or null when absent.</returns>
        public async Task<Stream> OpenPrivateReadAsync(string aBlobName)
        {
            var lBlob = _container.GetBlockBlobReference(aBlobName);

            if (!await lBlob.ExistsAsync())
            {
                return null;
            }

            // The stream fetches ranges on demand, so a large blob is not loaded into memory at
            // once; the caller must dispose it.
            return await lBlob.OpenReadAsync();
        }

        /// <summary>
        /// Downloads the first bytes of a private blob without pulling the rest of it.
        /// Returns null when the blob does not exist.
        /// </summary>
        /// <param name="aBlobName">The full blob path within the container.</param>
        /// <param name="aLength">The number of leading bytes to download.</param>
        /// <returns>The leading bytes of the blob, or null when absent.</returns>
        public async Task<byte[]> ReadPrivateHeadAsync(string aBlobName, int aLength)
        {
            var lBlob = _container.GetBlockBlobReference(aBlobName);

            if (!await lBlob.ExistsAsync())
            {
                return null;
            }

            // aLength must be positive; a negative value throws here when the array is allocated.
            var lBuffer = new byte[aLength];
            // Reading past the end of a shorter blob returns fewer bytes, so the buffer is trimmed
            // to the count actually read. For example, asking for 512 bytes of a 100-byte blob
            // returns 100 bytes.
            var lRead = await lBlob.DownloadRangeToByteArrayAsync(lBuffer, 0, 0, aLength);

            return lRead == aLength ? lBuffer : lBuffer.Take(lRead).ToArray();
        }

        /// <summary>
        /// Deletes a blob by name.
        /// </summary>
        /// <param name="blobName">The full blob path within the container.</param>
        /// <returns>True if the blob existed and was deleted; otherwise false.</returns>
        public async Task<bool> DeleteBlob(string blobName)
        {
            // This reference works for any blob type, unlike the block-blob-only deletes
            // elsewhere.
            var blob = _container.GetBlobReference(blobName);

            if (await blob.ExistsAsync())
            {
                await blob.DeleteAsync();
                return true;
            }

            return false;
        }

        /// <summary>
        /// The DeleteBlobAsync.
        /// </summary>
        /// <param name="containerName">The containerName<see cref="string"/>.</param>
        /// <param name="blobName">The blobName<see cref="string"/>.</param>
        /// <returns>The <see cref="Task{bool}"/>.</returns>
        public async Task<bool> DeleteBlobAsync(string containerName, string blobName)
        {
            var storageAccount = CloudStorageAccount.Parse(_connectionString);
            var blobClient = storageAccount.CreateCloudBlobClient();
            var container = blobClient.GetContainerReference(containerName);

            var blockBlob = container.GetBlockBlobReference(blobName);

            // This uses the containerName argument instead of the service's own container.
            if (await blockBlob.DeleteIfExistsAsync())
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// The GetFileCountsAndSizesAsync.
        /// </summary>
        /// <param name="prefix">The prefix<see cref="string"/>.</param>
        /// <returns>The <see cref="FileCountAndSize"/>.</returns>
        public async Task<FileCountAndSize> GetFileCountsAndSizesAsync(string prefix = null)
        {
            var fileCountAndSize = new FileCountAndSize();
            BlobContinuationToken token = null;

            do
            {
                // A slash is appended so the prefix matches exactly one folder. Here, unlike the
                // file listing, "images" and similar names are treated as ordinary folders.
                var resultSegment = await _container.ListBlobsSegmentedAsync(prefix != null ? prefix + "/" : null, true, BlobListingDetails.None, null, token, null, null);
                token = resultSegment.ContinuationToken;

                foreach (var blobItem in resultSegment.Results)
                {
                    if (blobItem is CloudBlockBlob blockBlob)
                    {
                        // FetchAttributesAsync makes one request per blob, so the cost grows with
                        // the file count. The listing already carries Length, so this fetch
                        // refreshes it rather than supplying it.
                        await blockBlob.FetchAttributesAsync();
                        // Extensions are lower-cased so ".JPG" and ".jpg" count the same. The
                        // category table is the same as in GetFilesByFolderNameAsync, so a change
                        // to one should also be made in the other.
                        var extension = Path.GetExtension(blockBlob.Name).ToLower();
                        switch (extension)
                        {
                            case ".jpg":
                            case ".png":
                            case ".gif":
                            case ".bmp":
                            case ".svg":
                            case ".ico":
                            case ".jpeg":
                                fileCountAndSize.ImageCount++;
                                fileCountAndSize.ImageSize += blockBlob.Properties.Length;
                                break;
                            case ".mp4":
                            case ".mov":
                            case ".avi":
                                fileCountAndSize.VideoCount++;
                                fileCountAndSize.VideoSize += blockBlob.Properties.Length;
                                break;
                            case ".pdf":
                            case ".doc":
                            case ".docx":
                                fileCountAndSize.DocumentCount++;
                                fileCountAndSize.DocumentSize += blockBlob.Properties.Length;
                                break;
                            default:
                                fileCountAndSize.OtherCount++;
                                fileCountAndSize.OtherSize += blockBlob.Properties.Length;
                                break;
                        }
                    }
                }
            }
            while (token != null);

            fileCountAndSize.AllImageSize = FormatFileSize(fileCountAndSize.ImageSize);
            fileCountAndSize.AllVideoSize = FormatFileSize(fileCountAndSize.VideoSize);
            fileCountAndSize.AllDocumentSize = FormatFileSize(fileCountAndSize.DocumentSize);
            fileCountAndSize.AllOtherSize = FormatFileSize(fileCountAndSize.OtherSize);

            // Calculate Overall Total
            fileCountAndSize.AllFileCount = fileCountAndSize.ImageCount + fileCountAndSize.VideoCount + fileCountAndSize.DocumentCount + fileCountAndSize.OtherCount;
            fileCountAndSize.AllFileSize = FormatFileSize(fileCountAndSize.ImageSize + fileCountAndSize.VideoSize + fileCountAndSize.DocumentSize + fileCountAndSize.OtherSize);

            return fileCountAndSize;
        }

        /// <summary>
        /// Formats a byte size into a human-readable string (e.g., KB, MB, GB).
        /// </summary>
        /// <param name="fileSize">File size in bytes.</param>
        /// <returns>Formatted file size as a string.</returns>
        private string FormatFileSize(long fileSize)
        {
            string[] sizes = { "bytes", "KB", "MB", "GB", "TB" };
            int order = 0;
            double size = fileSize;

            // Each step divides by 1024 and stops at TB, so larger totals show as thousands of TB.
            // For example, 1,536 gives "1.50 KB" and 0 gives "0.00 bytes".
            while (size >= 1024 && order < sizes.Length - 1)
            {
                order++;
                size /= 1024;
            }

            return $"{size:F2} {sizes[order]}";
        }

        /// <summary>
        ///  Takes a mimeType and returns a <see cref="SKEncodedImageFormat"/>
        /// </summary>
        /// <param name="contentType">Content type of a file, typically taken from
        /// <see cref="Microsoft.AspNetCore.Http.IFormFile"/> class</param>
        public static SKEncodedImageFormat GetSKEncodeForm(string contentType)
        {
            if (string.IsNullOrEmpty(contentType))
            {
                // Every type other than PNG, including GIF and WebP, maps to JPEG, so resized
                // images of those types are stored as JPEG bytes.
                return SKEncodedImageFormat.Jpeg;
            }

            if (contentType.ToLower() == "image/png")
            {
                return SKEncodedImageFormat.Png;
            }

            return SKEncodedImageFormat.Jpeg;
        }

        #region Private methods

        /// <summary>
        /// Method for resizing the image as requested before uploading it.
        /// Takes a stream, resize as requested and returns the resized stream without modifing input stream.
        /// </summary>
        /// <param name="imageStream">The imageStream<see cref="Stream"/>.</param>
        /// <param name="maxWidth">The maxWidth<see cref="int"/>.</param>
        /// <param name="maxHeight">The maxHeight<see cref="int"/>.</param>
        /// <param name="encoding">The encoding<see cref="SKEncodedImageFormat"/>.</param>
        /// <param name="quality">The quality<see cref="SKSamplingOptions"/>.</param>
        /// <param name="jpegQuality">The jpegQuality<see cref="int"/>.</param>
        /// <returns>The <see cref="Stream"/>.</returns>
        private Stream ResizeImage(
            Stream imageStream,
            int maxWidth,
            int maxHeight,
            SKEncodedImageFormat encoding = SKEncodedImageFormat.Jpeg,
            SKSamplingOptions? quality = null,
            int jpegQuality = 100)
        {
            // Read from the first byte
            imageStream.Position = 0;

            // FromEncodedData returns null for bytes it cannot decode, so unreadable or non-image
            // input fails here with UnsupportedImageException before anything is uploaded.
            using (var image = SKImage.FromEncodedData(imageStream) ?? throw new UnsupportedImageException(null))
            {
                using (var bitmap = SKBitmap.FromImage(image))
                {
                    // Resize only if either of the boundaries toggle otherwise return same stream
                    if (bitmap.Height > maxHeight || bitmap.Width > maxWidth)
                    {
                        // Get current aspect ratio
                        var height = Convert.ToDouble(bitmap.Height);
                        var width = Convert.ToDouble(bitmap.Width);
                        // The names are swapped relative to their use: this value is the scale
                        // that fits the width bound and the next is the scale that fits the height
                        // bound. Taking the smaller one keeps the aspect ratio and satisfies both
                        // bounds, e.g. 4000x3000 into 1920x1080 gives min(0.48, 0.36) = 0.36, so
                        // 1440x1080.
                        var heightRatio = maxWidth / width;
                        var widthRatio = maxHeight / height;

                        // Get the new ratio
                        var ratio = heightRatio < widthRatio ? heightRatio : widthRatio;

                        // Set the new rectangle boundaries
                        var newHeight = Convert.ToInt32(height * ratio);
                        // Convert.ToInt32 rounds to nearest with ties to even, so a side can land
                        // one pixel above or below the exact scaled value.
                        var newWidth = Convert.ToInt32(width * ratio);

                        // Resize image
                        using (var resizedbitmap = bitmap.Resize(new SKImageInfo(newWidth, newHeight), quality ?? new SKSamplingOptions(SKCubicResampler.Mitchell)))
                        {
                            // and save it to byte array
                            using (SKImage img = SKImage.FromBitmap(resizedbitmap))
                            {
                                // The quality argument only matters for lossy formats such as
                                // JPEG; for PNG the encoder is lossless and ignores it.
                                using (SKData p = img.Encode(encoding, jpegQuality))
                                {
                                    // Create a new stream with the bytes
                                    imageStream = new MemoryStream(p.ToArray());
                                }
                            }
                        }
                    }

                    // Reset stream position so works with consumer
                    imageStream.Position = 0;

                    // Return new stream
                    return imageStream;
                }
            }
        }

        #endregion
    }
}
