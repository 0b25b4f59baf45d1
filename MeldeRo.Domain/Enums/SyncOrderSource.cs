namespace MeldeRo.Domain.Enums;

/// <summary>
/// ERP whose order switches decide the order import; values match SourceEnum.
/// </summary>
public enum SyncOrderSource
{
    NebimV3 = 3,
    Netsis = 16
}
