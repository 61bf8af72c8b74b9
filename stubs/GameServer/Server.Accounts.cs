// Part of the game server's stand-in (a plain stand-in, not a rebuilt server): accounts and session:
// heartbeat, login, registration, Facebook login, multiple login, password
// change, game types, preferences, and the two HTTP paths (forgot password, support).
using System;
using System.Collections.Generic;
using System.Linq;
using Messages;
using Newtonsoft.Json.Linq;
using LoginStatus = Messages.MessageDataConstants.LoginResponseError;

namespace GameServer
{
    public partial class Server
    {
        /// <summary>Sent in the login sequence; read from seed.json "abFeatures".</summary>
        internal ABFeatures Features;
        /// <summary>From seed.json "season"; seasonEndTime there is the time left at start (ms).</summary>
        internal SeasonDetails Season;
        internal DateTime SeasonEndsUtc;
        /// <summary>From seed.json "availableGameTypes".</summary>
        internal AvailableGameTypesResponse GameTypes;

        private readonly List<SupportRequest> supportRequests = new List<SupportRequest>();

        partial void SetupAccounts()
        {
            Features = (Seed["abFeatures"] ?? new JObject()).ToObject<ABFeatures>();
            Season = (Seed["season"] ?? new JObject()).ToObject<SeasonDetails>();
            SeasonEndsUtc = DateTime.UtcNow.AddMilliseconds(Season.seasonEndTime);
            GameTypes = (Seed["availableGameTypes"] ?? new JObject()).ToObject<AvailableGameTypesResponse>();

            On<Heartbeat>((s, m) => Send(s, new Heartbeat { pingId = m.pingId }));
            On<ValidateSession>((s, m) => Send(s, m));
            On<LoginRequest>(OnLoginRequest);
            On<SocialLogin>(OnSocialLogin);
            On<SocialRegistrationConfirmResponse>(OnSocialRegistrationConfirmed);
            On<UpdatePasswordRequest>(OnUpdatePassword);
            On<AvailableGameTypesRequest>((s, m) => Send(s, GameTypes));
            On<UserPreferences>((s, m) => { User u = UserOf(s); if (u != null) u.Notification = m.notification; });

            OnHttp("/admin-module/forgotpassword", ForgotPassword);
            OnHttp("/admin-module/sendSupport", SendSupport);
        }

        /// <summary>The season with the time left now.</summary>
        internal SeasonDetails SeasonNow()
        {
            long left = (long)Math.Max(0, (SeasonEndsUtc - DateTime.UtcNow).TotalMilliseconds);
            return new SeasonDetails { seasonId = Season.seasonId, seasonName = Season.seasonName, seasonEndTime = left };
        }

        private int DefaultAcademy(int wanted)
        {
            if (Academies.ContainsKey(wanted)) return wanted;
            return Academies.ContainsKey(1) ? 1 : Academies.Keys.DefaultIfEmpty().Min();
        }

        private void OnLoginRequest(Session s, LoginRequest m)
        {
            string email = NormEmail(m.email), mobile = NormMobile(m.mobile);
            if (!m.isLogin)
            {
                // Registration: email or mobile, a password; the academy registerInstitutionID or 1.
                if (email == null && mobile == null) { LoginFailed(s, LoginStatus.InvalidInputFormat); return; }
                if ((email != null && FindUser(email) != null) || (mobile != null && FindUser(mobile) != null))
                {
                    LoginFailed(s, LoginStatus.EmailIdAlreadyUsed);
                    return;
                }
                User created = new User
                {
                    Id = NewId(), Email = email, Mobile = mobile, Password = m.password,
                    Name = email != null ? email.Split('@')[0] : mobile,
                    Academies = { new Membership { InstitutionId = DefaultAcademy(m.registerInstitutionID), JoinedDate = Now() } }
                };
                AddUser(created);
                Write("registered p" + created.Id + " " + (email ?? mobile));
                LoginSucceeded(s, created, m.loginInstitutionID, false);
                return;
            }

            // Login: by email (loginChannel 0) or mobile (1); the other field if the chosen one is empty.
            string id = m.loginChannel == 1 ? (mobile ?? email) : (email ?? mobile);
            User u = FindUser(id);
            if (u == null) { LoginFailed(s, LoginStatus.AccountDoesNotExists); return; }
            bool temporary;
            if (u.Password != null && m.password == u.Password) temporary = false;
            else if (u.TemporaryPassword != null && m.password == u.TemporaryPassword) temporary = true;
            else { LoginFailed(s, LoginStatus.InvalidPassword); return; }
            LoginSucceeded(s, u, m.loginInstitutionID, temporary);
        }

        private void OnSocialLogin(Session s, SocialLogin m)
        {
            if (m.fbId == 0) { LoginFailed(s, LoginStatus.InvalidInputFormat); return; }
            User u = Users.Values.FirstOrDefault(x => x.FbId == m.fbId);
            if (u != null) { LoginSucceeded(s, u, m.loginInstitutionID, false); return; }
            // Unknown account: ask the client to confirm a new registration.
            Send(s, new SocialRegistrationConfirm { email = m.email, mobile = m.mobile });
        }

