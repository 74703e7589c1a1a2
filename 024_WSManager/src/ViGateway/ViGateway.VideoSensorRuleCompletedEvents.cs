/*
 * Keeps the subscriber lists for the client's completion events, one private delegate field per
 * event, covering video sensor operations and rule and rule-action operations. Every accessor
 * reads its field, builds a new invocation list with Delegate.Combine or Delegate.Remove, casts
 * the result back to the event's handler type and stores it in the same field. The Synchronized
 * attribute makes each accessor hold the lock on the client instance for that whole
 * read-build-write step, so add and remove calls from several threads on one client run one at a
 * time, across all events. None of these accessors raises an event; they only maintain the handler
 * lists.
 */
namespace WSManager.ViGateway {
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System;
    using System.Web.Services.Protocols;
    using System.Web.Services;
    
    /// <remarks/>
    public partial class ViGateway : System.Web.Services.Protocols.SoapHttpClientProtocol {

        /// <remarks/>
        public event VideoSensorGetReferenceImageCompletedEventHandler VideoSensorGetReferenceImageCompleted {
            // DebuggerStepThrough makes the debugger step over this one-line accessor, so stepping
            // into a `+=` on this event returns straight to the caller.
            [System.Diagnostics.DebuggerStepThroughAttribute()]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add {
                // Combine(null, value) returns value itself, so the first subscriber becomes the
                // whole list; a second subscriber B after A gives the new list [A, B], invoked in
                // that order. Delegates are immutable, so the field is replaced rather than
                // changed in place.
                this.videoSensorGetReferenceImageCompleted = ((VideoSensorGetReferenceImageCompletedEventHandler)(System.Delegate.Combine(this.videoSensorGetReferenceImageCompleted, value)));
            }
            // Remove takes the same instance lock as add, so a removal cannot slip between another
            // thread's read of the field and its write of the combined list.
            [System.Diagnostics.DebuggerStepThroughAttribute()]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove {
                // Remove drops only the last occurrence of value: from [A, B, A], removing A gives
                // [A, B]. Removing the only handler leaves null, and removing a handler that is
                // not in the list returns the list unchanged, so unsubscribing twice does no harm.
                this.videoSensorGetReferenceImageCompleted = ((VideoSensorGetReferenceImageCompletedEventHandler)(System.Delegate.Remove(this.videoSensorGetReferenceImageCompleted, value)));
            }
        }
        
        /// <remarks/>
        public event VideoSensorCreateReferenceImageCompletedEventHandler VideoSensorCreateReferenceImageCompleted {
            // The Synchronized lock is the client object itself, so any other code that locks the
            // same client instance will hold up subscribers to this event until it releases the
            // lock.
            [System.Diagnostics.DebuggerStepThroughAttribute()]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add {
                // Combine does not check for duplicates: adding handler A twice gives [A, A], and
                // A then runs twice on every invocation until it has been removed twice.
                this.videoSensorCreateReferenceImageCompleted = ((VideoSensorCreateReferenceImageCompletedEventHandler)(System.Delegate.Combine(this.videoSensorCreateReferenceImageCompleted, value)));
            }
            [System.Diagnostics.DebuggerStepThroughAttribute()]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove {
                // The cast is needed because Delegate.Remove returns the base Delegate type; it
                // cannot fail here because every entry came in through this accessor's typed
                // parameter, and a null result simply casts to null.
                this.videoSensorCreateReferenceImageCompleted = ((VideoSensorCreateReferenceImageCompletedEventHandler)(System.Delegate.Remove(this.videoSensorCreateReferenceImageCompleted, value)));
            }
        }
        
        /// <remarks/>
        public event VideoSensorAddReferenceImageCompletedEventHandler VideoSensorAddReferenceImageCompleted {
            // Without the lock, two threads adding A and B at the same moment could both read
            // null, each write back a one-handler list, and one handler would be lost; the
            // Synchronized attribute rules that out.
            [System.Diagnostics.DebuggerStepThroughAttribute()]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add {
                // Subscribing with null is a no-op: Combine(list, null) returns list, so the field
                // keeps the same reference.
                this.videoSensorAddReferenceImageCompleted = ((VideoSensorAddReferenceImageCompletedEventHandler)(System.Delegate.Combine(this.videoSensorAddReferenceImageCompleted, value)));
            }
            [System.Diagnostics.DebuggerStepThroughAttribute()]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove {
                // Unsubscribing null is likewise a no-op, since Remove(list, null) returns list
                // unchanged.
                this.videoSensorAddReferenceImageCompleted = ((VideoSensorAddReferenceImageCompletedEventHandler)(System.Delegate.Remove(this.videoSensorAddReferenceImageCompleted, value)));
            }
        }
        
