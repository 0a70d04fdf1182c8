/*
 * Push notification data: a title, a message, optional cow and group ids, an alert type and a
 * notification type. Either id may be null.
 */
using ObroMex.Core.Enums;

namespace ObroMex.Core.Models.Infra
{
    public class PushNotificationModel
    {
        public string Title { get; set; }

        public string Message { get; set; }
        
        public long? CowId { get; set; }

        public long? GroupId { get; set; }
        
        public PushNotificationAlertType PushAlertType { get; set; }
        
        public PushNotificationType NotificationType { get; set; }
        
    }
}
