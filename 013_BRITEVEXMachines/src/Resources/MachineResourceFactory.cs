using System;
using System.Collections.Generic;
using System.Linq;
using Evtero.Content;
using SF.Common.Resources;

namespace BRITEVEX.Machines.Resources
{
	/// <summary>
	/// Builds one resource manager per machine root and caches it; disposing the factory disposes
	/// every cached manager.
	/// </summary>
	public class MachineResourceFactory : IDisposable
	{
		private readonly Dictionary<string, IResourceManager> _cache = new Dictionary<string, IResourceManager>();
		private readonly Dictionary<string, IHierarchicContentManager> _map;
		private readonly int _gameId;

		public MachineResourceFactory(Dictionary<string, IHierarchicContentManager> map, int gameId)
		{
			_map = map;
			_gameId = gameId;
		}

		public IResourceManager Create(string root)
		{
			/* Это немного замороченный код.
			 * Дело в том, что машину можно наследовать, добавлять к ней манагеры.
			 * Чтобы реализовать такую фичу, мы подсовываем не оригинальные манагеры (как в AssetsManager)
			 * а подмененный манагер, корневым для которого является Root данного ResourceManager.
			 * 
			 * При этом, если в данной машине нет корневого манагера (""), то мы генерим виртуальный манагер,
			 * который будет корнем для манагеров, предоставленных машиной.
			 * 
			 * А вот если в машине есть корневой манагер, то мы его не тронем.
			 * Причины:
			 * 1. Корневой манагер а нас добавили именно мы, его добавили с определенным приоритетом.
			 * Оборачивание в виртуальный корневой будет, по сути, другим ресурсом (уже несколько ResourceManager-ов
			 * может указывать на такой корень)
			 * 2. Если оборачивать корневой, то (не всегда) с ресурсами из оборачиваемого машиной манагера
			 * появится слэш. Это не хорошо.
			 */
			IResourceManager resourceManager;
			// Repeated calls with the same root return the same instance, built only on the first
			// call.
			if (_cache.TryGetValue(root, out resourceManager))
				return resourceManager;

			// Keys match root only at a path boundary, so root "a" matches "a" and "a/b" but not
			// "ab"; the remainder is made relative by stripping root and leading slashes. An empty
			// root selects every map entry.
			var managers = _map
				.Where(kv => kv.Key.StartsWith(root) && (root.Length == 0 || root.EndsWith("/") || kv.Key.Length == root.Length || kv.Key[root.Length] == '/'))
				.Select(kv => new KeyValuePair<string, IHierarchicContentManager>(kv.Key.Substring(root.Length).TrimStart('/'), kv.Value))
				.ToDictionary(kv => kv.Key, kv => kv.Value);

			IHierarchicContentManager rootManager;
			// With no own root manager, a virtual node over the global "" manager becomes the
			// parent of all selected managers; with none selected, the root is unknown and
			// creation fails.
			if (!managers.TryGetValue("", out rootManager)) {
				if (managers.Any()) {
					// Throws if the map has no "" entry.
					var intRootManager = new ContentManagerNode(_map[""]) { Tag = root };
					foreach (var manager in managers) {
						// Clears the parent first, so the old parent drops the child before the
						// new parent takes it.
						manager.Value.Parent = null;
						manager.Value.Parent = intRootManager;
					}
					rootManager = intRootManager;
				}
				else {
					throw new ResourceException();
				}
			}
			// The root is held separately, so it must not stay among the path-matched children.
			managers.Remove("");
			resourceManager = new MachineResourceManager(rootManager, managers) { GameId = _gameId };
			_cache.Add(root, resourceManager);
			return resourceManager;
		}

		public void Dispose()
		{
			foreach (var resourceManager in _cache.Values)
				resourceManager.Dispose();
		}
	}
}
