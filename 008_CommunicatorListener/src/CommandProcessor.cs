using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Communicator.Core;

using Evtero;
using Evtero.Components;
using Evtero.Content;
using Evtero.Dev;
using Evtero.Events;
using Evtero.Graphics.States;
using Evtero.Scene.V2;
using System.Diagnostics;
using System.IO;
using Evtero.Resource.Scene.V2;
using Evtero.Scene.V2.Builders.V2;
using Evtero.Storage;
using Evtero.Zip;
using Evtero.Input;

namespace Communicator.Listener
{
    public class CommandProcessor : CommandProcessorBase
    {
        protected static readonly Size DefaultTouchOffset = new Size(25, 25);

        protected readonly List<InjectionState> _injections = new List<InjectionState>();

        public CommandProcessor(Game game) : base(game) { }

        [CommandHandler(typeof(Communicator.Core.Commands.UI.PushControlCommand))]
        protected async Task<object> HandleCommand(Communicator.Core.Commands.UI.PushControlCommand pushControlCommand)
        {
            if (pushControlCommand.CheckPushedControlSelector != null)
            {
                throw new NotSupportedException();
            }

            SceneObject control = CommunicatorHelper.GetObject(_game, pushControlCommand.ControlSelector) as SceneObject;
            bool pushed = false;

            if (control != null)
            {
                Vector2D coords = Vector2D.Add(control.TransformLocalToWorld(control.TransformModel.Position), control.TransformModel.Origin);
                Size size = control.Size;
                Size offset = size.IsZero ? DefaultTouchOffset : new Size(size.Width / 2, size.Height / 2);
                Rectangle area = control.TouchableArea.IsZero ? new Rectangle(new Vector2D(0f, 0f), offset) : control.TouchableArea;
                Point point = new Point((int)coords.X + area.X + area.Width / 2, (int)coords.Y + area.Y + area.Height / 2);
                long tick = (long)(DateTime.UtcNow.TimeOfDay.TotalMilliseconds);
                Touch touch = new Touch(CommunicatorHelper.ToTouchCoordinates(_game, point), tick);

                if (!control.Visible && !control.Active)
                {
                    return false;
                }

                Action<SceneObject, AbstractTouchEvent> onTouched =
                    (o, tEvt) =>
                    {
                        if (tEvt is UpEvent)
                        {
                            pushed = o == control;
                            tEvt.Accept();
                        }
                    };

                if (pushControlCommand.CheckPushed)
                {
                    control.TouchEvent += onTouched;
                }

                try
                {
                    _game.Platform.TouchPanel.DoDown(touch);

                    await Task.Delay(300);

                    _game.Platform.TouchPanel.DoUp(touch, new Touch(touch.Location, tick + 300));
                }
                finally
                {
                    if (pushControlCommand.CheckPushed)
                    {
                        control.TouchEvent -= onTouched;
                    }
                }
            }

            return !pushControlCommand.CheckPushed || pushed;
        }

        [CommandHandler(typeof(Communicator.Core.Commands.SimulateEventCommand))]
        protected Task<object> HandleCommand(Communicator.Core.Commands.SimulateEventCommand simulateEventCommand)
        {
            SceneObject control = CommunicatorHelper.GetObject(_game, simulateEventCommand.NodeSelector) as SceneObject;

            if (control != null)
            {
                control.SendEvent(simulateEventCommand.Event);
            }

            return Task.FromResult((object)new Communicator.Core.Responses.AckResponse());
        }

        [CommandHandler(typeof(Communicator.Core.Commands.InjectionOperationCommand))]
        protected async Task<object> HandleCommand(Communicator.Core.Commands.InjectionOperationCommand cmd)
        {
            InjectionState injection = _injections.FirstOrDefault(i => i.Entity.Id == cmd.Id);

            if (injection != null)
            {
                SceneObject parent;

                if (injection.Parent.TryGetTarget(out parent))
                {
                    switch (cmd.Operation)
                    {
                        case Communicator.Core.Responses.InjectionOperation.Build:
                            for (int i = 0; i < injection.Scenes.Length; i++)
                            {
                                WeakReference<SceneObject> sceneRef = injection.Scenes[i];
                                SceneObject scene = await Task.Run(() =>
                                {
                                    SceneResource sceneRes = injection.ContentManager.Load<SceneResource>(injection.SceneName);
                                    SceneObject sceneObj = new SceneBuilder(_game, injection.ContentManager).BuildSceneObject<SceneObject>("root", sceneRes);

                                    sceneObj.Initialize();

                                    return sceneObj;
                                });
                                SceneObject toRemove;

                                if (sceneRef.TryGetTarget(out toRemove))
                                {
                                    parent.RemoveChild(toRemove, ComponentRemoveMode.WithDeinit);
                                }

                                parent.AddChild(scene);

                                injection.Scenes[i] = new WeakReference<SceneObject>(scene);
                            }
                            break;
                        case Communicator.Core.Responses.InjectionOperation.Remove:
                            foreach (WeakReference<SceneObject> sceneRef in injection.Scenes)
                            {
                                SceneObject scene;

                                if (sceneRef.TryGetTarget(out scene))
                                {
                                    parent.RemoveChild(scene, ComponentRemoveMode.WithDeinit);
                                }
                            }
                            break;
                    }
                }
            }

            return new Communicator.Core.Responses.AckResponse();
        }

