using Evtero.Scene.V2;

namespace Evtero.Ext
{
    /// <summary>
    /// Places the added scene objects one after another in its direction, each where the one before
    /// ends, and grows to hold them.
    /// </summary>
    public class LinearLayout : SceneObject
    {
        public enum Direction
        {
            Horizontal,
            Vertical
        }

        private readonly Direction _direction;

        public LinearLayout(Game game, Direction direction) : base(game)
        {
            _direction = direction;
        }

        public void Add(SceneObject item)
        {
            var size = Size;
            var itemSize = item.Size;
            if (_direction == Direction.Horizontal)
            {
                item.TransformModel.Position = new Vector2D(size.Width, 0);
                Size = new Size(size.Width + itemSize.Width, System.Math.Max(size.Height, itemSize.Height));
            }
            else
            {
                item.TransformModel.Position = new Vector2D(0, size.Height);
                Size = new Size(System.Math.Max(size.Width, itemSize.Width), size.Height + itemSize.Height);
            }
            AddChild(item);
        }
    }
}