        /// <remarks/>
        public event VideoSensorAddReferenceImageMetadataCompletedEventHandler VideoSensorAddReferenceImageMetadataCompleted {
            // The attributes sit on each accessor separately; add and remove each need their own
            // Synchronized attribute for both to take the instance lock.
            [System.Diagnostics.DebuggerStepThroughAttribute()]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add {
                // A multicast value is appended whole: Combine([A], [B, C]) yields [A, B, C],
                // keeping the value's own order after the existing entries.
                this.videoSensorAddReferenceImageMetadataCompleted = ((VideoSensorAddReferenceImageMetadataCompletedEventHandler)(System.Delegate.Combine(this.videoSensorAddReferenceImageMetadataCompleted, value)));
            }
            [System.Diagnostics.DebuggerStepThroughAttribute()]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove {
                // With a multicast value, Remove looks for its entries as one unbroken run:
                // Remove([A, B, C], [B, C]) gives [A], but Remove([A, B, C], [A, C]) finds no
                // matching run and returns the list unchanged.
                this.videoSensorAddReferenceImageMetadataCompleted = ((VideoSensorAddReferenceImageMetadataCompletedEventHandler)(System.Delegate.Remove(this.videoSensorAddReferenceImageMetadataCompleted, value)));
            }
        }
        
        /// <remarks/>
        public event VideoSensorGetCalibrationsCompletedEventHandler VideoSensorGetCalibrationsCompleted {
            // Each event has its own field, so subscribing here leaves the other events' lists
            // untouched, yet all accessors on one client wait on the same lock.
            [System.Diagnostics.DebuggerStepThroughAttribute()]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add {
                // The new list is a fresh object, so code that copied the field's reference
                // earlier keeps seeing the handlers as they were at the time of that copy.
                this.videoSensorGetCalibrationsCompleted = ((VideoSensorGetCalibrationsCompletedEventHandler)(System.Delegate.Combine(this.videoSensorGetCalibrationsCompleted, value)));
            }
            [System.Diagnostics.DebuggerStepThroughAttribute()]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove {
                // Removal matches delegates by target object and method, so unsubscribing needs
                // the same method on the same instance; a lambda written out again is a different
                // method and will not match the one added earlier.
                this.videoSensorGetCalibrationsCompleted = ((VideoSensorGetCalibrationsCompletedEventHandler)(System.Delegate.Remove(this.videoSensorGetCalibrationsCompleted, value)));
            }
        }
        
        /// <remarks/>
        public event VideoSensorAddCalibrationsCompletedEventHandler VideoSensorAddCalibrationsCompleted {
            // The lock is held only for the short Combine and store, not while any handler runs,
            // so handlers themselves never run under this lock.
            [System.Diagnostics.DebuggerStepThroughAttribute()]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add {
                // While an instance-method handler stays in this list, the client keeps a
                // reference to that handler's target object, which therefore stays reachable until
                // the handler is removed.
                this.videoSensorAddCalibrationsCompleted = ((VideoSensorAddCalibrationsCompletedEventHandler)(System.Delegate.Combine(this.videoSensorAddCalibrationsCompleted, value)));
            }
            [System.Diagnostics.DebuggerStepThroughAttribute()]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove {
                // If the list is [A] and value is A, the result is null, so after the last
                // unsubscription the field is null again, as it was before any subscription.
                this.videoSensorAddCalibrationsCompleted = ((VideoSensorAddCalibrationsCompletedEventHandler)(System.Delegate.Remove(this.videoSensorAddCalibrationsCompleted, value)));
            }
        }
        
