/*
 * Page index and size of a paged query, stored as given, without checks.
 */
using System.Runtime.Serialization;

namespace Sysabex.Licensing.Server.Services.Dto.Common
{
    [DataContract]
    public class Pager
    {
        [DataMember]
        public int PageIndex;

        [DataMember]
        public int PageSize;

        public Pager(int pageIndex, int pageSize)
        {
            PageIndex = pageIndex;
            PageSize = pageSize;
        }
    }
}
