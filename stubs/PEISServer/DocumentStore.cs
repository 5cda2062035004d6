// Stand-in for the PEIS database: a JSON document store, one collection of records per record type,
// kept in one data file; a new data file starts from the seed file. A record's identity is its Id, else
// the key fields that routes.json names for its type, else its first key field (…Number, …Code, …No, …Id);
// identities compare as numbers where both values are numbers.
// A new record gets an Id, and a number in its key field when routes.json names one key field that it leaves empty.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace PEISServer
{
    public class DocumentStore
    {
        private readonly string _file;
        private readonly JsonObject _collections;
        private static JsonObject _keys = new JsonObject();

        public DocumentStore(string file, string seedFile, JsonObject keys)
        {
            _file = file;
            _keys = keys ?? new JsonObject();
            var source = File.Exists(file) ? file : seedFile;
            _collections = File.Exists(source) ? JsonNode.Parse(File.ReadAllText(source)).AsObject() : new JsonObject();
        }

        public object Sync { get; } = new object();

        public JsonArray Collection(string name)
        {
            if (_collections[name] is not JsonArray records)
            {
                records = new JsonArray();
                _collections[name] = records;
            }
            return records;
        }

        public void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(_file)));
            File.WriteAllText(_file, _collections.ToJsonString());
        }

        /// <summary>Inserts a record, or replaces the stored one with the same identity; returns the stored record.</summary>
        public JsonObject Upsert(string collection, JsonObject record)
        {
            var records = Collection(collection);
            var existing = records.OfType<JsonObject>().FirstOrDefault(r => SameIdentity(r, record, collection));
            var idName = record.Select(p => p.Key).FirstOrDefault(k => k.Equals("Id", StringComparison.OrdinalIgnoreCase)) ?? "Id";
            if (existing != null && IsEmpty(record[idName]))
            {
                record[idName] = existing[idName]?.DeepClone();
            }
            if (IsEmpty(record[idName]))
            {
                record[idName] = NewValue(records, idName, record[idName]);
            }
            if (existing == null && _keys[collection] is JsonArray keys && keys.Count == 1 && IsEmpty(Find(record, (string)keys[0])) && !((string)keys[0]).Contains('.'))
            {
                var keyName = record.Select(p => p.Key).FirstOrDefault(k => k.Equals((string)keys[0], StringComparison.OrdinalIgnoreCase)) ?? (string)keys[0];
                record[keyName] = NewValue(records, keyName, record[keyName]);
            }
            if (existing != null)
            {
                records[records.IndexOf(existing)] = record;
            }
            else
            {
                records.Add(record);
            }
            return record;
        }

        /// <summary>The next number of the field among the records when the field holds a number, else a new Guid.</summary>
        private static JsonNode NewValue(JsonArray records, string name, JsonNode current)
        {
            return current is JsonValue value && value.TryGetValue(out decimal _)
                ? JsonValue.Create(records.OfType<JsonObject>().Select(r => Number(r[name])).DefaultIfEmpty(0).Max() + 1)
                : JsonValue.Create(Guid.NewGuid().ToString("N"));
        }

        public static JsonNode Id(JsonObject record)
        {
            return record.FirstOrDefault(p => p.Key.Equals("Id", StringComparison.OrdinalIgnoreCase)).Value;
        }

        public static List<(string Path, JsonNode Value)> Identity(JsonObject record, string collection)
        {
            var id = record.FirstOrDefault(p => p.Key.Equals("Id", StringComparison.OrdinalIgnoreCase));
            if (!IsEmpty(id.Value))
            {
                return new List<(string, JsonNode)> { (id.Key, id.Value) };
            }
            if (_keys[collection] is JsonArray keys)
            {
                var values = keys.Select(k => ((string)k, Find(record, (string)k))).ToList();
                return values.Any(v => !IsEmpty(v.Item2)) ? values : new List<(string, JsonNode)>();
            }
            var first = record.FirstOrDefault(p => p.Value is JsonValue && !IsEmpty(p.Value)
                && (p.Key.EndsWith("Number") || p.Key.EndsWith("Code") || p.Key.EndsWith("No") || p.Key.EndsWith("Id")));
            return first.Key == null ? new List<(string, JsonNode)>() : new List<(string, JsonNode)> { (first.Key, first.Value) };
        }

        public static bool SameIdentity(JsonObject stored, JsonObject record, string collection)
        {
            var identity = Identity(record, collection);
            return identity.Count > 0 && identity.All(k => SameValue(Find(stored, k.Path), k.Value));
        }

        /// <summary>Whether two values are equal: as numbers where both are numbers (1 and 1.0), else as text in any case; two empty values are equal.</summary>
        public static bool SameValue(JsonNode stored, JsonNode value)
        {
            if (IsEmpty(stored) || IsEmpty(value))
            {
                return IsEmpty(stored) && IsEmpty(value);
            }
            return stored.GetValueKind() == JsonValueKind.Number && value.GetValueKind() == JsonValueKind.Number
                ? stored.GetValue<decimal>() == value.GetValue<decimal>()
                : string.Equals(Text(stored), Text(value), StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>A field by name (any case), or a nested one by "Outer.Inner".</summary>
        public static JsonNode Find(JsonObject record, string path)
        {
            JsonNode node = record;
            foreach (var part in path.Split('.'))
            {
                node = (node as JsonObject)?.FirstOrDefault(p => p.Key.Equals(part, StringComparison.OrdinalIgnoreCase)).Value;
            }
            return node;
        }

        /// <summary>Sets a field by name (any case), or a nested one by "Outer.Inner".</summary>
        public static void Set(JsonObject record, string path, JsonNode value)
        {
            var dot = path.LastIndexOf('.');
            if ((dot < 0 ? record : Find(record, path[..dot])) is JsonObject parent)
            {
                var name = path[(dot + 1)..];
                parent[parent.Select(p => p.Key).FirstOrDefault(k => k.Equals(name, StringComparison.OrdinalIgnoreCase)) ?? name] = value;
            }
        }

        public static bool IsEmpty(JsonNode node)
        {
            var text = Text(node);
            // a zero number is empty however it is written: 0, or 0.0 for a decimal Id
            return string.IsNullOrWhiteSpace(text) || text == "0" || node is JsonValue value && value.TryGetValue(out decimal number) && number == 0;
        }

        public static string Text(JsonNode node)
        {
            return node is JsonValue value ? (value.TryGetValue(out string s) ? s : value.ToJsonString()) : null;
        }

        public static decimal Number(JsonNode node)
        {
            return decimal.TryParse(Text(node), out var number) ? number : 0;
        }
    }
}
