/*
 * Declares an empty class with no members, so it carries no data.
 */
namespace MeldeRo.Application.DTOs.Option.CreateOptionGroup.Model
{
    public class CreateOptionGroupModel
    {
    }
}
