using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Communicator.Core;
using Communicator.Core.Commands;
using Communicator.Core.Responses;
using Communicator.Core.Selectors;
using Communicator.Core.Selectors.Predicates;
using Communicator.Listener;
using Evtero;
using Evtero.Events;
using Evtero.Graphics;
using Evtero.Graphics.States;
using Evtero.Input;
using Evtero.Platform;
using Evtero.Platform.Null;
using Evtero.Scene.V2;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Polenter.Serialization;
using Xunit;

namespace Game.Tests.Communicator
{
    public class CommunicatorListenerTests : IClassFixture<CommunicatorListenerTests.RunningGame>
    {
        public class UnknownCommand
        {
        }

        private class EventRecorder : IEventFilter
        {
            public readonly List<Event> Events = new List<Event>();

            public bool FilterEvent(IEventListener listener, Event e)
            {
                Events.Add(e);
                return false;
            }
        }

        private class TestGame : global::Evtero.Game
        {
            public TestGame(IPlatform platform) : base(platform) { }
            protected override void OnInitialize() { }
        }

        /// <summary>
        /// A game on the null platform with root(label, button), touches fed to the root as the
        /// game's translator does, and the listener on its port.
        /// </summary>
        public sealed class RunningGame : IDisposable
        {
            private readonly NullPlatform _platform;
            private readonly TestGame _game;
            private readonly Thread _gameThread;
            private readonly CommunicatorListenerMTap _listener;
            public int ButtonPresses;
            public readonly SceneObject Root;
            public int Frames { get { return _game.TotalFrames; } }

            public RunningGame()
            {
                _platform = new NullPlatform(new PlatformOptions(), Path.GetTempPath(), new DisplayMode(800, 600, ScreenOrientation.LandscapeSensor, 8));
                _game = new TestGame(_platform);
                _platform.GraphicsDevice.ProjectionState = _platform.GraphicsDevice.CreateState<ProjectionState>(ProjectionDescription.TwoDimensional(0, 0, 800, 600));

                var root = Root = new SceneObject(_game) { Id = "root" };
                var button = new SceneObject(_game) { Id = "button", IsTouchable = true, TouchableArea = new Rectangle(0, 0, 100, 50) };
                button.TransformModel.Position = new Vector2D(200, 100);
                button.TouchEvent += (o, e) => { if (e is UpEvent) ButtonPresses++; };
                root.AddChild(new SceneObject(_game) { Id = "label" });
                root.AddChild(button);
                _game.AddComponent(root);
                new TouchTranslator(_platform.TouchPanel, new RectangleF(0, 0, 800, 600), new ViewPort(0, 0, 800, 600)).Translated += root.SendEvent;

                _gameThread = new Thread(() =>
                {
                    using (_platform)
                    using (_game)
                        _game.Run();
                });
                _gameThread.Start();
                _listener = new CommunicatorListenerMTap(new CommandProcessorMTap(_game, null));
                _listener.Run();
            }

            public object Send(object command)
            {
                using (var client = new TcpClient { ReceiveTimeout = 5000 })
                {
                    for (var i = 0; !client.Connected; i++)
                    {
                        try
                        {
                            client.Connect("127.0.0.1", Networking.TcpPort);
                        }
                        catch (SocketException) when (i < 50)
                        {
                            Thread.Sleep(100);
                        }
                    }
                    var stream = client.GetStream();
                    var serializer = new SharpSerializer(true);
                    serializer.Serialize(command, stream);
                    return serializer.Deserialize(stream);
                }
            }

            public void Dispose()
            {
                _listener.Dispose();
                _game.Terminate();
                _gameThread.Join();
            }
        }

        private readonly RunningGame _running;

        public CommunicatorListenerTests(RunningGame running)
        {
            _running = running;
        }

        [Fact]
        public void SceneHierarchyComesBackAndTheGameRunsOn()
        {
            var hierarchy = Assert.IsType<SceneHierarchy>(_running.Send(new GetSceneHierarchyCommand()));
            var frames = _running.Frames;
            Thread.Sleep(200);
            Assert.True(_running.Frames > frames);

            var button = hierarchy.GetNode(new NodePath { Steps = new byte[] { 0, 1 } });
            Assert.Equal("button", button.Properties["Id"]);
            Assert.Equal(new byte[] { 0, 1 }, button.Path.Steps);
            Assert.Equal(200f, Assert.IsType<Vector2DSubstitute>(button.Properties["Position"]).X);
            Assert.Equal("label", hierarchy.Root.Children[0].Children[0].Properties["Id"]);
        }

