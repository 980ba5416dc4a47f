/*
 * Generic response envelopes with a data payload, an optional summary count and paging cursors,
 * plus an error envelope. ToUser reads total_count, the data length and paging.next from these,
 * and any part may be null.
 */
namespace Facebook.Common.DTO
{
    public class DataWrapperDto<T>
    {
        public T data;
        public SummaryDto summary;
        public PagingDto paging;
    }

    public class SummaryDto
    {
        public int total_count;
    }

    public class PagingDto
    {
        public CursorsDto cursors;
        public string next;
    }

    public class CursorsDto
    {
        public string after;
        public string before;
    }

    public class ErrorDto
    {
        public string message;
        public string type;
        public int code;
        public int error_subcode;
    }

    public class ErrorWrapperDto
    {
        public ErrorDto error;
    }
}
