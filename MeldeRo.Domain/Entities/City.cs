/*
 * City in the Country, City and District location chain; it stores its DordaVia id and,
 * separately, ERP code, ERP name and state data.
 */
using MeldeRo.Domain.Entities.Common;

namespace MeldeRo.Domain.Entities;

public class City : BaseEntity
{
    public int DordaViaId { get; set; }
    public int CountryId { get; set; }
    public Country Country { get; set; } = null!;
    public string Name { get; set; } = null!;
    /// <summary>
    /// The ERP and state strings have no initializer, so they stay null until they are assigned.
    /// </summary>
    public string ErpCode { get; set; }
    public string ErpName { get; set; }
    public string StateCode { get; set; }
    public string StateName { get; set; }

    public ICollection<District> Districts { get; set; }
}