        /// <summary>The confirmation (LoginHandler.OnSocialRegistration sends the SocialLogin back in
        /// loginData): creates the user with that fbId.</summary>
        private void OnSocialRegistrationConfirmed(Session s, SocialRegistrationConfirmResponse r)
        {
            SocialLogin m = r.loginData;
            if (m == null || m.fbId == 0) { LoginFailed(s, LoginStatus.InvalidInputFormat); return; }
            User u = Users.Values.FirstOrDefault(x => x.FbId == m.fbId);
            if (u != null) { LoginSucceeded(s, u, m.loginInstitutionID, false); return; }

            string email = NormEmail(m.email), mobile = NormMobile(m.mobile);
            if ((email != null && FindUser(email) != null) || (mobile != null && FindUser(mobile) != null))
            {
                LoginFailed(s, LoginStatus.EmailIdAlreadyUsed);
                return;
            }
            string name = ((m.firstName ?? "") + " " + (m.lastName ?? "")).Trim();
            User created = new User
            {
                Id = NewId(), FbId = m.fbId, Email = email, Mobile = mobile, ProfilePicType = 0,
                Name = name.Length > 0 ? name : email != null ? email.Split('@')[0] : "Player " + m.fbId,
                Academies = { new Membership { InstitutionId = DefaultAcademy(m.loginInstitutionID), JoinedDate = Now() } }
            };
            AddUser(created);
            Write("registered p" + created.Id + " with fbId " + m.fbId);
            LoginSucceeded(s, created, m.loginInstitutionID, false);
        }

        private void LoginFailed(Session s, LoginStatus status)
        {
            Send(s, new LoginResponse { status = (int)status });
        }

        /// <summary>The success sequence. Order matters: the client takes only global
        /// and login ids while logging in, and the lobby reads ABFeatures and SeasonDetails as it loads.</summary>
        private void LoginSucceeded(Session s, User u, int loginInstitutionId, bool temporary)
        {
            foreach (Session other in Sessions.Where(x => x != s && x.PlayerId == u.Id).ToList())
            {
                Send(other, new MultipleLogin { header = "Multiple Login", message = "You have logged in from another device." });
                other.PlayerId = 0;
                other.SessionId = null;
                other.InstitutionId = 0;
            }

            Membership current = u.Academies.FirstOrDefault(a => a.InstitutionId == loginInstitutionId) ?? u.Academies.FirstOrDefault();
            s.PlayerId = u.Id;
            s.SessionId = Guid.NewGuid().ToString("N");
            s.InstitutionId = current == null ? 0 : current.InstitutionId;

            Send(s, Features);
            Send(s, SeasonNow());
            Send(s, new UserPreferences { notification = u.Notification });
            Send(s, new LoginResponse
            {
                playerId = u.Id, sessionId = s.SessionId, status = (int)LoginStatus.NoError,
                name = u.Name, userType = u.UserType, fbID = u.FbId, isTemporaryPassword = temporary,
                currentInstitution = InstitutionOf(current)
            });
            Send(s, new MyInstitutionsResponse { institutionList = u.Academies.Select(InstitutionOf).Where(i => i != null).ToList() });

            int groupListsBefore = SentCount(s, MessageIDConstants.CHATGROUPLIST);
            foreach (Action<Session, User> hook in AfterLogin.ToList())
            {
                try { hook(s, u); } catch (Exception e) { Write("   after-login hook failed: " + e); }
            }
            // Until an area (chat) sends the groups after login, send the academy's default group here.
            Academy academy;
            Group group;
            if (SentCount(s, MessageIDConstants.CHATGROUPLIST) == groupListsBefore
                && Academies.TryGetValue(s.InstitutionId, out academy) && Groups.TryGetValue(academy.DefaultGroupId, out group))
                Send(s, new ChatGroupList { chatGroupList = new List<ChatGroup> { ToChatGroup(group) } });
        }

        private void OnUpdatePassword(Session s, UpdatePasswordRequest m)
        {
            User u = UserOf(s);
            bool ok = u != null && !string.IsNullOrEmpty(m.newPassword)
                && ((u.Password != null && m.currPassword == u.Password) || (u.TemporaryPassword != null && m.currPassword == u.TemporaryPassword));
            if (ok)
            {
                u.Password = m.newPassword;
                u.TemporaryPassword = null;
            }
            Send(s, new UpdatePasswordResponse { success = ok });
        }

        // ---- HTTP ----

        /// <summary>"email" holds an email or a mobile. Known: a new temporary password, "true".</summary>
        private string ForgotPassword(Dictionary<string, string> args)
        {
            string id;
            args.TryGetValue("email", out id);
            User u = FindUser(id);
            if (u == null) return "false";
            const string chars = "abcdefghjkmnpqrstuvwxyz23456789";
            u.TemporaryPassword = new string(Enumerable.Range(0, 8).Select(_ => chars[System.Random.Shared.Next(chars.Length)]).ToArray());
            Write("temporary password of p" + u.Id + " (" + id + "): " + u.TemporaryPassword);
            return "true";
        }

        private string SendSupport(Dictionary<string, string> args)
        {
            Func<string, string> get = k => { string v; return args.TryGetValue(k, out v) ? v : null; };
            SupportRequest r = new SupportRequest
            {
                PlayerID = get("playerID"), Email = get("email"), Mobile = get("mobile"), Subject = get("subject"), Message = get("message")
            };
            supportRequests.Add(r);
            Write("support request from p" + r.PlayerID + " <" + r.Email + "/" + r.Mobile + ">: " + r.Subject + " / " + r.Message);
            return "true";
        }

        // ---- for the tests ----

        /// <summary>The support requests posted so far.</summary>
        public List<SupportRequest> SupportRequests() { lock (Sync) return supportRequests.ToList(); }

        /// <summary>The temporary password set by forgot-password for this email or mobile (null if none).</summary>
        public string TemporaryPasswordOf(string emailOrMobile)
        {
            lock (Sync) { User u = FindUser(emailOrMobile); return u == null ? null : u.TemporaryPassword; }
        }
    }
}
