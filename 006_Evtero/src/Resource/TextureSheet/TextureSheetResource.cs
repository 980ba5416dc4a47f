/*
 * Wraps an array of texture frames; only the reference is readonly.
 */
namespace Evtero.Resource.TextureSheet
{
	public class TextureSheetResource
	{
		public readonly TextureFrameResource[] TextureFrames;

		public TextureSheetResource(TextureFrameResource[] textureFrames)
		{
			TextureFrames = textureFrames;
		}
	}
}
