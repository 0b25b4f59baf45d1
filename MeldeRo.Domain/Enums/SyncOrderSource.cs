namespace MeldeRo.Domain.Enums;

/// <summary>
/// ERP whose order switches decide the order import; values match SourceEnum.
/// </summary>
public enum SyncOrderSource
{
    NebimV3 = (int)SourceEnum.NebimV3,
    Netsis = (int)SourceEnum.Netsis
}
