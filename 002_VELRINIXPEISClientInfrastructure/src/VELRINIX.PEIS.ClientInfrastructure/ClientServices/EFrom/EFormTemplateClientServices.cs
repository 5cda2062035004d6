/*
 * Wraps the remote e-form template endpoints: listing templates, and saving or deleting one
 * template by posting it as JSON. The constructor resolves FullService once from BusinessApi and a
 * route built from the class name, and every call reuses it with its own action name. Each method
 * starts from an empty default and replaces it only when the service returns a non-null body. On
 * an exception it logs to LogUtil and the console before rethrowing.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace VELRINIX.PEIS.ClientInfrastructure.ClientServices.EFrom
{
    public class EFormTemplateClientServices : Infrastructure.Common.Http.InterfaceBase
    {
        public EFormTemplateClientServices(Infrastructure.Common.Http.IHttpHelper httpHelper, Infrastructure.Common.NLog.ILogUtil logUtil) :
            base(httpHelper, logUtil)
        {
            //添加业务接口 唯一标识 不可以重名和空值()
            ApiRouted = string.Format(ApiRouted, nameof(EFormTemplateClientServices).Replace("ClientServices", ""));
            FullService = GetTJFullServiceName(BusinessApi, ApiRouted);
        }
        
        public async Task<List<VELRINIX.PEIS.DTO.BookingSystem.EFrom.EFormTemplateDTO>> GetTemplateList()
        {
            var returnTemplateList = new List<VELRINIX.PEIS.DTO.BookingSystem.EFrom.EFormTemplateDTO>();
   
            try
            {
                // The list request sends no query parameter, and a null response leaves the empty
                // list in place, so callers never receive null.
                var templateList = await
                    BaseGetInfoByNoParamAsync<List<VELRINIX.PEIS.DTO.BookingSystem.EFrom.EFormTemplateDTO>>(
                       FullService, "GetTemplateList" );
                if (templateList != null)
                {
                    returnTemplateList = templateList;
                }
            }
            catch (Exception e)
            {
                LogUtil.Error(e);
                Console.WriteLine(e);
                throw;
            }

            return returnTemplateList;
        }
        public async Task<Infrastructure.Common.DataResult.JsonDataResult> SaveTemplate(VELRINIX.PEIS.DTO.BookingSystem.EFrom.EFormTemplateDTO eformTemplateDto)
        {
            var returnJsonDataResult = new Infrastructure.Common.DataResult.JsonDataResult();
   
            try
            {
                // The whole DTO is serialized with ToJsonStr and posted as the body of the
                // SaveTemplate action.
                var jsonDataResult = await
                    BasePostInfoJsonAsync<Infrastructure.Common.DataResult.JsonDataResult>(
                       FullService, "SaveTemplate" ,ToJsonStr(eformTemplateDto));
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
        
        public async Task<Infrastructure.Common.DataResult.JsonDataResult> DelTemplate(VELRINIX.PEIS.DTO.BookingSystem.EFrom.EFormTemplateDTO eformTemplateDto)
        {
            // When the service returns no body, this default-constructed JsonDataResult is
            // returned instead of null.
            var returnJsonDataResult = new Infrastructure.Common.DataResult.JsonDataResult();
    
            try
            {
                var jsonDataResult = await
                    BasePostInfoJsonAsync<Infrastructure.Common.DataResult.JsonDataResult>(
                        FullService, "DelTemplate", ToJsonStr(eformTemplateDto));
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
    }

}
