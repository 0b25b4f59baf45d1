using MeldeRo.Application.DTOs.Option.CreateOptionGroup.Request;

namespace MeldeRo.Application.DTOs.Option.UpdateOptionGroup.Request;

/// <summary>
/// Carries the option group key and the same fields as a create.
/// </summary>
public class UpdateOptionGroupRequest : CreateOptionGroupRequest
{
    public int Id { get; set; }
}
