// Stand-in for the Parse SDK (Parse): the analytics server is kept in memory, a list of saved rows per class name, and queries are answered from it; no network.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Parse
{
    public class ParseObject
    {
        static readonly Dictionary<string, List<Dictionary<string, object>>> server = new Dictionary<string, List<Dictionary<string, object>>>();
        static int nextId;

        readonly Dictionary<string, object> fields = new Dictionary<string, object>();

        // Whether the server can be reached: while not, finds and saves fail as they do with no network.
        public static bool Reachable = true;

        public ParseObject(string className)
        {
            ClassName = className;
        }

        public string ClassName { get; private set; }
        public string ObjectId { get; private set; }

        public object this[string key]
        {
            get
            {
                object value;
                if (!fields.TryGetValue(key, out value))
                {
                    throw new KeyNotFoundException("Key " + key + " not found in " + ClassName);
                }
                return value;
            }
            set { fields[key] = value; }
        }

        public Task SaveAsync()
        {
            if (!Reachable)
            {
                return Task.FromException(new System.IO.IOException("No connection to the server"));
            }
            lock (server)
            {
                List<Dictionary<string, object>> rows;
                if (!server.TryGetValue(ClassName, out rows))
                {
                    rows = new List<Dictionary<string, object>>();
                    server[ClassName] = rows;
                }
                Dictionary<string, object> row = ObjectId == null ? null : rows.FirstOrDefault(r => (string)r["objectId"] == ObjectId);
                if (row == null)
                {
                    // Ids come from one counter shared by all classes, written as ten lowercase
                    // hex digits, so they run in order; the Parse server assigns its own ids
                    // instead.
                    ObjectId = (++nextId).ToString("x10");
                    row = new Dictionary<string, object>();
                    row["objectId"] = ObjectId;
                    rows.Add(row);
                }
                foreach (KeyValuePair<string, object> pair in fields)
                {
                    row[pair.Key] = Copy(pair.Value);
                }
            }
            return Task.CompletedTask;
        }

        public static ParseQuery<ParseObject> GetQuery(string className)
        {
            return new ParseQuery<ParseObject>(className);
        }

        static object Copy(object value)
        {
            System.Collections.IList source = value as System.Collections.IList;
            if (source != null && !(value is Array))
            {
                System.Collections.IList copy = (System.Collections.IList)Activator.CreateInstance(value.GetType());
                foreach (object item in source)
                {
                    copy.Add(item);
                }
                return copy;
            }
            return value;
        }

        internal static List<ParseObject> Fetch(string className, List<KeyValuePair<string, object>> constraints)
        {
            List<ParseObject> results = new List<ParseObject>();
            lock (server)
            {
                List<Dictionary<string, object>> rows;
                if (!server.TryGetValue(className, out rows))
                {
                    return results;
                }
                foreach (Dictionary<string, object> row in rows)
                {
                    bool match = true;
                    foreach (KeyValuePair<string, object> c in constraints)
                    {
                        object value;
                        // Matching uses Equals on the value as it was saved, with its CLR type
                        // kept. An int saved therefore does not match a long or double asked for.
                        // Through the Parse SDK, numbers travel as JSON and are compared by value
                        // on the server.
                        if (!row.TryGetValue(c.Key, out value) || !Equals(value, c.Value))
                        {
                            match = false;
                            break;
                        }
                    }
                    if (!match)
                    {
                        continue;
                    }
                    ParseObject obj = new ParseObject(className);
                    obj.ObjectId = (string)row["objectId"];
                    foreach (KeyValuePair<string, object> pair in row)
                    {
                        if (pair.Key != "objectId")
                        {
                            obj.fields[pair.Key] = Copy(pair.Value);
                        }
                    }
                    results.Add(obj);
                }
            }
            return results;
        }
    }

    public class ParseQuery<T> where T : ParseObject
    {
        readonly string className;
        readonly List<KeyValuePair<string, object>> constraints = new List<KeyValuePair<string, object>>();

        public ParseQuery(string className)
        {
            this.className = className;
        }

        public ParseQuery<T> WhereEqualTo(string key, object value)
        {
            ParseQuery<T> query = new ParseQuery<T>(className);
            query.constraints.AddRange(constraints);
            query.constraints.Add(new KeyValuePair<string, object>(key, value));
            return query;
        }

        public Task<IEnumerable<T>> FindAsync()
        {
            if (!ParseObject.Reachable)
            {
                return Task.FromException<IEnumerable<T>>(new System.IO.IOException("No connection to the server"));
            }
            // Every matching row comes back, in the order the rows were first saved. A Parse
            // server returns at most 100 results for a query unless a limit is set.
            IEnumerable<T> results = Rows(ParseObject.Fetch(className, constraints).Cast<T>().ToList());
            return Task.FromResult(results);
        }

        // As on the game's runtime, an enumerator of no rows (or past the last) reads null instead of throwing.
        static IEnumerable<T> Rows(List<T> rows)
        {
            foreach (T row in rows)
            {
                yield return row;
            }
        }
    }
}
