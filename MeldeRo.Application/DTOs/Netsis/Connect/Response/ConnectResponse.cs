namespace MeldeRo.Application.DTOs.Netsis.Connect.Response
{
    /// <summary>
    /// Holds the bearer token returned by the token call.
    /// </summary>
    public class ConnectResponse
    {
        public string AccessToken { get; set; }
    }
}
