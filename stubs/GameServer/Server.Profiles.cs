// Part of the game server's stand-in (a plain stand-in, not a rebuilt server): profiles, members,
// leaderboard and season end. User preferences are kept by the accounts part; support is
// its HTTP path.
//
// Statistics come from the user's finished wars (the boards of Server.Wars.cs); the ratings are the
// ones seed.json "profiles" gives a user ("allTimeRatingList", "currentSeasonRatingList", one per
// abFeatures.gameFormatList entry), zero when it gives none.
using System;
using System.Collections.Generic;
using System.Linq;
using Messages;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ProfileStatus = Messages.MessageDataConstants.UpdateProfileResponse;

namespace GameServer
{
    /// <summary>The profile fields of an account (seed keys of the same names).</summary>
    public partial class User
    {
        /// <summary>"yyyy-MM-dd 00:00:00.0", as the client sends it.</summary>
        public string Dob { get; set; }
        public string Place { get; set; }
        public string Country { get; set; }
        public string Description { get; set; }
        public string ParentName { get; set; }
        public string Language { get; set; }
        public string Gender { get; set; }
        public int FideRating { get; set; }
        public string PackageName { get; set; } = "Free";
        public List<int> AllTimeRatingList { get; set; }
        public List<int> CurrentSeasonRatingList { get; set; }
    }

    public partial class Server
    {
        partial void SetupProfiles()
        {
            // seed.json "profiles": the profile fields and ratings of seeded users, by playerId.
            foreach (JToken p in Seed["profiles"] ?? new JArray())
            {
                User u;
                if (Users.TryGetValue((long)p["playerId"], out u)) JsonConvert.PopulateObject(p.ToString(), u);
            }
            On<ProfileInfoRequest>(OnProfileInfo);
            On<UpdateProfile>(OnUpdateProfile);
            On<PlayerListRequest>(OnPlayerList);
            On<GetSinglePlayerProfile>((s, m) => { User u = GetUser(m.selectedPlayerId); if (u != null) Send(s, ToSinglePlayerProfile(u)); });
            On<FetchUserDetailsRequest>((s, m) =>
            {
                User u = FindUser(string.IsNullOrEmpty(m.email) ? m.mobile : m.email);
                Send(s, new FetchUserResponse { playerProfile = u == null ? null : ToSinglePlayerProfile(u) });
            });
            On<CreateUserRequest>(OnCreateUser);
            On<DeleteUserRequest>(OnDeleteUser);
            On<LeaderboardRequest>((s, m) => Send(s, new LeaderboardResponse
            {
                selectedPlayerId = m.selectedPlayerId, institutionId = m.institutionId, playerList = LobbyPlayers(m.institutionId)
            }));
            On<SeasonEndRequest>((s, m) => Send(s, new SeasonEndResponse { seasonId = m.seasonId, playerList = LobbyPlayers(s.InstitutionId) }));
        }

        private List<int> Ratings(List<int> ratings)
        {
            int formats = Features.gameFormatList == null ? 0 : Features.gameFormatList.Count;
            return Enumerable.Range(0, formats).Select(i => ratings != null && i < ratings.Count ? ratings[i] : 0).ToList();
        }

        private MyProfile ToMyProfile(User u)
        {
            return new MyProfile
            {
                playerId = u.Id, name = u.Name, email = u.Email, mobile = u.Mobile, dob = u.Dob, place = u.Place, country = u.Country,
                description = u.Description, parentName = u.ParentName, language = u.Language, gender = u.Gender,
                fideRating = u.FideRating, fbID = u.FbId, profileImageType = u.ProfilePicType
            };
        }

        private SinglePlayerProfile ToSinglePlayerProfile(User u)
        {
            return new SinglePlayerProfile
            {
                fbID = u.FbId, userType = u.UserType, profile = ToMyProfile(u), storePackage = new MyStorePackage { packageName = u.PackageName },
                institutions = u.Academies.Select(a => a.InstitutionId).ToList()
            };
        }

        private void OnProfileInfo(Session s, ProfileInfoRequest m)
        {
            User u = GetUser(m.selectedPlayerId);
            if (u == null) return;
            List<int> allTime = Ratings(u.AllTimeRatingList), season = Ratings(u.CurrentSeasonRatingList);
            Send(s, new ProfileInfoResponse
            {
                selectedPlayerId = u.Id, myProfile = ToMyProfile(u), allTimeRatingList = allTime, currentSeasonRatingList = season,
                academyStatistics = allTime.Select((rating, i) => new GameFormatStatistics
                {
                    currentRating = season[i], highestRating = rating, winRatio = WinRatio(u, i + 1)
                }).ToList()
            });
        }

        /// <summary>Won (w), lost (l) and drawn (d) as white (w) and black (b) on the user's finished boards
        /// of a game format: gameFormatList index + 1, the template's gameSubVariation.</summary>
        private WinRatioStatistics WinRatio(User u, int gameFormat)
        {
            WinRatioStatistics r = new WinRatioStatistics { gameFormat = gameFormat };
            foreach (Board b in Boards.Values.Where(x => x.Finished && x.Template.gameSubVariation == gameFormat && x.IsPlayer(u.Id)))
            {
                bool white = b.WhitePlayers.Contains(u.Id);
                if (b.WinState == (int)MessageDataConstants.GameResults.Draw) { if (white) r.dw++; else r.db++; }
                else if (b.WinnerTeamId == b.TeamOf(u.Id)) { if (white) r.ww++; else r.wb++; }
                else if (white) r.lw++;
                else r.lb++;
            }
            return r;
        }

