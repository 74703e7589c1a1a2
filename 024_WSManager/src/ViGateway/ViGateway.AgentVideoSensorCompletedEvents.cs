/*
 * Holds the subscriber lists for 26 events on the ViGateway SOAP client proxy, each named after a
 * proxy operation with a Completed suffix. Every event has hand-written add and remove accessors
 * that follow one lock-free pattern. The accessor reads the handler delegate from that event's own
 * field, builds a new combined or reduced delegate, and publishes it with
 * Interlocked.CompareExchange. If another thread changed the field in between, the exchange writes
 * nothing and the loop normally tries again with the newer list. The accessors only store and drop
 * handlers and never invoke them.
 */
namespace WSManager.ViGateway {
    using System.Xml.Serialization;
    using System;
    using System.Web.Services.Protocols;
    using System.Web.Services;
    
    
    public partial class ViGateway : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <summary>
        /// Subscription list for AgentGetVideoSensorsCompleted. The agentGetVideoSensorsCompleted
        /// field holds the whole invocation list as one delegate, and it becomes null when the last
        /// handler is removed.
        /// </summary>
        public event AgentGetVideoSensorsCompletedEventHandler AgentGetVideoSensorsCompleted {
            // Adding runs an optimistic loop. It snapshots the field in a, builds a new list from
            // that snapshot, and tries to publish it, repeating if another thread got in first.
            add {
                AgentGetVideoSensorsCompletedEventHandler a = this.agentGetVideoSensorsCompleted;
                AgentGetVideoSensorsCompletedEventHandler b;
                do {
                    // b keeps the snapshot this attempt is built on. CompareExchange below writes
                    // only if the field still refers to this exact delegate object.
                    b = a;
                    // Delegate.Combine returns a new delegate and leaves b untouched. When b is
                    // null the result is value itself, so the first subscriber needs no special
                    // case. Example: b = [h1], value = h2 gives c = [h1, h2].
                    AgentGetVideoSensorsCompletedEventHandler c = ((AgentGetVideoSensorsCompletedEventHandler)(System.Delegate.Combine(b, value)));
                    // CompareExchange returns the field's value from before the call. If that is
                    // still b, c has been stored; otherwise nothing was written and a now holds
                    // the newer list for the next pass.
                    a = System.Threading.Interlocked.CompareExchange(ref this.agentGetVideoSensorsCompleted, c, b);
                }
                while ((a != b));
            }
            // Removal mirrors the add loop but computes the new list with Delegate.Remove instead
            // of Combine.
            remove {
                AgentGetVideoSensorsCompletedEventHandler a = this.agentGetVideoSensorsCompleted;
                AgentGetVideoSensorsCompletedEventHandler b;
                do {
                    b = a;
                    // Delegate.Remove drops the last occurrence of value's invocation list from b.
                    // If value is absent or null, the result is b itself, and removing the only
                    // handler yields null. Example: b = [h1, h2, h1], value = h1 gives c = [h1,
                    // h2].
                    AgentGetVideoSensorsCompletedEventHandler c = ((AgentGetVideoSensorsCompletedEventHandler)(System.Delegate.Remove(b, value)));
                    a = System.Threading.Interlocked.CompareExchange(ref this.agentGetVideoSensorsCompleted, c, b);
                }
                while ((a != b));
            }
        }
        
        /// <summary>
        /// Same lock-free accessor pattern, applied to the agentGetPtzInterfacesCompleted field.
        /// </summary>
        public event AgentGetPtzInterfacesCompletedEventHandler AgentGetPtzInterfacesCompleted {
            add {
                AgentGetPtzInterfacesCompletedEventHandler a = this.agentGetPtzInterfacesCompleted;
                AgentGetPtzInterfacesCompletedEventHandler b;
                // Each pass stands on its own. A failed exchange simply discards c, which no
                // reader of the field ever saw, so nothing needs undoing before the retry.
                do {
                    b = a;
                    // The cast is needed because Delegate.Combine returns the base Delegate type.
                    // Both operands are of this handler type, so the result can be cast back to
                    // it.
                    AgentGetPtzInterfacesCompletedEventHandler c = ((AgentGetPtzInterfacesCompletedEventHandler)(System.Delegate.Combine(b, value)));
                    // Trace of a race: this thread reads [h1] and builds [h1, h2], while another
                    // thread stores [h1, h3]. CompareExchange finds [h1, h3], writes nothing and
                    // returns it, so the next pass builds [h1, h3, h2].
                    a = System.Threading.Interlocked.CompareExchange(ref this.agentGetPtzInterfacesCompleted, c, b);
                }
                while ((a != b));
            }
            remove {
                AgentGetPtzInterfacesCompletedEventHandler a = this.agentGetPtzInterfacesCompleted;
                AgentGetPtzInterfacesCompletedEventHandler b;
                do {
                    b = a;
                    // Unsubscribing a handler that was never added yields b unchanged. The
                    // exchange then writes the same delegate back, and the list stays as it was.
                    AgentGetPtzInterfacesCompletedEventHandler c = ((AgentGetPtzInterfacesCompletedEventHandler)(System.Delegate.Remove(b, value)));
                    a = System.Threading.Interlocked.CompareExchange(ref this.agentGetPtzInterfacesCompleted, c, b);
                }
                while ((a != b));
            }
        }
        
