namespace Evtero.Graphics
{
    public struct OcclusionParameters
    {
        public Vector2D Center;
        /// <summary>
        /// Edge of the occlusion fall-off around Center.
        /// </summary>
        public float Edge;
    }
}
