/*
 * Lets an outside client inspect and drive a running game: each handler takes one command, finds
 * scene objects by index path or by property match, then reports on them or plays fake touch input
 * on them. Tap, scroll and swipe handlers map a point on a control's touchable area from local to
 * world to screen coordinates. They then send a down, a series of timed moves and an up to the
 * platform touch panel, waiting on the game's frame pulse between steps. The hierarchy and find
 * handlers walk the game's children recursively and build SceneNode trees whose paths are lists of
 * child indices. IncludeFilter flags control whether that output is cut down to visible UI, basic
 * properties, children and state-machine data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Communicator.Core;
using Evtero;
using Evtero.Scene.V2;
using Evtero.Scene.V2.Widgets;
using Evtero.Components;
using Communicator.Core.Commands;
using Communicator.Core.Commands.MTap;
using Communicator.Core.Responses;
using Evtero.Input;
using Evtero.Fsm;
using XLog;
using Direction = Communicator.Core.Direction;

namespace Communicator.Listener
{
    /// <summary>
    /// Each HandleCommand overload is tagged through CommandHandler with the one command type it
    /// serves, and the overloads differ only by that parameter type; every handler answers with a
    /// response object, mostly AckResponse with -1 on failure.
    /// </summary>
    public class CommandProcessorMTap : CommandProcessor
    {
        private readonly XLog.Logger Log = XLog.LogManager.Default.GetLogger("Communicator.Listener");
        
        /// <summary>
        /// Set once in the constructor and read only by the user-info handler, which has it fill a
        /// fresh UserInfo.
        /// </summary>
        private ICommunicatorGameInfo _gameInfo;

        /// <summary>
        /// Property names reported when the filter does not ask for all properties; names a
        /// component lacks are left out, not sent as null.
        /// </summary>
        private readonly string[] _uiPropertyBasic = new[]
        {
            "Visible", "Active", "Hidden", "Id", "Touchable", "Text",

        };


        public CommandProcessorMTap(Game game, ICommunicatorGameInfo gameInfo) 
            : base(game)
        {
            _gameInfo = gameInfo;
        }

        #region Command processing methods
        
        /// <summary>
        /// Builds a synthetic root of type Game with an empty path, so every returned path starts
        /// with a top-level child index.
        /// </summary>
        [CommandHandler(typeof (GetGameHierarchyCommand))]
        protected async Task<object> HandleCommand(GetGameHierarchyCommand cmd)
        {
            SceneNode root = new SceneNode {
                Path = new NodePath(),
                Properties = new Dictionary<string, object>(),
                Type = typeof(Game).Name,
                Children = new List<SceneNode>()};

            // When the filter is exactly All, top-level children go through without the visibility
            // check here, and ParseElementFiltered applies the filter again on its own.
            var includeUiDefault = cmd.Filter != IncludeFilter.All &&
                                   cmd.Filter.Is(IncludeFilter.VisibleUiElements);

            for (int i = 0; i < _game.Children.Count; i++)
            {
                var child = _game.Children[i];
                if (includeUiDefault)
                {
                    if (CheckUiVisible(child))
                    {
                        // Index i in the game's child list becomes the first step of the path; for
                        // example, the third child of the second top-level child gets steps [1,
                        // 2], which is how GetObjectByPath and CommunicatorHelper.GetObjectByPath
                        // read paths back.
                        root.Children.Add(ParseElementFiltered(child, root.Path.WithStep(i), cmd.Filter));
                    }
                }
                else
                {
                    root.Children.Add(ParseElementFiltered(child, root.Path.WithStep(i), cmd.Filter));
                }
            }

            // Keeps an injection only if every one of its scene references still yields its
            // target; an injection with no scenes passes, because All is true for an empty
            // sequence.
            var injections = _injections.Where(t =>
            {
                SceneObject temp;
                return t.Scenes.All(s => s.TryGetTarget(out temp));
            }).Select(i => i.Entity).ToArray();

            return new SceneHierarchy
            {
                Root = root,
                Injections = injections
            };
        }


        /// <summary>
        /// A press and hold at the centre of the control's touchable area, with Duration in
        /// milliseconds.
        /// </summary>
        [CommandHandler(typeof(TapEventCommand))]
        protected async Task<object> HandleCommand(TapEventCommand cmd)
        {
            var control = CommunicatorHelper.GetObjectByPath(_game, cmd.Path) as SceneObject;
            if (control != null)
            {
                var centerTouchArea = GetCenterOfTouchAreaScreenCoord(control);


                // Milliseconds counted from DateTime's zero point; later touch times in this press
                // are offsets from this value.
                long time = DateTime.UtcNow.Ticks / TimeSpan.TicksPerMillisecond;
                Touch touchDown = new Touch(centerTouchArea, time);
                _game.Platform.TouchPanel.DoDown(touchDown);
                //hold
                for (int i = 1; i < cmd.Duration / 100; i++)
                {
                    // Each move repeats the down position, so the contact stays still while time
                    // advances; for Duration 350, 350/100 is 3, so moves run for i = 1 and 2 at
                    // down+100 and down+200, then a final 100 ms wait comes before the up.
                    await GameTimer.Wait(100, _game.FramePulse);
                    _game.Platform.TouchPanel.DoMove(touchDown, new Touch(centerTouchArea, time + (i * 100)));
                }

                // The last wait is capped at 100 ms, so a 40 ms tap has no moves and waits only 40
                // ms before the up.
                await GameTimer.Wait(Math.Min(100, cmd.Duration), _game.FramePulse);
                // A long press uses the real clock for touch-up time. A short tap uses down time
                // plus Duration. Touch times are in milliseconds.
                var touchUp = new Touch(centerTouchArea, cmd.Duration > 100 ? System.DateTime.UtcNow.Ticks / TimeSpan.TicksPerMillisecond : time + cmd.Duration);
                _game.Platform.TouchPanel.DoUp(touchDown, touchUp);
                return new AckResponse(0, "Success tap on element");
            }
            // Reached when the path resolves to nothing or to a component that is not a
            // SceneObject.
            return new AckResponse(-1, "Not a SceneObject");
        }


        [CommandHandler(typeof(Communicator.Core.ScrollToEventCommand))]
        protected async Task<object> HandleCommand(Communicator.Core.ScrollToEventCommand cmd)
        {

            var source = CommunicatorHelper.GetObjectByPath(_game, cmd.From);
            var target = CommunicatorHelper.GetObjectByPath(_game, cmd.To);

            var sourceControl = source as AbstractButton;
            var targetControl = target as AbstractButton;

            // Both ends must resolve to AbstractButton controls; the drag goes from the centre of
            // the first to the centre of the second.
            if (sourceControl != null && targetControl != null)
            {
                var pStart = GetCenterOfTouchAreaScreenCoord(sourceControl);
                var pEnd = GetCenterOfTouchAreaScreenCoord(targetControl);
                long time = DateTime.UtcNow.Ticks / TimeSpan.TicksPerMillisecond;
                Touch touchDown = new Touch(pStart, time);
                _game.Platform.TouchPanel.DoDown(touchDown);
                // Six moves, 100 ms apart, cover i/7 of the vertical span while X stays at the
                // start's X; from Y 100 to Y 800, the steps are 100 + i*700/7, that is 200, 300 up
                // to 700.
                for (int i = 1; i < 7; i++)
                {
                    await GameTimer.Wait(100, _game.FramePulse);
                    Point curScreenPos = new Point(pStart.X, pStart.Y + i * (pEnd.Y - pStart.Y) / 7);
                    _game.Platform.TouchPanel.DoMove(touchDown, new Touch(curScreenPos, time + (i * 100)));
                }

                // The clock is read again, and two more moves at the end point hold there for
                // about 200 ms before the release.
                time = DateTime.UtcNow.Ticks / TimeSpan.TicksPerMillisecond;
                for (int i = 1; i < 3; i++)
                {
                    await GameTimer.Wait(100, _game.FramePulse);
                    _game.Platform.TouchPanel.DoMove(touchDown, new Touch(pEnd, time + (i * 100)));
                }
                // The release time comes from the real clock, not from the nominal timeline of the
                // moves.
                var endTouch = new Touch(pEnd, System.DateTime.UtcNow.Ticks / TimeSpan.TicksPerMillisecond);
                _game.Platform.TouchPanel.DoUp(touchDown, endTouch);
                return new AckResponse();
            }
            return new AckResponse(-1, "Not a SceneObject");
        }

        /// <summary>
        /// Scrolls across a control's touchable area, edge midpoint to opposite edge midpoint,
        /// along the command's direction.
        /// </summary>
        [CommandHandler(typeof (ScrollEventCommand))]
        protected async Task<object> HandleCommand(ScrollEventCommand cmd)
        {
            Log.Trace($"HandleCommand ScrollEventCommand: path={cmd.Path}");

            var control = CommunicatorHelper.GetObjectByPath(_game, cmd.Path) as SceneObject;
            if (control == null)
            {
                return new AckResponse(-1, "Could not find the SceneObject by path");
            }

            // The area is in the control's local space; p0 and p1 are the midpoints of the
            // Y+Height and Y edges, and p2 and p3 those of the X and X+Width edges.
            var localTA = GetLocalTouchableArea(control);
            //Left/Right/Up/Down
            var p0 = new Vector2D(localTA.X + localTA.Width/2, localTA.Y + localTA.Height);
            var p1 = new Vector2D(localTA.X + localTA.Width/2, localTA.Y);
            var p2 = new Vector2D(localTA.X, localTA.Y + localTA.Height/2);
            var p3 = new Vector2D(localTA.X + localTA.Width, localTA.Y + localTA.Height/2);

            var pFromWorld = default(Vector2D);
            var pToWorld = default(Vector2D);
            // A direction outside these four leaves both points at the zero vector.
            switch (cmd.Direction)
            {
                case Direction.Down:
                    pFromWorld = p0; pToWorld = p1;
                    break;
                case Direction.Up:
                    pFromWorld = p1; pToWorld = p0;
                    break;
                case Direction.Right:
                    pFromWorld = p2; pToWorld = p3;
                    break;
                case Direction.Left:
                    pFromWorld = p3; pToWorld = p2;
                    break;
            }
            // Local to world, then world to screen, because ScrollFromToPositions works only in
            // screen pixels.
            var pFromScreen = TranslateWorldToScreenCoord(ConvertLocalToWorld(control, pFromWorld));
            var pToScreen = TranslateWorldToScreenCoord(ConvertLocalToWorld(control, pToWorld));

            return await ScrollFromToPositions(pFromScreen, pToScreen, cmd.Direction, cmd.Indent, cmd.Interval, cmd.Duration);
        }


        /// <summary>
        /// From and To are already screen positions, so no scene lookup or transform is applied
        /// before the scroll.
        /// </summary>
        [CommandHandler(typeof (ScrollPositionsCommand))]
        protected async Task<object> HandleCommand(ScrollPositionsCommand cmd)
        {
            Log.Trace($"HandleCommand ScrollPositionsCommand: from={cmd.From.X},{cmd.From.Y}");
            Log.Trace($"HandleCommand ScrollPositionsCommand: to={cmd.To.X},{cmd.To.Y}");

            // The converted values are cast to Vector2D and then truncated to int pixels.
            var pFromScreen = (Vector2D)CommunicatorHelper.ConvertToEvteroType(cmd.From);
            var pToScreen = (Vector2D)CommunicatorHelper.ConvertToEvteroType(cmd.To);

            return await ScrollFromToPositions(new Point((int) pFromScreen.X, (int) pFromScreen.Y),
                new Point((int) pToScreen.X, (int) pToScreen.Y),
                cmd.Direction, cmd.Indent, cmd.Interval, cmd.Duration);
        }

        /// <summary>
        /// Plays a steady-speed drag between two screen points: shift both ends by indent, clamp
        /// them to the display, then send evenly spaced moves, three hold moves at the end and a
        /// release.
        /// </summary>
        private async Task<object> ScrollFromToPositions(Point pFromScreen, Point pToScreen, 
                            Direction direction, int indent, int interval, int commandDuration)
        {
            // The projection rectangle and display mode are only written to the trace log here;
            // the display mode is also used for clamping below.
            var coordinateSystem = _game.RenderSupport.DefaultProjectionState.Description.ParallelProjection.ToRectangle();
            var adapter = _game.GameView;
            Log.Trace($"HandleCommand ScrollFromToPositions: coordinateSystem={coordinateSystem.X},{coordinateSystem.Y}");
            Log.Trace($"HandleCommand ScrollFromToPositions: adapter.CurrentDisplayMode w={adapter.CurrentDisplayMode.Width}, h={adapter.CurrentDisplayMode.Height}");
            
            // Both ends move by indent along the scroll axis, in opposite directions; Up with
            // from.Y 100, to.Y 900 and indent 50 gives 150 and 850.
            switch (direction)
            {
                case Direction.Up:
                    pFromScreen.Y += indent;
                    pToScreen.Y -= indent;
                    break;
                case Direction.Down:
                    pFromScreen.Y -= indent;
                    pToScreen.Y += indent;
                    break;
                case Direction.Right:
                    pFromScreen.X += indent;
                    pToScreen.X -= indent;
                    break;
                case Direction.Left:
                    pFromScreen.X -= indent;
                    pToScreen.X += indent;
                    break;
            }

            // Only the upper side is clamped: with width 1080 and indent 50, an X of 1100 becomes
            // 1030, while a negative coordinate stays as it is.
            pFromScreen.X = Math.Min(pFromScreen.X, adapter.CurrentDisplayMode.Width - indent);
            pFromScreen.Y = Math.Min(pFromScreen.Y, adapter.CurrentDisplayMode.Height - indent);

            pToScreen.X = Math.Min(pToScreen.X, adapter.CurrentDisplayMode.Width - indent);
            pToScreen.Y = Math.Min(pToScreen.Y, adapter.CurrentDisplayMode.Height - indent);

            Log.Trace($"ScrollEventCommand point pFrom={pFromScreen.X},{pFromScreen.Y}");
            Log.Trace($"ScrollEventCommand point pTo={pToScreen.X},{pToScreen.Y}");

            //Down
            var now = DateTime.UtcNow.Ticks / TimeSpan.TicksPerMillisecond;
            var touchDown = new Touch(pFromScreen, now);
            // Picks the axis; the other coordinate stays fixed at the start's value for every
            // move.
            bool vertically = direction == Direction.Down || direction == Direction.Up;
            _game.Platform.TouchPanel.DoDown(touchDown);
            var n = now;
            //Move
            var pathLength = vertically ? (pToScreen.Y - pFromScreen.Y) : (pToScreen.X - pFromScreen.X);
            // Signed distance per step; the step count uses integer division but speed uses float
            // division. Path 600, duration 1000 and interval 100 give 10 steps of 60, so the last
            // move lands on the end. Duration 1050 gives 57.14 per step and stops near 571, and
            // the hold moves then jump to the end. Interval must be nonzero.
            var speed = pathLength / ((float)commandDuration/(float)interval);
            Log.Trace($"ScrollEventCommand point speed={speed}, count={commandDuration/interval}");
            // Step i is placed at i*speed from the start, truncated to int, so rounding errors do
            // not add up across steps.
            for (var i = 1; i <= commandDuration / interval; i++)
            {
                await GameTimer.Wait(interval, _game.FramePulse);

                var curScreenPos = vertically
                    ? new Point(pFromScreen.X, pFromScreen.Y + (int) (i*speed))
                    : new Point(pFromScreen.X + (int) (i*speed), pFromScreen.Y);
                // Touch times advance by the nominal wait rather than by wall clock, so the panel
                // sees even velocity.
                n += interval;
                Log.Trace($"ScrollEventCommand point OnMove={curScreenPos.X},{curScreenPos.Y}");
                _game.Platform.TouchPanel.DoMove(touchDown, new Touch(curScreenPos, n));

            }

            // Three moves at the end point, 50 ms apart, keep the contact still there before the
            // release.
            for (int i = 1; i <= 3; i++)
            {
                await GameTimer.Wait(50, _game.FramePulse);
                n += 50;
                Log.Trace($"ScrollEventCommand point OnMove={pToScreen.X},{pToScreen.Y}");
                _game.Platform.TouchPanel.DoMove(touchDown, new Touch(pToScreen, n));
            }
            //Up
            await GameTimer.Wait(10, _game.FramePulse);
            // The up is timed 10 ms after the last hold move on the same nominal timeline as the
            // moves.
            n += 10;
            var touchUp = new Touch(pToScreen, n);
            Log.Trace($"ScrollEventCommand point OnUp={touchUp}");
            _game.Platform.TouchPanel.DoUp(touchDown, touchUp);
            return new AckResponse();
        }

        /// <summary>
        /// Swipes one column of a reel: finds the descendants with Id slot_start and slot_end and
        /// drags between their vertical midpoints at that column's X.
        /// </summary>
        [CommandHandler(typeof (SwipeReelEventCommand))]
        protected async Task<object> HandleCommand(SwipeReelEventCommand cmd)
        {
            Log.Trace($"HandleCommand SwipeReelEventCommand: path={cmd.Path}");

            // If this path resolves to nothing, the lookups below search from every top-level
            // child of the game instead.
            var reelPath = CommunicatorHelper.GetObjectByPath(_game, cmd.Path);

            // Depth-first search that can also match the reel object itself; the first match wins.
            var startSlot = GetObjectByProperty(reelPath, new Dictionary<string, object>
            {
                {"Id", "slot_start"}
            }) as SceneObject;

            var endSlot = GetObjectByProperty(reelPath, new Dictionary<string, object>
            {
                {"Id", "slot_end"}
            }) as SceneObject;

            if (startSlot == null || endSlot == null)
            {
                return new AckResponse(-1, "Not found a reel SceneObject");
            }
            //По ширине. Будем считать, что слот-ы имеют один размер. 
            float startX = startSlot.TransformModel.WorldPosition.X + startSlot.TouchableArea.X;
            int elemWidthPx = startSlot.Size.Width;
            int elemHeightPx = startSlot.Size.Height;
            
            // Column centre: startX 100, width 200 and ReelIndex 2 give 100 + 400 + 100 = 600;
            // width/2 is integer division.
            float x = startX + (elemWidthPx * cmd.ReelIndex) + elemWidthPx/2;
            var pFrom = new Point((int)x,
                (int)endSlot.TransformModel.WorldPosition.Y + endSlot.TouchableArea.Y +
                elemHeightPx / 2);
            var pTo = new Point((int)x,
                (int)startSlot.TransformModel.WorldPosition.Y + startSlot.TouchableArea.Y +
                elemHeightPx / 2);
            // These are world positions built from WorldPosition plus the touchable-area offset,
            // with no rotation or scale applied; only Down and Up assign them, so any other
            // direction swipes from and to (0,0).
            Point from = default(Point), to = default(Point);
            if (cmd.Direction == Direction.Down)
            {
                from = pFrom;
                to = pTo;
            }
            else if (cmd.Direction == Direction.Up)
            {
                from = pTo;
                to = pFrom;
            }
            // SwipeFromTo does the world-to-screen translation itself.
            await SwipeFromTo(from, to, cmd.Direction, cmd.Indent, cmd.Interval, cmd.Acceleration);

            return new AckResponse();
        }



        /// <summary>
        /// Swipes across a control's touchable area like the scroll handler, but with the
        /// accelerated motion of SwipeFromTo.
        /// </summary>
        [CommandHandler(typeof (SwipeEventCommand))]
        protected async Task<object> HandleCommand(SwipeEventCommand cmd)
        {
            Log.Trace($"HandleCommand SwipeReelEventCommand: path={cmd.Path}");

            var control = CommunicatorHelper.GetObjectByPath(_game, cmd.Path) as SceneObject;
            if (control == null)
            {
                return new AckResponse(-1, "Not found a reel SceneObject");
            }

            var reelPath = control;

            var localTA = GetLocalTouchableArea(reelPath);
            //Left/Right/Up/Down
            var p0 = new Vector2D(localTA.X + localTA.Width / 2, localTA.Y + localTA.Height);
            var p1 = new Vector2D(localTA.X + localTA.Width / 2, localTA.Y);
            var p2 = new Vector2D(localTA.X, localTA.Y + localTA.Height / 2);
            var p3 = new Vector2D(localTA.X + localTA.Width, localTA.Y + localTA.Height / 2);

            var pFromWorld = default(Vector2D);
            var pToWorld = default(Vector2D);
            switch (cmd.Direction)
            {
                case Direction.Down:
                    pFromWorld = p0; pToWorld = p1;
                    break;
                case Direction.Up:
                    pFromWorld = p1; pToWorld = p0;
                    break;
                case Direction.Right:
                    pFromWorld = p2; pToWorld = p3;
                    break;
                case Direction.Left:
                    pFromWorld = p3; pToWorld = p2;
                    break;
            }
            // Points stay in world space, because SwipeFromTo translates to screen itself and a
            // second translation here would map them twice.
            pFromWorld = ConvertLocalToWorld(reelPath, pFromWorld);
            pToWorld = ConvertLocalToWorld(reelPath, pToWorld);

            var pFrom = new Point((int)pFromWorld.X, (int)pFromWorld.Y);
            var pTo = new Point((int)pToWorld.X, (int)pToWorld.Y);
 
            // Indent, interval and acceleration go straight through; interval must be nonzero
            // there.
            await SwipeFromTo(pFrom, pTo, cmd.Direction, cmd.Indent, cmd.Interval, cmd.Acceleration);

            return new AckResponse();
        }

        /// <summary>
        /// Three modes: with no From, search from the top-level children; with From and no
        /// criteria, return From itself; with From and criteria, search the subtree under From,
        /// including From.
        /// </summary>
        [CommandHandler(typeof (FindElementCommand))]
        protected async Task<object> HandleCommand(FindElementCommand cmd)
        {
            NodePath foundRelativePath = null;
            var ui = cmd.Filter.Is(IncludeFilter.VisibleUiElements);
            Evtero.Components.GameComponent fromGc = null;
            if (!string.IsNullOrEmpty(cmd.Type))
            {
                // Add mutates the command's own dictionary. It throws if Properties already has a
                // Type key.
                cmd.Properties = cmd.Properties ?? new Dictionary<string, object>();
                cmd.Properties.Add("Type", cmd.Type);
            }
            // The first match in depth-first order ends the scan; with the UI filter on, hidden
            // top-level children are skipped as a whole.
            if (cmd.From == null || cmd.From.Steps.Length == 0)
            {
                var startPoint = new NodePath();
                for (int i = 0; i < _game.Children.Count; i++)
                {
                    var child = _game.Children[i];
                    if (ui)
                    {
                        if (CheckUiVisible(child))
                        {
                            foundRelativePath = GetObjectByProperty(child, cmd.Properties, startPoint.WithStep(i), cmd.Filter);
                            if (foundRelativePath != null)
                                break;
                        }
                    }
                    else
                    {
                        foundRelativePath = GetObjectByProperty(child, cmd.Properties, startPoint.WithStep(i), cmd.Filter);
                        if (foundRelativePath != null)
                            break;
                    }

                }
            }
            else if (cmd.From != null && cmd.From.Steps.Length != 0 &&
                    string.IsNullOrEmpty(cmd.Type) && 
                    cmd.Properties == null)
            {
                // A Type was already folded into Properties above, so this branch means no
                // criteria at all, and the result is the node at From if the path resolves under
                // the filter.
                var fromFoundGc = GetObjectByPath(cmd.From, cmd.Filter);
                if (fromFoundGc == null)
                {
                    return new AckResponse(-1, "Start element is not found");
                }
                foundRelativePath = cmd.From;
                fromGc = fromFoundGc;
            }
            else
            {
                // The search starts at the From node itself, and returned paths extend cmd.From
                // with child indices.
                var gFromPath = GetObjectByPath(cmd.From, cmd.Filter);
                if (gFromPath == null)
                {
                    return new AckResponse(-1, "Start element is not found");
                }
                foundRelativePath = GetObjectByProperty(gFromPath, cmd.Properties, cmd.From, cmd.Filter);
            }

            if (foundRelativePath == null)
            {
                return new AckResponse(-1, "Element is not found");
            }

            // fromGc is set only in the no-criteria branch; the other branches resolve the found
            // path from the game root.
            fromGc = fromGc ?? CommunicatorHelper.GetObjectByPath(_game, foundRelativePath);
            // Returns null when the UI filter is on and the element is not visible, which produces
            // the failure below.
            var node = ParseElementFiltered(fromGc, foundRelativePath, cmd.Filter);

            if (node == null)
            {
                return new AckResponse(-1, "Element not found or not visible");
            }

            return new FindElementResponse
            {
                Result = 0,
                Message = "Find element result",
                Node = node
            };
        }


        /// <summary>
        /// Swipes from one control's touch-area centre toward another's along a single axis.
        /// </summary>
        [CommandHandler(typeof (SwipeToEventCommand))]
        protected async Task<object> HandleCommand(SwipeToEventCommand cmd)
        {
            Log.Trace($"HandleCommand SwipeToEventCommand: from={cmd.From}, to={cmd.To}");

            var fromControl = CommunicatorHelper.GetObjectByPath(_game, cmd.From) as SceneObject;
            var toControl = CommunicatorHelper.GetObjectByPath(_game, cmd.To) as SceneObject;

            if (fromControl == null || toControl == null)
            {
                return new AckResponse(-1, "Not found a reel SceneObject");
            }

            var pFromCenter = ConvertLocalToWorld(fromControl, GetCenterOfTouchAreaLocal(fromControl));
            var pToCenter = ConvertLocalToWorld(toControl, GetCenterOfTouchAreaLocal(toControl));

            var pFrom = default(Point);
            var pTo = default(Point);
            Log.Trace($"SwipeToEventCommand: pFromCenter point={pFromCenter.X},{pFromCenter.Y}");
            Log.Trace($"SwipeToEventCommand: pToCenter point={pToCenter.X},{pToCenter.Y}");

            // Vertical swipes share the average X of both centres; from (100,700) to (300,200)
            // going Up gives (200,700) to (200,200). Horizontal swipes share the average Y in the
            // same way, and other directions leave both points at (0,0).
            switch (cmd.Direction)
            {
                case Direction.Up:
                case Direction.Down:
                    pFrom = new Point((int)((pFromCenter.X + pToCenter.X) / 2), (int)pFromCenter.Y);
                    pTo = new Point((int)((pFromCenter.X + pToCenter.X) / 2), (int)pToCenter.Y);
                    break;

                case Direction.Left:
                case Direction.Right:
                    pFrom = new Point((int)(pFromCenter.X), (int)((pFromCenter.Y + pToCenter.Y) / 2));
                    pTo = new Point((int)(pToCenter.X), (int)((pFromCenter.Y + pToCenter.Y) / 2));
                    break;
            }

            await SwipeFromTo(pFrom, pTo, cmd.Direction, cmd.Indent, cmd.Interval, cmd.Acceleration);

            return new AckResponse();
        } 

        /// <summary>
        /// Returns the user data filled in by the game-info provider.
        /// </summary>
        [CommandHandler(typeof(GetUserInfoCommand))]
        protected async Task<object> HandleCommand(GetUserInfoCommand cmd)
        {
            Log.Trace($"HandleCommand {nameof(GetUserInfoCommand)}");
           
            var userInfo = new UserInfo();
            // The provider fills the object in place; the response carries the same instance.
            await _gameInfo.FillUserInfo(userInfo);
            
            return new UserInfoResponse
            {
                UserInfo = userInfo
            };
        }


        /// <summary>
        /// Reports a control's touchable area and its centre, both in screen coordinates, without
        /// sending any touch.
        /// </summary>
        [CommandHandler(typeof (GetTouchPositionCommand))]
        protected async Task<object> HandleCommand(GetTouchPositionCommand cmd)
        {

            Log.Trace($"HandleCommand {nameof(GetTouchPositionCommand)}");
           
            var control = CommunicatorHelper.GetObjectByPath(_game, cmd.Path) as SceneObject;
            if (control != null)
            {
                var centerTouchArea = GetCenterOfTouchAreaScreenCoord(control);

                var localTA = GetLocalTouchableArea(control);
                var p1 = new Vector2D(localTA.X, localTA.Y);
                var p2 = new Vector2D(localTA.X + localTA.Width, localTA.Y + localTA.Height);
                var p1Screen = TranslateWorldToScreenCoord(ConvertLocalToWorld(control, p1));
                var p2Screen = TranslateWorldToScreenCoord(ConvertLocalToWorld(control, p2));
                // Width and height are corner differences after mapping, so a transform or screen
                // mapping that flips an axis gives negative sizes.
                var touchAreaScreen = new RectangleSubstitute(p1Screen.X, p1Screen.Y, p2Screen.X -p1Screen.X,
                    p2Screen.Y -p1Screen.Y);
                return new ElementPropertiesResponse
                {
                    Properties = new Dictionary<string, object>
                    {
                        {"TouchAreaScreen", touchAreaScreen},
                        {"TouchPositionScreen", new Vector2DSubstitute(centerTouchArea.X
                        ,centerTouchArea.Y) }
                    }
                };
            }
            return new AckResponse(-1, "Not a SceneObject");
        }

#endregion

        /// <summary>
        /// Turns one component into a SceneNode and recurses into its children; returns null when
        /// the UI filter is on and the component is not visible.
        /// </summary>
        private SceneNode ParseElementFiltered(Evtero.Components.GameComponent gc, NodePath withStep, IncludeFilter filter)
        {
            var uiFilter = filter.Is(IncludeFilter.VisibleUiElements);
            if (uiFilter && !CheckUiVisible(gc))
                return null;

            // With AllProperties, every name in the property map is read and converted; otherwise
            // only the basic UI names that the component has.
            Func<GameComponent, Dictionary<string, object>> filterFunction =
                filter.Is(IncludeFilter.AllProperties) ?
                (c =>
                    c.GetPropertyMap().PropertyList
                    .ToDictionary(k => k, k => CommunicatorHelper.ConvertFromEvteroType(c.GetPropertyMap().GetPropertyHolder(k).GetObject(c)))
                ) :
                (c =>
                    FilterPropertiesByUiBasic(c)
                );


            var node = new SceneNode
            {
                Path = withStep,
                Type = gc.GetType().Name,
                Properties = filterFunction(gc),
                Children = new List<SceneNode>()
            };

            // State-machine data is attached only with FSMStructure, only for SceneObjects, and
            // only if one is present.
            var includeStateMachines = filter.Is(IncludeFilter.FSMStructure);
            var so = gc as SceneObject;
            if (includeStateMachines && so != null)
            {
                if (so.StateMachine != null)
                {
                    node.StateMachine = ParseStateMachine(so.StateMachine, filter);
                }
            }

            var sceneObject = gc as SceneObject;
            if (sceneObject != null && filter.Is(IncludeFilter.Children))
            {
                // Children are walked only with the Children flag; a skipped hidden child leaves a
                // gap in the indices, so each kept child's path still points at its real position
                // in Children.
                for (int i = 0; i < sceneObject.Children.Count; i++)
                {
                    var child = sceneObject.Children[i];
                    if (uiFilter)
                    {
                        if (CheckUiVisible(child))
                        {
                            node.Children.Add(ParseElementFiltered(child, withStep.WithStep(i), filter));
                        }
                    }
                    else
                    {
                        node.Children.Add(ParseElementFiltered(child, withStep.WithStep(i), filter));
                    }
                }
            }

            return node;
        }

        /// <summary>
        /// Copies a state tree recursively; the enter action is included only with FSMActions.
        /// </summary>
        private StateMachineNode ParseStateMachine(Evtero.Fsm.BaseState stateMachine, IncludeFilter filter)
        {
            var result = new StateMachineNode
            {
                Id = stateMachine.Id ?? string.Empty
            };

            if (filter.Is(IncludeFilter.FSMActions))
            {
                if (stateMachine.EnterAction != null)
                {
                    result.EnterAction = CommunicatorHelper.ParseAction(stateMachine.EnterAction);
                }
            }
            
            // Only BaseState entries become child nodes; other entries in Children are dropped.
            if (stateMachine.Children != null)
            {
                result.Children = new List<StateMachineNode>();
                foreach (var child in stateMachine.Children.OfType<BaseState>())
                {
                    result.Children.Add(ParseStateMachine(child, filter));
                }
            }

            // Cast by underlying value, so the numbering of the two status enums must line up.
            result.State = (StateMachineStatus)stateMachine.Status;
            // Each active state is given as its index in the full Children list, including
            // non-BaseState entries, and IndexOf yields -1 for a state not found there.
            result.ActiveStates = stateMachine
                .GetActiveStates()
                .Select(s => stateMachine.Children.ToList().IndexOf(s)).ToArray();
            return result;
        }

        /// <summary>
        /// Follows index steps from the game's children down through SceneObject children; returns
        /// null for a null or empty path, a non-SceneObject in the middle, or an index out of
        /// range, which the catch absorbs.
        /// </summary>
        private Evtero.Components.GameComponent GetObjectByPath(NodePath path, IncludeFilter filter)
        {
            if (path == null)
                return null;
            var ui = filter.Is(IncludeFilter.VisibleUiElements);
            
            try
            {
                // With the UI filter on, each node is checked before stepping into it, but the
                // final node is not; for steps [0, 2], child 0 must be visible, while the child at
                // index 2 is returned unchecked.
                if (path.Steps.Length != 0)
                {
                    GameComponent body = _game.Children[path.Steps[0]];
                    for (int i = 1; i < path.Steps.Length; i++)
                    {
                        if (ui)
                        {
                            if (!CheckUiVisible(body))
                            {
                                return null;
                            }
                        }
                                
                        var control = body as SceneObject;
                        if (control != null)
                            body = control.Children[path.Steps[i]];
                        else
                        {
                            return null;
                        }
                    }
                    return body;
                }
            }
            catch (Exception e)
            {
            }
            return null;
        }

        /// <summary>
        /// Plays an accelerating drag: from and to are world points, translated to screen here,
        /// then shifted by indent and clamped like the scroll.
        /// </summary>
        private async Task SwipeFromTo(Point @from, Point to, Direction direction, int indent, int interval,  double acceleration)
        {
            var coordinateSystem = _game.RenderSupport.DefaultProjectionState.Description.ParallelProjection.ToRectangle();
            var adapter = _game.GameView;

            Log.Trace($"SwipeFromTo: coordinateSystem={coordinateSystem.X},{coordinateSystem.Y}");
            Log.Trace($"SwipeFromTo: adapter.CurrentDisplayMode w={adapter.CurrentDisplayMode.Width}, h={adapter.CurrentDisplayMode.Height}");

            var direct = 0;
            // Distance covered from rest under constant acceleration a after t milliseconds.
            Func<double, double, double> slopeFunction = (a, t) => a*t*t/2;

            var pFrom = TranslateWorldToScreenCoord(@from);
            var pTo = TranslateWorldToScreenCoord(to);
            // direct sets the sign of the motion from Direction alone, not from the order of from
            // and to.
            switch (direction)
            {
                case Direction.Up:
                    direct = 1;
                    pFrom.Y += indent;
                    pTo.Y -= indent;
                    break;
                case Direction.Down:
                    direct = -1;
                    pFrom.Y -= indent;
                    pTo.Y += indent;
                    break;
                case Direction.Right:
                    pFrom.X += indent;
                    pTo.X -= indent;
                    direct = 1;
                    break;
                case Direction.Left:
                    pFrom.X -= indent;
                    pTo.X += indent;
                    direct = -1;
                    break;
            }
        
            pFrom.X = Math.Min(pFrom.X, adapter.CurrentDisplayMode.Width - indent);
            pFrom.Y = Math.Min(pFrom.Y, adapter.CurrentDisplayMode.Height - indent);
            
            pTo.X = Math.Min(pTo.X, adapter.CurrentDisplayMode.Width - indent);
            pTo.Y = Math.Min(pTo.Y, adapter.CurrentDisplayMode.Height - indent);
            
            Log.Trace($"SwipeFromTo: from={pFrom.X},{pFrom.Y}");
            Log.Trace($"SwipeFromTo: to={pTo.X},{pTo.Y}");

            var vertically = direction == Direction.Down || direction == Direction.Up;
            // Only the distance matters here; the sign of each move comes from direct.
            int typicalPath = vertically ? Math.Abs(pFrom.Y - pTo.Y) : Math.Abs(pFrom.X - pTo.X);
            // From s = a t² / 2, the time is t = sqrt(2s / a): a path of 800 with acceleration
            // 0.01 gives sqrt(160000) = 400 ms.
            int swipeDuraction = (int)Math.Sqrt((2*typicalPath)/acceleration);

            Log.Trace($"SwipeFromTo: duration={swipeDuraction}, path={typicalPath}, factor={acceleration}");

            long time = DateTime.UtcNow.Ticks / TimeSpan.TicksPerMillisecond;
            var touchDown = new Touch(pFrom, time);

            _game.Platform.TouchPanel.DoDown(touchDown);

            // Continuing the example, with interval 50 the count is 8, so moves i = 1 to 7 sit at
            // 12, 50 and on up to 612 pixels from the start.
            int count = swipeDuraction / interval;
            Log.Trace($"SwipeFromTo: count={count}");
                
            // Move times advance by the nominal interval, not by wall clock, so the panel sees the
            // intended acceleration.
            for (int i = 1; i <= count - 1; i++)
            {
                await GameTimer.Wait(interval, _game.FramePulse);
                var velocity = (int)(direct * slopeFunction(acceleration,(i*interval)));
                var curScreenPos = vertically
                    ? new Point(pFrom.X, pFrom.Y + velocity)
                    : new Point(pFrom.X + velocity, pFrom.Y);

                Log.Trace($"SwipeFromTo: point OnMove={curScreenPos.X},{curScreenPos.Y}");
                _game.Platform.TouchPanel.DoMove(touchDown, new Touch(curScreenPos, time + i * interval));
            }

            // The last move jumps straight to the end point, whatever distance the curve had
            // reached; the up follows 10 ms later.
            await GameTimer.Wait(20, _game.FramePulse);
            Log.Trace($"SwipeFromTo: point OnMove={pTo.X},{pTo.Y}");
            _game.Platform.TouchPanel.DoMove(touchDown, new Touch(pTo, time + count * interval));

            await GameTimer.Wait(10, _game.FramePulse);
            var touchUp = new Touch(pTo, time + count * interval + 10);
            Log.Trace($"SwipeFromTo: point OnUp={touchUp}");
            _game.Platform.TouchPanel.DoUp(touchDown, touchUp);
        }

        /// <summary>
        /// Centre of the touchable area, still in the control's local coordinates.
        /// </summary>
        protected Vector2D GetCenterOfTouchAreaLocal(SceneObject control)
        {
            var touchableArea = GetLocalTouchableArea(control);
            return new Vector2D(
                touchableArea.X + touchableArea.Width / 2,
                touchableArea.Y + touchableArea.Height / 2);
        }

        protected Point GetCenterOfTouchAreaScreenCoord(SceneObject control)
        {
            var wp = GetCenterOfTouchAreaLocal(control);
            var ws = ConvertLocalToWorld(control, wp);
            return TranslateWorldToScreenCoord(ws);
        }

        /// <summary>
        /// Subtracts the origin, applies the world transform, then adds the world position.
        /// </summary>
        private static Vector2D ConvertLocalToWorld(SceneObject control, Vector2D localPos)
        {
            Vector2D offset = Vector2D.Subtract(localPos, control.TransformModel.Origin);
            Matrix2D worldTransform = control.TransformModel.WorldTransform;
            // When the determinant is zero, for example with a zero scale, the offset is added
            // unscaled instead of being collapsed onto the position.
            if (worldTransform.Determinant() != 0.0)
                Matrix2D.Multiply(ref worldTransform, ref offset, out offset);
            return Vector2D.Add(offset, control.TransformModel.WorldPosition);
        }

        /// <summary>
        /// Falls back to a rectangle at the local origin with the control's Size, or with
        /// DefaultTouchOffset when Size is zero as well.
        /// </summary>
        private static Rectangle GetLocalTouchableArea(SceneObject control)
        {
            var size = control.Size.IsZero ? DefaultTouchOffset : control.Size;
            return control.TouchableArea.IsZero ?
                new Rectangle(new Vector2D(0, 0), size) :
                    control.TouchableArea;

        }

        /// <summary>
        /// World points become touch-panel coordinates through CommunicatorHelper; each touch sent
        /// by this class goes through here.
        /// </summary>
        protected Point TranslateWorldToScreenCoord(Point point)
        {
            return CommunicatorHelper.ToTouchCoordinates(_game, point);
        }

        /// <summary>
        /// Casting to int truncates toward zero, so 12.9 becomes 12 and -0.5 becomes 0.
        /// </summary>
        protected Point TranslateWorldToScreenCoord(Vector2D position)
        {
            return TranslateWorldToScreenCoord(new Point((int) position.X, (int) position.Y));
        }

        /// <summary>
        /// A component counts as visible UI only if it is Visible, Active and not Hidden; each of
        /// the three must be present and boxed as bool, because the casts do not fall back to
        /// false.
        /// </summary>
        private bool CheckUiVisible(GameComponent gc)
        {
            bool visible = (bool)gc.GetPropertyMap().GetPropertyHolder("Visible").GetObject(gc);
            bool active = (bool)gc.GetPropertyMap().GetPropertyHolder("Active").GetObject(gc);
            bool hidden = (bool)gc.GetPropertyMap().GetPropertyHolder("Hidden").GetObject(gc);
            return visible && active && !hidden;
        }

        /// <summary>
        /// Properties the component lacks are skipped; values are converted before they are
        /// returned.
        /// </summary>
        private Dictionary<string, object> FilterPropertiesByUiBasic(GameComponent gc)
        {
            var result = new Dictionary<string, object>();
            foreach (var prop in _uiPropertyBasic)
            {
                var ph = gc.GetPropertyMap().GetPropertyHolder(prop);
                if (ph != null)
                {
                    result.Add(prop, CommunicatorHelper.ConvertFromEvteroType(ph.GetObject(gc)));
                }
            }
            return result;
        }

        /// <summary>
        /// Depth-first, pre-order search for the first component, this one included, that meets
        /// every criterion; a null start searches each top-level child of the game in turn.
        /// </summary>
        private GameComponent GetObjectByProperty(GameComponent gc, Dictionary<string, object> properties)
        {
            GameComponent body = gc;

            // The top-level children are searched in order, and the first subtree with a match
            // wins.
            if (gc == null)
            {
                for (int i = 0; i < _game.Children.Count; i++)
                {
                    var child = _game.Children[i];
                    {
                        body = GetObjectByProperty(child, properties);
                        if (body != null)
                            return body;
                    }

                }
                return null;
            }

            try
            {
                // Type compares the class short name; an empty criteria dictionary matches the
                // node the search starts from.
                foreach (var value in properties)
                {
                    if (value.Key == "Type")
                    {
                        if (gc.GetType().Name != (string)value.Value)
                        {
                            body = null;
                            break;
                        }
                        continue;
                    }
                    // A missing holder and a property value of null both give null here, and both
                    // count as a mismatch.
                    var gcValue = Enumerable.Repeat(gc.GetPropertyMap().GetPropertyHolder(value.Key), 1)
                        .Where(h => h != null).Select(h => h.GetObject(gc)).FirstOrDefault();
                    if (gcValue == null)
                    {
                        body = null;
                        break;
                    }
                    // A non-string criterion against a string property fails the cast, and the
                    // catch turns that into no match for this node and its whole subtree.
                    if (gcValue is string)
                    {
                        if (gcValue.Equals((string)value.Value))
                            continue;
                        body = null;
                        break;
                    }
                    // The static Equals needs boxed values of the same type, so int 1 against long
                    // 1 is no match.
                    if (!Equals(value.Value, gcValue))
                    {
                        body = null;
                        break;
                    }
                }

                // Children are searched only when this node itself failed; a matching node is
                // returned before its descendants are looked at.
                var sceneObject = gc as SceneObject;

               
                if (body == null && sceneObject != null)
                {
                    for (int i = 0; i < sceneObject.Children.Count; i++)
                    {
                        
                        body = GetObjectByProperty(sceneObject.Children[i], properties);
                        if (body != null)
                            return body;
                    }
                }
            }
            catch (Exception e)
            {
                body = null;
            }
            return body;
        }

        /// <summary>
        /// Same matching as the overload above, but returns the matched node's index path and, with
        /// the UI filter on, does not descend into hidden nodes.
        /// </summary>
        private NodePath GetObjectByProperty(GameComponent gc, Dictionary<string, object> properties, NodePath path, IncludeFilter filter)
        {

            if (gc == null)
            {
                return null;
            }

            GameComponent body = gc;
            var relativePath = path;

            
            var ui = filter.Is(IncludeFilter.VisibleUiElements);
            
            // A hidden node ends the search of its whole subtree, not just its own match.
            if (ui)
            {
                if (!CheckUiVisible(gc))
                {
                    return null;
                }
            }
            try
            {
                foreach (var value in properties)
                {
                    if (value.Key == "Type")
                    {
                        if (gc.GetType().Name != (string)value.Value)
                        {
                            body = null;
                            break;
                        }
                        continue;
                    }
                    var gcValue = Enumerable.Repeat(gc.GetPropertyMap().GetPropertyHolder(value.Key), 1)
                        .Where(h => h != null).Select(h => h.GetObject(gc)).FirstOrDefault();
                    if (gcValue == null)
                    {
                        body = null;
                        break;
                    }
                    if (gcValue is string)
                    {
                        if (gcValue.Equals((string)value.Value))
                            continue;
                        body = null;
                        break;
                    }
                    if (!Equals(value.Value, gcValue))
                    {
                        body = null;
                        break;
                    }
                }

                var sceneObject = gc as SceneObject;

                
                if (body == null && sceneObject != null)
                {
                    for (int i = 0; i < sceneObject.Children.Count; i++)
                    {
                        // Each child's path extends this node's path by its index; with path [0],
                        // a match at child 1 returns [0, 1].
                        relativePath = GetObjectByProperty(sceneObject.Children[i], properties, path.WithStep(i), filter);
                        if (relativePath != null)
                            return relativePath;
                    }
                }
            }
            catch (Exception e)
            {
                relativePath = null;
            }
            // Reached with body null only when no child matched; relativePath can still hold the
            // starting path when this node has no children, so this check makes a childless
            // non-match return null.
            if (body == null)
                return null;

            return relativePath;
        }
    }
}
