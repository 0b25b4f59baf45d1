/*
 * Declares ReadOptionGroupModel as a type with no members at all.
 */
namespace MeldeRo.Application.DTOs.Option.ReadOptionGroup.Model;
public class ReadOptionGroupModel
{
}
