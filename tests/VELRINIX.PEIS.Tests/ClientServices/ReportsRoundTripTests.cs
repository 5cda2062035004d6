/*
 * Checks the services behind reports, statistics, electronic forms, unit statements, appointments
 * and follow-ups. Each test saves records through the client services, then asserts on lists that
 * join data from several saves. One example is a filled form that carries its template name and
 * the registered person's name. Deletes are tested by their owning key, with a sibling record left
 * in place to show nothing else was removed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using VELRINIX.Infrastructure.Common.Http;
using VELRINIX.Infrastructure.Common.NLog;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.Dict;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.EFrom;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.PE;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.Register;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.Statistics;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.Unit;
using VELRINIX.PEIS.Core.Entities.TJ.Unit;
using VELRINIX.PEIS.DTO;
using VELRINIX.PEIS.DTO.BookingSystem.EFrom;
using VELRINIX.PEIS.DTO.BookingSystem.PE;
using VELRINIX.PEIS.DTO.BookingSystem.PE.Dict;
using VELRINIX.PEIS.DTO.BookingSystem.PE.FollowUp;
using VELRINIX.PEIS.Tests.Support;
using Xunit;

namespace VELRINIX.PEIS.Tests.ClientServices
{
    /// <summary>
    /// The routes that the report, statistics, e-form, group and document screens rest on, against the PEIS web API stand-in.
    /// </summary>
    [Collection("AppSettings")]
    public class ReportsRoundTripTests : IClassFixture<ServerFixture>
    {
        private readonly IHttpHelper _http = new HttpHelper();
        private readonly ILogUtil _log = new NlogUtil();

        public ReportsRoundTripTests(ServerFixture server)
        {
            AppSettings.Set("SystemUrl", server.Url);
        }

        [Fact]
        public async Task EForms_FilledFormsAreListedOncePerForm_AndRelationsAndCombosAreDeletedByTheirOwner()
        {
            var templates = new EFormTemplateClientServices(_http, _log);
            var relations = new EFormTemplateRelationClientServices(_http, _log);
            var combos = new EFromAnswerItemComboClientServices(_http, _log);
            var records = new EFromAnswerRecordClientServices(_http, _log);
            // The registration links an identity number to a name. The answer records below carry
            // the same number, and the form list is expected to take the name from it.
            await new PatientRegisterClientServices(_http, _log).SavePatientRegister(new RegisterInfoDTO
            {
                MedicalArchiveDto = new MedicalArchiveDTO { Name = "王五", CertificatesNo = "350203199001010011" },
                MedicalRegisterDto = new MedicalRegisterDTO { PECode = "E1", RegisterDate = DateTime.Now }
            });
            // SaveTemplate returns the new template's id in Data, and that id keys the relations
            // and answer records.
            var templateId = (await templates.SaveTemplate(new EFormTemplateDTO { Name = "健康问卷" })).Data.ToString();
            // The relation with TemplateId "other" serves as a control: deleting by the new
            // template's id must leave it in place.
            await relations.SaveEFromTemplateRelationList(new List<EFormTemplateRelationDTO>
            {
                new EFormTemplateRelationDTO { TemplateId = templateId, QuestionId = "Q1" },
                new EFormTemplateRelationDTO { TemplateId = templateId, QuestionId = "Q2" },
                new EFormTemplateRelationDTO { TemplateId = "other", QuestionId = "Q1" }
            });
            await combos.SaveEFromAnswerItemComboList(new List<EFromAnswerItemComboDTO>
            {
                new EFromAnswerItemComboDTO { AnswerItemId = "A1", ComboCode = "2001" },
                new EFromAnswerItemComboDTO { AnswerItemId = "A2", ComboCode = "2002" }
            });
            var filled = DateTime.Now;
            // Both answers share FormNo F1 and the template, and the answer list for F1 is
            // expected to return both.
            await records.SaveEFromAnswerRecordList(new List<EFromAnswerRecordDTO>
            {
                new EFromAnswerRecordDTO { FormNo = "F1", TemplateId = templateId, CertificatesNo = "350203199001010011", QuestionId = "Q1", AnswerId = "A1", CreateBy = "1", CreateDate = filled },
                new EFromAnswerRecordDTO { FormNo = "F1", TemplateId = templateId, CertificatesNo = "350203199001010011", QuestionId = "Q2", ResultValue = "无", CreateBy = "1", CreateDate = filled }
            });

            var deletedRelations = await relations.DelEFromTemplateRelationList(templateId);
            // Combos are deleted by answer item id, so A2's row must remain.
            var deletedCombos = await combos.DelEFromAnswerItemComboList("A1");
            // Assert.Single fails if the two answers of F1 show up as two form entries.
            var form = Assert.Single(await records.GetEFromRecordList(), r => r.FormNo == "F1");

            Assert.True(deletedRelations.Success);
            Assert.Empty(await relations.GetEFromTemplateRelationList(templateId));
            Assert.Single(await relations.GetEFromTemplateRelationList("other"));
            Assert.True(deletedCombos.Success);
            Assert.Empty(await combos.GetEFromAnswerItemComboList("A1"));
            Assert.Single(await combos.GetEFromAnswerItemComboList("A2"));
            Assert.Equal("健康问卷", form.TemplateName);
            Assert.Equal("王五", form.Name);
            // RegisterName is expected to hold the answers' CreateBy value, "1".
            Assert.Equal("1", form.RegisterName);
            // Only the time to the second is compared, so any difference below a second does not
            // fail the test.
            Assert.Equal(filled.ToString("yyyy-MM-dd HH:mm:ss"), form.RegisterDate.ToString("yyyy-MM-dd HH:mm:ss"));
            Assert.Equal(2, (await records.GetEFromAnswerRecordList("F1")).Count);
        }

        [Fact]
        public async Task UnitStatements_AreReadPerBatch_AndUploadMarksTheBatchStatement()
        {
            var statements = new UnitStatementClientServices(_http, _log);
            // Two batches of one unit, B1 and B2. Only B2 is uploaded.
            await statements.SaveUnitStatement(new UnitStatementDTO { SettlementNo = "S1", UnitNumber = "20001", UnitRecordNo = "B1", BookkeepingAmount = 100 });
            await statements.SaveUnitStatement(new UnitStatementDTO { SettlementNo = "S2", UnitNumber = "20001", UnitRecordNo = "B2", BookkeepingAmount = 200 });

            var uploaded = await statements.UnitStatementUpload("B2");

            // UnitStatementUpload returns a count, expected to be 1 for the single statement of
            // batch B2. The upload sets IsUpload to 1 without changing the amount and leaves B1 at
            // 0.
            Assert.Equal(1, uploaded);
            Assert.Equal(1, (await statements.GetUnitStatement("B2")).IsUpload);
            Assert.Equal(200, (await statements.GetUnitStatement("B2")).BookkeepingAmount);
            Assert.Equal(0, (await statements.GetUnitStatement("B1")).IsUpload);
            // An unknown batch gives an object with a null batch number, not null.
            Assert.Null((await statements.GetUnitStatement("B9")).UnitRecordNo);
        }

        [Fact]
        public async Task Appointments_AreSavedAndDeletedById()
        {
            var appointments = new MedicalAppointmentClientServices(_http, _log);
            var saved = await appointments.SaveMedicalAppointment(new List<MedicalAppointmentDTO>
            {
                new MedicalAppointmentDTO { Name = "赵六", IdCardNo = "350203199202020022", UnitNumber = "20001" }
            });

            // SaveMedicalAppointment returns the new id in Data, and Delete takes it as a string.
            var deleted = await appointments.Delete(saved.Data.ToString());

            Assert.True(deleted.Success);
            Assert.DoesNotContain(await appointments.GetMedicalAppointment(), a => a.Name == "赵六");
        }

        [Fact]
        public async Task GroupDiseaseSituation_ItemStatisticsAndFollowUpRecords_AreComputedFromTheStore()
        {
            var registers = new PatientRegisterClientServices(_http, _log);
            var groups = new UnitGroupClientServices(_http, _log);
            // Groups 20003001 and 20003002 belong to batches B7 and B8. The registrations below
            // name only the group, so the batch number in the disease situation must come from the
            // group.
            await groups.SaveUnitGroup(new UnitGroupDTO { UnitNumber = "20003", GroupNumber = "20003001", UnitRecordNo = "B7" });
            await groups.SaveUnitGroup(new UnitGroupDTO { UnitNumber = "20003", GroupNumber = "20003002", UnitRecordNo = "B8" });
            foreach (var (peCode, groupNumber) in new[] { ("T1", "20003001"), ("T2", "20003001"), ("T3", "20003002") })
            {
                // as the registration screens save a group's person: the unit and the group, no batch
                await registers.SavePatientRegister(new RegisterInfoDTO
                {
                    MedicalArchiveDto = new MedicalArchiveDTO { Name = "团检" + peCode },
                    MedicalRegisterDto = new MedicalRegisterDTO { PECode = peCode, UnitNumber = "20003", GroupNumber = groupNumber, RegisterDate = DateTime.Now }
                });
            }
            var summaries = new MedicalSummaryClientServices(_http, _log);
            // T1 has two summaries and T2 one. No summary is saved for T3.
            await summaries.SaveMedicalSummaryDto(new MedicalSummaryDTO { PECode = "T1", CombinationNumber = "2001", CombinationName = "一般检查", DepartmentCode = "01" });
            await summaries.SaveMedicalSummaryDto(new MedicalSummaryDTO { PECode = "T1", CombinationNumber = "2002", CombinationName = "血常规", DepartmentCode = "03" });
            await summaries.SaveMedicalSummaryDto(new MedicalSummaryDTO { PECode = "T2", CombinationNumber = "2002", CombinationName = "血常规", DepartmentCode = "03" });
            // T1's 血红蛋白 result is one of the item's 常见结果, with a disease code
            await new ProjectResultsClientServices(_http, _log).SaveProjectResult(new ProjectResultsDTO { ProjectNumber = "1003", Result = "偏低", DiseaseCode = "1" });
            // Only T1 receives a result, so the detailed situation and the pie series are expected
            // to hold one entry each, with disease code 1.
            await new MedicalRecordDetailClientServices(_http, _log).UpdateMedicalRecordDetail(new List<MedicalRecordDetailDTO> { new MedicalRecordDetailDTO { PECode = "T1", ProjectNumber = "1003", CombinationCode = "2002", Result = "偏低" } });
            var followUps = new FollowUpRecordClientServices(_http, _log);
            await followUps.SaveFollowUpRecord(new FollowUpRecordDTO { PECode = "T1", Content = "电话随访", FollowUpDate = DateTime.Now, RegisterDate = DateTime.Now, Registrant = "管理员" });

            // The query filters by batch B7 from today's midnight to the next. T1 and T2 are in
            // B7's group, while T3, in B8's group, is left out.
            var situation = await registers.GetRegisterInfoDiseaseSituation(new RegisterInfoDTO
            {
                StartDateTime = DateTime.Today,
                EndDateTime = DateTime.Today.AddDays(1),
                MedicalRegisterDto = new MedicalRegisterDTO { UnitRecordNo = "B7" }
            });
            var statistics = new ItemsStatisticsClientServices(_http, _log);
            // An empty RegisterInfoDTO applies no filter. Department 03 is expected to count two
            // people, T1 and T2, who both have the 血常规 summary.
            var byDept = await statistics.GetItemDeptStatisticsDtos(new RegisterInfoDTO());
            // Filtering by department 03 is expected to leave a single entry, 血常规.
            var laboratory = await statistics.GetItemsStatisticsDtos(new RegisterInfoDTO { DeptCode = "03" });

            Assert.Equal(new[] { ("T1", "B7"), ("T2", "B7") }, situation.SummaryDiseaseSituationDTO.Select(p => (p.PECode, p.UnitRecordNo)).OrderBy(p => p));
            Assert.Equal(("T1", "1"), (Assert.Single(situation.DetailedDiseaseSituationDTO).PECode, situation.DetailedDiseaseSituationDTO[0].DiseaseCode));
            Assert.Equal("1", Assert.Single(situation.PieSeries).DiseaseCode);
            Assert.Equal("2", byDept.Single(d => d.ItemDeptCode == "03").PeopleNumber);
            Assert.Equal("血常规", Assert.Single(laboratory).ItemsName);
            Assert.Equal("电话随访", Assert.Single(await followUps.GetFollowUpRecord("T1")).Content);
            // Follow-ups are read per PE code, and T2 has none.
            Assert.Empty(await followUps.GetFollowUpRecord("T2"));
        }
    }
}
