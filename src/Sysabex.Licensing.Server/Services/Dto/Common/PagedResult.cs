/*
 * One page of items, with a Total count and the Pager the page was asked for.
 */
using System.Collections.Generic;

namespace Sysabex.Licensing.Server.Services.Dto.Common
{
    public class PagedResult<T>
    {
        public IList<T> Result;

        public int Total;

        public Pager PageInfo;
    }
}
