/*
 * View model for a dialog that edits one item reference value. Init loads the code dictionary and
 * builds the sex choices from the children of the "XB" root entry. Only after that does it assign
 * the value being edited. The save command stamps the update time and the logged-in user onto that
 * value and sends it to the service.
 */
using DevExpress.Mvvm;
using VELRINIX.Infrastructure.Common.Extensions;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.Dict;
using VELRINIX.PEIS.DTO;
using VELRINIX.PEIS.DTO.BookingSystem.PE.Project;
using VELRINIX.PEIS.PEClient.Model;
using VELRINIX.PEIS.PEClient.Model.Dict;
using System;
using System.Collections.Generic;
using System.Linq;
using VELRINIX.PEIS.ClientInfrastructure.Extensions;

namespace VELRINIX.PEIS.PEClient.ViewModel.Dict
{
    public class EditReferenceValueViewModel : ViewModelBase
    {
        #region 服务及命令
        readonly ItemReferenceValueClientServices _itemReferenceValueClientServices;
        private readonly PECodeDictClientServices _codeDictClientServices;
        #region 绑定
        DelegateCommand _saveReferenceValueCmd;
        PEItemReferenceValueDTO _itemReferenceValue;
        List<PECodeDictDTO> _codeDictList = new List<PECodeDictDTO>();
        /// <summary>
        /// The options shown for sex: each holds a dictionary name and its code converted with
        /// ToInt.
        /// </summary>
        List<SexModel> _sexModelList= new List<SexModel>();
        #endregion
        #endregion

        #region 构造函数 初始化   
        public EditReferenceValueViewModel(ItemReferenceValueClientServices itemReferenceValueClientServices, PECodeDictClientServices codeDictClientServices)
        {
            _itemReferenceValueClientServices = itemReferenceValueClientServices;
            _codeDictClientServices = codeDictClientServices;
           
        }


        /// <summary>
        /// This is async void, so the caller regains control at the first await. ItemReferenceValue
        /// is assigned last, after the sex options exist, so bindings to it see a filled option
        /// list.
        /// </summary>
        public async void Init(PEItemReferenceValueDTO itemReferenceValue)
        {
            CodeDictList = await _codeDictClientServices.GetAllCodeDicts();
            List<SexModel> sexModels = new List<SexModel>();
            // The null-conditional call means a missing "XB" root, which makes the lookup return
            // null, leaves the sex list empty instead of throwing.
            GetPECodeDictDtoByPidPinyin("XB")?.ForEach(f => {
                sexModels.Add(new SexModel { Name = f.DictName, Value=f.DictCode.ToInt()});
            });
            SexModelList = sexModels;
            ItemReferenceValue = itemReferenceValue;
        }
        /// <summary>
        /// Returns the direct children of the root entry (ParentId 0) whose PinyinCode matches. It
        /// returns null if no such root exists and an empty list if an exception occurs.
        /// </summary>
        public List<PECodeDictDTO> GetPECodeDictDtoByPidPinyin(string pinyin)
        {
            try
            {
                var codeDict = CodeDictList.FirstOrDefault(q => q.PinyinCode == pinyin && q.ParentId == 0);
                if (codeDict is null)
                {
                    return null;
                }
                return CodeDictList.Where(q => q.ParentId == codeDict.Id).ToList();
            }
            catch (Exception)
            {
                return new List<PECodeDictDTO>();
             
            }
        }
        #endregion

        #region 命令
        public DelegateCommand SaveReferenceValueCmd
        {
            get
            {
                return _saveReferenceValueCmd = new DelegateCommand(async () =>
                {
                    // Until Init has assigned a value, the command does nothing.
                    if (ItemReferenceValue is not null )
                    {
                        // The time and user details are written onto the bound object itself
                        // before the save, so they stay on it even if the save fails.
                        ItemReferenceValue.UpdateTime = DateTime.Now;
                        ItemReferenceValue.UpdatorId = LoginUserInstanceModel.UserId;
                        ItemReferenceValue.UpdatorName = LoginUserInstanceModel.UserName;
                        await _itemReferenceValueClientServices.SavePEItemReferenceValue(ItemReferenceValue);
                        MessageBoxExtensions.Info("保存成功");
                    }
                });
            }
        }
    
        #endregion

        #region
        public virtual List<PECodeDictDTO> CodeDictList
        {
            get
            {
                return _codeDictList;
            }
            set
            {
                _codeDictList = value;
                RaisePropertyChanged(nameof(CodeDictList));
            }
        }
        public PEItemReferenceValueDTO ItemReferenceValue { get =>
                _itemReferenceValue;
            set
            {
                _itemReferenceValue = value;
                RaisePropertyChanged(nameof(ItemReferenceValue));
            }
        }
        public virtual List<SexModel> SexModelList
        {
            get
            {
                return _sexModelList;
            }
            set
            {
                _sexModelList = value;
                RaisePropertyChanged(nameof(SexModelList));
            }
        }
        #endregion
    }
}
