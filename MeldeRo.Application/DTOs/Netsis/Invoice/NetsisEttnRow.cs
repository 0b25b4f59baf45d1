/*
 * Wraps one string, Ettn, as a single result row.
 */
namespace MeldeRo.Application.DTOs.Netsis.Invoice
{
    public class NetsisEttnRow
    {
        public string Ettn { get; set; }
    }
}
