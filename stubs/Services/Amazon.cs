// Stand-in for the legacy AWS Mobile SDK for Unity (callback API): namespaces Amazon, Amazon.Util,
// Amazon.Runtime, Amazon.CognitoIdentity, Amazon.S3 and Amazon.S3.Model, only as far as
// src/ImageHandler.cs calls them.
//
// The S3 client keeps objects as files: <folder>/<bucket>/<key>, where <folder> is the environment
// variable S3_FOLDER if set, otherwise "s3" beside the player's data folder
// (Application.persistentDataPath). Put, get and delete act on those files for real and call the
// callback synchronously before returning; the real SDK calls back on Unity's main thread, so an
// exception thrown by a callback is logged (Debug.LogError) and does not reach the caller, as in
// Unity. Cognito credentials, regions and UnityInitializer take what they get and keep nothing;
// AWSConfigs only stores it.

using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using Amazon.Runtime;
using Amazon.S3.Model;
using UnityEngine;

namespace Amazon
{
    public sealed class RegionEndpoint
    {
        private RegionEndpoint()
        {
        }

        public static RegionEndpoint GetBySystemName(string systemName)
        {
            // The system name is ignored, and each call returns a new blank endpoint, whereas the
            // SDK returns the endpoint that belongs to the given name.
            return new RegionEndpoint();
        }
    }

    public static class AWSConfigs
    {
        public enum HttpClientOption
        {
            UnityWebRequest
        }

        private static readonly Amazon.Util.LoggingConfig loggingConfig = new Amazon.Util.LoggingConfig();

        public static Amazon.Util.LoggingConfig LoggingConfig
        {
            get { return loggingConfig; }
        }

        public static HttpClientOption HttpClient { get; set; }

        public static bool CorrectForClockSkew { get; set; }
    }

    [Flags]
    public enum LoggingOptions
    {
        None = 0,
        UnityLogger = 1
    }

    public enum ResponseLoggingOption
    {
        Never,
        Always
    }

    public class UnityInitializer : MonoBehaviour
    {
        // The real one hooks the SDK's main-thread dispatcher to the game object; here callbacks
        // run synchronously, so there is nothing to attach.
        public static void AttachToGameObject(GameObject gameObject)
        {
        }
    }
}

namespace Amazon.Util
{
    public class LoggingConfig
    {
        public LoggingOptions LogTo { get; set; }

        public ResponseLoggingOption LogResponses { get; set; }

        public bool LogMetrics { get; set; }
    }
}

namespace Amazon.Runtime
{
    public abstract class AWSCredentials
    {
    }

    public class AsyncOptions
    {
    }

    public abstract class AmazonWebServiceRequest
    {
    }

    public class AmazonWebServiceResponse
    {
        public HttpStatusCode HttpStatusCode { get; set; }
    }

    public delegate void AmazonServiceCallback<TRequest, TResponse>(AmazonServiceResult<TRequest, TResponse> responseObject)
        where TRequest : AmazonWebServiceRequest
        where TResponse : AmazonWebServiceResponse;

    public class AmazonServiceResult<TRequest, TResponse>
        where TRequest : AmazonWebServiceRequest
        where TResponse : AmazonWebServiceResponse
    {
        internal AmazonServiceResult(TRequest request, TResponse response, Exception exception)
        {
            Request = request;
            Response = response;
            Exception = exception;
        }

        public TRequest Request { get; private set; }

        public TResponse Response { get; private set; }

        public Exception Exception { get; private set; }
    }
}

namespace Amazon.CognitoIdentity
{
    public class CognitoAWSCredentials : AWSCredentials
    {
        public CognitoAWSCredentials(string identityPoolId, RegionEndpoint region)
        {
        }
    }
}

namespace Amazon.S3
{
    public sealed class S3CannedACL
    {
        public static readonly S3CannedACL Private = new S3CannedACL();

        private S3CannedACL()
        {
        }
    }

    public interface IAmazonS3
    {
        void PutObjectAsync(PutObjectRequest request,
            AmazonServiceCallback<PutObjectRequest, PutObjectResponse> callback, AsyncOptions options = null);

        void GetObjectAsync(string bucketName, string key,
            AmazonServiceCallback<GetObjectRequest, GetObjectResponse> callback, AsyncOptions options = null);

        void DeleteObjectsAsync(DeleteObjectsRequest request,
            AmazonServiceCallback<DeleteObjectsRequest, DeleteObjectsResponse> callback, AsyncOptions options = null);
    }

    public class AmazonS3Client : IAmazonS3
    {
        /// <summary>
        /// Credentials and region are dropped unread, so the client works on local files whatever
        /// identity pool or region it is given, whereas the real client signs each request with the
        /// credentials and sends it to that region.
        /// </summary>
        public AmazonS3Client(AWSCredentials credentials, RegionEndpoint region)
        {
        }

        public void PutObjectAsync(PutObjectRequest request,
            AmazonServiceCallback<PutObjectRequest, PutObjectResponse> callback, AsyncOptions options = null)
        {
            PutObjectResponse response = null;
            Exception error = null;
            try
            {
                // request.CannedACL is never read, so the object is written as a plain file with
                // no access setting, whereas S3 stores the canned ACL with the object.
                string path = ObjectPath(request.BucketName, request.Key);
                byte[] data = ReadBody(request);
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                File.WriteAllBytes(path, data);
                response = new PutObjectResponse { HttpStatusCode = HttpStatusCode.OK };
            }
            catch (Exception e)
            {
                error = e;
            }
            Answer(callback, new AmazonServiceResult<PutObjectRequest, PutObjectResponse>(request, response, error));
        }

