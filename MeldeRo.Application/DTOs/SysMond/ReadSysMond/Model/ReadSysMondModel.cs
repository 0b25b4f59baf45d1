/*
 * Declares ReadSysMondModel with no members, so instances carry no data.
 */
namespace MeldeRo.Application.DTOs.SysMond.ReadSysMond.Model;
public class ReadSysMondModel
{
}
