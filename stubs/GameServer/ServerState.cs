// The game server stand-in's state: one file per player and one of level records, under the state folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace GameServer
{
    /// <summary>A player: the file players/(escaped id).json.</summary>
    public class Player
    {
        public string id, name, platform, registered;
        public int diamonds = ServerLogic.NewPlayerDiamonds, stamina = ServerLogic.NewPlayerStamina, headIcon;
        public string lastSignInDay = "", sharedDay = "";     // days as yyyy-MM-dd
        /// <summary>Level results by map type (LevelMapType as a number).</summary>
        public Dictionary<string, List<LevelResult>> levels = new();
        public List<int> roles = new() { 0 }, trails = new() { 0 }, heads = new() { 0 };
        /// <summary>What happened while the player was offline, pushed at the next login.</summary>
        public int pendingDiamonds;
        public List<JsonObject> notices = new();
    }

    /// <summary>A level result, as the game's LevelData.</summary>
    public class LevelResult
    {
        public int levelID, getStarNum, useTime, getPoint;
        public bool isLock, isPass;
    }

    /// <summary>The best time of a level and who holds it.</summary>
    public class Record
    {
        public int time;
        public string holder;
    }

    public class ServerState
    {
        public static readonly JsonSerializerOptions Options = new() { IncludeFields = true, WriteIndented = true };
        readonly string dir;
        readonly Dictionary<string, Player> players = new();
        /// <summary>records.json: the record of each level by "mapType:levelID".</summary>
        public readonly Dictionary<string, Record> records;

        public ServerState(string dir)
        {
            this.dir = dir;
            Directory.CreateDirectory(Path.Combine(dir, "players"));
            records = Load<Dictionary<string, Record>>(Path.Combine(dir, "records.json")) ?? new();
        }

        public Player Find(string id)
        {
            if (!players.TryGetValue(id, out var p) && (p = Load<Player>(PlayerFile(id))) != null) players[id] = p;
            return p;
        }

        public void Add(Player p) { players[p.id] = p; }
        public void Save(Player p) { Write(PlayerFile(p.id), p); }
        public void SaveRecords() { Write(Path.Combine(dir, "records.json"), records); }

        /// <summary>Where a replay that a player uploads for a level is to be kept (replays/(id)/(mapType)_(levelID).json): the record file as the game sent it, the last one uploaded.</summary>
        public string ReplayFile(string id, int mapType, int levelID)
        {
            return Path.Combine(dir, "replays", Uri.EscapeDataString(id), mapType + "_" + levelID + ".json");
        }

        string PlayerFile(string id) { return Path.Combine(dir, "players", Uri.EscapeDataString(id) + ".json"); }

        static T Load<T>(string file) where T : class
        {
            return File.Exists(file) ? JsonSerializer.Deserialize<T>(File.ReadAllText(file), Options) : null;
        }

        static void Write<T>(string file, T value)
        {
            File.WriteAllText(file, JsonSerializer.Serialize(value, Options));
        }
    }
}
