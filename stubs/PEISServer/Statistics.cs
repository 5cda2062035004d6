// Part of the PEIS web API stand-in: the statistics routes (routes.json "op":"statistics"; the method is the route's
// last part). Each answer is computed from the stored registrations (the person's archive and the registration), their
// summaries (组合: SettlementMark 0 open, 1 done, 2 abandoned), details (项目, a result that is one of the item's 常见结果 with a
// disease code: a disease of the person) and charges, and from
// the request, which selects the registrations: RegisterDate within the start and end days, the batch (UnitRecordNo, else
// that of the registration's unit group; asked for but empty: none), the register types (registerType, registerType2: a
// code of the DJLX dictionary), 复查 (isRecheck 1: those saved with IsRecheck 1) and the PE code. An item's price is
// its charge's amount, else the item's unit price.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Text.Json.Nodes;
using VELRINIX.PEIS.WebFramework.Enums;

namespace PEISServer
{
    public static class Statistics
    {
        /// <summary>A registration: the person's archive, the registration record and the saved registration (RegisterInfoDTO).</summary>
        private sealed record Registration(JsonObject Archive, JsonObject Register, JsonObject Info)
        {
            public string PECode => Text(Register, "PECode");
        }

        /// <summary>An item (组合) of a registration: charged, or examined with its end flag (SettlementMark).</summary>
        private sealed record Item(Registration Of, string Code, string Name, string Dept, decimal Price, decimal Quantity, string EndFlag)
        {
            public decimal Total => Price * Quantity;
        }

        public static JsonNode Answer(DocumentStore store, string method, JsonObject fields)
        {
            var registrations = Select(store, fields).ToList();
            var department = Text(fields, "DeptCode");
            switch (method)
            {
                case "GetWorkloadStatistics":
                    return Rows(Charges(store, registrations).GroupBy(c => (Text(c.Of.Register, "Registrant"), c.Code)).Select(g => Workload(store, g)));
                case "GetPhysicalExaminationInquiryGather":
                    return Rows(Charges(store, registrations).GroupBy(c => c.Code).Select(g => Workload(store, g)));
                case "GetItemStatisticsDtos":
                    return Rows(Charges(store, registrations).GroupBy(c => (c.Name, c.Dept)).Select(g => new JsonObject
                    {
                        ["ItemName"] = g.Key.Name,
                        ["Quantity"] = g.Sum(c => c.Quantity).ToString("0"),
                        ["Price"] = Money(g.First().Price),
                        ["TotalPrice"] = Money(g.Sum(c => c.Total)),
                        ["ExecutiveDepartment"] = g.Key.Dept
                    }));
                case "GetWorkloadStatisticDetaileds":
                case "GetPhysicalExaminationInquiry":
                    return Rows(registrations.Select(r => Inquiry(store, r)));
                case "GetHealthCertificateStatistics":
                    return Rows(registrations.Where(r => Text(r.Register, "RegisterType") == ((int)RegisterTypeEnum.HealthCertificates).ToString()).Select(r => Person(store, r, new JsonObject
                    {
                        ["Sex"] = DocumentStore.Number(DocumentStore.Find(r.Archive, "Sex")),
                        ["Result"] = Details(store, r).Any(d => Text(d, "AbnormalSign") == "1") ? "异常" : "正常"
                    })));
                case "GetItemDeptStatisticsDtos":
                    return Rows(Summaries(store, registrations).GroupBy(s => Text(s, "DepartmentCode")).Select(g => Counts(g, new JsonObject
                    {
                        ["ItemDeptCode"] = g.Key,
                        ["ItemDeptName"] = Name(store, "DepartmentCodeDTO", "DeptCode", g.Key, "DeptName")
                    })));
                case "GetItemsStatisticsDtos":
                    return Rows(Summaries(store, registrations).Where(s => string.IsNullOrWhiteSpace(department) || Text(s, "DepartmentCode") == department)
                        .GroupBy(s => Text(s, "CombinationNumber")).Select(g => Counts(g, new JsonObject
                        {
                            ["ItemsCode"] = g.Key,
                            ["ItemsName"] = Text(g.First(), "CombinationName") ?? Name(store, "PEItemCodeDTO", "ItemNumber", g.Key, "EntryName")
                        })));
                case "GetRegistrationTypeStatistics":
                    return Rows(registrations.GroupBy(r => Text(r.Register, "RegisterType")).Select(g => new JsonObject
                    {
                        ["RegistrationTypeName"] = typeof(RegisterTypeEnum).GetFields().Where(f => f.IsLiteral && Convert.ToInt32(f.GetRawConstantValue()).ToString() == g.Key)
                            .Select(f => f.GetCustomAttribute<DescriptionAttribute>()?.Description).FirstOrDefault() ?? g.Key,
                        ["PeopleNumber"] = g.Count().ToString()
                    }));
                case "GetWaistHipStatistics":
                    return Rows(registrations.Select(r => Person(store, r, new JsonObject
                    {
                        ["Status"] = Details(store, r).Any(d => (Text(d, "EntryName") ?? "").Contains("腰围") && !string.IsNullOrWhiteSpace(Text(d, "Result"))) ? "已完成" : "未完成"
                    })));
                case "GetFollowUpStatistics":
                    return Rows(registrations.Select(r => Person(store, r, new JsonObject
                    {
                        ["GeneralInspectionContent"] = Text(r.Register, "Overview"),
                        ["FollowUpState"] = DocumentStore.Number(DocumentStore.Find(r.Register, "FollowUpState")),
                        ["UnitNumber"] = Text(r.Register, "UnitNumber"),
                        ["RegisterType2"] = Text(r.Register, "RegisterType2"),
                        ["PEType"] = Text(r.Register, "PEType")
                    })));
                default:
                    return DiseaseSituation(store, registrations);
            }
        }