        /// <summary>
        /// Accessors for AgentQueryCompleted over the agentQueryCompleted field.
        /// </summary>
        public event AgentQueryCompletedEventHandler AgentQueryCompleted {
            add {
                AgentQueryCompletedEventHandler a = this.agentQueryCompleted;
                AgentQueryCompletedEventHandler b;
                // The do-while body runs at least once. An uncontended subscription therefore
                // costs one field read, one Combine and one CompareExchange.
                do {
                    b = a;
                    // Combining does not filter duplicates. Adding the same handler twice puts it
                    // in c twice, and it then runs twice per invocation.
                    AgentQueryCompletedEventHandler c = ((AgentQueryCompletedEventHandler)(System.Delegate.Combine(b, value)));
                    a = System.Threading.Interlocked.CompareExchange(ref this.agentQueryCompleted, c, b);
                }
                while ((a != b));
            }
            remove {
                AgentQueryCompletedEventHandler a = this.agentQueryCompleted;
                AgentQueryCompletedEventHandler b;
                do {
                    b = a;
                    AgentQueryCompletedEventHandler c = ((AgentQueryCompletedEventHandler)(System.Delegate.Remove(b, value)));
                    // The loop stops once the delegate returned here equals the snapshot b. On a
                    // delegate type, != compares invocation lists, and in the usual case equality
                    // means the field still held b and c was written.
                    a = System.Threading.Interlocked.CompareExchange(ref this.agentQueryCompleted, c, b);
                }
                while ((a != b));
            }
        }
        
        /// <summary>
        /// Same pattern for AgentAddLiveCompleted and its agentAddLiveCompleted field.
        /// </summary>
        public event AgentAddLiveCompletedEventHandler AgentAddLiveCompleted {
            add {
                // The field is read directly only once, before the loop. Later passes take their
                // snapshot from the value CompareExchange returned.
                AgentAddLiveCompletedEventHandler a = this.agentAddLiveCompleted;
                AgentAddLiveCompletedEventHandler b;
                do {
                    b = a;
                    // Invocation order follows Combine order, so value is appended after every
                    // handler already in b and runs after them.
                    AgentAddLiveCompletedEventHandler c = ((AgentAddLiveCompletedEventHandler)(System.Delegate.Combine(b, value)));
                    a = System.Threading.Interlocked.CompareExchange(ref this.agentAddLiveCompleted, c, b);
                }
                while ((a != b));
            }
            remove {
                AgentAddLiveCompletedEventHandler a = this.agentAddLiveCompleted;
                AgentAddLiveCompletedEventHandler b;
                do {
                    b = a;
                    // When value is itself multicast, Remove looks for its whole invocation list
                    // as a contiguous run in b. If no run matches, b comes back unchanged.
                    AgentAddLiveCompletedEventHandler c = ((AgentAddLiveCompletedEventHandler)(System.Delegate.Remove(b, value)));
                    a = System.Threading.Interlocked.CompareExchange(ref this.agentAddLiveCompleted, c, b);
                }
                while ((a != b));
            }
        }
        
        /// <summary>
        /// AgentUpdateCompleted accessors. Only the handler type and the agentUpdateCompleted field
        /// differ from the neighbouring events.
        /// </summary>
        public event AgentUpdateCompletedEventHandler AgentUpdateCompleted {
            add {
                AgentUpdateCompletedEventHandler a = this.agentUpdateCompleted;
                AgentUpdateCompletedEventHandler b;
                do {
                    b = a;
                    // A null value combines to b unchanged, so subscribing null leaves the list as
                    // it was.
                    AgentUpdateCompletedEventHandler c = ((AgentUpdateCompletedEventHandler)(System.Delegate.Combine(b, value)));
                    // Delegates are immutable, so any reader that copies this field and invokes
                    // the copy sees one complete list, even while this exchange replaces it.
                    a = System.Threading.Interlocked.CompareExchange(ref this.agentUpdateCompleted, c, b);
                }
                while ((a != b));
            }
            remove {
                AgentUpdateCompletedEventHandler a = this.agentUpdateCompleted;
                AgentUpdateCompletedEventHandler b;
                do {
                    b = a;
                    // Remove matches delegates by target and method. A different delegate instance
                    // wrapping the same method on the same object therefore removes the registered
                    // one.
                    AgentUpdateCompletedEventHandler c = ((AgentUpdateCompletedEventHandler)(System.Delegate.Remove(b, value)));
                    a = System.Threading.Interlocked.CompareExchange(ref this.agentUpdateCompleted, c, b);
                }
                while ((a != b));
            }
        }
        
        /// <summary>
        /// AgentDelCompleted accessors over the agentDelCompleted field.
        /// </summary>
        public event AgentDelCompletedEventHandler AgentDelCompleted {
            add {
                AgentDelCompletedEventHandler a = this.agentDelCompleted;
                AgentDelCompletedEventHandler b;
                // No lock is taken, so an add never waits on another add or remove of this event;
                // contention only costs extra passes through the loop.
                do {
                    b = a;
                    AgentDelCompletedEventHandler c = ((AgentDelCompletedEventHandler)(System.Delegate.Combine(b, value)));
                    // The whole list is replaced by one reference store, so a reader sees either b
                    // or c, never a mix.
                    a = System.Threading.Interlocked.CompareExchange(ref this.agentDelCompleted, c, b);
                }
                while ((a != b));
            }
            remove {
                AgentDelCompletedEventHandler a = this.agentDelCompleted;
                AgentDelCompletedEventHandler b;
                do {
                    b = a;
                    // Example: b = [h1, h2] with value = h2 gives c = [h1]. Removing h1 after that
                    // gives null, which the exchange stores as the empty list.
                    AgentDelCompletedEventHandler c = ((AgentDelCompletedEventHandler)(System.Delegate.Remove(b, value)));
                    a = System.Threading.Interlocked.CompareExchange(ref this.agentDelCompleted, c, b);
                }
                while ((a != b));
            }
        }
        
