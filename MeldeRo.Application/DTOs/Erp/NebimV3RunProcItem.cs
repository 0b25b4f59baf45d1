/*
 * Pairs a name with a value, both held as strings.
 */
namespace MeldeRo.Application.DTOs.Erp
{
    public class NebimV3RunProcItem
    {
        public string Name { get; set; }
        public string Value { get; set; }
    }
}
