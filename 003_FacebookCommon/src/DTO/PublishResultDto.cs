/*
 * Response shape holding only the id of a published item.
 */
namespace Facebook.Common.DTO
{
    public class PublishResultDto
    {
        public string id { get; set; }
    }
}