        /// <summary>
        /// AgentMoveToSiteCompleted accessors over agentMoveToSiteCompleted. Each event has its own
        /// field, so contention and changes stay confined to this event's list.
        /// </summary>
        public event AgentMoveToSiteCompletedEventHandler AgentMoveToSiteCompleted {
            add {
                AgentMoveToSiteCompletedEventHandler a = this.agentMoveToSiteCompleted;
                AgentMoveToSiteCompletedEventHandler b;
                do {
                    b = a;
                    AgentMoveToSiteCompletedEventHandler c = ((AgentMoveToSiteCompletedEventHandler)(System.Delegate.Combine(b, value)));
                    // ref passes the field itself rather than a copy. That lets CompareExchange
                    // test and replace it in one atomic step.
                    a = System.Threading.Interlocked.CompareExchange(ref this.agentMoveToSiteCompleted, c, b);
                }
                while ((a != b));
            }
            remove {
                AgentMoveToSiteCompletedEventHandler a = this.agentMoveToSiteCompleted;
                AgentMoveToSiteCompletedEventHandler b;
                do {
                    b = a;
                    // If b is null because nothing is subscribed, Remove returns null and the
                    // exchange stores null again.
                    AgentMoveToSiteCompletedEventHandler c = ((AgentMoveToSiteCompletedEventHandler)(System.Delegate.Remove(b, value)));
                    a = System.Threading.Interlocked.CompareExchange(ref this.agentMoveToSiteCompleted, c, b);
                }
                while ((a != b));
            }
        }
        
        /// <summary>
        /// VideoSensorGetCompleted accessors over the videoSensorGetCompleted field.
        /// </summary>
        public event VideoSensorGetCompletedEventHandler VideoSensorGetCompleted {
            add {
                VideoSensorGetCompletedEventHandler a = this.videoSensorGetCompleted;
                VideoSensorGetCompletedEventHandler b;
                do {
                    // b is reassigned at the top of every pass. The test after the body therefore
                    // always refers to the snapshot this pass's c was built from.
                    b = a;
                    VideoSensorGetCompletedEventHandler c = ((VideoSensorGetCompletedEventHandler)(System.Delegate.Combine(b, value)));
                    // A successful exchange here is the moment the new handler becomes visible to
                    // readers of the field.
                    a = System.Threading.Interlocked.CompareExchange(ref this.videoSensorGetCompleted, c, b);
                }
                while ((a != b));
            }
            remove {
                VideoSensorGetCompletedEventHandler a = this.videoSensorGetCompleted;
                VideoSensorGetCompletedEventHandler b;
                do {
                    b = a;
                    // Unsubscribing a handler that was added twice removes only one copy; it must
                    // be removed twice to leave the list.
                    VideoSensorGetCompletedEventHandler c = ((VideoSensorGetCompletedEventHandler)(System.Delegate.Remove(b, value)));
                    a = System.Threading.Interlocked.CompareExchange(ref this.videoSensorGetCompleted, c, b);
                }
                while ((a != b));
            }
        }
        
        /// <summary>
        /// VideoSensorGetSensorIdByHostCompleted accessors over
        /// videoSensorGetSensorIdByHostCompleted.
        /// </summary>
        public event VideoSensorGetSensorIdByHostCompletedEventHandler VideoSensorGetSensorIdByHostCompleted {
            add {
                VideoSensorGetSensorIdByHostCompletedEventHandler a = this.videoSensorGetSensorIdByHostCompleted;
                VideoSensorGetSensorIdByHostCompletedEventHandler b;
                do {
                    b = a;
                    // Combine allocates a new delegate holding b's list followed by value's list.
                    // When both are null it returns null.
                    VideoSensorGetSensorIdByHostCompletedEventHandler c = ((VideoSensorGetSensorIdByHostCompletedEventHandler)(System.Delegate.Combine(b, value)));
                    a = System.Threading.Interlocked.CompareExchange(ref this.videoSensorGetSensorIdByHostCompleted, c, b);
                }
                while ((a != b));
            }
            remove {
                VideoSensorGetSensorIdByHostCompletedEventHandler a = this.videoSensorGetSensorIdByHostCompleted;
                VideoSensorGetSensorIdByHostCompletedEventHandler b;
                do {
                    b = a;
                    // A removal racing an add on this event goes through the same retry. Whichever
                    // exchange lands second finds the field changed and rebuilds from the newer
                    // list.
                    VideoSensorGetSensorIdByHostCompletedEventHandler c = ((VideoSensorGetSensorIdByHostCompletedEventHandler)(System.Delegate.Remove(b, value)));
                    a = System.Threading.Interlocked.CompareExchange(ref this.videoSensorGetSensorIdByHostCompleted, c, b);
                }
                while ((a != b));
            }
        }
        
