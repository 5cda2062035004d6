/*
 * Gives typed access to the remote medical-archive endpoints, where the archive is looked up by ID
 * card number or by archive code, and updated or saved. The constructor derives FullService once.
 * Each method then calls the base GET or POST helpers with FullService, its own name as the
 * action, and either a query value or a JSON body. Lookups reject empty keys with an exception
 * before any request. Every failure is logged and rethrown.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using VELRINIX.Infrastructure.Common.DataResult;
using VELRINIX.Infrastructure.Common.Http;
using VELRINIX.Infrastructure.Common.NLog;
using VELRINIX.PEIS.DTO;

namespace VELRINIX.PEIS.ClientInfrastructure.ClientServices.MedicalArchive
{
    /// <summary>
    /// 体检存档客户端层
    /// </summary>
    public class MedicalArchiveClientServices : InterfaceBase
    {
        #region 构造

        /// <summary>
        /// 构造函数
        /// </summary>
        public MedicalArchiveClientServices(IHttpHelper httpHelper, ILogUtil logUtil) : base(httpHelper, logUtil)
        {
            // The Replace turns the literal into "MedicalArchive", which fills the ApiRouted
            // pattern. FullService is built next from that result, so the order of these two lines
            // matters.
            ApiRouted = string.Format(ApiRouted, "MedicalArchiveClientServices".Replace("ClientServices", ""));
            FullService = GetTJFullServiceName(SystemUrl, ApiRouted);
        }

        #endregion

        #region 查。体检存档

        /// <summary>
        /// 取体检存档
        /// </summary>
        public async Task<MedicalArchiveDTO> GetMedicalArchiveByIdCardNo(string IdcardNo)
        {
            // A null or empty ID card number throws a bare Exception, so no request is sent with a
            // blank key.
            if (string.IsNullOrEmpty(IdcardNo))
            {
                throw new Exception();
            }

            // An empty DTO is the fallback, so when the service answers null, callers get an empty
            // MedicalArchiveDTO rather than null.
            MedicalArchiveDTO returnMedicalArchiveDto =new MedicalArchiveDTO();
            try
            {
                // The query key is nameof(IdcardNo), the text "IdcardNo" in that exact casing, so
                // renaming the parameter alters the request.
                var result = await BaseGetInfoAsync<MedicalArchiveDTO>(FullService, nameof(GetMedicalArchiveByIdCardNo), nameof(IdcardNo),
                    IdcardNo);
                if (result != null)
                {
                    returnMedicalArchiveDto = result;
                }

            }
            catch (Exception ex)
            {
                LogUtil.Error(ex);
                Console.WriteLine(ex);
                throw;
            }

            return returnMedicalArchiveDto;
        }

        /// <summary>
        /// 按身份证号取体检存档列表
        /// </summary>
        public async Task<List<MedicalArchiveDTO>> GetMedicalArchiveByIdCardNos(string IdcardNo)
        {
            if (string.IsNullOrEmpty(IdcardNo))
            {
                throw new Exception();
            }

            List<MedicalArchiveDTO> returnMedicalArchiveDtos = new List<MedicalArchiveDTO>();
            try
            {
                // This method uses the same key and guard as the single lookup but requests the
                // plural action and returns a list, which defaults to empty when the service
                // answers null.
                var result = await BaseGetInfoAsync<List<MedicalArchiveDTO>>(FullService, nameof(GetMedicalArchiveByIdCardNos), nameof(IdcardNo),
                    IdcardNo);
                if (result != null)
                {
                    returnMedicalArchiveDtos = result;
                }

            }
            catch (Exception ex)
            {
                LogUtil.Error(ex);
                Console.WriteLine(ex);
                throw;
            }

            return returnMedicalArchiveDtos;
        }

        /// <summary>
        /// 取体检存档
        /// </summary>
        public async Task<MedicalArchiveDTO> GetMedicalArchiveByIdArchiveCode(string archiveCode)
        {
            // Lookup by archive code follows the same guard-then-fetch pattern, with the key
            // "archiveCode".
            if (string.IsNullOrEmpty(archiveCode))
            {
                throw new Exception();
            }

            MedicalArchiveDTO returnMedicalArchiveDto =new MedicalArchiveDTO();
            try
            {
                var result = await BaseGetInfoAsync<MedicalArchiveDTO>(FullService, nameof(GetMedicalArchiveByIdArchiveCode), nameof(archiveCode),
                    archiveCode);
                if (result != null)
                {
                    returnMedicalArchiveDto = result;
                }

            }
            catch (Exception ex)
            {
                LogUtil.Error(ex);
                Console.WriteLine(ex);
                throw;
            }

            return returnMedicalArchiveDto;
        }
     

        #endregion

        #region 改。体检存档

        /// <summary>
        /// 跟新体检存档
        /// </summary>
        public async Task<JsonDataResult> UpdateMedicalArchive(List<MedicalArchiveDTO> medicalArchiveList)
        {
            try
            {
                // The list is posted as a single JSON array. The response is returned as is, with
                // no default substitution.
                return await BasePostInfoAsync<JsonDataResult>(FullService,
                    nameof(UpdateMedicalArchive), ToJsonStr(medicalArchiveList));
            }
            catch (Exception ex)
            {
                LogUtil.Error(ex);
                Console.WriteLine(ex);
                throw;
            }
        }

        #endregion
        /// <summary>
        /// 保存体检存档
        /// </summary>
        public async Task<MedicalArchiveDTO> SaveMedicalArchive(MedicalArchiveDTO medicalArchive)
        {
            try
            {
                // Saving returns a MedicalArchiveDTO deserialized from the response rather than a
                // JsonDataResult, so the caller receives whatever archive object the service sends
                // back.
                return await BasePostInfoAsync<MedicalArchiveDTO>(FullService,
                    nameof(SaveMedicalArchive), ToJsonStr(medicalArchive));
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
