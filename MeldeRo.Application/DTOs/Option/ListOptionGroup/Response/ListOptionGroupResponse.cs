/*
 * Describes an option group by key, name, colour flag, ERP id and name, with its source object and
 * a list of its values. The value list has no initializer, so it stays null until it is set.
 */
using MeldeRo.Application.DTOs.Option.ListOptionValue.Response;
using MeldeRo.Application.DTOs.Source.ListSource.Response;
using System.Collections.Generic;

namespace MeldeRo.Application.DTOs.Option.ListOptionGroup.Response
{
    public class ListOptionGroupResponse
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public bool IsColor { get; set; }
        public ListSourceResponse Source { get; set; }
        public string ErpId { get; set; }
        public string ErpName { get; set; }
        public List<ListOptionValueResponse> OptionValues { get; set; }
    }
}
