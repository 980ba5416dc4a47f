using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading.Tasks;
using RemoteResources;
using Xunit;

namespace Game.Tests.RemoteResources
{
    public class RemoteResourcesTests : IDisposable
    {
        private class Resource : RemoteResource<string>
        {
        }

        private class Storage : IRemoteResourceStorage
        {
            public readonly string Root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

            public Storage() { Directory.CreateDirectory(Root); }
            public Stream OpenRead(string path) => File.OpenRead(Path.Combine(Root, path));
            public Stream OpenReadWrite(string path) => File.Open(Path.Combine(Root, path), FileMode.OpenOrCreate);
            public void DeleteFile(string path) => File.Delete(Path.Combine(Root, path));
            public int GetFileSize(string path) => File.Exists(Path.Combine(Root, path)) ? (int)new FileInfo(Path.Combine(Root, path)).Length : 0;
            public long GetAvailableSpace() => long.MaxValue;
        }

        private class ZipVerifier : IRemoteResourceVerifier
        {
            private readonly Storage _storage;
            public ZipVerifier(Storage storage) { _storage = storage; }

            public bool Verify<TBundleId>(IDownloadable<TBundleId> resource, bool thorough)
            {
                try
                {
                    using (var zip = new ZipArchive(_storage.OpenRead(resource.FileName)))
                        return zip.Entries.Count > 0;
                }
                catch (InvalidDataException)
                {
                    return false;
                }
            }
        }

        private class Settings : IRemoteResourceSettings<string, Resource>
        {
            public readonly ConcurrentDictionary<string, int> Offsets = new ConcurrentDictionary<string, int>();
            public void Initialize() { }
            public List<Resource> Get(string bundleId) => new List<Resource>();
            public void Set(string bundleId, List<Resource> resources) { }
            public void Update(Resource resource) => Offsets[resource.FileName] = resource.Offset;
            public void Delete(Resource resource) => Offsets.TryRemove(resource.FileName, out _);
        }

        /// <summary>
        /// Gives each bundle id one resource, id + ".zip" on the test server.
        /// </summary>
        private class Initializer : IRemoteResourceBundleInitializer<string, Resource>, IRemoteResourceBundleUpdater<string, Resource>
        {
            private readonly string _url;
            public Initializer(string url) { _url = url; }
            public void InitializeBundle(RemoteResourceBundle<string, Resource> bundle) =>
                bundle.Resources.Add(new Resource { BundleId = bundle.Id, FileName = bundle.Id + ".zip", Url = _url + bundle.Id + ".zip" });
            public bool HasUpdate(RemoteResourceBundle<string, Resource> bundle) => false;
            public bool HasForceUpdate(RemoteResourceBundle<string, Resource> bundle) => false;
            public void Update(RemoteResourceBundle<string, Resource> bundle) { }
        }

        private readonly HttpListener _listener = new HttpListener();
        private readonly Dictionary<string, byte[]> _files = new Dictionary<string, byte[]>();
        private readonly Storage _storage = new Storage();
        private readonly Settings _settings = new Settings();
        private readonly RemoteResourceBundleRepository<string, Resource> _repository = new RemoteResourceBundleRepository<string, Resource>();
        private readonly RemoteResourceDownloadQueue<string, Resource> _queue;
        private readonly string _url;

        public RemoteResourcesTests()
        {
            int port;
            using (var probe = new TcpListener(IPAddress.Loopback, 0))
            {
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
            }
            _url = $"http://127.0.0.1:{port}/";
            _listener.Prefixes.Add(_url);
            _listener.Start();
            _files["a.zip"] = Zip("one");
            _files["b.zip"] = Zip("two");
            _files["bad.zip"] = new byte[] { 1, 2, 3 };
            Task.Run(Serve);

            var worker = new DownloadWorker(new DownloadWorkerSettings(TimeSpan.FromSeconds(10), true, TimeSpan.FromSeconds(10), false, true), () => new HttpClient());
            var downloader = new RemoteResourceDownloader<string, Resource>(_storage, new ZipVerifier(_storage), _settings, new RemoteResourceDownloaderSettings(), worker);
            _queue = new RemoteResourceDownloadQueue<string, Resource>(new ThreadWithContext(), _repository, downloader);
        }

