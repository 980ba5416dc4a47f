/*
 * Describes one downloadable resource. On top of the base class's location fields it adds version
 * strings, a type, a hash, a critical flag and links to Update and ForceUpdate entries. Clone
 * makes a shallow copy, and CopyTo writes every listed field into an existing instance.
 */
using RemoteResources;

namespace BRITEVEX.Shared.Machines.Logic
{
    public class RemoteResource : RemoteResource<int>, ICanClone<RemoteResource>
    {
        public string ResourceVersion { get; set; }

        public string IconVersion { get; set; }

        public RemoteResourceType RemoteResourceType { get; set; }
        public string Hash { get; set; }
        public bool IsCritical { get; set; }
        public RemoteResource Update { get; set; }
        public RemoteResource ForceUpdate { get; set; }

        /// <summary>
        /// MemberwiseClone is shallow, so the clone shares the same Update and ForceUpdate
        /// instances rather than copies of them.
        /// </summary>
        public RemoteResource Clone()
        {
            return (RemoteResource)MemberwiseClone();
        }

        public void CopyTo(RemoteResource other)
        {
            other.Url = Url;
            other.BundleId = BundleId;
            other.FileName = FileName;
            other.Offset = Offset;
            other.Size = Size;
            other.ResourceVersion = ResourceVersion;
            other.RemoteResourceType = RemoteResourceType;
            other.IconVersion = IconVersion;
            other.Hash = Hash;
            other.IsCritical = IsCritical;
            other.Update = Update;
            other.ForceUpdate = ForceUpdate;
        }
    }
}
