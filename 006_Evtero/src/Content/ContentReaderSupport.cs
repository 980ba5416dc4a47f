/*
 * Bundles what content type readers receive through TypeReaderContext: the owning content manager,
 * the type reader manager, and the game, together with the platform and media providers read from
 * it at construction.
 */
using Evtero.Media;
using Evtero.Platform;

namespace Evtero.Content
{
	public class ContentReaderSupport
	{
		public IContentManager ContentManager;
		public MediaProviders MediaProviders;
		public IContentTypeReaderManager TypeReaderManager;
		public readonly Game Game;
		public readonly IPlatform Platform;

		public ContentReaderSupport(Game game, IContentManager manager, IContentTypeReaderManager typeReaderManager)
		{
			ContentManager = manager;
			Game = game;
			Platform = game.Platform;
			MediaProviders = game.MediaProviders;
			TypeReaderManager = typeReaderManager;
		}
	}
}