        public void Dispose()
        {
            _listener.Close();
            Directory.Delete(_storage.Root, true);
        }

        private static byte[] Zip(string text)
        {
            var memory = new MemoryStream();
            using (var zip = new ZipArchive(memory, ZipArchiveMode.Create, true))
            using (var writer = new StreamWriter(zip.CreateEntry("version.info").Open()))
                writer.Write(text);
            return memory.ToArray();
        }

        private async Task Serve()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try { context = await _listener.GetContextAsync(); }
                catch (Exception) { return; }
                byte[] body;
                if (_files.TryGetValue(context.Request.Url.AbsolutePath.TrimStart('/'), out body))
                    await context.Response.OutputStream.WriteAsync(body, 0, body.Length);
                else
                    context.Response.StatusCode = 404;
                context.Response.Close();
            }
        }

        [Fact]
        public async Task QueueDownloadsAndVerifiesBundlesAndReportsMissingAndBrokenOnes()
        {
            var outcomes = new ConcurrentDictionary<string, Exception>();
            var done = new TaskCompletionSource<bool>();
            Action<string, Exception> record = (id, error) =>
            {
                outcomes[id] = error;
                if (outcomes.Count == 4) done.TrySetResult(true);
            };
            _queue.Downloaded += id => record(id, null);
            _queue.DownloadFailed += (id, error) => record(id, error);
            var initializer = new Initializer(_url);
            foreach (var id in new[] { "a", "b", "missing", "bad" })
            {
                var bundle = new RemoteResourceBundle<string, Resource> { Id = id };
                initializer.InitializeBundle(bundle);
                _repository.Add(bundle);
                _queue.EnqueueNonPriority(id);
            }

            Assert.Same(done.Task, await Task.WhenAny(done.Task, Task.Delay(TimeSpan.FromSeconds(30))));
            Assert.Null(outcomes["a"]);
            Assert.Null(outcomes["b"]);
            Assert.Equal(_files["a.zip"], File.ReadAllBytes(Path.Combine(_storage.Root, "a.zip")));
            Assert.Equal(_files["b.zip"], File.ReadAllBytes(Path.Combine(_storage.Root, "b.zip")));
            Assert.True(_repository.Get("b").Resources.Single().IsDownloaded);
            Assert.Equal(_files["b.zip"].Length, _settings.Offsets["b.zip"]);
            Assert.IsType<RemoteResourceMissingException>(outcomes["missing"]);
            Assert.IsType<RemoteResourceInvalidException>(outcomes["bad"]);
            Assert.False(File.Exists(Path.Combine(_storage.Root, "bad.zip")));
            Assert.False(_queue.IsInQueue("a") || _queue.IsDownloading("a"));
        }

        [Fact]
        public async Task ManagerFetchesPendingBundlesWhenTheModeAllowsAndLockedOnesOnceUnlocked()
        {
            var initializer = new Initializer(_url);
            var manager = new RemoteResourceManager<string, Resource>(new RemoteResourceManagerSettings(), initializer, initializer,
                _repository, _queue, _settings, _storage, new ProgressReporter<string>());
            var downloaded = new ConcurrentQueue<string>();
            _queue.Downloaded += downloaded.Enqueue;
            Func<string, Task> waitFor = async id =>
            {
                for (var i = 0; i < 300 && !downloaded.Contains(id); i++) await Task.Delay(100);
            };

            manager.SwitchDownloadMode(DownloadMode.Mobile);
            manager.Run(new[] { "a", "b" }.Select(id => new RemoteResourceBundle<string, Resource> { Id = id }).ToArray(), new[] { "a" }, new[] { "b" });
            var a = manager.GetStatus("a");
            Assert.True(a.IsPending && !a.IsInQueue && !a.IsDownloaded);
            Assert.False(manager.GetStatus("b").IsPending);

            manager.DownloadOrPrioritize("a");
            await waitFor("a");
            Assert.True(manager.IsDownloaded("a"));

            manager.ProcessNewUnlockedBundles(new string[0]);
            Assert.True(manager.GetStatus("b").IsPending);
            manager.SwitchDownloadMode(DownloadMode.Wifi);
            await waitFor("b");
            Assert.True(manager.GetStatus("b").IsDownloaded);
            Assert.Equal(new[] { "a", "b" }, downloaded);
        }
    }
}
