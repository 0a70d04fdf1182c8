/*
 * A sire with id, number, name, favorite flag and assigned group ids; only SeparatorColor raises
 * change notifications, so bindings to the other properties do not refresh on change.
 */
using System.Collections.Generic;
using Akavache.Sqlite3.Internal;
using ObroMex.Core.Converters;
using MvvmCross.ViewModels;
using Newtonsoft.Json;

namespace ObroMex.Core.Models.Events.MetaData
{
    public class SireModel : MvxNotifyPropertyChanged
    {
        private string _separatorColor;

        public SireModel()
        {
            // AssignedGroups starts as an empty list rather than null.
            AssignedGroups = new List<int>();
        }

        public int Id { get; set; }

        public string Number { get; set; }

        public string Name { get; set; }

        public bool Favorite { get; set; }

        public List<int> AssignedGroups { get; set; }

        /// <summary>
        /// Joins with " - " only when both parts are non-empty and otherwise concatenates, e.g.
        /// Name "Max" and Number "12" give "Max - 12", while "Max" and "" give "Max".
        /// </summary>
        [Ignore]
        [JsonIgnore]
        public string DisplayInfo =>
            string.IsNullOrEmpty(Name) || string.IsNullOrEmpty(Number) ? Name + Number : Name + " - " + Number;

        /// <summary>
        /// Ignore keeps it out of SQLite storage and JsonIgnore keeps it out of JSON.
        /// </summary>
        [Ignore]
        [JsonIgnore]
        public string SeparatorColor
        {
            get => _separatorColor;
            set
            {
                _separatorColor = value;
                RaisePropertyChanged(() => SeparatorColor);
            }
        }
    }
}
