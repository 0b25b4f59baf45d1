/*
 * Describes an outgoing REST call; Endpoint starts empty while Body, Headers and QueryString stay
 * null until set.
 */
using System.Collections.Generic;

namespace MeldeRo.Application.Helpers;

public class RestApiRequest
{
    public string Endpoint { get; set; } = string.Empty;
    public object Body { get; set; }
    public Dictionary<string, string> Headers { get; set; }
    public Dictionary<string, string> QueryString { get; set; }
}
