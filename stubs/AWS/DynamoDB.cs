// Stand-in for the AWS Mobile SDK for Unity (Amazon.DynamoDBv2 and Amazon.DynamoDBv2.Model): tables kept as JSON files in the data folder's "cloud".
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Amazon.DynamoDBv2.Model;
using Amazon.Runtime;
using UnityEngine;

namespace Amazon.DynamoDBv2
{
    public class AmazonDynamoDBClient
    {
        /// <summary>
        /// Credentials and region are ignored here, unlike the SDK client.
        /// </summary>
        public AmazonDynamoDBClient(AWSCredentials credentials, RegionEndpoint region) { }

        /// Deletes the item with that key on the next frame; deleting an item that is not there succeeds, as in DynamoDB.
        public void DeleteItemAsync(DeleteItemRequest request, AmazonServiceCallback<DeleteItemRequest, DeleteItemResponse> callback)
        {
            LocalAws.Later(() =>
            {
                Exception error = null;
                DeleteItemResponse response = null;
                if (LocalAws.Offline) error = new AmazonServiceException("Network unreachable: DynamoDB cannot be reached.", HttpStatusCode.ServiceUnavailable);
                else if (string.IsNullOrEmpty(request.TableName) || request.Key == null || request.Key.Count == 0) error = new AmazonServiceException("One or more parameter values were invalid: the table name and key are required.");
                else
                {
                    string file = LocalAws.PathOf("cloud", "dynamodb", request.TableName + ".json");
                    var items = LocalAws.Read<List<Dictionary<string, AttributeValue>>>(file);
                    // Every item matching all the given attributes is removed, possibly several;
                    // DynamoDB takes exactly the table's primary key and deletes at most one item.
                    int removed = items.RemoveAll(item => request.Key.All(k => item.TryGetValue(k.Key, out AttributeValue v) && v.Same(k.Value)));
                    if (removed > 0) LocalAws.Write(file, items);
                    Debug.Log("AWS DynamoDB: delete from " + request.TableName + " (" + removed + " item(s))");
                    response = new DeleteItemResponse();
                }
                callback?.Invoke(new AmazonServiceResult<DeleteItemRequest, DeleteItemResponse>(request, response, error));
            });
        }
    }
}

namespace Amazon.DynamoDBv2.Model
{
    public class AttributeValue
    {
        public AttributeValue() { }
        public AttributeValue(string s) { S = s; }
        public string S { get; set; }
        public string N { get; set; }
        internal bool Same(AttributeValue other) { return other != null && S == other.S && N == other.N; }
    }

    public class DeleteItemRequest : AmazonWebServiceRequest
    {
        public string TableName { get; set; }
        public Dictionary<string, AttributeValue> Key { get; set; } = new Dictionary<string, AttributeValue>();
    }

    public class DeleteItemResponse : AmazonWebServiceResponse { }
}
