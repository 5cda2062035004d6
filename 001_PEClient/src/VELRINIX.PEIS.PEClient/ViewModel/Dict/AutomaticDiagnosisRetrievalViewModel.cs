/*
 * Backs a screen for editing automatic-diagnosis retrieval rules per department and the statistics
 * rows attached to each rule. On construction it loads departments and a code dictionary, from
 * which it builds the marital-status and sex option lists. Picking a department loads that
 * department's rules, medical advices and item codes; picking a rule loads its statistics rows,
 * and picking an item code copies its number and name into the selected row. The commands read the
 * selected department, rule and statistics row from shared properties, so a department has to be
 * picked before rules can be added or searched. Setting any of the three search strings reruns the
 * matching filter at once.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using DevExpress.Mvvm;
using VELRINIX.Infrastructure.Common;
using VELRINIX.Infrastructure.Common.AutoMapper;
using VELRINIX.Infrastructure.Common.Extensions;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.BookingSystem;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.Dict;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.PE;
using VELRINIX.PEIS.ClientInfrastructure.Extensions;
using VELRINIX.PEIS.DTO;
using VELRINIX.PEIS.DTO.BookingSystem.PE.Dict;
using VELRINIX.PEIS.PEClient.Model;
using DepartmentCodeClientServices = VELRINIX.PEIS.ClientInfrastructure.ClientServices.Dict.DepartmentCodeClientServices;

namespace VELRINIX.PEIS.PEClient.ViewModel.Dict
{
    /// <summary>
    /// View model whose state lives in bindable properties at the bottom of the class; every
    /// property setter raises PropertyChanged through the base class, so assigning a new collection
    /// is how the view is told to redraw a list.
    /// </summary>
    public  class AutomaticDiagnosisRetrievalViewModel:ViewModelBase
    {
        /// <summary>
        /// Each service is handed in through the constructor and held for the view model's
        /// lifetime; none of them is created or replaced here.
        /// </summary>
        private readonly  DepartmentCodeClientServices _departmentCodeClientServices;
        /// <summary>
        /// Supplies the rule list for a department code, and saves and deletes single rules.
        /// </summary>
        private readonly  AutomaticDiagnosisRetrievalClientServices _automaticDiagnosisRetrievalClientServices;
        /// <summary>
        /// Loads statistics rows by a rule's AutoNumbering and saves the whole row list in one
        /// call.
        /// </summary>
        private readonly  AutomaticDiagnosisStatisticsClientServices _automaticDiagnosisStatisticsClientServices;
        private readonly  MedicalAdvicesClientServices _medicalAdvicesClientServices;
        /// <summary>
        /// Source of the flat code dictionary that GetPECodeDictDtoByPidPinyin searches for parent
        /// and child entries.
        /// </summary>
        private readonly  PECodeDictClientServices _codeDictClientServices;
        /// <summary>
        /// Its GetAllProjectCodeDtoList is called without await in three places, so it hands back
        /// the item codes directly; every caller filters the result down to the current department.
        /// </summary>
        private readonly  MedicalPlanClientServices _medicalPlanClientServices;

        /// <summary>
        /// The constructor stores the services and then starts loading; it returns before any list
        /// is filled, because Init is async void and is not awaited.
        /// </summary>
        public AutomaticDiagnosisRetrievalViewModel(DepartmentCodeClientServices departmentCodeClientServices,
            AutomaticDiagnosisRetrievalClientServices automaticDiagnosisRetrievalClientServices,
        MedicalAdvicesClientServices medicalAdvicesClientServices,PECodeDictClientServices codeDictClientServices,
        AutomaticDiagnosisStatisticsClientServices automaticDiagnosisStatisticsClientServices, 
            MedicalPlanClientServices medicalPlanClientServices)
        {
            _departmentCodeClientServices = departmentCodeClientServices;
            _automaticDiagnosisRetrievalClientServices = automaticDiagnosisRetrievalClientServices;
            _medicalAdvicesClientServices = medicalAdvicesClientServices;
            _codeDictClientServices = codeDictClientServices;
            _automaticDiagnosisStatisticsClientServices = automaticDiagnosisStatisticsClientServices;
            _medicalPlanClientServices = medicalPlanClientServices;
            // Init runs last so that every service field is set before the first await uses it.
            Init();
        }

        /// <summary>
        /// Loads the department list, then the code dictionary, then derives the two option lists
        /// from it; the option lists depend on CodeDictList, so that await has to finish before
        /// they are built.
        /// </summary>
        private async void Init()
        {
            // The same fetch, sort and trim steps are repeated in SearchDept, which rebuilds the
            // department list whenever the search text changes.
            var allDepartmentCode = await _departmentCodeClientServices.GetAllDepartmentCode();
            // Sort is converted with ToInt before ordering, so departments come out in numeric
            // order: with text order "10" would come before "9".
            DepartmentCodeList = 
                new ObservableCollection<DepartmentCodeDTO>(allDepartmentCode.OrderBy(q => q.Sort.ToInt()));
            // Trimming here lets later code compare a department code with an item's
            // DepartmentCode.Trim() using plain equality; for example " 03 " becomes "03" and then
            // matches an item whose code is "03 ".
            foreach (var code in DepartmentCodeList)
            {
                code.DeptCode = code.DeptCode.Trim();
            }

            // Replaces the empty list the field starts with; until this finishes, lookups by
            // pinyin code return nothing rather than fail.
            CodeDictList = await _codeDictClientServices.GetAllCodeDicts();
            //婚姻状态
            var maritalStatusList = new List<SexModel>();
            // Each child entry of the dictionary group whose root has pinyin code HYZK becomes one
            // option, with DictName shown and DictCode turned into the numeric value; when the
            // group is missing the list ends up empty.
            GetPECodeDictDtoByPidPinyin("HYZK").ForEach(f=> maritalStatusList.Add(new SexModel()
            {
                Name = f.DictName,Value = f.DictCode.ToInt()
            }));
            // Assigned as a whole new list so PropertyChanged fires and the bound control picks up
            // the options.
            MaritalStatusList = maritalStatusList;

            // 性别
            var sexModels = new List<SexModel>();
            // Same conversion for the group whose root has pinyin code XB; the resulting options
            // are stored in SexModelList.
            GetPECodeDictDtoByPidPinyin("XB").ForEach(f => sexModels.Add(new SexModel()
            {
                Name = f.DictName,
                Value = f.DictCode.ToInt()
            }));
            SexModelList = sexModels;
        }

        /// <summary>
        /// Two-level lookup in CodeDictList: a root entry is one whose ParentId is 0, and its
        /// options are the entries whose ParentId equals the root's Id. For example, a root with
        /// PinyinCode "XB" and Id 12 yields every entry with ParentId 12. The method returns an
        /// empty list, not null, when no root matches or when the lookup throws.
        /// </summary>
        public List<PECodeDictDTO> GetPECodeDictDtoByPidPinyin(string pinyin)
        {
            // The catch also covers a null CodeDictList, which can happen if the dictionary
            // service returns null; callers then get an empty option list.
            try
            {
                // Only roots are considered, so a child entry with the same pinyin code cannot be
                // picked as the group head; when several roots share the code, the first one in
                // list order wins.
                var codeDict = CodeDictList.FirstOrDefault(q => q.PinyinCode == pinyin && q.ParentId == 0);
                if (codeDict == null)
                {
                    return new List<PECodeDictDTO>();
                }

                // Children are matched by id alone; their own pinyin codes play no part.
                return CodeDictList.Where(q => q.ParentId == codeDict.Id).ToList();
            }
            catch (Exception)
            {
                return new List<PECodeDictDTO>();
            }
        }
        /// <summary>
        /// Each command property below builds a new DelegateCommand every time it is read and
        /// stores it in its backing field before returning it.
        /// </summary>
        private DelegateCommand<DepartmentCodeDTO>  _detailedDeptCmd;
        /// <summary>
        /// Runs when a department is picked: it loads that department's rules, advices and item
        /// codes, and empties the statistics rows, which belong to a rule of the previous
        /// selection.
        /// </summary>
        public  DelegateCommand<DepartmentCodeDTO> DetailedDeptCmd => _detailedDeptCmd=
                                                                          new DelegateCommand<DepartmentCodeDTO>(
                                                                              async (departmentCodeDto) =>
                                                                              {
                                                                                  // Stored first because SearchRetrievalList and
                                                                                  // SearchProjectCodeList later read
                                                                                  // DepartmentCodeDto.DeptCode to refetch for this
                                                                                  // department.
                                                                                  DepartmentCodeDto = departmentCodeDto;
                                                                                  // Rules are fetched with the trimmed department
                                                                                  // code, so the code matches what the rest of this
                                                                                  // class compares against.
                                                                                  var automaticDiagnosisRetrievalList =
                                                                                      await _automaticDiagnosisRetrievalClientServices
                                                                                          .GetAutomaticDiagnosisRetrievalList(
                                                                                              DepartmentCodeDto.DeptCode);
                                                                                    
                                                                                  // The unfiltered list is set first; when no search
                                                                                  // text is present it is the final result.
                                                                                  AutomaticDiagnosisRetrievalList =new ObservableCollection<AutomaticDiagnosisRetrievalDTO>(automaticDiagnosisRetrievalList);
                                                                                  // A search text typed before the department was
                                                                                  // picked is applied to the new department's rules
                                                                                  // too, so the filter carries over from one
                                                                                  // department to the next.
                                                                                  if (SearchRetrievalName != "" && SearchRetrievalName != null)
                                                                                  {
                                                                                      // Filtering uses string.Contains, which is
                                                                                      // case-sensitive and ordinal, so "abc" does not
                                                                                      // match a rule named "ABC".
                                                                                      AutomaticDiagnosisRetrievalList =
                                                                                          new
                                                                                              ObservableCollection<AutomaticDiagnosisRetrievalDTO>(
                                                                                                  AutomaticDiagnosisRetrievalList.Where(
                                                                                                      q => q.Name.Contains(
                                                                                                          SearchRetrievalName)).ToList());
                                                                                  }

                                                                                  // Advices are loaded for the same department and
                                                                                  // stored in DiseaseSituationList.
                                                                                  DiseaseSituationList = await
                                                                                      _medicalAdvicesClientServices
                                                                                          .GetMedicalAdvicesByDeptCode(
                                                                                              departmentCodeDto
                                                                                                  .DeptCode);

                                                                                  // All item codes are loaded and then cut down to
                                                                                  // this department in the next statement; the search
                                                                                  // text in SearchProjectCode is not applied here.
                                                                                  ProjectCodeList =
                                                                                      new
                                                                                          ObservableCollection<PEItemCodeDTO>(
                                                                                              _medicalPlanClientServices
                                                                                                  .GetAllProjectCodeDtoList());
                                                                                  // The item's DepartmentCode is trimmed before
                                                                                  // comparing, and the department code was trimmed in
                                                                                  // Init or SearchDept, so padding on either side does
                                                                                  // not stop a match.
                                                                                  ProjectCodeList =
                                                                                      new
                                                                                          ObservableCollection<PEItemCodeDTO>(
                                                                                              ProjectCodeList.Where(
                                                                                                  q => q.DepartmentCode
                                                                                                           .Trim() ==
                                                                                                       departmentCodeDto
                                                                                                           .DeptCode));
                                                                                  // Assigning an empty collection, not null, keeps the
                                                                                  // add command able to call IndexOf and Insert on it
                                                                                  // before a rule is picked.
                                                                                  AutomaticDiagnosisStatisticsList =
                                                                                      new
                                                                                          ObservableCollection<AutomaticDiagnosisStatisticsDTO>();
                                                                              });

        /// <summary>
        /// Runs when a rule is picked and loads the statistics rows that share its AutoNumbering.
        /// </summary>
        private DelegateCommand<AutomaticDiagnosisRetrievalDTO>  _detailedDiagnosisRetrievalCmd;
        public DelegateCommand<AutomaticDiagnosisRetrievalDTO> DetailedDiagnosisRetrievalCmd => _detailedDiagnosisRetrievalCmd=
                                                                                                    new DelegateCommand<AutomaticDiagnosisRetrievalDTO>(
                                                                                                        async (
                                                                                                            automaticDiagnosisRetrievalDto) =>
                                                                                                        {
                                                                                                            // A null argument leaves both the selected rule and
                                                                                                            // the row list unchanged.
                                                                                                            if (automaticDiagnosisRetrievalDto==null)
                                                                                                            {
                                                                                                                return;
                                                                                                            }
                                                                                                            // The selected rule is set before the await, so the
                                                                                                            // add-row command already stamps new rows with this
                                                                                                            // rule's number while loading is still under way.
                                                                                                            AutomaticDiagnosisRetrievalDto =  automaticDiagnosisRetrievalDto;
                                                                                                            var automaticDiagnosisStatisticsList = 
                                                                                                                await _automaticDiagnosisStatisticsClientServices.GetAutomaticDiagnosisStatisticsByAutoNumbering(automaticDiagnosisRetrievalDto.AutoNumbering);
                                                                                                            // The returned rows are wrapped in a fresh
                                                                                                            // observable collection, which replaces any rows
                                                                                                            // that were added or edited locally and not yet
                                                                                                            // saved.
                                                                                                            AutomaticDiagnosisStatisticsList=new ObservableCollection<AutomaticDiagnosisStatisticsDTO>(automaticDiagnosisStatisticsList);
                                                                                                        });
        
        
        
        /// <summary>
        /// Runs when a statistics row is picked and only records it as the current row, which the
        /// item-code, add-row and delete-row commands then act on.
        /// </summary>
        private DelegateCommand<AutomaticDiagnosisStatisticsDTO>  _detailedDiagnosisStatisticsCmd;
        public DelegateCommand<AutomaticDiagnosisStatisticsDTO> DetailedDiagnosisStatisticsCmd => _detailedDiagnosisStatisticsCmd=
           new DelegateCommand<AutomaticDiagnosisStatisticsDTO>(
               async (
                  automaticDiagnosisStatisticsDto) =>
               {
                  AutomaticDiagnosisStatisticsDto = automaticDiagnosisStatisticsDto;
               });

        

        /// <summary>
        /// Runs when an item code is picked: it writes that code's ItemNumber and EntryName into
        /// the current statistics row, so a row is filled in by picking the row first and then the
        /// item.
        /// </summary>
        private DelegateCommand<PEItemCodeDTO> _detailedProjectCodeCmd;
        public DelegateCommand<PEItemCodeDTO> DetailedProjectCodeCmd => 
                                                                            _detailedProjectCodeCmd =
                                                                                new DelegateCommand<PEItemCodeDTO
                                                                                               >(
                                                                                                   async (
                                                                                                       projectCode) =>
                                                                                                   {
                                                                                                       // With no current row the click does nothing.
                                                                                                       if (
                                                                                                           AutomaticDiagnosisStatisticsDto !=
                                                                                                           null)
                                                                                                       {
                                                                                                           // The row object is edited in place, so the same
                                                                                                           // instance inside AutomaticDiagnosisStatisticsList
                                                                                                           // shows the new values.
                                                                                                           var automaticDiagnosisStatisticsDto =
                                                                                                               AutomaticDiagnosisStatisticsDto;
                                                                                                           automaticDiagnosisStatisticsDto
                                                                                                                   .ItemNumber =
                                                                                                               projectCode.ItemNumber;
                                                                                                           automaticDiagnosisStatisticsDto.EntryName = projectCode.EntryName;
                                                                                                           // Assigning the same object again raises
                                                                                                           // PropertyChanged for the current row, so bound
                                                                                                           // editors re-read the fields just changed.
                                                                                                           AutomaticDiagnosisStatisticsDto =
                                                                                                               automaticDiagnosisStatisticsDto;
                                                                                                           // Wrapping the same rows in a new collection and
                                                                                                           // assigning it raises PropertyChanged for the list,
                                                                                                           // so the grid redraws and shows the edited item
                                                                                                           // number and name.
                                                                                                           AutomaticDiagnosisStatisticsList =
                                                                                                               new
                                                                                                                   ObservableCollection<
                                                                                                                       AutomaticDiagnosisStatisticsDTO>(
                                                                                                                       AutomaticDiagnosisStatisticsList);

                                                                                                       }
                                                                                                   });

        

        
        /// <summary>
        /// Inserts a blank statistics row directly below the current row, linked to the selected
        /// rule through its AutoNumbering.
        /// </summary>
        private DelegateCommand _addAutomaticDiagnosisStatisticsCmd;
        public DelegateCommand AddAutomaticDiagnosisStatisticsCmd => _addAutomaticDiagnosisStatisticsCmd=
                                                                         new DelegateCommand(
                                                                             async () =>
                                                                             {
                                                                                 // A selected rule is required because the new row
                                                                                 // takes its number from it.
                                                                                 if (AutomaticDiagnosisRetrievalDto !=
                                                                                     null)
                                                                                 {
                                                                                     
                                                                                     // IndexOf returns -1 when there is no current row or
                                                                                     // it is not in the list, so the new row then goes to
                                                                                     // position 0; with the current row at index 2 the
                                                                                     // new row goes to index 3.
                                                                                     var index =
                                                                                         AutomaticDiagnosisStatisticsList
                                                                                             .IndexOf(
                                                                                                 AutomaticDiagnosisStatisticsDto);
                                                                                     // Only the local collection changes here; the new
                                                                                     // row reaches the service when the save command
                                                                                     // sends the whole list.
                                                                                     AutomaticDiagnosisStatisticsList
                                                                                         .Insert(
                                                                                             index + 1,
                                                                                             new
                                                                                                 AutomaticDiagnosisStatisticsDTO()
                                                                                                 {
                                                                                                     AutomaticNumber =
                                                                                                         AutomaticDiagnosisRetrievalDto
                                                                                                             .AutoNumbering
                                                                                                 });
                                                                                 }
                                                                                 
                                                                             });

        /// <summary>
        /// Removes the current statistics row from the local list after a Yes/No confirmation, then
        /// moves the selection to a neighbouring row.
        /// </summary>
        private DelegateCommand _delAutomaticDiagnosisStatisticsCmd;
        public DelegateCommand DelAutomaticDiagnosisStatisticsCmd => _delAutomaticDiagnosisStatisticsCmd=
                                                                         new DelegateCommand(
                                                                             async () =>
                                                                             {
                                                                                 if (AutomaticDiagnosisStatisticsDto !=
                                                                                     null)
                                                                                 {
                                                                                     // Any answer other than Yes leaves the list and the
                                                                                     // selection untouched.
                                                                                     if (MessageBoxExtensions.Confrim("是否删除？") == MessageBoxResult.Yes)
                                                                                     {
                                                                                         // The position is taken before removal so the next
                                                                                         // selection can be worked out from it.
                                                                                         var index =
                                                                                             AutomaticDiagnosisStatisticsList
                                                                                                 .IndexOf(
                                                                                                     AutomaticDiagnosisStatisticsDto);
                                                                                         if (AutomaticDiagnosisStatisticsDto !=
                                                                                             null)
                                                                                         {
                                                                                             // Removal is local only; the save command then sends
                                                                                             // the list without this row.
                                                                                             AutomaticDiagnosisStatisticsList
                                                                                                 .Remove(
                                                                                                     AutomaticDiagnosisStatisticsDto);
                                                                                             // When the last row has been removed the list is
                                                                                             // empty and the current row is left as it was.
                                                                                             if (AutomaticDiagnosisStatisticsList
                                                                                                     .Count > 0)
                                                                                             {
                                                                                                 // Picks the row just above the removed one, or the
                                                                                                 // first row: removing index 2 of three rows selects
                                                                                                 // index 1, and removing index 0 gives Math.Max(-1,
                                                                                                 // 0) = 0, the row that moved up to first place.
                                                                                                 AutomaticDiagnosisStatisticsDto =
                                                                                                     AutomaticDiagnosisStatisticsList[
                                                                                                         Math.Max(index - 1, 0)];
                                                                                             }
                                                                                         }
                                                                                     }
                                                                                 }
                                                                             });

        /// <summary>
        /// Sends every row of the current statistics list to the service in one call, including
        /// rows added and edited locally.
        /// </summary>
        private DelegateCommand _saveAutomaticDiagnosisStatisticsCmd;
        public DelegateCommand SaveAutomaticDiagnosisStatisticsCmd => _saveAutomaticDiagnosisStatisticsCmd=
                                                                          new DelegateCommand(
                                                                              async () =>
                                                                              {
                                                                                  // A null list means no department has been picked
                                                                                  // yet, and nothing is sent.
                                                                                  if (AutomaticDiagnosisStatisticsList !=
                                                                                      null)
                                                                                  {
                                                                                 // MapToList produces a list of the same DTO type
                                                                                 // from the observable collection, and that list is
                                                                                 // what is passed to the service rather than the
                                                                                 // bound collection itself.
                                                                                 await _automaticDiagnosisStatisticsClientServices.SaveAutomaticDiagnosisStatistics(
                                                                                      AutomaticDiagnosisStatisticsList
                                                                                          .MapToList<
                                                                                              AutomaticDiagnosisStatisticsDTO
                                                                                          >());
                                                                              
                                                                                    
                                                                                  }      
                                                                              });

            
            
        
        
        /// <summary>
        /// Starts a new, unsaved rule for the selected department by replacing the current rule
        /// with a fresh DTO.
        /// </summary>
        private DelegateCommand _addAutomaticDiagnosisRetrievalCmd;
        public DelegateCommand AddAutomaticDiagnosisRetrievalCmd => _addAutomaticDiagnosisRetrievalCmd=
                                                                        new DelegateCommand(
                                                                            async () =>
                                                                            {
                                                                                // Without a selected department there is no code to
                                                                                // assign, so nothing happens.
                                                                                if (DepartmentCodeDto != null)
                                                                                {
                                                                                    // The new rule starts with Status 1, Sex 2, MaxAge
                                                                                    // 100 and the department's trimmed code; it is not
                                                                                    // added to AutomaticDiagnosisRetrievalList, so it
                                                                                    // shows only in the rule editor until it is saved
                                                                                    // and the list is reloaded.
                                                                                    AutomaticDiagnosisRetrievalDto =
                                                                                        new
                                                                                            AutomaticDiagnosisRetrievalDTO()
                                                                                        {
                                                                                            Status = 1,
                                                                                            Sex = 2,
                                                                                            Department =
                                                                                                DepartmentCodeDto.DeptCode,
                                                                                            MaxAge = 100
                                                                                        };
                                                                                }
                                                                            });

        
        /// <summary>
        /// Saves the current rule, new or edited, after a Yes/No confirmation.
        /// </summary>
        private DelegateCommand _saveAutomaticDiagnosisRetrievalCmd;
        public DelegateCommand SaveAutomaticDiagnosisRetrievalCmd => _saveAutomaticDiagnosisRetrievalCmd=
                                                                          new DelegateCommand(
                                                                              async () =>
                                                                              {
                                                                                  if (AutomaticDiagnosisRetrievalDto!=null)
                                                                                  {
                                                                                      // Answering anything but Yes skips the service call.
                                                                                      if ( MessageBoxExtensions.Confrim("是否保存？")==MessageBoxResult.Yes)
                                                                                      {
                                                                                         // The result carries a Success flag that decides
                                                                                         // whether the message below is shown.
                                                                                         var saveAutomaticDiagnosisRetrieva=await _automaticDiagnosisRetrievalClientServices.SaveAutomaticDiagnosisRetrieval(
                                                                                              AutomaticDiagnosisRetrievalDto);
                                                                                         // Only a successful result shows a message; the rule
                                                                                         // list is not reloaded here, so a newly saved rule
                                                                                         // appears after the next department pick or search
                                                                                         // edit.
                                                                                         if (saveAutomaticDiagnosisRetrieva.Success)
                                                                                         {
                                                                                             MessageBoxExtensions.Info("保存成功");
                                                                                         }
                                                                                      }
                                                                                  }
                                                                             
                                                                                 
                                                                                 


                                                                              });

        /// <summary>
        /// Sends the current rule to the service for deletion without asking first.
        /// </summary>
        private DelegateCommand _delAutomaticDiagnosisRetrievalCmd;
        public DelegateCommand DelAutomaticDiagnosisRetrievalCmd => _delAutomaticDiagnosisRetrievalCmd=
                                                                          new DelegateCommand(
                                                                              async () =>
                                                                              {
                                                                                  // The result of the call is not read, and
                                                                                  // AutomaticDiagnosisRetrievalList keeps the rule
                                                                                  // until it is reloaded by a department pick or a
                                                                                  // change to the rule search text.
                                                                                  await _automaticDiagnosisRetrievalClientServices.DelAutomaticDiagnosisRetrieval(
                                                                                      AutomaticDiagnosisRetrievalDto);
                                                                              
                                                                              
                                                                              });





        /// <summary>
        /// Called from the SearchDeptName setter; it refetches all departments every time, so
        /// clearing the search text brings back the full list.
        /// </summary>
        public async void SearchDept()
        {
            var allDepartmentCode = await _departmentCodeClientServices.GetAllDepartmentCode();
            // Sorted numerically by Sort, as in Init, so the order matches the first load.
            DepartmentCodeList =
                new ObservableCollection<DepartmentCodeDTO>(allDepartmentCode.OrderBy(q => q.Sort.ToInt()));
            // Trimmed here as well because this list replaces the one Init built, and later code
            // compares against the trimmed codes.
            foreach (var code in DepartmentCodeList)
            {
                code.DeptCode = code.DeptCode.Trim();
            }
            // A null search text leaves the full, sorted list in place.
            if (SearchDeptName == null)
            {
                return;
            }

            // Text made only of spaces counts as empty and also leaves the full list; for example
            // "  内 " is searched as "内".
            if (!string.IsNullOrEmpty(SearchDeptName.Trim()))
            {
                // Matches department names that contain the trimmed text anywhere,
                // case-sensitively, and keeps the numeric sort order.
                DepartmentCodeList =
                    new ObservableCollection<DepartmentCodeDTO>(
                        DepartmentCodeList.Where(
                            q => q.DeptName.Contains(SearchDeptName.Trim())));
            }
        }

        /// <summary>
        /// Called from the SearchRetrievalName setter; it refetches the selected department's rules
        /// and applies the name filter, the same steps the department command takes.
        /// </summary>
        private async void SearchRetrievalList(string searchRetrievalName)
        {
            // The rule list stays null until the first department is picked, so this check skips
            // searching before then.
            if (AutomaticDiagnosisRetrievalList==null)
            {
                return;
            }
            // Fetched again on every change of the search text instead of filtering the list in
            // memory, so rules saved or deleted meanwhile are picked up.
            var automaticDiagnosisRetrievalList =
                await _automaticDiagnosisRetrievalClientServices
                    .GetAutomaticDiagnosisRetrievalList(
                        DepartmentCodeDto.DeptCode);
            // Shown unfiltered first; when the text is empty or null this is the final list.
            AutomaticDiagnosisRetrievalList = new ObservableCollection<AutomaticDiagnosisRetrievalDTO>(automaticDiagnosisRetrievalList);
            if (searchRetrievalName != "" && searchRetrievalName != null)
            {

                // Substring match on the rule name; for example "血" keeps every rule whose name
                // contains it.
                AutomaticDiagnosisRetrievalList =
                    new
                        ObservableCollection<AutomaticDiagnosisRetrievalDTO>(
                            AutomaticDiagnosisRetrievalList.Where(
                                q => q.Name.Contains(
                                    searchRetrievalName)).ToList());
            }
        }


        /// <summary>
        /// Called from the SearchProjectCode setter; with text it filters the department's item
        /// codes by name, without text it restores the department's full item list.
        /// </summary>
        private void SearchProjectCodeList(string searchProjectCode)
        {
            if (searchProjectCode != "" && searchProjectCode != null)
            {
                // Items with a null EntryName are dropped before the Contains test in the next
                // statement, which would otherwise throw on them.
                ProjectCodeList =
                    new
                        ObservableCollection<PEItemCodeDTO>(_medicalPlanClientServices.GetAllProjectCodeDtoList()
                            .Where(q => q.EntryName!=null && q.DepartmentCode.Trim() == DepartmentCodeDto.DeptCode).ToList());
                // Substring match on the item name, case-sensitive.
                ProjectCodeList =
                    new
                        ObservableCollection<PEItemCodeDTO>(
                            ProjectCodeList.Where(q => q.EntryName.Contains(searchProjectCode)).ToList());
            }
            else
            {
                // Before any department is picked, clearing the search leaves the item list as it
                // is.
                if (DepartmentCodeDto==null)
                {
                    return;
                }

                // Same load and department filter that the department command uses, so clearing
                // the search gives the same list as picking the department did.
                ProjectCodeList = new ObservableCollection<PEItemCodeDTO>(_medicalPlanClientServices.GetAllProjectCodeDtoList());
                ProjectCodeList =
                    new ObservableCollection<PEItemCodeDTO>(
                        ProjectCodeList.Where(q => q.DepartmentCode.Trim() == DepartmentCodeDto.DeptCode));
            }
        }

        /// <summary>
        /// Replaced as a whole by Init and SearchDept instead of being edited in place, so each
        /// change reaches the view through the setter.
        /// </summary>
        private ObservableCollection<DepartmentCodeDTO> _departmentCodeList;

        public virtual ObservableCollection<DepartmentCodeDTO> DepartmentCodeList
        {
            get { return _departmentCodeList; }
            set { _departmentCodeList = value; RaisePropertyChanged(nameof(DepartmentCodeList));}
        }

        /// <summary>
        /// Holds the advices loaded for the picked department; it is a plain list, so it changes
        /// only when the whole list is assigned.
        /// </summary>
        private List<MedicalAdviceDTO> _diseaseSituationList;

        public virtual List<MedicalAdviceDTO> DiseaseSituationList
        {
            get { return _diseaseSituationList; }
            set { _diseaseSituationList = value; RaisePropertyChanged(nameof(DiseaseSituationList));}
        }

        /// <summary>
        /// Set by the department command; SearchRetrievalList and SearchProjectCodeList read its
        /// DeptCode to refetch data for it.
        /// </summary>
        private DepartmentCodeDTO _departmentCodeDto;

        public DepartmentCodeDTO DepartmentCodeDto
        {
            get { return _departmentCodeDto; }
            set { _departmentCodeDto = value; RaisePropertyChanged(nameof(DepartmentCodeDto));}
        }


        /// <summary>
        /// Starts as an empty string, so SearchDept never sees null unless the view assigns null.
        /// </summary>
        private string _searchDeptName = "";

        public virtual string SearchDeptName
        {
            get { return _searchDeptName; }
            set
            {
                _searchDeptName = value;
                RaisePropertyChanged(nameof(SearchDeptName));
                // The search runs as soon as the text changes; because SearchDept is async void,
                // the list updates after the setter has returned.
                SearchDept();
            }
        }

        /// <summary>
        /// Stays null until a department is picked, and SearchRetrievalList relies on that to tell
        /// whether a department is in use.
        /// </summary>
        private ObservableCollection<AutomaticDiagnosisRetrievalDTO> _automaticDiagnosisRetrievalList;

        public virtual ObservableCollection<AutomaticDiagnosisRetrievalDTO> AutomaticDiagnosisRetrievalList
        {
            get { return _automaticDiagnosisRetrievalList; }
            set {
                _automaticDiagnosisRetrievalList = value; RaisePropertyChanged(nameof(AutomaticDiagnosisRetrievalList));
            }
        }

        /// <summary>
        /// Filled by the rule command, emptied by the department command, and edited in place by
        /// the add-row and delete-row commands.
        /// </summary>
        private ObservableCollection<AutomaticDiagnosisStatisticsDTO> _automaticDiagnosisStatisticsList;

        public virtual ObservableCollection<AutomaticDiagnosisStatisticsDTO> AutomaticDiagnosisStatisticsList
        {
            get { return _automaticDiagnosisStatisticsList; }
            set { _automaticDiagnosisStatisticsList = value; RaisePropertyChanged(nameof(AutomaticDiagnosisStatisticsList)); }
        }
        
        /// <summary>
        /// The rule being edited: either one picked from the list or a new one built by the add
        /// command; save and delete act on this object.
        /// </summary>
        private AutomaticDiagnosisRetrievalDTO _automaticDiagnosisRetrievalDto;

        public virtual AutomaticDiagnosisRetrievalDTO AutomaticDiagnosisRetrievalDto
        {
            get { return _automaticDiagnosisRetrievalDto; }
            set
            {
                _automaticDiagnosisRetrievalDto = value;
                RaisePropertyChanged(nameof(AutomaticDiagnosisRetrievalDto));
            }
        }
        
        /// <summary>
        /// The current statistics row; it decides where new rows are inserted, which row is
        /// deleted, and which row receives a picked item code.
        /// </summary>
        private AutomaticDiagnosisStatisticsDTO _automaticDiagnosisStatisticsDto;

        public virtual AutomaticDiagnosisStatisticsDTO AutomaticDiagnosisStatisticsDto
        {
            get { return _automaticDiagnosisStatisticsDto; }
            set
            {
                _automaticDiagnosisStatisticsDto = value;
                RaisePropertyChanged(nameof(AutomaticDiagnosisStatisticsDto));
            }
        }

        /// <summary>
        /// Starts empty so dictionary lookups made before loading finishes return empty results
        /// instead of throwing.
        /// </summary>
        private List<PECodeDictDTO> _codeDictList=new List<PECodeDictDTO>();

        public virtual List<PECodeDictDTO> CodeDictList
        {
            get { return _codeDictList; }
            set { _codeDictList = value; RaisePropertyChanged(nameof(CodeDictList));}
        }

        /// <summary>
        /// Options for marital status, built once in Init from the HYZK dictionary group.
        /// </summary>
        private List<SexModel> _maritalStatusList=new List<SexModel>();

        public virtual List<SexModel> MaritalStatusList
        {
            get { return _maritalStatusList; }
            set { _maritalStatusList = value; RaisePropertyChanged(nameof(MaritalStatusList));}
        }
        
        /// <summary>
        /// Options for sex, built once in Init from the XB dictionary group.
        /// </summary>
        private List<SexModel> _sexModelList=new List<SexModel>();

        public virtual List<SexModel> SexModelList
        {
            get { return _sexModelList; }
            set { _sexModelList = value; RaisePropertyChanged(nameof(SexModelList));}
        }

        /// <summary>
        /// Stays null until a department is picked or a project search runs, and then holds only
        /// that department's item codes.
        /// </summary>
        private ObservableCollection<PEItemCodeDTO> _projectCodeList;

        public virtual ObservableCollection<PEItemCodeDTO> ProjectCodeList
        {
            get { return _projectCodeList; }
            set
            {
                _projectCodeList = value;
                RaisePropertyChanged(nameof(ProjectCodeList));
            }
        }

        /// <summary>
        /// Starts as an empty string, so the department command skips name filtering until text is
        /// typed.
        /// </summary>
        private string _searchRetrievalName = "";

        public string SearchRetrievalName
        {
            get { return _searchRetrievalName; }
            set
            {
                _searchRetrievalName = value;
                RaisePropertyChanged(nameof(SearchRetrievalName));
                // Refetching starts right away; while no department has been picked,
                // SearchRetrievalList returns at once and only the stored text changes.
                SearchRetrievalList(_searchRetrievalName);
            }
        }

        /// <summary>
        /// Starts as an empty string; the department command ignores it, so a department pick
        /// always shows its full item list.
        /// </summary>
        private string _searchProjectCode = "";

        public string SearchProjectCode
        {
            get { return _searchProjectCode; }
            set
            {
                _searchProjectCode = value;
                RaisePropertyChanged(nameof(SearchProjectCode));
                // Runs synchronously, so ProjectCodeList already holds the new result when the
                // setter returns.
                SearchProjectCodeList(_searchProjectCode);
            }
        }
    }
}
