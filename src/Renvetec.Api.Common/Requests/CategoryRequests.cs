/*
 * Declares the category request bodies. Every type pairs ApiKey and AuthKey with a Collection
 * string naming the collection the call applies to, and adds only the fields that call needs.
 */
using System;

namespace Renvetec.Api.Common.Requests
{
    // Custom categories and the title sorting article setting.

    public class CategoriesRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
    }

    public class CreateCategoryRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
        /// <summary>
        /// Sends the name and icon hash of the new category but no CategoryId, unlike the edit and
        /// delete requests.
        /// </summary>
        public string NameCategory { get; set; }
        public string IconHashCategory { get; set; }
    }

    public class EditCategoryRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
        public Guid CategoryId { get; set; }
        public string NewCategoryName { get; set; }
        public string NewCategoryIcon { get; set; }
    }

    public class DeleteCategoryRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
        public Guid CategoryId { get; set; }
    }

    public class MoveCategoryRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
        /// <summary>
        /// An array of MoveCategory entries, so several moves go in one request; the array is null
        /// until assigned.
        /// </summary>
        public MoveCategory[] ListCategoryMoved { get; set; }
    }

    public class ResetCategoryRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
    }

    public class ItemCategoriesRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
        public Guid ItemId { get; set; }
        /// <summary>
        /// Type is sent with ItemId here, while EditCategoryLinksRequest sends ItemId without a
        /// type.
        /// </summary>
        public ItemType Type { get; set; }
    }

    /// <summary>
    /// Replaces all category links of ItemId with Categories.
    /// </summary>
    public class EditCategoryLinksRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
        public Guid ItemId { get; set; }
        public Guid[] Categories { get; set; }
    }

    public class DefaultExcludeArticleRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        /// <summary>
        /// Carries no value field, only the keys and the collection.
        /// </summary>
        public string Collection { get; set; }
    }
}
