using MeldeRo.Application.DTOs.Source.ListSource.Response;

namespace MeldeRo.Application.DTOs.Category.ListCategory.Response
{
    /// <summary>
    /// List row for a category, with its parent id, its source nested and its ERP mapping fields.
    /// </summary>
    public class ListCategoryResponse
    {
        public int Id { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// Null for a top-level category.
        /// </summary>
        public int? ParentId { get; set; }
        public ListSourceResponse Source { get; set; }
        public string ErpId { get; set; }
        public string ErpName { get; set; }
    }
}