        [CommandHandler(typeof(Communicator.Core.Commands.ResetObjectCommand))]
        protected Task<object> HandleCommand(Communicator.Core.Commands.ResetObjectCommand cmd)
        {
            SceneObject component = CommunicatorHelper.GetObject(_game, cmd.Selector) as SceneObject;

            if (component != null)
            {
                component.Deinitialize();
                component.Initialize();
            }

            return TaskFromAckResponse();
        }

        [CommandHandler(typeof(Communicator.Core.Commands.ChangeCoordinateSystemCommand))]
        protected Task<object> HandleCommand(Communicator.Core.Commands.ChangeCoordinateSystemCommand cmd)
        {
            _game.RenderSupport.DefaultProjectionState = _game.Platform.GraphicsDevice.CreateState<ProjectionState>(
                ProjectionDescription.TwoDimensional(cmd.Rectangle.X, cmd.Rectangle.Y, cmd.Rectangle.Width, cmd.Rectangle.Height));

            return Task.FromResult((object)new Communicator.Core.Responses.AckResponse());
        }

        [CommandHandler(typeof(Communicator.Core.Commands.RemoveScenePartCommand))]
        protected Task<object> HandleCommand(Communicator.Core.Commands.RemoveScenePartCommand cmd)
        {
            SceneObject component = CommunicatorHelper.GetObject(_game, cmd.Selector) as SceneObject;

            if (component != null)
            {
                if (cmd.WithSelf)
                {
                    SceneObject parent = component.Parent;
                    if (parent != null)
                    {
                        parent.RemoveChild(component, ComponentRemoveMode.WithDeinit);
                        return TaskFromAckResponse();
                    }
                }
                else
                {
                    component.RemoveAllChildren(ComponentRemoveMode.WithDeinit);
                    return TaskFromAckResponse();
                }
            }

            return TaskFromAckResponse(1, "Error");
        }

        [CommandHandler(typeof(Communicator.Core.Commands.InjectScenePartCommand))]
        protected async Task<object> HandleCommand(Communicator.Core.Commands.InjectScenePartCommand cmd)
        {
            GameComponent resolvedObject = CommunicatorHelper.GetObject(_game, cmd.Selector);
            SceneObject asSceneObj = resolvedObject as SceneObject;

            long loadResTime = 0;
            long buildTime = 0;
            long initTime = 0;
            
            if (asSceneObj != null)
            {
                ContentManager contentManager = null;
                SceneObject[] builded = await Task.Run(() =>
                {
                    ZipArchive ziparchive = new ZipArchive(new MemoryStream(cmd.ZipData, false), true, false);
                    contentManager = new ContentManager(_game, new ZipStorage(ziparchive, ""));
                    SceneBuilder builder = new SceneBuilder(_game, contentManager);
                    Stopwatch sw = Stopwatch.StartNew();
                    SceneResource res = contentManager.Load<SceneResource>(cmd.SceneName);

                    sw.Stop();

                    loadResTime = sw.ElapsedMilliseconds;

                    return Enumerable.Range(1, cmd.Times)
                        .Select(_ =>
                            {
                                sw.Restart();

                                SceneObject builder_ = builder.BuildSceneObject<SceneObject>("root", res);

                                sw.Stop();

                                if (buildTime == 0)
                                {
                                    buildTime = sw.ElapsedMilliseconds;
                                }

                                sw.Restart();

                                builder_.Initialize();

                                sw.Stop();

                                if (initTime == 0)
                                {
                                    initTime = sw.ElapsedMilliseconds;
                                }

                                return builder_;
                            }).ToArray();
                });

                foreach (SceneObject scene in builded)
                {
                    asSceneObj.AddChild(scene);
                }

                _injections.Add(new InjectionState(cmd.Entity, contentManager, builded, asSceneObj, cmd.SceneName));

                return new Communicator.Core.Responses.InjectResponse
                       {
                           BuildTime = buildTime,
                           InitTime = initTime,
                           LoadTime = loadResTime
                       };
            }

            return new Communicator.Core.Responses.AckResponse(1, "Not a scene object");
        }

