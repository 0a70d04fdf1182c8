/*
 * Holds a bindable list of chart annotations and exposes its first entry as the main one. The
 * constructor starts with an empty list, so the list is non-null until a caller assigns null.
 */
using MvvmCross.ViewModels;
using System.Collections.Generic;

namespace ObroMex.Core.Models.Chart
{
    public class AnnotationListModel : MvxNotifyPropertyChanged
    {
        #region private fields

        private List<AnnotationModel> _annotationList;

        #endregion Parameters

        #region Constructor

        public AnnotationListModel()
        {
            _annotationList = new List<AnnotationModel>();
        }

        #endregion Constructor

        #region Properties

        /// <summary>
        /// Only replacing the whole list raises a change notification. Adding to or removing from
        /// the existing list does not.
        /// </summary>
        public List<AnnotationModel> AnnotationList
        {
            get => _annotationList;
            set => SetProperty(ref _annotationList, value);
        }

        /// <summary>
        /// Returns the first annotation, or null when the list is null or empty.
        /// </summary>
        public AnnotationModel MainAnnotation => AnnotationList?.Count > 0 ? AnnotationList[0] : null;

        #endregion Properties
    }
}
