/*
 * Describes one remote call: which communicator parses its reply, the method name, where request
 * data goes, the HTTP verb, an optional timeout, and whether an empty payload is acceptable.
 * Instances are immutable; WithTimeout and WithExpectNullData return copies. The public
 * constructors default to WebForms placement and POST, and reject GET with any placement other
 * than QueryString.
 */
using System;
using Core.Http;
using BRITEVEX.Shared.API.Infra.Communicators;

namespace BRITEVEX.Shared.API.Infra
{
    public class RpcAddress
    {
        public readonly ServerCommunicator ServerCommunicator;
        public readonly string RpcMethod;
        public readonly RequestPlacement RequestPlacement;
        public readonly HttpMethod HttpMethod;
        /// <summary>
        /// UseTimeout and Timeout are set only by the timeout constructor; otherwise UseTimeout is
        /// false and the HTTP client's own timeout applies.
        /// </summary>
        public readonly bool UseTimeout;
        public readonly TimeSpan Timeout;
        /// <summary>
        /// When true, ApiRequestManager accepts a successful reply whose Data is null.
        /// </summary>
        public readonly bool ExpectNullData;

        /// <summary>
        /// The placement defaults to the form body.
        /// </summary>
        public RpcAddress(ServerCommunicator serverCommunicator, string rpcMethod)
            : this(serverCommunicator, rpcMethod, RequestPlacement.WebForms)
        {
        }

        public RpcAddress(ServerCommunicator serverCommunicator, string rpcMethod, RequestPlacement requestPlacement)
            : this(serverCommunicator, rpcMethod, requestPlacement, HttpMethod.Post)
        {
        }

        public RpcAddress(ServerCommunicator serverCommunicator, string rpcMethod, RequestPlacement requestPlacement, HttpMethod httpMethod)
        {
            ServerCommunicator = serverCommunicator;
            RpcMethod = rpcMethod;
            RequestPlacement = requestPlacement;
            HttpMethod = httpMethod;

            // Runs after the fields are assigned, and every constructor chain passes through here,
            // the private ones included.
            if (httpMethod == HttpMethod.Get && requestPlacement != RequestPlacement.QueryString)
            {
                throw new NotSupportedException("Use only QueryString request placement with GET method");
            }
        }

        private RpcAddress(ServerCommunicator serverCommunicator, string rpcMethod, RequestPlacement requestPlacement, HttpMethod httpMethod, bool expectNullData)
            : this(serverCommunicator, rpcMethod, requestPlacement, httpMethod)
        {
            ExpectNullData = expectNullData;
        }

        private RpcAddress(ServerCommunicator serverCommunicator, string rpcMethod, RequestPlacement requestPlacement, HttpMethod httpMethod, bool expectNullData , TimeSpan timeout)
            : this(serverCommunicator, rpcMethod, requestPlacement, httpMethod, expectNullData)
        {
            UseTimeout = true;
            Timeout = timeout;
        }

        public override string ToString()
        {
            return string.Format("{1} @ {0}", ServerCommunicator, RpcMethod);
        }

        public RpcAddress WithTimeout(TimeSpan timeout)
        {
            // Keeps ExpectNullData, so the two With calls can be chained in either order.
            return new RpcAddress(ServerCommunicator, RpcMethod, RequestPlacement, HttpMethod, ExpectNullData, timeout);
        }

        public RpcAddress WithExpectNullData()
        {
            // Keeps any timeout already set. For example, WithTimeout of 5 seconds followed by
            // WithExpectNullData still sends with the 5-second timeout.
            return !UseTimeout ?
                new RpcAddress(ServerCommunicator, RpcMethod, RequestPlacement, HttpMethod, expectNullData: true) :
                new RpcAddress(ServerCommunicator, RpcMethod, RequestPlacement, HttpMethod, expectNullData: true, timeout: Timeout);
        }
    }
}
