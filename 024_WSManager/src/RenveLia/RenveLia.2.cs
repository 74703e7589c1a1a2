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
            // Synchronized on an instance accessor locks the whole client object, so every add and
            // remove on this proxy runs one at a time, across all of its completion events.
            [System.Diagnostics.DebuggerStepThroughAttribute()]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add {
                // Combine treats a null list as empty, so the first subscriber becomes the whole
                // list. Adding the same handler twice makes it run twice on completion.
                this.cm = ((VideoSensorGetReferenceImageCompletedEventHandler)(System.Delegate.Combine(this.cm, value)));
            }
            // DebuggerStepThrough makes the debugger step over this accessor instead of into it.
            // Breakpoints set inside it are not honoured when stepping.
            [System.Diagnostics.DebuggerStepThroughAttribute()]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove {
                // Remove drops only the last matching occurrence. A handler never added leaves the
                // list unchanged and throws nothing. Removing the only handler sets the field back
                // to null, so readers must check for null before invoking.
                this.cm = ((VideoSensorGetReferenceImageCompletedEventHandler)(System.Delegate.Remove(this.cm, value)));
            }
        }
        
        /// <remarks/>
        public event VideoSensorCreateReferenceImageCompletedEventHandler VideoSensorCreateReferenceImageCompleted {
            // These accessors take the same lock as any caller that locks this instance directly.
            // Holding such a lock while waiting on a completion from another thread can deadlock a
            // subscriber.
            [System.Diagnostics.DebuggerStepThroughAttribute()]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add {
                // Delegate lists are immutable. Combine builds a new list, so a completion already
                // reading the old value finishes with the old subscribers.
                this.cn = ((VideoSensorCreateReferenceImageCompletedEventHandler)(System.Delegate.Combine(this.cn, value)));
            }
            [System.Diagnostics.DebuggerStepThroughAttribute()]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove {
                // The cast is always valid because both operands share this handler type. Mixing
                // delegate types in Remove would throw instead.
                this.cn = ((VideoSensorCreateReferenceImageCompletedEventHandler)(System.Delegate.Remove(this.cn, value)));
            }
        }
        
        /// <remarks/>
        public event VideoSensorAddReferenceImageCompletedEventHandler VideoSensorAddReferenceImageCompleted {
            // Without the lock, two threads subscribing at once could each combine from the same
            // old value and one subscription would be lost.
            [System.Diagnostics.DebuggerStepThroughAttribute()]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add {
                // Subscribe before starting the matching asynchronous call. A handler added after
                // the call completes is not called back for it.
                this.co = ((VideoSensorAddReferenceImageCompletedEventHandler)(System.Delegate.Combine(this.co, value)));
            }
            [System.Diagnostics.DebuggerStepThroughAttribute()]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove {
                // Unsubscribing needs the same delegate instance or an equal one, meaning the same
                // target and method. A fresh lambda with identical code does not match and removes
                // nothing.
                this.co = ((VideoSensorAddReferenceImageCompletedEventHandler)(System.Delegate.Remove(this.co, value)));
            }
        }
        
        /// <remarks/>
        public event VideoSensorAddReferenceImageMetadataCompletedEventHandler VideoSensorAddReferenceImageMetadataCompleted {
            // The pattern repeats for every event: the add and remove bodies differ only in the
            // handler type and the field they update.
            [System.Diagnostics.DebuggerStepThroughAttribute()]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add {
                // Order of subscription is the order of invocation. Earlier handlers run first,
                // and a throwing handler stops the later ones.
                this.cp = ((VideoSensorAddReferenceImageMetadataCompletedEventHandler)(System.Delegate.Combine(this.cp, value)));
            }
            [System.Diagnostics.DebuggerStepThroughAttribute()]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove {
                // After the last handler is removed the field is null again, the same as before
                // any subscription.
                this.cp = ((VideoSensorAddReferenceImageMetadataCompletedEventHandler)(System.Delegate.Remove(this.cp, value)));
            }
        }
        
        /// <remarks/>
        public event VideoSensorGetCalibrationsCompletedEventHandler VideoSensorGetCalibrationsCompleted {
            // Adding a null handler leaves the list unchanged, because Combine returns the
            // non-null operand.
            [System.Diagnostics.DebuggerStepThroughAttribute()]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add {
                // Each event keeps its own field. Subscribing here has no effect on any other
                // completion event of this client.
                this.cq = ((VideoSensorGetCalibrationsCompletedEventHandler)(System.Delegate.Combine(this.cq, value)));
            }
            [System.Diagnostics.DebuggerStepThroughAttribute()]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove {
                // Removing from an empty list returns null and does not throw.
                this.cq = ((VideoSensorGetCalibrationsCompletedEventHandler)(System.Delegate.Remove(this.cq, value)));
            }
        }
        
        /// <remarks/>
        public event VideoSensorAddCalibrationsCompletedEventHandler VideoSensorAddCalibrationsCompleted {
            // The lock is taken per accessor call, not across calls. A remove followed by an add
            // is not atomic.
            [System.Diagnostics.DebuggerStepThroughAttribute()]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add {
                // The assignment replaces the field as a whole. Readers that copied the old value
                // keep a consistent list.
                this.cr = ((VideoSensorAddCalibrationsCompletedEventHandler)(System.Delegate.Combine(this.cr, value)));
            }
            [System.Diagnostics.DebuggerStepThroughAttribute()]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove {
                // A handler added twice must be removed twice before it stops running.
                this.cr = ((VideoSensorAddCalibrationsCompletedEventHandler)(System.Delegate.Remove(this.cr, value)));
            }
        }
        
        /// <remarks/>
        public event VideoSensorDelCalibrationsCompletedEventHandler VideoSensorDelCalibrationsCompleted {
            // Because the lock is the client instance, code that locks on this client for its own
            // purposes also blocks subscribers here.
            [System.Diagnostics.DebuggerStepThroughAttribute()]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add {
                // Combine appends the new handler after any existing ones.
                this.cs = ((VideoSensorDelCalibrationsCompletedEventHandler)(System.Delegate.Combine(this.cs, value)));
            }
            [System.Diagnostics.DebuggerStepThroughAttribute()]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove {
                // If a handler unsubscribes itself while the event is being raised, that raise
                // still calls it, since it runs on the earlier list.
                this.cs = ((VideoSensorDelCalibrationsCompletedEventHandler)(System.Delegate.Remove(this.cs, value)));
            }
        }
        
        /// <remarks/>
        public event VideoSensorUpdateCalibrationsCompletedEventHandler VideoSensorUpdateCalibrationsCompleted {
            // Each accessor is a short lock around one delegate operation and does no I/O, so it
            // cannot block on network calls.
            [System.Diagnostics.DebuggerStepThroughAttribute()]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add {
                // Handler identity is by target and method. The same method bound to two objects
                // counts as two handlers.
                this.ct = ((VideoSensorUpdateCalibrationsCompletedEventHandler)(System.Delegate.Combine(this.ct, value)));
            }
            [System.Diagnostics.DebuggerStepThroughAttribute()]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove {
                // Removing a multi-handler delegate removes that exact sequence only if it appears
                // contiguously in the list. Otherwise nothing changes.
                this.ct = ((VideoSensorUpdateCalibrationsCompletedEventHandler)(System.Delegate.Remove(this.ct, value)));
            }
        }
        
        /// <remarks/>
        public event VideoSensorActivateAnalyticsCompletedEventHandler VideoSensorActivateAnalyticsCompleted {
            // Adding or removing here never starts or cancels a web service call. It only changes
            // who is told when one finishes.
            [System.Diagnostics.DebuggerStepThroughAttribute()]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add {
                // The new list is stored only under the lock, so concurrent adds on this event
                // cannot drop each other.
                this.cu = ((VideoSensorActivateAnalyticsCompletedEventHandler)(System.Delegate.Combine(this.cu, value)));
            }
            [System.Diagnostics.DebuggerStepThroughAttribute()]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove {
                // A subscriber that never unsubscribes stays reachable from this client for as
                // long as the client lives.
                this.cu = ((VideoSensorActivateAnalyticsCompletedEventHandler)(System.Delegate.Remove(this.cu, value)));
            }
        }
        
        /// <remarks/>
        public event VideoSensorGetStatusHistoryCompletedEventHandler VideoSensorGetStatusHistoryCompleted {
            // As above, the lock spans the whole instance and not just this event.
            [System.Diagnostics.DebuggerStepThroughAttribute()]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add {
                // A duplicate subscription is kept as a separate entry and not merged.
                this.cv = ((VideoSensorGetStatusHistoryCompletedEventHandler)(System.Delegate.Combine(this.cv, value)));
            }
            [System.Diagnostics.DebuggerStepThroughAttribute()]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove {
                // Removal is a no-op for unknown handlers, so defensive double unsubscription is
                // harmless.
                this.cv = ((VideoSensorGetStatusHistoryCompletedEventHandler)(System.Delegate.Remove(this.cv, value)));
            }
        }
        
        /// <remarks/>
        public event VideoSensorGetObjectCountsCompletedEventHandler VideoSensorGetObjectCountsCompleted {
            // Stepping in the debugger skips this body because of DebuggerStepThrough.
            [System.Diagnostics.DebuggerStepThroughAttribute()]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add {
                // The first add turns a null field into a single-handler delegate.
                this.cw = ((VideoSensorGetObjectCountsCompletedEventHandler)(System.Delegate.Combine(this.cw, value)));
            }
            [System.Diagnostics.DebuggerStepThroughAttribute()]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove {
                // The field returns to null when its last handler goes.
                this.cw = ((VideoSensorGetObjectCountsCompletedEventHandler)(System.Delegate.Remove(this.cw, value)));
            }
        }
        
        /// <remarks/>
        public event VideoSensorMapToVmsCompletedEventHandler VideoSensorMapToVmsCompleted {
            // Synchronized here serializes with every other accessor on this client, including
            // those of unrelated events.
            [System.Diagnostics.DebuggerStepThroughAttribute()]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add {
                // Invocation order follows subscription order.
                this.cx = ((VideoSensorMapToVmsCompletedEventHandler)(System.Delegate.Combine(this.cx, value)));
            }
            [System.Diagnostics.DebuggerStepThroughAttribute()]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove {
                // A handler matching nothing leaves the list as it was.
                this.cx = ((VideoSensorMapToVmsCompletedEventHandler)(System.Delegate.Remove(this.cx, value)));
            }
        }
        
        /// <remarks/>
        public event VideoSensorUnMapFromVmsCompletedEventHandler VideoSensorUnMapFromVmsCompleted {
            // The lock is the instance monitor and is reentrant, so a nested add from the same
            // thread does not deadlock.
            [System.Diagnostics.DebuggerStepThroughAttribute()]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add {
                // The cast back to the handler type always holds because both operands are of that
                // type.
                this.cy = ((VideoSensorUnMapFromVmsCompletedEventHandler)(System.Delegate.Combine(this.cy, value)));
            }
            [System.Diagnostics.DebuggerStepThroughAttribute()]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove {
                // Only one occurrence is removed per call, the last one added.
                this.cy = ((VideoSensorUnMapFromVmsCompletedEventHandler)(System.Delegate.Remove(this.cy, value)));
            }
        }
        
        /// <remarks/>
        public event VideoSensorDeleteCompletedEventHandler VideoSensorDeleteCompleted {
            // Subscribers should be attached before the call they wait on is issued.
            [System.Diagnostics.DebuggerStepThroughAttribute()]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add {
                // Combine never changes the existing list in place.
                this.cz = ((VideoSensorDeleteCompletedEventHandler)(System.Delegate.Combine(this.cz, value)));
            }
            [System.Diagnostics.DebuggerStepThroughAttribute()]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove {
                // Removing a handler during a raise does not affect the raise already under way.
                this.cz = ((VideoSensorDeleteCompletedEventHandler)(System.Delegate.Remove(this.cz, value)));
            }
        }
        
        /// <remarks/>
        public event VideoSensorHasMetadataCompletedEventHandler VideoSensorHasMetadataCompleted {
            // The same whole-instance lock applies as for every other event here.
            [System.Diagnostics.DebuggerStepThroughAttribute()]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add {
                // Adding the same handler again runs it again on each completion.
                this.da = ((VideoSensorHasMetadataCompletedEventHandler)(System.Delegate.Combine(this.da, value)));
            }
            [System.Diagnostics.DebuggerStepThroughAttribute()]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove {
                // Unsubscribing an absent handler is silently ignored.
                this.da = ((VideoSensorHasMetadataCompletedEventHandler)(System.Delegate.Remove(this.da, value)));
            }
        }
        
        /// <remarks/>
        public event VideoSensorShowAllTracksCompletedEventHandler VideoSensorShowAllTracksCompleted {
            // The debugger skips this accessor when stepping.
            [System.Diagnostics.DebuggerStepThroughAttribute()]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add {
                // A null value adds nothing.
                this.db = ((VideoSensorShowAllTracksCompletedEventHandler)(System.Delegate.Combine(this.db, value)));
            }
            [System.Diagnostics.DebuggerStepThroughAttribute()]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove {
                // Emptying the list leaves the field null.
                this.db = ((VideoSensorShowAllTracksCompletedEventHandler)(System.Delegate.Remove(this.db, value)));
            }
        }
        
        /// <remarks/>
        public event VideoSensorExportSettingsCompletedEventHandler VideoSensorExportSettingsCompleted {
            // Export and import events each keep their own subscriber list.
            [System.Diagnostics.DebuggerStepThroughAttribute()]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add {
                // Later subscribers run after earlier ones.
                this.dc = ((VideoSensorExportSettingsCompletedEventHandler)(System.Delegate.Combine(this.dc, value)));
            }
            [System.Diagnostics.DebuggerStepThroughAttribute()]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove {
                // Removal needs an equal delegate, meaning the same target and method.
                this.dc = ((VideoSensorExportSettingsCompletedEventHandler)(System.Delegate.Remove(this.dc, value)));
            }
        }
        
        /// <remarks/>
        public event VideoSensorImportSettingsCompletedEventHandler VideoSensorImportSettingsCompleted {
            // This event uses the instance lock like all the others.
            [System.Diagnostics.DebuggerStepThroughAttribute()]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add {
                // The field is replaced with a new list, never edited in place.
                this.dd = ((VideoSensorImportSettingsCompletedEventHandler)(System.Delegate.Combine(this.dd, value)));
            }
            [System.Diagnostics.DebuggerStepThroughAttribute()]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove {
                // Double removal is harmless once the handler is gone.
                this.dd = ((VideoSensorImportSettingsCompletedEventHandler)(System.Delegate.Remove(this.dd, value)));
            }
        }
        
        /// <remarks/>
        public event RuleGetAllCompletedEventHandler RuleGetAllCompleted {
            // Each rule event keeps its own separate subscriber list.
            [System.Diagnostics.DebuggerStepThroughAttribute()]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add {
                // The first subscriber turns the null field into a one-entry list.
                this.de = ((RuleGetAllCompletedEventHandler)(System.Delegate.Combine(this.de, value)));
            }
            [System.Diagnostics.DebuggerStepThroughAttribute()]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove {
                // The field is null after the last handler is removed.
                this.de = ((RuleGetAllCompletedEventHandler)(System.Delegate.Remove(this.de, value)));
            }
        }
        
        /// <remarks/>
        public event RuleGetCompletedEventHandler RuleGetCompleted {
            // This accessor is serialized with every other accessor on the instance.
            [System.Diagnostics.DebuggerStepThroughAttribute()]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add {
                // Duplicate handlers are invoked once per subscription.
                this.df = ((RuleGetCompletedEventHandler)(System.Delegate.Combine(this.df, value)));
            }
            [System.Diagnostics.DebuggerStepThroughAttribute()]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove {
                // Removal affects only the last matching entry.
                this.df = ((RuleGetCompletedEventHandler)(System.Delegate.Remove(this.df, value)));
            }
        }
        
        /// <remarks/>
        public event RuleUpdateCompletedEventHandler RuleUpdateCompleted {
            // Both accessors share the single instance lock.
            [System.Diagnostics.DebuggerStepThroughAttribute()]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add {
                // Subscribers run in the order they were added.
                this.dg = ((RuleUpdateCompletedEventHandler)(System.Delegate.Combine(this.dg, value)));
            }
            [System.Diagnostics.DebuggerStepThroughAttribute()]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove {
                // Removing a handler that is absent changes nothing.
                this.dg = ((RuleUpdateCompletedEventHandler)(System.Delegate.Remove(this.dg, value)));
            }
        }
        
        /// <remarks/>
        public event RuleAddCompletedEventHandler RuleAddCompleted {
            // The lock covers this call only, not a sequence of calls.
            [System.Diagnostics.DebuggerStepThroughAttribute()]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add {
                // Adding a null handler leaves the list unchanged.
                this.dh = ((RuleAddCompletedEventHandler)(System.Delegate.Combine(this.dh, value)));
            }
            [System.Diagnostics.DebuggerStepThroughAttribute()]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove {
                // The field is null again when no handlers remain.
                this.dh = ((RuleAddCompletedEventHandler)(System.Delegate.Remove(this.dh, value)));
            }
        }
        
        /// <remarks/>
        public event RuleDelCompletedEventHandler RuleDelCompleted {
            // This accessor contends with any code that locks on this client.
            [System.Diagnostics.DebuggerStepThroughAttribute()]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add {
                // A new list is built on each add.
                this.di = ((RuleDelCompletedEventHandler)(System.Delegate.Combine(this.di, value)));
            }
            [System.Diagnostics.DebuggerStepThroughAttribute()]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove {
                // An unknown handler is ignored without error.
                this.di = ((RuleDelCompletedEventHandler)(System.Delegate.Remove(this.di, value)));
            }
        }
        
        /// <remarks/>
        public event RuleGetActionsCompletedEventHandler RuleGetActionsCompleted {
            // Every event on this client uses the same pattern and the same lock.
            [System.Diagnostics.DebuggerStepThroughAttribute()]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add {
                // Duplicates stay as separate entries.
                this.dj = ((RuleGetActionsCompletedEventHandler)(System.Delegate.Combine(this.dj, value)));
            }
            [System.Diagnostics.DebuggerStepThroughAttribute()]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove {
                // The last occurrence is removed first.
                this.dj = ((RuleGetActionsCompletedEventHandler)(System.Delegate.Remove(this.dj, value)));
            }
        }
        
        /// <remarks/>
        public event RuleAddActionsCompletedEventHandler RuleAddActionsCompleted {
            // The lock is the client instance, as for all events here.
            [System.Diagnostics.DebuggerStepThroughAttribute()]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add {
                // Combine appends the handler after the existing ones.
                this.dk = ((RuleAddActionsCompletedEventHandler)(System.Delegate.Combine(this.dk, value)));
            }
            [System.Diagnostics.DebuggerStepThroughAttribute()]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove {
                // Removing everything leaves the field null.
                this.dk = ((RuleAddActionsCompletedEventHandler)(System.Delegate.Remove(this.dk, value)));
            }
        }
        
        /// <remarks/>
        public event RuleDelActionsCompletedEventHandler RuleDelActionsCompleted {
            // This is the last accessor pair and follows the same locking rule.
            [System.Diagnostics.DebuggerStepThroughAttribute()]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add {
                // Repeat subscriptions multiply the callbacks.
                this.dl = ((RuleDelActionsCompletedEventHandler)(System.Delegate.Combine(this.dl, value)));
            }
            [System.Diagnostics.DebuggerStepThroughAttribute()]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove {
                // Removal never throws for a handler that was not added.
                this.dl = ((RuleDelActionsCompletedEventHandler)(System.Delegate.Remove(this.dl, value)));
            }
        }
    }
}
