/*
 * Carries only an integer Id for the created option value.
 */
namespace MeldeRo.Application.DTOs.Option.CreateOptionValue.Response
{
    public class CreateOptionValueResponse
    {
        public int Id { get; set; }
    }
}
