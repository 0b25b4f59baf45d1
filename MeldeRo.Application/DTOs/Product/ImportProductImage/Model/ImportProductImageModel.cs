/*
 * One image to import, with its path, sort order and cover flag; FilePath starts empty and
 * LocaleFileSize may be null.
 */
namespace MeldeRo.Application.DTOs.Product.ImportProductImage.Model;
public class ImportProductImageModel
{
    public string FilePath { get; set; } = string.Empty;
    public int SortOrder { get; set; }
    public bool IsCover { get; set; }
    public string LocaleFileName { get; set; }
    public string LocaleFilePath { get; set; }
    public long? LocaleFileSize { get; set; }
}
