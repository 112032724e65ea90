/*
 * Declares the contract for a capture device's identity and connection data: address, port and
 * credentials, organisation and mapping ids, a login handle and an online state.
 */
namespace JalnoNor.DAQ.Core.Model
{
    public interface IDeviceInfo
    {
        #region - Member -
         string id { get; set; }
        string code { get; set; }
        string name { get; set; }
        string type { get; set; }
        string model { get; set; }
        string manufactuerId { get; set; }
        string recServerId { get; set; }
        string ip { get; set; }
        int port { get; set; }
        string user { get; set; }
        string password { get; set; }
        string orgId { get; set; }
        string mappingId { get; set; }
        int lLoginID { get; set; }
        /// <summary>
        /// This is the only member without a setter, so code using this interface can read the flag
        /// but not assign it.
        /// </summary>
        bool isIpc { get; }
        bool state { get; set; }
        #endregion

    }
}
