/*
 * Registration request model: it adds the fixed command ALTERNATIVE_REGISTER to the fields of
 * AuthRequestBase.
 */
namespace BRITEVEX.Shared.API.Model.Auth
{
	public class StandaloneRegisterRequest : AuthRequestBase
	{
		public readonly string cmd = "ALTERNATIVE_REGISTER";
	}
}
