using System;
using System.Security.Cryptography;
using System.ServiceModel;
using System.Text;

namespace Radius {
    /// <summary>
    /// Opens and closes user sessions with the relay server at net.tcp://host:port/Radius.
    /// </summary>
    public static class Helper {
        public static IUserSession OpenUserSession(IUserSessionCallback callback, string host, ushort port, string username, string password,
            string clientDescription, out string serverVersion, out bool loginSucceeded) {
            var factory = new DuplexChannelFactory<IUserSession>(new InstanceContext(callback), new NetTcpBinding(SecurityMode.None),
                new EndpointAddress(string.Format("net.tcp://{0}:{1}/Radius", host, port)));
            IUserSession session = factory.CreateChannel();
            // Mono's net.tcp factory opens under a transaction scope that it never disposes; its transaction
            // stays this thread's ambient one, and Entity Framework would enlist the shared database connection in it (never committed).
            System.Transactions.Transaction.Current = null;
            byte[] challenge = session.Hello(username, clientDescription, out serverVersion);
            CallResult r = session.Authenticate(new HMACSHA1(Encoding.ASCII.GetBytes(password)).ComputeHash(challenge));
            loginSucceeded = r != null && r.result == 0;
            if (!loginSucceeded)
                CloseUserSession(session);
            return session;
        }

        public static void CloseUserSession(IUserSession session) {
            var channel = (ICommunicationObject)session;
            try {
                // Mono's duplex channel ends the session at once but then waits out the whole timeout.
                channel.Close(TimeSpan.FromSeconds(1));
            } catch (CommunicationException) {
                channel.Abort();
            } catch (TimeoutException) {
                channel.Abort();
            }
        }
    }
}
