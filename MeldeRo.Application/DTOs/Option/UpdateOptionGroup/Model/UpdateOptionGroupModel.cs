/*
 * UpdateOptionGroupModel has no members, so instances carry no data.
 */
namespace MeldeRo.Application.DTOs.Option.UpdateOptionGroup.Model;
public class UpdateOptionGroupModel
{
}
