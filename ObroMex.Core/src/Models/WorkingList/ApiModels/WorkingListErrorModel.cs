/*
 * Reports an operation's success flag, optional working-list id and failure message strings.
 */
using System.Collections.Generic;

namespace ObroMex.Core.Models.WorkingList.ApiModels
{
  public  class WorkingListErrorModel
    {
      public bool Success { get; set; }
      public int? ListId { get; set; }
      public List<string> Failures { get; set; } 
    }
}
