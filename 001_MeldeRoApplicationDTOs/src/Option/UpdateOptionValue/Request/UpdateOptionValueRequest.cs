namespace MeldeRo.Application.DTOs.Option.UpdateOptionValue.Request;

/// <summary>
/// Carries only the option value key.
/// </summary>
public class UpdateOptionValueRequest
{
    public int Id { get; set; }
}
