using System;
using System.Runtime.Serialization;
using System.ServiceModel;

namespace Radius {
    /// <summary>
    /// Outcome of a relay server call: result 0 is success, otherwise message says why.
    /// </summary>
    [DataContract]
    public class CallResult {
        [DataMember]
        public int result { get; set; }
        [DataMember]
        public string message { get; set; }
    }

    /// <summary>
    /// A user's session with the relay server over net.tcp: the login (Hello, then Authenticate with
    /// the HMAC-SHA1 of the challenge keyed with the password), then buses lent one client at a time.
    /// </summary>
    [ServiceContract(CallbackContract = typeof(IUserSessionCallback), SessionMode = SessionMode.Required)]
    public interface IUserSession {
        [OperationContract]
        byte[] Hello(string username, string clientDescription, out string serverVersion);

        [OperationContract]
        CallResult Authenticate(byte[] responseData);

        [OperationContract]
        CallResult AcquireBus(string busId, out int queuePos);

        [OperationContract]
        CallResult ReleaseBus(string busId);

        [OperationContract]
        CallResult Send(string busId, byte[] data);

        [OperationContract]
        CallResult IsBusConnected(string busId, out bool isConnected);
    }

    /// <summary>
    /// Sent by the server unasked: the time slot of a bus and the bytes its meter sent.
    /// </summary>
    public interface IUserSessionCallback {
        [OperationContract(IsOneWay = true)]
        void OnTimeslot(string busId, TimeSpan period, bool busOwnerChanged);

        [OperationContract(IsOneWay = true)]
        void OnData(string busId, byte[] data);
    }
}
