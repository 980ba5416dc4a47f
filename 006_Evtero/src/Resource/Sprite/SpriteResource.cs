/*
 * Holds a texture name with its frames; both sprite providers return this.
 */
namespace Evtero.Resource.Sprite
{
	public class SpriteResource
	{
		public string TextureName;
		public readonly SpriteFrameResource[] Frames;

		public SpriteResource(string textureName, SpriteFrameResource[] frames)
		{
			TextureName = textureName;
			Frames = frames;
		}
	}
}