        /// <summary>
        /// VideoSensorGetFilteredCompleted accessors over videoSensorGetFilteredCompleted.
        /// </summary>
        public event VideoSensorGetFilteredCompletedEventHandler VideoSensorGetFilteredCompleted {
            add {
                VideoSensorGetFilteredCompletedEventHandler a = this.videoSensorGetFilteredCompleted;
                VideoSensorGetFilteredCompletedEventHandler b;
                do {
                    b = a;
                    // A multicast value is appended as a whole, in order. Example: b = [h1] and
                    // value = [h2, h3] give [h1, h2, h3].
                    VideoSensorGetFilteredCompletedEventHandler c = ((VideoSensorGetFilteredCompletedEventHandler)(System.Delegate.Combine(b, value)));
                    a = System.Threading.Interlocked.CompareExchange(ref this.videoSensorGetFilteredCompleted, c, b);
                }
                while ((a != b));
            }
            remove {
                VideoSensorGetFilteredCompletedEventHandler a = this.videoSensorGetFilteredCompleted;
                VideoSensorGetFilteredCompletedEventHandler b;
                do {
                    b = a;
                    // Removing that same [h2, h3] from [h1, h2, h3] gives [h1]. Removing [h3, h2]
                    // matches no run and leaves the list unchanged.
                    VideoSensorGetFilteredCompletedEventHandler c = ((VideoSensorGetFilteredCompletedEventHandler)(System.Delegate.Remove(b, value)));
                    a = System.Threading.Interlocked.CompareExchange(ref this.videoSensorGetFilteredCompleted, c, b);
                }
                while ((a != b));
            }
        }
        
        /// <summary>
        /// VideoSensorGetPtzPresetsCompleted accessors over videoSensorGetPtzPresetsCompleted.
        /// </summary>
        public event VideoSensorGetPtzPresetsCompletedEventHandler VideoSensorGetPtzPresetsCompleted {
            add {
                VideoSensorGetPtzPresetsCompletedEventHandler a = this.videoSensorGetPtzPresetsCompleted;
                VideoSensorGetPtzPresetsCompletedEventHandler b;
                do {
                    b = a;
                    VideoSensorGetPtzPresetsCompletedEventHandler c = ((VideoSensorGetPtzPresetsCompletedEventHandler)(System.Delegate.Combine(b, value)));
                    // There is no retry limit. A pass repeats only while other threads keep
                    // changing this field between its read and its exchange.
                    a = System.Threading.Interlocked.CompareExchange(ref this.videoSensorGetPtzPresetsCompleted, c, b);
                }
                while ((a != b));
            }
            remove {
                VideoSensorGetPtzPresetsCompletedEventHandler a = this.videoSensorGetPtzPresetsCompleted;
                VideoSensorGetPtzPresetsCompletedEventHandler b;
                do {
                    b = a;
                    // Only this event's field is consulted, so removing a handler here never
                    // affects its subscription to any other event.
                    VideoSensorGetPtzPresetsCompletedEventHandler c = ((VideoSensorGetPtzPresetsCompletedEventHandler)(System.Delegate.Remove(b, value)));
                    a = System.Threading.Interlocked.CompareExchange(ref this.videoSensorGetPtzPresetsCompleted, c, b);
                }
                while ((a != b));
            }
        }
        
        /// <summary>
        /// VideoSensorUpdatePtzPresetCompleted accessors over videoSensorUpdatePtzPresetCompleted.
        /// </summary>
        public event VideoSensorUpdatePtzPresetCompletedEventHandler VideoSensorUpdatePtzPresetCompleted {
            add {
                VideoSensorUpdatePtzPresetCompletedEventHandler a = this.videoSensorUpdatePtzPresetCompleted;
                VideoSensorUpdatePtzPresetCompletedEventHandler b;
                do {
                    b = a;
                    // When value is null, Combine returns b itself. The exchange then writes the
                    // same reference back, leaving the list unchanged.
                    VideoSensorUpdatePtzPresetCompletedEventHandler c = ((VideoSensorUpdatePtzPresetCompletedEventHandler)(System.Delegate.Combine(b, value)));
                    a = System.Threading.Interlocked.CompareExchange(ref this.videoSensorUpdatePtzPresetCompleted, c, b);
                }
                while ((a != b));
            }
            remove {
                VideoSensorUpdatePtzPresetCompletedEventHandler a = this.videoSensorUpdatePtzPresetCompleted;
                VideoSensorUpdatePtzPresetCompletedEventHandler b;
                do {
                    b = a;
                    // Remove searches from the end of b, which is why the last copy of a repeated
                    // handler is the one dropped.
                    VideoSensorUpdatePtzPresetCompletedEventHandler c = ((VideoSensorUpdatePtzPresetCompletedEventHandler)(System.Delegate.Remove(b, value)));
                    a = System.Threading.Interlocked.CompareExchange(ref this.videoSensorUpdatePtzPresetCompleted, c, b);
                }
                while ((a != b));
            }
        }
        
