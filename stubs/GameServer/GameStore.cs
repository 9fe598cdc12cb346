// Stand-in for the game's server, the data side: it starts with no data and makes each answer
// from what the clients posted before. "login" signs a token in (the uid is made from the token)
// and sets the session; "progress" keeps each level's best score and stars; "scores" ranks the
// players by a level's score or by the levels they have won; "friends" lists the other players;
// "exchange" passes energy gifts between players; "do" adds the posted numbers to the ones kept;
// "crosspromo_do" keeps the cross promotion's loyalty points (no actions are on offer). Any other
// protocol keeps the posted fields for the player and answers with all it keeps.
// "levels" keeps a post's fields only when it carries "levels", and answers a client's
// {"version":n} with the levels kept when their version is newer than n.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;

namespace GameServer
{
    public class GameStore
    {
        /// <summary>
        /// The signed-in players' names by uid.
        /// </summary>
        private readonly Dictionary<string, string> _names = new Dictionary<string, string>();

        /// <summary>
        /// Each player's levels: level number to best score and stars.
        /// </summary>
        private readonly Dictionary<string, SortedDictionary<int, int[]>> _progress = new Dictionary<string, SortedDictionary<int, int[]>>();

        /// <summary>
        /// Each player's energy gifts not yet accepted, by the sender's uid.
        /// </summary>
        private readonly Dictionary<string, List<string>> _inbox = new Dictionary<string, List<string>>();

        /// <summary>
        /// The fields kept for a protocol and a player, keyed "protocol/uid".
        /// </summary>
        private readonly Dictionary<string, JsonObject> _objects = new Dictionary<string, JsonObject>();

        /// <summary>
        /// The answer to a protocol's request; cookie is the session to set, or null.
        /// </summary>
        public JsonObject Answer(string protocol, string uid, string token, JsonObject request, out string cookie)
        {
            cookie = null;
            switch (protocol)
            {
                case "login":
                    return Login(token, out cookie);
                case "progress":
                    return Progress(SignedIn(uid), request);
                case "scores":
                    return Scores(request);
                case "friends":
                    return Friends(SignedIn(uid));
                case "exchange":
                    return Exchange(SignedIn(uid), request);
                case "do":
                    return Keep(protocol, uid, request, true);
                case "crosspromo_do":
                    return CrossPromo(uid, request);
                case "levels":
                    return Levels(uid, request);
                case "validate":
                    // Purchase validation stays in force: the stand-in validates no purchase.
                    throw new RefusedException(1, "Purchase not validated");
                default:
                    return Keep(protocol, uid, request, false);
            }
        }

        private string SignedIn(string uid)
        {
            if (string.IsNullOrEmpty(uid) || !_names.ContainsKey(uid))
            {
                throw new RefusedException(2, "Not signed in");
            }
            return uid;
        }

        /// <summary>
        /// The same token always gives the same uid.
        /// </summary>
        private JsonObject Login(string token, out string cookie)
        {
            if (string.IsNullOrEmpty(token))
            {
                throw new RefusedException(1, "No token");
            }
            byte[] hash = SHA256.HashData(Encoding.UTF8.GetBytes(token));
            string uid = "u" + Convert.ToHexString(hash, 0, 6).ToLowerInvariant();
            if (!_names.ContainsKey(uid))
            {
                _names[uid] = "Player " + (_names.Count + 1);
            }
            cookie = uid;
            return new JsonObject { ["user"] = new JsonObject { ["id"] = uid, ["name"] = _names[uid] } };
        }

        private JsonObject Progress(string uid, JsonObject request)
        {
            SortedDictionary<int, int[]> levels;
            if (!_progress.TryGetValue(uid, out levels))
            {
                levels = _progress[uid] = new SortedDictionary<int, int[]>();
            }
            foreach (JsonNode level in Array(request, "levels"))
            {
                int number = Number(level, "level");
                int[] best;
                if (!levels.TryGetValue(number, out best))
                {
                    best = levels[number] = new int[2];
                }
                best[0] = Math.Max(best[0], Number(level, "score"));
                best[1] = Math.Max(best[1], Number(level, "stars"));
            }

            var answer = new JsonArray();
            foreach (var level in levels)
            {
                answer.Add(new JsonObject { ["level"] = level.Key, ["score"] = level.Value[0], ["stars"] = level.Value[1] });
            }
            return new JsonObject { ["levels"] = answer };
        }

        /// <summary>
        /// {"friends":{"level":n}}: the players' scores on level n. {"friends":{"progress":n}}: the
        /// first n players by the levels they have won. Both as "top": [{"uid","name","points"}].
        /// </summary>
        private JsonObject Scores(JsonObject request)
        {
            var friends = request["friends"] as JsonObject ?? new JsonObject();
            IEnumerable<KeyValuePair<string, int>> points;
            if (friends["level"] != null)
            {
                int level = Number(friends, "level");
                points = _progress.Where(p => p.Value.ContainsKey(level) && p.Value[level][0] > 0)
                    .Select(p => new KeyValuePair<string, int>(p.Key, p.Value[level][0]));
            }
            else
            {
                int count = friends["progress"] != null ? Number(friends, "progress") : int.MaxValue;
                points = _progress.Select(p => new KeyValuePair<string, int>(p.Key, p.Value.Count(l => l.Value[0] > 0)))
                    .OrderByDescending(p => p.Value).Take(count);
            }

            var top = new JsonArray();
            foreach (var player in points.OrderByDescending(p => p.Value))
            {
                top.Add(new JsonObject { ["uid"] = player.Key, ["name"] = _names[player.Key], ["points"] = player.Value });
            }
            return new JsonObject { ["top"] = top };
        }