        /// <summary>The registrations that the request selects.</summary>
        private static IEnumerable<Registration> Select(DocumentStore store, JsonObject fields)
        {
            var start = Day(fields, "StartDateTime") ?? Day(fields, "startTime");
            var end = Day(fields, "EndDateTime") ?? Day(fields, "endTime");
            var batch = DocumentStore.Find(fields, "UnitRecordNo");
            var recheck = DocumentStore.Text(fields["isRecheck"]) == "1";
            return Registrations(store).Where(r =>
            {
                var day = Day(r.Register, "RegisterDate");
                return (start == null || day >= start) && (end == null || day <= end)
                    && (batch == null || !DocumentStore.IsEmpty(batch) && Batch(store, r) == DocumentStore.Text(batch))
                    && (!recheck || Text(r.Info, "IsRecheck") == "1")
                    && new[] { ("registerType", "RegisterType"), ("registerType2", "RegisterType2"), ("peCode", "PECode") }
                        .All(f => string.IsNullOrWhiteSpace(DocumentStore.Text(fields[f.Item1])) || Text(r.Register, f.Item2) == DocumentStore.Text(fields[f.Item1]).Trim());
            });
        }

        /// <summary>The stored registrations, each with the person's stored archive (by its archive code), else the one saved with it.</summary>
        private static IEnumerable<Registration> Registrations(DocumentStore store)
        {
            var archives = store.Collection("MedicalArchiveDTO").OfType<JsonObject>().ToList();
            return store.Collection("RegisterInfoDTO").OfType<JsonObject>()
                .Select(r => (Info: r, Register: DocumentStore.Find(r, "MedicalRegisterDto") as JsonObject)).Where(r => r.Register != null)
                .Select(r => new Registration(archives.FirstOrDefault(a => !DocumentStore.IsEmpty(DocumentStore.Find(a, "ArchiveCode")) && Text(a, "ArchiveCode") == Text(r.Register, "ArchiveCode"))
                    ?? DocumentStore.Find(r.Info, "MedicalArchiveDto") as JsonObject ?? new JsonObject(), r.Register, r.Info));
        }

