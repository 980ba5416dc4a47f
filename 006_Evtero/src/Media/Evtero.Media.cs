/*
 * Provider interfaces that each turn a Stream into a decoded object. They cover bitmap and
 * TrueType fonts; scene, action, state-machine, sprite and polyline resources; images, decoded
 * with or without an ImageOption; video decoders; and audio decoders. One video method also takes
 * a SubmixVoice and returns an audio-synced decoder. Each interface fixes only the shape that maps
 * a stream to an object.
 */
using System.IO;
using Evtero.Video;
using Evtero.BitmapFont;
using Evtero.TtfFont;
using Evtero.Audio;
using Evtero.Images;

using Evtero.Graphics;
using Evtero.Resource.Scene.V2;
using Evtero.Resource.Sprite;
using Evtero.Particles.Emotion;

namespace Evtero.Media
{
	public interface IFontProvider
	{
		BitmapFontResource GetBitmapFontResource (Stream stream);

		TtfResource GetTtfResource (Stream stream);
	}

	public interface IResourceProvider
	{
		SceneResource GetSceneResource (Stream stream);
		ActionsResource GetActionsResource (Stream stream);
		StateMachineResource GetStateMachineResource (Stream stream);
		SpriteResource GetSpriteResource (Stream stream);
		PolylineSheet GetPolylineSheet (Stream stream);
	}

	public interface IImageProvider
	{
		Image Decode (Stream stream, Evtero.Images.ImageOption option);

		Image Decode (Stream stream);
	}

	public interface IVideoDecoderProvider
	{
		IVideoDecoder GetVideoDecoder (Stream stream);
		IAudioSyncedVideoDecoder GetAudioSyncedVideoDecoder (Stream stream, SubmixVoice voice);
	}

	public interface IAudioDecoderProvider
	{
		IAudioDecoder GetAudioDecoder(Stream stream);
	}
}
