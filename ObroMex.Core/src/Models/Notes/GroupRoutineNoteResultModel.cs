/*
 * Holds raw JSON objects and converts them into typed group routine notes on a background task,
 * skipping any object that converts to null.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ObroMex.Core.Interfaces;
using Newtonsoft.Json.Linq;
using MvvmCross;

namespace ObroMex.Core.Models.Notes
{
    public class GroupRoutineNoteResultModel
    {
        public IEnumerable<JObject> Result { get; set; }
        
        /// <summary>
        /// Any exception during conversion goes to the ILogService resolved from the container. The
        /// notes converted before the failure are still returned. A null Result gives an empty
        /// list.
        /// </summary>
        public async Task<List<GroupRoutineNoteModel>> GetNotesListAsync()
        {
            List<GroupRoutineNoteModel> temp = new List<GroupRoutineNoteModel>();

            try
            {
                if (Result!=null)
                {
                    await Task.Run(() =>
                    {
                        foreach (var obj in Result)
                        {
                            GroupRoutineNoteModel note = obj.ToObject<GroupRoutineNoteModel>();
                            if (note != null)
                            {
                                temp.Add(note);
                            }
                        }
                    });
                }
            }
            catch(global::System.Exception e)
            {
                Mvx.IoCProvider.Resolve<ILogService>().HandleException(e);
            }

            return temp;
        }
    }
}
