/*
 * Loads typed resources by name through a content type reader over a stream that a subclass opens,
 * and caches the results per ResourceInfo under a lock. The public Load overloads reach the
 * private LoadResource through the virtual Load(ResourceInfo). On a cache miss, LoadResource reads
 * the resource and, if another thread cached it first, keeps the cached instance and hands the
 * duplicate's Dispose to ContextMarshaller. When the graphics device signals ready, every cached
 * GraphicsResource is re-read into the same object. UnLoad disposes and clears the cache, and
 * Dispose also unhooks the device event.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Evtero.Dev;
using Evtero.Graphics;
using Evtero.Utils;

namespace Evtero.Content
{
	public abstract class AbstractContentManager : Disposable, IContentManager
	{
		/// <summary>
		/// Every access to this cache locks on the dictionary itself, because loads and disposals
		/// may arrive on different threads.
		/// </summary>
		readonly Dictionary<ResourceInfo, object> _loadedResources;

		public readonly Game Game;
		public readonly ContentReaderSupport Support;

		/// <summary>
		/// Lets the load message be logged once per load cycle; UnLoad resets it, so the next load
		/// after an unload logs again.
		/// </summary>
		bool _isLoaded;
		public object Tag { get; set; }

		public abstract string GetDirectoryName(string path);

		public abstract string GetFileName(string path);

		public abstract string CombinePath(string path1, string path2);

		protected abstract Stream OpenResourceStream(string name);

		protected AbstractContentManager(Game game)
		{
			// Support gives each reader context built below this manager and the default type
			// reader manager.
			Support = new ContentReaderSupport(game, this, ContentTypeReaderManager.DefaultManager);
			Game = game;
			_loadedResources = new Dictionary<ResourceInfo, object>(StaticSingleton<ResourceInfoComparer>.Instance);

			// The handler stays attached until Dispose removes it.
			Game.GraphicsDevice.DeviceReady += OnGraphicsDeviceReady;
		}

		public virtual Stream OpenStream(string name)
		{
			return OpenResourceStream(name);
		}

		public T Load<T>(string name) where T : class
		{
			return Load(typeof(T), name) as T;
		}
		
		public T Load<T>(ResourceInfo resourceInfo) where T : class
		{
			return Load(resourceInfo) as T;
		}
		
		public object Load(Type type, string name)
		{
			return Load(new ResourceInfo(type, name));
		}
		
		public virtual object Load(ResourceInfo resourceInfo)
		{			
			return LoadResource(resourceInfo);
		}
		
		protected virtual object ReadResource(ResourceInfo info)
		{
			return ReadFromStream(info);
		}

		protected object ReadFromStream(ResourceInfo info)
		{
			object result = null;
			// A null stream is allowed and yields a null result, which LoadResource neither caches
			// nor counts as loaded.
			using (Stream stream = OpenResourceStream(info.Name))
			{
				if (stream != null)
				{
					IContentTypeReader reader = Support.TypeReaderManager.GetReader(info.Type);
					result = reader.ReadObject(new TypeReaderContext(stream, info, Support), null);
				}
			}

			return result;
		}

		private object LoadResource(ResourceInfo info)
		{
			object result = null;
			if (info != null)
			{
				if (!_isLoaded)
				{
					_isLoaded = true;
					Log.WriteLine("Loading content manager '{0}'", Tag);
				}
				// The cache is checked under the lock but the resource is read outside it, so two
				// threads can read the same resource at once; the second lock decides which
				// instance is kept.
				lock (_loadedResources)
				{
					_loadedResources.TryGetValue(info, out result);
				}
				if (result == null)
				{
					result = ReadResource(info);
					// A resource whose info disallows caching is read fresh on every load and is
					// never tracked, so UnLoad never disposes it.
					if (info.CachingAllowed && result != null)
					{
						lock (_loadedResources)
						{
							object exist;
							_loadedResources.TryGetValue(info, out exist);
							// Another thread cached this info while we were reading: the freshly
							// read copy is disposed through the game's context marshaller, and the
							// cached instance is returned instead.
							if (exist != null)
							{
								IDisposable obj = result as IDisposable;
								if (obj != null && obj != exist)
								{
									ContextMarshaller.MarshalAsync(Game, obj.Dispose);
								}
								result = exist;
								return result;
							}
							IDisposable disposableResource = result as IDisposable;
							if (disposableResource != null)
							{
								// Adds a reference on behalf of the cache before the resource is
								// stored.
								disposableResource.AddReference();
								DisposableResource disposable = result as DisposableResource;
								if (disposable != null)
								{
									disposable.ResourceInfo = info;
									// If the resource is disposed elsewhere, ResourceDisposed
									// removes its entry, using the ResourceInfo set just above as
									// the key.
									disposable.Disposed += ResourceDisposed;
								}
							}
							_loadedResources.Add(info, result);
						}
					}
				}
			}
			return result;
		}
		
		void OnGraphicsDeviceReady()
		{
			lock (_loadedResources)
			{
				// Each cached GraphicsResource is passed to the reader as the object to fill, so
				// the same instance is reloaded and the dictionary entry is not replaced.
				foreach (ResourceInfo resourceInfo in _loadedResources.Keys)
				{
					GraphicsResource resource = _loadedResources[resourceInfo] as GraphicsResource;
					if (resource != null)
					{
						resource.ContextReady();
						
						// Unlike ReadFromStream, this goes through the virtual OpenStream, so a
						// subclass override of OpenStream applies here.
						using (Stream stream = OpenStream(resourceInfo.Name))
						{
							if (stream != null)
							{
								IContentTypeReader reader = Support.TypeReaderManager.GetReader(resourceInfo.Type);
								reader.ReadObject(new TypeReaderContext(stream, resourceInfo, Support), resource);
							}
						}
					}
				}
			}
		}
		
		void ResourceDisposed(DisposableResource res)
		{
			// The handler is detached before the entry is removed, so a second Disposed event from
			// the same resource does nothing here.
			res.Disposed -= ResourceDisposed;
			lock (_loadedResources)
			{
				_loadedResources.Remove(res.ResourceInfo);
			}
		}

		protected override void Dispose (bool disposing)
		{
			if (disposing)
			{
				// The device may already be gone at disposal, so the handler is detached only if
				// it still exists.
				if (Game.GraphicsDevice != null)
				{
					Game.GraphicsDevice.DeviceReady -= OnGraphicsDeviceReady;
				}

				UnLoad ();
			} 
		}
		
		public void UnLoad()
		{
			_isLoaded = false;
			Log.WriteLine("Unloading content manager '{0}'", Tag);
			lock (_loadedResources)
			{
				// Handlers are detached before Dispose so that ResourceDisposed cannot remove
				// entries from the dictionary while this loop enumerates it.
				foreach (object item in _loadedResources.Values)
				{
					DisposableResource res = item as DisposableResource;
					if (res != null)
						res.Disposed -= ResourceDisposed;
					IDisposable d = item as IDisposable;
					if (d != null)
					{
						d.Dispose();
					}
				}
				
				_loadedResources.Clear();
			}
		}

		public override string ToString()
		{
			if (Tag == null)
			{
				return string.Empty;
			}
			return Tag.ToString();
		}
	}
}