        [Fact]
        public void TapOnAPathPressesTheNode()
        {
            var response = Assert.IsType<AckResponse>(_running.Send(new TapEventCommand { Path = new NodePath { Steps = new byte[] { 0, 1 } }, Duration = 100 }));

            Assert.True(response.IsOk);
            Assert.Equal(1, _running.ButtonPresses);
            var recorder = new EventRecorder();
            _running.Root.EventFilters.Add(recorder);
            try
            {
                _running.Send(new TapEventCommand { Path = new NodePath { Steps = new byte[] { 0, 1 } }, Duration = 300 });
            }
            finally
            {
                _running.Root.EventFilters.Remove(recorder);
            }
            var held = recorder.Events.OfType<UpEvent>().Last().UpTouch.Time - recorder.Events.OfType<TouchEvent>().First().Touch.Time;
            Assert.InRange(held, 200, 5000);
            Assert.False(Assert.IsType<AckResponse>(_running.Send(new TapEventCommand { Path = new NodePath { Steps = new byte[] { 0, 7 } } })).IsOk);
        }

        [Fact]
        public void AnUnknownCommandEndsTheConnectionAndTheNextIsServed()
        {
            Assert.Throws<EndOfStreamException>(() => _running.Send(new UnknownCommand()));

            Assert.IsType<SceneHierarchy>(_running.Send(new GetSceneHierarchyCommand()));
        }

        [Fact]
        public void SelectorsByPathAndByPredicateFindTheirNodes()
        {
            var byPath = new GetMultipleObjectsCommand
            {
                Selector = new NodeSelectorByPath(new NodePath { Steps = new byte[] { 0, 1 } }),
                State = ObjectState.Properties,
                MaxObjects = 10
            };
            var notLabel = new GetMultipleObjectsCommand
            {
                Selector = new NodeSelectorByPredicate(new NodePredicateByType { Type = "SceneObject" }.And(new NodePredicateById { NodeId = "label" }.Not())),
                State = ObjectState.Properties,
                MaxObjects = 10
            };

            var found = Assert.IsType<SceneNode[]>(_running.Send(byPath));
            Assert.Equal("button", Assert.Single(found).Properties["Id"]);
            found = Assert.IsType<SceneNode[]>(_running.Send(notLabel));
            Assert.Equal(new[] { "root", "button" }, found.Select(n => (string)n.Properties["Id"]));
            Assert.Equal(new byte[] { 0, 1 }, found[1].Path.Steps);
            notLabel.State = ObjectState.OnlyPath;
            found = Assert.IsType<SceneNode[]>(_running.Send(notLabel));
            Assert.Equal(new byte[] { 0, 1 }, found[1].Path.Steps);
        }

        [Fact]
        public void AFindByTypeSearchesWithAndWithoutAStart()
        {
            var anywhere = Assert.IsType<FindElementResponse>(_running.Send(new FindElementCommand { Type = "SceneObject", Properties = new Dictionary<string, object> { { "Id", "button" } } }));
            var underRoot = Assert.IsType<FindElementResponse>(_running.Send(new FindElementCommand { Type = "SceneObject", From = new NodePath { Steps = new byte[] { 0 } } }));
            var noSuchType = Assert.IsType<AckResponse>(_running.Send(new FindElementCommand { Type = "Label", Properties = new Dictionary<string, object> { { "Id", "button" } } }));

            Assert.Equal(new byte[] { 0, 1 }, anywhere.Node.Path.Steps);
            Assert.Equal(new byte[] { 0 }, underRoot.Node.Path.Steps);
            Assert.False(noSuchType.IsOk);
        }

        [Fact]
        public void ANodePastIndex255HasNoPathAndTheWalkEnds()
        {
            var parent = new SceneObject(_running.Root.Game);
            for (var i = 0; i < 300; i++)
                parent.AddChild(new SceneObject(_running.Root.Game));
            var path = new NodePath();
            var walk = new Thread(() => path = parent.Children[299].GetPath()) { IsBackground = true };

            walk.Start();

            Assert.True(walk.Join(5000));
            Assert.Null(path);
        }

        [Fact]
        public void TheHttpFormAnswersWithARestResponse()
        {
            using (var http = new HttpClient())
            {
                var json = JObject.Parse(http.GetStringAsync("http://127.0.0.1:8090/GetSceneHierarchyCommand").Result);

                Assert.Equal(0, (int)json["Result"]);
                Assert.Equal("button", (string)json["Root"]["Children"][0]["Children"][1]["Properties"]["Id"]);
                Assert.Equal(-1, (int)JObject.Parse(http.GetStringAsync("http://127.0.0.1:8090/NoSuchCommand").Result)["Result"]);
            }
        }

