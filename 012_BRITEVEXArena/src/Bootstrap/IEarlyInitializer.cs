/*
 * Hook that receives the EarlyBootstrapper instance through its Initialize method.
 */
namespace BRITEVEX.Arena.Bootstrap
{
    public interface IEarlyInitializer
    {
        void Initialize(EarlyBootstrapper earlyBootstrapper);
    }
}
