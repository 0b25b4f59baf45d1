/*
 * Declares ListSourceModel with no members, so instances carry no data.
 */
namespace MeldeRo.Application.DTOs.Source.ListSource.Model;
public class ListSourceModel
{
}
