/*
 * UpdateOptionValueModel declares no members, so instances carry no data.
 */
namespace MeldeRo.Application.DTOs.Option.UpdateOptionValue.Model;
public class UpdateOptionValueModel
{
}
