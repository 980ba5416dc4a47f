using System;
using Evtero;

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1027
{
    /// <summary>
    /// Holds the interpolation function together with its amplitude and speed so they can be passed
    /// as one value.
    /// </summary>
    public class InterpolationInformation
    {
        /// <summary>
        /// Интерполационна ф-я - екстраполираща обект в контекста на посоченото време
        /// </summary>
        public Func<Vector2D, Vector2D, float, Vector2D> Function { get; set; }

        /// <summary>
        /// Амплитуда на интерполация
        /// </summary>
        public float Amplitude { get; set; }

        /// <summary>
        /// Скорост на интерполация
        /// </summary>
        public Vector2D Speed { get; set; }

        /// <summary>
        /// The values are stored as given; nothing is checked, so a null function is kept as is.
        /// </summary>
        public InterpolationInformation(Func<Vector2D, Vector2D, float, Vector2D> func, float amplitude, Vector2D speed)
        {
            this.Function = func;
            this.Amplitude = amplitude;
            this.Speed = speed;
        }
    }
}
