/*
 * Turns a particle layer's feature flags into the LayerRenderer and LayerUpdater objects that
 * handle that exact combination of features. Two lookup tables are built once, when the class is
 * first used. Each table maps a precise OR-combination of ParticlesFlags to one pre-built handler
 * instance. GetRenderer and GetUpdater each strip the caller's flags down to their own mask, look
 * up the result exactly, and throw if nothing matches. DefaultRenderer and DefaultUpdater-style
 * delegates (DefaultRenderer and Default) build a fresh handler instead of handing out a table
 * entry.
 */
using System;
using System.Collections.Generic;

namespace Evtero.Particles.Emotion
{
	/// <summary>
	/// Static and stateless apart from the two readonly tables, so callers never create or
	/// configure it. Every caller gets handlers from the same two dictionaries.
	/// </summary>
	public static class EmotionParticlesFactory
	{
		/// <summary>
		/// Builds the renderer table in which each key is an exact flag combination. A combination
		/// that is not listed here has no renderer, even if it is a subset or superset of a listed
		/// one, because lookups compare whole values and never pick a nearest match.
		/// </summary>
		static Dictionary<ParticlesFlags, LayerRenderer> InitRenderers()
		{
		  // Filled only inside this method and then handed to the Renderers field. Nothing else
		  // holds a reference that could add entries later.
		  var dict = new Dictionary<ParticlesFlags,LayerRenderer>();
		  // Dictionary.Add throws ArgumentException on a key that is already present. If two lines
		  // here ever OR to the same value, the type initializer fails and every later use of the
		  // class throws TypeInitializationException. The key is that value, not its spelling, so
		  // different member lists that set the same bits count as a duplicate.
		  dict.Add(ParticlesFlags.SizeX|ParticlesFlags.Frame,new LayerRenderer5242880());
		  // This key is a named mask rather than a list of members, so it matches only when the
		  // masked caller flags equal that mask value exactly. The same renderer type is what
		  // DefaultRenderer constructs, but the instance stored here is a separate object.
		  dict.Add(ParticlesFlags.ParticleStructAffectFlagsMask,new LayerRenderer7848008());
		  dict.Add(ParticlesFlags.ColorR|ParticlesFlags.ColorG|ParticlesFlags.ColorB|ParticlesFlags.ColorA|ParticlesFlags.Rotate|ParticlesFlags.SizeX,new LayerRenderer1556480());
		  dict.Add(ParticlesFlags.ColorA|ParticlesFlags.Rotate|ParticlesFlags.SizeX,new LayerRenderer1441792());
		  dict.Add(ParticlesFlags.Direction|ParticlesFlags.ColorA|ParticlesFlags.SizeX,new LayerRenderer1179656());
		  dict.Add(ParticlesFlags.Direction|ParticlesFlags.SizeX|ParticlesFlags.Frame,new LayerRenderer5242888());
		  dict.Add(ParticlesFlags.ColorA|ParticlesFlags.Rotate|ParticlesFlags.SizeX|ParticlesFlags.Frame,new LayerRenderer5636096());
		  dict.Add(ParticlesFlags.Direction|ParticlesFlags.SizeX,new LayerRenderer1048584());
		  dict.Add(ParticlesFlags.Direction|ParticlesFlags.Acceleration|ParticlesFlags.ColorA|ParticlesFlags.SizeX,new LayerRenderer1179720());
		  dict.Add(ParticlesFlags.Direction|ParticlesFlags.ColorR|ParticlesFlags.ColorG|ParticlesFlags.ColorB|ParticlesFlags.ColorA|ParticlesFlags.SizeX,new LayerRenderer1294344());
		  dict.Add(ParticlesFlags.Direction|ParticlesFlags.Rotate|ParticlesFlags.SizeX,new LayerRenderer1310728());
		  dict.Add(ParticlesFlags.Direction|ParticlesFlags.Acceleration|ParticlesFlags.SizeX,new LayerRenderer1048648());
		  dict.Add(ParticlesFlags.Direction|ParticlesFlags.ColorR|ParticlesFlags.ColorG|ParticlesFlags.SizeX,new LayerRenderer1097736());
		  dict.Add(ParticlesFlags.Direction|ParticlesFlags.ColorA|ParticlesFlags.Rotate|ParticlesFlags.SizeX,new LayerRenderer1441800());
		  dict.Add(ParticlesFlags.Direction|ParticlesFlags.Acceleration|ParticlesFlags.Rotate|ParticlesFlags.SizeX,new LayerRenderer1310792());
		  dict.Add(ParticlesFlags.Direction|ParticlesFlags.ColorA|ParticlesFlags.Rotate|ParticlesFlags.SizeX|ParticlesFlags.Frame,new LayerRenderer5636104());
		  dict.Add(ParticlesFlags.Direction|ParticlesFlags.ColorA|ParticlesFlags.SizeX|ParticlesFlags.Frame,new LayerRenderer5373960());
		  dict.Add(ParticlesFlags.Direction|ParticlesFlags.ColorG|ParticlesFlags.ColorB|ParticlesFlags.SizeX,new LayerRenderer1146888());
		  dict.Add(ParticlesFlags.Direction|ParticlesFlags.ColorG|ParticlesFlags.ColorA|ParticlesFlags.SizeX,new LayerRenderer1212424());
		  dict.Add(ParticlesFlags.Direction|ParticlesFlags.Rotate|ParticlesFlags.SizeX|ParticlesFlags.Frame,new LayerRenderer5505032());
		  dict.Add(ParticlesFlags.Direction|ParticlesFlags.Acceleration|ParticlesFlags.ColorA|ParticlesFlags.Rotate|ParticlesFlags.SizeX,new LayerRenderer1441864());
		  dict.Add(ParticlesFlags.Direction|ParticlesFlags.ColorR|ParticlesFlags.ColorG|ParticlesFlags.ColorB|ParticlesFlags.SizeX,new LayerRenderer1163272());
		  dict.Add(ParticlesFlags.Direction|ParticlesFlags.Acceleration|ParticlesFlags.ColorG|ParticlesFlags.ColorB|ParticlesFlags.ColorA|ParticlesFlags.SizeX,new LayerRenderer1278024());
		  dict.Add(ParticlesFlags.Direction|ParticlesFlags.ColorG|ParticlesFlags.ColorB|ParticlesFlags.ColorA|ParticlesFlags.SizeX,new LayerRenderer1277960());
		  dict.Add(ParticlesFlags.Direction|ParticlesFlags.ColorB|ParticlesFlags.ColorA|ParticlesFlags.Rotate|ParticlesFlags.SizeX,new LayerRenderer1507336());
		  dict.Add(ParticlesFlags.Direction|ParticlesFlags.Acceleration|ParticlesFlags.ColorA|ParticlesFlags.SizeX|ParticlesFlags.Frame,new LayerRenderer5374024());
		  dict.Add(ParticlesFlags.Direction|ParticlesFlags.ColorR|ParticlesFlags.ColorA|ParticlesFlags.SizeX,new LayerRenderer1196040());
		  dict.Add(ParticlesFlags.Direction|ParticlesFlags.ColorB|ParticlesFlags.ColorA|ParticlesFlags.SizeX,new LayerRenderer1245192());
		  dict.Add(ParticlesFlags.Direction|ParticlesFlags.ColorR|ParticlesFlags.ColorB|ParticlesFlags.ColorA|ParticlesFlags.SizeX,new LayerRenderer1261576());
		  dict.Add(ParticlesFlags.Direction|ParticlesFlags.ColorG|ParticlesFlags.ColorB|ParticlesFlags.ColorA|ParticlesFlags.Rotate|ParticlesFlags.SizeX,new LayerRenderer1540104());
		  dict.Add(ParticlesFlags.Direction|ParticlesFlags.ColorR|ParticlesFlags.ColorG|ParticlesFlags.ColorA|ParticlesFlags.SizeX,new LayerRenderer1228808());
		  dict.Add(ParticlesFlags.Direction|ParticlesFlags.ColorB|ParticlesFlags.ColorA|ParticlesFlags.Rotate|ParticlesFlags.SizeX|ParticlesFlags.Frame,new LayerRenderer5701640());
		  dict.Add(ParticlesFlags.Direction|ParticlesFlags.Acceleration|ParticlesFlags.ColorR|ParticlesFlags.ColorG|ParticlesFlags.ColorB|ParticlesFlags.ColorA|ParticlesFlags.Rotate|ParticlesFlags.SizeX|ParticlesFlags.Frame,new LayerRenderer5750856());
		  dict.Add(ParticlesFlags.Direction|ParticlesFlags.Acceleration|ParticlesFlags.ColorR|ParticlesFlags.ColorG|ParticlesFlags.ColorA|ParticlesFlags.Rotate,new LayerRenderer442440());
		  dict.Add(ParticlesFlags.Direction|ParticlesFlags.Acceleration|ParticlesFlags.Rotate|ParticlesFlags.SizeX|ParticlesFlags.Frame,new LayerRenderer5505096());
		  dict.Add(ParticlesFlags.Direction|ParticlesFlags.Acceleration|ParticlesFlags.ColorA|ParticlesFlags.Rotate|ParticlesFlags.SizeX|ParticlesFlags.Frame,new LayerRenderer5636168());
		  // This is the only renderer key that uses RotateByDirection and SizeY. A lookup reaches
		  // it only if both bits survive the RenderAffectFlagsMask in GetRenderer. A key bit that
		  // the mask clears can never appear in the masked value, so such a key could never match.
		  dict.Add(ParticlesFlags.Direction|ParticlesFlags.Acceleration|ParticlesFlags.ColorR|ParticlesFlags.ColorG|ParticlesFlags.ColorB|ParticlesFlags.ColorA|ParticlesFlags.RotateByDirection|ParticlesFlags.SizeX|ParticlesFlags.SizeY|ParticlesFlags.Frame,new LayerRenderer8110152());
		  // Returned as-is. The field initializer on the next declaration is the only caller, so
		  // this runs once per AppDomain.
		  return dict;
		}
		
