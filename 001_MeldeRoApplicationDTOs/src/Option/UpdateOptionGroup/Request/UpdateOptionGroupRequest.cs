namespace MeldeRo.Application.DTOs.Option.UpdateOptionGroup.Request;

/// <summary>
/// Carries only the option group key.
/// </summary>
public class UpdateOptionGroupRequest
{
    public int Id { get; set; }
}
