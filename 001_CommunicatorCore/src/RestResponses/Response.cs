/*
 * REST-side reply types: a base with a code and a message, subclasses that add user info,
 * properties, a node or a hierarchy, and an extension method that tests for success.
 */
using System;
using System.Collections.Generic;

namespace Communicator.Core.RestResponses
{
    public class Response
    {
        public Response()
        {}

        public Response(int code, string message)
        {
            Result = code;
            Message = message;
        }

        public string Message { get; set; }

        public int Result { get; set; }
    }

    public class UserRestResponse : Response
    {
        public UserInfo UserInfo { get; set; }
    }

    public class ElementPropertiesRestResponse : Response 
    {
        public Dictionary<string, object> Properties { get; set; }
    }

    public class ElementRestResponse : Response
    {
        public SceneNode Node { get; set; }
    }

    public class HierarchyRestResponse : Response
    {
        public SceneNode Root { get; set; }

        public Injection[] Injections { get; set; }
    }

    /// <summary>
    /// This is a separate type from Responses.Injection despite having the same shape, so a value
    /// of one cannot be assigned to the other.
    /// </summary>
    public class Injection
    {
        public Guid Id { get; set; }

        public string Title { get; set; }
    }

    public static class ResponseExtention
    {
        public static bool IsOk(this Response response)
        {
            // Zero means success; a Response built without arguments has Result 0 and passes.
            return response.Result == 0;
        }
    }
}
