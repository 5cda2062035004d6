/*
 * Reads and writes e-form answer records through the remote service, keyed by formNo. Reads and
 * the delete send formNo as query data, or nothing at all for the record list, while saves post
 * the whole answer list as one JSON body. FullService is resolved once in the constructor and
 * shared by every call. Each call turns a null reply into an empty list or a default
 * JsonDataResult and logs, then rethrows, any exception.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace VELRINIX.PEIS.ClientInfrastructure.ClientServices.EFrom
{
    public class EFromAnswerRecordClientServices : Infrastructure.Common.Http.InterfaceBase
    {
        public EFromAnswerRecordClientServices(Infrastructure.Common.Http.IHttpHelper httpHelper, Infrastructure.Common.NLog.ILogUtil logUtil) :
            base(httpHelper, logUtil)
        {
            //添加业务接口 唯一标识 不可以重名和空值()
            ApiRouted = string.Format(ApiRouted, nameof(EFromAnswerRecordClientServices).Replace("ClientServices", ""));
            FullService = GetTJFullServiceName(BusinessApi, ApiRouted);
        }
        
        public async Task<List<VELRINIX.PEIS.DTO.BookingSystem.EFrom.EFromRecordDTO>> GetEFromRecordList()
        {
            var returnEFromAnswerRecordList = new List<VELRINIX.PEIS.DTO.BookingSystem.EFrom.EFromRecordDTO>();
   
            try
            {
              
                // This list returns EFromRecordDTO items, a different type from the answer records
                // read by formNo below, and needs no parameter.
                var jsonDataResult = await
                    BaseGetInfoByNoParamAsync<List<VELRINIX.PEIS.DTO.BookingSystem.EFrom.EFromRecordDTO>>(
                        FullService, "GetEFromRecordList");
                if (jsonDataResult != null)
                {
                    returnEFromAnswerRecordList = jsonDataResult;
                }
            }
            catch (Exception e)
            {
                LogUtil.Error(e);
                Console.WriteLine(e);
                throw;
            }

            // A null reply from the service leaves the empty list, so callers can iterate the
            // result without a null check.
            return returnEFromAnswerRecordList;
        }
        public async Task<List<VELRINIX.PEIS.DTO.BookingSystem.EFrom.EFromAnswerRecordDTO>> GetEFromAnswerRecordList(string formNo)
        {
            var returnEFromAnswerRecordList = new List<VELRINIX.PEIS.DTO.BookingSystem.EFrom.EFromAnswerRecordDTO>();
   
            try
            {
              
                // formNo is forwarded as is, with no empty check before the request.
                var jsonDataResult = await
                    BaseGetInfoAsync<List<VELRINIX.PEIS.DTO.BookingSystem.EFrom.EFromAnswerRecordDTO>>(
                        FullService, "GetEFromAnswerRecordList", "formNo",formNo);
                if (jsonDataResult != null)
                {
                    returnEFromAnswerRecordList = jsonDataResult;
                }
            }
            catch (Exception e)
            {
                LogUtil.Error(e);
                Console.WriteLine(e);
                throw;
            }

            return returnEFromAnswerRecordList;
        }
        public async Task<Infrastructure.Common.DataResult.JsonDataResult> SaveEFromAnswerRecordList(List<VELRINIX.PEIS.DTO.BookingSystem.EFrom.EFromAnswerRecordDTO> efromAnswerRecordList)
        {
            var returnJsonDataResult = new Infrastructure.Common.DataResult.JsonDataResult();
   
            try
            {
                // Every record in the list is serialized into one body, so a save sends all
                // answers for the request together.
                var jsonDataResult = await
                    BasePostInfoJsonAsync<Infrastructure.Common.DataResult.JsonDataResult>(
                       FullService, "SaveEFromAnswerRecordList", ToJsonStr(efromAnswerRecordList));
                if (jsonDataResult != null)
                {
                    returnJsonDataResult = jsonDataResult;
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
        
        public async Task<Infrastructure.Common.DataResult.JsonDataResult> DelEFromAnswerRecordList(string formNo)
        {
            var returnJsonDataResult = new Infrastructure.Common.DataResult.JsonDataResult();
   
            try
            {
              
                // Deletion is a GET with formNo as the only parameter, so the service decides
                // which records belong to that form.
                var jsonDataResult = await
                    BaseGetInfoAsync<Infrastructure.Common.DataResult.JsonDataResult>(
                        FullService, "DelEFromAnswerRecordList", "formNo",formNo);
                if (jsonDataResult != null)
                {
                    returnJsonDataResult = jsonDataResult;
                }
            }
            catch (Exception e)
            {
                // Failures are logged and printed, then rethrown so the caller still receives the
                // original exception.
                LogUtil.Error(e);
                Console.WriteLine(e);
                throw;
            }

            return returnJsonDataResult;
        }
        
    }

}
