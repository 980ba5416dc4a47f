using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Evtero;
using Evtero.Json;
using Evtero.Resource.Scene.V2;
using Evtero.Scene.V2;
using Evtero.Scene.V2.Builders.V2;
using Xunit;

namespace Game.Tests.Evtero
{
    public class SceneTests
    {
        private const string Scene = @"{
            ""base"": { ""type"": ""sceneObject"", ""properties"": { ""Scale"": {""x"": 2, ""y"": 2}, ""Position"": {""x"": 1, ""y"": 1} } },
            ""root"": { ""type"": ""scene"",
                ""properties"": { ""Id"": ""root"", ""Position"": {""x"": 100, ""y"": 50}, ""Bounds"": {""x"": 0, ""y"": 0, ""w"": 200, ""h"": 100} },
                ""children"": [
                    { ""type"": ""sceneObject"", ""properties"": { ""Id"": ""child"", ""Position"": {""x"": 10.5, ""y"": 5} } },
                    ""item"" ] },
            ""item"": { ""template"": ""base"", ""properties"": { ""Id"": ""item"", ""Position"": {""x"": 3, ""y"": 4} } }
        }";

        [Fact]
        public void JsonSceneBuildsTheTreeWithPropertiesAndTemplates()
        {
            var dict = (Dictionary<string, object>)new JsonReader().Read(new MemoryStream(Encoding.UTF8.GetBytes(Scene)));
            var resource = new JsonSceneProvider().GetSceneResource(dict);

            using (var platform = NullPlatformTests.Platform())
            using (var game = new NullPlatformTests.TestGame(platform))
            {
                var root = new SceneBuilder(game).BuildSceneObject<SceneObject>("root", resource);
                game.AddComponent(root);
                platform.GameView.RunOneFrame();

                Assert.Equal(new Rectangle(0, 0, 200, 100), root.BoundingRect);
                Assert.Equal(2, root.Children.Count);
                var child = root.FindById<SceneObject>("child");
                Assert.Same(root, child.Parent);
                Assert.Equal(new Vector2D(110.5f, 55), child.TransformModel.WorldPosition);

                // The template gives the scale; the instance's own position wins over the template's.
                var item = root.FindById<SceneObject>("item");
                Assert.Equal(new Vector2D(2, 2), item.TransformModel.Scale);
                Assert.Equal(new Vector2D(103, 54), item.TransformModel.WorldPosition);
                Assert.Null(root.FindById<SceneObject>("base"));
            }
        }

        [Fact]
        public void FileColourIsTheWorldColourAndChildrenFadeWithTheirParent()
        {
            const string scene = @"{ ""root"": { ""type"": ""sceneObject"",
                ""properties"": { ""Color"": {""r"": 255, ""g"": 128, ""b"": 0, ""a"": 255} },
                ""children"": [ { ""type"": ""sceneObject"", ""properties"": { ""Id"": ""child"" } } ] } }";
            var dict = (Dictionary<string, object>)new JsonReader().Read(new MemoryStream(Encoding.UTF8.GetBytes(scene)));
            var resource = new JsonSceneProvider().GetSceneResource(dict);

            using (var platform = NullPlatformTests.Platform())
            using (var game = new NullPlatformTests.TestGame(platform))
            {
                var root = new SceneBuilder(game).BuildSceneObject<SceneObject>("root", resource);
                var child = root.FindById<SceneObject>("child");
                game.AddComponent(root);
                game.AddComponent(new NullPlatformTests.CountingComponent(game) { StopAfter = 2 });
                game.Run();

                Assert.Equal(new Color(255, 128, 0, 255), root.TransformModel.WorldColor);
                Assert.Equal(new Color(255, 128, 0, 255), child.TransformModel.WorldColor);

                root.TransformModel.Color = new Color(255, 128, 0, 64);
                platform.GameView.RunOneFrame();
                Assert.Equal(new Color(255, 128, 0, 64), child.TransformModel.WorldColor);
            }
        }

        private class Lamp : SceneObject
        {
            public event Action Switched;
            public Lamp(global::Evtero.Game game) : base(game) { }
            public void Switch() { if (Switched != null) Switched(); }
        }

        [Fact]
        public void OneBuilderWiresASignalToEveryMachineThatWaitsForIt()
        {
            var off = new StateResource { Id = "off" };
            off.Transitions.Add(new ActionTransitionResource { ObjectId = "lamp", ActionName = "Switched", ActionParams = new object[0], TargetStateId = "on" });
            var machine = new StateMachineResource { InitialState = "off" };
            machine.States.Add("off", off);
            machine.States.Add("on", new StateResource { Id = "on" });

            using (var platform = NullPlatformTests.Platform())
            using (var game = new NullPlatformTests.TestGame(platform))
            {
                var root = new SceneObject(game);
                var lamp = new Lamp(game) { Id = "lamp" };
                var first = new SceneObject(game);
                var second = new SceneObject(game);
                root.AddChild(lamp);
                root.AddChild(first);
                root.AddChild(second);

                // The scene builder builds every object's machine with one state machine builder.
                var builder = new StateMachineBuilder(new ActionBuilder());
                first.StateMachine = builder.BuildStateMachine(first, machine, root);
                second.StateMachine = builder.BuildStateMachine(second, machine, root);
                first.StateMachine.Start();
                second.StateMachine.Start();

                lamp.Switch();

                Assert.Equal("on", first.StateMachine.GetActiveStates()[0].Id);
                Assert.Equal("on", second.StateMachine.GetActiveStates()[0].Id);
            }
        }

        [Fact]
        public void AVideoFrameSourceWithNoFramePassesNoTexture()
        {
            var source = new global::Evtero.Scene.V3.VideoFrameTextureSource();
            var textures = new List<global::Evtero.Graphics.Texture2D>();
            source.TextureReady += t => textures.Add(t);

            // What a frame source node without a video source does on every update.
            source.SetFrame(null);

            Assert.Equal(new global::Evtero.Graphics.Texture2D[] { null }, textures);
        }
    }
}