        /// <summary>
        /// VideoSensorAddPtzPresetCompleted accessors over videoSensorAddPtzPresetCompleted.
        /// </summary>
        public event VideoSensorAddPtzPresetCompletedEventHandler VideoSensorAddPtzPresetCompleted {
            add {
                VideoSensorAddPtzPresetCompletedEventHandler a = this.videoSensorAddPtzPresetCompleted;
                VideoSensorAddPtzPresetCompletedEventHandler b;
                do {
                    b = a;
                    // Nothing checks whether value is already subscribed. A caller that subscribes
                    // in a repeated code path adds one more copy each time.
                    VideoSensorAddPtzPresetCompletedEventHandler c = ((VideoSensorAddPtzPresetCompletedEventHandler)(System.Delegate.Combine(b, value)));
                    a = System.Threading.Interlocked.CompareExchange(ref this.videoSensorAddPtzPresetCompleted, c, b);
                }
                while ((a != b));
            }
            remove {
                VideoSensorAddPtzPresetCompletedEventHandler a = this.videoSensorAddPtzPresetCompleted;
                VideoSensorAddPtzPresetCompletedEventHandler b;
                do {
                    b = a;
                    // The result may be null or b itself, and both are valid values for the
                    // exchange to store.
                    VideoSensorAddPtzPresetCompletedEventHandler c = ((VideoSensorAddPtzPresetCompletedEventHandler)(System.Delegate.Remove(b, value)));
                    a = System.Threading.Interlocked.CompareExchange(ref this.videoSensorAddPtzPresetCompleted, c, b);
                }
                while ((a != b));
            }
        }
        
        /// <summary>
        /// VideoSensorDeletePtzPresetCompleted accessors over videoSensorDeletePtzPresetCompleted.
        /// </summary>
        public event VideoSensorDeletePtzPresetCompletedEventHandler VideoSensorDeletePtzPresetCompleted {
            add {
                VideoSensorDeletePtzPresetCompletedEventHandler a = this.videoSensorDeletePtzPresetCompleted;
                VideoSensorDeletePtzPresetCompletedEventHandler b;
                do {
                    // The snapshot is taken into b before Combine, so c always extends the list
                    // that the exchange then checks against.
                    b = a;
                    VideoSensorDeletePtzPresetCompletedEventHandler c = ((VideoSensorDeletePtzPresetCompletedEventHandler)(System.Delegate.Combine(b, value)));
                    a = System.Threading.Interlocked.CompareExchange(ref this.videoSensorDeletePtzPresetCompleted, c, b);
                }
                while ((a != b));
            }
            remove {
                VideoSensorDeletePtzPresetCompletedEventHandler a = this.videoSensorDeletePtzPresetCompleted;
                VideoSensorDeletePtzPresetCompletedEventHandler b;
                do {
                    b = a;
                    // Example: b = [h1, h2, h3] with value = h2 gives c = [h1, h3]; the remaining
                    // handlers keep their relative order.
                    VideoSensorDeletePtzPresetCompletedEventHandler c = ((VideoSensorDeletePtzPresetCompletedEventHandler)(System.Delegate.Remove(b, value)));
                    a = System.Threading.Interlocked.CompareExchange(ref this.videoSensorDeletePtzPresetCompleted, c, b);
                }
                while ((a != b));
            }
        }
        
        /// <summary>
        /// VideoSensorUpdateCompleted accessors over videoSensorUpdateCompleted.
        /// </summary>
        public event VideoSensorUpdateCompletedEventHandler VideoSensorUpdateCompleted {
            add {
                VideoSensorUpdateCompletedEventHandler a = this.videoSensorUpdateCompleted;
                VideoSensorUpdateCompletedEventHandler b;
                do {
                    b = a;
                    VideoSensorUpdateCompletedEventHandler c = ((VideoSensorUpdateCompletedEventHandler)(System.Delegate.Combine(b, value)));
                    // The exchange and the retry test together make the add all-or-nothing. Either
                    // c lands whole or the pass is repeated, and no partial list is ever written.
                    a = System.Threading.Interlocked.CompareExchange(ref this.videoSensorUpdateCompleted, c, b);
                }
                while ((a != b));
            }
            remove {
                VideoSensorUpdateCompletedEventHandler a = this.videoSensorUpdateCompleted;
                VideoSensorUpdateCompletedEventHandler b;
                do {
                    b = a;
                    // Removing from an empty list or removing a missing handler raises no error;
                    // both leave the field as it was.
                    VideoSensorUpdateCompletedEventHandler c = ((VideoSensorUpdateCompletedEventHandler)(System.Delegate.Remove(b, value)));
                    a = System.Threading.Interlocked.CompareExchange(ref this.videoSensorUpdateCompleted, c, b);
                }
                while ((a != b));
            }
        }
        
        /// <summary>
        /// PtzInterfaceUpdateCompleted accessors over the ptzInterfaceUpdateCompleted field.
        /// </summary>
        public event PtzInterfaceUpdateCompletedEventHandler PtzInterfaceUpdateCompleted {
            add {
                PtzInterfaceUpdateCompletedEventHandler a = this.ptzInterfaceUpdateCompleted;
                PtzInterfaceUpdateCompletedEventHandler b;
                do {
                    b = a;
                    // Example with three subscribers: b = [h1, h2, h3] and value = h4 give c =
                    // [h1, h2, h3, h4]. The new delegate holds four entries, and b still holds
                    // three.
                    PtzInterfaceUpdateCompletedEventHandler c = ((PtzInterfaceUpdateCompletedEventHandler)(System.Delegate.Combine(b, value)));
                    a = System.Threading.Interlocked.CompareExchange(ref this.ptzInterfaceUpdateCompleted, c, b);
                }
                while ((a != b));
            }
            remove {
                PtzInterfaceUpdateCompletedEventHandler a = this.ptzInterfaceUpdateCompleted;
                PtzInterfaceUpdateCompletedEventHandler b;
                do {
                    b = a;
                    PtzInterfaceUpdateCompletedEventHandler c = ((PtzInterfaceUpdateCompletedEventHandler)(System.Delegate.Remove(b, value)));
                    // On a failed exchange, c built from the stale b is dropped, and the next pass
                    // recomputes the removal against the returned list.
                    a = System.Threading.Interlocked.CompareExchange(ref this.ptzInterfaceUpdateCompleted, c, b);
                }
                while ((a != b));
            }
        }
        
