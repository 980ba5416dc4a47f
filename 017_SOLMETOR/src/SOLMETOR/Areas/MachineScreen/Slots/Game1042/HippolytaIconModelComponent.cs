/*
 * Builds the game's icon model as a ClassicIconModel from the shared parameters, with three name
 * variants: an empty one, "anim" and "bonus".
 */
using SOLMETOR.Areas.Machine.Components;
using SOLMETOR.Areas.Machine.Reels;
using Evtero.Scene.V2;
using ReelsEngine;
namespace SOLMETOR.Areas.MachineScreen.Slots.Game1042
{
	class HippolytaIconModelComponent : ClassicIconModelComponent
	{
		protected override IIconModel CreateIconModel (SceneObject icons, SceneObject sounds)
		{
			return new ClassicIconModel(Params.GapIndex, icons, _iconsAnim, sounds,
                CreateIconNameConvention(), Params.IconCount, Params.IconsSettings, new[] {string.Empty, "anim", "bonus"});
		}
	}
}
