// Part of the game server's stand-in (a plain stand-in, not a rebuilt server): what it keeps in memory.
// The classes are partial: an area that needs more per user, academy or group adds its fields in a
// file of its own (seed keys with the same names are read into them).
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;
using Messages;
using Newtonsoft.Json;

namespace GameServer
{
    /// <summary>An account. Seeded from seed.json "users" or created by registration.</summary>
    public partial class User
    {
        [JsonProperty("playerId")] public long Id { get; set; }
        public string Name { get; set; }
        public string Email { get; set; }
        public string Mobile { get; set; }
        public string Password { get; set; }
        /// <summary>Set by forgot-password; accepted besides Password until the password is changed.</summary>
        public string TemporaryPassword { get; set; }
        public int UserType { get; set; } = (int)MessageDataConstants.UserType.NormalUser;
        public long FbId { get; set; }
        public int ProfilePicType { get; set; } = -1;
        public bool Notification { get; set; } = true;
        /// <summary>The academies the user belongs to, first one = default.</summary>
        public List<Membership> Academies { get; set; } = new List<Membership>();

        public bool IsCoach { get { return UserType > (int)MessageDataConstants.UserType.NormalUser; } }
    }

    public class Membership
    {
        public int InstitutionId { get; set; }
        /// <summary>"yyyy-MM-dd HH:mm:ss".</summary>
        public string JoinedDate { get; set; }
    }

    /// <summary>An academy (institution). Seeded only.</summary>
    public partial class Academy
    {
        public int InstitutionId { get; set; }
        public string InstitutionName { get; set; }
        public string InstitutionImageURL { get; set; }
        public long DefaultGroupId { get; set; }
    }

    /// <summary>A chat group. The academies' default groups are made at start from the seed.</summary>
    public partial class Group
    {
        public long GroupId { get; set; }
        public int InstitutionId { get; set; }
        public string GroupName { get; set; }
        public bool IsSingleUser { get; set; }
        public string GroupImage { get; set; }
        public List<long> Members { get; set; } = new List<long>();
        public List<long> Admins { get; set; } = new List<long>();
    }

    /// <summary>One socket connection. PlayerId is 0 until a login succeeds on it.</summary>
    public partial class Session
    {
        public int Id { get; internal set; }
        public long PlayerId { get; set; }
        public string SessionId { get; set; }
        /// <summary>The academy the player logged into on this connection.</summary>
        public int InstitutionId { get; set; }

        internal TcpClient Client;
        internal Stream Stream;
        internal readonly object WriteLock = new object();
        internal readonly Dictionary<int, int> SentCounts = new Dictionary<int, int>();

        internal bool Write(string json)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(json + Server.Delimiter);
            lock (WriteLock)
            {
                try { Stream.Write(bytes, 0, bytes.Length); Stream.Flush(); return true; }
                catch (IOException) { return false; }
                catch (System.ObjectDisposedException) { return false; }
            }
        }
    }

    /// <summary>A request posted to sendSupport.</summary>
    public class SupportRequest
    {
        public string PlayerID { get; set; }
        public string Email { get; set; }
        public string Mobile { get; set; }
        public string Subject { get; set; }
        public string Message { get; set; }
    }

    /// <summary>One message received or sent on the socket (heartbeats excluded).</summary>
    public class Traffic
    {
        /// <summary>The player bound to the connection at that moment (0 = none).</summary>
        public long PlayerId { get; set; }
        public int MessageId { get; set; }
        /// <summary>The deserialised message (received: null for an id no area handles).</summary>
        public BaseMessage Message { get; set; }
    }
}