        public void GetObjectAsync(string bucketName, string key,
            AmazonServiceCallback<GetObjectRequest, GetObjectResponse> callback, AsyncOptions options = null)
        {
            var request = new GetObjectRequest { BucketName = bucketName, Key = key };
            GetObjectResponse response = null;
            Exception error = null;
            try
            {
                string path = ObjectPath(bucketName, key);
                if (!File.Exists(path))
                {
                    // As S3 answers 404 NoSuchKey: an exception and no response.
                    throw new FileNotFoundException(
                        "NoSuchKey (404): the specified key does not exist: " + bucketName + "/" + key, path);
                }
                response = new GetObjectResponse
                {
                    HttpStatusCode = HttpStatusCode.OK,
                    ResponseStream = new MemoryStream(File.ReadAllBytes(path), false)
                };
            }
            catch (Exception e)
            {
                error = e;
            }
            Answer(callback, new AmazonServiceResult<GetObjectRequest, GetObjectResponse>(request, response, error));
        }

        public void DeleteObjectsAsync(DeleteObjectsRequest request,
            AmazonServiceCallback<DeleteObjectsRequest, DeleteObjectsResponse> callback, AsyncOptions options = null)
        {
            DeleteObjectsResponse response = null;
            Exception error = null;
            try
            {
                var deleted = new List<DeletedObject>();
                foreach (KeyVersion keyVersion in request.Objects)
                {
                    // Deleting a key that is not there succeeds, as in S3.
                    string path = ObjectPath(request.BucketName, keyVersion.Key);
                    if (File.Exists(path))
                    {
                        // A file that can't be deleted throws out of the loop. The callback then
                        // gets an exception and no response, although the keys before it are
                        // already gone, whereas S3 answers the batch as a whole and reports failed
                        // keys among its per-key errors.
                        File.Delete(path);
                    }
                    deleted.Add(new DeletedObject { Key = keyVersion.Key });
                }
                response = new DeleteObjectsResponse { HttpStatusCode = HttpStatusCode.OK, DeletedObjects = deleted };
            }
            catch (Exception e)
            {
                error = e;
            }
            Answer(callback, new AmazonServiceResult<DeleteObjectsRequest, DeleteObjectsResponse>(request, response, error));
        }

        private static void Answer<TRequest, TResponse>(AmazonServiceCallback<TRequest, TResponse> callback,
            AmazonServiceResult<TRequest, TResponse> result)
            where TRequest : AmazonWebServiceRequest
            where TResponse : AmazonWebServiceResponse
        {
            if (callback == null)
            {
                return;
            }
            try
            {
                callback(result);
            }
            catch (Exception e)
            {
                Debug.LogError("Exception in an S3 callback: " + e);
            }
        }

        private static byte[] ReadBody(PutObjectRequest request)
        {
            // The SDK closes the request's stream once it is sent.
            using (Stream input = request.InputStream)
            using (var buffer = new MemoryStream())
            {
                input.CopyTo(buffer);
                return buffer.ToArray();
            }
        }

        /// <summary>
        /// The file that holds bucket/key. An empty bucket name (the scene's value is not in the
        /// tree) keeps objects directly in the S3 folder.
        /// </summary>
        private static string ObjectPath(string bucketName, string key)
        {
            if (string.IsNullOrEmpty(key))
            {
                throw new ArgumentException("The object key is empty.");
            }
            return Path.Combine(Root(), bucketName ?? string.Empty, key);
        }

        private static string Root()
        {
            string folder = Environment.GetEnvironmentVariable("S3_FOLDER");
            if (!string.IsNullOrEmpty(folder))
            {
                return folder;
            }
            string data = Path.TrimEndingDirectorySeparator(Path.GetFullPath(Application.persistentDataPath));
            return Path.Combine(Path.GetDirectoryName(data), "s3");
        }
    }
}

namespace Amazon.S3.Model
{
    public class PutObjectRequest : AmazonWebServiceRequest
    {
        public string BucketName { get; set; }

        public string Key { get; set; }

        public Stream InputStream { get; set; }

        public Amazon.S3.S3CannedACL CannedACL { get; set; }
    }

    public class PutObjectResponse : AmazonWebServiceResponse
    {
    }

    public class GetObjectRequest : AmazonWebServiceRequest
    {
        public string BucketName { get; set; }

        public string Key { get; set; }
    }

    public class GetObjectResponse : AmazonWebServiceResponse
    {
        public Stream ResponseStream { get; set; }
    }

    public class KeyVersion
    {
        public string Key { get; set; }
    }

    public class DeleteObjectsRequest : AmazonWebServiceRequest
    {
        public string BucketName { get; set; }

        public List<KeyVersion> Objects { get; set; }
    }

    public class DeletedObject
    {
        public string Key { get; set; }
    }

    public class DeleteObjectsResponse : AmazonWebServiceResponse
    {
        public List<DeletedObject> DeletedObjects { get; set; }
    }
}
