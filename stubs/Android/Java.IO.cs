// Stand-in for the Xamarin.Android host (Mono.Android): java.io's File, over this machine's file system.
using System.IO;
using System.Linq;
using Android.Runtime;

namespace Java.IO
{
	[Register ("java/io/File", DoNotGenerateAcw = true)]
	public class File : Java.Lang.Object
	{
		readonly string _path;

		public File (string pathname)
		{
			_path = pathname;
		}

		public File (File parent, string child)
			: this (Path.Combine (parent._path, child))
		{
		}

		public virtual string AbsolutePath {
			get { return Path.GetFullPath (_path); }
		}

		public virtual string Name {
			get { return Path.GetFileName (_path); }
		}

		public virtual File ParentFile {
			get {
				var parent = Path.GetDirectoryName (_path);
				return string.IsNullOrEmpty (parent) ? null : new File (parent);
			}
		}

		public virtual bool IsDirectory {
			get { return Directory.Exists (_path); }
		}

		public virtual bool IsFile {
			get { return System.IO.File.Exists (_path); }
		}

		public virtual bool IsHidden {
			get { return Name.StartsWith ("."); }
		}

		public virtual bool Exists ()
		{
			return IsFile || IsDirectory;
		}

		/// <summary>
		/// Null when this is not a folder.
		/// </summary>
		public virtual File[] ListFiles ()
		{
			if (!IsDirectory)
				return null;
			return Directory.EnumerateFileSystemEntries (_path).Select (p => new File (p)).ToArray ();
		}

		/// <summary>
		/// Deletes a file or an empty folder; answers whether it did.
		/// </summary>
		public virtual bool Delete ()
		{
			try {
				if (IsFile)
					System.IO.File.Delete (_path);
				else if (IsDirectory)
					Directory.Delete (_path);
				else
					return false;
				return true;
			} catch (IOException) {
				return false;
			}
		}

		public override string ToString ()
		{
			return _path;
		}
	}
}
