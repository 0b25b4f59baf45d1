/*
 * Explicit, non-contiguous ids for known sources; Hepsiburada is an alias with the same value as
 * HepsiBurada (9).
 */
namespace MeldeRo.Domain.Enums;

public enum SourceEnum
{
    DordaVia = 1,
    Sysmond = 2,
    NebimV3 = 3,
    Trendyol = 4,
    Ikas = 5,
    Opencart = 6,
    N11 = 8,
    HepsiBurada = 9,
    Hepsiburada = HepsiBurada,
    Pazarama = 10,
    CicekSepeti = 11,
    Ticimax = 14,
    Netsis = 16,
    Pririmex = 17
}
