/*
 * Names of chart events, with Null as the zero member that default(EventsName) yields; the
 * DefaultValue attribute only records this for tools such as serializers.
 */
using System.ComponentModel;

namespace ObroMex.Core.Models.Chart.Enums
{
    [DefaultValue(Null)]
    public enum EventsName
    {
        Null = 0,

        /// <summary>
        /// Members after Null are numbered implicitly from 1, so inserting one shifts every later
        /// value.
        /// </summary>
        CalvingEvent,

        AbortionEvent,

        InseminationEvent,

        DryOffEvent,

        RenrevelTagReplacementEvent,
        TagReplacementEvent,

        PregnancyCheckEvent,

        DistressEvent,

        SystemHeatEvent,

        SystemHealthEvent,

        ChangeGroupEvent,
        
        TagSwUpdateEvent,

        GeneralEvent,

        WeaningEvent,
        WeanedCalf,
        WeaningCalfEvent,

        WeanedCalfEvent,

        AutomaticNaturalBreedingEvent,
        noevents
    }
}
