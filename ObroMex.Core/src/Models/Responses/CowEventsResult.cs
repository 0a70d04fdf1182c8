/*
 * Holds events as raw JSON objects and converts them to typed event models when asked.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ObroMex.Core.Interfaces;
using ObroMex.Core.Models.Events;
using ObroMex.Core.Helpers;
using Newtonsoft.Json.Linq;
using MvvmCross;

namespace ObroMex.Core.Models.Responses
{
    public class CowEventsResult
    {
        public IEnumerable<JObject> Result { get; set; }


        /// <summary>
        /// Converts on a thread-pool task and drops objects that EventsHelper turns into null. A
        /// null Result gives an empty list. On an exception, the error is logged and the models
        /// converted so far are returned.
        /// </summary>
        public async Task<List<BaseEventModel>> GetEventsAsync()
        {
            var temp = new List<BaseEventModel>();
            try
            {
                if (Result != null)
                {
                    await Task.Run(() =>
                    {
                        foreach (var jEvent in Result)
                        {
                            var model = EventsHelper.ConvertToEventModel(jEvent);
                            if (model != null)
                            {
                                temp.Add(model);
                            }
                        }
                    });
                }
            }
            catch (Exception ex)
            {
                Mvx.IoCProvider.Resolve<ILogService>().HandleException(ex);
            }

            return temp;
        }
        
    }
}
