/*
 * Builds a VideoSyncStreamingSceneObject from a video stream, using a temporary decoder only to
 * read the frame size. It returns null for a null stream or when no decoder is produced. Otherwise
 * the object takes the stream through its Stream reference, is sized to the frame, and is
 * alpha-blended and stretched. Its LastFrameReached handler restarts playback, so the video loops.
 */
using System.IO;
using Evtero;
using Evtero.Ext;
using Evtero.Media;
using Evtero.Scene.V2;
using Evtero.Video;

namespace SOLMETOR.Areas.LobbyScreen
{
	public class VideoSceneObjectHelper
	{

		/// <summary>
		/// Создает объект отображения видео из потока данных
		/// </summary>
		/// <param name="game">игра</param>
		/// <param name="stream">поток с данными видео</param>
		/// <returns>Готовый к использованию объект отображения видео.</returns>
		public static VideoSyncStreamingSceneObject CreateVideoSceneObjectFromBinkStream (Game game, Stream stream)
		{
			if (stream == null)
			{
				return null;
			}
			var videoDecoder = (game.Platform.GetMediaProvider (typeof(IVideoDecoderProvider)) as IVideoDecoderProvider).GetVideoDecoder (stream);

			if (videoDecoder == null)
			{
				return null;
			}
			var videoSceneObject = new VideoSyncStreamingSceneObject (game);

			videoSceneObject.Stream.ReAssign(stream);
			videoSceneObject.BlendState = game.RenderSupport.BlendStatesManager.AlphaBlend;
			videoSceneObject.TextureRenderer.StretchMode = Evtero.Renderers.StretchMode.Stretch;
			VideoDescription videoDescription = videoDecoder.Description;
			videoSceneObject.Size = new Size ((int)videoDescription.FrameWidth, (int)videoDescription.FrameHeight);
			videoSceneObject.LastFrameReached += () =>
			{
				videoSceneObject.StartPlay ();
			};
			// This probe decoder is disposed here; the scene object creates its own decoder from
			// the same stream in OnInitialize.
			videoDecoder.DisposeIfNotNull ();
			return videoSceneObject;
		}
	}
}
