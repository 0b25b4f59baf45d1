/*
 * Carries only an integer Id for the created option group.
 */
namespace MeldeRo.Application.DTOs.Option.CreateOptionGroup.Response
{
    public class CreateOptionGroupResponse
    {
        public int Id { get; set; }
    }
}