        /// <remarks/>
        public event VideoSensorDelCalibrationsCompletedEventHandler VideoSensorDelCalibrationsCompleted {
            // Stepping through is suppressed for the remove accessor as well, so a `-=` also
            // returns directly to the caller's line.
            [System.Diagnostics.DebuggerStepThroughAttribute()]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add {
                // Adding B to [A] gives [A, B]; adding A again then gives [A, B, A], and a single
                // removal of A would take out only the trailing copy.
                this.videoSensorDelCalibrationsCompleted = ((VideoSensorDelCalibrationsCompletedEventHandler)(System.Delegate.Combine(this.videoSensorDelCalibrationsCompleted, value)));
            }
            [System.Diagnostics.DebuggerStepThroughAttribute()]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove {
                // Removing A from [A, B] gives [B]: the remaining handlers keep their relative
                // order.
                this.videoSensorDelCalibrationsCompleted = ((VideoSensorDelCalibrationsCompletedEventHandler)(System.Delegate.Remove(this.videoSensorDelCalibrationsCompleted, value)));
            }
        }
        
        /// <remarks/>
        public event VideoSensorUpdateCalibrationsCompletedEventHandler VideoSensorUpdateCalibrationsCompleted {
            // Both accessors lock the same instance, so an add and a remove for this event are
            // applied in the order they acquire the lock, not in the order they were called.
            [System.Diagnostics.DebuggerStepThroughAttribute()]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add {
                // Only the combined reference is written back, so the old list object is left as
                // it was for any holder of a prior reference.
                this.videoSensorUpdateCalibrationsCompleted = ((VideoSensorUpdateCalibrationsCompletedEventHandler)(System.Delegate.Combine(this.videoSensorUpdateCalibrationsCompleted, value)));
            }
            [System.Diagnostics.DebuggerStepThroughAttribute()]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove {
                // Removing B from [A, B, C] gives [A, C]; the gap closes and the order of the
                // remaining handlers is kept.
                this.videoSensorUpdateCalibrationsCompleted = ((VideoSensorUpdateCalibrationsCompletedEventHandler)(System.Delegate.Remove(this.videoSensorUpdateCalibrationsCompleted, value)));
            }
        }
        
        /// <remarks/>
        public event VideoSensorActivateAnalyticsCompletedEventHandler VideoSensorActivateAnalyticsCompleted {
            [System.Diagnostics.DebuggerStepThroughAttribute()]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add {
                // A handler added after [A, B] goes to the end, so handlers run in the order they
                // subscribed.
                this.videoSensorActivateAnalyticsCompleted = ((VideoSensorActivateAnalyticsCompletedEventHandler)(System.Delegate.Combine(this.videoSensorActivateAnalyticsCompleted, value)));
            }
            [System.Diagnostics.DebuggerStepThroughAttribute()]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove {
                // If the field is null, Remove(null, value) returns null, so unsubscribing before
                // anything was added leaves the field null.
                this.videoSensorActivateAnalyticsCompleted = ((VideoSensorActivateAnalyticsCompletedEventHandler)(System.Delegate.Remove(this.videoSensorActivateAnalyticsCompleted, value)));
            }
        }
        
        /// <remarks/>
        public event VideoSensorGetStatusHistoryCompletedEventHandler VideoSensorGetStatusHistoryCompleted {
            // The Synchronized lock is reentrant, so a handler added from code that already holds
            // the client's lock on the same thread does not deadlock here.
            [System.Diagnostics.DebuggerStepThroughAttribute()]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add {
                // Combine(null, null) returns null, so a null subscription on an empty event
                // leaves the field null.
                this.videoSensorGetStatusHistoryCompleted = ((VideoSensorGetStatusHistoryCompletedEventHandler)(System.Delegate.Combine(this.videoSensorGetStatusHistoryCompleted, value)));
            }
            [System.Diagnostics.DebuggerStepThroughAttribute()]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove {
                // Delegate.Remove returns a new list, or the same reference when nothing was
                // removed, and the cast keeps the field's handler type.
                this.videoSensorGetStatusHistoryCompleted = ((VideoSensorGetStatusHistoryCompletedEventHandler)(System.Delegate.Remove(this.videoSensorGetStatusHistoryCompleted, value)));
            }
        }
        
        /// <remarks/>
        public event VideoSensorGetObjectCountsCompletedEventHandler VideoSensorGetObjectCountsCompleted {
            [System.Diagnostics.DebuggerStepThroughAttribute()]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add {
                // Adding a handler that wraps the same method on two different objects creates two
                // separate entries, because each is bound to its own target.
                this.videoSensorGetObjectCountsCompleted = ((VideoSensorGetObjectCountsCompletedEventHandler)(System.Delegate.Combine(this.videoSensorGetObjectCountsCompleted, value)));
            }
            [System.Diagnostics.DebuggerStepThroughAttribute()]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove {
                // Removing one of those two handlers takes out only the entry bound to the
                // matching target, and the other object's entry remains.
                this.videoSensorGetObjectCountsCompleted = ((VideoSensorGetObjectCountsCompletedEventHandler)(System.Delegate.Remove(this.videoSensorGetObjectCountsCompleted, value)));
            }
        }
        
