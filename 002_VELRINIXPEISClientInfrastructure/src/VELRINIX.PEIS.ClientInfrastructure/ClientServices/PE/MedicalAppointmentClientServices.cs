/*
 * Handles individual examination appointments: list all, search by criteria, update state, save a
 * batch, check a batch for repeats and delete by id. Plain reads and the delete use get requests,
 * while search criteria and DTOs are serialized with ToJsonStr and posted. Only the two list
 * methods replace null replies and log errors before rethrowing. The other four return the service
 * reply directly and let exceptions pass through unlogged.
 */
using VELRINIX.Infrastructure.Common.DataResult;
using VELRINIX.Infrastructure.Common.Http;
using VELRINIX.Infrastructure.Common.NLog;
using VELRINIX.PEIS.DTO;
using VELRINIX.PEIS.DTO.BookingSystem.PE;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace VELRINIX.PEIS.ClientInfrastructure.ClientServices.PE
{
    public class MedicalAppointmentClientServices : InterfaceBase
    {
        public MedicalAppointmentClientServices(IHttpHelper httpHelper, ILogUtil logUtil) : base(httpHelper, logUtil)
        {
            // The route placeholder gets "MedicalAppointment"; this must precede the FullService
            // line.
            ApiRouted = string.Format(ApiRouted, nameof(MedicalAppointmentClientServices).Replace("ClientServices", ""));
            FullService = GetTJFullServiceName(SystemUrl, ApiRouted);// 拼接完整地址，包含"接口类"完整命名空间名称
        }
        /// <summary>
        /// 获取个检预约列表
        /// </summary>
        public async Task<List<MedicalAppointmentDTO>> GetMedicalAppointment()
        {
            List<MedicalAppointmentDTO> returnMedicalAppointments = new List<MedicalAppointmentDTO>();
            try
            {
                // A get request with no parameters; a null reply leaves the empty list.
                List<MedicalAppointmentDTO> t = await
                    BaseGetInfoByNoParamAsync<List<MedicalAppointmentDTO>>(FullService, nameof(GetMedicalAppointment));
                if (t != null)
                    returnMedicalAppointments = t;
            }
            catch (Exception ex)
            {
                // The exception is logged, printed, then rethrown unchanged.
                LogUtil.Error(ex);
                Console.WriteLine(ex);
                throw;
            }
            return returnMedicalAppointments;
        }

        /// <summary>
        /// 按条件获取个检预约列表
        /// </summary>
        public async Task<List<MedicalAppointmentDTO>> GetMedicalAppointmentList(MedicalAppointmentSearchDTO medicalAppointmentSearchDto)
        {
            List<MedicalAppointmentDTO> returnMedicalAppointments = new List<MedicalAppointmentDTO>();
            try
            {
                // The search criteria travel as one JSON post body rather than as named
                // parameters, and a null reply yields the empty list.
                List<MedicalAppointmentDTO> t = await
                    BasePostInfoAsync<List<MedicalAppointmentDTO>>(FullService, nameof(GetMedicalAppointmentList), ToJsonStr(medicalAppointmentSearchDto));
                if (t != null)
                    returnMedicalAppointments = t;
            }
            catch (Exception ex)
            {
                LogUtil.Error(ex);
                Console.WriteLine(ex);
                throw;
            }
            return returnMedicalAppointments;
        }

        /// <summary>
        /// 更新个检预约状态
        /// </summary>
        public async Task<JsonDataResult> UpdateMedicalAppointmentState(MedicalAppointmentDTO medicalAppointmentDto)
        {
            // Posts the single DTO and returns the reply without a null check or logging.
            return await BasePostInfoAsync<JsonDataResult>(FullService, nameof(UpdateMedicalAppointmentState), ToJsonStr(medicalAppointmentDto));
        }

        /// <summary>
        ///保存个检预约信息
        /// </summary>
        public async Task<JsonDataResult> SaveMedicalAppointment(List<MedicalAppointmentDTO> MedicalAppointmentDto)
        {
            // The whole list is serialized into one post body, so the batch goes out in a single
            // request.
            return await BasePostInfoAsync<JsonDataResult>(FullService, nameof(SaveMedicalAppointment), ToJsonStr(MedicalAppointmentDto));
        }

        /// <summary>
        ///检查个检预约是否重复
        /// </summary>
        public async Task<JsonDataResult> GetMedicalAppointmentRepeat(List<MedicalAppointmentDTO> MedicalAppointmentDto)
        {
            // Same list payload as the save, but sent to the action named
            // GetMedicalAppointmentRepeat, as a post even though the name begins with Get.
            return await BasePostInfoAsync<JsonDataResult>(FullService, nameof(GetMedicalAppointmentRepeat), ToJsonStr(MedicalAppointmentDto));
        }

        public async Task<JsonDataResult> Delete(string id)
        {
            // The id goes out as a parameter named "id" on a get request, not in a post body.
            return await BaseGetInfoAsync<JsonDataResult>(FullService, nameof(Delete), "id", id);
        }
    }
}