        /// <summary>The registration's batch: its own UnitRecordNo, else that of its unit group (UnitGroupDTO by unit and group number).</summary>
        private static string Batch(DocumentStore store, Registration registration)
        {
            var own = Text(registration.Register, "UnitRecordNo");
            return !string.IsNullOrWhiteSpace(own) ? own : Text(store.Collection("UnitGroupDTO").OfType<JsonObject>().FirstOrDefault(g => Text(g, "GroupNumber") != null
                && Text(g, "GroupNumber") == Text(registration.Register, "GroupNumber") && Text(g, "UnitNumber") == Text(registration.Register, "UnitNumber")), "UnitRecordNo");
        }

        private static IEnumerable<JsonObject> Summaries(DocumentStore store, List<Registration> registrations)
        {
            var codes = registrations.Select(r => r.PECode).ToHashSet();
            return store.Collection("MedicalSummaryDTO").OfType<JsonObject>().Where(s => codes.Contains(Text(s, "PECode")));
        }

        private static IEnumerable<JsonObject> Details(DocumentStore store, Registration registration)
        {
            return store.Collection("MedicalRecordDetailDTO").OfType<JsonObject>().Where(d => Text(d, "PECode") == registration.PECode);
        }

        /// <summary>The charges of the registrations: quantity SL (else 1), price YSJE, AmountActuallyReceived or OriginalPrice (else the item's).</summary>
        private static IEnumerable<Item> Charges(DocumentStore store, List<Registration> registrations)
        {
            var byCode = registrations.GroupBy(r => r.PECode).ToDictionary(g => g.Key ?? "", g => g.First());
            return store.Collection("ChargeDetailedDTO").OfType<JsonObject>().Where(c => byCode.ContainsKey(Text(c, "PECode") ?? ""))
                .Select(c => new Item(byCode[Text(c, "PECode")], Text(c, "ItemCode"), Text(c, "ItemName") ?? Name(store, "PEItemCodeDTO", "ItemNumber", Text(c, "ItemCode"), "EntryName") ?? "",
                    Name(store, "DepartmentCodeDTO", "DeptCode", Text(c, "DeptCode"), "DeptName") ?? "", Price(store, c, Text(c, "ItemCode")),
                    Math.Max(1, DocumentStore.Number(DocumentStore.Find(c, "SL"))), null));
        }

        private static decimal Price(DocumentStore store, JsonObject charge, string itemCode)
        {
            var amount = new[] { "YSJE", "AmountActuallyReceived", "OriginalPrice" }.Select(f => charge == null ? 0 : DocumentStore.Number(DocumentStore.Find(charge, f))).FirstOrDefault(a => a != 0);
            return amount != 0 ? amount : DocumentStore.Number(DocumentStore.Find(Record(store, "PEItemCodeDTO", "ItemNumber", itemCode) ?? new JsonObject(), "UnitPrice"));
        }

        /// <summary>A row of charges of one item (and doctor): quantity and total summed.</summary>
        private static JsonObject Workload(DocumentStore store, IEnumerable<Item> charges)
        {
            var first = charges.First();
            return new JsonObject
            {
                ["PECode"] = first.Of.PECode,
                ["ResultDate"] = DocumentStore.Find(first.Of.Register, "RegisterDate")?.DeepClone(),
                ["ItemCode"] = first.Code,
                ["ItemName"] = first.Name,
                ["Price"] = Money(first.Price),
                ["Quantity"] = charges.Sum(c => c.Quantity).ToString("0"),
                ["TotalPrice"] = Money(charges.Sum(c => c.Total)),
                ["DrawBillDoctorCode"] = Text(first.Of.Register, "Registrant"),
                ["DrawBillDoctor"] = Doctor(store, first.Of),
                ["ExecutiveDepartment"] = first.Dept
            };
        }

