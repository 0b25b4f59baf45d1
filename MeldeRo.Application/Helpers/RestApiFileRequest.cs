/*
 * Adds an upload stream to RestApiRequest, with FileFieldName defaulting to "file" and FileName to
 * empty.
 */
using System.IO;

namespace MeldeRo.Application.Helpers;

public class RestApiFileRequest : RestApiRequest
{
    public Stream FileStream { get; set; }

    public string FileName { get; set; } = string.Empty;

    public string FileFieldName { get; set; } = "file";

    public string ContentType { get; set; }
}
