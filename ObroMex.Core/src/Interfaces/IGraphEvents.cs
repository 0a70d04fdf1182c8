/*
 * Handles graph annotations for a type T that derives from AnnotationModel and has a parameterless
 * constructor. InitAnnotations takes either wrapped models with an optional events flag, or a
 * scale with a cancellation token.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using ObroMex.Core.Models.Chart;
using ObroMex.Core.ViewModels.Chart;

namespace ObroMex.Core.Interfaces
{
    public interface IGraphEvents<T> where T : AnnotationModel, new()
    {
        Task InitAnnotations(List<AnnotationWrapper<T>> model, bool? events);

        bool? AddAnnotationCoordinate(DateTime date, AnnotationListModel model);

        Task InitAnnotations(float scale, CancellationToken token = default(CancellationToken));

        void ClearAnnotations();
    }
}
