/*
 * Maps points between a model's local space and world space using its last computed world values,
 * so CalculateWorldParams must have run since the last change.
 */
namespace Evtero.Models
{
    public static class TransformModelExt
    {
        /// <summary>Returns a vector transformed to the world</summary>
        /// <param name="vector">Vector to transform</param>
        /// <returns>Transformed vector</returns>
        public static Vector2D TransformVector(this TransformModel model, Vector2D vector)
        {
            // Same mapping a child's position gets: subtract the origin, apply the world matrix,
            // then add the world position.
            Vector2D.Subtract(ref vector, ref model.origin, out vector);
            Matrix2D.Multiply(ref model.worldTransform, ref vector, out vector);
            Vector2D.Add(ref vector, ref model.worldPosition, out vector);

            return vector;
        }

        public static Vector2D InvertTransformVector(this TransformModel model, Vector2D vector)
        {
            Matrix2D worldTransform = model.worldTransform;
            float det = worldTransform.Determinant();

            // A zero determinant has no inverse, so the vector is returned unchanged; otherwise
            // the TransformVector steps are undone in reverse order.
            if (det != 0)
            {
                Vector2D.Subtract(ref vector, ref model.worldPosition, out vector);
                Matrix2D.Invert(det, ref worldTransform, out worldTransform);
                Matrix2D.Multiply(ref worldTransform, ref vector, out vector);
                Vector2D.Add(ref model.origin, ref vector, out vector);
            }

            return vector;
        }
    }
}
