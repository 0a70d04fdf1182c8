using MvvmCross.ViewModels;
using System.Collections.Generic;

namespace ObroMex.Core.Models.Chart
{
    /// <summary>
    /// Holds the annotations that share one chart point and raises change notifications when the
    /// whole list is replaced.
    /// </summary>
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

        public List<AnnotationModel> AnnotationList
        {
            get => _annotationList;
            set => SetProperty(ref _annotationList, value);
        }

        /// <summary>
        /// Throws on an empty list, because the null-conditional operator only guards against a
        /// null list.
        /// </summary>
        public AnnotationModel MainAnnotation => AnnotationList?[0];

        #endregion Properties
    }
}
