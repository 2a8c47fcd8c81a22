// Stand-in for the AWS Mobile SDK for Unity (Amazon.CognitoSync and Amazon.CognitoSync.Model): the sync client's settings and errors.
using System.Net;
using Amazon.Runtime;

namespace Amazon.CognitoSync
{
    public class AmazonCognitoSyncConfig
    {
        public RegionEndpoint RegionEndpoint { get; set; }
    }
}

namespace Amazon.CognitoSync.Model
{
    /// The sync service refuses an identity it cannot authenticate (for example a login with an invalid token).
    public class NotAuthorizedException : AmazonServiceException
    {
        public NotAuthorizedException(string message) : base(message, HttpStatusCode.BadRequest) { }
    }
}
