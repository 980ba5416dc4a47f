/*
 * Creates the game's icon model with an animation-name list that includes bonus states.
 */
using System.Collections.Generic;
using SOLMETOR.Areas.Machine.Components;
using Evtero.Scene.V2;
using ReelsEngine;

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1034
{
	internal class SterlingRoseIconModelComponent : ClassicIconModelComponent
	{
		protected override IIconModel CreateIconModel(SceneObject icons, SceneObject sounds)
		{
			// Yields 13 names: an empty entry, default and anim, then bonus_1 and bonus_1_anim
			// through bonus_5 and bonus_5_anim.
			var animNames = new List<string>{string.Empty, "default", "anim"};

			for (int i = 1; i <= 5; i++)
			{
				string name = "bonus_" + i;
				string animName = name + "_anim";
				animNames.Add(name);
				animNames.Add(animName);
			}

			return new SterlingRoseIconModel(Params.GapIndex, icons, _iconsAnim, sounds, CreateIconNameConvention(),
				Params.IconCount, Params.IconsSettings, animNames.ToArray());
		}
	}
}
