/*
 * Indexes a ZIP archive held in a stream and hands out its entries by name. ZipInfo builds the
 * index lazily, on the first lookup, count or enumeration. A reader from the strategy T finds the
 * end record and then walks the central directory entry by entry, checking bounds and signatures
 * and rejecting duplicate names. Entries share the stream and reach it through BaseStream,
 * ZipStrategy and OffsetBeforZipfile.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace Evtero.Zip
{
	public class ZipArchive<T> : Disposable, IEnumerable<ZipArchiveEntry> where T : IZipStrategy, new()
	{
		private class ZipInfo
		{
			private readonly ZipArchive<T> _zipArchive;
			internal readonly Dictionary<string, ZipArchiveEntry> Entries;
			/// <summary>
			/// Number of bytes in front of the archive proper; the directory offset stored in the
			/// end record is counted from the archive start, not from the stream start.
			/// </summary>
			internal long OffsetBeforZipfile;

			private readonly bool _throwIfCompressionMethodNotSupported;

			public ZipInfo(ZipArchive<T> zipArchive, bool caseSensitive, bool throwIfCompressionMethodNotSupported)
			{
				_zipArchive = zipArchive;
				_throwIfCompressionMethodNotSupported = throwIfCompressionMethodNotSupported;
				Entries = new Dictionary<string, ZipArchiveEntry> (caseSensitive
					? StringComparer.Ordinal
					: StringComparer.OrdinalIgnoreCase);
				Open();
			}

			private void Open ()
			{
				using (var reader = _zipArchive.ZipStrategy.GetZipReader (_zipArchive.BaseStream))
				{
					EndOfCentralDir endOfCentralDir = reader.ReadEndOfCentralDir ();
					if (endOfCentralDir.SizeOfCentralDir < 0 || endOfCentralDir.OffsetOfCentralDir < 0)
					{
						throw new InvalidDataException ("Invalid central dir");
					}

					// The end record follows the directory, so its found position minus the
					// directory size and the recorded offset is the prefix length. Example: end
					// record at 710, size 200 and offset 500 give 10. A negative result means
					// these cannot fit and the archive is rejected.
					OffsetBeforZipfile = endOfCentralDir.OffsetOfFile - endOfCentralDir.SizeOfCentralDir -
						endOfCentralDir.OffsetOfCentralDir;
					if (OffsetBeforZipfile < 0)
					{
						throw new InvalidDataException ("Invalid central dir");
					}

					// Real stream position of the first directory entry: 510 in the example above.
					long masterOffset = OffsetBeforZipfile + endOfCentralDir.OffsetOfCentralDir;
					for (int i = 0; i < endOfCentralDir.EntriesOnThisDisc; i++)
					{
						// This check and the one after the read keep each entry, first its fixed
						// part and then its full length, from running into the end record.
						if (masterOffset + CentralDirEntry.BaseSize > endOfCentralDir.OffsetOfFile)
						{
							throw new InvalidDataException ("Invalid central dir entry");
						}

						CentralDirEntry centralDirEntry = reader.ReadCentralDirEntry (masterOffset);
						if (centralDirEntry.ReadedSignature != CentralDirEntry.Signature
						    || masterOffset + centralDirEntry.SizeOf > endOfCentralDir.OffsetOfFile)
						{
							throw new InvalidDataException ("Invalid central dir entry");
						}
						// Advanced by the entry's declared length, not the stream position, since
						// the fast reader leaves extra fields and comments unread.
						masterOffset += centralDirEntry.SizeOf;
						if (_throwIfCompressionMethodNotSupported && centralDirEntry.CompressionMethod != CompressionMethod.Store
						    && centralDirEntry.CompressionMethod != CompressionMethod.Deflate)
						{
							throw new InvalidDataException ("Unsupported compression method");
						}

						var cdr = new ZipArchiveEntry<T> (_zipArchive, centralDirEntry);
						// Keys use the dictionary's ordinal comparer, so with caseSensitive false
						// "A.txt" and "a.txt" collide and the archive is rejected.
						if (Entries.ContainsKey (cdr.Name))
						{
							throw new InvalidDataException ("Duplicate entry name in central dir");
						}
						Entries.Add (cdr.Name, cdr);
					}
				}
			}
		}
		private readonly T _zipStrategy;
		private readonly Stream _baseStream;
		private readonly bool _leaveOpen;

		/// <summary>
		/// Nothing is read from the stream until Value is first used, so a malformed archive throws
		/// from the first lookup, count or enumeration, not from the constructor.
		/// </summary>
		private readonly Lazy<ZipInfo> _zipInfo;

		/// <summary>
		/// With throwIfCompressionMethodNotSupported, an entry stored with a method other than Store or
		/// Deflate fails the index; without it the index takes the entry and only reading it throws.
		/// </summary>
		public ZipArchive(Stream input, bool caseSensitive = true, bool leaveOpen = false, bool throwIfCompressionMethodNotSupported = true)
		{
			_baseStream = input;
			_leaveOpen = leaveOpen;
			_zipStrategy = new T ();
			_zipInfo = new Lazy<ZipInfo> (() => new ZipInfo (this, caseSensitive, throwIfCompressionMethodNotSupported));
		}

		public bool ContainsEntry(string name)
		{
			return _zipInfo.Value.Entries.ContainsKey(name);
		}

		public ZipArchiveEntry GetEntry(string name)
		{
			// A missing name leaves entry null, and null is returned.
			ZipArchiveEntry entry;
			_zipInfo.Value.Entries.TryGetValue(name, out entry);
			return entry;
		}

		public Stream OpenStream(string name)
		{
			// Stays null when no entry has that name.
			Stream stream = null;
			ZipArchiveEntry entry;
			if (_zipInfo.Value.Entries.TryGetValue(name, out entry))
			{
				stream = entry.OpenStream();
			}
			return stream;
		}

		public bool TestArchive()
		{
			bool testok = true;
			using (var e = GetEnumerator())
			{
				e.Reset();
				// Stops at the first entry whose test fails; an empty archive reports true.
				while (e.MoveNext() && testok)
				{
					testok = e.Current.TestEntry();
				}
			}
			return testok;
		}

		public int Count
		{
			get { return _zipInfo.Value.Entries.Count; }
		}

		internal T ZipStrategy
		{
			get { return _zipStrategy; }
		}

		internal Stream BaseStream
		{
			get { return _baseStream; }
		}

		internal long OffsetBeforZipfile
		{
			get { return _zipInfo.Value.OffsetBeforZipfile; }
		}

		public IEnumerator<ZipArchiveEntry> GetEnumerator()
		{
			return _zipInfo.Value.Entries.Values.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		protected override void Dispose (bool disposing)
		{
			if (disposing)
			{
				// Since the dictionary entries reference this archive, we should clear the dictionary so that this object will 
				// be a ball of mud if its methods are called again
				if (_zipInfo.IsValueCreated)
				{
					// The index is cleared only if it was ever built, so disposal never parses the
					// archive.
					_zipInfo.Value.Entries.Clear ();
				}
				// The stream is closed only when the archive owns it, which is the default since
				// leaveOpen is false.
				if (!_leaveOpen)
				{
					_baseStream.Dispose();
				}
			}
		}
	}
}
