/*
 * Declares an empty class; it has no members and holds no data.
 */
namespace MeldeRo.Application.DTOs.Option.ListOptionGroup.Model
{
    public class ListOptionGroupModel
    {
    }
}
