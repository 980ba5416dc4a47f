/*
 * Maps numeric game ids to slot definitions that are built only when first asked for. Each
 * definition pairs a components object with a SlotParams layout. The constructor fills the table
 * once through Init. GetSlotData forces the lazy entry for a known id; for an unknown id it
 * returns one cached stand slot when StandMode.On, and throws otherwise. Each SlotData then builds
 * and caches its component array and type list on first access, and gives every component the same
 * SlotParams. Dispose empties the table, so later lookups behave as if no id were registered.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SOLMETOR.Areas.Machine;
using SOLMETOR.Areas.Machine.Components;
using SOLMETOR.Areas.Machine.Components.Infra;
using SOLMETOR.Areas.Machine.Info;
using SOLMETOR.Areas.MachineScreen.Slots.Core.ClassicLongIcons;
using SOLMETOR.Areas.MachineScreen.Slots.Game1002;
using SOLMETOR.Areas.MachineScreen.Slots.Game1007;
using SOLMETOR.Areas.MachineScreen.Slots.Game1008;
using SOLMETOR.Areas.MachineScreen.Slots.Game1014;
using SOLMETOR.Areas.MachineScreen.Slots.Game1017;
using SOLMETOR.Areas.MachineScreen.Slots.Game1021;
using SOLMETOR.Areas.MachineScreen.Slots.Game1022;
using SOLMETOR.Areas.MachineScreen.Slots.Game1024;
using SOLMETOR.Areas.MachineScreen.Slots.Game1026;
using SOLMETOR.Areas.MachineScreen.Slots.Game1027;
using SOLMETOR.Areas.MachineScreen.Slots.Game1028;
using SOLMETOR.Areas.MachineScreen.Slots.Game1029;
using SOLMETOR.Areas.MachineScreen.Slots.Game1032;
using SOLMETOR.Areas.MachineScreen.Slots.Game1034;
using SOLMETOR.Areas.MachineScreen.Slots.Game1035;
using SOLMETOR.Areas.MachineScreen.Slots.Game1036;
using SOLMETOR.Areas.MachineScreen.Slots.Game1037;
using SOLMETOR.Areas.MachineScreen.Slots.Game1038;
using SOLMETOR.Areas.MachineScreen.Slots.Game1041;
using SOLMETOR.Areas.MachineScreen.Slots.Game1042;
using SOLMETOR.Areas.MachineScreen.Slots.Game1047;
using SOLMETOR.Areas.MachineScreen.Slots.Game1048;
using SOLMETOR.Areas.MachineScreen.Slots.Game1049;
using SOLMETOR.Areas.MachineScreen.Slots.Game1050;
using SOLMETOR.Areas.MachineScreen.Slots.Game1051;
using SOLMETOR.Areas.MachineScreen.Slots.Game1052;
using SOLMETOR.Areas.MachineScreen.Slots.Game1053;
using SOLMETOR.Slots.Game1000;
using SOLMETOR.Slots.Game1003;
using SOLMETOR.Slots.Game1004;
using SOLMETOR.Slots.Game1006;
using SOLMETOR.Slots.Game1009;
using SOLMETOR.Slots.Game1011;
using SOLMETOR.Slots.Game1012;
using SOLMETOR.Slots.Game1013;
using SOLMETOR.Slots.Game1015;
using SOLMETOR.Slots.Game1016;
using SOLMETOR.Slots.Game1018;
using SOLMETOR.Slots.Game1030;
using SOLMETOR.Slots.Game1031;
using VDS.Areas.MachineScreen.Components;
using VDS.Areas.MachineScreen.Slots.Game1039;
using VDS.Areas.MachineScreen.Slots.Game1040;
using VDS.Areas.MachineScreen.Slots.Game1054;
using VDS.Areas.MachineScreen.Slots.Game1056;
using BRITEVEX.Shared.Common;
using SF.Common;

namespace VDS.Areas.MachineScreen
{
	/// <summary>
	/// Registry of slot definitions keyed by game id; every definition shares the one
	/// ComponentFactory passed in, and nothing in the table is constructed until GetSlotData is
	/// called for its id.
	/// </summary>
	public class MachineTable : IMachineTable, IDisposable
	{
		/// <summary>
		/// Captured by every factory lambda in Init and by the stand fallback, so every components
		/// object this table creates receives this same factory instance.
		/// </summary>
		readonly ComponentFactory _controllerContext;

		/// <summary>
		/// Keyed by game id; wrapping each value in Lazy means building the dictionary in Init
		/// costs no component construction, and each entry's SlotData is created at most once, on
		/// the first Value read.
		/// </summary>
		Dictionary<int, Lazy<SlotData>> _slots;
		/// <summary>
		/// Shared fallback for every unregistered id while stand mode is on; null until the first
		/// such request, then reused for all later ones.
		/// </summary>
		SlotData _standSlot;

		/// <summary>
		/// Init runs here, so _slots is non-null before IsSupported, SupportedGames or GetSlotData
		/// can be reached.
		/// </summary>
		public MachineTable(ComponentFactory controllerContext)
		{
		    _controllerContext = controllerContext;

		    Init();
		}

		/// <summary>
		/// Replaces _slots with a fresh table. The collection initializer calls Add for each pair,
		/// so a repeated key throws ArgumentException and construction fails. Identical argument
		/// lists under different ids, such as 1000 and 1019, or 1018 and 1058, still produce
		/// separate SlotData objects with separate component caches. Ids with no pair here, such as
		/// 1028 and 1057, report as unsupported.
		/// </summary>
		void Init()
		{
			// Positional arguments follow the SlotParams constructor order; named arguments
			// (chaos, @lock, filler, filler2, scatterPaysMessage, iconsSettings, perspectiveScale)
			// let an entry set a later optional parameter without listing the ones before it. Each
			// lambda builds a new components object around _controllerContext.
			_slots = new Dictionary<int, Lazy<SlotData>>
			{
				{1000, new Lazy<SlotData>(() => new SlotData(new DoubleJewelsComponents(_controllerContext), new SlotParams(3, 5, 8, 8, false, null, null, new[] { 2 }, chaos: new Dictionary<int, int[]>
				{
					{0, new[] { 2 }},
					{1, new[] { 2 }},
					{2, new[] { 2 }},
					{3, new[] { 2 }},
					{4, new[] { 2 }}
				})))},
				{1001, new Lazy<SlotData>(() => new SlotData(new ClassicSlotComponents(_controllerContext), new SlotParams(3, 5, 7, 7)))},
				{1002, new Lazy<SlotData>(() => new SlotData(new RapidCashComponents(_controllerContext), new SlotParams(3, 5, 6, 6, false, null, null, new []{0})))},
				{1003, new Lazy<SlotData>(() => new SlotData(
					new RapidFireComponents(_controllerContext),
					new SlotParams(
						5,
						3,
						13,
						-1,
						false,
						new []{2},
						new []{1},
						new []{0, 10},
						scatterPaysMessage: new SlotInfoMessage("{1} RAPID FIRE PAYS {0}"))))},
				{1004, new Lazy<SlotData>(() => new SlotData(
					new HeistComponents(_controllerContext),
					new SlotParams(
						5,
						5,
						15,
						13,
						chaos: new Dictionary<int, int[]>
						{
							{0, new[] { 11, 10, 9, 8}},
							{1, new[] { 12, 10, 9, 8}},
							{2, new[] { 12, 11, 9, 8}},
							{3, new[] { 12, 11, 10, 8}},
							{4, new[] { 12, 11, 10, 9}}
						})))},
				{1005, new Lazy<SlotData>(() => new SlotData(new ClassicSlotComponents(_controllerContext), new SlotParams(3, 5, 7, 7)))},
				{1006, new Lazy<SlotData>(() => new SlotData(new TrippleSweetsComponents(_controllerContext), new SlotParams
				(
					3,
					3,
					7,
					-1,
					false,
					new[] {0},
					new[] {6},
					new[] {6},
					scatterPaysMessage: new SlotInfoMessage("SCATTER PAYS {0}")
				)))},
				{1007, new Lazy<SlotData>(() => new SlotData(new ReigningDiamondsComponents(_controllerContext), new SlotParams(
					5,
					5,
					13,
					13,
					chaos: new Dictionary<int, int[]>
					{
						{0, new[] { 0, 11, 10, 9, 8}},
						{1, new[] { 0, 12, 10, 9, 8}},
						{2, new[] { 0, 12, 11, 9, 8}},
						{3, new[] { 0, 12, 11, 10, 8}},
						{4, new[] { 0, 12, 11, 10, 9}}
					})))},
				{1008, new Lazy<SlotData>(() => new SlotData(new AllAmericanClassicComponents(_controllerContext), new SlotParams(3, 5, 7, 7, false, new[] { 0 })))},
				{1009, new Lazy<SlotData>(() => new SlotData(new SugarScullsComponents(_controllerContext), new SlotParams(3, 5, 6, 6, false, new[] {1}, null, new[] { 0 }, chaos: new Dictionary<int, int[]>
				{
					{0, new[] { 0, 1}},
					{1, new[] { 0, 1}},
					{2, new[] { 0, 1}}
				})))},

				{1010, new Lazy<SlotData>(() => new SlotData(new ClassicSlotComponents(_controllerContext), new SlotParams(3, 5, 7, 7, false, new[] { 0 }, null, new int[0])))},
				{1011, new Lazy<SlotData>(() => new SlotData(new SuperDoubleMisteryJewelsComponents(_controllerContext), new SlotParams(3, 5, 10, 10, false, null, null, new[] {7, 8, 9})))},
				{1012, new Lazy<SlotData>(()=> new SlotData(new WheelsOfWuXingComponents(_controllerContext), new SlotParams(
					3,
					5,
					6,
					6,
					false,
					null,
					null,
					new []{0}
					)))},
				{1013, new Lazy<SlotData>(() => new SlotData(new AphroditesComponents(_controllerContext), new SlotParams(
					3,
					5,
					6,
					6,
					scatterPaysMessage: new SlotInfoMessage("APHRODITE PAYS {0}"),
					@lock: new [] { new ClassicLongIcon(id: 1, startIndex: 7, length: 3) },
					filler2: new[]{1},
					filler: new[]{0, 2, 3, 4,5})))},

				{1014, new Lazy<SlotData>(()=> new SlotData(new WhichWitchComponents(_controllerContext), new SlotParams(
						3,
						5,
						9,
						9,
						chaos: new Dictionary<int, int[]>{
						{0,new[]{0,1,8}},
						{1,new[]{0,1,8}},
						{2,new[]{0,1,8}}
						})))},
				{1015, new Lazy<SlotData>(() => new SlotData(new AllAmericanSevensComponents(_controllerContext), new SlotParams(3, 3, 7, -1, false, new[] { 0 }, new[] { 6 }, new[] { 6 }, scatterPaysMessage: new SlotInfoMessage("SCATTER PAYS {0}"))))},
				{1016, new Lazy<SlotData>(() => new SlotData(new FlamingoComponents(_controllerContext), new SlotParams(3, 5, 7, 7)))},
				{1017, new Lazy<SlotData>(() => new SlotData(new WinterWinsSlotComponents(_controllerContext), new SlotParams(3, 5, 8, 8, false, null, new[] {0, 7}, scatterPaysMessage: new SlotInfoMessage("{1} WINTER WINS PAYS {0}"))))},
				{1018, new Lazy<SlotData>(() => new SlotData(new ElvisComponents(_controllerContext), new SlotParams(3, 5, 19, 17, false, null, null, new[] { 18, 11, 12, 13, 14, 15, 16 })))},
				{1019, new Lazy<SlotData>(() => new SlotData(new DoubleJewelsComponents(_controllerContext), new SlotParams(3, 5, 8, 8, false, null, null, new[] { 2 }, chaos: new Dictionary<int, int[]>
				{
					{0, new[] { 2 }},
					{1, new[] { 2 }},
					{2, new[] { 2 }},
					{3, new[] { 2 }},
					{4, new[] { 2 }}
				})))},
				{1020, new Lazy<SlotData>((() => new SlotData(new ClassicSlotComponents(_controllerContext), new SlotParams(3, 5, 7, 7))))},
				{1021, new Lazy<SlotData>((() => new SlotData(new TripleDimondComponents(_controllerContext), new SlotParams(3, 5, 5, 5))))},
				{1022, new Lazy<SlotData>((() => new SlotData(new BallysComponents(_controllerContext), new SlotParams(3, 5, 9, 9, chaos: new Dictionary<int, int[]>
				{
					{0, new[] {0, 1, 8}},
					{1, new[] {0, 1, 8}},
					{2, new[] {0, 1, 8}}
				}))))},
				{1023, new Lazy<SlotData>((() => new SlotData(new ClassicSlotComponents(_controllerContext), new SlotParams(3, 5, 7, 7))))},
				{1024, new Lazy<SlotData>((() => new SlotData(new WildWildWinsComponents(_controllerContext), new SlotParams(3, 5, 7, 7))))},
				{1025, new Lazy<SlotData>((() => new SlotData(new ClassicSlotComponents(_controllerContext), 
					new SlotParams(3, 5, 11, 11, chaos: new Dictionary<int, int[]>
					{
                    	{0, new[] {0, 1}},
						{1, new[] {0, 2}},
						{2, new[] {1, 2}},
					}))))},

				{1026, new Lazy<SlotData>(() => new SlotData(new CrazyCloverComponents(_controllerContext), new SlotParams(
					5,
					3,
					13,
					-1,
					false,
					new[] {11, 12},
					new[] {9, 10},
					new[] {9, 10},
					scatterPaysMessage: new SlotInfoMessage("SCATTER PAYS {0}")
					)))},
				{1027, new Lazy<SlotData>(() => new SlotData(new RumbleReelsComponents(_controllerContext), new SlotParams(3, 5, 9, 7, false, null, null, new[] {8, 0}, chaos: new Dictionary<int, int[]>
				{
					{0, new[] {0, 7, 8}},
					{1, new[] {0, 7, 8}},
					{2, new[] {0, 7, 8}},
				}))) },
				{1029, new Lazy<SlotData>(() => new SlotData(new HorseshoeComponents(_controllerContext), new SlotParams(3, 5, 8, 8, false, null, new[] { 0, 7 }, scatterPaysMessage: new SlotInfoMessage("{1} HORSESHOES PAYS {0}"))))},
				{1030, new Lazy<SlotData>(() => new SlotData(new SparkleGlitterGleamComponents(_controllerContext), new SlotParams(3, 5, 19, 17, false, null, null, new[] { 18, 11, 12, 13, 14, 15, 16 })))},
				{1031, new Lazy<SlotData>(() => new SlotData(
					new KissOfFlamesComponents(_controllerContext),
					new SlotParams(
						3,
						5,
						6,
						6,
						scatterPaysMessage: new SlotInfoMessage("KISS OF FLAME PAYS {0}"),
						@lock: new[] { new ClassicLongIcon(id: 1, startIndex: 7, length: 3) },
						filler2: new[] { 1 },
						filler: new[] { 0, 2, 3, 4, 5 })))},

				{1032, new Lazy<SlotData>((() => new SlotData(new FruitnadoComponents(_controllerContext), new SlotParams(3, 5, 6, -1, false, null, new []{0,1,2,3,4,5}, new []{1}))))},

				{1033, new Lazy<SlotData>((() => new SlotData(new RapidFireJackpotComponents(_controllerContext), new SlotParams(5, 3, 13, -1, false, new[]{2}, new[]{1}, new[] {0, 10}, scatterPaysMessage: new SlotInfoMessage("{1} RAPID FIRE PAYS {0}") { ScatterPaysText = "SCATTER PAYS {0}" }))))},

				{1034, new Lazy<SlotData>((() => new SlotData(new SterlingRoseComponents(_controllerContext), new SlotParams(5, 5, 21, 8, false, null, null, new[] { 20, 9, 0 }, chaos: new Dictionary<int, int[]>{
					{0, new[] {10, 11, 12, 13, 14, 15, 16, 17, 18, 19}},
					{1, new[] {10, 11, 12, 13, 14, 15, 16, 17, 18, 19}},
					{2, new[] {10, 11, 12, 13, 14, 15, 16, 17, 18, 19}},
					{3, new[] {10, 11, 12, 13, 14, 15, 16, 17, 18, 19}},
					{4, new[] {10, 11, 12, 13, 14, 15, 16, 17, 18, 19}}}))))},

				{1035, new Lazy<SlotData>((() => new SlotData(
					new AphroditesJackpotComponents(_controllerContext),
					new SlotParams(
						3,
						5,
						6,
						6,
						false,
						null,
						new[] {1},
						scatterPaysMessage: new SlotInfoMessage("APHRODITE PAYS {0}"),
						@lock: new[] {new ClassicLongIcon(id: 1, startIndex: 7, length: 3)},
						filler2: new[] {1},
						filler: new[] {0, 2, 3, 4, 5},
						iconsSettings: new IconsSettings(hasPackages: false)
						))))},

				{1036, new Lazy<SlotData>((() => new SlotData(new RubyGoldComponents(_controllerContext), new SlotParams(3, 5, 10, 10, false, null, null, new[] { 2, 3, 4 }))))},

				{1037, new Lazy<SlotData>((() => new SlotData(new CaldevikMachineComponents(_controllerContext), new SlotParams(3, 3, 7, 7, iconsSettings: new IconsSettings(false)))))},

				{1038, new Lazy<SlotData>((() => new SlotData(new ThreeFourFiveMachineComponents(_controllerContext), new SlotParams(3, 5, 11, 11, chaos: new Dictionary<int, int[]>
				{
                    {0, new[] {0, 1}},
					{1, new[] {0, 2}},
					{2, new[] {1, 2}}}, iconsSettings: new IconsSettings(false))))) },

				{1039, new Lazy<SlotData>((() => new SlotData(new RockabillyBucksComponents(_controllerContext), new SlotParams(3, 5, 21, 17, false, null, null, new[] { 18, 11, 12, 13, 14, 15, 16 }, iconsSettings: new IconsSettings(false), perspectiveScale: new SlotPerspectiveScale(0f, 0f)))))},

				{1040, new Lazy<SlotData>((() => new SlotData(new DiscoDazeComponents(_controllerContext), new SlotParams(3, 5, 21, 17, false, null, null, new[] { 18, 11, 12, 13, 14, 15, 16 })))) },

				{1041, new Lazy<SlotData>((() => new SlotData(new MidNightJackpotComponents(_controllerContext), new SlotParams(5, 3, 13, -1, false, new[] { 2 }, new[] { 1 }, new[] { 0, 10 }, scatterPaysMessage: new SlotInfoMessage("{1} RAPID FIRE PAYS {0}") { ScatterPaysText = "SCATTER PAYS {0}" }, iconsSettings: new IconsSettings(false)))))},

				{1042, new Lazy<SlotData>((() => new SlotData(new HippolytaComponents(_controllerContext), new SlotParams(5, 3, 25, -1, false, null, null, new[] { 24, 11, 23 })))) },

				{1043, new Lazy<SlotData>((() => new SlotData(new ClassicSlotComponents(_controllerContext), new SlotParams(3, 5, 7, 7, iconsSettings: new IconsSettings(false)))))},

				{1044, new Lazy<SlotData>((() => new SlotData(new ClassicSlotComponents(_controllerContext), new SlotParams(3, 5, 7, 7, iconsSettings: new IconsSettings(false)))))},

				{1045, new Lazy<SlotData>((() => new SlotData(new HorseshoeComponents(_controllerContext), new SlotParams(3, 5, 8, 8, false, null, new[] { 0, 7 }, scatterPaysMessage: new SlotInfoMessage("{1} SUPER JACKPOT JEWELS PAYS {0}"), iconsSettings: new IconsSettings(false)))))},

				{1046, new Lazy<SlotData>((() => new SlotData(new ClassicSlotComponents(_controllerContext), new SlotParams(3, 5, 7, 7, iconsSettings: new IconsSettings(false)))))},

				{1047, new Lazy<SlotData>((() => new SlotData(new WhichWitchNewComponents(_controllerContext), new SlotParams(3, 5, 11, 9, false, null, new[] {0,1,2}, new[] {0,1,2}, scatterPaysMessage: new SlotInfoMessage("WITCH PAYS {0}"), iconsSettings: new IconsSettings(false))))) },

				{1048, new Lazy<SlotData>((() => new SlotData(new PearlsOfDragonComponents(_controllerContext), new SlotParams(3, 5, 10, 10, chaos: new Dictionary<int, int[]>
				{
					{0, new[] { 5 }},
					{1, new[] { -1 }},
					{2, new[] { 5 }},
				}, iconsSettings: new IconsSettings(false))))) },

				{1049, new Lazy<SlotData>((() => new SlotData(
					new GargantuwinComponents(_controllerContext),
					new SlotParams(
						3,
						5,
						6,
						6,
						false,
						null,
						new[] {1},
						scatterPaysMessage: new SlotInfoMessage("GARGANTUWIN PAYS {0}"),
						@lock: new[] { new ClassicLongIcon(id: 1, startIndex: 7, length: 3) },
						filler2: new[] {1},
						filler: new[] {0, 2, 3, 4, 5},
						iconsSettings: new IconsSettings(hasPackages: false)))))},

				{1050, new Lazy<SlotData>((() => new SlotData(new RioSlotComponents(_controllerContext), new SlotParams(3, 5, 15, 7, chaos: new Dictionary<int, int[]>
				{
					{0, new[] { 5, 8, 9, 10, 11, 12, 13, 14 }},
					{1, new[] { 5, 8, 9, 10, 11, 12, 13, 14 }},
					{2, new[] { 5, 8, 9, 10, 11, 12, 13, 14 }},
				}, iconsSettings: new IconsSettings(false), perspectiveScale: new SlotPerspectiveScale(0f, 0f))))) },

				{1051, new Lazy<SlotData>((() => new SlotData(new WinterWinsJackpotComponents(_controllerContext), new SlotParams(3, 5, 8, 8, false, null, new[] {0, 7}, scatterPaysMessage: new SlotInfoMessage("{1} WINTER WINS PAYS {0}"), iconsSettings: new IconsSettings(false))))) },

				{1052, new Lazy<SlotData>((() => new SlotData(new SuperTripleJewelsDeluxeComponents(_controllerContext), new SlotParams(3, 5, 8, 8, false, null, null, new[] { 2, 13 }, iconsSettings: new IconsSettings(false), perspectiveScale: new SlotPerspectiveScale(0f, 0f))))) },
				{
					1053,
					new Lazy<SlotData>((() => new SlotData(new WildWildRespinComponents(_controllerContext), new SlotParams(
						3,
						5,
						11,
						11,
						false,
						new List<int> { 0, 1, 2, 3 },
						chaos: new Dictionary<int, int[]>
						{
							{ 0, new[] {0, 1, 2, 3} },
							{ 1, new[] {0, 1, 2, 3} },
							{ 2, new[] { 5, 6, 7, 8, 9, 10 } },
						},
						@lock: new[]
						{
							new ClassicLongIcon(id: 0, startIndex: 20, length: 3),
							new ClassicLongIcon(id: 1, startIndex: 21, length: 3),
							new ClassicLongIcon(id: 2, startIndex: 22, length: 3),
							new ClassicLongIcon(id: 3, startIndex: 23, length: 3)
						},
						filler2: new[] { 2 },
						iconsSettings: new IconsSettings(false),
						perspectiveScale: new SlotPerspectiveScale(0f, 0f)
					))))
				},

				{1054, new Lazy<SlotData>((() => new SlotData(
					new HotRapidFireJackpotComponents(_controllerContext),
					new SlotParams(
						5,
						3,
						11,
						-1,
						false,
						new[] {2},
						new[] {1},
						new[] {0,10},
						scatterPaysMessage: new SlotInfoMessage("{1} RAPID FIRE PAYS {0}") { ScatterPaysText = "SCATTER PAYS {0}" },
						iconsSettings: new IconsSettings(false),
						perspectiveScale: null
						)))) },

				{1055, new Lazy<SlotData>((() => new SlotData(new ClassicSlotComponents(_controllerContext), new SlotParams(3, 5, 7, 7, iconsSettings: new IconsSettings(false), perspectiveScale: new SlotPerspectiveScale(0f, 0f))))) },
				
				{1056, new Lazy<SlotData>((() => new SlotData(new RapidCash2Components(_controllerContext), new SlotParams(3, 5, 6, 6, false, null, null, new[] { 0 }, iconsSettings: new IconsSettings(false), perspectiveScale: new SlotPerspectiveScale(0f, 0f)))))},
				
{1058, new Lazy<SlotData>(()=> new SlotData(new ElvisComponents(_controllerContext), new SlotParams(3, 5, 19, 17, false, null, null, new[] { 18, 11, 12, 13, 14, 15, 16 })))},
			};
		}

		/// <summary>
		/// Only checks for a key and does not touch the Lazy value, so it never constructs
		/// anything. It returns false for ids that GetSlotData would still answer through the stand
		/// fallback.
		/// </summary>
		public bool IsSupported(int gameId)
		{
		    return _slots.ContainsKey(gameId);
		}

		/// <summary>
		/// Builds a new array from the dictionary keys on each call; order follows dictionary
		/// enumeration and is not sorted. The stand fallback adds nothing here, and after Dispose
		/// the result is empty.
		/// </summary>
		public int[] SupportedGames()
		{
			return _slots.Select(g => g.Key).ToArray();
		}

		/// <summary>
		/// Example: the first GetSlotData(1001) runs its lambda and creates ClassicSlotComponents
		/// with SlotParams(3, 5, 7, 7). A second call for 1001 returns that same SlotData, while
		/// GetSlotData(1005) builds a different instance even though its arguments match.
		/// </summary>
		public SlotData GetSlotData(int gameId)
		{
		    Lazy<SlotData> info;
			// Reading Value runs the factory lambda on first access only. With the default Lazy
			// mode, an exception thrown by the lambda is cached and rethrown on every later read
			// for that id.
			if (_slots.TryGetValue(gameId, out info))
			    return info.Value;

            // Reached only for ids absent from the table. The stand slot takes its height, width
            // and 30 from StandMode at the moment it is first built. Later changes to
            // StandMode.SlotSize do not affect it, because the cached instance is returned from
            // then on.
            if (StandMode.On)
                return _standSlot ?? (_standSlot = new SlotData(new DefaultSlotComponents(_controllerContext), new SlotParams(StandMode.SlotSize.Height, StandMode.SlotSize.Width, 30)));
		    
            // Unknown id with stand mode off; the message carries the requested id so the caller
            // can see which game was asked for.
            throw new NotSupportedException(string.Format("Slot #{0} is not implemented", gameId));
		}

	    /// <summary>
	    /// Only the dictionary is emptied. SlotData objects already handed out keep working, and
	    /// _standSlot is kept, so stand-mode fallback still answers after this call.
	    /// </summary>
	    public void Dispose()
	    {
		    _slots.Clear();
	    }

		/// <summary>
		/// Pairs a components source with its SlotParams and turns the source into a component
		/// array and a type list on demand, each built once and then cached.
		/// </summary>
		public class SlotData
		{
			/// <summary>
			/// Source enumerated at most once for components and once for types; the results are
			/// cached in _components and _types.
			/// </summary>
			readonly SlotComponentsBase _componentsInfo;
			/// <summary>
			/// Single SlotParams instance, exposed through SlotParameters and assigned to every
			/// component that GetSlotComponents creates.
			/// </summary>
			readonly SlotParams _params;

			/// <summary>
			/// Null until SlotComponents is first read; afterwards every read returns this same
			/// array instance.
			/// </summary>
			SlotComponentBase[] _components;
			/// <summary>
			/// Null until ComponentsTypes is first read; then holds the materialized result of
			/// GetTypes.
			/// </summary>
			List<ComponentType> _types;

			/// <summary>
			/// Internal, so outside this assembly SlotData instances come only from MachineTable.
			/// </summary>
			internal SlotData(SlotComponentsBase componentsInfo, SlotParams @params)
			{
				_componentsInfo = componentsInfo;
				_params = @params;
			}

			/// <summary>
			/// Returns the stored instance as is, the same object every component received as
			/// Params.
			/// </summary>
			internal SlotParams SlotParameters { get { return _params; } }

			/// <summary>
			/// The first read calls GetTypes and copies the result into a list; later reads return
			/// that list without calling GetTypes again.
			/// </summary>
			public IEnumerable<ComponentType> ComponentsTypes { get {return _types ?? (_types = _componentsInfo.GetTypes().ToList()); } }

			/// <summary>
			/// Delegates to GetSlotComponents on every read, so only the first read builds
			/// components; later reads return the cached array.
			/// </summary>
			internal SlotComponentBase[] SlotComponents { get { return GetSlotComponents(); } }

			/// <summary>
			/// Builds the component array once. Each component from GetComponents gets this slot's
			/// parameters, is added to a ComponentCollection, and the collection is copied to an
			/// array that is cached.
			/// </summary>
			SlotComponentBase[] GetSlotComponents()
			{
				// Cache hit: skips GetComponents, so the components stay the same objects across
				// reads.
				if (_components != null)
					return _components;

				var collection = new ComponentCollection();
				// Params is set on each component before it is added, so every component in the
				// collection already refers to this slot's SlotParams.
				foreach (var c in _componentsInfo.GetComponents())
				{
					c.Params = _params;
					collection.Add(c);
				}

				// Stored array is returned to every later caller, so all callers share the same
				// component objects.
				_components = collection.ToArray();
				return _components;
			}
		}
	}
}
