namespace MeldeRo.Application.DTOs.Category.CreateCategory.Request
{
    /// <summary>
    /// A null ParentId creates a top-level category; an unset SourceId arrives as zero.
    /// </summary>
    public class CreateCategoryRequest
    {
        public string Name { get; set; }
        public int? ParentId { get; set; }
        public int SourceId { get; set; }
        public string ErpId { get; set; }
        public string ErpName { get; set; }
    }
}
