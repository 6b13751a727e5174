/*
 * Declares group request bodies, each scoped by ApiKey, AuthKey and a Collection string.
 * AllGroupRequest and AllActivatedGroupRequest share one shape and differ only by type.
 */
using System;

namespace Renvetec.Api.Common.Requests
{
    // Groups (sagas) of items.

    public class AllGroupRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
        public Guid Id { get; set; }
    }

    public class AllActivatedGroupRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
        public Guid Id { get; set; }
    }

    /// <summary>
    /// Creates (null Id), renames or changes the members of a group.
    /// </summary>
    public class PutGroupRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
        /// <summary>
        /// Because this is a Guid?, null stays distinct from Guid.Empty, which the create case
        /// relies on.
        /// </summary>
        public Guid? Id { get; set; }
        public string Title { get; set; }
        public Guid[] ItemsToAdd { get; set; }
        public Guid[] ItemsToRemove { get; set; }
        /// <summary>
        /// Named CurrentActiveMenusGuids here but CurrentActiveMenus in SetGroupPictureRequest and
        /// the item requests; keep each name as it stands.
        /// </summary>
        public Guid[] CurrentActiveMenusGuids { get; set; }
    }

    public class SetGroupPictureRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
        public Guid GroupId { get; set; }
        public Guid ItemId { get; set; }
        public Guid[] CurrentActiveMenus { get; set; }
    }

    public class SetGroupSagaRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
        /// <summary>
        /// GroupId and ItemId are non-nullable, so an unset one arrives as Guid.Empty rather than
        /// absent.
        /// </summary>
        public Guid GroupId { get; set; }
        public Guid ItemId { get; set; }
    }
}
