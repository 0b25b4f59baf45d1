/*
 * Carries a single SessionId string returned by a connect step.
 */
namespace MeldeRo.Application.DTOs.NebimV3.Connect.Response
{
    public class ConnectResponse
    {
        public string SessionId { get; set; }
    }
}
