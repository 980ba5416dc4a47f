/*
 * Response shape with a single lowercase id property.
 */
namespace Facebook.Common.DTO
{
    public class PageDto
    {
        public string id { get; set;}
    }
}
