/*
 * Reads and writes medical advice records through the remote service: list all, list by department
 * code, save one and delete one. Each call names its remote action after the calling method and
 * sends data either as a named parameter or as the DTO serialized by ToJsonStr. The two list
 * methods turn a null reply into an empty list. The list and save methods log and rethrow errors,
 * while the delete lets errors reach the caller without logging them.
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
    /// 医嘱客户端服务实现类
    /// </summary>
    public class MedicalAdvicesClientServices : InterfaceBase
    {
        public MedicalAdvicesClientServices(IHttpHelper httpHelper, ILogUtil logUtil) : base(httpHelper, logUtil)
        {
            // Fills the route placeholder with "MedicalAdvices"; this must come before FullService
            // is built from the route.
            ApiRouted = string.Format(ApiRouted, nameof(MedicalAdvicesClientServices).Replace("ClientServices", ""));
            FullService = GetTJFullServiceName(SystemUrl, ApiRouted);// 拼接完整地址，包含"接口类"完整命名空间名称
        }

        public async Task<List<MedicalAdviceDTO>> GetMedicalAdvices()
        {
            List<MedicalAdviceDTO> returnMedicalAdvices = new List<MedicalAdviceDTO>();
            try
            {
                // A get request with no parameters; a null reply leaves the empty list in place.
                List<MedicalAdviceDTO> t = await BaseGetInfoByNoParamAsync<List<MedicalAdviceDTO>>(FullService, nameof(GetMedicalAdvices));
                if (t != null)
                    returnMedicalAdvices = t;
            }
            catch (Exception ex)
            {
                LogUtil.Error(ex);
                Console.WriteLine(ex);
                throw;
            }
            return returnMedicalAdvices;
        }

        /// <summary>
        /// 根据检查科室编码查询医嘱
        /// </summary>
        public async Task<List<MedicalAdviceDTO>> GetMedicalAdvicesByDeptCode(string deptCode)
        {
            List<MedicalAdviceDTO> returnMedicalAdvices = new List<MedicalAdviceDTO>();
            try
            {
                // deptCode is sent as the value of a parameter named "deptCode", and a null reply
                // yields the empty list.
                List<MedicalAdviceDTO> t = await 
                    BaseGetInfoAsync<List<MedicalAdviceDTO>>(FullService, nameof(GetMedicalAdvicesByDeptCode), "deptCode", deptCode);
                if (t != null)
                    returnMedicalAdvices = t;
            }
            catch (Exception ex)
            {
                LogUtil.Error(ex);
                Console.WriteLine(ex);
                throw;
            }
            return returnMedicalAdvices;
        }

        public async Task<JsonDataResult> SaveMedicalAdvices(MedicalAdviceDTO diseaseSituationDto)
        {
            try
            {
                // The DTO is serialized to JSON and posted, and the reply is returned as is, with
                // no null replacement.
                return await BasePostInfoAsync<JsonDataResult>(FullService, nameof(SaveMedicalAdvices), ToJsonStr(diseaseSituationDto));
            }
            catch (Exception ex)
            {
                LogUtil.Error(ex);
                Console.WriteLine(ex);
                throw;
            }
        }

        public async Task<JsonDataResult> DelMedicalAdvices(MedicalAdviceDTO diseaseSituationDto)
        {
            // There is no try/catch here, unlike the save, so a failure reaches the caller
            // unlogged.
            return await BasePostInfoAsync<JsonDataResult>(FullService, nameof(DelMedicalAdvices), ToJsonStr(diseaseSituationDto));
        }
    }
}