        /// <remarks/>
        public event VideoSensorMapToVmsCompletedEventHandler VideoSensorMapToVmsCompleted {
            [System.Diagnostics.DebuggerStepThroughAttribute()]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add {
                // Combining preserves existing entries exactly, so handlers added before keep
                // their positions ahead of this one.
                this.videoSensorMapToVmsCompleted = ((VideoSensorMapToVmsCompletedEventHandler)(System.Delegate.Combine(this.videoSensorMapToVmsCompleted, value)));
            }
            [System.Diagnostics.DebuggerStepThroughAttribute()]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove {
                // As with the other events, removing a handler that was never added returns the
                // current list unchanged and raises no error.
                this.videoSensorMapToVmsCompleted = ((VideoSensorMapToVmsCompletedEventHandler)(System.Delegate.Remove(this.videoSensorMapToVmsCompleted, value)));
            }
        }
        
        /// <remarks/>
        public event VideoSensorUnMapFromVmsCompletedEventHandler VideoSensorUnMapFromVmsCompleted {
            [System.Diagnostics.DebuggerStepThroughAttribute()]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add {
                // The read of the field and the write of the result happen under one lock, so no
                // other accessor on this client can change the field in between.
                this.videoSensorUnMapFromVmsCompleted = ((VideoSensorUnMapFromVmsCompletedEventHandler)(System.Delegate.Combine(this.videoSensorUnMapFromVmsCompleted, value)));
            }
            [System.Diagnostics.DebuggerStepThroughAttribute()]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove {
                // When A was added three times, giving [A, A, A], each removal takes one copy off
                // the end, so three removals are needed to reach null.
                this.videoSensorUnMapFromVmsCompleted = ((VideoSensorUnMapFromVmsCompletedEventHandler)(System.Delegate.Remove(this.videoSensorUnMapFromVmsCompleted, value)));
            }
        }
        
        /// <remarks/>
        public event VideoSensorDeleteCompletedEventHandler VideoSensorDeleteCompleted {
            [System.Diagnostics.DebuggerStepThroughAttribute()]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add {
                // The cast back to the handler type is required because Delegate.Combine returns
                // the base Delegate type.
                this.videoSensorDeleteCompleted = ((VideoSensorDeleteCompletedEventHandler)(System.Delegate.Combine(this.videoSensorDeleteCompleted, value)));
            }
            [System.Diagnostics.DebuggerStepThroughAttribute()]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove {
                // Removing the same delegate instance that was added is always a match, so keeping
                // the reference passed to `+=` is a reliable way to unsubscribe.
                this.videoSensorDeleteCompleted = ((VideoSensorDeleteCompletedEventHandler)(System.Delegate.Remove(this.videoSensorDeleteCompleted, value)));
            }
        }
        
        /// <remarks/>
        public event VideoSensorHasMetadataCompletedEventHandler VideoSensorHasMetadataCompleted {
            [System.Diagnostics.DebuggerStepThroughAttribute()]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add {
                // A subscriber added from several threads at once ends up in the list once per
                // call, in the order the threads acquired the lock.
                this.videoSensorHasMetadataCompleted = ((VideoSensorHasMetadataCompletedEventHandler)(System.Delegate.Combine(this.videoSensorHasMetadataCompleted, value)));
            }
            [System.Diagnostics.DebuggerStepThroughAttribute()]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove {
                // Removing a two-handler value [A, B] from [A, B, A, B] takes out the last run,
                // leaving [A, B].
                this.videoSensorHasMetadataCompleted = ((VideoSensorHasMetadataCompletedEventHandler)(System.Delegate.Remove(this.videoSensorHasMetadataCompleted, value)));
            }
        }
        
