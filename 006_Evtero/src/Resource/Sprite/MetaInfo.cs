/*
 * Holds the texture name read from the required "image" JSON member.
 */
using Evtero.Json;

namespace Evtero.Resource.Sprite
{
    public struct MetaInfo
    {
        [JsonMember("image", IsRequired = true)]
        public string TextureName;
    }
}