        /// <summary>The user's own profile, or a member's edited by a coach (profile.playerId).</summary>
        private void OnUpdateProfile(Session s, UpdateProfile m)
        {
            MyProfile p = m.profile;
            User u = p == null ? null : GetUser(p.playerId);
            if (u == null) return;
            User byEmail = FindUser(p.email), byMobile = FindUser(p.mobile);
            ProfileStatus status = ProfileStatus.Success;
            if (byEmail != null && byEmail != u) status = ProfileStatus.EmailExists;
            else if (byMobile != null && byMobile != u) status = ProfileStatus.MobileNumberExists;
            else if (!PastDate(p.dob)) status = ProfileStatus.InvalidDOB;
            if (status == ProfileStatus.Success) SetProfile(u, p);
            Send(s, new UpdateProfileResponse { status = (int)status });
        }

        private static void SetProfile(User u, MyProfile p)
        {
            u.Name = p.name;
            u.Email = string.IsNullOrEmpty(p.email) ? null : p.email;
            u.Mobile = string.IsNullOrEmpty(p.mobile) ? null : p.mobile;
            u.Dob = p.dob;
            u.Place = p.place;
            u.Country = p.country;
            u.Description = p.description;
            u.ParentName = p.parentName;
            u.Language = p.language;
            u.Gender = p.gender;
            u.FideRating = p.fideRating;
            u.ProfilePicType = p.profileImageType;
        }

        /// <summary>"yyyy-M-d …" not after today.</summary>
        private static bool PastDate(string dob)
        {
            string[] parts = (dob ?? "").Split(' ')[0].Split('-');
            int year, month, day;
            if (parts.Length != 3 || !int.TryParse(parts[0], out year) || !int.TryParse(parts[1], out month) || !int.TryParse(parts[2], out day)
                || month < 1 || month > 12 || day < 1 || year < 1 || day > DateTime.DaysInMonth(year, month))
                return false;
            return new DateTime(year, month, day) <= DateTime.Today;
        }

        private List<User> MembersOf(int institutionId)
        {
            return Users.Values.Where(u => u.Academies.Any(a => a.InstitutionId == institutionId)).OrderBy(u => u.Id).ToList();
        }

        private void OnPlayerList(Session s, PlayerListRequest m)
        {
            Send(s, new PlayerListResponse
            {
                institutionId = m.institutionId,
                playerList = MembersOf(m.institutionId).Select(u => new BasicPlayerProfile
                {
                    playerId = u.Id, userType = u.UserType, name = u.Name, email = u.Email, mobile = u.Mobile, packageName = u.PackageName
                }).ToList()
            });
        }

        /// <summary>Adds a known user (by id, email or mobile) or a new one to the coach's academy, with
        /// the profile as the coach filled it in.</summary>
        private void OnCreateUser(Session s, CreateUserRequest m)
        {
            MyProfile p = m.playerProfile == null ? null : m.playerProfile.profile;
            if (p == null) return;
            User u = GetUser(p.playerId) ?? FindUser(p.email) ?? FindUser(p.mobile);
            if (u == null)
            {
                u = new User { Id = NewId() };
                Write("created p" + u.Id + " " + (p.email ?? p.mobile) + " (no password: forgot-password gives one)");
            }
            SetProfile(u, p);
            u.UserType = m.playerProfile.userType;
            if (!u.Academies.Any(a => a.InstitutionId == s.InstitutionId))
                u.Academies.Add(new Membership { InstitutionId = s.InstitutionId, JoinedDate = Now() });
            AddUser(u);
            Send(s, new CreateUserResponse { playerProfile = ToSinglePlayerProfile(u) });
        }

        /// <summary>Removes the user from the coach's academy and its default group.</summary>
        private void OnDeleteUser(Session s, DeleteUserRequest m)
        {
            User u = GetUser(m.userId);
            bool member = u != null && u.Academies.RemoveAll(a => a.InstitutionId == s.InstitutionId) > 0;
            Academy a;
            Group g;
            if (member && Academies.TryGetValue(s.InstitutionId, out a) && Groups.TryGetValue(a.DefaultGroupId, out g))
            {
                g.Members.Remove(u.Id);
                g.Admins.Remove(u.Id);
            }
            Send(s, new DeleteUserResponse { userId = m.userId, success = member });
        }

        private List<LobbyPlayer> LobbyPlayers(int institutionId)
        {
            return MembersOf(institutionId).Select(u =>
            {
                LobbyPlayer player = ToPlayer<LobbyPlayer>(u);
                player.allTimeRatingList = Ratings(u.AllTimeRatingList);
                player.currentSeasonRatingList = Ratings(u.CurrentSeasonRatingList);
                return player;
            }).ToList();
        }

        // ---- for the tests ----

        /// <summary>Ends the season now: the next one (id + 1) starts, as long as the seed's.</summary>
        public void StartNextSeason()
        {
            lock (Sync)
            {
                Season = new SeasonDetails { seasonId = Season.seasonId + 1, seasonName = "Season " + (Season.seasonId + 1), seasonEndTime = Season.seasonEndTime };
                SeasonEndsUtc = DateTime.UtcNow.AddMilliseconds(Season.seasonEndTime);
            }
        }
    }
}
