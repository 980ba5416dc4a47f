/*
 * Checks a downloaded asset package on disk against the version entry the provider holds for it. A
 * binary package is checked by reading its package header with a fixed file id, and a zip package
 * by testing the archive. When thorough is set, a CRC-32 of the whole file is also compared with
 * the hex CRC from the assets map. Unsupported resources, unknown versions and failed checks yield
 * false, while a null resource throws.
 */
namespace BRITEVEX.Shared.Assets.Logic
{
    using System;

    using Core.Utils;

    using Evtero.Resource.Package;
    using Evtero.Utils;
    using Evtero.Zip;

    using global::RemoteResources;

    using BRITEVEX.Shared.Assets.Model;

    using XLog;

    public class RemoteAssetsPackageVerifier : IRemoteResourceVerifier
    {
        private static readonly Logger Log = LogManager.Default.GetLogger("RemoteAssetsPackageVerifier");

        /// <summary>
        /// Read buffer size for CRC-32 calculation, 4 KiB.
        /// </summary>
        private const int BufferSize = 4 * 1024;
        /// <summary>
        /// Identifier passed to PackageFile.CheckFile when checking binary packages.
        /// </summary>
        private const uint PackageFileId = 1630754387u;
        private readonly RemoteAssetsProvider _provider;
        private readonly IRemoteResourceStorage _storage;

        public RemoteAssetsPackageVerifier(IRemoteResourceStorage storage, RemoteAssetsProvider provider)
        {
            _provider = provider;
            _storage = storage;
        }


        public bool Verify<TBundleId>(IDownloadable<TBundleId> resource, bool thorough)
        {
            // Only RemoteAssetsPackage is supported. A null resource also fails this cast, so the
            // null case is told apart inside.
            var package = resource as RemoteAssetsPackage;
            if (package == null)
            {
                if (resource == null)
                {
                    Log.Fatal("Resource is null");
                    throw new ArgumentNullException("resource");
                }

                Log.Error($"Not supported resource [{resource.BundleId}] type [{resource.GetType()}]");
                return false;
            }

            // The package's recorded Version must still appear in the provider's version list, and
            // that entry supplies the expected CRC.
            var version = _provider.GetVersion(package.BundleId, package.Version);
            if (version == null)
            {
                Log.Warn($"Incompatible Package[{package.BundleId}] version[{package.Version}]");
                return false;
            }

            var fileName = package.FileName;
            bool valid;
            using (StopwatchHelper.Profile($"Verifying {fileName} zip. Thorough is {thorough}"))
            {
                // The map stores the CRC as hex text, so "1A2B" parses to 6699; text that is not
                // hex throws FormatException here.
                var expectedCrc32 = Convert.ToUInt32(version.Crc32, 16);
                if ((package.Flags & PackageFlags.Binary) == PackageFlags.Binary)
                {
                    using (var stream = _storage.OpenRead(fileName))
                    {
                        // A non-zero result means the header check passed. Without thorough, the
                        // check stops here.
                        var isValid = PackageFile.CheckFile(stream, PackageFileId, false) != 0;
                        if (isValid && thorough)
                        {
                            // CheckFile may have moved the stream position, so the stream is
                            // rewound to hash the file from its first byte.
                            stream.Position = 0;
                            valid = stream.CalculateCrc32(BufferSize) == expectedCrc32;
                        }
                        else
                        {
                            valid = isValid;
                        }
                    }
                }
                else
                {
                    // On the zip path, unlike the binary branch, each check opens the file on its
                    // own and catches its own exceptions, returning false.
                    var isValid = VerifyZip(fileName);
                    if (isValid && thorough)
                    {
                        valid = VerifyCrc32(fileName, expectedCrc32);
                    }
                    else
                    {
                        valid = isValid;
                    }
                }
            }

            return valid;
        }

        private bool VerifyZip(string fileName)
        {
            var valid = false;
            try
            {
                using (var stream = _storage.OpenRead(fileName))
                {
                    using (var zipArchive = new ZipArchive<FullZipStrategy>(stream, true, false))
                    {
                        // TestArchive reads the archive structure. Open errors or corrupt data end
                        // in the catch below and leave valid false.
                        valid = zipArchive.TestArchive();
                    }
                }
            }
            catch (Exception e)
            {
                Log.Error($"Failed to validate zip for remote resource [{fileName}]", e);
            }

            if (!valid)
            {
                Log.Info($"Zip validation failed for remote resource [{fileName}]");
            }

            return valid;
        }

        private bool VerifyCrc32(string fileName, uint expected)
        {
            var valid = false;
            try
            {
                using (var stream = _storage.OpenRead(fileName))
                {
                    valid = expected == stream.CalculateCrc32(BufferSize);
                }
            }
            catch (Exception e)
            {
                Log.Error($"Failed to calculate crc32 remote resource [{fileName}]", e);
            }

            if (!valid)
            {
                Log.Info($"Crc32 validation failed for remote resource [{fileName}]");
            }

            return valid;
        }
    }
}
