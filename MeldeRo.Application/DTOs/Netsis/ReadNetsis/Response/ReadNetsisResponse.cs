namespace MeldeRo.Application.DTOs.Netsis.ReadNetsis.Response
{
    /// <summary>
    /// Connection and sync settings for a Netsis link.
    /// </summary>
    public class ReadNetsisResponse
    {
        /// <summary>
        /// Strings default to empty rather than null, as in ReadNebimV3Response. The credential
        /// fields are sent as they are in the token request.
        /// </summary>
        public string Url { get; set; } = string.Empty;
        public string GrantType { get; set; } = string.Empty;
        public string BranchCode { get; set; } = string.Empty;
        public string Username { get; set; } = string.Empty;
        public string Password { get; set; } = string.Empty;
        public string DbName { get; set; } = string.Empty;
        public string DbUser { get; set; } = string.Empty;
        public string DbPassword { get; set; } = string.Empty;
        public string DbType { get; set; } = string.Empty;
        /// <summary>
        /// These switches default to false, so a new record does nothing until they are turned on.
        /// </summary>
        public bool Status { get; set; }
        public bool ProductSync { get; set; }
        public bool OrderSync { get; set; }
    }
}
