/*
 * Turns a raw JSON result list into typed LED working-list models. GetLedWorkingListAsync walks
 * Result on a background task and passes each object to ConvertToLedWorkingListApi. That method
 * reads the "type" field and deserializes the object into the by-report or by-animals subclass.
 * Objects whose type matches neither are dropped.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ObroMex.Core.Helpers;
using ObroMex.Core.Enums;
using MvvmCross;
using Newtonsoft.Json.Linq;

namespace ObroMex.Core.Models.WorkingList.ApiModels
{
    #region LedWorkingList Result

    public class LedWorkingListResult
    {
        public IEnumerable<JObject> Result { get; set; }

        public async Task<List<LedWorkingListApiModel>> GetLedWorkingListAsync()
        {
            var temp = new List<LedWorkingListApiModel>();
            try
            {
                // A null Result yields an empty list.
                if(Result != null)
                    await Task.Run(() => 
                    {
                        foreach (var item in Result)
                        {
                            var convertedItem = ConvertToLedWorkingListApi(item);

                            if (convertedItem != null) temp.Add(convertedItem);
                        }
                    });
            }
            catch (Exception e)
            {
                // Any exception, such as an object without a "type" field whose lookup gives null,
                // is logged; items converted before it stay in the returned list.
                Mvx.IoCProvider.Resolve<Interfaces.ILogService>().HandleException(e);
            }
            
            return temp;
        }

        public static LedWorkingListApiModel ConvertToLedWorkingListApi(JObject jObject)
        {
            TextHelper.GetEnumFromString<LedTaskType>(jObject["type"].ToString(), out var ledTaskType);

            LedWorkingListApiModel result = null;

            // Any type other than ByReport or ByAnimals leaves result null, which
            // GetLedWorkingListAsync skips.
            switch (ledTaskType)
            {
                case LedTaskType.ByReport:
                    {
                        result = jObject.ToObject<LedWorkingListApiByGroupsModel>();
                        break;
                    }
                case LedTaskType.ByAnimals:
                    {
                        result = jObject.ToObject<LedWorkingListApiByAnimalsModel>();
                        break;
                    }
            }

            return result; 
        }
    }
    #endregion
}
