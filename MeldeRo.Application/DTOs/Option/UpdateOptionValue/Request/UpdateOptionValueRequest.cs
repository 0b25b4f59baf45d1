using MeldeRo.Application.DTOs.Option.CreateOptionValue.Request;

namespace MeldeRo.Application.DTOs.Option.UpdateOptionValue.Request;

/// <summary>
/// Carries the option value key and the same fields as a create.
/// </summary>
public class UpdateOptionValueRequest : CreateOptionValueRequest
{
    public int Id { get; set; }
}
