/*
 * Merges the resource list fetched for a bundle with the records saved in settings and the files
 * already on storage, then writes the result into the bundle and back into settings. When a saved
 * record exists, a newer remote version makes the record's data the entry and keeps the remote
 * data as its Update. A newer icon version deletes the local file and record, and a file of
 * matching size that verifies sets Offset and Size to the file size. When no record exists, a file
 * already on storage is used only if its size fits, it verifies, and its stored description
 * version equals the remote version.
 */
namespace BRITEVEX.Shared.Machines.Logic
{
using System;
using System.Collections.Generic;
using global::RemoteResources;
using XLog;

public class RemoteResourceBundleInitializer : IRemoteResourceBundleInitializer<int, RemoteResource>
{
	private static readonly Logger Log = LogManager.Default.GetLogger( "TaskRepeater" );

	private readonly IRemoteResourceProvider<int, RemoteResource> _remoteResourceProvider;
	private readonly IRemoteResourceStorage<ResourceFileDescription> _storage;
	private readonly IRemoteResourceSettings<int, RemoteResource> _settings;
	private readonly IRemoteResourceVerifier _remoteResourceVerifier;
	private readonly IVersionComparer<RemoteResource> _versionComparer;


	public RemoteResourceBundleInitializer(
			IRemoteResourceProvider<int, RemoteResource> remoteResourceProvider,
			IRemoteResourceStorage<ResourceFileDescription> storage,
			IRemoteResourceSettings<int, RemoteResource> settings,
			IRemoteResourceVerifier remoteResourceVerifier,
			IVersionComparer<RemoteResource> versionComparer )
	{
		_remoteResourceProvider = remoteResourceProvider;
		_storage = storage;
		_settings = settings;
		_remoteResourceVerifier = remoteResourceVerifier;
		_versionComparer = versionComparer;
	}


	public void InitializeBundle( RemoteResourceBundle<int, RemoteResource> bundle )
	{
		Log.Info( string.Format( @"Get remote resources with bundle ID {0}", bundle.Id ) );

		// These instances are the ones saved at the end, so every change made to them below is
		// what gets stored.
		var remoteResources = _remoteResourceProvider.GetRemoteResources( bundle.Id );
		var downloadedResources = _settings.Get( bundle.Id );
		foreach ( var newResource in remoteResources )
		{
			var existResource = downloadedResources.Find( p => p.BundleId.Equals( newResource.BundleId ) && p.FileName == newResource.FileName );
			if ( existResource != null )
			{
				if ( _versionComparer.Compare( newResource, existResource ) != -1 ) // remote >= local
				{
					if ( existResource.IsDownloaded )
					{
						// Takes the record's version from the stored description before comparing
						// again; a missing description gives null, which VersionComparer reads as
						// 0.0.0.0.
						existResource.ResourceVersion = _storage.GetResourceDescription( existResource.FileName )?.Version;

						if ( _versionComparer.Compare( newResource, existResource ) == 1 ) // remote > local
						{
							// After this, newResource holds the saved record's fields, so later
							// size checks use the local size.
							UpdateResource( existResource, newResource );
						}

						var localResourceVersion = _storage.GetResourceDescription( existResource.FileName );
						if ( localResourceVersion != null )
						{
							if ( localResourceVersion.IconVersion != null )
							{
								// remote might have icon, and icon version > local
								if ( VersionComparer.Compare( newResource.IconVersion, localResourceVersion.IconVersion ) == 1 )
								{
									// Deletes the file and saved record; Offset on both objects is
									// reset to 0.
									ForceUpdateResource( existResource );
									newResource.Offset = 0;
								}
							}
						}

						var fileSize = _storage.GetFileSize( newResource.FileName );
						// Accepts, for example, a 500-byte file when the remote Size is 500, or
						// when the remote Size is 0 and the record's Size is 500.
						if ( fileSize > 0 &&
						     ( fileSize == newResource.Size ||
						       ( newResource.Size == 0 && fileSize == existResource.Size ) ) )
						{
							if ( _remoteResourceVerifier.Verify( existResource, false ) )
							{
								newResource.Offset = fileSize;
								newResource.Size = fileSize;
							}
						}
					}
					else if ( _versionComparer.Compare( newResource, existResource ) == 1 )
					{
						if ( System.Diagnostics.Debugger.IsAttached )
						{
							System.Diagnostics.Debugger.Break();
						}
					}
				}

				// Matched entries never reach the file-adoption path below.
				continue;
			}


			var savedFileSize = _storage.GetFileSize( newResource.FileName );
			if ( savedFileSize > 0 )
			{
				// A remote Size of 0 accepts any saved file size.
				if ( savedFileSize == newResource.Size || newResource.Size == 0 )
				{
					if ( _remoteResourceVerifier.Verify( newResource, false ) ) // File is fully downloaded
					{
						var localResourceVersion = _storage.GetResourceDescription( newResource.FileName );
						var newResourceVersion = localResourceVersion?.Version;
						var comparisonResult = _versionComparer.CompareVersions( newResource.ResourceVersion, newResourceVersion );

						if ( comparisonResult == 0  )
						{
							if ( _remoteResourceVerifier.Verify( newResource, true ) ) // file and description versions are actual
							{
								newResource.Offset = savedFileSize;
								newResource.Size = savedFileSize;
							}
						}
					}
				}
			}
		}

		// The list is cleared and refilled in place, so holders of bundle.Resources see the new
		// contents.
		bundle.Resources.Clear();
		bundle.Resources.AddRange( remoteResources );
		_settings.Set( bundle.Id, remoteResources );
	}


	protected void ForceUpdateResource( RemoteResource existResource )
	{
		_storage.DeleteFile( existResource.FileName );
		_settings.Delete( existResource );
		existResource.Offset = 0;
	}

	/// <summary>
	/// Clones first because CopyTo overwrites newResource with the record's fields; the clone keeps
	/// the remote data as Update.
	/// </summary>
	protected void UpdateResource( RemoteResource existResource, RemoteResource newResource )
	{
		var tmp = newResource.Clone();
		existResource.CopyTo( newResource );
		newResource.Update = tmp;
	}

	protected virtual void OnSameVersionDifferentSizeCollision( RemoteResourceBundle<int, RemoteResource> bundle, RemoteResource existResource, RemoteResource newResource )
	{
		Log.Warn( string.Format( @"Resource {0} in bundle (Id = {1}) has same version but invalid size. Version = {2}. Old Size = {3}. New Size = {4}", existResource.FileName, bundle.Id, existResource.ResourceVersion, existResource.Size, newResource.Size ) );
	}
}
}