        /// <summary>
        /// The other players who have won a level, as "friends", and the other signed-in players,
        /// as "invitable": [{"uid","name","url"}].
        /// </summary>
        private JsonObject Friends(string uid)
        {
            var friends = new JsonArray();
            var invitable = new JsonArray();
            foreach (string other in _names.Keys.Where(p => p != uid))
            {
                SortedDictionary<int, int[]> levels;
                bool played = _progress.TryGetValue(other, out levels) && levels.Values.Any(l => l[0] > 0);
                (played ? friends : invitable).Add(new JsonObject { ["uid"] = other, ["name"] = _names[other], ["url"] = string.Empty });
            }
            return new JsonObject { ["friends"] = friends, ["invitable"] = invitable };
        }

        /// <summary>
        /// "send": [{"id"}] gives each a gift from the player; "accept": [{"id"}] takes a gift from
        /// each out of the player's inbox. Answers the inbox as "received": [{"id","name"}].
        /// </summary>
        private JsonObject Exchange(string uid, JsonObject request)
        {
            foreach (JsonNode item in Array(request, "send"))
            {
                string receiver = (string)item["id"];
                if (receiver != null && _names.ContainsKey(receiver))
                {
                    Inbox(receiver).Add(uid);
                }
            }
            foreach (JsonNode item in Array(request, "accept"))
            {
                Inbox(uid).Remove((string)item["id"]);
            }

            var received = new JsonArray();
            foreach (string sender in Inbox(uid))
            {
                received.Add(new JsonObject { ["id"] = sender, ["name"] = _names[sender] });
            }
            return new JsonObject { ["received"] = received };
        }

        /// <summary>
        /// The cross promotion's event of the posted "type": the player's loyalty points, which
        /// "ChangeLoyalty" changes by "loyalty_delta"; no actions are on offer, and completed levels
        /// earn no points.
        /// </summary>
        private JsonObject CrossPromo(string uid, JsonObject request)
        {
            string type = request["type"] != null ? (string)request["type"] : string.Empty;
            JsonObject kept = Kept("crosspromo_do", uid);
            if (type.EndsWith(".ChangeLoyalty"))
            {
                kept["loyalty"] = (double)(Number(kept, "loyalty") + Number(request, "loyalty_delta"));
            }
            if (type.EndsWith(".GetActions"))
            {
                return new JsonObject { ["actions"] = new JsonArray(), ["window_actions"] = new JsonArray() };
            }
            if (type.EndsWith("LevelComplete"))
            {
                return new JsonObject { ["loyalty_delta"] = 0, ["msg"] = string.Empty };
            }
            return new JsonObject { ["loyalty"] = Number(kept, "loyalty") };
        }

        /// <summary>
        /// A post with "levels": [{"number","url"}] and their "version" keeps them as any protocol's
        /// fields. The client's request, {"version":n}, is not kept: it is answered with the levels
        /// kept when their version is newer than n, else with none.
        /// </summary>
        private JsonObject Levels(string uid, JsonObject request)
        {
            if (request["levels"] != null)
            {
                return Keep("levels", uid, request, false);
            }
            JsonObject kept = Kept("levels", uid);
            return Number(kept, "version") > Number(request, "version") ? (JsonObject)kept.DeepClone() : new JsonObject();
        }

        /// <summary>
        /// Keeps the posted fields for the protocol and the player and answers with all it keeps;
        /// with addNumbers a posted number is added to the number kept.
        /// </summary>
        private JsonObject Keep(string protocol, string uid, JsonObject request, bool addNumbers)
        {
            JsonObject kept = Kept(protocol, uid);
            foreach (var field in request)
            {
                JsonValue value = field.Value as JsonValue;
                double added;
                if (addNumbers && value != null && value.TryGetValue(out added))
                {
                    double before = kept[field.Key] is JsonValue old && old.TryGetValue(out before) ? before : 0;
                    kept[field.Key] = before + added;
                }
                else
                {
                    kept[field.Key] = field.Value == null ? null : field.Value.DeepClone();
                }
            }
            return (JsonObject)kept.DeepClone();
        }

        private JsonObject Kept(string protocol, string uid)
        {
            string key = protocol + "/" + uid;
            JsonObject kept;
            if (!_objects.TryGetValue(key, out kept))
            {
                kept = _objects[key] = new JsonObject();
            }
            return kept;
        }

        private List<string> Inbox(string uid)
        {
            List<string> inbox;
            if (!_inbox.TryGetValue(uid, out inbox))
            {
                inbox = _inbox[uid] = new List<string>();
            }
            return inbox;
        }

        private static JsonArray Array(JsonObject request, string name)
        {
            return request[name] as JsonArray ?? new JsonArray();
        }

        private static int Number(JsonNode node, string name)
        {
            return node[name] == null ? 0 : (int)node[name].GetValue<double>();
        }
    }
}
