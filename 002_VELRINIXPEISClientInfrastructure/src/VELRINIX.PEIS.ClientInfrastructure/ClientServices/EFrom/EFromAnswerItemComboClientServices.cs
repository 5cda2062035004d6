/*
 * Calls the remote endpoints that store, remove and read the combo rows belonging to an e-form
 * answer item. A save posts the whole list as one JSON body, while delete and read send just
 * answerItemId as a query parameter. All calls share the FullService address resolved in the
 * constructor. They fall back to an empty list or a default JsonDataResult when the reply is null,
 * and they log, then rethrow, exceptions.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace VELRINIX.PEIS.ClientInfrastructure.ClientServices.EFrom
{
    public class EFromAnswerItemComboClientServices: Infrastructure.Common.Http.InterfaceBase
    {
        public EFromAnswerItemComboClientServices(Infrastructure.Common.Http.IHttpHelper httpHelper, Infrastructure.Common.NLog.ILogUtil logUtil) :
            base(httpHelper, logUtil)
        {
            //添加业务接口 唯一标识 不可以重名和空值()
            ApiRouted = string.Format(ApiRouted, nameof(EFromAnswerItemComboClientServices).Replace("ClientServices", ""));
            FullService = GetTJFullServiceName(BusinessApi, ApiRouted);
        }
        public async Task<Infrastructure.Common.DataResult.JsonDataResult> SaveEFromAnswerItemComboList(List<VELRINIX.PEIS.DTO.BookingSystem.EFrom.EFromAnswerItemComboDTO> efromAnswerItemComboList)
        {
            var returnJsonDataResult = new Infrastructure.Common.DataResult.JsonDataResult();
   
            try
            {
                // The list is serialized once, so all combos for a save travel in a single
                // request.
                var jsonDataResult = await
                    BasePostInfoJsonAsync<Infrastructure.Common.DataResult.JsonDataResult>(
                       FullService, "SaveEFromAnswerItemComboList", ToJsonStr(efromAnswerItemComboList));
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

            // Callers get either the service's result or a default-constructed one, never null.
            return returnJsonDataResult;
        }
        
        public async Task<Infrastructure.Common.DataResult.JsonDataResult> DelEFromAnswerItemComboList(string answerItemId)
        {
            var returnJsonDataResult = new Infrastructure.Common.DataResult.JsonDataResult();
   
            try
            {
              
                // Deletion uses the GET helper keyed by answerItemId, matching how the relation
                // client deletes by templateId.
                var jsonDataResult = await
                    BaseGetInfoAsync<Infrastructure.Common.DataResult.JsonDataResult>(
                        FullService, "DelEFromAnswerItemComboList", "answerItemId",answerItemId);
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
        public async Task<List<VELRINIX.PEIS.DTO.BookingSystem.EFrom.EFromAnswerItemComboDTO>> GetEFromAnswerItemComboList(string answerItemId)
        {
            var returnEFromAnswerItemComboList = new List<VELRINIX.PEIS.DTO.BookingSystem.EFrom.EFromAnswerItemComboDTO>();
   
            try
            {
                // The variable named jsonDataResult holds the deserialized combo list, and a null
                // response leaves the empty list.
                var jsonDataResult = await
                    BaseGetInfoAsync<List<VELRINIX.PEIS.DTO.BookingSystem.EFrom.EFromAnswerItemComboDTO>>(
                        FullService, "GetEFromAnswerItemComboList", "answerItemId", answerItemId);
                if (jsonDataResult != null)
                {
                    returnEFromAnswerItemComboList = jsonDataResult;
                }
            }
            catch (Exception e)
            {
                // Each failure is written to LogUtil and the console and then rethrown unchanged
                // to the caller.
                LogUtil.Error(e);
                Console.WriteLine(e);
                throw;
            }

            return returnEFromAnswerItemComboList;
        }
    }

}
