// Stand-in for Firebase (namespace Firebase) and Firebase Cloud Messaging (namespace
// Firebase.Messaging). src/ only imports Firebase, and names the three Firebase.Messaging types
// below in handlers that nothing subscribes (Scene0Controller.cs). Nothing here raises events.

using System;
using System.Collections.Generic;

namespace Firebase
{
    // Only so that the namespace exists for `using Firebase;`.
    internal static class Placeholder
    {
    }
}

namespace Firebase.Messaging
{
    public sealed class FirebaseMessage
    {
        public IDictionary<string, string> Data { get; set; } = new Dictionary<string, string>();
    }

    public sealed class MessageReceivedEventArgs : EventArgs
    {
        public MessageReceivedEventArgs(FirebaseMessage message)
        {
            Message = message;
        }

        public FirebaseMessage Message { get; private set; }
    }

    public sealed class TokenReceivedEventArgs : EventArgs
    {
        public TokenReceivedEventArgs(string token)
        {
            Token = token;
        }

        public string Token { get; private set; }
    }
}
