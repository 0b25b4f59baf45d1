namespace MeldeRo.Application.DTOs.CargoCompany.ListCargoCompany.Response;

/// <summary>
/// Id only; it is nested in ReadOrderResponse.
/// </summary>
public class ListCargoCompanyResponse
{
    public int Id { get; set; }
}