        /// <summary>
        /// PtzParamsUpdateCompleted accessors over the ptzParamsUpdateCompleted field.
        /// </summary>
        public event PtzParamsUpdateCompletedEventHandler PtzParamsUpdateCompleted {
            add {
                PtzParamsUpdateCompletedEventHandler a = this.ptzParamsUpdateCompleted;
                PtzParamsUpdateCompletedEventHandler b;
                do {
                    b = a;
                    PtzParamsUpdateCompletedEventHandler c = ((PtzParamsUpdateCompletedEventHandler)(System.Delegate.Combine(b, value)));
                    // The field argument and the comparand b must be the same event's field and
                    // snapshot; pairing them with another event's field would publish into the
                    // wrong list.
                    a = System.Threading.Interlocked.CompareExchange(ref this.ptzParamsUpdateCompleted, c, b);
                }
                while ((a != b));
            }
            remove {
                PtzParamsUpdateCompletedEventHandler a = this.ptzParamsUpdateCompleted;
                PtzParamsUpdateCompletedEventHandler b;
                do {
                    b = a;
                    // The returned delegate type matches b, so the cast back to the handler type
                    // holds, including when Remove yields null.
                    PtzParamsUpdateCompletedEventHandler c = ((PtzParamsUpdateCompletedEventHandler)(System.Delegate.Remove(b, value)));
                    a = System.Threading.Interlocked.CompareExchange(ref this.ptzParamsUpdateCompleted, c, b);
                }
                while ((a != b));
            }
        }
        
        /// <summary>
        /// PtzParamsGetCompleted accessors over the ptzParamsGetCompleted field.
        /// </summary>
        public event PtzParamsGetCompletedEventHandler PtzParamsGetCompleted {
            add {
                PtzParamsGetCompletedEventHandler a = this.ptzParamsGetCompleted;
                PtzParamsGetCompletedEventHandler b;
                do {
                    b = a;
                    // value is the handler passed to +=, and it is added to the end of this
                    // event's list.
                    PtzParamsGetCompletedEventHandler c = ((PtzParamsGetCompletedEventHandler)(System.Delegate.Combine(b, value)));
                    a = System.Threading.Interlocked.CompareExchange(ref this.ptzParamsGetCompleted, c, b);
                }
                while ((a != b));
            }
            remove {
                PtzParamsGetCompletedEventHandler a = this.ptzParamsGetCompleted;
                PtzParamsGetCompletedEventHandler b;
                do {
                    b = a;
                    // value is the handler passed to -=. Only a handler equal to one in b is taken
                    // out.
                    PtzParamsGetCompletedEventHandler c = ((PtzParamsGetCompletedEventHandler)(System.Delegate.Remove(b, value)));
                    a = System.Threading.Interlocked.CompareExchange(ref this.ptzParamsGetCompleted, c, b);
                }
                while ((a != b));
            }
        }
        
        /// <summary>
        /// VideoSensorStartAslCompleted accessors over videoSensorStartAslCompleted.
        /// </summary>
        public event VideoSensorStartAslCompletedEventHandler VideoSensorStartAslCompleted {
            add {
                VideoSensorStartAslCompletedEventHandler a = this.videoSensorStartAslCompleted;
                VideoSensorStartAslCompletedEventHandler b;
                do {
                    b = a;
                    // Example with an empty list: b = null and value = h1 give c = h1, a
                    // single-entry delegate.
                    VideoSensorStartAslCompletedEventHandler c = ((VideoSensorStartAslCompletedEventHandler)(System.Delegate.Combine(b, value)));
                    a = System.Threading.Interlocked.CompareExchange(ref this.videoSensorStartAslCompleted, c, b);
                }
                while ((a != b));
            }
            remove {
                VideoSensorStartAslCompletedEventHandler a = this.videoSensorStartAslCompleted;
                VideoSensorStartAslCompletedEventHandler b;
                do {
                    b = a;
                    // Example: b = h1 alone and value = h1 give c = null, so the field returns to
                    // the empty state after the exchange.
                    VideoSensorStartAslCompletedEventHandler c = ((VideoSensorStartAslCompletedEventHandler)(System.Delegate.Remove(b, value)));
                    a = System.Threading.Interlocked.CompareExchange(ref this.videoSensorStartAslCompleted, c, b);
                }
                while ((a != b));
            }
        }
        
