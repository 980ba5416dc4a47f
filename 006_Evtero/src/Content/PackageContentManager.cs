/*
 * Serves content out of a Package. ReadResource looks up the requested type in a static table of
 * functions. On a hit, the function reads a stored resource record from the package by name and,
 * for composite types, builds the runtime object, loading the textures, sprites or images it names
 * back through Support.ContentManager. Unlisted types fall through to the base manager, and raw
 * streams come straight from the package. The constructor adds a reference to the package and
 * disposal releases it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Evtero.BitmapFont;
using Evtero.Graphics;
using Evtero.Images;
using Evtero.Media;
using Evtero.Particles.Emotion;
using Evtero.Resource.Mesh;
using Evtero.Resource.Package;
using Evtero.Resource.Particles;
using Evtero.Resource.Scene.V3;
using Evtero.Resource.Sprite;
using Evtero.Resource.SkinnedMesh;
using Evtero.Scene.V2;
using Evtero.Scene.V3;
using Evtero.Scene.V3.Builders.V3;
using Evtero.TtfFont;
using Evtero.Text;
using Evtero.Utils;

namespace Evtero.Content
{
	public class PackageContentManager : AbstractContentManager
	{
		#region Funcs

		/// <summary>
		/// Built once and shared by all instances; each function receives the manager so it can
		/// reach that instance's package, game and support.
		/// </summary>
		private static readonly Dictionary <Type, Func <ResourceInfo, PackageContentManager, object>>
			Funcs = CreateFuncs ();

		private static Dictionary <Type, Func <ResourceInfo, PackageContentManager, object>>
			CreateFuncs ()
		{
			// Both glyph-map types share one reader, and both V3 scene node types share another,
			// so a request for the abstract type yields the bitmap or V3 form.
			return new Dictionary <Type, Func <ResourceInfo, PackageContentManager, object>>
				{
					{typeof (SpriteFrameSheet), ReadSpriteSheet},
					{typeof (BitmapGlyphMap), ReadGlyphMap},
					{typeof (AbstractGlyphMap), ReadGlyphMap},
                    {typeof(AbstractNode), ReadSceneV3},
                    {typeof(ContainerNode), ReadSceneV3},
					{typeof (Evtero.Scene.V2.SceneObject), ReadSceneV2},
					{typeof (EmotionParticle), ReadParticles},
					{typeof (Mesh), ReadMesh},
					{typeof (TexturedMesh), ReadTexturedMesh},
					{typeof (SkinnedMesh), ReadSkinnedMesh},
					{typeof (TexturedSkinnedMesh), ReadTexturedSkinnedMesh},
					{typeof (PolylineSheet), ReadPolylineSheet},
                    {typeof(Texture2D), ReadTexture},
				};
		}

	    private static object ReadTexture(ResourceInfo info, PackageContentManager manager)
	    {
	        // A request without texture options gets a TextureResourceInfo with default image
	        // options and the last flag false, and is read from the stream under that info; one
	        // that already has options is read as given.
	        var texture = info as TextureResourceInfo;
	        if (texture == null)
            {
                texture = new TextureResourceInfo(info.Type, info.Name, ImageOption.DefaultImageOption, false);
                return manager.ReadFromStream(texture);
            }
	        
            return manager.ReadFromStream(info );

	    }

	    private static object ReadPolylineSheet(ResourceInfo info, PackageContentManager manager)
		{
			return manager.Package.ReadResource <PolylineSheet> (info.Name);
		}

		private static object ReadMesh(ResourceInfo info, PackageContentManager manager)
		{
			return manager.Package.ReadResource <Mesh> (info.Name);
		}

		private static object ReadTexturedMesh(ResourceInfo info, PackageContentManager manager)
		{
			TexturedMeshResource resource = manager.Package.ReadResource<TexturedMeshResource> (info.Name);
			return TexturedMeshReader.BuildType (resource, manager.Support.ContentManager);
		}

		private static object ReadSkinnedMesh(ResourceInfo info, PackageContentManager manager)
		{
			return manager.Package.ReadResource <SkinnedMesh> (info.Name);
		}

		private static object ReadTexturedSkinnedMesh(ResourceInfo info, PackageContentManager manager)
		{
			TexturedSkinnedMeshResource resource = manager.Package.ReadResource<TexturedSkinnedMeshResource> (info.Name);
			return TexturedSkinnedMeshReader.BuildType (resource, manager.Support.ContentManager);
		}

        private static object ReadSpriteSheet(ResourceInfo info, PackageContentManager manager)
        {
            SpriteResource resource = manager.Package.ReadResource<SpriteResource>(info.Name);
            return SpriteFrameSheetReader.BuildType(resource, manager.Support.ContentManager);
        }

        private static object ReadGlyphMap(ResourceInfo info, PackageContentManager manager)
        {
            BitmapFontResource resource = manager.Package.ReadResource<BitmapFontResource>(info.Name);
            return GlyphMapReader.BuildType(resource, manager.Support.ContentManager);
        }

        private static object ReadSceneV3(ResourceInfo info, PackageContentManager manager)
        {
            var resource = manager.Package.ReadResource<SceneV3Resource>(info.Name);
            if (resource != null)
            {
                var builder = new SceneBuilder(manager.Game, manager.Support.ContentManager);
                // Disables caching for this request before building; the V2 path below and
                // SceneObjectReader do the same.
                info.DisableCaching();
                return builder.BuildScene(resource);
            }
            return null;
        }

		private static object ReadSceneV2(ResourceInfo info, PackageContentManager manager)
		{
			var resource = manager.Package.ReadResource<Evtero.Resource.Scene.V3.SceneV2Resource>(info.Name);
			if (resource != null)
			{
				// The V2 scene builder is named with a global:: qualified path because
				// SceneBuilder alone resolves to the imported V3 builder.
				var builder = new global::Evtero.Scene.V2.Builders.V3.SceneBuilder(manager.Game, manager.Support.ContentManager);
				info.DisableCaching();
				return builder.BuildScene(resource);
			}
			return null;
		}

	    private static object ReadParticles(ResourceInfo info, PackageContentManager manager)
		{
			ParticlesResource resource = manager.Package.ReadResource<ParticlesResource> (info.Name);
			return ParticlesReader.BuildType (resource, manager.Support.ContentManager);
		}

		#endregion

		#region Fields

		public readonly Package Package;

		#endregion

		#region Constructor

		public PackageContentManager (Game game, Package package)
			: base (game)
		{
			Package = package;
			// Takes a reference on the package; Dispose(true) balances it with Release.
			Package.AddReference ();
		}

		#endregion

		#region Overrides of AbstractContentManager

		protected override object ReadResource (ResourceInfo info)
		{
			Func <ResourceInfo, PackageContentManager, object> func;
			// Exact-type lookup: a subclass of a listed type is not matched and goes to the base
			// reader.
			if (Funcs.TryGetValue (info.Type, out func))
				return func (info, this);
			return base.ReadResource (info);
		}

		protected override Stream OpenResourceStream (string name)
		{
			// Raw streams come from the package itself, read as a resource of type Stream under
			// the same name.
			return Package.ReadResource <Stream> (name);
		}

		public override string GetDirectoryName (string path)
		{
			throw new NotImplementedException ();
		}

		public override string GetFileName (string path)
		{
			throw new NotImplementedException ();
		}

		public override string CombinePath (string path1, string path2)
		{
			throw new NotImplementedException ();
		}

		protected override void Dispose (bool disposing)
		{
			if (disposing)
				Package.Release ();

			base.Dispose (disposing);
		}

		#endregion
	}

}
