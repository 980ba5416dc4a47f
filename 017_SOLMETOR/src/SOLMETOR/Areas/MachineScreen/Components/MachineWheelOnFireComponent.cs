/*
 * Replaces the machine's regular banner with a numbered fire banner when the game's
 * WheelOnFireType is positive. On initialization it collects scene objects BannerWheelOnFire1,
 * BannerWheelOnFire2 and so on, plus the plain Banner. On start the regular banner gets "hide" and
 * the banner at index type minus one gets "st_0".
 */
using System.Collections.Generic;
using Evtero.Ext;
using Evtero.Scene.V2;

using SOLMETOR.Areas.Machine;
using BRITEVEX.Shared.Common.Model;


// ReSharper disable once CheckNamespace
namespace SOLMETOR.Areas.MachineScreen.Components
{
	class MachineWheelOnFireComponent : SlotComponentBase
	{
		readonly GameSession _gameSession;
		private SceneObject _bannerRegular;
		private List<SceneObject> _wheelOnFireBanners;

		public MachineWheelOnFireComponent(GameSession gameSession)
		{
			_gameSession = gameSession;
		}

		protected override void OnInitialize()
		{
			base.OnInitialize();
			
			_wheelOnFireBanners = new List<SceneObject>();
			var rootScene = GameEnvironment.RootScene;
			SceneObject labelObj;
			
			// The search stops at the first missing number, so with ids 1, 2 and 4 the fourth
			// banner is never collected.
			for (var i = 1; (labelObj = rootScene.FindById<SceneObject>($"BannerWheelOnFire{i}")) != null; i++)
				_wheelOnFireBanners.Add(labelObj);

			_bannerRegular = rootScene.FindById<SceneObject>("Banner");
		}

		protected override void OnStart()
		{
			base.OnStart();

			var gameModel = _gameSession.Games.GetById(GameId);

			if (_wheelOnFireBanners.IsNullOrEmpty() || _bannerRegular == null || gameModel.WheelOnFireType <= 0)
				return;
			
			_bannerRegular.PostStateMachineEvent("hide");
			// Type 1 maps to BannerWheelOnFire1 at list index 0.
			_wheelOnFireBanners[gameModel.WheelOnFireType - 1].PostStateMachineEvent("st_0");
		}
	}
}
