/*
 * CategoriesResult lists categories, and ItemCategoriesResult ties one item Id to an array of
 * category ids. The create, edit, delete, move, reset and link results add no field, so their
 * inherited error code is the answer.
 */
using System;

namespace Renvetec.Api.Common.Results
{
    // Answers about custom categories and the title sorting article setting.

    public class CategoriesResult : ErrorCodeResult
    {
        public Category[] ListOfCategories { get; set; }
    }

    public class CreateCategoryResult : ErrorCodeResult
    {
    }

    public class EditCategoryResult : ErrorCodeResult
    {
    }

    public class DeleteCategoryResult : ErrorCodeResult
    {
    }

    public class MoveCategoryResult : ErrorCodeResult
    {
    }

    public class ResetCategoryResult : ErrorCodeResult
    {
    }

    /// <summary>
    /// Categories linked to the item Id.
    /// </summary>
    public class ItemCategoriesResult : ErrorCodeResult
    {
        public Guid Id { get; set; }
        public Guid[] AssociatedCategories { get; set; }
    }

    public class EditCategoryLinksResult : ErrorCodeResult
    {
    }

    public class DefaultExcludeArticleResult : ErrorCodeResult
    {
        public string DefaultValue { get; set; }
    }
}
