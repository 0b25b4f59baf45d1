namespace MeldeRo.Application.DTOs.Category.UpdateCategory.Request
{
    /// <summary>
    /// Carries only the key of the category to update.
    /// </summary>
    public class UpdateCategoryRequest
    {
        public int Id { get; set; }
    }
}
