/*
 * JSON shapes for a sprite frame list: meta information plus frames, each with a source rectangle,
 * offset, dimension and optional nine-patch.
 */
using Evtero.Json;
using Evtero.Resource;
using Evtero.Resource.CommonJson;

namespace Evtero.Resource.Sprite
{
	public class SpriteFrameDescription
	{
		[JsonMember("frame", IsRequired = true)]
		public RectangleDescription SourceRectangle;
		[JsonMember("spriteSourceSize", IsRequired = true)]
		public PointDescription Offset;
		[JsonMember("sourceSize", IsRequired = true)]        
		public SizeDescription Dimension;
		[JsonMember("ninePatch", IsRequired = false)]
		public RectangleDescription NinePatch;

		public SpriteFrameDescription()
		{
			// Because "ninePatch" is not required, an absent key leaves this default of width and
			// height -1.
			NinePatch = new RectangleDescription { X = 0, Y = 0, Width = -1, Height = -1 };			
		}
	}

	public class SpriteFramesDescription
	{
		[JsonMember("meta", IsRequired = true)]
		public MetaInfo MetaInfo;
		[JsonMember("frames", IsRequired = true)]
		public SpriteFrameDescription[] SpriteFrames;
	}
}