        [CommandHandler(typeof(Communicator.Core.Commands.SendStateMachineEventCommand))]
        protected Task<object> HandleCommand(Communicator.Core.Commands.SendStateMachineEventCommand cmd)
        {
            SceneObject sceneObj = CommunicatorHelper.GetObject(_game, cmd.Selector) as SceneObject;
            if (sceneObj != null)
            {
                sceneObj.StateMachine.SendEvent(new ParamEvent<string>(cmd.EventName));

                return TaskFromAckResponse();
            }

            return TaskFromAckResponse(-1, "Not a SceneObject");
        }

        [CommandHandler(typeof(Communicator.Core.Commands.GetObjectCommand))]
        protected Task<object> HandleCommand(Communicator.Core.Commands.GetObjectCommand cmd)
        {
            GameComponent target = CommunicatorHelper.GetObject(_game, cmd.Selector);

            return target == null ? Task.FromResult((object)null) : Task.FromResult(CommunicatorHelper.ParseElement(target, CommunicatorHelper.GetPath(target), cmd.State) as object);
        }
        [CommandHandler(typeof(Communicator.Core.Commands.GetMultipleObjectsCommand))]
        protected Task<object> HandleCommand(Communicator.Core.Commands.GetMultipleObjectsCommand cmd)
        {
            GameComponent[] targets = CommunicatorHelper.GetObjects(_game, cmd.Selector, int.MaxValue).ToArray();
            int count = Math.Min(cmd.MaxObjects, targets.Length);
            SceneNode[] result = new SceneNode[count];

            if (cmd.State == ObjectState.OnlyPath)
            {
                for (int i = 0; i < count; i++)
                {
                    result[i] = new SceneNode { Path = CommunicatorHelper.GetPath(targets[i]) };
                }

                return Task.FromResult((object)result);
            }

            for (int i = 0; i < count; i++)
            {
                result[i] = CommunicatorHelper.ParseElement(targets[i], CommunicatorHelper.GetPath(targets[i]), cmd.State);
            }

            return Task.FromResult((object)result);
        }
        [CommandHandler(typeof(Communicator.Core.Commands.SelectObjectCommand))]
        protected Task<object> HandleCommand(Communicator.Core.Commands.SelectObjectCommand cmd)
        {
            if (cmd.Selector != null)
            {
                GameComponent target = CommunicatorHelper.GetObject(_game, cmd.Selector);

                if (target != null)
                {
                    SceneObject targetSceneObj = target as SceneObject;
                    if (targetSceneObj != null)
                    {
                        StateListenerManager.StartListening(targetSceneObj);
                    }

                    DebugOptions.TargetObject = target;

                    DebugOptions.DrawTouchArea = true;
                    DebugOptions.DrawBounds = true;
                }
            }

            return TaskFromAckResponse();
        }

        [CommandHandler(typeof(Communicator.Core.Commands.ChangeObjectPropertyCommand))]
        protected Task<object> HandleCommand(Communicator.Core.Commands.ChangeObjectPropertyCommand cmd)
        {
            GameComponent obj = CommunicatorHelper.GetObject(_game, cmd.Selector);

            if (obj != null)
            {
                obj.GetPropertyMap()
                   .GetPropertyHolder(cmd.PropertyName)
                   .SetObject(obj, CommunicatorHelper.ConvertToEvteroType(cmd.Value));

                return TaskFromAckResponse();
            }

            return TaskFromAckResponse(-1, "No such object");
        }

        [CommandHandler(typeof (Communicator.Core.Commands.GetSceneHierarchyCommand))]
        protected Task<object> HandleCommand(Communicator.Core.Commands.GetSceneHierarchyCommand cmd)
        {
            SceneNode rootNode = new SceneNode
                                 {
                                     Path = new NodePath(),
                                     Properties = new Dictionary<string, object>(),
                                     Type = typeof(Game).Name,
                                     Children = new List<SceneNode>()
                                 };

            for (int i = 0; i < _game.Children.Count; i++)
            {
                GameComponent child = _game.Children[i];
                rootNode.Children.Add(CommunicatorHelper.ParseElement(child, rootNode.Path.WithStep(i), ObjectState.All));
            }

            Communicator.Core.Responses.Injection[] loadedInjections
                = _injections.Where
                             (
                                 t => t.Scenes.All 
                                          (
                                              s =>
                                              {
                                                  SceneObject temp;

                                                  return s.TryGetTarget(out temp);
                                              }
                                          )
                             )
                             .Select(i => i.Entity)
                             .ToArray();
            Communicator.Core.Responses.SceneHierarchy result = new Communicator.Core.Responses.SceneHierarchy { Root = rootNode, Injections = loadedInjections };

            return Task.FromResult((object)result);
        }
    }
}