		/// <summary>
		/// Static readonly initializers run once, during type initialization, before any static
		/// member here is used. The LayerRenderer instances in this table are therefore created
		/// once and shared by every caller that resolves the same masked flags. Any state those
		/// objects keep is shared across layers.
		/// </summary>
		static readonly Dictionary<ParticlesFlags, LayerRenderer> Renderers = InitRenderers();
		
		/// <summary>
		/// Resolves the renderer for a layer from its full flag set. The caller does not need to
		/// pre-mask the flags, because bits outside RenderAffectFlagsMask are discarded before the
		/// lookup.
		/// </summary>
		public static LayerRenderer GetRenderer(ParticlesFlags flags)
		{
			LayerRenderer updater;
			// The AND keeps only the render-relevant bits, so flags that affect only simulation do
			// not split one visual combination into many keys. Example: if a layer's masked value
			// comes out as Direction|SizeX, the lookup returns the LayerRenderer1048584 added at
			// that key. If it comes out as Direction alone, no key matches. The bool result is
			// ignored because on a miss TryGetValue leaves the out variable at its default, null,
			// which the next check handles.
			Renderers.TryGetValue(flags & (ParticlesFlags.RenderAffectFlagsMask), out updater);
			// A miss surfaces as NotImplementedException carrying the caller's original, unmasked
			// flags. The message can therefore show bits that played no part in the failed lookup.
			// Supporting a new combination means adding a key to InitRenderers, not changing this
			// method.
			if (updater == null)
				throw new NotImplementedException(flags.ToString());
			// The instance returned is the shared table entry, not a copy, so the same object
			// comes back on every call with the same masked flags.
			return updater;
		}
		
