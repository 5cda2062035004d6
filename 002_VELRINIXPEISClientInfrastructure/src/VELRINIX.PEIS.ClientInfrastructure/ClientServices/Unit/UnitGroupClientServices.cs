/*
 * Wraps the remote endpoints for unit groups: it lists the groups of one unit and saves or deletes
 * a group. The UnitGroupDTO type comes from the Core.Entities.TJ.Unit namespace. The constructor
 * derives FullService, and each method uses its own name as the action. The list lookup rethrows
 * after logging, while save and delete log the error and return a blank JsonDataResult.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using VELRINIX.Infrastructure.Common.DataResult;
using VELRINIX.Infrastructure.Common.Http;
using VELRINIX.Infrastructure.Common.NLog;
using VELRINIX.PEIS.Core.Entities.TJ.Unit;

namespace VELRINIX.PEIS.ClientInfrastructure.ClientServices.Unit
{
    public class UnitGroupClientServices : InterfaceBase
    {
        #region 构造

        /// <summary>
        /// 构造函数
        /// </summary>
        public UnitGroupClientServices(IHttpHelper httpHelper, ILogUtil logUtil) : base(httpHelper, logUtil)
        {
            // The Replace yields "UnitGroup" for the ApiRouted pattern. FullService must be built
            // after this line because it reads ApiRouted.
            ApiRouted = string.Format(ApiRouted, "UnitGroupClientServices".Replace("ClientServices", ""));
            FullService = GetTJFullServiceName(SystemUrl, ApiRouted);
        }

        #endregion

        /// <summary>
        /// 按照单位编码获取所有分组单位信息
        /// </summary>
        public async Task<List<UnitGroupDTO>> GetAllUnitGroup(string unitNumber)
        {
            List<UnitGroupDTO> returnUnitGroupDtos = new List<UnitGroupDTO>();

            try
            {
                // unitNumber is sent under the query key "unitNumber". The value is passed without
                // a null or empty check, and a null result leaves the empty list.
                var result = await BaseGetInfoAsync<List<UnitGroupDTO>>(FullService,
                    nameof(GetAllUnitGroup), nameof(unitNumber), unitNumber);
                if (result != null)
                {
                    returnUnitGroupDtos = result;
                }
            }
            catch (Exception ex)
            {
                LogUtil.Error(ex);
                Console.WriteLine(ex);
                // Unlike the save and delete methods in this class, this lookup rethrows after
                // logging, so callers must handle the exception.
                throw;
            }

            return returnUnitGroupDtos;
        }

        /// <summary>
        /// 保存分组单位信息
        /// </summary>
        public async Task<JsonDataResult> SaveUnitGroup(UnitGroupDTO unitGroupDto)
        {
            JsonDataResult returnjsonDataResult = new JsonDataResult();

            try
            {
                // The group DTO is serialized to JSON and posted to the SaveUnitGroup action.
                var result =
                    await BasePostInfoAsync<JsonDataResult>(FullService, nameof(SaveUnitGroup),
                        ToJsonStr(unitGroupDto));
                if (result != null)
                {
                    returnjsonDataResult = result;
                }
            }
            catch (Exception ex)
            {
                LogUtil.Error(ex);
                // The error is swallowed after logging, so the caller gets the blank
                // JsonDataResult created above.
                Console.WriteLine(ex);
            }

            return returnjsonDataResult;
        }

        /// <summary>
        /// 删除分组单位信息
        /// </summary>
        public async Task<JsonDataResult> DelUnitGroup(UnitGroupDTO unitGroupDto)
        {
            JsonDataResult returnjsonDataResult = new JsonDataResult();
            try
            {
                // Deletion posts the group DTO to DelUnitGroup, with the same null fallback and
                // swallowed errors as SaveUnitGroup.
                var result =
                    await BasePostInfoAsync<JsonDataResult>(FullService, nameof(DelUnitGroup),
                        ToJsonStr(unitGroupDto));
                if (result != null)
                {
                    returnjsonDataResult = result;
                }
            }
            catch (Exception ex)
            {
                LogUtil.Error(ex);
                Console.WriteLine(ex);
            }

            return returnjsonDataResult;
        }
    }
}
