/*
 * Resource description that also carries a scene object name. NewInstance keeps that name under a
 * new resource name. Equals holds only against another SceneResourceInfo whose scene object name,
 * type and name all match.
 */
using System;

namespace Evtero
{
	public class SceneResourceInfo : ResourceInfo
	{
		private readonly String _sceneObjectName;

		public SceneResourceInfo (Type type, string name, String sceneObjectName)
			: base (type, name)
		{
			_sceneObjectName = sceneObjectName;
		}

		public override ResourceInfo NewInstance (string name)
		{
			return new SceneResourceInfo(Type, name, _sceneObjectName);
		}

		public String SceneObjectName
		{
			get { return _sceneObjectName; }
		}

		public override bool Equals (ResourceInfo other)
		{
			var b = false;
			var s = other as SceneResourceInfo;
			if (s != null)
			{
				b = String.Equals (_sceneObjectName, s._sceneObjectName) && base.Equals (other);
			}

			return b;
		}
	}
}
