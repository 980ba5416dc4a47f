/*
 * Builds one Effect from an effects resource by OR-ing the interface bit of each listed effect
 * type into a mask and passing that mask to the factory. The by-name overload first looks the
 * resource up in a scene's object table.
 */
using System;
using Evtero.Graphics;
using Evtero.Resource.Scene.V2;

namespace Evtero.Scene.Builders.V2
{
	public class EffectBuilder
	{
		private readonly EffectFactory _factory;

		public EffectBuilder(EffectFactory factory)
		{
			_factory = factory;
		}

		public Effect BuildEffect(EffectsResource resource)
		{
			Effect result = null;
			if (resource != null)
			{
				int effectBits = 0;
				var effects = resource.Effects;
				
				// Set required bits by type
				for (var i = 0; i < effects.Count; i++)
				{
					var effectResource = effects[i];
					Type type = effectResource.Type;
					if (type == null) continue;

					// Example: types with bits 1 and 4 give a mask of 5, and a repeated type adds
					// nothing.
					effectBits |= EffectRegistrator.DefaultEffectRegistrator.GetInterfaceBit(type);
				}
				result = _factory.CreateEffect(effectBits);
			}
			return result;
		}
		public Effect BuildEffect(string name, SceneResource sr)
		{
			Effect result = null;
			object effect = null;
			sr.Objects.TryGetValue(name, out effect);
			if (effect != null)
			{
				// A missing name or a non-EffectsResource object both give null here.
				result = BuildEffect(effect as EffectsResource);
			}
			return result;
		}
	}
}
