// Stand-in for the Bmob cloud server (not Bmob's code): tables kept in one JSON file, seeded on first use from
// seed.json with the game's operator accounts. It checks what the server checks: a taken user name, the user name
// and password of a login, and the session token of an update (each account gets one at sign-up or seeding, and
// every login hands it out); updatedAt is set on every write.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using cn.bmob.exception;
using Newtonsoft.Json;

namespace cn.bmob.api
{
    public static class BmobServer
    {
        /// <summary>The file that holds the tables; the host and the tests point it at a file of theirs.</summary>
        public static string dataFile = Path.Combine(UnityEngine.Application.persistentDataPath, "bmob.json");

        private const string TimeFormat = "yyyy-MM-dd HH:mm:ss";

        private class Store
        {
            public Dictionary<string, List<Dictionary<string, object>>> tables = new Dictionary<string, List<Dictionary<string, object>>>();
            public Dictionary<string, string> files = new Dictionary<string, string>();
        }

        private static Store Load()
        {
            if (File.Exists(dataFile)) return JsonConvert.DeserializeObject<Store>(File.ReadAllText(dataFile));
            var store = JsonConvert.DeserializeObject<Store>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Bmob", "seed.json")));
            foreach (var row in store.tables.Values.SelectMany(t => t)) Stamp(row);
            Save(store);
            return store;
        }

        /// <summary>A new row's id, creation time and session token.</summary>
        private static void Stamp(Dictionary<string, object> row)
        {
            row["objectId"] = NewId();
            row["createdAt"] = row["updatedAt"] = DateTime.Now.ToString(TimeFormat);
            row["sessionToken"] = NewId() + NewId();
        }

        private static void Save(Store store)
        {
            var dir = Path.GetDirectoryName(Path.GetFullPath(dataFile));
            Directory.CreateDirectory(dir);
            File.WriteAllText(dataFile, JsonConvert.SerializeObject(store, Formatting.Indented));
        }

        private static string NewId()
        {
            return Guid.NewGuid().ToString("N").Substring(0, 10);
        }

        private static List<Dictionary<string, object>> Users(Store store)
        {
            List<Dictionary<string, object>> users;
            if (!store.tables.TryGetValue("_User", out users)) store.tables["_User"] = users = new List<Dictionary<string, object>>();
            return users;
        }

        private static string Get(Dictionary<string, object> row, string column)
        {
            object v;
            return row.TryGetValue(column, out v) && v != null ? v.ToString() : null;
        }

        internal static Dictionary<string, object> Signup(Dictionary<string, object> user)
        {
            var store = Load();
            var users = Users(store);
            var name = Get(user, "username");
            if (string.IsNullOrEmpty(name) || string.IsNullOrEmpty(Get(user, "password")))
            {
                throw new BmobException("username and password are required.");
            }
            if (users.Any(u => Get(u, "username") == name))
            {
                throw new BmobException("username '" + name + "' already taken.");
            }
            var row = new Dictionary<string, object>(user);
            Stamp(row);
            users.Add(row);
            Save(store);
            return Public(row);
        }

        internal static Dictionary<string, object> Login(string username, string password)
        {
            var store = Load();
            var row = Users(store).FirstOrDefault(u => Get(u, "username") == username && Get(u, "password") == password);
            if (row == null)
            {
                throw new BmobException("username or password incorrect.");
            }
            return Public(row);
        }

        internal static void UpdateUser(string objectId, string sessionToken, Dictionary<string, object> columns)
        {
            var store = Load();
            var row = Users(store).FirstOrDefault(u => Get(u, "objectId") == objectId);
            if (row == null)
            {
                throw new BmobException("object not found for " + objectId + ".");
            }
            if (string.IsNullOrEmpty(sessionToken) || Get(row, "sessionToken") != sessionToken)
            {
                throw new BmobException("invalid session token.");
            }
            foreach (var c in columns.Where(c => c.Key != "objectId" && c.Key != "createdAt" && c.Key != "updatedAt"))
            {
                row[c.Key] = c.Value;
            }
            row["updatedAt"] = DateTime.Now.ToString(TimeFormat);
            Save(store);
        }

        internal static List<Dictionary<string, object>> Find(string table, Dictionary<string, object> where)
        {
            var store = Load();
            List<Dictionary<string, object>> rows;
            if (!store.tables.TryGetValue(table, out rows)) return new List<Dictionary<string, object>>();
            // Each condition is plain equality on the string form of both values, so a where value
            // that Bmob reads as an operator such as $gt matches no row in this stub.
            return rows.Where(r => where.All(w => Get(r, w.Key) == Convert.ToString(w.Value)))
                .Select(r => Public(r).Where(c => c.Key != "sessionToken").ToDictionary(c => c.Key, c => c.Value)).ToList();
        }

        internal static void Upload(string name, byte[] content)
        {
            var store = Load();
            var key = NewId() + "/" + name;
            store.files[key] = Convert.ToBase64String(content);
            Save(store);
        }

        /// <summary>A row as the server sends it: without the password.</summary>
        private static Dictionary<string, object> Public(Dictionary<string, object> row)
        {
            return row.Where(c => c.Key != "password").ToDictionary(c => c.Key, c => c.Value);
        }
    }
}
