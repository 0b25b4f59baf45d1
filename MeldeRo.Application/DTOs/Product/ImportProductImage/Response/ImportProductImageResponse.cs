/*
 * Result of an image import: an Id and one item per image, each giving its names, paths and sizes;
 * the string fields and Images list start empty rather than null.
 */
using System.Collections.Generic;

namespace MeldeRo.Application.DTOs.Product.ImportProductImage.Response;
public class ImportProductImageItemResponse
{
    public string OriginalName { get; set; } = string.Empty;

    public int Id { get; set; }

    public string FileName { get; set; } = string.Empty;

    public string FilePath { get; set; } = string.Empty;

    /// <summary>
    /// Non-nullable, unlike LocaleFileSize below, so it reads 0 when unset.
    /// </summary>
    public long FileSize { get; set; }

    public string LocaleFileName { get; set; }

    public string LocaleFilePath { get; set; }

    public long? LocaleFileSize { get; set; }

}
public class ImportProductImageResponse
{
    public int Id { get; set; }

    public List<ImportProductImageItemResponse> Images { get; set; } = new();
}