        /// <summary>A registration with its examined items, their prices and end flags, and the money of the done and open ones.</summary>
        private static JsonObject Inquiry(DocumentStore store, Registration registration)
        {
            var charges = store.Collection("ChargeDetailedDTO").OfType<JsonObject>().Where(c => Text(c, "PECode") == registration.PECode).ToList();
            var items = Summaries(store, new List<Registration> { registration }).Select(s => new Item(registration, Text(s, "CombinationNumber"),
                Text(s, "CombinationName") ?? Name(store, "PEItemCodeDTO", "ItemNumber", Text(s, "CombinationNumber"), "EntryName"),
                Name(store, "DepartmentCodeDTO", "DeptCode", Text(s, "DepartmentCode"), "DeptName"),
                Price(store, charges.FirstOrDefault(c => Text(c, "ItemCode") == Text(s, "CombinationNumber")), Text(s, "CombinationNumber")), 1, Text(s, "SettlementMark"))).ToList();
            var done = items.Where(i => i.EndFlag == "1").ToList();
            var open = items.Where(i => i.EndFlag != "1").ToList();
            return Person(store, registration, new JsonObject
            {
                ["ArchiveCode"] = Text(registration.Register, "ArchiveCode"),
                ["Groups"] = Name(store, "UnitCodeDTO", "UnitNumber", Text(registration.Register, "UnitNumber"), "UnitName"),
                ["Unaccomplished"] = string.Join(",", items.Where(i => i.EndFlag != "1" && i.EndFlag != "2").Select(i => i.Name)),
                ["PEStatus"] = DocumentStore.Number(DocumentStore.Find(registration.Register, "PEStatus")),
                ["PEDate"] = DocumentStore.Find(registration.Register, "PEDate")?.DeepClone(),
                ["AllPrice"] = Money(items.Sum(i => i.Total)),
                ["AlreadyInspectItem"] = string.Join(",", done.Select(i => i.Name)),
                ["NoInspectItem"] = string.Join(",", open.Select(i => i.Name)),
                ["AlreadyInspectItemMoney"] = Money(done.Sum(i => i.Total)),
                ["NoInspectItemMoney"] = Money(open.Sum(i => i.Total)),
                ["DrawBillDoctor"] = Doctor(store, registration),
                ["physicalExaminationInquiryItemDto"] = Rows(items.Select(i => new JsonObject { ["ItemName"] = i.Name, ["Price"] = Money(i.Price), ["Dept"] = i.Dept, ["EndFlag"] = i.EndFlag }))
            });
        }

        /// <summary>The people of the registrations (one row each), the row of each of their disease records with its code, and the count per disease.</summary>
        private static JsonObject DiseaseSituation(DocumentStore store, List<Registration> registrations)
        {
            var people = registrations.GroupBy(r => r.PECode ?? "").ToDictionary(g => g.Key, g => Person(store, g.First(), new JsonObject
            {
                ["Sex"] = DocumentStore.Number(DocumentStore.Find(g.First().Archive, "Sex")),
                ["IdCardNo"] = Text(g.First().Archive, "IdCardNo"),
                ["ArchiveCode"] = Text(g.First().Register, "ArchiveCode"),
                ["UnitNumber"] = Text(g.First().Register, "UnitNumber"),
                ["UnitName"] = Name(store, "UnitCodeDTO", "UnitNumber", Text(g.First().Register, "UnitNumber"), "UnitName"),
                ["UnitRecordNo"] = Batch(store, g.First()),
                ["PEStatus"] = DocumentStore.Number(DocumentStore.Find(g.First().Register, "PEStatus")),
                ["PEDate"] = DocumentStore.Find(g.First().Register, "PEDate")?.DeepClone()
            }));
            // a person's diseases: each detail whose result is one of its item's 常见结果 (ProjectResultsDTO) that has a disease code
            var results = store.Collection("ProjectResultsDTO").OfType<JsonObject>().Where(p => !string.IsNullOrWhiteSpace(Text(p, "DiseaseCode"))).ToList();
            var diseases = store.Collection("MedicalRecordDetailDTO").OfType<JsonObject>().Where(d => people.ContainsKey(Text(d, "PECode") ?? "") && Text(d, "Result") != null)
                .SelectMany(d => results.Where(p => Text(p, "ProjectNumber") == Text(d, "ProjectNumber") && Text(p, "Result") == Text(d, "Result"))
                    .Select(p => new JsonObject { ["PECode"] = Text(d, "PECode"), ["ComboCode"] = Text(d, "CombinationCode"), ["DiseaseCode"] = Text(p, "DiseaseCode") }))
                .Select(d =>
                {
                    var row = people[Text(d, "PECode")].DeepClone().AsObject();
                    row["DiseaseCode"] = Text(d, "DiseaseCode");
                    return row;
                }).ToList();
            return new JsonObject
            {
                ["SummaryDiseaseSituationDTO"] = Rows(people.Values.Select(p => p.DeepClone().AsObject())),
                ["DetailedDiseaseSituationDTO"] = Rows(diseases),
                ["PieSeries"] = Rows(diseases.GroupBy(d => Text(d, "DiseaseCode")).Select(g => new JsonObject { ["DiseaseCode"] = g.Key }))
            };
        }

