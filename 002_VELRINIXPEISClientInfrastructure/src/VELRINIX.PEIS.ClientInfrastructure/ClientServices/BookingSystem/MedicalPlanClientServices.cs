/*
 * Wraps the remote medical-plan endpoints of the booking service in typed C# calls. The
 * constructor builds FullService once, and every method then sends a GET or POST to FullService
 * plus an action name. Query values are sent in the URL, and DTO bodies are sent as JSON through
 * ToJsonStr. Most list and single-result methods start from an empty default and keep it when the
 * service returns null, so callers rarely see null. Failures are logged to LogUtil and the console
 * and are then rethrown, with one exception that returns the empty list instead.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using VELRINIX.Infrastructure.Common.DataResult;
using VELRINIX.Infrastructure.Common.Http;
using VELRINIX.Infrastructure.Common.NLog;
using VELRINIX.PEIS.DTO;

namespace VELRINIX.PEIS.ClientInfrastructure.ClientServices.BookingSystem
{
    public class MedicalPlanClientServices : InterfaceBase
    {
        public MedicalPlanClientServices(IHttpHelper httpHelper, ILogUtil logUtil) : base(httpHelper,
            logUtil)
        {
            // "MedicalPlanClientServices".Replace("ClientServices", "") yields "MedicalPlan",
            // which is substituted into the format pattern that ApiRouted holds from the base
            // class. This must run before FullService is built on the next line, because that line
            // reads the formatted ApiRouted.
            ApiRouted =
                string.Format(ApiRouted, "MedicalPlanClientServices".Replace("ClientServices", ""));
            FullService = GetTJFullServiceName(SystemUrl, ApiRouted);
        }

        #region 获取列表

        /// <summary>
        /// 取所有体检套餐
        /// </summary>
        public List<V_MedicalPlanMasterDTO> GetAllMedicalPlans()
        {
            // Starting with an empty list means a null response from the service reaches the
            // caller as an empty list, not as null.
            List<V_MedicalPlanMasterDTO> returnList = new List<V_MedicalPlanMasterDTO>();

            try
            {
                // nameof gives the literal "GetAllMedicalPlans", which is used as the remote
                // action name, so renaming this method also changes the endpoint it requests.
                var result =
                    BaseGetInfoByNoParam<List<V_MedicalPlanMasterDTO>>(FullService, nameof(GetAllMedicalPlans));
                if (result != null)
                {
                    returnList = result;
                }
            }
            catch (Exception ex)
            {
                LogUtil.Error(ex);
                Console.WriteLine(ex);
                // A bare throw keeps the original stack trace after the error has been written to
                // both LogUtil and the console.
                throw;
            }

            return returnList;
        }

        /// <summary>
        /// 取套餐-项目
        /// </summary>
        public JsonDataResult GetProduct(MedicalPlanDetailsDTO triageConfigDto)
        {
            // The DTO is serialized to JSON and posted as the request body. There is no try/catch,
            // so errors reach the caller without being logged here, and the result is returned as
            // received.
            string paraData = ToJsonStr(triageConfigDto);

            return BasePostInfo<JsonDataResult>(FullService, nameof(GetProduct), paraData);
        }

        /// <summary>
        /// 根据体检套餐代码获取套餐明细
        /// </summary>
        public List<MedicalPlanDetailsDTO> GetProductByMedicalPlanCode(string MedicalPlanCode)
        {
            // nameof(MedicalPlanCode) makes the query key "MedicalPlanCode" with the parameter's
            // capital M, so renaming the parameter changes the key the service receives.
            return BaseGetInfo<List<MedicalPlanDetailsDTO>>(FullService, nameof(GetProductByMedicalPlanCode),
                nameof(MedicalPlanCode), MedicalPlanCode);
        }

        /// <summary>
        /// 根据体检套餐代码获取某日期剩余可预约数（日期键值对）
        /// </summary>
        public Dictionary<int, int> GetCanAppointmentNumber(string medicalPlanCode,
            DateTime calendarDate)
        {
            // A null or empty plan code throws a bare Exception before any request is made.
            if (string.IsNullOrEmpty(medicalPlanCode))
            {
                throw new Exception();
            }

            Dictionary<int, int> returnDict = new Dictionary<int, int>();

            try
            {
                // Unlike the other methods, this query string is built by hand. For code "P01" it
                // becomes FullService +
                // "GetCanAppointmentNumber?medicalPlanCode=P01&calendarDate=" followed by the date
                // text. That text comes from DateTime's default ToString, so it follows the
                // current culture, and neither value is escaped here.
                var result =
                    HttpHelper.HttpGet($"{FullService}{nameof(GetCanAppointmentNumber)}?{nameof(medicalPlanCode)}={medicalPlanCode}&{nameof(calendarDate)}={calendarDate}");

                if (result != null)
                {
                    // The raw response text is deserialized by ToObj into an int-to-int
                    // dictionary. A null response leaves the empty dictionary created above.
                    returnDict = ToObj<Dictionary<int, int>>(result);
                }
            }
            catch (Exception ex)
            {
                LogUtil.Error(ex);
                Console.WriteLine(ex);
                throw;
            }

            return returnDict;
        }

        /// <summary>
        /// 取套餐列表
        /// </summary>
        public List<MedicalPlanTypeDTO> GetMedicalPlanList()
        {
            List<MedicalPlanTypeDTO> returnList = new List<MedicalPlanTypeDTO>();

            try
            {
                var result =
                    BaseGetInfoByNoParam<List<MedicalPlanTypeDTO>>(FullService, nameof(GetMedicalPlanList));
                if (result != null)
                {
                    returnList = result;
                }
            }
            catch (Exception ex)
            {
                LogUtil.Error(ex);
                Console.WriteLine(ex);
                throw;
            }

            return returnList;
        }

        /// <summary>
        /// 取所有的项目和组合项目DTO列表
        /// </summary>
        public List<PEItemCodeDTO> GetAllCombinationListDto()
        {
            // GetAllCombinationListDto uses the same fetch-and-default pattern but requests its
            // own action name.
            List<PEItemCodeDTO> returnList = new List<PEItemCodeDTO>();

            try
            {
                var result =
                    BaseGetInfoByNoParam<List<PEItemCodeDTO>>(FullService, nameof(GetAllCombinationListDto));
                if (result != null)
                {
                    returnList = result;
                }
            }
            catch (Exception ex)
            {
                LogUtil.Error(ex);
                // There is no rethrow here. On failure this method logs the error and returns the
                // empty list, so a caller cannot tell a failed call from an empty result.
                Console.WriteLine(ex);
            }


            return returnList;
        }

        /// <summary>
        /// 取所有项目代码
        /// </summary>
        public List<PEItemCodeDTO> GetAllProjectCodeDtoList()
        {
            List<PEItemCodeDTO> returnList = new List<PEItemCodeDTO>();

            try
            {
                var result =
                    BaseGetInfoByNoParam<List<PEItemCodeDTO>>(FullService, nameof(GetAllProjectCodeDtoList));
                if (result != null)
                {
                    returnList = result;
                }
            }
            catch (Exception ex)
            {
                LogUtil.Error(ex);
                Console.WriteLine(ex);
                throw;
            }

            return returnList;
        }

        /// <summary>
        /// 取Dept下所有项目代码
        /// </summary>
        public async Task<List<PEItemCodeDTO>> GetProjectCodeDtoList(string deptCode)
        {
            List<PEItemCodeDTO> returnProjectCodeDtoList = new List<PEItemCodeDTO>();
            try
            {
                // This is the async counterpart of the lookups above. deptCode is sent under the
                // query key "deptCode", and the empty list is kept when the awaited result is
                // null.
                var result =
                    await BaseGetInfoAsync<List<PEItemCodeDTO>>(FullService, nameof(GetProjectCodeDtoList),
                        nameof(deptCode), deptCode);
                if (result != null)
                {
                    returnProjectCodeDtoList = result;
                }
            }
            catch (Exception ex)
            {
                LogUtil.Error(ex);
                Console.WriteLine(ex);
                throw;
            }

            return returnProjectCodeDtoList;
        }

        /// <summary>
        /// 保存或更新项目
        /// </summary>
        public async Task<JsonDataResult> SaveProjectCodeDto(PEItemCodeDTO projectCodeDto)
        {
            // A fresh JsonDataResult is returned when the service answers null, so callers always
            // get an object from this method.
            JsonDataResult returnJsonDataResult = new JsonDataResult();
            try
            {
                var result = await BasePostInfoAsync<JsonDataResult>(FullService,
                    nameof(SaveProjectCodeDto), ToJsonStr(projectCodeDto));
                if (result != null)
                {
                    returnJsonDataResult = result;
                }
            }
            catch (Exception ex)
            {
                LogUtil.Error(ex);
                Console.WriteLine(ex);
                throw;
            }

            return returnJsonDataResult;
        }

        /// <summary>
        /// 删除项目
        /// </summary>
        public async Task<JsonDataResult> DelProjectCodeDto(PEItemCodeDTO projectCodeDto)
        {
            JsonDataResult returnJsonDataResult = new JsonDataResult();
            try
            {
                // This mirrors SaveProjectCodeDto but targets the DelProjectCodeDto action with
                // the same DTO serialized as JSON.
                var result = await BasePostInfoAsync<JsonDataResult>(FullService,
                    nameof(DelProjectCodeDto), ToJsonStr(projectCodeDto));
                if (result != null)
                {
                    returnJsonDataResult = result;
                }
            }
            catch (Exception ex)
            {
                LogUtil.Error(ex);
                Console.WriteLine(ex);
                throw;
            }

            return returnJsonDataResult;
        }

        /// <summary>
        /// 取所有体检套餐
        /// </summary>
        public List<MedicalPlanTypeDTO> GetAllMedicalPlanList()
        {
            List<MedicalPlanTypeDTO> returnList = new List<MedicalPlanTypeDTO>();

            try
            {
                // This requests GetAllMedicalPlanList, a separate action from GetMedicalPlanList
                // even though both return MedicalPlanTypeDTO lists.
                var result =
                    BaseGetInfoByNoParam<List<MedicalPlanTypeDTO>>(FullService, nameof(GetAllMedicalPlanList));
                if (result != null)
                {
                    returnList = result;
                }
            }
            catch (Exception ex)
            {
                LogUtil.Error(ex);
                Console.WriteLine(ex);
                throw;
            }

            return returnList;
        }


        #endregion

        //删除套餐
        public async Task<JsonDataResult> DelMedicalPlan(MedicalPlanTypeDTO medicalPlanTypeDto)
        {
            try
            {
                // The awaited result is returned directly, without the null-to-default
                // substitution used above. Because the await sits inside the try, faults from the
                // async call are also caught, logged and rethrown.
                return await BasePostInfoAsync<JsonDataResult>(FullService, nameof(DelMedicalPlan),
                    ToJsonStr(medicalPlanTypeDto));
            }
            catch (Exception ex)
            {
                LogUtil.Error(ex);
                Console.WriteLine(ex);
                throw;
            }
        }

        //保存套餐
        public async Task<JsonDataResult> SaveMedicalPlans(MedicalPlanTypeDTO medicalPlanTypeDto)
        {
            try
            {
                return await BasePostInfoAsync<JsonDataResult>(FullService, nameof(SaveMedicalPlans),
                    ToJsonStr(medicalPlanTypeDto));
            }
            catch (Exception ex)
            {
                LogUtil.Error(ex);
                Console.WriteLine(ex);
                throw;
            }
        }

        /// <summary>
        /// The whole MedicalPlanTypeDTO, not a list of details, is posted as JSON to the
        /// DelMedicalPlanDetails action.
        /// </summary>
        public async Task<JsonDataResult> DelMedicalPlanDetails(MedicalPlanTypeDTO medicalPlanTypeDto)
        {
            try
            {
                return await BasePostInfoAsync<JsonDataResult>(FullService, nameof(DelMedicalPlanDetails),
                    ToJsonStr(medicalPlanTypeDto));
            }
            catch (Exception ex)
            {
                LogUtil.Error(ex);
                Console.WriteLine(ex);
                throw;
            }
        }

        public async Task<JsonDataResult> SaveMedicalPlanDetails(
            List<MedicalPlanDetailsDTO> medicalPlanDetailsDtoList)
        {
            try
            {
                // The entire detail list is serialized as one JSON array and sent in a single
                // POST.
                return await BasePostInfoAsync<JsonDataResult>(FullService, nameof(SaveMedicalPlanDetails),
                    ToJsonStr(medicalPlanDetailsDtoList));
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
