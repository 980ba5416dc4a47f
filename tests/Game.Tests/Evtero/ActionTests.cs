using System;
using System.Collections.Generic;
using Evtero;
using Evtero.Actions;
using Evtero.Actions.Interval;
using Evtero.Resource.Scene.V2;
using Evtero.Scene.V2;
using Evtero.Scene.V2.Builders.V2;
using Evtero.Utils;
using Xunit;

namespace Game.Tests.Evtero
{
    public class ActionTests
    {
        [Fact]
        public void IntervalSequenceRunsOverFramePulsesAndCarriesLeftoverTime()
        {
            var fades = new List<float>();
            var move = new InterpolateIntervalAction<Vector2D>().WithParameters(100, Vector2D.Zero, new Vector2D(10, 20), Vector2D.LinearInterpolationDelegate);
            var fade = new InterpolateIntervalAction<float>().WithParameters(200, 1f, 0f, MathHelper.LinearInterpolation, fades.Add);
            var sequence = new SequenceInterval(move, fade);
            var done = 0;
            sequence.Done += () => done++;
            var pulse = new ManualFramePulse();
            var activator = new ActionActivator(pulse, sequence);

            activator.Start();
            pulse.Pulsate(1, 50);
            Assert.Equal(new Vector2D(5, 10), move.Value);

            // 130 ms in: the move ends and the 30 ms beyond it go to the fade.
            pulse.Pulsate(2, 80);
            Assert.Equal(new Vector2D(10, 20), move.Value);
            Assert.Equal(0.85f, fade.Value, 3);

            pulse.Pulsate(2, 500);
            Assert.Equal(0, done);
            pulse.Pulsate(3, 200);
            Assert.Equal(1, done);
            Assert.True(sequence.IsDone);
            Assert.Equal(0f, fades[fades.Count - 1]);
            Assert.False(activator.Started);
        }

        [Fact]
        public void MultActionsOnASizeMultiplyItsSides()
        {
            using (var platform = NullPlatformTests.Platform())
            using (var game = new NullPlatformTests.TestGame(platform))
            {
                var sceneObject = new SceneObject(game) { Size = new Size(10, 20) };
                var builder = new ActionBuilder();
                builder.BuildAction(new DiscreteActionResource { PropertyName = "Size", Operation = Operation.Mult, Value = new Size(2, 3) }, sceneObject, new ActionsResource()).Begin();
                Assert.Equal(new Size(20, 60), sceneObject.Size);

                var frames = new[] { new ActionFrameResource { Time = 0, Value = new Size(2, 1) }, new ActionFrameResource { Time = 1, Value = new Size(4, 1) } };
                builder.BuildAction(new InterpolateActionResource { PropertyName = "Size", Operation = Operation.Mult, Frames = frames }, sceneObject, new ActionsResource()).Begin();
                Assert.Equal(new Size(40, 60), sceneObject.Size);
            }
        }

        [Fact]
        public void AddInterpolationsOffsetFromTheStartValueAndARectangleTakesOnlySet()
        {
            using (var platform = NullPlatformTests.Platform())
            using (var game = new NullPlatformTests.TestGame(platform))
            {
                var sceneObject = new SceneObject(game);
                sceneObject.TransformModel.Position = new Vector2D(5, 0);
                var builder = new ActionBuilder();
                var frames = new[]
                {
                    new ActionFrameResource { Time = 0, Value = new Vector2D(0, 0) },
                    new ActionFrameResource { Time = 1, Value = new Vector2D(10, 0) },
                    new ActionFrameResource { Time = 2, Value = new Vector2D(20, 0) }
                };
                var move = builder.BuildAction(new InterpolateActionResource { PropertyName = "Position", Operation = Operation.Add, Frames = frames }, sceneObject, new ActionsResource());

                move.Begin();
                move.Step(1500);
                Assert.Equal(new Vector2D(20, 0), sceneObject.TransformModel.Position);
                move.Step(600);
                Assert.Equal(new Vector2D(25, 0), sceneObject.TransformModel.Position);

                frames = new[] { new ActionFrameResource { Time = 0, Value = new Rectangle(0, 0, 1, 1) }, new ActionFrameResource { Time = 1, Value = new Rectangle(0, 0, 2, 2) } };
                Assert.Throws<InvalidOperationException>(() => builder.BuildAction(new InterpolateActionResource { PropertyName = "WorldCullRect", Operation = Operation.Add, Frames = frames }, new CullingSceneObject(game), new ActionsResource()));
            }
        }
    }
}
