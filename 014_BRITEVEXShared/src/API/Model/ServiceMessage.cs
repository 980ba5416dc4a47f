/*
 * Service reply with errorCode, code and error_desc; both codes are Int64.
 */
using System;

namespace BRITEVEX.Shared.API.Model
{
    public class ServiceMessage
    {
        public Int64 errorCode;
        public Int64 code;
        public string error_desc;
    }
}
