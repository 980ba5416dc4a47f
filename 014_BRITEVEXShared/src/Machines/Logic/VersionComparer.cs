namespace BRITEVEX.Shared.Machines.Logic
{
using System;
using global::RemoteResources;


public class VersionComparer : IVersionComparer<RemoteResource>, IVersionComparer
{
	public int Compare( RemoteResource resourceA, RemoteResource resourceB )
	{
		var strA = resourceA.ResourceVersion;
		var strB = resourceB.ResourceVersion;
		return Compare( strA, strB );
	}

	public int CompareVersions( string versionA, string versionB )
	{
		return Compare( versionA, versionB );
	}

	public static int Compare( string versionA, string versionB )
	{
		if ( !Version.TryParse( versionA, out Version verA ) )
		{
			verA = new Version( 0, 0, 0, 0 );
		}

		if ( !Version.TryParse( versionB, out Version verB ) )
		{
			verB = new Version( 0, 0, 0, 0 );
		}

		return Compare(verA, verB);
	}

	public static int Compare( Version a, Version b )
	{
		a = new Version(
				a.Major == -1 ? 0 : a.Major, a.Minor == -1 ? 0 : a.Minor, a.Build == -1 ? 0 : a.Build, a.Revision == -1 ? 0 : a.Revision );
		b = new Version(
				b.Major == -1 ? 0 : b.Major, b.Minor == -1 ? 0 : b.Minor, b.Build == -1 ? 0 : b.Build, b.Revision == -1 ? 0 : b.Revision );
		var ver = a.CompareTo( b );
		return ver;
	}
}
}
