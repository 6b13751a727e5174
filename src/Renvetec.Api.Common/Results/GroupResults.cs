/*
 * AllGroupResult lists groups, while the put and picture results return ButtonRefresh arrays, and
 * PutGroupResult also returns the group's id.
 */
using System;

namespace Renvetec.Api.Common.Results
{
    // Answers about groups (sagas) of items.

    public class AllGroupResult : ErrorCodeResult
    {
        public Group[] ListGroup { get; set; }
    }

    public class PutGroupResult : ErrorCodeResult
    {
        public Guid GroupId { get; set; }
        public ButtonRefresh[] ButtonsToRefresh { get; set; }
    }

    public class SetGroupPictureResult : ErrorCodeResult
    {
        public ButtonRefresh[] ButtonsToRefresh { get; set; }
    }
}
