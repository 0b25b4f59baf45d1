/*
 * Defines a class with no members; an instance holds no data.
 */
namespace MeldeRo.Application.DTOs.Option.CreateOptionValue.Model
{
    public class CreateOptionValueModel
    {
    }
}
