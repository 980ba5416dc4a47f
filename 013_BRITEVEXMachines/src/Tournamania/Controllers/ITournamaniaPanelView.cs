/*
 * Contract for the tournament panel view. The owner sets the event aggregator, session and
 * settings, then drives the display through mode, timer, countdown and level calls. The view
 * reports user actions and countdown sound needs back through events, and exposes its fade scene
 * object and a player icon rectangle.
 */
namespace BRITEVEX.Machines.Tournamania.Controllers
{
	using System;

	using Evtero;
	using Evtero.Ext.Scene;

	using Shared.API.Model.Contest;
	using Shared.Common.Model;
	using Shared.Tournamania.Model;

	using Shared.Settings;
	using View;

    public interface ITournamaniaPanelView
	{
		int PlayersOnPanelCount { get; }

		FadeSceneObject View { get; }

	    MachinesEventAggregator EventAggregator { get; set; }

	    GameSession GameSession { get; set; }

		GamerSettings GamerSettings { get; set; }

		Boolean IsOpen { get; set; }

		Rectangle GetPlayerIconRectangle { get; }

		void Init();

		void Dispose();

		void UpdateTimer();

		void SetMaintenanceMode();

		/// <summary>
		/// active defaults to false when only the time text is given.
		/// </summary>
		void SetCountdownMode(string time, bool active = false);

		void MenuPanelOnHide();

		void SetTopMostView(Evtero.Scene.V2.SceneObject topMostView);

		void ShowState(ContestPanelMode mode, Boolean isContestRunning = false);

		void SetMinLevel(Int32 minLevel, Boolean isEnough, Boolean useShortTextForm);

		void ShowRunningContest(ContestInfoModel currentContest);

		void Reset();

		void TournamaniaServiceOnTournamentWon(HistoryItemLight historyItemLight);

		event Action<Single> OnStateChange;

		event Action OnConnectToFacebookClicked;

		event Action OnOpenTournamaniaClicked;

		event Action PlayCountdownSound;
		event Action<Single> OnChangeCountdownSoundVolume;

		void ChangeCountdownSoundVolume(Single volume);
	}
}