        /// <remarks/>
        public event VideoSensorShowAllTracksCompletedEventHandler VideoSensorShowAllTracksCompleted {
            [System.Diagnostics.DebuggerStepThroughAttribute()]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add {
                // Combine on a null field with a multicast value [A, B] returns that value as the
                // new list.
                this.videoSensorShowAllTracksCompleted = ((VideoSensorShowAllTracksCompletedEventHandler)(System.Delegate.Combine(this.videoSensorShowAllTracksCompleted, value)));
            }
            [System.Diagnostics.DebuggerStepThroughAttribute()]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove {
                // Removing the entire current list from itself, as in Remove([A, B], [A, B]),
                // leaves null.
                this.videoSensorShowAllTracksCompleted = ((VideoSensorShowAllTracksCompletedEventHandler)(System.Delegate.Remove(this.videoSensorShowAllTracksCompleted, value)));
            }
        }
        
        /// <remarks/>
        public event VideoSensorExportSettingsCompletedEventHandler VideoSensorExportSettingsCompleted {
            [System.Diagnostics.DebuggerStepThroughAttribute()]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add {
                // Only this event's field changes here; settings-related events each keep their
                // own independent list.
                this.videoSensorExportSettingsCompleted = ((VideoSensorExportSettingsCompletedEventHandler)(System.Delegate.Combine(this.videoSensorExportSettingsCompleted, value)));
            }
            [System.Diagnostics.DebuggerStepThroughAttribute()]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove {
                // The result of Remove can be the same reference as the current field when nothing
                // matched, so the write-back is harmless in that case.
                this.videoSensorExportSettingsCompleted = ((VideoSensorExportSettingsCompletedEventHandler)(System.Delegate.Remove(this.videoSensorExportSettingsCompleted, value)));
            }
        }
        
        /// <remarks/>
        public event VideoSensorImportSettingsCompletedEventHandler VideoSensorImportSettingsCompleted {
            [System.Diagnostics.DebuggerStepThroughAttribute()]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add {
                // Each add builds a new array-backed list, so many subscriptions cost a copy each;
                // the lock is held for that copy.
                this.videoSensorImportSettingsCompleted = ((VideoSensorImportSettingsCompletedEventHandler)(System.Delegate.Combine(this.videoSensorImportSettingsCompleted, value)));
            }
            [System.Diagnostics.DebuggerStepThroughAttribute()]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove {
                // Subscribers must remove with the same delegate type as this event, since the
                // parameter type is fixed to this event's handler type.
                this.videoSensorImportSettingsCompleted = ((VideoSensorImportSettingsCompletedEventHandler)(System.Delegate.Remove(this.videoSensorImportSettingsCompleted, value)));
            }
        }
        
        /// <remarks/>
        public event RuleGetAllCompletedEventHandler RuleGetAllCompleted {
            [System.Diagnostics.DebuggerStepThroughAttribute()]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add {
                // The rule events use the same pattern as the video sensor events, with one
                // private list per rule operation.
                this.ruleGetAllCompleted = ((RuleGetAllCompletedEventHandler)(System.Delegate.Combine(this.ruleGetAllCompleted, value)));
            }
            [System.Diagnostics.DebuggerStepThroughAttribute()]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove {
                // After removal, a handler still runs if it was already picked up by code that
                // read the field before this write.
                this.ruleGetAllCompleted = ((RuleGetAllCompletedEventHandler)(System.Delegate.Remove(this.ruleGetAllCompleted, value)));
            }
        }
        
        /// <remarks/>
        public event RuleGetCompletedEventHandler RuleGetCompleted {
            [System.Diagnostics.DebuggerStepThroughAttribute()]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add {
                // Adding A to [B] gives [B, A], so the new handler runs last.
                this.ruleGetCompleted = ((RuleGetCompletedEventHandler)(System.Delegate.Combine(this.ruleGetCompleted, value)));
            }
            [System.Diagnostics.DebuggerStepThroughAttribute()]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove {
                // Removing A from [B, A] gives [B], and the field is never left half-updated
                // because the whole step runs under the lock.
                this.ruleGetCompleted = ((RuleGetCompletedEventHandler)(System.Delegate.Remove(this.ruleGetCompleted, value)));
            }
        }
        
        /// <remarks/>
        public event RuleUpdateCompletedEventHandler RuleUpdateCompleted {
            [System.Diagnostics.DebuggerStepThroughAttribute()]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add {
                // Combine returns value unchanged when the field is null, so the field then refers
                // to the subscriber's own delegate.
                this.ruleUpdateCompleted = ((RuleUpdateCompletedEventHandler)(System.Delegate.Combine(this.ruleUpdateCompleted, value)));
            }
            [System.Diagnostics.DebuggerStepThroughAttribute()]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove {
                // If value matches the whole list exactly, the field becomes null rather than an
                // empty list.
                this.ruleUpdateCompleted = ((RuleUpdateCompletedEventHandler)(System.Delegate.Remove(this.ruleUpdateCompleted, value)));
            }
        }
        
