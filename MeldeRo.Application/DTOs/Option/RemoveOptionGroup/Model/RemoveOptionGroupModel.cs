/*
 * RemoveOptionGroupModel declares no members, so instances carry no data.
 */
namespace MeldeRo.Application.DTOs.Option.RemoveOptionGroup.Model;
public class RemoveOptionGroupModel
{
}
