/*
 * Groups one static config, one anticipation config and three separate spin configs behind
 * read-only getters.
 */
namespace ReelsEngine.BaseGame.Config
{
    public interface IGameConfig
    {
        IStaticConfig StaticConfig { get;}
        IAnticipationConfig AnticipationConfig { get;}
        ISpinConfig RegularSpinConfig { get;}
        ISpinConfig FreeSpinConfig { get;}
        ISpinConfig GiftSpinConfig { get;}
    }
}
