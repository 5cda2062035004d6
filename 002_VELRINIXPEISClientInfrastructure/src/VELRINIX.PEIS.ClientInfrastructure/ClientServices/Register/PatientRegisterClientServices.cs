/*
 * Client-side proxy for the patient registration endpoints. Each call is either a get with one
 * named parameter or a post of a JSON-serialized object, sent against the route built in the
 * constructor. Key lookups reject a null or empty key with a bare Exception, replace a null reply
 * with an empty object or list, and log then rethrow failures. A few methods instead swallow
 * errors and return a default, so callers must check each method's policy rather than assume one.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using VELRINIX.Infrastructure.Common.DataResult;
using VELRINIX.Infrastructure.Common.Http;
using VELRINIX.Infrastructure.Common.NLog;
using VELRINIX.PEIS.DTO;
using VELRINIX.PEIS.DTO.BookingSystem.PE;

namespace VELRINIX.PEIS.ClientInfrastructure.ClientServices.Register
{

    public class PatientRegisterClientServices : InterfaceBase
	{
		
		public PatientRegisterClientServices(IHttpHelper httpHelper, ILogUtil logUtil) : base(httpHelper, logUtil)
		{
			// Route building matches the sibling services: the class name without "ClientServices"
			// yields "PatientRegister" for the inherited template, and FullService depends on this
			// being formatted first.
			ApiRouted = string.Format(ApiRouted, "PatientRegisterClientServices".Replace("ClientServices", ""));
			FullService = GetTJFullServiceName(SystemUrl, ApiRouted);
		}

		public async Task<JsonDataResult> SavePatientRegister(RegisterInfoDTO registerInfoDto)
		{
			return await BasePostInfoAsync<JsonDataResult>(FullService, "SavePatientRegister", ToJsonStr(registerInfoDto));
		}


		public async Task<JsonDataResult> SaveInformation(RegisterInfoDTO registerInfoDto)
		{
			return await BasePostInfoAsync<JsonDataResult>(FullService, "SaveInformation", ToJsonStr(registerInfoDto));
		}


		public async Task<JsonDataResult> SavePatientRegisters(List<RegisterInfoDTO> registerInfoDtos)
		{
			// The whole list is posted as one JSON body, so the batch goes out as a single request
			// rather than one call per item.
			return await BasePostInfoAsync<JsonDataResult>(FullService, "SavePatientRegisters", ToJsonStr(registerInfoDtos));
		}

		
		public async Task<JsonDataResult> UpdatePatientRegister(MedicalRegisterDTO medicalRegisterDto)
		{
			return await BasePostInfoAsync<JsonDataResult>(FullService, "UpdatePatientRegister", ToJsonStr(medicalRegisterDto));
		}


		public async Task<JsonDataResult> PEStatusChange(string peCode)
		{
			// Unlike the lookups, there is no empty check here; any peCode given, including null,
			// goes to the base helper unchanged.
			return await BaseGetInfoAsync<JsonDataResult>(FullService, "PEStatusChange","peCode",peCode);
		}



		public async Task<JsonDataResult> DeleteByPECode(string peCode)
		{
			return await BaseGetInfoAsync<JsonDataResult>(FullService, "DeleteByPECode", "peCode", peCode);
		}


		public async Task<MedicalRegisterDTO> GetMedicalRegisterByIdPECode(string pecode)
		{
			if (string.IsNullOrEmpty(pecode))
			{
				throw new Exception();
			}
			var returnMedicalRegisterDto = new MedicalRegisterDTO();
			try
			{
				// Only this call uses ConfigureAwait(false), so the code after the await may
				// resume without the caller's synchronization context; nothing that follows
				// touches UI state.
				var jsonDataResult = await BaseGetInfoAsync<MedicalRegisterDTO>(FullService, "GetMedicalRegisterByIdPECode", "pecode", pecode).ConfigureAwait(false);
				if (jsonDataResult != null)
				{
					returnMedicalRegisterDto = jsonDataResult;
				}

			}
			catch (Exception e)
			{
				LogUtil.Error(e);
				Console.WriteLine(e);
				throw;
			}

			return returnMedicalRegisterDto;
		}


		public async Task<int> UpdatePrintingNumber(string peCode)
		{
			try
			{
				var result = await BaseGetInfoAsync<int>(FullService, "UpdatePrintingNumber", "peCode", peCode);
				return result;
			}
			catch (Exception e)
			{
				LogUtil.Error(e);
				Console.WriteLine(e);
				// Failures are logged and turned into 0, so a caller cannot tell a failed update
				// from a server reply of 0.
				return 0;
			}
		}


		public async Task<int> UpdateReview(MedicalRegisterDTO medicalRegisterDto)
		{
			// The int the server sends is returned as is; there is no error handling here, so
			// failures propagate from the base helper.
			return await BasePostInfoAsync<int>(FullService, "UpdateReview", ToJsonStr(medicalRegisterDto));
		}


		public string GeneratePECode()
		{
			var returnResult = "";
			try
			{
				// This call is synchronous and uses the parameterless helper; a null reply leaves
				// the result as "", and exceptions are logged and rethrown.
				var jsonDataResult = BaseGetInfoByNoParam<string>(FullService, "GeneratePECode");

				if (jsonDataResult != null)
				{
					returnResult = jsonDataResult;
				}

			}
			catch (Exception e)
			{
				LogUtil.Error(e);
				Console.WriteLine(e);
				throw;
			}

			return returnResult;
		}


		public async Task<List<RegisterInfoSearchDTO>> GetRegisterInfoSearchsDto(RegisterInfoDTO registerInfoSearchDto)
        {
            return await BasePostInfoAsync<List<RegisterInfoSearchDTO>>(FullService, "GetRegisterInfoSearchsDto", ToJsonStr(registerInfoSearchDto));
        }


		public async Task<RegisterInfoDTO> GetRegisterInfoRecordDto(string PECode)
		{
			if (string.IsNullOrEmpty(PECode))
			{
				throw new Exception();
			}
			// The null-to-empty rule of the other lookups applies: an absent record comes back as
			// a fresh RegisterInfoDTO, so callers should check its contents rather than test for
			// null.
			var returnPatientRegisterDto = new RegisterInfoDTO();
			try
			{
				var jsonDataResult = await BaseGetInfoAsync<RegisterInfoDTO>(FullService, "GetRegisterInfoRecordDto", "PECode", PECode);
				if (jsonDataResult != null)
				{
					returnPatientRegisterDto = jsonDataResult;
				}

			}
			catch (Exception e)
			{
				LogUtil.Error(e);
				Console.WriteLine(e);
				throw;
			}

			return returnPatientRegisterDto;
		}



		public async Task<List<MedicalRegisterDTO>> GetRecordByUnitRecordNo(string unitRecordNo)
		{
			if (string.IsNullOrEmpty(unitRecordNo))
			{
				throw new Exception();
			}
			// A missing reply gives an empty list, so callers can iterate the result without a
			// null check.
			var returnPatientRegisterDto = new List<MedicalRegisterDTO>();
			try
			{
				var jsonDataResult = await BaseGetInfoAsync<List<MedicalRegisterDTO>>(FullService, "GetRecordByUnitRecordNo", "unitRecordNo", unitRecordNo);
				if (jsonDataResult != null)
				{
					returnPatientRegisterDto = jsonDataResult;
				}

			}
			catch (Exception e)
			{
				LogUtil.Error(e);
				Console.WriteLine(e);
				throw;
			}

			return returnPatientRegisterDto;
		}


		public async Task<List<MedicalRegisterDTO>> GetRecordByArchiveCode(string archiveCode)
		{
			if (string.IsNullOrEmpty(archiveCode))
			{
				throw new Exception();
			}
			var returnPatientRegisterDto = new List<MedicalRegisterDTO>();
			try
			{
				var jsonDataResult = await BaseGetInfoAsync<List<MedicalRegisterDTO>>(FullService, "GetRecordByArchiveCode", "archiveCode", archiveCode);
				if (jsonDataResult != null)
				{
					returnPatientRegisterDto = jsonDataResult;
				}

			}
			catch (Exception e)
			{
				LogUtil.Error(e);
				Console.WriteLine(e);
				throw;
			}

			return returnPatientRegisterDto;
		}


		public async Task<JsonDataResult> AllDelete(List<string> peCodes)
		{
			// An empty list throws before any request is sent; otherwise the codes are posted
			// together as one JSON array.
			if (peCodes.Count == 0)
			{
				throw new Exception();
			}

			var returnJsonDataResult = new JsonDataResult();

			try
			{
				var post = await BasePostInfoAsync<JsonDataResult>(FullService, "AllDelete", ToJsonStr(peCodes));
				if (post != null)
				{
					returnJsonDataResult = post;
				}
			}
			catch (Exception e)
			{
				LogUtil.Error(e);
				Console.WriteLine(e);
				throw;
			}

			return returnJsonDataResult;
		}


		public async Task<int> GetPECount(string archiveCode)
		{
			if (string.IsNullOrEmpty(archiveCode))
			{
				throw new Exception();
			}

			int returnPECount = 0;
			try
			{
				// Only the empty-code check above throws; errors from the request are logged and
				// swallowed, leaving the count at 0.
				returnPECount = await BaseGetInfoAsync<int>(FullService, "GetPECount", "archiveCode", archiveCode);
			}
			catch (Exception e)
			{
				LogUtil.Error(e);
				Console.WriteLine(e);
			}

			return returnPECount;
		}


		public async Task<JsonDataResult> SaveRegisterInfoRecord(List<MedicalAppointmentDTO> MedicalAppointmentDto)
		{
			try
			{
				// Failures are logged and rethrown, and whatever the post returned is passed back
				// with no null replacement, unlike AllDelete.
				var returnResult = await BasePostInfoAsync<JsonDataResult>(FullService, "SaveRegisterInfoRecord", ToJsonStr(MedicalAppointmentDto));
				return returnResult;
			}
			catch (Exception e)
			{
				LogUtil.Error(e);
				Console.WriteLine(e);
				throw;
			}
		}


		public async Task<List<RegisterInfoSearchDTO>> GetNotInspectedRegisterInfoSearchsDto(RegisterInfoDTO RegisterInfoSearchDto)
		{
			try
			{
				return await BasePostInfoAsync<List<RegisterInfoSearchDTO>>(FullService, "GetNotInspectedRegisterInfoSearchsDto", ToJsonStr(RegisterInfoSearchDto));
			}
			catch (Exception)
			{
				// Any exception becomes an empty list without being logged, which looks the same
				// as a search with no matches.
				return new List<RegisterInfoSearchDTO>();
			}
		}



		public async Task<RegisterInfoDiseaseSituationDTOs> GetRegisterInfoDiseaseSituation(RegisterInfoDTO registerInfoSearchDto)
		{
			return await BasePostInfoAsync<RegisterInfoDiseaseSituationDTOs>(FullService, "GetRegisterInfoDiseaseSituation", ToJsonStr(registerInfoSearchDto));
		}
		
	}
}
