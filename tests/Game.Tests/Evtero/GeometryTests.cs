using Evtero;
using Evtero.Models;
using Xunit;

namespace Game.Tests.Evtero
{
    public class GeometryTests
    {
        [Fact]
        public void ChildWorldPositionAndCullingBoundsFollowTheParentTransform()
        {
            var parent = new TransformModel { Position = new Vector2D(100, 50), Origin = new Vector2D(4, 0), Scale = new Vector2D(2, 3) };
            parent.CalculateWorldParams();
            var child = new TransformModel { Position = new Vector2D(10, 0) };
            child.CalculateWorldParams(parent);

            // (10,0) minus the parent origin, scaled by the parent, plus the parent position.
            Assert.Equal(new Vector2D(112, 50), child.WorldPosition);
            Assert.Equal(new Vector2D(7, 2), parent.InvertTransformVector(parent.TransformVector(new Vector2D(7, 2))));

            RectangleF bounds;
            RectangleF.BoundingRectangle(child.WorldPosition, child.Origin, new Rectangle(0, 0, 10, 5), child.WorldTransform, out bounds);
            Assert.Equal(new RectangleF(112, 50, 20, 15), bounds);

            var overlapping = new RectangleF(131, 64, 10, 10);
            var touching = new RectangleF(132, 50, 10, 10);
            Assert.True(RectangleF.Intersecting(ref bounds, ref overlapping));
            Assert.False(RectangleF.Intersecting(ref bounds, ref touching));
        }

        [Fact]
        public void ScalingOnlyTheRootMovesItsChildren()
        {
            var parent = new TransformModel { Position = new Vector2D(100, 50) };
            parent.CalculateWorldParams();
            var child = new TransformModel { Position = new Vector2D(10, 0) };
            child.CalculateWorldParams(parent);
            Assert.Equal(new Vector2D(110, 50), child.WorldPosition);

            parent.Scale = new Vector2D(2, 2);
            parent.CalculateWorldParams();
            child.CalculateWorldParams(parent);
            Assert.Equal(new Vector2D(120, 50), child.WorldPosition);
        }

        [Fact]
        public void VectorAndRectangleRules()
        {
            Vector2D normal;
            var zero = Vector2D.Zero;
            Vector2D.Normalize(ref zero, out normal);
            Assert.Equal(Vector2D.Zero, normal);

            var rect = new Rectangle(10, 20, 5, 5);
            Assert.True(rect.Contains(10, 20));
            Assert.False(rect.Contains(15, 20));
            Assert.True(Rectangle.Invalid.IsInvalid);
            Assert.True(Rectangle.Empty.IsEmpty);
            Assert.Equal(new Rectangle(5, 10, 2, 2), Rectangle.LinearInterpolation(new Rectangle(0, 0, 0, 0), new Rectangle(10, 20, 4, 4), 0.5f));
        }
    }
}
