// Stand-in for the AWS Mobile SDK for Unity (Amazon.Runtime): credentials, service errors and the callback shapes.
using System;
using System.Net;

namespace Amazon.Runtime
{
    /// <summary>
    /// Memberless here, unlike the SDK's class with its abstract GetCredentials.
    /// </summary>
    public abstract class AWSCredentials { }

    public class AmazonServiceException : Exception
    {
        public AmazonServiceException(string message) : base(message) { }
        public AmazonServiceException(string message, HttpStatusCode statusCode) : base(message) { StatusCode = statusCode; }
        public HttpStatusCode StatusCode { get; private set; } = HttpStatusCode.BadRequest;
    }

    public abstract class AmazonWebServiceRequest { }

    /// <summary>
    /// Empty here; the SDK response also carries HttpStatusCode, ContentLength and
    /// ResponseMetadata.
    /// </summary>
    public abstract class AmazonWebServiceResponse
    {
    }

    public class AmazonServiceResult<TRequest, TResponse> where TRequest : AmazonWebServiceRequest where TResponse : AmazonWebServiceResponse
    {
        internal AmazonServiceResult(TRequest request, TResponse response, Exception exception) { Request = request; Response = response; Exception = exception; }
        public TRequest Request { get; private set; }
        public TResponse Response { get; private set; }
        public Exception Exception { get; private set; }
    }

    public delegate void AmazonServiceCallback<TRequest, TResponse>(AmazonServiceResult<TRequest, TResponse> responseObject)
        where TRequest : AmazonWebServiceRequest where TResponse : AmazonWebServiceResponse;
}
