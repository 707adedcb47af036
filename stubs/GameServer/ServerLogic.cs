// The game server stand-in's answers: every message code that the game sends (table in README).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace GameServer
{
    /// <summary>
    /// Answers each message from the state of its player. A reply has the code of its request,
    /// "result" (0 done, 1 refused, with "error") and the player's "diamond" and "stamina".
    /// Diamonds change only here, through the messages that spend or award them.
    /// </summary>
    public class ServerLogic
    {
        public const int NewPlayerDiamonds = 100, NewPlayerStamina = 10;
        public const int SignInDiamonds = 10, ShareDiamonds = 5, AdDiamonds = 5, RecordDiamonds = 5;

        const int Login = 0x01, Logout = 0x02, PlayerInfo = 0x03, Heartbeat = 0x04,
            LevelData = 0x10, UploadLevelData = 0x11, TopOwner = 0x12, UnlockLevel = 0x13,
            Roles = 0x20, Trails = 0x21, HeadIcons = 0x22, UseHeadIcon = 0x23, SignIn = 0x27,
            Share = 0x30, BuyStamina = 0x31, Resurgence = 0x32, LevelSettlement = 0x33, AdFinished = 0x34, StaminaChange = 0x35,
            UploadRecord = 0x36, LoadRecord = 0x37, EndlessSettlement = 0x38, Purchase = 0x39,
            DiamondRewards = 0x40, RankingChange = 0x41, Award = 0x50;

        readonly ServerState state;
        readonly Dictionary<string, Session> online = new();
        readonly string logFile;
        /// <summary>The clock that says which day it is.</summary>
        public Func<DateTime> Now = () => DateTime.Now;

        public ServerLogic(string stateDir)
        {
            state = new ServerState(stateDir);
            logFile = Path.Combine(stateDir, "server.log");
        }

        string Today { get { return Now().ToString("yyyy-MM-dd"); } }

        /// <summary>A line of server.log in the state folder.</summary>
        public void Log(string line) { File.AppendAllText(logFile, Now().ToString("HH:mm:ss.fff ") + line + "\n"); }

        public void Closed(Session s)
        {
            if (s.PlayerId != null && online.TryGetValue(s.PlayerId, out var o) && o == s) online.Remove(s.PlayerId);
            Log((s.PlayerId ?? "-") + " closed");
        }

        public void Handle(Session s, JsonObject msg)
        {
            int code = Int(msg["MC"]);
            var reply = new JsonObject { ["MC"] = code };
            string error = null;
            Player p = null;
            if (code == Login) p = LogIn(s, msg, reply, ref error);
            else if (code == Award) error = GiveAward(msg);
            else if (code == Heartbeat) { }
            else if (s.PlayerId == null) error = "not logged in";
            else error = Answer(s, p = state.Find(s.PlayerId), code, msg, reply);
            reply["result"] = error == null ? 0 : 1;
            if (error != null) reply["error"] = error;
            if (p != null)
            {
                reply["diamond"] = p.diamonds;
                reply["stamina"] = p.stamina;
                state.Save(p);
            }
            Log((p?.id ?? s.PlayerId ?? "-") + " 0x" + code.ToString("x2") + " " + (error ?? "ok"));
            s.Send(reply);
            if (code == Login && error == null) DeliverPending(p, s);
        }

        string Answer(Session s, Player p, int code, JsonObject msg, JsonObject reply)
        {
            int mapType = Int(msg["mapType"]), cost = Int(msg["cost"]);
            switch (code)
            {
                case Logout:
                    if (online.TryGetValue(p.id, out var o) && o == s) online.Remove(p.id);
                    s.PlayerId = null;
                    return null;
                case PlayerInfo:
                    Profile(p, reply);
                    return null;
                case LevelData:
                    reply["mapType"] = mapType;
                    reply["levels"] = JsonSerializer.SerializeToNode(Levels(p, mapType), ServerState.Options);
                    return null;
                case UploadLevelData:
                    foreach (JsonNode item in msg["levels"] as JsonArray ?? new JsonArray()) Merge(p, mapType, Result(item));
                    return null;
                case TopOwner:
                    reply["levelID"] = Int(msg["levelID"]);
                    if (state.records.TryGetValue(mapType + ":" + Int(msg["levelID"]), out var r) && state.Find(r.holder) is Player h)
                        reply["holder"] = new JsonObject { ["id"] = h.id, ["nickName"] = h.name, ["headIcon"] = h.headIcon.ToString(), ["timeCost"] = r.time };
                    return null;
                case UnlockLevel:
                    {
                        int levelID = Int(msg["levelID"]);
                        if (Levels(p, mapType).Any(l => l.levelID == levelID && !l.isLock)) return "already unlocked";
                        if (cost < 0 || levelID < 0) return "bad request";
                        if (p.diamonds < cost) return "not enough diamonds";
                        p.diamonds -= cost;
                        Merge(p, mapType, new LevelResult { levelID = levelID });
                        return null;
                    }
                case Roles: return Parts(p.roles, msg, reply);
                case Trails: return Parts(p.trails, msg, reply);
                case HeadIcons: return Parts(p.heads, msg, reply);
                case UseHeadIcon:
                    if (!p.heads.Contains(Int(msg["id"]))) return "head icon locked";
                    p.headIcon = Int(msg["id"]);
                    return null;
                case SignIn:
                    if (p.lastSignInDay == Today) return "already signed in today";
                    p.lastSignInDay = Today;
                    return Give(p, SignInDiamonds, reply);
                case Share:
                    if (p.sharedDay == Today) return "already shared today";
                    p.sharedDay = Today;
                    return Give(p, ShareDiamonds, reply);
                case AdFinished:
                    return Give(p, AdDiamonds, reply);
                case BuyStamina:
                    {
                        int goods = Int(msg["goods"]);
                        if (goods <= 0 || cost <= 0) return "bad request";
                        if (p.diamonds < cost) return "not enough diamonds";
                        p.diamonds -= cost;
                        p.stamina += goods;
                        return null;
                    }
                case Resurgence:
                    if (cost <= 0) return "bad request";
                    if (p.diamonds < cost) return "not enough diamonds";
                    p.diamonds -= cost;
                    return null;
                case StaminaChange:
                    {
                        int stamina = Int(msg["stamina"]);
                        if (stamina < 0) return "bad request";
                        p.stamina = stamina;
                        return null;
                    }
                case UploadRecord:
                    {
                        string file = state.ReplayFile(p.id, mapType, Int(msg["levelID"]));
                        if (!IsObject(Str(msg["record"]))) return "bad record";
                        Directory.CreateDirectory(Path.GetDirectoryName(file));
                        File.WriteAllText(file, Str(msg["record"]));
                        return null;
                    }
                case LoadRecord:
                    {
                        string file = state.ReplayFile(Str(msg["ID"]), mapType, Int(msg["levelID"]));
                        if (!File.Exists(file)) return "no record";
                        reply["record"] = File.ReadAllText(file);
                        return null;
                    }
                case LevelSettlement:
                    reply["award"] = Settle(p, mapType, Result(msg["level"]));
                    return null;
                case EndlessSettlement:
                    {
                        int found = Int(msg["diamonds"]);
                        if (found < 0) return "bad request";
                        return Give(p, found, reply);
                    }
                case Purchase:
                    return "receipt not checked";     // a stand-in cannot check a receipt: no purchase passes
                default:
                    return "unknown message";
            }
        }

        Player LogIn(Session s, JsonObject msg, JsonObject reply, ref string error)
        {
            string id = Str(msg["ID"]), nickName = Str(msg["nickName"]);
            if (id.Length == 0) { error = "no ID"; return null; }
            Player p = state.Find(id);
            bool isNew = p == null;
            if (isNew) state.Add(p = new Player { id = id, name = "Guest" + id.Substring(Math.Max(0, id.Length - 4)), registered = Today });
            if (nickName.Length > 0) p.name = nickName;
            p.platform = Str(msg["platform"]);
            if (online.TryGetValue(id, out var old) && old != s) old.PlayerId = null;     // the newest connection has the player
            online[id] = s;
            s.PlayerId = id;
            Profile(p, reply);
            reply["isRegister"] = isNew;
            reply["registerDate"] = p.registered;
            reply["signIn"] = p.lastSignInDay != Today;
            reply["signInDiamond"] = SignInDiamonds;
            return p;
        }

        void Profile(Player p, JsonObject reply)
        {
            reply["ID"] = p.id;
            reply["nickName"] = p.name;
            reply["platform"] = p.platform;
            reply["isShared"] = p.sharedDay == Today;
            reply["headIcon"] = p.headIcon;
        }

        static string Give(Player p, int award, JsonObject reply)
        {
            p.diamonds += award;
            reply["award"] = award;
            return null;
        }

        /// <summary>Keeps the result; a pass faster than the level's record takes it: diamonds for taking it, a notice to the one who lost it.</summary>
        int Settle(Player p, int mapType, LevelResult result)
        {
            Merge(p, mapType, result);
            string key = mapType + ":" + result.levelID;
            if (!result.isPass || result.levelID < 0 || (state.records.TryGetValue(key, out var record) && record.time <= result.useTime)) return 0;
            state.records[key] = new Record { time = result.useTime, holder = p.id };
            state.SaveRecords();
            if (record != null && record.holder == p.id) return 0;
            p.diamonds += RecordDiamonds;
            if (record != null && state.Find(record.holder) is Player loser)
                Notify(loser, new JsonObject
                {
                    ["MC"] = RankingChange, ["noticeType"] = 1, ["ID"] = p.id, ["playerNickName"] = p.name, ["isBeatMe"] = true,
                    ["rank"] = 1, ["Score"] = 0, ["missionType"] = mapType, ["missionID"] = result.levelID, ["time"] = result.useTime,
                });
            return RecordDiamonds;
        }

        /// <summary>The operators' award (message 0x50, not sent by the game): diamonds pushed to the player now, or at the next login.</summary>
        string GiveAward(JsonObject msg)
        {
            Player p = state.Find(Str(msg["ID"]));
            int award = Int(msg["award"]);
            if (p == null) return "no such player";
            if (award <= 0) return "bad request";
            p.pendingDiamonds += award;
            if (online.TryGetValue(p.id, out var s)) DeliverPending(p, s);
            state.Save(p);
            return null;
        }

        void Notify(Player p, JsonObject notice)
        {
            if (online.TryGetValue(p.id, out var s)) s.Send(notice);
            else p.notices.Add(notice);
            state.Save(p);
        }

        void DeliverPending(Player p, Session s)
        {
            if (p.pendingDiamonds > 0)
            {
                p.diamonds += p.pendingDiamonds;
                s.Send(new JsonObject { ["MC"] = DiamondRewards, ["award"] = p.pendingDiamonds, ["diamond"] = p.diamonds });
                p.pendingDiamonds = 0;
            }
            foreach (JsonObject notice in p.notices) s.Send(notice);
            p.notices.Clear();
            state.Save(p);
        }

        static string Parts(List<int> unlocked, JsonObject msg, JsonObject reply)
        {
            foreach (JsonNode id in msg["ids"] as JsonArray ?? new JsonArray())
                if (Int(id) >= 0 && !unlocked.Contains(Int(id))) unlocked.Add(Int(id));
            unlocked.Sort();
            reply["ids"] = new JsonArray(unlocked.Select(i => (JsonNode)i).ToArray());
            return null;
        }

        static List<LevelResult> Levels(Player p, int mapType)
        {
            if (!p.levels.TryGetValue(mapType.ToString(), out var list)) p.levels[mapType.ToString()] = list = new List<LevelResult>();
            return list;
        }

        /// <summary>Keeps the better of two results of a level, as the game does: unlocked, passed, then faster.</summary>
        static void Merge(Player p, int mapType, LevelResult r)
        {
            if (r.levelID < 0) return;
            List<LevelResult> list = Levels(p, mapType);
            int i = list.FindIndex(l => l.levelID == r.levelID);
            if (i < 0) list.Add(r);
            else if ((list[i].isLock && !r.isLock) || (!list[i].isPass && r.isPass) || (list[i].isPass && r.isPass && list[i].useTime > r.useTime)) list[i] = r;
            list.Sort((a, b) => a.levelID.CompareTo(b.levelID));
        }

        static LevelResult Result(JsonNode node)
        {
            if (node is not JsonObject n) return new LevelResult { levelID = -1 };
            return new LevelResult
            {
                levelID = Int(n["levelID"]), isLock = Bool(n["isLock"]), isPass = Bool(n["isPass"]),
                getStarNum = Int(n["getStarNum"]), useTime = Int(n["useTime"]), getPoint = Int(n["getPoint"]),
            };
        }

        static bool IsObject(string json)
        {
            try { return JsonNode.Parse(json) is JsonObject; } catch (JsonException) { return false; }
        }

        static int Int(JsonNode n) { return n is JsonValue v && v.TryGetValue(out double d) ? (int)d : 0; }
        static bool Bool(JsonNode n) { return n is JsonValue v && v.TryGetValue(out bool b) && b; }
        static string Str(JsonNode n) { return n is JsonValue v && v.TryGetValue(out string t) ? t : ""; }
    }
}
