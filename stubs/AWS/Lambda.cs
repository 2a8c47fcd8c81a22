// Stand-in for the AWS Mobile SDK for Unity (Amazon.Lambda and Amazon.Lambda.Model): functions run in-process by handlers the host or a test registers.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using Amazon.Lambda.Model;
using Amazon.Runtime;
using UnityEngine;

namespace Amazon.Lambda
{
    public class AmazonLambdaClient
    {
        /// Host setting: the functions that exist, by name: JSON payload in, JSON payload out. Any other name is not found.
        public static readonly Dictionary<string, Func<string, string>> Functions = new Dictionary<string, Func<string, string>>();
        readonly RegionEndpoint region;

        /// <summary>
        /// Credentials are ignored here, unlike the SDK client, which signs each call with them.
        /// </summary>
        public AmazonLambdaClient(AWSCredentials credentials, RegionEndpoint region) { this.region = region ?? RegionEndpoint.USEast1; }

        /// Runs the function on the next frame and answers with its payload (202 and no payload for an Event invocation).
        public void InvokeAsync(InvokeRequest request, AmazonServiceCallback<InvokeRequest, InvokeResponse> callback)
        {
            LocalAws.Later(() =>
            {
                InvokeResponse response = null;
                Exception error = null;
                Func<string, string> function;
                lock (Functions) Functions.TryGetValue(request.FunctionName ?? "", out function);
                Debug.Log("AWS Lambda: invoke " + request.FunctionName + (function == null ? " (no such function)" : ""));
                if (LocalAws.Offline) error = new AmazonServiceException("Network unreachable: the Lambda service cannot be reached.", HttpStatusCode.ServiceUnavailable);
                else if (function == null) error = new ResourceNotFoundException("Function not found: arn:aws:lambda:" + region.SystemName + ":000000000000:function:" + request.FunctionName);
                else
                {
                    string output, functionError = null;
                    try { output = function(request.Payload ?? "{}"); }
                    catch (Exception e)
                    {
                        functionError = "Unhandled";
                        output = Newtonsoft.Json.JsonConvert.SerializeObject(new { errorMessage = e.Message, errorType = e.GetType().Name });
                    }
                    // DryRun runs the function and answers 200 here, whereas Lambda only validates
                    // the call and answers 204. An Event call also runs before answering, so
                    // FunctionError can be set, which Lambda's queued invocation never returns.
                    bool async = request.InvocationType == InvocationType.Event;
                    response = new InvokeResponse
                    {
                        StatusCode = async ? 202 : 200, FunctionError = functionError,
                        Payload = new MemoryStream(async ? new byte[0] : Encoding.UTF8.GetBytes(output ?? "null"))
                    };
                }
                callback?.Invoke(new AmazonServiceResult<InvokeRequest, InvokeResponse>(request, response, error));
            });
        }
    }
}

namespace Amazon.Lambda.Model
{
    public enum InvocationType { RequestResponse, Event, DryRun }

    public class InvokeRequest : AmazonWebServiceRequest
    {
        public string FunctionName { get; set; }
        public string Payload { get; set; }
        public InvocationType InvocationType { get; set; } = InvocationType.RequestResponse;
    }

    public class InvokeResponse : AmazonWebServiceResponse
    {
        public int StatusCode { get; set; }
        public string FunctionError { get; set; }
        public MemoryStream Payload { get; set; }
    }

    public class ResourceNotFoundException : AmazonServiceException
    {
        public ResourceNotFoundException(string message) : base(message, HttpStatusCode.NotFound) { }
    }
}
