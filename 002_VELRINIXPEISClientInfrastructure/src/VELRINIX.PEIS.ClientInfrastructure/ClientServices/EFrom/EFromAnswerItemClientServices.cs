/*
 * Wraps the remote endpoints for e-form answer items: reading the items of a question or a single
 * item by id, and saving or deleting one item by posting it as JSON. Reads pass one id as a query
 * parameter, while writes serialize the whole DTO. All four methods share the FullService address
 * built once in the constructor. They replace a null response with an empty default and log, then
 * rethrow, any exception.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace VELRINIX.PEIS.ClientInfrastructure.ClientServices.EFrom
{
    public class EFromAnswerItemClientServices : Infrastructure.Common.Http.InterfaceBase
    {
        public EFromAnswerItemClientServices(Infrastructure.Common.Http.IHttpHelper httpHelper, Infrastructure.Common.NLog.ILogUtil logUtil) :
            base(httpHelper, logUtil)
        {
            //添加业务接口 唯一标识 不可以重名和空值()
            ApiRouted = string.Format(ApiRouted, nameof(EFromAnswerItemClientServices).Replace("ClientServices", ""));
            FullService = GetTJFullServiceName(BusinessApi, ApiRouted);
        }
        public async Task<List<VELRINIX.PEIS.DTO.BookingSystem.EFrom.EFromAnswerItemDTO>> GetAnswerItemList(string questionId)
        {
            var returnAnswerItemList = new List<VELRINIX.PEIS.DTO.BookingSystem.EFrom.EFromAnswerItemDTO>();
   
            try
            {
                // questionId is passed through as given; unlike the disease situation client, no
                // empty check is made here.
                var answerItemList = await
                    BaseGetInfoAsync<List<VELRINIX.PEIS.DTO.BookingSystem.EFrom.EFromAnswerItemDTO>>(
                        FullService, "GetAnswerItemList" ,"questionId",questionId);
                if (answerItemList != null)
                {
                    returnAnswerItemList = answerItemList;
                }
            }
            catch (Exception e)
            {
                LogUtil.Error(e);
                Console.WriteLine(e);
                throw;
            }

            return returnAnswerItemList;
        }
        public async Task<DTO.BookingSystem.EFrom.EFromAnswerItemDTO> GetAnswerItem(string answerId)
        {
            // A new empty DTO is the fallback, so a null reply gives callers an object with
            // default field values rather than null.
            var returnAnswerItem = new VELRINIX.PEIS.DTO.BookingSystem.EFrom.EFromAnswerItemDTO();
   
            try
            {
                var answerItem = await
                    BaseGetInfoAsync<DTO.BookingSystem.EFrom.EFromAnswerItemDTO>(
                        FullService, "GetAnswerItem" ,"answerId",answerId);
                if (answerItem != null)
                {
                    returnAnswerItem = answerItem;
                }
            }
            catch (Exception e)
            {
                LogUtil.Error(e);
                Console.WriteLine(e);
                throw;
            }

            // Returns the service's own object when one arrived, otherwise the empty fallback.
            return returnAnswerItem;
        }
        public async Task<Infrastructure.Common.DataResult.JsonDataResult> SaveAnswerItem(VELRINIX.PEIS.DTO.BookingSystem.EFrom.EFromAnswerItemDTO efromAnswerItemDto)
        {
            var returnJsonDataResult = new Infrastructure.Common.DataResult.JsonDataResult();
   
            try
            {
                // SaveAnswerItem and DelAnswerItem differ only in the action name; both send
                // ToJsonStr of the DTO as the request body.
                var jsonDataResult = await
                    BasePostInfoJsonAsync<Infrastructure.Common.DataResult.JsonDataResult>(
                       FullService, "SaveAnswerItem", ToJsonStr(efromAnswerItemDto));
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
        
        public async Task<Infrastructure.Common.DataResult.JsonDataResult> DelAnswerItem(VELRINIX.PEIS.DTO.BookingSystem.EFrom.EFromAnswerItemDTO efromAnswerItemDto)
        {
            var returnJsonDataResult = new Infrastructure.Common.DataResult.JsonDataResult();
    
            try
            {
                // Deletion posts the entire DTO, not only its id, to the DelAnswerItem action.
                var jsonDataResult = await
                    BasePostInfoJsonAsync<Infrastructure.Common.DataResult.JsonDataResult>(
                        FullService, "DelAnswerItem", ToJsonStr(efromAnswerItemDto));
                if (jsonDataResult != null)
                {
                    returnJsonDataResult = jsonDataResult;
                }
            }
            catch (Exception e)
            {
                // Logging happens before the rethrow, so every failed call is recorded even when
                // the caller handles the exception.
                LogUtil.Error(e);
                Console.WriteLine(e);
                throw;
            }

            return returnJsonDataResult;
        }
    }

}
