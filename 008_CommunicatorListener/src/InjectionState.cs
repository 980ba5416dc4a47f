using System;
using System.Collections.Generic;
using System.Linq;

using Communicator.Core.Responses;

using Evtero.Content;
using Evtero.Scene.V2;

namespace Communicator.Listener {
	public class InjectionState
	{
		public Injection Entity {
            get;
            set;
        }

		public IContentManager ContentManager {
            get;
            set;
        }

		public string SceneName {
            get;
            set;
        }

		public WeakReference<SceneObject>[] Scenes {
            get;
            set;
        }

		public WeakReference<SceneObject> Parent {
            get;
            set;
        }

		public InjectionState(Injection entity, IContentManager contentManager, IEnumerable<SceneObject> scenes, SceneObject parent, string sceneName) {
			Entity = entity;
			ContentManager = contentManager;
			Parent = new WeakReference<SceneObject>(parent);
			SceneName = sceneName;
			Scenes = scenes.Select(s => new WeakReference<SceneObject>(s)).ToArray();
		}
	}
}
