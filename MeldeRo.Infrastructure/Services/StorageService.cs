/*
 * Implements IStorageService with a class body that declares no members.
 */
using MeldeRo.Application.Abstractions.Services;

namespace MeldeRo.Infrastructure.Services;

public class StorageService : IStorageService
{
}
