// Stand-in for the PEIS web API. Every route that a client service calls is listed in routes.json
// ({prefix}api/{service}/{method}: verb, query parameters or body, the record type, the answer's kind);
// each answer is computed from the document store and the request:
// - query: the records whose fields equal the request's fields (names ending in "Name" match by part,
//   start…/end… bound the records' dates, display texts "…Txt" that the DTOs compute are no condition);
//   "from" reads another record type, "pick" answers a nested record (a list of them: their fields, the first one's where
//   two have one), "fields" adds answer fields taken from other fields or from a linked record, "distinct" keeps one record
//   per value of a field, "last" answers the last stored first;
// - write: the body's records are upserted (new records get an Id), "set" sets fields of the body's records, without a
//   body of the matching records ("add" adds to number fields), "replace" first removes the stored records whose field
//   has an item's value (a saved set replaces the stored one); - delete: the matching records are removed (a body's
//   records by their identity; a request that selects nothing removes none), "with" also the records of the types it
//   names that have a removed record's PE code;
// - "by" selects the records by the request fields it names, under the records' field names ({"workUnit":"UnitNumber"}),
//   "where" adds fixed fields that the records must hold (a list: those of one of its records); "each" answers for each
//   record of a list body the stored record whose field equals the item's; a delete with "codes" takes a body of codes of that field;
// - "exact": a request field equals the record's exactly, and an empty one finds none; "none": the answer when none is found;
// - code: a new physical-examination code, today's date and the number after the day's highest;
// - register: a registration save, which also keeps the person's archive, the summaries, the details, the hazard factors
//   and the 复查 (MedicalRegisterExtendDTO) where the other routes read them, and its chosen items as a list; order: an
//   order's charge lines kept as charges of its registration; status: a registration's status from its summaries;
//   prices: combination prices from the HIS prices.
// - statistics: figures computed from the stored registrations, summaries, details and charges (Statistics.cs).
// - "ignore" names request fields that select no records (the client filters by them itself).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace PEISServer
{
    public static class PeisServer
    {
        public static WebApplication Build(string[] args)
        {
            var builder = WebApplication.CreateBuilder(new WebApplicationOptions { Args = args, ContentRootPath = AppContext.BaseDirectory });
            var app = builder.Build();
            var routes = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "routes.json"))).AsObject();
            var dataFile = Path.Combine(Path.GetFullPath(builder.Configuration["DataFolder"] ?? "data", Directory.GetCurrentDirectory()), "store.json");
            var store = new DocumentStore(dataFile, Path.Combine(AppContext.BaseDirectory, "seed.json"), routes["keys"] as JsonObject);
            app.MapMethods("/{**path}", new[] { "GET", "POST" }, context => Handle(context, routes, store));
            return app;
        }

        private static async Task Handle(HttpContext context, JsonObject routes, DocumentStore store)
        {
            var path = context.Request.Path.Value.Trim('/');
            if (routes[path] is not JsonObject route || (string)route["verb"] != context.Request.Method)
            {
                context.Response.StatusCode = StatusCodes.Status404NotFound;
                return;
            }
            var fields = new JsonObject();
            foreach (var pair in context.Request.Query)
            {
                fields[pair.Key] = pair.Value.ToString();
            }
            JsonNode body = null;
            if ((string)route["body"] == "form")
            {
                foreach (var pair in await context.Request.ReadFormAsync())
                {
                    fields[pair.Key] = pair.Value.ToString();
                }
                body = fields.DeepClone();
            }
            else if ((string)route["body"] == "query")
            {
                body = fields.DeepClone();
            }
            else if ((string)route["body"] == "json")
            {
                var text = await new StreamReader(context.Request.Body).ReadToEndAsync();
                body = string.IsNullOrWhiteSpace(text) ? null : JsonNode.Parse(text);
                if (body is JsonObject bodyObject)
                {
                    AddFields(fields, bodyObject);
                }
                else if (body is JsonValue)
                {
                    fields[path.Split('/').Last()] = body.DeepClone();
                }
            }
            if (route["by"] is JsonObject by)
            {
                fields = Select(fields, by);
                body = null;
            }
            foreach (var name in (route["ignore"] as JsonArray ?? new JsonArray()).Select(n => (string)n))
            {
                fields.Remove(fields.Select(f => f.Key).FirstOrDefault(k => k.Equals(name, StringComparison.OrdinalIgnoreCase)) ?? name);
            }
            var controller = path.Split('/')[^2];
            var type = (string)route["type"] ?? controller;
            JsonNode answer;
            lock (store.Sync)
            {
                answer = (string)route["op"] switch
                {
                    "write" or "register" => Write(store, route, type, body, fields),
                    "order" => Write(store, route, type, Charges(body), fields),
                    "status" => ChangeStatus(store, route, fields),
                    "prices" => SynchronizePrices(store, route),
                    "delete" => Delete(store, route, type, body, fields),
                    "code" => GenerateCode(store, route),
                    "statistics" => Statistics.Answer(store, path.Split('/').Last(), fields),
                    _ when route["each"] is JsonObject => Each(store, route, type, body),
                    _ => Query(store, route, type, fields)
                };
            }
            context.Response.ContentType = "application/json; charset=utf-8";
            await context.Response.WriteAsync(answer?.ToJsonString() ?? "null");
        }

        /// <summary>The body's scalar fields, and those of its nested records, as request fields.</summary>
        private static void AddFields(JsonObject fields, JsonObject body)
        {
            foreach (var pair in body)
            {
                if (pair.Value is JsonValue && !fields.ContainsKey(pair.Key))
                {
                    fields[pair.Key] = pair.Value.DeepClone();
                }
                else if (pair.Value is JsonObject nested)
                {
                    AddFields(fields, nested);
                }
            }
        }

        /// <summary>The request fields that "by" names, under the names of the records' fields.</summary>
        private static JsonObject Select(JsonObject fields, JsonObject by)
        {
            var selected = new JsonObject();
            foreach (var pair in by)
            {
                selected[(string)pair.Value] = fields.FirstOrDefault(f => f.Key.Equals(pair.Key, StringComparison.OrdinalIgnoreCase)).Value?.DeepClone();
            }
            return selected;
        }

        private static JsonNode Query(DocumentStore store, JsonObject route, string type, JsonObject fields)
        {
            var exact = (bool?)route["exact"] == true;
            var records = store.Collection((string)route["from"] ?? type).OfType<JsonObject>()
                .Where(r => Matches(r, fields, exact) && (route["where"] is not JsonNode where || (where as JsonArray ?? new JsonArray(where.DeepClone())).OfType<JsonObject>().Any(w => Matches(r, w, true))))
                .Select(r => route["pick"] is JsonValue ? DocumentStore.Find(r, (string)route["pick"]) : route["from"] != null ? Flatten(r, route["pick"] as JsonArray) : r)
                .Where(r => r != null).Select(r => r.DeepClone()).ToList();
            if (route["fields"] is JsonObject names)
            {
                foreach (var record in records.OfType<JsonObject>())
                {
                    foreach (var name in names)
                    {
                        record[name.Key] = Lookup(store, record, (string)name.Value)?.DeepClone();
                    }
                }
            }
            if (route["distinct"] != null)
            {
                records = records.GroupBy(r => DocumentStore.Text(DocumentStore.Find((JsonObject)r, (string)route["distinct"]))).Select(g => g.First()).ToList();
            }
            if ((bool?)route["last"] == true)
            {
                records.Reverse();
            }
            return Answer(route, records, records.Count, records.Count > 0);
        }

        /// <summary>For each record of the body (a list), in order, the stored record whose field ("each": body field to stored field) equals the item's.</summary>
        private static JsonNode Each(DocumentStore store, JsonObject route, string type, JsonNode body)
        {
            var pair = ((JsonObject)route["each"]).First();
            var stored = store.Collection(type).OfType<JsonObject>().ToList();
            var records = (body as JsonArray ?? new JsonArray()).OfType<JsonObject>()
                .Select(item => DocumentStore.Text(DocumentStore.Find(item, pair.Key))?.Trim())
                .Select(code => stored.FirstOrDefault(r => code != null && string.Equals(DocumentStore.Text(DocumentStore.Find(r, (string)pair.Value))?.Trim(), code, StringComparison.OrdinalIgnoreCase)))
                .Where(r => r != null).Select(r => r.DeepClone()).ToList();
            return Answer(route, records, records.Count, records.Count > 0);
        }

        private static JsonNode Write(DocumentStore store, JsonObject route, string type, JsonNode body, JsonObject fields)
        {
            var items = body is JsonArray array ? array.OfType<JsonObject>().ToList() : body is JsonObject one ? new List<JsonObject> { one } : new List<JsonObject>();
            if (items.Count == 0)
            {
                var matched = store.Collection(type).OfType<JsonObject>().Where(r => fields.Count > 0 && Matches(r, fields, (bool?)route["exact"] == true)).ToList();
                foreach (var record in matched)
                {
                    foreach (var pair in route["set"] as JsonObject ?? new JsonObject())
                    {
                        DocumentStore.Set(record, pair.Key, pair.Value?.DeepClone());
                    }
                    foreach (var pair in route["add"] as JsonObject ?? new JsonObject())
                    {
                        DocumentStore.Set(record, pair.Key, DocumentStore.Number(DocumentStore.Find(record, pair.Key)) + DocumentStore.Number(pair.Value));
                    }
                }
                store.Save();
                return Answer(route, new List<JsonNode>(), matched.Count, matched.Count > 0);
            }
            foreach (var pair in route["set"] as JsonObject ?? new JsonObject())
            {
                items.ForEach(item => DocumentStore.Set(item, pair.Key, pair.Value?.DeepClone()));
            }
            if (route["pick"] != null)
            {
                return WriteNested(store, route, type, items);
            }
            if (route["replace"] != null)
            {
                Replace(store, type, (string)route["replace"], items);
            }
            if ((string)route["op"] == "register")
            {
                items.ForEach(item => Register(store, item));
            }
            var saved = items.Select(item => store.Upsert(type, (JsonObject)item.DeepClone()).DeepClone()).ToList();
            store.Save();
            var ids = saved.Select(r => DocumentStore.Id(r.AsObject())?.DeepClone()).ToList();
            return Answer(route, saved, ids.Count, true, ids.Count == 1 ? ids[0] : new JsonArray(ids.ToArray()));
        }

        /// <summary>Removes the stored records whose field has the value of one of the items' field.</summary>
        private static void Replace(DocumentStore store, string type, string field, List<JsonObject> items)
        {
            var records = store.Collection(type);
            var values = items.Select(item => DocumentStore.Find(item, field)).Where(value => !DocumentStore.IsEmpty(value)).ToList();
            foreach (var record in records.OfType<JsonObject>().Where(r => values.Any(value => DocumentStore.SameValue(DocumentStore.Find(r, field), value))).ToList())
            {
                records.Remove(record);
            }
        }

        /// <summary>
        /// The parts of a registration that the other routes read: the person's archive (a new one gets an archive code, which
        /// the registration takes too), and the summaries (组合) and details (项目), which replace those of its PE code;
        /// the registration keeps its chosen items (SelectedProjectCodes) as a list, empty when only a package was picked.
        /// </summary>
        private static void Register(DocumentStore store, JsonObject item)
        {
            var register = (JsonObject)DocumentStore.Find(item, "MedicalRegisterDto");
            if (DocumentStore.Find(item, "SelectedProjectCodes") is not JsonArray)
            {
                DocumentStore.Set(item, "SelectedProjectCodes", new JsonArray());
            }
            if (DocumentStore.Find(item, "MedicalArchiveDto") is JsonObject archive)
            {
                DocumentStore.Set(archive, "ArchiveCode", DocumentStore.Find(store.Upsert("MedicalArchiveDTO", (JsonObject)archive.DeepClone()), "ArchiveCode").DeepClone());
                DocumentStore.Set(register, "ArchiveCode", DocumentStore.Find(archive, "ArchiveCode").DeepClone());
            }
            foreach (var (part, type) in new[] { ("MedicalSummaryDtos", "MedicalSummaryDTO"), ("MedicalRecordDetailDtos", "MedicalRecordDetailDTO") })
            {
                Replace(store, type, "PECode", new List<JsonObject> { register });
                foreach (var record in (DocumentStore.Find(item, part) as JsonArray ?? new JsonArray()).OfType<JsonObject>())
                {
                    var copy = (JsonObject)record.DeepClone();
                    DocumentStore.Set(copy, "PECode", DocumentStore.Find(register, "PECode")?.DeepClone());
                    store.Upsert(type, copy);
                }
            }
            // the hazard factors (危害因素 codes, RiskFactors) as the person's BadrsnsDTO rows, named from the 危害因素 dictionary (WHYS)
            var dicts = store.Collection("PECodeDictDTO").OfType<JsonObject>().ToList();
            JsonObject Parent(JsonObject dict) => dicts.FirstOrDefault(p => DocumentStore.SameValue(DocumentStore.Find(p, "Id"), DocumentStore.Find(dict, "ParentId")));
            Replace(store, "BadrsnsDTO", "TJBH", new List<JsonObject> { new JsonObject { ["TJBH"] = DocumentStore.Find(register, "PECode")?.DeepClone() } });
            foreach (var code in (DocumentStore.Text(DocumentStore.Find(register, "RiskFactors")) ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries))
            {
                // a row's identity is its new Id: the code is set after the upsert
                var factor = store.Upsert("BadrsnsDTO", new JsonObject { ["Id"] = 0m, ["TJBH"] = DocumentStore.Find(register, "PECode")?.DeepClone() });
                factor["RiskFactorsCode"] = code;
                factor["RiskFactorsName"] = DocumentStore.Find(dicts.FirstOrDefault(d => DocumentStore.Text(DocumentStore.Find(d, "DictCode")) == code
                    && DocumentStore.Text(DocumentStore.Find(Parent(Parent(d)), "DictCode")) == "WHYS"), "DictName")?.DeepClone();
            }
            // 复查 (IsRecheck, RecheckPECode) as the registration's MedicalRegisterExtendDTO, its other fields kept
            var extend = store.Collection("MedicalRegisterExtendDTO").OfType<JsonObject>().FirstOrDefault(e => DocumentStore.SameValue(DocumentStore.Find(e, "PECode"), DocumentStore.Find(register, "PECode")))
                ?? store.Upsert("MedicalRegisterExtendDTO", new JsonObject { ["id"] = 0m, ["PECode"] = DocumentStore.Find(register, "PECode")?.DeepClone() });
            extend["IsReexamination"] = DocumentStore.Text(DocumentStore.Find(item, "IsRecheck"));
            extend["OriginalPECode"] = DocumentStore.Find(item, "RecheckPECode")?.DeepClone();
        }

        /// <summary>An order's charge lines (ChargeDetailedDtos), each with the PE code of the order's registration.</summary>
        private static JsonArray Charges(JsonNode order)
        {
            var peCode = DocumentStore.Find(order as JsonObject ?? new JsonObject(), "RegisterInfoRecordDto.MedicalRegisterDto.PECode");
            var lines = (DocumentStore.Find(order as JsonObject ?? new JsonObject(), "ChargeDetailedDtos") as JsonArray ?? new JsonArray()).OfType<JsonObject>().Select(line => line.DeepClone().AsObject()).ToList();
            lines.ForEach(line => DocumentStore.Set(line, "PECode", peCode?.DeepClone()));
            return new JsonArray(lines.ToArray());
        }

        /// <summary>
        /// A registration before its final review (PEStatus below 3, 已总检) takes its status from its summaries' SettlementMark
        /// (0 未小结, 1 小结, 2 弃检): 未检 0 while none is done, 待总检 2 when all are, else 在检 1.
        /// </summary>
        private static JsonNode ChangeStatus(DocumentStore store, JsonObject route, JsonObject fields)
        {
            var registers = store.Collection("RegisterInfoDTO").OfType<JsonObject>().Where(r => Matches(r, fields, true))
                .Select(r => (JsonObject)DocumentStore.Find(r, "MedicalRegisterDto")).Where(r => DocumentStore.Number(DocumentStore.Find(r, "PEStatus")) < 3).ToList();
            foreach (var register in registers)
            {
                var marks = store.Collection("MedicalSummaryDTO").OfType<JsonObject>()
                    .Where(s => DocumentStore.SameValue(DocumentStore.Find(s, "PECode"), DocumentStore.Find(register, "PECode")))
                    .Select(s => DocumentStore.Text(DocumentStore.Find(s, "SettlementMark")) ?? "0").ToList();
                var done = marks.Count(mark => mark != "0");
                DocumentStore.Set(register, "PEStatus", done == 0 ? 0 : done == marks.Count ? 2 : 1);
            }
            store.Save();
            return Answer(route, new List<JsonNode>(), registers.Count, registers.Count > 0);
        }

        /// <summary>Each combination linked to HIS charge items (HISContrastDTO) takes the sum of their HIS prices (ClinicInfo) times their numbers of fees.</summary>
        private static JsonNode SynchronizePrices(DocumentStore store, JsonObject route)
        {
            var prices = store.Collection("ClinicInfo").OfType<JsonObject>()
                .GroupBy(c => DocumentStore.Text(DocumentStore.Find(c, "ItemCode"))).ToDictionary(g => g.Key ?? "", g => DocumentStore.Number(DocumentStore.Find(g.First(), "Price")));
            var updated = 0;
            foreach (var contrasts in store.Collection("HISContrastDTO").OfType<JsonObject>().GroupBy(c => DocumentStore.Text(DocumentStore.Find(c, "ProjectNumber"))))
            {
                var linked = contrasts.Where(c => prices.ContainsKey(DocumentStore.Text(DocumentStore.Find(c, "ChargeItemCode")) ?? "")).ToList();
                var item = store.Collection("PEItemCodeDTO").OfType<JsonObject>().FirstOrDefault(i => DocumentStore.Text(DocumentStore.Find(i, "ItemNumber")) == contrasts.Key);
                if (item != null && linked.Count > 0)
                {
                    DocumentStore.Set(item, "UnitPrice", linked.Sum(c => prices[DocumentStore.Text(DocumentStore.Find(c, "ChargeItemCode"))] * Math.Max(DocumentStore.Number(DocumentStore.Find(c, "NumberOfFees")), 1)));
                    updated++;
                }
            }
            store.Save();
            return Answer(route, new List<JsonNode>(), updated, updated > 0);
        }

        /// <summary>Replaces, in the records of "from", the nested record ("pick") that has the identity of each item.</summary>
        private static JsonNode WriteNested(DocumentStore store, JsonObject route, string type, List<JsonObject> items)
        {
            var pick = (string)route["pick"];
            var updated = 0;
            foreach (var item in items)
            {
                foreach (var record in store.Collection((string)route["from"]).OfType<JsonObject>())
                {
                    if (DocumentStore.Find(record, pick) is JsonObject nested && DocumentStore.SameIdentity(nested, item, type))
                    {
                        record[record.First(p => p.Key.Equals(pick, StringComparison.OrdinalIgnoreCase)).Key] = item.DeepClone();
                        updated++;
                    }
                }
            }
            store.Save();
            return Answer(route, items.Cast<JsonNode>().Select(i => i.DeepClone()).ToList(), updated, updated > 0);
        }

        private static JsonNode Delete(DocumentStore store, JsonObject route, string type, JsonNode body, JsonObject fields)
        {
            var records = store.Collection(type);
            var items = body is JsonArray array ? array.OfType<JsonObject>().ToList() : body is JsonObject one ? new List<JsonObject> { one } : new List<JsonObject>();
            if (route["codes"] != null && body is JsonArray codes)
            {
                // a list of codes, each naming the records whose field "codes" (a path, Outer.Inner) has it
                items = codes.OfType<JsonValue>().Select(code => (JsonObject)((string)route["codes"]).Split('.').Reverse()
                    .Aggregate(code.DeepClone(), (node, part) => new JsonObject { [part] = node })).ToList();
            }
            var removed = records.OfType<JsonObject>()
                .Where(r => items.Count > 0
                    ? items.Any(item => DocumentStore.SameIdentity(r, item, type))
                    : fields.Any(f => !DocumentStore.IsEmpty(f.Value)) && Matches(r, fields, (bool?)route["exact"] == true))
                .ToList();
            foreach (var record in removed)
            {
                records.Remove(record);
                foreach (var part in (route["with"] as JsonArray ?? new JsonArray()).Select(p => (string)p))
                {
                    Replace(store, part, "PECode", new List<JsonObject> { Flatten(record) });
                }
            }
            store.Save();
            return Answer(route, new List<JsonNode>(), removed.Count, removed.Count > 0);
        }

        private static JsonNode GenerateCode(DocumentStore store, JsonObject route)
        {
            var prefix = DateTime.Now.ToString("yyyyMMdd");
            var highest = store.Collection((string)route["from"]).OfType<JsonObject>()
                .Select(r => DocumentStore.Text(DocumentStore.Find(r, (string)route["pick"])))
                .Where(code => code != null && code.StartsWith(prefix)).Select(code => int.TryParse(code[prefix.Length..], out var number) ? number : 0)
                .DefaultIfEmpty(0).Max();
            return JsonValue.Create(prefix + (highest + 1).ToString("0000"));
        }

        private static JsonNode Answer(JsonObject route, List<JsonNode> records, int count, bool success, JsonNode data = null)
        {
            switch ((string)route["answer"])
            {
                case "list":
                    return new JsonArray(records.ToArray());
                case "object":
                    return records.FirstOrDefault() ?? route["none"]?.DeepClone();
                case "number":
                    return JsonValue.Create(count);
                case "bool":
                    return JsonValue.Create(success);
                case "string":
                    var text = route["field"] != null
                        ? DocumentStore.Text(DocumentStore.Find(records.FirstOrDefault() as JsonObject ?? new JsonObject(), (string)route["field"]))
                        : data != null ? DocumentStore.Text(data) : new JsonArray(records.ToArray()).ToJsonString();
                    return JsonValue.Create(text);
                case "map":
                    var map = new JsonObject();
                    foreach (var record in records.OfType<JsonObject>())
                    {
                        map[DocumentStore.Text(DocumentStore.Find(record, (string)route["key"])) ?? ""] = DocumentStore.Find(record, (string)route["value"])?.DeepClone();
                    }
                    return map;
                default:
                    return new JsonObject
                    {
                        ["Success"] = success,
                        ["Code"] = success ? 1 : 0,
                        ["Message"] = success ? "成功" : "没有符合条件的记录",
                        ["Data"] = data ?? (records.Count > 0 ? new JsonArray(records.ToArray()) : JsonValue.Create(count))
                    };
            }
        }

        /// <summary>
        /// An answer field: another field of the record ("CreateDate"), or a field of the record of another collection
        /// that one of its fields points at ("EFormTemplateDTO.Name@TemplateId" by its Id, "RegisterInfoDTO.MedicalArchiveDto.Name@CertificatesNo=MedicalArchiveDto.CertificatesNo").
        /// </summary>
        private static JsonNode Lookup(DocumentStore store, JsonObject record, string source)
        {
            var at = source.Split('@');
            if (at.Length == 1)
            {
                return DocumentStore.Find(record, source);
            }
            var dot = at[0].IndexOf('.');
            var link = at[1].Split('=');
            var key = DocumentStore.Text(DocumentStore.Find(record, link[0]));
            var linked = store.Collection(at[0][..dot]).OfType<JsonObject>()
                .FirstOrDefault(r => key != null && DocumentStore.Text(DocumentStore.Find(r, link.Length > 1 ? link[1] : "Id")) == key);
            return linked == null ? null : DocumentStore.Find(linked, at[0][(dot + 1)..]);
        }

        /// <summary>The record's fields with those of its nested records (or only of the nested records that "pick" lists), for an answer of another record type.</summary>
        private static JsonObject Flatten(JsonObject record, JsonArray picked = null)
        {
            var flat = new JsonObject();
            foreach (var part in picked?.Select(p => DocumentStore.Find(record, (string)p)).OfType<JsonObject>() ?? new[] { record })
            {
                AddFields(flat, part);
            }
            return flat;
        }

        /// <summary>Whether the record agrees with each request field that it holds (at its top or in a nested record).</summary>
        private static bool Matches(JsonObject record, JsonObject fields, bool exact)
        {
            foreach (var field in fields)
            {
                var wanted = DocumentStore.Text(field.Value) ?? "";
                if (exact && string.IsNullOrWhiteSpace(wanted))
                {
                    return false;
                }
                if (!exact && (DocumentStore.IsEmpty(field.Value) || wanted == "false" || wanted.StartsWith("0001-01-01") || field.Key.EndsWith("Txt")))
                {
                    continue;
                }
                var name = field.Key;
                var bound = name.StartsWith("start", StringComparison.OrdinalIgnoreCase) || name.StartsWith("begin", StringComparison.OrdinalIgnoreCase) ? 1
                    : name.StartsWith("end", StringComparison.OrdinalIgnoreCase) ? -1 : 0;
                if (bound != 0 && DateTime.TryParse(wanted, out var limit))
                {
                    var dates = Dates(record).ToList();
                    if (dates.Count > 0 && !dates.Any(d => bound > 0 ? d >= limit : d <= limit))
                    {
                        return false;
                    }
                    continue;
                }
                var stored = Fields(record).Where(p => p.Key.Equals(name, StringComparison.OrdinalIgnoreCase)).Select(p => DocumentStore.Text(p.Value)).ToList();
                if (stored.Count == 0)
                {
                    if (exact)
                    {
                        return false;
                    }
                    continue;
                }
                var byPart = name.EndsWith("Name", StringComparison.OrdinalIgnoreCase) && !exact;
                if (!stored.Any(s => s != null && (exact ? s == wanted : byPart ? s.Contains(wanted, StringComparison.OrdinalIgnoreCase) : s.Trim().Equals(wanted.Trim(), StringComparison.OrdinalIgnoreCase))))
                {
                    return false;
                }
            }
            return true;
        }

        private static IEnumerable<KeyValuePair<string, JsonNode>> Fields(JsonObject record)
        {
            foreach (var pair in record)
            {
                if (pair.Value is JsonObject nested)
                {
                    foreach (var inner in nested.Where(p => p.Value is JsonValue))
                    {
                        yield return inner;
                    }
                }
                else if (pair.Value is JsonValue)
                {
                    yield return pair;
                }
            }
        }

        private static IEnumerable<DateTime> Dates(JsonObject record)
        {
            return Fields(record).Where(p => p.Key.Contains("Date") || p.Key.Contains("Time"))
                .Select(p => DateTime.TryParse(DocumentStore.Text(p.Value), out var d) ? d : (DateTime?)null)
                .Where(d => d.HasValue && d.Value.Year > 1).Select(d => d.Value);
        }
    }
}
