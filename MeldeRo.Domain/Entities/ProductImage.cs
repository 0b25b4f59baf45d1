/*
 * Image of one Product that keeps two sets of file name, size and path: the base fields and the
 * Locale-prefixed ones.
 */
using MeldeRo.Domain.Entities.Common;

namespace MeldeRo.Domain.Entities;

public class ProductImage : BaseEntity
{
    public int? DordaViaId { get; set; }
    public int ProductId { get; set; }
    public Product Product { get; set; } = null!;
    public string FileName { get; set; } = null!;
    /// <summary>
    /// The Locale-prefixed strings have no initializer and may stay null, while FileName and
    /// FilePath use the null-forgiving default.
    /// </summary>
    public string LocaleFileName { get; set; }
    public long FileSize { get; set; }
    public long LocaleFileSize { get; set; }
    public string FilePath { get; set; } = null!;
    public string LocaleFilePath { get; set; }
    public int SortOrder { get; set; }
    public bool IsCover { get; set; }
}
