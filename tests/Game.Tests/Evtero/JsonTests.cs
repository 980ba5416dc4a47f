using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Evtero;
using Evtero.Json;
using Evtero.Resource.Sprite;
using Xunit;

namespace Game.Tests.Evtero
{
    public class JsonTests
    {
        private static Dictionary<string, object> Read(string json)
        {
            return (Dictionary<string, object>)new JsonReader().Read(new MemoryStream(Encoding.UTF8.GetBytes(json)));
        }

        [Fact]
        public void SpriteSheetIsReadThroughJsonMembers()
        {
            var dict = Read(@"{ ""meta"": { ""image"": ""atlas.png"" }, ""frames"": [
                { ""frame"": {""x"":1,""y"":2,""w"":30,""h"":40}, ""spriteSourceSize"": {""x"":3,""y"":4}, ""sourceSize"": {""w"":32,""h"":44} },
                { ""frame"": {""x"":0,""y"":0,""w"":8,""h"":8}, ""spriteSourceSize"": {""x"":0,""y"":0}, ""sourceSize"": {""w"":8,""h"":8},
                  ""ninePatch"": {""x"":2,""y"":2,""w"":4,""h"":4} } ] }");

            var sprite = SpriteFramesJsonProvider.GetSpriteResource(dict);

            Assert.Equal("atlas.png", sprite.TextureName);
            Assert.Equal(new Rectangle(1, 2, 30, 40), sprite.Frames[0].SourceRectangle);
            Assert.Equal(new Point(3, 4), sprite.Frames[0].Offset);
            Assert.Equal(new Size(32, 44), sprite.Frames[0].Dimension);
            Assert.True(sprite.Frames[0].NinePatch.IsInvalid);
            Assert.Equal(new Rectangle(2, 2, 4, 4), sprite.Frames[1].NinePatch);
        }

        [Fact]
        public void MissingRequiredMemberThrowsAndNumbersKeepTheirKind()
        {
            Assert.Throws<KeyNotFoundException>(() => SpriteFramesJsonProvider.GetSpriteResource(Read(@"{ ""frames"": [] }")));

            var values = Read(@"{ ""i"": 3, ""f"": 0.5, ""s"": ""a\""b"", ""n"": null, ""a"": [true, -2] }");
            Assert.Equal(3, values["i"]);
            Assert.Equal(0.5m, values["f"]);
            Assert.Equal("a\"b", values["s"]);
            Assert.Null(values["n"]);
            Assert.Equal(new object[] { true, -2 }, values["a"]);
            Assert.Throws<FormatException>(() => new JsonReader().Read("{ \"a\": 1"));
        }
    }
}