        /// <summary>The person's row (PE code, name, sex by name, age, contact, registration date) with the given fields.</summary>
        private static JsonObject Person(DocumentStore store, Registration registration, JsonObject more)
        {
            var row = new JsonObject
            {
                ["PECode"] = registration.PECode,
                ["Name"] = Text(registration.Archive, "Name"),
                ["Sex"] = DictName(store, "XB", Text(registration.Archive, "Sex")),
                ["Age"] = DocumentStore.Number(DocumentStore.Find(registration.Register, "Age")),
                ["ContactNumber"] = Text(registration.Archive, "ContactNumber") ?? Text(registration.Archive, "PhoneNumber"),
                ["RegisterDate"] = DocumentStore.Find(registration.Register, "RegisterDate")?.DeepClone()
            };
            foreach (var pair in more.ToList())
            {
                more.Remove(pair.Key);
                row[pair.Key] = pair.Value;
            }
            return row;
        }

        /// <summary>People, and those whose items are done, open and abandoned, among summaries of one department or item.</summary>
        private static JsonObject Counts(IEnumerable<JsonObject> summaries, JsonObject row)
        {
            int People(Func<JsonObject, bool> which) => summaries.Where(which).Select(s => Text(s, "PECode")).Distinct().Count();
            row["PeopleNumber"] = People(s => true).ToString();
            row["CompletePeopleNumber"] = People(s => Text(s, "SettlementMark") == "1").ToString();
            row["NotFinishedPeopleNumber"] = People(s => Text(s, "SettlementMark") != "1" && Text(s, "SettlementMark") != "2").ToString();
            row["AbandonPeopleNumber"] = People(s => Text(s, "SettlementMark") == "2").ToString();
            return row;
        }

        /// <summary>Who ordered the registration's items: the registrant's name, else the user's name of that code, else the code.</summary>
        private static string Doctor(DocumentStore store, Registration registration)
        {
            var code = Text(registration.Register, "Registrant");
            return Text(registration.Register, "RegistrantName") ?? Name(store, "SysUserDTO", "UserCode", code, "UserName") ?? code ?? "";
        }

        private static string DictName(DocumentStore store, string group, string code)
        {
            var dicts = store.Collection("PECodeDictDTO").OfType<JsonObject>().ToList();
            var parent = dicts.FirstOrDefault(d => Text(d, "PinyinCode") == group && DocumentStore.IsEmpty(DocumentStore.Find(d, "ParentId")));
            return parent == null ? null : Text(dicts.FirstOrDefault(d => Text(d, "ParentId") == Text(parent, "Id") && Text(d, "DictCode") == code), "DictName");
        }

        private static JsonObject Record(DocumentStore store, string collection, string field, string value)
        {
            return value == null ? null : store.Collection(collection).OfType<JsonObject>().FirstOrDefault(r => Text(r, field)?.Trim() == value.Trim());
        }

        private static string Name(DocumentStore store, string collection, string field, string value, string name)
        {
            return Text(Record(store, collection, field, value), name);
        }

        private static DateTime? Day(JsonObject record, string field)
        {
            return DateTime.TryParse(Text(record, field), out var date) && date.Year > 1 ? date.Date : null;
        }

        private static string Text(JsonObject record, string field)
        {
            return record == null ? null : DocumentStore.Text(DocumentStore.Find(record, field));
        }

        private static string Money(decimal amount)
        {
            return amount.ToString("0.00");
        }

        private static JsonArray Rows(IEnumerable<JsonObject> rows)
        {
            return new JsonArray(rows.Cast<JsonNode>().ToArray());
        }
    }
}