        /// <remarks/>
        public event RuleAddCompletedEventHandler RuleAddCompleted {
            [System.Diagnostics.DebuggerStepThroughAttribute()]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add {
                // Adding the same method bound to the same object twice creates two entries that
                // compare equal, so both must be removed to clear it.
                this.ruleAddCompleted = ((RuleAddCompletedEventHandler)(System.Delegate.Combine(this.ruleAddCompleted, value)));
            }
            [System.Diagnostics.DebuggerStepThroughAttribute()]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove {
                // An unsubscribe that finds nothing leaves the handlers already added in place.
                this.ruleAddCompleted = ((RuleAddCompletedEventHandler)(System.Delegate.Remove(this.ruleAddCompleted, value)));
            }
        }
        
        /// <remarks/>
        public event RuleDelCompletedEventHandler RuleDelCompleted {
            [System.Diagnostics.DebuggerStepThroughAttribute()]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add {
                // The lock covers just this field update, so adding a handler here never waits for
                // a running handler to finish.
                this.ruleDelCompleted = ((RuleDelCompletedEventHandler)(System.Delegate.Combine(this.ruleDelCompleted, value)));
            }
            [System.Diagnostics.DebuggerStepThroughAttribute()]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove {
                // Removing A from [A] sets the field to null; a later add starts again from a
                // single-entry list.
                this.ruleDelCompleted = ((RuleDelCompletedEventHandler)(System.Delegate.Remove(this.ruleDelCompleted, value)));
            }
        }
        
        /// <remarks/>
        public event RuleGetActionsCompletedEventHandler RuleGetActionsCompleted {
            [System.Diagnostics.DebuggerStepThroughAttribute()]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add {
                // A new action-list subscriber goes to the end of the list, after any handlers
                // added before it.
                this.ruleGetActionsCompleted = ((RuleGetActionsCompletedEventHandler)(System.Delegate.Combine(this.ruleGetActionsCompleted, value)));
            }
            [System.Diagnostics.DebuggerStepThroughAttribute()]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove {
                // Removing the first of several different handlers shifts the rest forward: [A, B,
                // C] without A becomes [B, C].
                this.ruleGetActionsCompleted = ((RuleGetActionsCompletedEventHandler)(System.Delegate.Remove(this.ruleGetActionsCompleted, value)));
            }
        }
        
        /// <remarks/>
        public event RuleAddActionsCompletedEventHandler RuleAddActionsCompleted {
            [System.Diagnostics.DebuggerStepThroughAttribute()]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add {
                // Adding a multicast value [B, C] to [A] gives [A, B, C], and the three then run
                // in that order.
                this.ruleAddActionsCompleted = ((RuleAddActionsCompletedEventHandler)(System.Delegate.Combine(this.ruleAddActionsCompleted, value)));
            }
            [System.Diagnostics.DebuggerStepThroughAttribute()]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove {
                // Removing [B, C] from [A, B, C] gives [A], since the pair appears as an unbroken
                // run at the end.
                this.ruleAddActionsCompleted = ((RuleAddActionsCompletedEventHandler)(System.Delegate.Remove(this.ruleAddActionsCompleted, value)));
            }
        }
        
        /// <remarks/>
        public event RuleDelActionsCompletedEventHandler RuleDelActionsCompleted {
            [System.Diagnostics.DebuggerStepThroughAttribute()]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add {
                // The cast is safe for the same reason as in every other add accessor: only
                // handlers of this event's type ever enter the field.
                this.ruleDelActionsCompleted = ((RuleDelActionsCompletedEventHandler)(System.Delegate.Combine(this.ruleDelActionsCompleted, value)));
            }
            [System.Diagnostics.DebuggerStepThroughAttribute()]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove {
                // This remove accessor follows the same rules as the others: last occurrence
                // removed, null when empty, unchanged when absent.
                this.ruleDelActionsCompleted = ((RuleDelActionsCompletedEventHandler)(System.Delegate.Remove(this.ruleDelActionsCompleted, value)));
            }
        }
    }
}
