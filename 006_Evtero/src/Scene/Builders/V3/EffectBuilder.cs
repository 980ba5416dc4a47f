/*
 * Builds a graphics effect from a list of effect type ids. Each id's interface mask is merged into
 * one bit set, which is passed to the factory given at construction. The table mapping ids to
 * masks is filled once, statically.
 */
using System;
using Evtero.Resource.Scene.V3;
using Evtero.Utils;

namespace Evtero.Scene.Builders.V3
{
	public class EffectBuilder
	{
		#region Constants

		private static readonly Int32[] EffectInterfaceTypes = CreateEffectTypes();

		#endregion

		#region Members

		private readonly Graphics.EffectFactory _effectFactory;

		#endregion

		#region Methods

		private static Int32[] CreateEffectTypes()
		{
			// Twelve of the 13 slots are assigned; an unassigned slot holds 0 and adds no bits.
			Int32[] result = new Int32[13];
			result[EffectType.Brightness] = Graphics.Brightness.InterfaceMask;
			result[EffectType.VertexColor] = Graphics.VertexColor.InterfaceMask;
			result[EffectType.Contrast] = Graphics.Contrast.InterfaceMask;
			result[EffectType.Hue] = Graphics.Hue.InterfaceMask;
			result[EffectType.Mask] = Graphics.Mask.InterfaceMask;
			result[EffectType.Saturation] = Graphics.Saturation.InterfaceMask;
			result[EffectType.YuvConversion] = Graphics.YuvConversion.InterfaceMask;
			result[EffectType.ColorOffset] = Graphics.ColorOffset.InterfaceMask;
			result[EffectType.MultiTexture] = Graphics.MultiTexture.InterfaceMask;
			result[EffectType.Blur] = Graphics.Blur.InterfaceMask;
			result[EffectType.Light] = Graphics.Light.InterfaceMask;
			result[EffectType.MultiMask] = Graphics.MultiMask.InterfaceMask;
			return result;
		}

		public EffectBuilder(Graphics.EffectFactory effectFactory)
		{
			_effectFactory = effectFactory;
		}

		public Graphics.Effect BuildEffect(UnsafeIntArray interfaces)
		{
			Int32 effectInterfaces = 0;
			for (int i = 0; i < interfaces.Length; i++)
			{
				// OR makes order and duplicates irrelevant: [Blur, Hue, Blur] gives
				// Blur.InterfaceMask | Hue.InterfaceMask, and an empty list passes 0.
				effectInterfaces |= EffectInterfaceTypes[interfaces[i]];
			}
			return _effectFactory.CreateEffect(effectInterfaces);
		}

		#endregion
	}
}
