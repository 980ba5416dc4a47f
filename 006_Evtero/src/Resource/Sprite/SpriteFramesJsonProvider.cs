/*
 * Builds a SpriteResource from a parsed JSON dictionary. It deserializes a
 * SpriteFramesDescription, takes the texture name from its meta information, and copies each
 * frame's rectangles, offset and size into a SpriteFrameResource at the same index.
 */
using System.Collections.Generic;
using JsonDict = System.Collections.Generic.Dictionary<string, object>;
using Evtero.Json;

namespace Evtero.Resource.Sprite
{
	public static class SpriteFramesJsonProvider
	{
		/// <summary>
		/// A null dictionary returns null.
		/// </summary>
		public static SpriteResource GetSpriteResource(JsonDict dict)
		{
			if (dict != null)
			{
				var readedObj = JsonDeserializer.Deserialize<SpriteFramesDescription>(dict);
				string textureName = readedObj.MetaInfo.TextureName;
				var frames = readedObj.SpriteFrames;

				int count = frames.Length;
				SpriteFrameResource[] spriteFrames = new SpriteFrameResource[count];

				for (int i = 0; i < count; i++)
				{
					SpriteFrameDescription rectObj = frames[i];
					SpriteFrameResource spriteFrame = new SpriteFrameResource
					{
						SourceRectangle = new Rectangle(rectObj.SourceRectangle.X, rectObj.SourceRectangle.Y, rectObj.SourceRectangle.Width, rectObj.SourceRectangle.Height),
						Offset = new Point(rectObj.Offset.X, rectObj.Offset.Y),
						Dimension = new Size(rectObj.Dimension.Width, rectObj.Dimension.Height),
						NinePatch = new Rectangle(rectObj.NinePatch.X, rectObj.NinePatch.Y, rectObj.NinePatch.Width, rectObj.NinePatch.Height),
					};
					spriteFrames[i] = spriteFrame;
				}
				return new SpriteResource(textureName, spriteFrames);

			}
			return null;
		}
	}
}