        /// <summary>
        /// VideoSensorStopAslCompleted accessors over videoSensorStopAslCompleted.
        /// </summary>
        public event VideoSensorStopAslCompletedEventHandler VideoSensorStopAslCompleted {
            add {
                VideoSensorStopAslCompletedEventHandler a = this.videoSensorStopAslCompleted;
                VideoSensorStopAslCompletedEventHandler b;
                do {
                    b = a;
                    VideoSensorStopAslCompletedEventHandler c = ((VideoSensorStopAslCompletedEventHandler)(System.Delegate.Combine(b, value)));
                    // Between the snapshot and this exchange, any add or remove on this event by
                    // another thread makes the exchange fail rather than overwrite that change.
                    a = System.Threading.Interlocked.CompareExchange(ref this.videoSensorStopAslCompleted, c, b);
                }
                while ((a != b));
            }
            remove {
                VideoSensorStopAslCompletedEventHandler a = this.videoSensorStopAslCompleted;
                VideoSensorStopAslCompletedEventHandler b;
                do {
                    b = a;
                    // Removing a handler that another thread removed first finds it missing on the
                    // retry, and the list is left as that thread wrote it.
                    VideoSensorStopAslCompletedEventHandler c = ((VideoSensorStopAslCompletedEventHandler)(System.Delegate.Remove(b, value)));
                    a = System.Threading.Interlocked.CompareExchange(ref this.videoSensorStopAslCompleted, c, b);
                }
                while ((a != b));
            }
        }
        
        /// <summary>
        /// VideoSensorEnableMetadataRecordingCompleted accessors over
        /// videoSensorEnableMetadataRecordingCompleted.
        /// </summary>
        public event VideoSensorEnableMetadataRecordingCompletedEventHandler VideoSensorEnableMetadataRecordingCompleted {
            add {
                VideoSensorEnableMetadataRecordingCompletedEventHandler a = this.videoSensorEnableMetadataRecordingCompleted;
                VideoSensorEnableMetadataRecordingCompletedEventHandler b;
                do {
                    b = a;
                    // Handlers run in subscription order, so a handler that depends on another
                    // having run must be added after it.
                    VideoSensorEnableMetadataRecordingCompletedEventHandler c = ((VideoSensorEnableMetadataRecordingCompletedEventHandler)(System.Delegate.Combine(b, value)));
                    a = System.Threading.Interlocked.CompareExchange(ref this.videoSensorEnableMetadataRecordingCompleted, c, b);
                }
                while ((a != b));
            }
            remove {
                VideoSensorEnableMetadataRecordingCompletedEventHandler a = this.videoSensorEnableMetadataRecordingCompleted;
                VideoSensorEnableMetadataRecordingCompletedEventHandler b;
                do {
                    b = a;
                    // Re-adding a removed handler puts it at the end of the list, not back in its
                    // old position.
                    VideoSensorEnableMetadataRecordingCompletedEventHandler c = ((VideoSensorEnableMetadataRecordingCompletedEventHandler)(System.Delegate.Remove(b, value)));
                    a = System.Threading.Interlocked.CompareExchange(ref this.videoSensorEnableMetadataRecordingCompleted, c, b);
                }
                while ((a != b));
            }
        }
        
        /// <summary>
        /// VideoSensorEnableBICompleted accessors over the videoSensorEnableBICompleted field.
        /// </summary>
        public event VideoSensorEnableBICompletedEventHandler VideoSensorEnableBICompleted {
            add {
                VideoSensorEnableBICompletedEventHandler a = this.videoSensorEnableBICompleted;
                VideoSensorEnableBICompletedEventHandler b;
                do {
                    b = a;
                    // The same handler may be added to several events; each event's Combine works
                    // only on its own list.
                    VideoSensorEnableBICompletedEventHandler c = ((VideoSensorEnableBICompletedEventHandler)(System.Delegate.Combine(b, value)));
                    a = System.Threading.Interlocked.CompareExchange(ref this.videoSensorEnableBICompleted, c, b);
                }
                while ((a != b));
            }
            remove {
                VideoSensorEnableBICompletedEventHandler a = this.videoSensorEnableBICompleted;
                VideoSensorEnableBICompletedEventHandler b;
                do {
                    b = a;
                    // Removal is keyed on delegate equality, not on subscription order, so
                    // handlers can be removed in any order.
                    VideoSensorEnableBICompletedEventHandler c = ((VideoSensorEnableBICompletedEventHandler)(System.Delegate.Remove(b, value)));
                    a = System.Threading.Interlocked.CompareExchange(ref this.videoSensorEnableBICompleted, c, b);
                }
                while ((a != b));
            }
        }
        
        /// <summary>
        /// VideoSensorGetRulesCompleted accessors over the videoSensorGetRulesCompleted field.
        /// </summary>
        public event VideoSensorGetRulesCompletedEventHandler VideoSensorGetRulesCompleted {
            add {
                VideoSensorGetRulesCompletedEventHandler a = this.videoSensorGetRulesCompleted;
                VideoSensorGetRulesCompletedEventHandler b;
                do {
                    b = a;
                    // c is a local until the exchange succeeds, so a thread copying the field at
                    // this point still sees b.
                    VideoSensorGetRulesCompletedEventHandler c = ((VideoSensorGetRulesCompletedEventHandler)(System.Delegate.Combine(b, value)));
                    a = System.Threading.Interlocked.CompareExchange(ref this.videoSensorGetRulesCompleted, c, b);
                }
                while ((a != b));
            }
            remove {
                VideoSensorGetRulesCompletedEventHandler a = this.videoSensorGetRulesCompleted;
                VideoSensorGetRulesCompletedEventHandler b;
                do {
                    b = a;
                    // Example: b = [h1, h2] and value = h3 give c = b unchanged. The exchange
                    // stores b again, and the loop ends.
                    VideoSensorGetRulesCompletedEventHandler c = ((VideoSensorGetRulesCompletedEventHandler)(System.Delegate.Remove(b, value)));
                    a = System.Threading.Interlocked.CompareExchange(ref this.videoSensorGetRulesCompleted, c, b);
                }
                while ((a != b));
            }
        }
        