		/// <summary>
		/// Unlike GetRenderer, each call to this delegate constructs a new LayerRenderer7848008. A
		/// caller that wants an independent object can use it, and it never consults the table or
		/// the flag masks.
		/// </summary>
		public static readonly Func<LayerRenderer> DefaultRenderer = () => new LayerRenderer7848008();
		
		/// <summary>
		/// Builds the updater table the same way InitRenderers builds the renderer table. The keys
		/// here also take in motion bits such as Angle, Speed and Gravity, plus whole-system bits
		/// such as EmitParticleCount, edges and the layer markers. As a result, renderer and
		/// updater keys for the same layer generally differ even when their visual bits agree.
		/// </summary>
		static Dictionary<ParticlesFlags, LayerUpdater> Init()
		{
		  // The same duplicate-key rule applies: a second Add with an equal flag value throws
		  // during type initialization and makes the whole class unusable, renderers included.
		  var dict =new Dictionary<ParticlesFlags,LayerUpdater> ();
		  // Key matching is exact here too. Any flag bit set in a layer and kept by
		  // SystemAffectFlagsMask must appear in the key for the lookup to succeed.
		  dict.Add(ParticlesFlags.SizeX|ParticlesFlags.Frame,new LayerUpdater5242880());
		  // This full-motion combination is also the one whose updater type the Default delegate
		  // constructs. The table entry and any Default result are distinct objects.
		  dict.Add(ParticlesFlags.Direction|ParticlesFlags.Angle|ParticlesFlags.Speed|ParticlesFlags.Acceleration|ParticlesFlags.Gravity|ParticlesFlags.ColorR|ParticlesFlags.ColorG|ParticlesFlags.ColorB|ParticlesFlags.ColorA|ParticlesFlags.Rotate|ParticlesFlags.SizeX|ParticlesFlags.SizeY|ParticlesFlags.Frame,new LayerUpdater7848184());
		  dict.Add(ParticlesFlags.ColorR|ParticlesFlags.ColorG|ParticlesFlags.ColorB|ParticlesFlags.ColorA|ParticlesFlags.Rotate|ParticlesFlags.SizeX,new LayerUpdater1556480());
		  dict.Add(ParticlesFlags.ColorA|ParticlesFlags.Rotate|ParticlesFlags.SizeX,new LayerUpdater1441792());
		  dict.Add(ParticlesFlags.Direction|ParticlesFlags.Angle|ParticlesFlags.ColorA|ParticlesFlags.SizeX,new LayerUpdater1179672());
		  dict.Add(ParticlesFlags.Direction|ParticlesFlags.Angle|ParticlesFlags.SizeX|ParticlesFlags.Frame,new LayerUpdater5242904());
		  dict.Add(ParticlesFlags.ColorA|ParticlesFlags.Rotate|ParticlesFlags.SizeX|ParticlesFlags.Frame,new LayerUpdater5636096());
		  dict.Add(ParticlesFlags.Direction|ParticlesFlags.Angle|ParticlesFlags.Speed|ParticlesFlags.SizeX,new LayerUpdater1048632());
		  dict.Add(ParticlesFlags.Direction|ParticlesFlags.Angle|ParticlesFlags.Gravity|ParticlesFlags.ColorA|ParticlesFlags.SizeX,new LayerUpdater1179800());
		  dict.Add(ParticlesFlags.Direction|ParticlesFlags.Angle|ParticlesFlags.Speed|ParticlesFlags.Gravity|ParticlesFlags.SizeX,new LayerUpdater1048760());
		  dict.Add(ParticlesFlags.Direction|ParticlesFlags.Angle|ParticlesFlags.Acceleration|ParticlesFlags.ColorA|ParticlesFlags.SizeX,new LayerUpdater1179736());
		  dict.Add(ParticlesFlags.Direction|ParticlesFlags.Angle|ParticlesFlags.Speed|ParticlesFlags.ColorA|ParticlesFlags.SizeX,new LayerUpdater1179704());
		  dict.Add(ParticlesFlags.Direction|ParticlesFlags.Angle|ParticlesFlags.Speed|ParticlesFlags.SizeX|ParticlesFlags.Frame,new LayerUpdater5242936());
		  dict.Add(ParticlesFlags.Direction|ParticlesFlags.Angle|ParticlesFlags.Speed|ParticlesFlags.ColorR|ParticlesFlags.ColorG|ParticlesFlags.ColorB|ParticlesFlags.ColorA|ParticlesFlags.SizeX,new LayerUpdater1294392());
		  dict.Add(ParticlesFlags.Direction|ParticlesFlags.Angle|ParticlesFlags.Speed|ParticlesFlags.Rotate|ParticlesFlags.SizeX,new LayerUpdater1310776());
		  dict.Add(ParticlesFlags.Direction|ParticlesFlags.Angle|ParticlesFlags.Speed|ParticlesFlags.Acceleration|ParticlesFlags.SizeX,new LayerUpdater1048696());
		  dict.Add(ParticlesFlags.Direction|ParticlesFlags.Angle|ParticlesFlags.Speed|ParticlesFlags.Gravity|ParticlesFlags.ColorA|ParticlesFlags.SizeX,new LayerUpdater1179832());
		  dict.Add(ParticlesFlags.Direction|ParticlesFlags.Angle|ParticlesFlags.Acceleration|ParticlesFlags.Gravity|ParticlesFlags.ColorA|ParticlesFlags.SizeX,new LayerUpdater1179864());
		  dict.Add(ParticlesFlags.Direction|ParticlesFlags.Angle|ParticlesFlags.Speed|ParticlesFlags.ColorR|ParticlesFlags.ColorG|ParticlesFlags.SizeX,new LayerUpdater1097784());
		  dict.Add(ParticlesFlags.Direction|ParticlesFlags.Angle|ParticlesFlags.Speed|ParticlesFlags.ColorA|ParticlesFlags.Rotate|ParticlesFlags.SizeX,new LayerUpdater1441848());
		  dict.Add(ParticlesFlags.Direction|ParticlesFlags.Angle|ParticlesFlags.Speed|ParticlesFlags.Acceleration|ParticlesFlags.Rotate|ParticlesFlags.SizeX,new LayerUpdater1310840());
		  dict.Add(ParticlesFlags.Direction|ParticlesFlags.Angle|ParticlesFlags.ColorA|ParticlesFlags.Rotate|ParticlesFlags.SizeX,new LayerUpdater1441816());
		  dict.Add(ParticlesFlags.Direction|ParticlesFlags.Angle|ParticlesFlags.ColorA|ParticlesFlags.Rotate|ParticlesFlags.SizeX|ParticlesFlags.Frame,new LayerUpdater5636120());
		  dict.Add(ParticlesFlags.Direction|ParticlesFlags.Angle|ParticlesFlags.Speed|ParticlesFlags.Gravity|ParticlesFlags.Rotate|ParticlesFlags.SizeX,new LayerUpdater1310904());
		  dict.Add(ParticlesFlags.Direction|ParticlesFlags.Angle|ParticlesFlags.Speed|ParticlesFlags.Acceleration|ParticlesFlags.ColorA|ParticlesFlags.SizeX,new LayerUpdater1179768());
		  dict.Add(ParticlesFlags.Direction|ParticlesFlags.Angle|ParticlesFlags.Speed|ParticlesFlags.ColorA|ParticlesFlags.SizeX|ParticlesFlags.Frame,new LayerUpdater5374008());
		  dict.Add(ParticlesFlags.Direction|ParticlesFlags.Angle|ParticlesFlags.Speed|ParticlesFlags.ColorG|ParticlesFlags.ColorB|ParticlesFlags.SizeX,new LayerUpdater1146936());
		  dict.Add(ParticlesFlags.Direction|ParticlesFlags.Angle|ParticlesFlags.Speed|ParticlesFlags.ColorG|ParticlesFlags.ColorA|ParticlesFlags.SizeX,new LayerUpdater1212472());
		  dict.Add(ParticlesFlags.Direction|ParticlesFlags.Angle|ParticlesFlags.Speed|ParticlesFlags.Rotate|ParticlesFlags.SizeX|ParticlesFlags.Frame,new LayerUpdater5505080());
		  dict.Add(ParticlesFlags.Direction|ParticlesFlags.Angle|ParticlesFlags.Acceleration|ParticlesFlags.ColorA|ParticlesFlags.Rotate|ParticlesFlags.SizeX,new LayerUpdater1441880());
		  dict.Add(ParticlesFlags.Direction|ParticlesFlags.Angle|ParticlesFlags.Speed|ParticlesFlags.Acceleration|ParticlesFlags.ColorA|ParticlesFlags.Rotate|ParticlesFlags.SizeX,new LayerUpdater1441912());
		  dict.Add(ParticlesFlags.Direction|ParticlesFlags.Angle|ParticlesFlags.Speed|ParticlesFlags.Acceleration|ParticlesFlags.Gravity|ParticlesFlags.ColorA|ParticlesFlags.SizeX,new LayerUpdater1179896());
		  dict.Add(ParticlesFlags.Direction|ParticlesFlags.Angle|ParticlesFlags.Speed|ParticlesFlags.ColorR|ParticlesFlags.ColorG|ParticlesFlags.ColorB|ParticlesFlags.SizeX,new LayerUpdater1163320());
		  dict.Add(ParticlesFlags.Direction|ParticlesFlags.Angle|ParticlesFlags.Speed|ParticlesFlags.Gravity|ParticlesFlags.ColorA|ParticlesFlags.Rotate|ParticlesFlags.SizeX,new LayerUpdater1441976());
		  dict.Add(ParticlesFlags.Direction|ParticlesFlags.Angle|ParticlesFlags.Speed|ParticlesFlags.ColorA|ParticlesFlags.Rotate|ParticlesFlags.SizeX|ParticlesFlags.Frame,new LayerUpdater5636152());
		  dict.Add(ParticlesFlags.Direction|ParticlesFlags.Angle|ParticlesFlags.Speed|ParticlesFlags.Gravity|ParticlesFlags.ColorA|ParticlesFlags.SizeX|ParticlesFlags.Frame,new LayerUpdater5374136());
		  dict.Add(ParticlesFlags.Direction|ParticlesFlags.Angle|ParticlesFlags.Acceleration|ParticlesFlags.ColorG|ParticlesFlags.ColorB|ParticlesFlags.ColorA|ParticlesFlags.SizeX,new LayerUpdater1278040());
		  dict.Add(ParticlesFlags.Direction|ParticlesFlags.Angle|ParticlesFlags.Speed|ParticlesFlags.ColorG|ParticlesFlags.ColorB|ParticlesFlags.ColorA|ParticlesFlags.SizeX,new LayerUpdater1278008());
		  dict.Add(ParticlesFlags.Direction|ParticlesFlags.Angle|ParticlesFlags.Speed|ParticlesFlags.ColorB|ParticlesFlags.ColorA|ParticlesFlags.Rotate|ParticlesFlags.SizeX,new LayerUpdater1507384());
		  dict.Add(ParticlesFlags.Direction|ParticlesFlags.Angle|ParticlesFlags.Speed|ParticlesFlags.Acceleration|ParticlesFlags.ColorA|ParticlesFlags.SizeX|ParticlesFlags.Frame,new LayerUpdater5374072());
		  dict.Add(ParticlesFlags.Direction|ParticlesFlags.Angle|ParticlesFlags.Speed|ParticlesFlags.Gravity|ParticlesFlags.ColorR|ParticlesFlags.ColorA|ParticlesFlags.SizeX,new LayerUpdater1196216());
		  dict.Add(ParticlesFlags.Direction|ParticlesFlags.Angle|ParticlesFlags.Speed|ParticlesFlags.Gravity|ParticlesFlags.ColorG|ParticlesFlags.ColorA|ParticlesFlags.SizeX,new LayerUpdater1212600());
		  dict.Add(ParticlesFlags.Direction|ParticlesFlags.Angle|ParticlesFlags.Speed|ParticlesFlags.Gravity|ParticlesFlags.ColorB|ParticlesFlags.ColorA|ParticlesFlags.SizeX,new LayerUpdater1245368());
		  dict.Add(ParticlesFlags.Direction|ParticlesFlags.Angle|ParticlesFlags.Speed|ParticlesFlags.ColorR|ParticlesFlags.ColorB|ParticlesFlags.ColorA|ParticlesFlags.SizeX,new LayerUpdater1261624());
		  dict.Add(ParticlesFlags.Direction|ParticlesFlags.Angle|ParticlesFlags.Speed|ParticlesFlags.Gravity|ParticlesFlags.ColorR|ParticlesFlags.ColorB|ParticlesFlags.ColorA|ParticlesFlags.SizeX,new LayerUpdater1261752());
		  dict.Add(ParticlesFlags.Direction|ParticlesFlags.Angle|ParticlesFlags.Speed|ParticlesFlags.Gravity|ParticlesFlags.ColorG|ParticlesFlags.ColorB|ParticlesFlags.ColorA|ParticlesFlags.SizeX,new LayerUpdater1278136());
		  dict.Add(ParticlesFlags.Direction|ParticlesFlags.Angle|ParticlesFlags.Speed|ParticlesFlags.Acceleration|ParticlesFlags.Gravity|ParticlesFlags.ColorA|ParticlesFlags.Rotate|ParticlesFlags.SizeX,new LayerUpdater1442040());
		  dict.Add(ParticlesFlags.Direction|ParticlesFlags.Angle|ParticlesFlags.Speed|ParticlesFlags.Gravity|ParticlesFlags.ColorA|ParticlesFlags.Rotate|ParticlesFlags.SizeX|ParticlesFlags.Frame,new LayerUpdater5636280());
		  dict.Add(ParticlesFlags.Direction|ParticlesFlags.Angle|ParticlesFlags.Speed|ParticlesFlags.ColorG|ParticlesFlags.ColorB|ParticlesFlags.ColorA|ParticlesFlags.Rotate|ParticlesFlags.SizeX,new LayerUpdater1540152());
		  dict.Add(ParticlesFlags.Direction|ParticlesFlags.Angle|ParticlesFlags.Speed|ParticlesFlags.Gravity|ParticlesFlags.ColorR|ParticlesFlags.ColorG|ParticlesFlags.ColorA|ParticlesFlags.SizeX,new LayerUpdater1228984());
		  dict.Add(ParticlesFlags.Direction|ParticlesFlags.Angle|ParticlesFlags.Speed|ParticlesFlags.Acceleration|ParticlesFlags.ColorG|ParticlesFlags.ColorB|ParticlesFlags.ColorA|ParticlesFlags.SizeX,new LayerUpdater1278072());
		  dict.Add(ParticlesFlags.Direction|ParticlesFlags.Angle|ParticlesFlags.Speed|ParticlesFlags.Gravity|ParticlesFlags.ColorB|ParticlesFlags.ColorA|ParticlesFlags.Rotate|ParticlesFlags.SizeX|ParticlesFlags.Frame,new LayerUpdater5701816());
		  dict.Add(ParticlesFlags.Direction|ParticlesFlags.Angle|ParticlesFlags.Speed|ParticlesFlags.Acceleration|ParticlesFlags.Gravity|ParticlesFlags.ColorG|ParticlesFlags.ColorB|ParticlesFlags.ColorA|ParticlesFlags.SizeX,new LayerUpdater1278200());
		  dict.Add(ParticlesFlags.Direction|ParticlesFlags.Angle|ParticlesFlags.Speed|ParticlesFlags.Acceleration|ParticlesFlags.Gravity|ParticlesFlags.ColorR|ParticlesFlags.ColorG|ParticlesFlags.ColorB|ParticlesFlags.ColorA|ParticlesFlags.Rotate|ParticlesFlags.SizeX|ParticlesFlags.Frame,new LayerUpdater5751032());
		  dict.Add(ParticlesFlags.Direction|ParticlesFlags.Angle|ParticlesFlags.Speed|ParticlesFlags.Acceleration|ParticlesFlags.Gravity|ParticlesFlags.ColorR|ParticlesFlags.ColorG|ParticlesFlags.ColorA|ParticlesFlags.Rotate,new LayerUpdater442616());
		  dict.Add(ParticlesFlags.Direction|ParticlesFlags.Angle|ParticlesFlags.Speed|ParticlesFlags.ColorR|ParticlesFlags.ColorG|ParticlesFlags.ColorA|ParticlesFlags.SizeX,new LayerUpdater1228856());
		  dict.Add(ParticlesFlags.Direction|ParticlesFlags.Angle|ParticlesFlags.Speed|ParticlesFlags.Acceleration|ParticlesFlags.Rotate|ParticlesFlags.SizeX|ParticlesFlags.Frame,new LayerUpdater5505144());
		  dict.Add(ParticlesFlags.Direction|ParticlesFlags.Angle|ParticlesFlags.Speed|ParticlesFlags.Acceleration|ParticlesFlags.ColorA|ParticlesFlags.Rotate|ParticlesFlags.SizeX|ParticlesFlags.Frame,new LayerUpdater5636216());
		  // Keyed by the mask itself. Because GetUpdater ANDs with this same mask, the masked
		  // value equals this key exactly when the caller's flags have every bit of
		  // SystemAffectFlagsMask set. Extra bits outside the mask do not prevent the match.
		  dict.Add(ParticlesFlags.SystemAffectFlagsMask,new LayerUpdater16252927());
		  // Matches only when the masked caller flags equal the All value exactly. A key bit that
		  // SystemAffectFlagsMask clears can never be present after the AND in GetUpdater.
		  dict.Add(ParticlesFlags.All,new LayerUpdater15990783());
		  // The following entries differ from one another by single bits, such as DeathLayer
		  // versus BirthLayer versus neither, Rotate present or absent, and ColorMask present or
		  // absent. Each variant therefore needs its own line; no fallback exists from one to
		  // another.
		  dict.Add(ParticlesFlags.DeathLayer|ParticlesFlags.EmitParticleCount|ParticlesFlags.Direction|ParticlesFlags.Angle|ParticlesFlags.Speed|ParticlesFlags.Acceleration|ParticlesFlags.Gravity|ParticlesFlags.Magnetic|ParticlesFlags.Viscosity|ParticlesFlags.LeftEdge|ParticlesFlags.RightEdge|ParticlesFlags.TopEdge|ParticlesFlags.BottomEdge|ParticlesFlags.ColorR|ParticlesFlags.ColorG|ParticlesFlags.ColorB|ParticlesFlags.ColorA|ParticlesFlags.Rotate|ParticlesFlags.SizeX|ParticlesFlags.SizeY|ParticlesFlags.Frame|ParticlesFlags.ColorMask,new LayerUpdater16252926());
		  dict.Add(ParticlesFlags.DeathLayer|ParticlesFlags.EmitParticleCount|ParticlesFlags.Direction|ParticlesFlags.Angle|ParticlesFlags.Speed|ParticlesFlags.Acceleration|ParticlesFlags.Gravity|ParticlesFlags.Magnetic|ParticlesFlags.Viscosity|ParticlesFlags.LeftEdge|ParticlesFlags.RightEdge|ParticlesFlags.TopEdge|ParticlesFlags.BottomEdge|ParticlesFlags.ColorR|ParticlesFlags.ColorG|ParticlesFlags.ColorB|ParticlesFlags.ColorA|ParticlesFlags.SizeX|ParticlesFlags.SizeY|ParticlesFlags.Frame|ParticlesFlags.ColorMask,new LayerUpdater15990782());
		  dict.Add(ParticlesFlags.BirthLayer|ParticlesFlags.EmitParticleCount|ParticlesFlags.Direction|ParticlesFlags.Angle|ParticlesFlags.Speed|ParticlesFlags.Acceleration|ParticlesFlags.Gravity|ParticlesFlags.Magnetic|ParticlesFlags.Viscosity|ParticlesFlags.LeftEdge|ParticlesFlags.RightEdge|ParticlesFlags.TopEdge|ParticlesFlags.BottomEdge|ParticlesFlags.ColorR|ParticlesFlags.ColorG|ParticlesFlags.ColorB|ParticlesFlags.ColorA|ParticlesFlags.Rotate|ParticlesFlags.SizeX|ParticlesFlags.SizeY|ParticlesFlags.Frame|ParticlesFlags.ColorMask,new LayerUpdater16252925());
		  dict.Add(ParticlesFlags.BirthLayer|ParticlesFlags.EmitParticleCount|ParticlesFlags.Direction|ParticlesFlags.Angle|ParticlesFlags.Speed|ParticlesFlags.Acceleration|ParticlesFlags.Gravity|ParticlesFlags.Magnetic|ParticlesFlags.Viscosity|ParticlesFlags.LeftEdge|ParticlesFlags.RightEdge|ParticlesFlags.TopEdge|ParticlesFlags.BottomEdge|ParticlesFlags.ColorR|ParticlesFlags.ColorG|ParticlesFlags.ColorB|ParticlesFlags.ColorA|ParticlesFlags.SizeX|ParticlesFlags.SizeY|ParticlesFlags.Frame|ParticlesFlags.ColorMask,new LayerUpdater15990781());
		  dict.Add(ParticlesFlags.EmitParticleCount|ParticlesFlags.Direction|ParticlesFlags.Angle|ParticlesFlags.Speed|ParticlesFlags.Acceleration|ParticlesFlags.Gravity|ParticlesFlags.Magnetic|ParticlesFlags.Viscosity|ParticlesFlags.LeftEdge|ParticlesFlags.RightEdge|ParticlesFlags.TopEdge|ParticlesFlags.BottomEdge|ParticlesFlags.ColorR|ParticlesFlags.ColorG|ParticlesFlags.ColorB|ParticlesFlags.ColorA|ParticlesFlags.Rotate|ParticlesFlags.SizeX|ParticlesFlags.SizeY|ParticlesFlags.Frame|ParticlesFlags.ColorMask,new LayerUpdater16252924());
		  // Same as the EmitParticleCount entry above it but without ColorMask. Dropping that one
		  // bit selects a different updater type.
		  dict.Add(ParticlesFlags.EmitParticleCount|ParticlesFlags.Direction|ParticlesFlags.Angle|ParticlesFlags.Speed|ParticlesFlags.Acceleration|ParticlesFlags.Gravity|ParticlesFlags.Magnetic|ParticlesFlags.Viscosity|ParticlesFlags.LeftEdge|ParticlesFlags.RightEdge|ParticlesFlags.TopEdge|ParticlesFlags.BottomEdge|ParticlesFlags.ColorR|ParticlesFlags.ColorG|ParticlesFlags.ColorB|ParticlesFlags.ColorA|ParticlesFlags.Rotate|ParticlesFlags.SizeX|ParticlesFlags.SizeY|ParticlesFlags.Frame,new LayerUpdater7864316());
		  dict.Add(ParticlesFlags.EmitParticleCount|ParticlesFlags.Direction|ParticlesFlags.Angle|ParticlesFlags.Speed|ParticlesFlags.Acceleration|ParticlesFlags.Gravity|ParticlesFlags.Magnetic|ParticlesFlags.Viscosity|ParticlesFlags.LeftEdge|ParticlesFlags.RightEdge|ParticlesFlags.TopEdge|ParticlesFlags.BottomEdge|ParticlesFlags.ColorR|ParticlesFlags.ColorG|ParticlesFlags.ColorB|ParticlesFlags.ColorA|ParticlesFlags.SizeX|ParticlesFlags.SizeY|ParticlesFlags.Frame|ParticlesFlags.ColorMask,new LayerUpdater15990780());
		  // Returned once to the Updaters field initializer; no other code keeps the dictionary.
		  return dict;
		}
		/// <summary>
		/// Initialised after Renderers because static field initializers run in textual order.
		/// Neither table depends on the other, so the order only decides which Add failure is
		/// reported first.
		/// </summary>
		static readonly Dictionary<ParticlesFlags, LayerUpdater> Updaters = Init();
		/// <summary>
		/// Resolves the updater for a layer from its full flag set, masking with
		/// SystemAffectFlagsMask rather than the render mask. A layer can therefore find a renderer
		/// and still fail here, or the reverse.
		/// </summary>
		public static LayerUpdater GetUpdater(ParticlesFlags flags){
			LayerUpdater updater;
			// Example: flags with every SystemAffectFlagsMask bit set, plus unrelated bits, reduce
			// to SystemAffectFlagsMask and return LayerUpdater16252927. Flags that reduce to
			// Direction|Angle|Speed|SizeX return LayerUpdater1048632. As in GetRenderer, a miss
			// leaves the out variable null.
			Updaters.TryGetValue(flags & (ParticlesFlags.SystemAffectFlagsMask), out updater);
			// No fallback to Default happens on a miss. The caller gets NotImplementedException
			// naming the original flags and must register the combination in Init to make it work.
			if (updater == null)
				throw new NotImplementedException(flags.ToString());
			// Shared table instance, the same object for every caller whose masked flags are
			// equal, so any state held by the updater is shared between those layers.
			return updater;
		}
		/// <summary>
		/// Builds a new LayerUpdater7848184 on each call without consulting the table, giving a
		/// caller an object that no other layer holds.
		/// </summary>
		public static readonly Func<LayerUpdater> Default = ()=>new LayerUpdater7848184();
	}
}
