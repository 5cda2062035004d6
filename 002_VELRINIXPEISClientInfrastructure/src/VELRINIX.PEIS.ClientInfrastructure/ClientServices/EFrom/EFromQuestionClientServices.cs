/*
 * Wraps the remote e-form question endpoints: listing questions without parameters, and saving or
 * deleting a single question by posting it as JSON. FullService is built once in the constructor
 * from BusinessApi and the class-derived route, and each method passes it with its own action
 * name. Every method swaps a null reply for an empty default and logs, then rethrows, failures.
 */
using VELRINIX.PEIS.DTO.BookingSystem.EFrom;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace VELRINIX.PEIS.ClientInfrastructure.ClientServices.EFrom
{
    public class EFromQuestionClientServices : Infrastructure.Common.Http.InterfaceBase
    {
        public EFromQuestionClientServices(Infrastructure.Common.Http.IHttpHelper httpHelper, Infrastructure.Common.NLog.ILogUtil logUtil) :
            base(httpHelper, logUtil)
        {
            //添加业务接口 唯一标识 不可以重名和空值()
            ApiRouted = string.Format(ApiRouted, nameof(EFromQuestionClientServices).Replace("ClientServices", ""));
            FullService = GetTJFullServiceName(BusinessApi, ApiRouted);
        }
        
        public async Task<List<EFormQuestionDTO>> GetQuestionList()
        {
            var returnEFormQuestionList = new List<EFormQuestionDTO>();
   
            try
            {
                // No query parameter is sent, and a null response keeps the empty list, so callers
                // never receive null.
                var questionList = await
                    BaseGetInfoByNoParamAsync<List<EFormQuestionDTO>>(
                       FullService, "GetQuestionList");
                if (questionList != null)
                {
                    returnEFormQuestionList = questionList;
                }
            }
            catch (Exception e)
            {
                LogUtil.Error(e);
                Console.WriteLine(e);
                throw;
            }

            return returnEFormQuestionList;
        }
        public async Task<Infrastructure.Common.DataResult.JsonDataResult> SaveQuestion(EFormQuestionDTO eformQuestionDto)
        {
            var returnJsonDataResult = new Infrastructure.Common.DataResult.JsonDataResult();
   
            try
            {
                // The question DTO is serialized with ToJsonStr and posted whole as the
                // SaveQuestion body.
                var jsonDataResult = await
                    BasePostInfoJsonAsync<Infrastructure.Common.DataResult.JsonDataResult>(
                       FullService, "SaveQuestion" ,ToJsonStr(eformQuestionDto));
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
        
        public async Task<Infrastructure.Common.DataResult.JsonDataResult> DelQuestion(EFormQuestionDTO eformQuestionDto)
        {
            var returnJsonDataResult = new Infrastructure.Common.DataResult.JsonDataResult();
    
            try
            {
                // Deletion also posts the full DTO rather than an id, matching DelTemplate and
                // DelAnswerItem.
                var jsonDataResult = await
                    BasePostInfoJsonAsync<Infrastructure.Common.DataResult.JsonDataResult>(
                        FullService, "DelQuestion", ToJsonStr(eformQuestionDto));
                if (jsonDataResult != null)
                {
                    returnJsonDataResult = jsonDataResult;
                }
            }
            catch (Exception e)
            {
                // The error is logged and printed, then rethrown unchanged to the caller.
                LogUtil.Error(e);
                Console.WriteLine(e);
                throw;
            }

            return returnJsonDataResult;
        }
    }

}
