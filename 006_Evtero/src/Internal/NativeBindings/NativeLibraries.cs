using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Evtero.Internal.NativeBindings
{
	/// <summary>
	/// The bindings name the Android libraries. Where a name does not load, the system library of
	/// the same API is tried: Debian's zlib1g, libfreetype6 and libvorbisfile3.
	/// </summary>
	internal static class NativeLibraries
	{
		private static readonly Dictionary<string, string[]> SystemNames = new Dictionary<string, string[]>
		{
			{ "libzlib.so", new[] { "libz.so.1", "z" } },
			{ "libfreetype.so", new[] { "libfreetype.so.6" } },
			{ "libvorbisfile.so", new[] { "libvorbisfile.so.3" } },
		};

		[ModuleInitializer]
		internal static void Initialize()
		{
			NativeLibrary.SetDllImportResolver(typeof(NativeLibraries).Assembly, Resolve);
		}

		private static IntPtr Resolve(string name, Assembly assembly, DllImportSearchPath? searchPath)
		{
			IntPtr handle;
			if (NativeLibrary.TryLoad(name, assembly, searchPath, out handle))
				return handle;
			string[] names;
			if (SystemNames.TryGetValue(name, out names))
			{
				foreach (var systemName in names)
				{
					if (NativeLibrary.TryLoad(systemName, assembly, searchPath, out handle))
						return handle;
				}
			}
			return IntPtr.Zero;
		}
	}
}
