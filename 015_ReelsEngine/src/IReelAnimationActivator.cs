namespace ReelsEngine
{
    /// <summary>
    /// Starts and stops reel animations; its duration is measured in frames.
    /// </summary>
    public interface IReelAnimationActivator
    {
        ReelEngine Engine { get; set; }

        void Start(IReelActivatorParameters parameters);
        void Stop(IReelActivatorParameters parameters);
        /// <summary>
        /// Длительность анимации в кадрах
        /// </summary>
        /// <param name="parameters">Параметры, в соответствии с которыми будет запущена анимация</param>
        /// <returns>Длительность анимации</returns>
        int AnimationDuration(IReelActivatorParameters parameters);
    }
}
