namespace MeldeRo.Application.DTOs.Category.CreateCategory.Response
{
    /// <summary>
    /// Returns only the new category's key.
    /// </summary>
    public class CreateCategoryResponse
    {
        public int Id { get; set; }
    }
}
