/*
 * Calls the remote e-form template relation endpoints, which save, delete or read the relation
 * rows attached to a template. Saving posts the whole list as one JSON body, while deleting and
 * reading pass only a templateId as a query parameter. FullService is set once in the constructor
 * and shared by all three calls. Every call substitutes an empty default for a null response and
 * logs, then rethrows, failures.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace VELRINIX.PEIS.ClientInfrastructure.ClientServices.EFrom
{
    public class EFormTemplateRelationClientServices : Infrastructure.Common.Http.InterfaceBase
    {
        public EFormTemplateRelationClientServices(Infrastructure.Common.Http.IHttpHelper httpHelper, Infrastructure.Common.NLog.ILogUtil logUtil) :
            base(httpHelper, logUtil)
        {
            //添加业务接口 唯一标识 不可以重名和空值()
            ApiRouted = string.Format(ApiRouted, nameof(EFormTemplateRelationClientServices).Replace("ClientServices", ""));
            FullService = GetTJFullServiceName(BusinessApi, ApiRouted);
        }
        
        public async Task<Infrastructure.Common.DataResult.JsonDataResult> SaveEFromTemplateRelationList(List<VELRINIX.PEIS.DTO.BookingSystem.EFrom.EFormTemplateRelationDTO> efromTemplateRelationList)
        {
            var returnJsonDataResult = new Infrastructure.Common.DataResult.JsonDataResult();
   
            try
            {
                // The list is serialized in a single call, so all relations for the request travel
                // in one POST; an empty list is still sent.
                var jsonDataResult = await
                    BasePostInfoJsonAsync<Infrastructure.Common.DataResult.JsonDataResult>(
                       FullService, "SaveEFromTemplateRelationList", ToJsonStr(efromTemplateRelationList));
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
        
        public async Task<Infrastructure.Common.DataResult.JsonDataResult> DelEFromTemplateRelationList(string templateId)
        {
            var returnJsonDataResult = new Infrastructure.Common.DataResult.JsonDataResult();
   
            try
            {
              
                // Deletion goes through a GET helper with templateId as the only parameter, unlike
                // DelTemplate, which posts the full DTO.
                var jsonDataResult = await
                    BaseGetInfoAsync<Infrastructure.Common.DataResult.JsonDataResult>(
                        FullService, "DelEFromTemplateRelationList", "templateId",templateId);
                if (jsonDataResult != null)
                {
                    returnJsonDataResult = jsonDataResult;
                }
            }
            catch (Exception e)
            {
                // Failures are logged through LogUtil and printed to the console before the
                // original exception propagates to the caller.
                LogUtil.Error(e);
                Console.WriteLine(e);
                throw;
            }

            return returnJsonDataResult;
        }
        public async Task<List<VELRINIX.PEIS.DTO.BookingSystem.EFrom.EFormTemplateRelationDTO>> GetEFromTemplateRelationList(string templateId)
        {
            var returnEFormTemplateRelationList = new List<VELRINIX.PEIS.DTO.BookingSystem.EFrom.EFormTemplateRelationDTO>();
   
            try
            {
              
                // Despite its name, jsonDataResult here holds the deserialized relation list, and
                // a null reply yields an empty list.
                var jsonDataResult = await
                    BaseGetInfoAsync<List<VELRINIX.PEIS.DTO.BookingSystem.EFrom.EFormTemplateRelationDTO>>(
                        FullService, "GetEFromTemplateRelationList", "templateId", templateId);
                if (jsonDataResult != null)
                {
                    returnEFormTemplateRelationList = jsonDataResult;
                }
            }
            catch (Exception e)
            {
                LogUtil.Error(e);
                Console.WriteLine(e);
                throw;
            }

            return returnEFormTemplateRelationList;
        }
    }

}
