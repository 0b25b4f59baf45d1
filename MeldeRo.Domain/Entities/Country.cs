/*
 * Country at the top of the Country, City and District chain, holding its DordaVia id, ISO alpha-2
 * code and ERP code and name.
 */
using MeldeRo.Domain.Entities.Common;

namespace MeldeRo.Domain.Entities;

public class Country : BaseEntity
{
    public int DordaViaId { get; set; }
    /// <summary>
    /// NumericCode and Native default to an empty string, while Name and Iso2 rely on the
    /// null-forgiving default.
    /// </summary>
    public string NumericCode { get; set; } = string.Empty;
    public string Name { get; set; } = null!;
    public string Native { get; set; } = string.Empty;
    public string Iso2 { get; set; } = null!;
    public string ErpCode { get; set; }
    public string ErpName { get; set; }

    public ICollection<City>? Cities { get; set; }
}
