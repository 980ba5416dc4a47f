/*
 * A factory hands out typed converters for an input and output type pair, and each converter turns
 * one input object into an output.
 */
namespace ReelsEngine.BaseGame.ReelNetAPI
{
    public interface IProviderFactory
    {
        IProvider<Tin, Tout> GetProvider<Tin, Tout>();
    }

    public interface IProvider<Tin, Tout> : IProvider 
    {
        Tout ConvertObject(Tin obj);
    }
}
