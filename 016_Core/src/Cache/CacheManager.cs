/*
 * Caches HTTP response bodies as files named by a hash of the request URI. CacheManager writes
 * each body followed by a four-byte Magic trailer. On the first Open of a hash it checks the
 * trailer and the file's age, then hands out the content as a read-only in-memory CacheStream that
 * hides the trailer. CachingHandler sits in the message handler chain and serves cache hits.
 * Otherwise it lets one request per hash reach the network and store the body, while concurrent
 * requests for that hash wait and each get their own stream reopened from the cache.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.Contracts;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Core.Storage;
using Core.Utils;
using XLog;

namespace Core.Cache
{
	public class CacheManager
	{
		public const int HashStringLength = 47;
		private const uint Magic = 0xAABBCCDD;
		private readonly IDirectory _cacheDirectory;
		/// <summary>
		/// Per-hash validation flags, created on demand and never removed; the dictionary serves as
		/// its own lock.
		/// </summary>
		private readonly Dictionary<string, CacheEntry> _entries = new Dictionary<string, CacheEntry>();
		private static readonly Logger Log = LogManager.Default.GetLogger("CacheManager");
		private readonly Dictionary<string, List<CacheStream>> _references = new Dictionary<string, List<CacheStream>>();
		/// <summary>
		/// Verify deletes a file created longer ago than this instead of serving it; this check
		/// runs only before a hash is validated.
		/// </summary>
		private static readonly TimeSpan CacheExpirationTime = TimeSpan.FromDays(1);
		/// <summary>
		/// Cleanup deletes files last written longer ago than this.
		/// </summary>
		private static readonly TimeSpan CacheRemoveTime = TimeSpan.FromDays(7);

		public CacheManager(IDirectory storage)
		{
			_cacheDirectory = storage;
			_cacheDirectory.Create();
		}

		/// <summary>
		/// An IOException on one file is logged and the loop continues with the next file. Example:
		/// a file last written eight days ago exceeds seven days and is deleted.
		/// </summary>
		public void Cleanup()
		{
			using (StopwatchHelper.Profile("Cleaning cache...", s => Log.Info(s)))
			{
				var currentTime = DateTime.Now;

				foreach (var file in _cacheDirectory.GetFiles("*"))
				{
					try
					{
						var cacheFile = _cacheDirectory.File(file.Path);
						if (currentTime - cacheFile.LastWriteTime > CacheRemoveTime)
							cacheFile.Delete();
					}
					catch (IOException ex)
					{
						Log.Warn(string.Format("Couldn't remove file {0} from cache directory", file.Path), ex);
					}
				}
			}
		}

		public string CreateHash(string uri)
		{
			return MD5Core.GetHashString(uri);
		}

		/// <summary>
		/// Double-checked on the entry lock, so only the first caller per hash runs Verify, and the
		/// entry is marked validated only if a stream came back. After that the file is read
		/// directly with no age or trailer check, and any failure yields null.
		/// </summary>
		public Stream Open(string hash)
		{
			var entry = GetCacheEntry(hash);
			if (!entry.Validated)
			{
				lock (entry)
				{
					if (!entry.Validated)
					{
						var stream = Verify(hash);
						if (stream != null)
							entry.Validated = true;
						return stream;
					}
				}
			}

			try
			{
				using (var stream = _cacheDirectory.File(hash).Open(XFileMode.Read))
				{
					return CreateCacheStream(stream, hash);
				}
			}
			catch (Exception)
			{
				return null;
			}
		}

		/// <summary>
		/// The trailer is written after the body, so a write cut off midway leaves a file that
		/// Verify rejects. On failure the partial file is removed and the exception is rethrown; on
		/// success the entry is marked validated so the next Open skips Verify.
		/// </summary>
		public async Task Store(HttpContent content, string hash)
		{
			try
			{
				using (var stream = CreateStream(hash))
				{
					await content.CopyToAsync(stream);

					// write magic
					using (var writer = new BinaryWriter(stream))
					{
						writer.Write(Magic);
					}
				}

				GetCacheEntry(hash).Validated = true;
			}
			catch (Exception e)
			{
				Log.Warn(string.Format("Failed to cache hash \"{0}\"", hash), e);
				RemoveFile(hash);
				throw;
			}
		}

		public bool RemoveFile(string hash)
		{
			try
			{
				_cacheDirectory.File(hash).Delete();
				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}

		private CacheEntry GetCacheEntry(string hash)
		{
			CacheEntry entry;
			lock (_entries)
			{
				if (!_entries.TryGetValue(hash, out entry))
				{
					entry = new CacheEntry();
					_entries[hash] = entry;
				}
			}
			return entry;
		}

		/// <summary>
		/// An expired file is removed without being read. A file whose last four bytes aren't Magic
		/// is closed and removed. An IOException is logged and the file is left in place. Each of
		/// these cases returns null.
		/// </summary>
		private Stream Verify(string hash)
		{
			if (ShouldUpdate(hash))
			{
				RemoveFile(hash);
				Log.Debug(string.Format("File \"{0}\" removed from cache", hash));
				return null;
			}

			try
			{
				var stream = _cacheDirectory.File(hash).Open(XFileMode.Read);
				Log.Debug(string.Format("Verify file \"{0}\" for storing in cache", hash));

				// seek to magic
				stream.Seek(-4, SeekOrigin.End);

				var success = true;
				// leaveOpen keeps the stream open after the reader is disposed, so it can be
				// rewound and reused below.
				using (var reader = new BinaryReader(stream, Encoding.Unicode, true))
				{
					if (reader.ReadUInt32() != Magic)
						success = false;
				}

				if (success)
				{
					Log.Debug(string.Format("Verification of file \"{0}\" passed", hash));

					// return stream from start
					stream.Seek(0, SeekOrigin.Begin);
					using (stream)
					{
						return CreateCacheStream(stream, hash);
					}
				}

				stream.Dispose();
				RemoveFile(hash);
			}
			catch(IOException e)
			{
				Log.Warn("Failed to verify file", e);
			}

			return null;
		}

		/// <summary>
		/// Copies the whole file into memory and closes it, so callers hold no file handle and each
		/// call yields an independent stream at position zero.
		/// </summary>
		private CacheStream CreateCacheStream(Stream stream, string hash)
		{
			var memoryStream = new MemoryStream();
			stream.CopyTo(memoryStream);
			stream.Dispose();
			memoryStream.Seek(0, SeekOrigin.Begin);
			return new CacheStream(memoryStream, hash);
		}

		/// <summary>
		/// Example: a file created 30 hours ago exceeds one day and counts as expired; if the
		/// creation time can't be read, MinValue makes any file expired.
		/// </summary>
		private bool ShouldUpdate(string hash)
		{
			var creationTime = GetCreationTime(hash);
			return DateTime.Now - creationTime > CacheExpirationTime;
		}

		/// <summary>
		/// SetLength(0) truncates an older, longer file so no stale bytes or old trailer remain
		/// after the new content.
		/// </summary>
		private Stream CreateStream(string hash)
		{
			try
			{
				var stream = _cacheDirectory.File(hash).Open(XFileMode.Write);
				stream.SetLength(0);
				return stream;
			}
			catch (Exception e)
			{
				Log.Warn(string.Format("Failed to open cached stream with hash '{0}'. Returning null.", hash), e);
				return null;
			}
		}

		private DateTime GetCreationTime(string path)
		{
			try
			{
				return _cacheDirectory.File(path).CreationTime;
			}
			catch (Exception)
			{
				return DateTime.MinValue;
			}
		}

		private class CacheEntry
		{
			public bool Validated;
		}
	}

	/// <summary>
	/// Read-only wrapper whose Length and reads stop four bytes before the inner stream's end,
	/// hiding the trailer; positions pass through unchanged.
	/// </summary>
	internal class CacheStream : Stream
	{
		public const int Offset = 4;
		private readonly Stream _stream;
		private readonly string _hash;

		public CacheStream(Stream stream, string hash)
		{
			_stream = stream;
			_hash = hash;
		}

		/// <summary>
		/// The empty initial handler lets Dispose raise it without a null check.
		/// </summary>
		public event Action Disposed = () => { };

		public string Hash { get { return _hash; } }

		public override bool CanRead
		{
			get { return _stream.CanRead; }
		}

		public override bool CanSeek
		{
			get { return _stream.CanSeek; }
		}

		public override bool CanWrite
		{
			get { return false; }
		}

		public override long Length
		{
			get { return _stream.Length - 4; }
		}

		public override long Position
		{
			get { return _stream.Position; }
			set { _stream.Position = value; }
		}

		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
			if (disposing)
				_stream.Dispose();

			Disposed();
		}

		public override void Flush()
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// Seek(0, End) becomes an inner seek to four bytes before the end, which is the logical
		/// end of the content.
		/// </summary>
		public override long Seek(long offset, SeekOrigin origin)
		{
			switch (origin)
			{
				case SeekOrigin.Begin:
				case SeekOrigin.Current:
					return _stream.Seek(offset, origin);

				case SeekOrigin.End:
					return _stream.Seek(offset - Offset, origin);

				default:
					throw new InvalidOperationException();
			}
		}

		/// <summary>
		/// Example: an inner length of 104 gives Length 100; at position 98 a request for 10 bytes
		/// reads at most 2, and at position 100 it returns 0.
		/// </summary>
		public override int Read(byte[] buffer, int offset, int count)
		{
			var remaining = Length - _stream.Position;
			if (remaining <= 0)
				return 0;
			if (count > remaining)
				count = (int)remaining;
			return _stream.Read(buffer, offset, count);
		}

		public override void SetLength(long value)
		{
			throw new NotImplementedException();
		}

		public override void Write(byte[] buffer, int offset, int count)
		{
			throw new NotImplementedException();
		}
	}

	public class CachingHandler : DelegatingHandler
	{
		private readonly CacheManager _cacheManager;
		private readonly bool _forceReload;
		private static readonly Logger Log = LogManager.Default.GetLogger("CachingHandler");
		/// <summary>
		/// Static, so shared by all handler instances: a key means a load for that hash is in
		/// progress, and its list holds the requests waiting on it.
		/// </summary>
		private static readonly Dictionary<string, List<TaskCompletionSource<HttpResponseMessage>>> WaitersMap = new Dictionary<string, List<TaskCompletionSource<HttpResponseMessage>>>();

		public CachingHandler(CacheManager cacheManager, bool forceReload = false)
		{
			_cacheManager = cacheManager;
			_forceReload = forceReload;
		}

		/// <summary>
		/// Joins an in-flight load first, then tries the cache outside the lock because Open may
		/// read and verify a file. The recheck catches a load registered in the meantime; otherwise
		/// this request registers the hash and starts LoadAndStore under the lock, so only one load
		/// per hash runs.
		/// </summary>
		protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, System.Threading.CancellationToken cancellationToken)
		{
			var hash = _cacheManager.CreateHash(request.RequestUri.AbsoluteUri);
			Log.Trace(string.Format("Send request {0} with {1} hash", request.RequestUri, hash));

			lock (WaitersMap)
			{
				List<TaskCompletionSource<HttpResponseMessage>> waiters;
				if (WaitersMap.TryGetValue(hash, out waiters))
				{
					var taskCompletionSource = new TaskCompletionSource<HttpResponseMessage>();
					waiters.Add(taskCompletionSource);
					return taskCompletionSource.Task;
				}
			}

			if (!_forceReload)
			{
				var cachedStream = _cacheManager.Open(hash);
				if (cachedStream != null)
				{
					Log.Trace(string.Format("Returning cached stream for request {0} with {1} hash", request.RequestUri, hash));
					return Task.FromResult(CreateHttpResponseFromStream(request, cachedStream));
				}
			}

			lock (WaitersMap)
			{
				// do recheck
				List<TaskCompletionSource<HttpResponseMessage>> waiters;
				if (WaitersMap.TryGetValue(hash, out waiters))
				{
					var taskCompletionSource = new TaskCompletionSource<HttpResponseMessage>();
					waiters.Add(taskCompletionSource);
					return taskCompletionSource.Task;
				}
				waiters = new List<TaskCompletionSource<HttpResponseMessage>>();
				WaitersMap[hash] = waiters;

				return LoadAndStore(hash, request, cancellationToken);
			}
		}

		/// <summary>
		/// Cache hits always report 200 OK over HTTP 1.1 with the trailer-free length; only the
		/// body is cached, so no headers come from storage.
		/// </summary>
		private static HttpResponseMessage CreateHttpResponseFromStream(HttpRequestMessage request, Stream stream)
		{
			return new HttpResponseMessage
			{
				Content = new StreamContent(stream)
				{
                 Headers =
				{
					ContentLength = stream.Length,
				}
				},
				ReasonPhrase = "OK",
				RequestMessage = request,
				StatusCode = System.Net.HttpStatusCode.OK,
				Version = new Version(1, 1),
			};
		}

		private static HttpResponseMessage CreateHttpResponseFromStream(HttpResponseMessage response, Stream stream)
		{
			return new HttpResponseMessage
			{
				Content = new StreamContent(stream)
				{
                 Headers =
				{
					ContentLength = stream.Length,
				}
				},
				ReasonPhrase = response.ReasonPhrase,
				RequestMessage = response.RequestMessage,
                StatusCode = response.StatusCode,
				Version = response.Version,
			};
		}

		/// <summary>
		/// A non-success status throws before anything is stored. Waiters each get their own cached
		/// stream before this caller's stream is opened. Cancellation is caught first so waiters
		/// are cancelled rather than faulted; either way the exception also reaches this caller.
		/// </summary>
		private async Task<HttpResponseMessage> LoadAndStore(string hash, HttpRequestMessage request, System.Threading.CancellationToken cancellationToken)
		{
			try
			{
				Log.Debug(string.Format("Loading content from {0} and storing to cache", request.RequestUri));
				var message = await base.SendAsync(request, cancellationToken).ConfigureAwait(false);

			    message.EnsureSuccessStatusCode();

				await _cacheManager.Store(message.Content, hash);

				SetResultForWaitingTasks(hash, message);
				var stream = _cacheManager.Open(hash);
				return CreateHttpResponseFromStream(message, stream);
			}
			catch (OperationCanceledException)
			{
				SetCanceledForWaitingTasks(hash);
				Log.Warn(string.Format("Loading content from \"{0}\" was cancelled", request.RequestUri));
				throw;
			}
			catch (Exception exception)
			{
				SetExceptionForWaitingTasks(hash, exception);
				Log.Warn(string.Format("Loading and storing content \"{0}\" was failed", request.RequestUri), exception);
				throw;
			}
		}

		private void SetResultForWaitingTasks(string hash, HttpResponseMessage result)
		{
			var waiters = GetWaitingTaskCompletionSources(hash);
			if (waiters != null)
			{
				foreach (var waitingTaskCompletionSource in waiters)
				{
					var stream = _cacheManager.Open(hash);
					waitingTaskCompletionSource.SetResult(CreateHttpResponseFromStream(result, stream));
				}
			}
		}

		private void SetExceptionForWaitingTasks(string hash, Exception exception)
		{
			var waiters = GetWaitingTaskCompletionSources(hash);
			if (waiters != null)
			{
				foreach (var waitingTaskCompletionSource in waiters)
				{
					waitingTaskCompletionSource.SetException(exception);
				}
			}
		}

		private void SetCanceledForWaitingTasks(string hash)
		{
			var waiters = GetWaitingTaskCompletionSources(hash);
			if (waiters != null)
			{
				foreach (var waitingTaskCompletionSource in waiters)
				{
					waitingTaskCompletionSource.SetCanceled();
				}
			}
		}

		/// <summary>
		/// Removes the hash under the lock and returns its list, or null, so the list can be
		/// completed outside the lock: once it is removed, no new waiter can join it.
		/// </summary>
		private List<TaskCompletionSource<HttpResponseMessage>> GetWaitingTaskCompletionSources(string hash)
		{
			lock (WaitersMap)
			{
				List<TaskCompletionSource<HttpResponseMessage>> waiters;
				if (WaitersMap.TryGetValue(hash, out waiters))
					WaitersMap.Remove(hash);
				return waiters;
			}
		}
	}
}
