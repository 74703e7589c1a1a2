/*
 * Declares the completion events that this SOAP web service client offers for its asynchronous
 * rule, scheduled-task, notification, event and metadata operations. Each event is field-like, so
 * only code inside the ViGateway class can raise it, while outside callers can only add or remove
 * handlers. The named delegate types set what each handler receives.
 */
namespace WSManager.ViGateway {
    public partial class ViGateway : System.Web.Services.Protocols.SoapHttpClientProtocol {

        /// <summary>
        /// An event with no subscribers holds null, so code raising it must check for null first,
        /// or a NullReferenceException results.
        /// </summary>
        public event RuleUpdateActionsCompletedEventHandler RuleUpdateActionsCompleted;

        public event RuleGetSchedulesCompletedEventHandler RuleGetSchedulesCompleted;

        public event RuleGetNextIdCompletedEventHandler RuleGetNextIdCompleted;

        public event ScheduledTaskAddCompletedEventHandler ScheduledTaskAddCompleted;

        public event ScheduledTaskGetCompletedEventHandler ScheduledTaskGetCompleted;

        public event ScheduledTaskGetFilteredCompletedEventHandler ScheduledTaskGetFilteredCompleted;

        public event ScheduledTaskDelCompletedEventHandler ScheduledTaskDelCompleted;

        /// <summary>
        /// A handler left attached keeps its target object reachable for as long as this client
        /// stays reachable.
        /// </summary>
        public event NotificationRegisterCompletedEventHandler NotificationRegisterCompleted;

        public event NotificationUpdateRegistrationCompletedEventHandler NotificationUpdateRegistrationCompleted;

        public event NotificationUnregisterCompletedEventHandler NotificationUnregisterCompleted;

        public event NotificationWaitForNotificationsCompletedEventHandler NotificationWaitForNotificationsCompleted;

        public event EventRegisterCompletedEventHandler EventRegisterCompleted;

        public event EventUnRegisterCompletedEventHandler EventUnRegisterCompleted;

        public event EventGetLatestCompletedEventHandler EventGetLatestCompleted;

        public event EventClassifyCompletedEventHandler EventClassifyCompleted;

        public event EventClassifyBySensorCompletedEventHandler EventClassifyBySensorCompleted;

        public event EventGetFilteredPagesCompletedEventHandler EventGetFilteredPagesCompleted;

        public event EventGetCountCompletedEventHandler EventGetCountCompleted;

        public event EventGetMetadataCompletedEventHandler EventGetMetadataCompleted;

        public event EventGetImageCompletedEventHandler EventGetImageCompleted;

        public event EventGetLatestForRulesCompletedEventHandler EventGetLatestForRulesCompleted;

        public event EventDelAllCompletedEventHandler EventDelAllCompleted;

        /// <summary>
        /// Adding the same handler twice makes it run twice per raise, and each removal takes away
        /// only one copy.
        /// </summary>
        public event MetaDataRegisterCompletedEventHandler MetaDataRegisterCompleted;

        public event MetaDataUnRegisterCompletedEventHandler MetaDataUnRegisterCompleted;

        public event MetaDataGetLatestCompletedEventHandler MetaDataGetLatestCompleted;

        public event MetaDataMultipleSensorsRegisterCompletedEventHandler MetaDataMultipleSensorsRegisterCompleted;

        public event MetaDataMultipleSensorsUnRegisterCompletedEventHandler MetaDataMultipleSensorsUnRegisterCompleted;
    }
}
