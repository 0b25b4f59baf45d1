/*
 * Gives a source key, a name, a colour flag and an ERP id and name for a new option group.
 */
namespace MeldeRo.Application.DTOs.Option.CreateOptionGroup.Request
{
    public class CreateOptionGroupRequest
    {
        public int SourceId { get; set; }
        public string Name { get; set; }
        public bool IsColor { get; set; }
        public string ErpId { get; set; }
        public string ErpName { get; set; }
    }
}
