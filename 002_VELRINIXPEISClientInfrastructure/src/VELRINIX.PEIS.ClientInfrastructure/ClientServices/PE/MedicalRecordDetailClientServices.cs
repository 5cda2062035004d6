/*
 * Handles medical record handover detail rows: fetch the rows for one examination code, and post a
 * batch of updated rows. The fetch rejects a null or empty code before any request is made and
 * turns a null reply into an empty list. Both calls log service errors and rethrow them.
 */
using VELRINIX.Infrastructure.Common.DataResult;
using VELRINIX.Infrastructure.Common.Http;
using VELRINIX.Infrastructure.Common.NLog;
using VELRINIX.PEIS.DTO;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace VELRINIX.PEIS.ClientInfrastructure.ClientServices.PE
{
    /// <summary>
    /// 病历交接纪录明细实现类
    /// </summary>
    public class MedicalRecordDetailClientServices : InterfaceBase
    {
        public MedicalRecordDetailClientServices(IHttpHelper httpHelper, ILogUtil logUtil) : base(httpHelper, logUtil)
        {
            ApiRouted = string.Format(ApiRouted, nameof(MedicalRecordDetailClientServices).Replace("ClientServices", ""));
            FullService = GetTJFullServiceName(SystemUrl, ApiRouted);
        }

        /// <summary>
        /// 调用webAPI去查询
        /// </summary>
        public async Task<List<MedicalRecordDetailDTO>> GetMedicalRecordDetailListByIdPECode(string pECode)
        {
            // This is thrown before the try, so this message-less exception is not logged, and an
            // empty code never reaches the service.
            if (string.IsNullOrEmpty(pECode))
                throw new Exception();

            List<MedicalRecordDetailDTO> returnMedicalRecordDetailList = new List<MedicalRecordDetailDTO>();
            try
            {
                // The parameter name is sent with the exact casing "pECode".
                List<MedicalRecordDetailDTO> t =
                    await BaseGetInfoAsync<List<MedicalRecordDetailDTO>>(FullService, nameof(GetMedicalRecordDetailListByIdPECode), "pECode", pECode);
                if (t != null)
                    returnMedicalRecordDetailList = t;
            }
            catch (Exception ex)
            {
                LogUtil.Error(ex);
                Console.WriteLine(ex);
                throw;
            }
            return returnMedicalRecordDetailList;
        }

        public async Task<JsonDataResult> UpdateMedicalRecordDetail(List<MedicalRecordDetailDTO> medicalRecordDetailDtos)
        {
            try
            {
                // All rows go in one JSON body, and the reply is returned as is.
                return await BasePostInfoAsync<JsonDataResult>(FullService, nameof(UpdateMedicalRecordDetail), ToJsonStr(medicalRecordDetailDtos));
            }
            catch (Exception ex)
            {
                LogUtil.Error(ex);
                Console.WriteLine(ex);
                throw;
            }
        }
    }
}
