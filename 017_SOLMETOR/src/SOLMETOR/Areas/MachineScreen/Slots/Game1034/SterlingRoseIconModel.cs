/*
 * Defines a game-specific icon model that adds nothing to the classic model; its constructor
 * passes every argument straight to the base.
 */
using SOLMETOR.Areas.Machine.Info;
using SOLMETOR.Areas.Machine.Reels;
using Evtero.Scene.V2;
using ReelsEngine;

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1034
{

	internal class SterlingRoseIconModel : ClassicIconModel
	{
		public SterlingRoseIconModel(int gapIndex, SceneObject iconsScene, SceneObject iconsAnimScene,
			SceneObject soundsScene, IIconNameConvention nameConvention, int iconCount, IconsSettings iconsSettings,
			params string[] animationNames) : base(gapIndex, iconsScene, iconsAnimScene, soundsScene, nameConvention,
			iconCount, iconsSettings, animationNames)
		{
		}
	}
}
