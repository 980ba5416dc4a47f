/*
 * Points the base ResourceManager, which the game creates in CreateResourceManager, at the package
 * archive named below.
 */
namespace SOLMETOR
{
    using Evtero;
    using SF.Common.Resources;

    internal class SolmetorResourceManager : ResourceManager
    {
        public SolmetorResourceManager(Game platform) : base(platform)
        {
        }

        protected override string PackageName
        {
            get { return "solmetor-package.zip"; }
        }
    }
}
