/*
 * Json.NET contract resolver that limits SceneNode to the properties whose JSON names begin with a
 * given prefix and leaves other types unchanged. It also lets any property with a setter be
 * written during deserialization.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Communicator.Core;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace Communicator.Listener
{
    public class DynamicContractResolver : DefaultContractResolver
    {
        private readonly string _startingWith = "is";

        public DynamicContractResolver(string startingWith)
        {
            _startingWith = startingWith;
        }

        protected override IList<JsonProperty> CreateProperties(System.Type type, MemberSerialization memberSerialization)
        {
            // StartsWith here is case-sensitive, so with the prefix "is" a property named
            // "isVisible" is kept while "IsVisible" and "name" are dropped.
            return typeof(SceneNode) == type
                ? base.CreateProperties(type, memberSerialization)
                    .Where(p => p.PropertyName.StartsWith(_startingWith)).ToList()
                : base.CreateProperties(type, memberSerialization);
        }

        protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
        {
            var property = base.CreateProperty(member, memberSerialization);
            // SetMethod also covers non-public setters, so a private setter still makes the
            // property writable, and |= keeps any writability the base already granted.
            property.Writable |= (member as PropertyInfo)?.SetMethod != null;
            return property;
        }
    }
}
