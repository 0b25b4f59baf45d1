/*
 * Contract for processing images of a list of ERP products under an integer mode and a source's
 * DordaVia id, exporting images, and nullable lookups by local or DordaVia id.
 */
using MeldeRo.Application.DTOs.Erp;
using MeldeRo.Domain.Entities;

namespace MeldeRo.Application.Abstractions.Services;

public interface IProductImageService
{
    Task ProcessImagesAsync(List<ErpProduct> products, int imageProcessMode, int sourceDordaViaId, CancellationToken cancellationToken = default);
    Task ExportAsync(CancellationToken cancellationToken = default);
    Task<ProductImage?> GetById(int id, CancellationToken cancellationToken = default);
    Task<ProductImage?> GetByDordaViaId(int dordaViaId, CancellationToken cancellationToken = default);
}