        private static JObject Post(object command)
        {
            using (var http = new HttpClient())
            {
                var body = JsonConvert.SerializeObject(command, new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.Auto });
                var answer = http.PostAsync("http://127.0.0.1:8090/" + command.GetType().Name, new StringContent(body)).Result;
                return JObject.Parse(answer.Content.ReadAsStringAsync().Result);
            }
        }

        [Fact]
        public void OverHttpAByIdSelectorFindsItsNodeAndAMissingNodeIsAFailure()
        {
            var unwritable = Post(new GetObjectCommand { Selector = new NodeSelectorByPredicate(new NodePredicateById { NodeId = "button" }) });
            var found = Post(new GetObjectCommand { Selector = new NodeSelectorByPredicate(new NodePredicateById { NodeId = "button" }), State = ObjectState.Properties });
            var missing = Post(new GetObjectCommand { Selector = new NodeSelectorByPredicate(new NodePredicateById { NodeId = "nothing" }), State = ObjectState.Properties });

            Assert.Equal(-1, (int)unwritable["Result"]);
            Assert.Equal(0, (int)found["Result"]);
            Assert.Equal("button", (string)found["Node"]["Properties"]["Id"]);
            Assert.Equal(-1, (int)missing["Result"]);
        }

        [Fact]
        public void ASimulatedEventArrivesWithItsPayload()
        {
            var recorder = new EventRecorder();
            var label = _running.Root.FindById<SceneObject>("label");
            label.EventFilters.Add(recorder);
            try
            {
                Assert.IsType<AckResponse>(_running.Send(new SimulateEventCommand
                {
                    Event = new ParamEvent<string>("spin"),
                    NodeSelector = new NodeSelectorByPredicate(new NodePredicateById { NodeId = "label" })
                }));
            }
            finally
            {
                label.EventFilters.Remove(recorder);
            }

            Assert.Equal("spin", Assert.IsType<ParamEvent<string>>(Assert.Single(recorder.Events)).Param);
        }

        [Fact]
        public void ASwipeToRunsBetweenTheTwoElements()
        {
            var recorder = new EventRecorder();
            _running.Root.EventFilters.Add(recorder);
            try
            {
                _running.Send(new SwipeToEventCommand { From = new NodePath { Steps = new byte[] { 0, 0 } }, To = new NodePath { Steps = new byte[] { 0, 1 } } });
            }
            finally
            {
                _running.Root.EventFilters.Remove(recorder);
            }

            var touches = recorder.Events.OfType<AbstractTouchEvent>().ToArray();
            Assert.Equal(new Point(12, 68), Assert.IsType<TouchEvent>(touches.First()).Touch.Location);
            Assert.Equal(new Point(250, 68), Assert.IsType<UpEvent>(touches.Last()).UpTouch.Location);
        }

        [Fact]
        public void AnInjectionRepeatedIsRebuilt()
        {
            var zip = new MemoryStream();
            using (var archive = new ZipArchive(zip, ZipArchiveMode.Create, true))
            using (var writer = new StreamWriter(archive.CreateEntry("part.object").Open(), Encoding.UTF8))
                writer.Write("{\"header\": {\"type\": \"Scene\"}, \"resource\": {\"root\": {\"type\": \"sceneObject\", \"properties\": {\"Id\": \"part\"}}}}");
            var inject = new InjectScenePartCommand(zip.ToArray(), new NodePath { Steps = new byte[] { 0 } }, "part.object", 1, "part");

            Assert.IsType<InjectResponse>(_running.Send(inject));
            var built = _running.Root.FindById<SceneObject>("part");
            Assert.IsType<AckResponse>(_running.Send(new InjectionOperationCommand { Id = inject.Entity.Id, Operation = InjectionOperation.Repeat }));
            var rebuilt = _running.Root.FindById<SceneObject>("part");
            Assert.IsType<AckResponse>(_running.Send(new InjectionOperationCommand { Id = inject.Entity.Id, Operation = InjectionOperation.Cancel }));

            Assert.NotNull(rebuilt);
            Assert.NotSame(built, rebuilt);
            Assert.Null(built.Parent);
            Assert.Null(_running.Root.FindById<SceneObject>("part"));
        }
    }
}
