/*
 * Wraps the remote endpoint for an examination's extended registration record: it reads the record
 * by pecode and posts updates through the shared base helpers. The constructor must build the
 * route first, because both methods address FullService.
 */
using System;
using System.Threading.Tasks;
using VELRINIX.Infrastructure.Common.DataResult;
using VELRINIX.Infrastructure.Common.Http;
using VELRINIX.Infrastructure.Common.NLog;
using VELRINIX.PEIS.DTO;

namespace VELRINIX.PEIS.ClientInfrastructure.ClientServices.PatientRegister
{
    public class MedicalRegisterExtendClientServices : InterfaceBase
	{
		
		public MedicalRegisterExtendClientServices(IHttpHelper httpHelper, ILogUtil logUtil) : base(httpHelper, logUtil)
		{
			// The route is formatted before FullService is built.
			// "MedicalRegisterExtendClientServices" without "ClientServices" gives
			// "MedicalRegisterExtend", which fills the inherited ApiRouted template that the next
			// line combines with SystemUrl.
			ApiRouted = string.Format(ApiRouted, "MedicalRegisterExtendClientServices".Replace("ClientServices", ""));
			FullService = GetTJFullServiceName(SystemUrl, ApiRouted);
		}

		public async Task<MedicalRegisterExtendDTO> GetMedicalRegisterExtend(string pecode)
		{
			if (string.IsNullOrEmpty(pecode))
			{
				throw new Exception();
			}

			// Starting from an empty DTO means a null reply still gives a non-null object;
			// failures are logged and rethrown.
			var returnMedicalRegisterExtendDto = new MedicalRegisterExtendDTO();
			try
			{
				var jsonDataResult = await BaseGetInfoAsync<MedicalRegisterExtendDTO>(FullService, "GetMedicalRegisterExtend", "pecode", pecode);
				if (jsonDataResult != null)
				{
					returnMedicalRegisterExtendDto = jsonDataResult;
				}

			}
			catch (Exception e)
			{
				LogUtil.Error(e);
				Console.WriteLine(e);
				throw;
			}

			return returnMedicalRegisterExtendDto;
		}




		public async Task<JsonDataResult> UpdateMedicalRegisterExtend(MedicalRegisterExtendDTO medicalRegisterExtendDto)
		{
			return await BasePostInfoAsync<JsonDataResult>(FullService, "UpdateMedicalRegisterExtend", ToJsonStr(medicalRegisterExtendDto));
		}
		
	}
}
