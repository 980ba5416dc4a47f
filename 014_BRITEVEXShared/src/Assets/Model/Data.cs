/*
 * Data shapes for the assets catalog and for per-package download records. Assets holds groups and
 * packages. A group refers to packages through Ref, and each package lists versions with a size,
 * checksum text and a version string. RemoteAssetsPackage is the record that the initializer,
 * updater and request command read and save through settings. Its Offset and Size show how much of
 * the file is present.
 */
using System;
using RemoteResources;

namespace BRITEVEX.Shared.Assets.Model
{
#pragma warning disable 169, 649
    public class Assets
    {
        public string Version;
        public Group[] Groups;
        public Package[] Packages;

        public override string ToString()
        {
            return string.Format("Version: {0}", Version);
        }
    }

    public class Group
    {
        public string Id;
        public PackageReference[] Packages;

        public override string ToString()
        {
            return string.Format("Id: {0}", Id);
        }
    }

    public class Package
    {
        public string Id;
        public PackageFlags Flags;
        public PackageVersion[] Versions;

        public override string ToString()
        {
            return string.Format("Id: {0}", Id);
        }
    }

    public class PackageVersion
    {
        /// <summary>
        /// Compared exactly against the file length when a stored package is checked.
        /// </summary>
        public int Size;
        public string Crc32;
        public string Version;

        public override string ToString()
        {
            return string.Format("Size: {0}, Crc32: {1}, Version: {2}", Size, Crc32, Version);
        }
    }

    public class PackageReference
    {
        public string Ref;

        public override string ToString()
        {
            return string.Format("Id: {0}", Ref);
        }
    }

    public class RemoteAssetsPackage : RemoteResource<string>, ICanClone<RemoteAssetsPackage>
    {
        public string Version;
        public PackageFlags Flags;

        /// <summary>
        /// A shallow copy: reference-typed fields are shared with the original.
        /// </summary>
        public RemoteAssetsPackage Clone()
        {
            return (RemoteAssetsPackage) MemberwiseClone();
        }

        /// <summary>
        /// Copies every field except Flags, so other keeps its own Flags.
        /// </summary>
        public void CopyTo(RemoteAssetsPackage other)
        {
            other.Url = Url;
            other.BundleId = BundleId;
            other.FileName = FileName;
            other.Offset = Offset;
            other.Size = Size;
            other.Version = Version;
        }
    }
}
