/*
 * Wires a fixed graph of game-flow states and transitions onto one Evtero ExclusiveState and
 * offers a small API that feeds events into it. The constructor stores its collaborators and
 * creates the shared ResponseHolder and the ExclusiveState. It then calls CreateStates before
 * CreateTransitions, because every transition factory reads a state property as its target. Nearly
 * every state and transition shares the one ResponseHolder, which DoStart fills before starting
 * the machine; only MakeRequestTransition also receives the ISpinRequestor and the game thread
 * environment. Spin, stop, bonus and response events all go out through PostEvent, and Dispose
 * stops the machine and sets Status so later posts and starts are dropped.
 */
using System;
using Evtero;
using Evtero.Events;
using Evtero.Fsm;
using ReelsEngine.BaseGame.ReelNetAPI;
using ReelsEngine.BaseGame.StateMachine.Events;
using ReelsEngine.BaseGame.StateMachine.States;
using ReelsEngine.BaseGame.StateMachine.Transitions;


namespace ReelsEngine.BaseGame.StateMachine
{
	/// <summary>
	/// TResponse must derive from SpinResponse, and the same type flows through the holder, every
	/// ResponseState, MakeRequest and the generic transitions, so one choice fixes the response
	/// shape for the whole graph. CreateStates, CreateTransitions and every transition factory are
	/// protected virtual, so a derived machine changes behaviour by overriding them.
	/// </summary>
	public class GameStateMachine<TResponse> : IDisposable
		where TResponse : SpinResponse
		{
			/// <summary>
			/// Two-value lifecycle flag: Ready from construction, Disposed after Dispose; nothing
			/// in this class sets it back to Ready.
			/// </summary>
			protected enum StateMachineStatus
			{
				Ready,
				Disposed
			}

			/// <summary>
			/// Checked by DoStart and PostEvent, both of which do nothing once it reads Disposed.
			/// </summary>
			protected StateMachineStatus Status;

			/// <summary>
			/// Used in two places: its Platform.GameThreadEnvironment goes to
			/// MakeRequestTransition, and the object itself is passed to
			/// ContextMarshaller.MarshalAsync in PostEvent.
			/// </summary>
			protected readonly Game Game;
			/// <summary>
			/// Its only consumer here is MakeRequestTransition, built in
			/// CreateMakeRequestTransitionTransition.
			/// </summary>
			protected readonly ISpinRequestor<TResponse> SpinRequestor;

			/// <summary>
			/// The single ExclusiveState that every state here is constructed with; Start,
			/// SendEvent and Stop are all called on it.
			/// </summary>
			protected readonly ExclusiveState Stm;
			/// <summary>
			/// One holder shared by reference with MakeRequest, every ResponseState and every
			/// transition except the three that lead to BeginMakeRequest; DoStart writes
			/// CurrentResponse and Resume reads it.
			/// </summary>
			protected readonly ResponseHolder<TResponse> ResponseHolder;

			/// <summary>
			/// Field order matters: Stm and ResponseHolder must exist before CreateStates, since
			/// CreateState and the MakeRequest constructor read them. CreateStates and
			/// CreateTransitions are virtual calls made from the constructor, so a derived override
			/// runs before the derived constructor body and must not rely on fields that body sets.
			/// </summary>
			public GameStateMachine(Game game, IFramePulse pulse, ISpinRequestor<TResponse> spinRequestor)
			{
				Status = StateMachineStatus.Ready;

				Game = game;
				SpinRequestor = spinRequestor;
				ResponseHolder = new ResponseHolder<TResponse>();
				// Built with 0 and given the frame pulse; Start is only called later, from
				// DoStart.
				Stm = new ExclusiveState(0);
				Stm.FramePulse = pulse;

				// States first, then transitions: each Create*Transition method reads a state
				// property as its target and would get null if the two calls were swapped.
				CreateStates();
				CreateTransitions();
			}

			/// <summary>
			/// Builds eighteen states, all plain ResponseStates via CreateState except MakeRequest,
			/// and each id string matches its property name. The state properties have private
			/// setters, Stopping excepted, so an override that skips base leaves them null.
			/// </summary>
			protected virtual void CreateStates()
			{
				Bonus = CreateState("Bonus");
				BonusRecovery = CreateState("BonusRecovery");
				FreeSpin = CreateState("FreeSpin");
				FreeSpinRecovery = CreateState("FreeSpinRecovery");
				Idle = CreateState("Idle");
				InitGame = CreateState("InitGame");
				BeginMakeRequest = CreateState("BeginMakeRequest");
				// The only state with its own type; its single incoming transition is
				// MakeRequestTransition, which shares the same ResponseHolder.
				MakeRequest = new MakeRequest<TResponse>(Stm, ResponseHolder, "MakeRequest");
				RegularSpin = CreateState("RegularSpin");
				Stopping =  CreateState("Stopping");
				Stop = CreateState("Stop");
				ImmediatelyStop = CreateState("ImmediatelyStop");
				BeginFreeSpins = CreateState("BeginFreeSpins");
				EndOfFreeSpins = CreateState("EndOfFreeSpins");
				Scatter = CreateState("Scatter");
				BeginGiftSpins = CreateState("BeginGiftSpins");
				GiftSpin = CreateState("GiftSpin");
				GiftSpinRecovery = CreateState("GiftSpinRecovery");

				// InitGame is the state Stm starts from; its five transitions lead to
				// BonusRecovery, FreeSpinRecovery, GiftSpinRecovery, Scatter or Idle.
				Stm.InitialState = InitGame;
			}

			/// <summary>
			/// Each transition is built by its factory, stored in a property, then added to its
			/// source state, so the source is fixed here and the target inside the factory. A spin
			/// as wired: Idle, FreeSpin or GiftSpin go to BeginMakeRequest, then MakeRequest, then
			/// Stopping, optionally via ImmediatelyStop, to Stop, and Stop fans out to the round
			/// outcomes.
			/// </summary>
			protected virtual void CreateTransitions()
			{
				//BeginFreeSpin's transitions
				BeginFreeSpinToFreeSpin = CreateBeginFreeSpinToFreeSpinTransition();
				// BeginFreeSpins and BeginGiftSpins each have one exit, into FreeSpin and GiftSpin
				// respectively.
				BeginFreeSpins.AddTransition(BeginFreeSpinToFreeSpin);
				BeginGiftSpinToGiftSpin = CreateBeginGiftSpinToGiftSpinTransition();
				BeginGiftSpins.AddTransition(BeginGiftSpinToGiftSpin);
				//Bonus's transitions
				BonusToFreeSpin = CreateBonusToFreeSpinTransition();
				// Bonus gets eight exits covering free spins, gift spins, Scatter and Idle; both
				// end-of-spins variants land in the same EndOfFreeSpins state.
				Bonus.AddTransition(BonusToFreeSpin);
				BonusToBeginFreeSpin = CreateBonusToBeginFreeSpinTransition();
				Bonus.AddTransition(BonusToBeginFreeSpin);
				BonusToEndFreeSpin = CreateBonusToEndFreeSpinTransition();
				Bonus.AddTransition(BonusToEndFreeSpin);
				BonusToEndGiftFreeSpin = CreateBonusToEndGiftFreeSpinTransition();
				Bonus.AddTransition(BonusToEndGiftFreeSpin);
				BonusToGiftSpin = CreateBonusToGiftSpinTransition();
				Bonus.AddTransition(BonusToGiftSpin);
				BonusToBeginGiftSpin = CreateBonusToBeginGiftSpinTransition();
				Bonus.AddTransition(BonusToBeginGiftSpin);
				BonusToIdle = CreateBonusToIdleTransition();
				Bonus.AddTransition(BonusToIdle);
				BonusToScatter = CreateBonusToScatterTransition();
				Bonus.AddTransition(BonusToScatter);
				//EndOfFreeSpins's transitions
				EndFreeSpinToIdle = CreateEndFreeSpinToIdleTransition();
				EndOfFreeSpins.AddTransition(EndFreeSpinToIdle);
				//Stop's transitions
				StopToEndFreeSpin = CreateStopToEndFreeSpinTransition();
				// Both of these lead to EndOfFreeSpins; Stop's other seven exits are added further
				// down.
				Stop.AddTransition(StopToEndFreeSpin);
				StopToEndGiftFreeSpin = CreateStopToEndGiftFreeSpinTransition();
				Stop.AddTransition(StopToEndGiftFreeSpin);
				//MakeRequest's transitions
				MakeRequestTransition = CreateMakeRequestTransitionTransition();
				// Attached to BeginMakeRequest but aimed at MakeRequest; this is the only
				// transition given the spin requestor and the game thread environment.
				BeginMakeRequest.AddTransition(MakeRequestTransition);
				//FreeSpin's transitions
				FreeSpinToMakeRequest = CreateFreeSpinToMakeRequestTransition();
				// FreeSpin, GiftSpin and Idle each reach BeginMakeRequest through a transition
				// built from the target alone, without the response holder.
				FreeSpin.AddTransition(FreeSpinToMakeRequest);
				//GiftSpin's transitions
				GiftSpinToMakeRequest = CreateGiftSpinToMakeRequestTransition();
				GiftSpin.AddTransition(GiftSpinToMakeRequest);
				GiftSpinRecoveryToGiftSpin = CreateGiftSpinRecoveryToGiftSpinTransition();
				GiftSpinRecovery.AddTransition(GiftSpinRecoveryToGiftSpin);
				GiftToEndFreeSpin = CreateGiftToEndFreeSpinTransition();
				// GiftSpin's second exit goes straight to EndOfFreeSpins.
				GiftSpin.AddTransition(GiftToEndFreeSpin);
				//Idle's transitions
				IdleToMakeRequest = CreateIdleToMakeRequestTransition();
				Idle.AddTransition(IdleToMakeRequest);
				//StopToImmediatelyStop's transitions
								StopToImmediatelyStop = CreateStopToImmediatelyStopTransition();
								// Stopping has two exits: to ImmediatelyStop, whose only exit
								// leads on to Stop, or directly to Stop.
								Stopping.AddTransition(StopToImmediatelyStop);
								//StoppingToStop's transitions
				StoppingToStop = CreateStoppingToStopTransition();
				Stopping.AddTransition(StoppingToStop);
				//InitGame's transitions
				InitToBonusRecovery = CreateInitToBonusRecoveryTransition();
				InitGame.AddTransition(InitToBonusRecovery);
				InitToFreeSpinRecovery = CreateInitToFreeSpinRecoveryTransition();
				InitGame.AddTransition(InitToFreeSpinRecovery);
				InitToGiftSpinRecovery = CreateInitToGiftSpinRecoveryTransition();
				InitGame.AddTransition(InitToGiftSpinRecovery);
				InitToScatter = CreateInitToScatterTransition();
				InitGame.AddTransition(InitToScatter);
				InitToIdle = CreateInitToIdleTransition();
				InitGame.AddTransition(InitToIdle);
				//MakeRequest's transitions
				MakeRequestToBonus = CreateMakeRequestToBonusTransition();
				// MakeRequest can go straight to Bonus; its other seven exits, added below, all
				// target Stopping.
				MakeRequest.AddTransition(MakeRequestToBonus);
				//ImmediatelyStop's transitions
				ImmediatelyStopToStop = CreateImmediatelyStopToStopTransition();
				ImmediatelyStop.AddTransition(ImmediatelyStopToStop);
				MakeRequestToStopBeginFreeSpin = CreateMakeRequestToStopBeginFreeSpinTransition();
				MakeRequest.AddTransition(MakeRequestToStopBeginFreeSpin);
				MakeRequestToStopBeginGift = CreateMakeRequestToStopBeginGiftTransition();
				MakeRequest.AddTransition(MakeRequestToStopBeginGift);
				MakeRequestToStopBonus = CreateMakeRequestToStopBonusTransition();
				MakeRequest.AddTransition(MakeRequestToStopBonus);
				MakeRequestToStopFreeSpin = CreateMakeRequestToStopFreeSpinTransition();
				MakeRequest.AddTransition(MakeRequestToStopFreeSpin);
				MakeRequestToStopGift = CreateMakeRequestToStopGiftTransition();
				MakeRequest.AddTransition(MakeRequestToStopGift);
				MakeRequestToStopRegularSpin = CreateMakeRequestToStopRegularSpinTransition();
				MakeRequest.AddTransition(MakeRequestToStopRegularSpin);
				MakeRequestToStopScatter = CreateMakeRequestToStopScatterTransition();
				MakeRequest.AddTransition(MakeRequestToStopScatter);
				//RegularSpin's transitions
				RegularSpinToIdle = CreateRegularSpinToIdleTransition();
				// RegularSpin's only exit is Idle, which closes the plain spin loop back to
				// BeginMakeRequest.
				RegularSpin.AddTransition(RegularSpinToIdle);
				//Scatter's transitions
				ScatterToBonus = CreateScatterToBonusTransition();
				// Scatter gets eight exits, the same free-spin and gift-spin targets as Bonus but
				// with Bonus and RegularSpin in place of Scatter and Idle.
				Scatter.AddTransition(ScatterToBonus);
				ScatterToRegularSpin = CreateScatterToRegularSpinTransition();
				Scatter.AddTransition(ScatterToRegularSpin);
				ScatterToBeginFreeSpin = CreateScatterToBeginFreeSpinTransition();
				Scatter.AddTransition(ScatterToBeginFreeSpin);
				ScatterToBeginGiftSpin = CreateScatterToBeginGiftSpinTransition();
				Scatter.AddTransition(ScatterToBeginGiftSpin);
				ScatterToFreeSpin = CreateScatterToFreeSpinTransition();
				Scatter.AddTransition(ScatterToFreeSpin);
				ScatterToGiftSpin = CreateScatterToGiftSpinTransition();
				Scatter.AddTransition(ScatterToGiftSpin);
				ScatterToEndFreespin = CreateScatterToEndFreespinTransition();
				Scatter.AddTransition(ScatterToEndFreespin);
				ScatterToEndGiftFreespin = CreateScatterToEndGiftFreespinTransition();
				Scatter.AddTransition(ScatterToEndGiftFreespin);
				//Stop's transitions
				StopToBeginFreeSpin = CreateStopToBeginFreeSpinTransition();
				// With the two added above, Stop's targets are EndOfFreeSpins, BeginFreeSpins,
				// BeginGiftSpins, Bonus, FreeSpin, GiftSpin, RegularSpin and Scatter; it has no
				// direct exit to Idle.
				Stop.AddTransition(StopToBeginFreeSpin);
				StopToBeginGiftSpin = CreateStopToBeginGiftSpinTransition();
				Stop.AddTransition(StopToBeginGiftSpin);
				StopToBonus = CreateStopToBonusTransition();
				Stop.AddTransition(StopToBonus);
				StopToFreeSpin = CreateStopToFreeSpinTransition();
				Stop.AddTransition(StopToFreeSpin);
				StopToGiftSpin = CreateStopToGiftSpinTransition();
				Stop.AddTransition(StopToGiftSpin);
				StopToRegularSpin = CreateStopToRegularSpinTransition();
				Stop.AddTransition(StopToRegularSpin);
				StopToScatter = CreateStopToScatterTransition();
				Stop.AddTransition(StopToScatter);
				//FreeSpinRecovery 's transitions
				FreeSpinRecoveryToFreeSpin = CreateFreeSpinRecoveryToFreeSpinTransition();
				// Each recovery state leads into its running mode: FreeSpinRecovery to FreeSpin,
				// GiftSpinRecovery (above) to GiftSpin, BonusRecovery to Bonus.
				FreeSpinRecovery.AddTransition(FreeSpinRecoveryToFreeSpin);
				//BonusRecovery 's transitions
				BonusRecoveryToBonus = CreateBonusRecoveryToBonusTransition();
				BonusRecovery.AddTransition(BonusRecoveryToBonus);
				// The only transition in the graph whose target is InitGame, so BonusRecovery can
				// send the machine back through the initial choice.
				BonusRecoveryToInit = CreateBonusRecoveryToInitTransition();
				BonusRecovery.AddTransition(BonusRecoveryToInit);
			}
			
			//state properties
			public ResponseState<TResponse> Bonus { get; private set; }
			/// <summary>
			/// Assigned once in CreateStates; the private setters mean only this class assigns
			/// them.
			/// </summary>
			public ResponseState<TResponse> BonusRecovery { get; private set; }
			public ResponseState<TResponse> BeginFreeSpins { get; private set; }
			public ResponseState<TResponse> FreeSpin { get; private set; }
			public ResponseState<TResponse> EndOfFreeSpins { get; private set; }
			public ResponseState<TResponse> FreeSpinRecovery { get; private set; }
			public ResponseState<TResponse> Idle { get; private set; }
			public ResponseState<TResponse> InitGame { get; private set; }
			public ResponseState<TResponse> BeginMakeRequest { get; private set; }
			public MakeRequest<TResponse> MakeRequest { get; private set; }
			public ResponseState<TResponse> RegularSpin { get; private set; }
			/// <summary>
			/// Protected with a protected setter, so a subclass can reassign it; the seven
			/// MakeRequestToStop* factories read it when CreateTransitions runs.
			/// </summary>
			protected ResponseState<TResponse> Stopping { get; set; }
			public ResponseState<TResponse> Stop { get; private set; }
			public ResponseState<TResponse> ImmediatelyStop { get; private set; }
			public ResponseState<TResponse> Scatter { get; private set; }
			public ResponseState<TResponse> BeginGiftSpins { get; private set; }
			public ResponseState<TResponse> GiftSpinRecovery { get; private set; }
			public ResponseState<TResponse> GiftSpin { get; private set; }

			//transitons' creation
			protected virtual MakeRequestTransition<TResponse> CreateMakeRequestTransitionTransition()
			{
				// The only factory that passes more than target and holder, and it dereferences
				// Game.Platform during construction.
				return new MakeRequestTransition<TResponse>(MakeRequest, SpinRequestor, Game.Platform.GameThreadEnvironment, ResponseHolder);
			}
			/// <summary>
			/// Each factory below returns a new transition aimed at the state property named in its
			/// type, reading that property when called, so it must run after CreateStates. An
			/// override may return any subclass of the declared transition type.
			/// </summary>
			protected virtual BeginFreeSpinToFreeSpin<TResponse> CreateBeginFreeSpinToFreeSpinTransition()
			{
				return new BeginFreeSpinToFreeSpin<TResponse>(FreeSpin, ResponseHolder);
			}
			protected virtual BeginGiftSpinToGiftSpin<TResponse> CreateBeginGiftSpinToGiftSpinTransition()
			{
				return new BeginGiftSpinToGiftSpin<TResponse>(GiftSpin, ResponseHolder);
			}
			protected virtual BonusToFreeSpin<TResponse> CreateBonusToFreeSpinTransition()
			{
				return new BonusToFreeSpin<TResponse>(FreeSpin, ResponseHolder);
			}
			protected virtual BonusToBeginFreeSpin<TResponse> CreateBonusToBeginFreeSpinTransition()
			{
				return new BonusToBeginFreeSpin<TResponse>(BeginFreeSpins, ResponseHolder);
			}
			protected virtual BonusToEndFreeSpin<TResponse> CreateBonusToEndFreeSpinTransition()
			{
				return new BonusToEndFreeSpin<TResponse>(EndOfFreeSpins, ResponseHolder);
			}
			protected virtual BonusToEndGiftFreeSpin<TResponse> CreateBonusToEndGiftFreeSpinTransition()
			{
				return new BonusToEndGiftFreeSpin<TResponse>(EndOfFreeSpins, ResponseHolder);
			}
			protected virtual BonusToGiftSpin<TResponse> CreateBonusToGiftSpinTransition()
			{
				return new BonusToGiftSpin<TResponse>(GiftSpin, ResponseHolder);
			}
			protected virtual BonusToBeginGiftSpin<TResponse> CreateBonusToBeginGiftSpinTransition()
			{
				return new BonusToBeginGiftSpin<TResponse>(BeginGiftSpins, ResponseHolder);
			}
			protected virtual BonusToIdle<TResponse> CreateBonusToIdleTransition()
			{
				return new BonusToIdle<TResponse>(Idle, ResponseHolder);
			}
			protected virtual BonusToScatter<TResponse> CreateBonusToScatterTransition()
			{
				return new BonusToScatter<TResponse>(Scatter, ResponseHolder);
			}
			protected virtual EndFreeSpinToIdle<TResponse> CreateEndFreeSpinToIdleTransition()
			{
				return new EndFreeSpinToIdle<TResponse>(Idle, ResponseHolder);
			}
			protected virtual StopToEndFreeSpin<TResponse> CreateStopToEndFreeSpinTransition()
			{
				return new StopToEndFreeSpin<TResponse>(EndOfFreeSpins, ResponseHolder);
			}
			protected virtual StopToEndGiftFreeSpin<TResponse> CreateStopToEndGiftFreeSpinTransition()
			{
				return new StopToEndGiftFreeSpin<TResponse>(EndOfFreeSpins, ResponseHolder);
			}
			/// <summary>
			/// Built without ResponseHolder, like GiftSpinToMakeRequest and IdleToMakeRequest; all
			/// three aim at BeginMakeRequest, not MakeRequest, so every request passes through
			/// MakeRequestTransition.
			/// </summary>
			protected virtual FreeSpinToMakeRequest CreateFreeSpinToMakeRequestTransition()
			{
				return new FreeSpinToMakeRequest(BeginMakeRequest);
			}
			protected virtual GiftSpinToMakeRequest CreateGiftSpinToMakeRequestTransition()
			{
				return new GiftSpinToMakeRequest(BeginMakeRequest);
			}
			protected virtual GiftSpinRecoveryToGiftSpin<TResponse> CreateGiftSpinRecoveryToGiftSpinTransition()
			{
				return new GiftSpinRecoveryToGiftSpin<TResponse>(GiftSpin, ResponseHolder);
			}
			protected virtual GiftToEndFreeSpin<TResponse> CreateGiftToEndFreeSpinTransition()
			{
				return new GiftToEndFreeSpin<TResponse>(EndOfFreeSpins, ResponseHolder);
			}
			protected virtual IdleToMakeRequest CreateIdleToMakeRequestTransition()
			{
				return new IdleToMakeRequest(BeginMakeRequest);
			}
			protected virtual StopToImmediatelyStop<TResponse> CreateStopToImmediatelyStopTransition()
			{
				// Named for Stop, but CreateTransitions adds it to Stopping.
				return new StopToImmediatelyStop<TResponse>(ImmediatelyStop, ResponseHolder);
			}
			protected virtual StoppingToStop<TResponse> CreateStoppingToStopTransition()
			{
				return new StoppingToStop<TResponse>(Stop, ResponseHolder);
			}
			protected virtual InitToBonusRecovery<TResponse> CreateInitToBonusRecoveryTransition()
			{
				return new InitToBonusRecovery<TResponse>(BonusRecovery, ResponseHolder);
			}
			protected virtual InitToFreeSpinRecovery<TResponse> CreateInitToFreeSpinRecoveryTransition()
			{
				return new InitToFreeSpinRecovery<TResponse>(FreeSpinRecovery, ResponseHolder);
			}
			protected virtual InitToGiftSpinRecovery<TResponse> CreateInitToGiftSpinRecoveryTransition()
			{
				return new InitToGiftSpinRecovery<TResponse>(GiftSpinRecovery, ResponseHolder);
			}
			protected virtual InitToScatter<TResponse> CreateInitToScatterTransition()
			{
				return new InitToScatter<TResponse>(Scatter, ResponseHolder);
			}
			protected virtual InitToIdle<TResponse> CreateInitToIdleTransition()
			{
				return new InitToIdle<TResponse>(Idle, ResponseHolder);
			}
			protected virtual MakeRequestToBonus<TResponse> CreateMakeRequestToBonusTransition()
			{
				return new MakeRequestToBonus<TResponse>(Bonus, ResponseHolder);
			}
			protected virtual ImmediatelyStopToStop<TResponse> CreateImmediatelyStopToStopTransition()
			{
				return new ImmediatelyStopToStop<TResponse>(Stop, ResponseHolder);
			}
			protected virtual MakeRequestToStopBeginFreeSpin<TResponse> CreateMakeRequestToStopBeginFreeSpinTransition()
			{
				// All seven MakeRequestToStop* factories target Stopping, read from its property
				// at call time.
				return new MakeRequestToStopBeginFreeSpin<TResponse>(Stopping, ResponseHolder);
			}
			protected virtual MakeRequestToStopBeginGift<TResponse> CreateMakeRequestToStopBeginGiftTransition()
			{
				return new MakeRequestToStopBeginGift<TResponse>(Stopping, ResponseHolder);
			}
			protected virtual MakeRequestToStopBonus<TResponse> CreateMakeRequestToStopBonusTransition()
			{
				return new MakeRequestToStopBonus<TResponse>(Stopping, ResponseHolder);
			}
			protected virtual MakeRequestToStopFreeSpin<TResponse> CreateMakeRequestToStopFreeSpinTransition()
			{
				return new MakeRequestToStopFreeSpin<TResponse>(Stopping, ResponseHolder);
			}
			protected virtual MakeRequestToStopGift<TResponse> CreateMakeRequestToStopGiftTransition()
			{
				return new MakeRequestToStopGift<TResponse>(Stopping, ResponseHolder);
			}
			protected virtual MakeRequestToStopRegularSpin<TResponse> CreateMakeRequestToStopRegularSpinTransition()
			{
				return new MakeRequestToStopRegularSpin<TResponse>(Stopping, ResponseHolder);
			}
			protected virtual MakeRequestToStopScatter<TResponse> CreateMakeRequestToStopScatterTransition()
			{
				return new MakeRequestToStopScatter<TResponse>(Stopping, ResponseHolder);
			}
			protected virtual RegularSpinToIdle<TResponse> CreateRegularSpinToIdleTransition()
			{
				return new RegularSpinToIdle<TResponse>(Idle, ResponseHolder);
			}
			protected virtual ScatterToBonus<TResponse> CreateScatterToBonusTransition()
			{
				return new ScatterToBonus<TResponse>(Bonus, ResponseHolder);
			}
			protected virtual ScatterToRegularSpin<TResponse> CreateScatterToRegularSpinTransition()
			{
				return new ScatterToRegularSpin<TResponse>(RegularSpin, ResponseHolder);
			}
			protected virtual ScatterToBeginFreeSpin<TResponse> CreateScatterToBeginFreeSpinTransition()
			{
				return new ScatterToBeginFreeSpin<TResponse>(BeginFreeSpins, ResponseHolder);
			}
			protected virtual ScatterToBeginGiftSpin<TResponse> CreateScatterToBeginGiftSpinTransition()
			{
				return new ScatterToBeginGiftSpin<TResponse>(BeginGiftSpins, ResponseHolder);
			}
			protected virtual ScatterToFreeSpin<TResponse> CreateScatterToFreeSpinTransition()
			{
				return new ScatterToFreeSpin<TResponse>(FreeSpin, ResponseHolder);
			}
			protected virtual ScatterToGiftSpin<TResponse> CreateScatterToGiftSpinTransition()
			{
				return new ScatterToGiftSpin<TResponse>(GiftSpin, ResponseHolder);
			}
			protected virtual ScatterToEndFreespin<TResponse> CreateScatterToEndFreespinTransition()
			{
				return new ScatterToEndFreespin<TResponse>(EndOfFreeSpins, ResponseHolder);
			}
			protected virtual ScatterToEndGiftFreespin<TResponse> CreateScatterToEndGiftFreespinTransition()
			{
				return new ScatterToEndGiftFreespin<TResponse>(EndOfFreeSpins, ResponseHolder);
			}
			protected virtual StopToBeginFreeSpin<TResponse> CreateStopToBeginFreeSpinTransition()
			{
				return new StopToBeginFreeSpin<TResponse>(BeginFreeSpins, ResponseHolder);
			}
			protected virtual StopToBeginGiftSpin<TResponse> CreateStopToBeginGiftSpinTransition()
			{
				return new StopToBeginGiftSpin<TResponse>(BeginGiftSpins, ResponseHolder);
			}
			protected virtual StopToBonus<TResponse> CreateStopToBonusTransition()
			{
				return new StopToBonus<TResponse>(Bonus, ResponseHolder);
			}
			protected virtual StopToFreeSpin<TResponse> CreateStopToFreeSpinTransition()
			{
				return new StopToFreeSpin<TResponse>(FreeSpin, ResponseHolder);
			}
			protected virtual StopToGiftSpin<TResponse> CreateStopToGiftSpinTransition()
			{
				return new StopToGiftSpin<TResponse>(GiftSpin, ResponseHolder);
			}
			protected virtual StopToRegularSpin<TResponse> CreateStopToRegularSpinTransition()
			{
				return new StopToRegularSpin<TResponse>(RegularSpin, ResponseHolder);
			}
			protected virtual StopToScatter<TResponse> CreateStopToScatterTransition()
			{
				return new StopToScatter<TResponse>(Scatter, ResponseHolder);
			}
			protected virtual FreeSpinRecoveryToFreeSpin<TResponse> CreateFreeSpinRecoveryToFreeSpinTransition()
			{
				return new FreeSpinRecoveryToFreeSpin<TResponse>(FreeSpin, ResponseHolder);
			}
			protected virtual BonusRecoveryToBonus<TResponse> CreateBonusRecoveryToBonusTransition()
			{
				return new BonusRecoveryToBonus<TResponse>(Bonus, ResponseHolder);
			}
			protected virtual BonusRecoveryToInit<TResponse> CreateBonusRecoveryToInitTransition()
			{
				// Targets InitGame, so a bonus recovery can return to the same entry choice made
				// at start.
				return new BonusRecoveryToInit<TResponse>(InitGame, ResponseHolder);
			}

			//transitions property
			protected StoppingToStop<TResponse> StoppingToStop { get; private set; }
			protected StopToImmediatelyStop<TResponse> StopToImmediatelyStop { get; private set; }
			protected MakeRequestTransition<TResponse> MakeRequestTransition { get; private set; }
			public BeginFreeSpinToFreeSpin<TResponse> BeginFreeSpinToFreeSpin { get; private set; }
			public BeginGiftSpinToGiftSpin<TResponse> BeginGiftSpinToGiftSpin { get; private set; }
			public BonusToFreeSpin<TResponse> BonusToFreeSpin { get; private set; }
			public BonusToBeginFreeSpin<TResponse> BonusToBeginFreeSpin { get; private set; }
			public BonusToEndFreeSpin<TResponse> BonusToEndFreeSpin { get; private set; }
			public BonusToEndGiftFreeSpin<TResponse> BonusToEndGiftFreeSpin { get; private set; }
			public BonusToGiftSpin<TResponse> BonusToGiftSpin { get; private set; }
			public BonusToBeginGiftSpin<TResponse> BonusToBeginGiftSpin { get; private set; }
			public BonusToIdle<TResponse> BonusToIdle { get; private set; }
			public BonusToScatter<TResponse> BonusToScatter { get; private set; }
			public EndFreeSpinToIdle<TResponse> EndFreeSpinToIdle { get; private set; }
			public StopToEndFreeSpin<TResponse> StopToEndFreeSpin { get; private set; }
			public StopToEndGiftFreeSpin<TResponse> StopToEndGiftFreeSpin { get; private set; }
			public GiftSpinToMakeRequest GiftSpinToMakeRequest { get; private set; }
			public GiftToEndFreeSpin<TResponse> GiftToEndFreeSpin { get; private set; }
			public MakeRequestToBonus<TResponse> MakeRequestToBonus { get; private set; }
			public MakeRequestToStopBeginFreeSpin<TResponse> MakeRequestToStopBeginFreeSpin { get; private set; }
			public MakeRequestToStopBeginGift<TResponse> MakeRequestToStopBeginGift { get; private set; }
			public MakeRequestToStopGift<TResponse> MakeRequestToStopGift { get; private set; }
			public MakeRequestToStopScatter<TResponse> MakeRequestToStopScatter { get; private set; }
			public ScatterToBonus<TResponse> ScatterToBonus { get; private set; }
			public ScatterToRegularSpin<TResponse> ScatterToRegularSpin { get; private set; }
			public ScatterToBeginFreeSpin<TResponse> ScatterToBeginFreeSpin { get; private set; }
			public ScatterToBeginGiftSpin<TResponse> ScatterToBeginGiftSpin { get; private set; }
			public ScatterToFreeSpin<TResponse> ScatterToFreeSpin { get; private set; }
			public ScatterToGiftSpin<TResponse> ScatterToGiftSpin { get; private set; }
			public ScatterToEndFreespin<TResponse> ScatterToEndFreespin { get; private set; }
			public ScatterToEndGiftFreespin<TResponse> ScatterToEndGiftFreespin { get; private set; }
			public StopToBeginFreeSpin<TResponse> StopToBeginFreeSpin { get; private set; }
			public StopToBeginGiftSpin<TResponse> StopToBeginGiftSpin { get; private set; }
			public StopToGiftSpin<TResponse> StopToGiftSpin { get; private set; }
			public StopToScatter<TResponse> StopToScatter { get; private set; }
			public FreeSpinToMakeRequest FreeSpinToMakeRequest { get; private set; }
			public IdleToMakeRequest IdleToMakeRequest { get; private set; }
			public ImmediatelyStopToStop<TResponse> ImmediatelyStopToStop { get; private set; }
			public InitToBonusRecovery<TResponse> InitToBonusRecovery { get; private set; }
			public InitToScatter<TResponse> InitToScatter { get; private set; }
			public InitToIdle<TResponse> InitToIdle { get; private set; }
			public InitToFreeSpinRecovery<TResponse> InitToFreeSpinRecovery { get; private set; }
			public InitToGiftSpinRecovery<TResponse> InitToGiftSpinRecovery { get; private set; }
			public GiftSpinRecoveryToGiftSpin<TResponse> GiftSpinRecoveryToGiftSpin { get; private set; }
			public MakeRequestToStopBonus<TResponse> MakeRequestToStopBonus { get; private set; }
			public MakeRequestToStopFreeSpin<TResponse> MakeRequestToStopFreeSpin { get; private set; }
			public MakeRequestToStopRegularSpin<TResponse> MakeRequestToStopRegularSpin { get; private set; }
			public RegularSpinToIdle<TResponse> RegularSpinToIdle { get; private set; }
			/// <summary>
			/// Unlike its neighbours, this has a protected setter; reassigning it later does not
			/// change the instance already added to Stop.
			/// </summary>
			public StopToBonus<TResponse> StopToBonus { get; protected set; }
			public StopToFreeSpin<TResponse> StopToFreeSpin { get; private set; }
			public StopToRegularSpin<TResponse> StopToRegularSpin { get; private set; }
			public BonusRecoveryToBonus<TResponse> BonusRecoveryToBonus { get; private set; }
			public BonusRecoveryToInit<TResponse> BonusRecoveryToInit { get; private set; }
			public FreeSpinRecoveryToFreeSpin<TResponse> FreeSpinRecoveryToFreeSpin { get; private set; }

			public void DoSpin()
			{
				// Only posts a SpinEvent through PostEvent; any state change is left to the
				// current state's transitions, and after Dispose nothing is posted.
				PostEvent(new SpinEvent());
			}

			public void DoStop()
			{
				// Same path as DoSpin, with a StopEvent.
				PostEvent(new StopEvent());
			}

			public void ToBonus()
			{
				// Same path as DoSpin, with a BonusEvent; the method itself does not change state.
				PostEvent(new BonusEvent());
			}


			/// <summary>
			/// Stores the response before Stm.Start, so states and transitions holding the shared
			/// ResponseHolder can read it from the start. The same response is then posted as a
			/// ResponseEvent. Start runs synchronously here while the event goes through the
			/// marshaller, and after Dispose the whole call does nothing.
			/// </summary>
			public void DoStart(TResponse response)
			{
				if (Status != StateMachineStatus.Disposed)
				{
					ResponseHolder.CurrentResponse = response;
					Stm.Start();
					PostEvent(new ResponseEvent<TResponse>(response));
				}
			}

			public void Resume()
			{
				// With nothing stored yet, Resume does nothing; otherwise it restarts with the
				// value currently in the shared holder, which need not be the one first passed to
				// DoStart.
				if(ResponseHolder.CurrentResponse!=null)
				{
					DoStart(ResponseHolder.CurrentResponse);
				}
			}

			/// <summary>
			/// Gives every plain state the same Stm and ResponseHolder; it is not virtual, so only
			/// the id varies.
			/// </summary>
			protected ResponseState<TResponse> CreateState(string id)
			{
				return new ResponseState<TResponse>(Stm, id, ResponseHolder);
			}

			/// <summary>
			/// Wraps Stm.SendEvent in a lambda handed to ContextMarshaller.MarshalAsync together
			/// with Game, so when and where the event is sent is decided there, not by the caller.
			/// Status is checked here, at posting time.
			/// </summary>
			protected void PostEvent(Event e)
			{
				if (Status != StateMachineStatus.Disposed)
				{
					ContextMarshaller.MarshalAsync(Game, () => Stm.SendEvent(e));
				}
			}

			/// <summary>
			/// Stops Stm first, then sets Disposed, after which DoStart, Resume and PostEvent do
			/// nothing.
			/// </summary>
			public void Dispose()
			{
				Stm.Stop();
				Status = StateMachineStatus.Disposed;
			}
		}
}
