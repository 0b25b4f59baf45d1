/*
 * Empty service contract with no members, so any class satisfies it.
 */
namespace MeldeRo.Application.Abstractions.Services;

public interface IStorageService
{
}