        /// <summary>
        /// VideoSensorGetRulesBySensorExternalIdCompleted accessors over
        /// videoSensorGetRulesBySensorExternalIdCompleted.
        /// </summary>
        public event VideoSensorGetRulesBySensorExternalIdCompletedEventHandler VideoSensorGetRulesBySensorExternalIdCompleted {
            add {
                VideoSensorGetRulesBySensorExternalIdCompletedEventHandler a = this.videoSensorGetRulesBySensorExternalIdCompleted;
                VideoSensorGetRulesBySensorExternalIdCompletedEventHandler b;
                do {
                    b = a;
                    // Each pass allocates a new delegate, so heavy contention on this event
                    // produces one discarded delegate per failed pass.
                    VideoSensorGetRulesBySensorExternalIdCompletedEventHandler c = ((VideoSensorGetRulesBySensorExternalIdCompletedEventHandler)(System.Delegate.Combine(b, value)));
                    a = System.Threading.Interlocked.CompareExchange(ref this.videoSensorGetRulesBySensorExternalIdCompleted, c, b);
                }
                while ((a != b));
            }
            remove {
                VideoSensorGetRulesBySensorExternalIdCompletedEventHandler a = this.videoSensorGetRulesBySensorExternalIdCompleted;
                VideoSensorGetRulesBySensorExternalIdCompletedEventHandler b;
                do {
                    b = a;
                    // Lambdas created separately are distinct delegates even if their code is
                    // identical. Removing a new lambda therefore leaves the earlier one
                    // subscribed.
                    VideoSensorGetRulesBySensorExternalIdCompletedEventHandler c = ((VideoSensorGetRulesBySensorExternalIdCompletedEventHandler)(System.Delegate.Remove(b, value)));
                    a = System.Threading.Interlocked.CompareExchange(ref this.videoSensorGetRulesBySensorExternalIdCompleted, c, b);
                }
                while ((a != b));
            }
        }
        
        /// <summary>
        /// VideoSensorGetFrameCompleted accessors over the videoSensorGetFrameCompleted field.
        /// </summary>
        public event VideoSensorGetFrameCompletedEventHandler VideoSensorGetFrameCompleted {
            add {
                VideoSensorGetFrameCompletedEventHandler a = this.videoSensorGetFrameCompleted;
                VideoSensorGetFrameCompletedEventHandler b;
                do {
                    b = a;
                    // Example: b = [h1] and value = h1 give c = [h1, h1], and h1 then runs twice
                    // per invocation.
                    VideoSensorGetFrameCompletedEventHandler c = ((VideoSensorGetFrameCompletedEventHandler)(System.Delegate.Combine(b, value)));
                    a = System.Threading.Interlocked.CompareExchange(ref this.videoSensorGetFrameCompleted, c, b);
                }
                while ((a != b));
            }
            remove {
                VideoSensorGetFrameCompletedEventHandler a = this.videoSensorGetFrameCompleted;
                VideoSensorGetFrameCompletedEventHandler b;
                do {
                    b = a;
                    // Continuing that example, removing h1 from [h1, h1] gives [h1], so one
                    // subscription remains.
                    VideoSensorGetFrameCompletedEventHandler c = ((VideoSensorGetFrameCompletedEventHandler)(System.Delegate.Remove(b, value)));
                    a = System.Threading.Interlocked.CompareExchange(ref this.videoSensorGetFrameCompleted, c, b);
                }
                while ((a != b));
            }
        }
        
        /// <summary>
        /// VideoSensorGetFrameExCompleted accessors over videoSensorGetFrameExCompleted, kept
        /// separate from VideoSensorGetFrameCompleted so each has its own subscribers.
        /// </summary>
        public event VideoSensorGetFrameExCompletedEventHandler VideoSensorGetFrameExCompleted {
            add {
                VideoSensorGetFrameExCompletedEventHandler a = this.videoSensorGetFrameExCompleted;
                VideoSensorGetFrameExCompletedEventHandler b;
                do {
                    b = a;
                    // Subscribing here does not add the handler to VideoSensorGetFrameCompleted;
                    // the two events keep independent lists.
                    VideoSensorGetFrameExCompletedEventHandler c = ((VideoSensorGetFrameExCompletedEventHandler)(System.Delegate.Combine(b, value)));
                    a = System.Threading.Interlocked.CompareExchange(ref this.videoSensorGetFrameExCompleted, c, b);
                }
                while ((a != b));
            }
            remove {
                VideoSensorGetFrameExCompletedEventHandler a = this.videoSensorGetFrameExCompleted;
                VideoSensorGetFrameExCompletedEventHandler b;
                do {
                    b = a;
                    VideoSensorGetFrameExCompletedEventHandler c = ((VideoSensorGetFrameExCompletedEventHandler)(System.Delegate.Remove(b, value)));
                    // A successful exchange ends the remove, and the field then holds c, which may
                    // be null if this was the last handler.
                    a = System.Threading.Interlocked.CompareExchange(ref this.videoSensorGetFrameExCompleted, c, b);
                }
                while ((a != b));
            }
        }
    }
}
