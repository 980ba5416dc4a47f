namespace VDS.Areas.MachineScreen.Slots.Game1054
{
	using SOLMETOR.Areas.Machine.Components;
	using SOLMETOR.Areas.MachineScreen.Slots.Game1028;
	using SOLMETOR.Slots.Game1003;

	/// <summary>
	/// Описывает стартап для игрового автомата.
	/// </summary>
	internal class HotRapidFireJackpotComponents : RapidFireJackpotComponents
	{
		/// <summary>
		/// Инициализирует новый экземпляр <see cref="HotRapidFireJackpotComponents" /> class.
		/// </summary>
		/// <param name="controllerContext">Фабрика создания контроллеров.</param>
		public HotRapidFireJackpotComponents(ComponentFactory controllerContext)
			: base(controllerContext)
		{
		}

		/// <summary>
		/// The base components are registered first so the two Replace calls have entries to swap.
		/// </summary>
		protected override void Configure()
		{
			base.Configure();

			// Changing ReelConfigComponent for custom config with another skin
			Replace<RapidFireReelConfigComponent, HotRapidFireJackpotReelConfigComponent>();

			// Changing StartBonusGameComponent for custom implementation
			Replace<RapidFireStartBonusGameComponent, HotRapidFreStartBonusGameComponent>();
		}
	}
}
