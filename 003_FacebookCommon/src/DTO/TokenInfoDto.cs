/*
 * Token details carrying only expires_in as an integer field.
 */
namespace Facebook.Common.DTO
{
    public class TokenInfoDto
    {
        public int expires_in;
    }
}
