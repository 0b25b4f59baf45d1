/*
 * Declares RemoveOptionValueModel as a type with no members at all.
 */
namespace MeldeRo.Application.DTOs.Option.RemoveOptionValue.Model;
public class RemoveOptionValueModel
{
}
