// Part of the game server's stand-in (a plain stand-in, not a rebuilt server): chat:
// the groups and chats pushed after login, chat messages relayed to a group's members,
// group details, and group creation and membership changes with the info chat each change makes.
// One-to-one chats are started by InitiateSingleChat (Server.Wars.cs).
using System;
using System.Collections.Generic;
using System.Linq;
using Messages;
using SingleChatType = Messages.MessageDataConstants.SingleChatType;

namespace GameServer
{
    public partial class Group
    {
        /// <summary>The group's chats, oldest first.</summary>
        public List<SingleChat> Chats { get; } = new List<SingleChat>();
    }

    public partial class Server
    {
        partial void SetupChat()
        {
            AfterLogin.Add(SendGroupsAndChats);
            On<SendChat>(OnSendChat);
            On<RequestChatGroup>((s, m) => { Group g; if (Groups.TryGetValue(m.groupId, out g)) Send(s, ToChatGroup(g)); });
            On<CreateGroup>(OnCreateGroup);
            On<AddUserToGroup>(OnAddUserToGroup);
            On<MakeUserAdmin>((s, m) => ChangeAdmin(s, m.groupId, m.userId, true));
            On<RemoveUserAdmin>((s, m) => ChangeAdmin(s, m.groupId, m.userId, false));
            On<RemoveUserFromGroup>((s, m) => RemoveMember(s, m.groupId, m.userId, SingleChatType.UserRemove));
            On<ExitGroup>((s, m) => { User u = UserOf(s); if (u != null) RemoveMember(s, m.groupId, u.Id, SingleChatType.UserLeft); });
        }

        /// <summary>The user's groups (one-to-one chats included), then their chats.</summary>
        private void SendGroupsAndChats(Session s, User u)
        {
            List<Group> mine = Groups.Values.Where(g => g.Members.Contains(u.Id)).OrderBy(g => g.GroupId).ToList();
            Send(s, new ChatGroupList { chatGroupList = mine.Select(ToChatGroup).ToList() });
            Send(s, new ChatList { chatList = mine.SelectMany(g => g.Chats).OrderBy(c => c.sentTime).ThenBy(c => c.chatId).ToList() });
        }

        /// <summary>Stores a chat in its group and sends it to the members and to those named.</summary>
        internal void PostChat(Group g, User owner, SingleChatType type, string message, IEnumerable<long> alsoTo = null)
        {
            SingleChat chat = new SingleChat
            {
                chatId = NewId(), groupId = g.GroupId, chatOwner = ToPlayer<PlayerChat>(owner), chatType = (int)type,
                message = message, sentTime = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds()
            };
            g.Chats.Add(chat);
            SendToPlayers(g.Members.Concat(alsoTo ?? Enumerable.Empty<long>()), chat);
        }

        private void OnSendChat(Session s, SendChat m)
        {
            User u = UserOf(s);
            Group g;
            if (u == null || !Groups.TryGetValue(m.groupId, out g) || !g.Members.Contains(u.Id)) return;
            PostChat(g, u, SingleChatType.SimpleChat, m.message);
        }

        private void OnCreateGroup(Session s, CreateGroup m)
        {
            User u = UserOf(s);
            if (u == null) return;
            Group g = new Group
            {
                GroupId = NewId(), InstitutionId = m.institutionId, GroupName = m.groupName, GroupImage = m.groupImage,
                Members = { u.Id }, Admins = { u.Id }
            };
            Groups[g.GroupId] = g;
            Send(s, ToChatGroup(g));
            PostChat(g, u, SingleChatType.GroupCreated, u.Name + " created the group '" + g.GroupName + "'");
        }

        private void OnAddUserToGroup(Session s, AddUserToGroup m)
        {
            User u = UserOf(s);
            Group g;
            if (u == null || !Groups.TryGetValue(m.groupId, out g)) return;
            List<User> added = (m.userIdList ?? new List<long>()).Distinct()
                .Where(id => Users.ContainsKey(id) && !g.Members.Contains(id)).Select(id => Users[id]).ToList();
            if (added.Count == 0) return;
            g.Members.AddRange(added.Select(a => a.Id));
            SendToPlayers(g.Members, ToChatGroup(g));
            foreach (User a in added) PostChat(g, u, SingleChatType.UserAdd, u.Name + " added " + a.Name);
        }

        private void ChangeAdmin(Session s, long groupId, long userId, bool admin)
        {
            Group g;
            if (UserOf(s) == null || !Groups.TryGetValue(groupId, out g) || !g.Members.Contains(userId)) return;
            g.Admins.Remove(userId);
            if (admin) g.Admins.Add(userId);
            SendToPlayers(g.Members, ToChatGroup(g));
        }

        /// <summary>Removal by an admin (UserRemove) or leaving (UserLeft); the one gone gets both
        /// messages too, and sees themselves missing from the members.</summary>
        private void RemoveMember(Session s, long groupId, long userId, SingleChatType type)
        {
            User u = UserOf(s);
            Group g;
            if (u == null || !Groups.TryGetValue(groupId, out g) || !g.Members.Remove(userId)) return;
            g.Admins.Remove(userId);
            long[] gone = { userId };
            SendToPlayers(g.Members.Concat(gone), ToChatGroup(g));
            string message = type == SingleChatType.UserLeft ? u.Name + " left" : u.Name + " removed " + Users[userId].Name;
            PostChat(g, u, type, message, gone);
        }
    }
}
