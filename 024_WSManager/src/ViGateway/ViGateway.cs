/*
 * Declares completion events on the SOAP client proxy and writes each event's add and remove
 * accessors by hand, so subscribing and unsubscribing update that event's private delegate field
 * without taking a lock. Every accessor follows the same cycle. It reads the field, builds a new
 * immutable delegate with Delegate.Combine or Delegate.Remove, and publishes it with
 * Interlocked.CompareExchange only if the field still holds the value it read; otherwise it
 * retries. Each event reads and writes only its own field, so accessors of different events never
 * contend. No call order is required: handlers may be attached or detached from any thread at any
 * time.
 */
namespace WSManager.ViGateway {
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System;
    using System.Xml.Serialization;


    public partial class ViGateway : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <summary>
        /// Every other event below repeats this add and remove pair with its own delegate type and
        /// backing field, so the notes here on the retry loop apply to all of them.
        /// </summary>
        public event LicenseActivateEvaluationCompletedEventHandler LicenseActivateEvaluationCompleted {
            // Adds a handler without a lock. Example: the field holds null and value is h1.
            // Combine(null, h1) yields h1, and CompareExchange finds null still there, stores h1
            // and returns null. That equals e, so the loop ends after one pass.
            add {
                // Snapshot of the field taken before the loop. After a failed exchange, the loop
                // reuses the value CompareExchange returned rather than reading the field again.
                LicenseActivateEvaluationCompletedEventHandler a = this.licenseActivateEvaluationCompleted;
                LicenseActivateEvaluationCompletedEventHandler e;
                do {
                    // e is the value this pass believes is current. It becomes the comparand, so
                    // the write lands only if nobody changed the field since this snapshot.
                    e = a;
                    // Combine returns a new delegate whose invocation list is e's followed by
                    // value's, and leaves e untouched. Delegates are immutable, so a thread that
                    // already copied the old field keeps a complete, unchanged list. If value is
                    // null, the result is e and the exchange rewrites the same reference.
                    LicenseActivateEvaluationCompletedEventHandler o = (LicenseActivateEvaluationCompletedEventHandler)(object)System.Delegate.Combine((System.Delegate)e, (System.Delegate)value);
                    // Atomically stores o only if the field still references e, and returns
                    // whatever the field held at that moment. That returned value feeds both the
                    // loop test and the next pass.
                    a = System.Threading.Interlocked.CompareExchange<LicenseActivateEvaluationCompletedEventHandler>(ref this.licenseActivateEvaluationCompleted, o, e);
                } while ((object)a != (object)e);
            }
            // Removes a handler with the same read, rebuild and compare-and-swap cycle as add.
            // Example: the field holds h1, h2, h1 and value is h1. Remove drops the last matching
            // occurrence, producing h1, h2, which is stored if the field was unchanged.
            remove {
                LicenseActivateEvaluationCompletedEventHandler a = this.licenseActivateEvaluationCompleted;
                LicenseActivateEvaluationCompletedEventHandler e;
                do {
                    e = a;
                    // Remove returns e unchanged when value is null or not present. It returns
                    // null when the last handler goes, so after the only handler is unsubscribed
                    // the field reads null again rather than holding an empty delegate.
                    LicenseActivateEvaluationCompletedEventHandler o = (LicenseActivateEvaluationCompletedEventHandler)(object)System.Delegate.Remove((System.Delegate)e, (System.Delegate)value);
                    // The casts to object in the loop test force a reference comparison, matching
                    // the reference check CompareExchange performs. The delegate equality operator
                    // compares invocation lists, so it could call two distinct instances equal,
                    // end the loop after a failed exchange, and drop the change.
                    a = System.Threading.Interlocked.CompareExchange<LicenseActivateEvaluationCompletedEventHandler>(ref this.licenseActivateEvaluationCompleted, o, e);
                } while ((object)a != (object)e);
            }
        }
        
        /// <summary>
        /// Race example: threads T1 and T2 both read null, and T1 stores h1. T2's CompareExchange
        /// sees h1, not null, so it stores nothing and returns h1. T2 then loops with e = h1,
        /// combines to h1, h2, and succeeds.
        /// </summary>
        public event LicenseActivateLicenseCompletedEventHandler LicenseActivateLicenseCompleted {
            add {
                LicenseActivateLicenseCompletedEventHandler a = this.licenseActivateLicenseCompleted;
                LicenseActivateLicenseCompletedEventHandler e;
                do {
                    e = a;
                    // The combined delegate is rebuilt from the latest snapshot on every pass, so
                    // a retry never loses a handler that another thread added in between.
                    LicenseActivateLicenseCompletedEventHandler o = (LicenseActivateLicenseCompletedEventHandler)(object)System.Delegate.Combine((System.Delegate)e, (System.Delegate)value);
                    a = System.Threading.Interlocked.CompareExchange<LicenseActivateLicenseCompletedEventHandler>(ref this.licenseActivateLicenseCompleted, o, e);
                } while ((object)a != (object)e);
            }
            remove {
                LicenseActivateLicenseCompletedEventHandler a = this.licenseActivateLicenseCompleted;
                LicenseActivateLicenseCompletedEventHandler e;
                do {
                    e = a;
                    // Each failed pass allocates a delegate that is simply dropped. Under
                    // contention the loop can run several times, but a pass only fails when some
                    // other accessor has stored a newer value, so every retry follows real
                    // progress elsewhere.
                    LicenseActivateLicenseCompletedEventHandler o = (LicenseActivateLicenseCompletedEventHandler)(object)System.Delegate.Remove((System.Delegate)e, (System.Delegate)value);
                    a = System.Threading.Interlocked.CompareExchange<LicenseActivateLicenseCompletedEventHandler>(ref this.licenseActivateLicenseCompleted, o, e);
                } while ((object)a != (object)e);
            }
        }
        
        /// <summary>
        /// Subscribing the same handler twice adds it twice: from h1, adding h1 gives h1, h1, so it
        /// is invoked twice per invocation of the delegate. One remove call takes out only one of
        /// the copies.
        /// </summary>
        public event LicenseApplyActivationKeyCompletedEventHandler LicenseApplyActivationKeyCompleted {
            add {
                LicenseApplyActivationKeyCompletedEventHandler a = this.licenseApplyActivationKeyCompleted;
                LicenseApplyActivationKeyCompletedEventHandler e;
                do {
                    e = a;
                    LicenseApplyActivationKeyCompletedEventHandler o = (LicenseApplyActivationKeyCompletedEventHandler)(object)System.Delegate.Combine((System.Delegate)e, (System.Delegate)value);
                    a = System.Threading.Interlocked.CompareExchange<LicenseApplyActivationKeyCompletedEventHandler>(ref this.licenseApplyActivationKeyCompleted, o, e);
                } while ((object)a != (object)e);
            }
            // Unsubscribing a handler that was never added leaves o equal by reference to e. The
            // exchange rewrites the same value and the loop exits on the first pass.
            remove {
                LicenseApplyActivationKeyCompletedEventHandler a = this.licenseApplyActivationKeyCompleted;
                LicenseApplyActivationKeyCompletedEventHandler e;
                do {
                    e = a;
                    LicenseApplyActivationKeyCompletedEventHandler o = (LicenseApplyActivationKeyCompletedEventHandler)(object)System.Delegate.Remove((System.Delegate)e, (System.Delegate)value);
                    a = System.Threading.Interlocked.CompareExchange<LicenseApplyActivationKeyCompletedEventHandler>(ref this.licenseApplyActivationKeyCompleted, o, e);
                } while ((object)a != (object)e);
            }
        }
        
        /// <summary>
        /// Combine appends the new handler after the existing list, so handlers run in subscription
        /// order when the combined delegate is invoked. The add below keeps that order across
        /// retries.
        /// </summary>
        public event LicenseUpdateLicenseCompletedEventHandler LicenseUpdateLicenseCompleted {
            add {
                LicenseUpdateLicenseCompletedEventHandler a = this.licenseUpdateLicenseCompleted;
                LicenseUpdateLicenseCompletedEventHandler e;
                do {
                    e = a;
                    LicenseUpdateLicenseCompletedEventHandler o = (LicenseUpdateLicenseCompletedEventHandler)(object)System.Delegate.Combine((System.Delegate)e, (System.Delegate)value);
                    a = System.Threading.Interlocked.CompareExchange<LicenseUpdateLicenseCompletedEventHandler>(ref this.licenseUpdateLicenseCompleted, o, e);
                } while ((object)a != (object)e);
            }
            // Removal matches a handler by target object and method. Passing a freshly built
            // delegate for the same instance method on the same object removes an earlier
            // subscription of it.
            remove {
                LicenseUpdateLicenseCompletedEventHandler a = this.licenseUpdateLicenseCompleted;
                LicenseUpdateLicenseCompletedEventHandler e;
                do {
                    e = a;
                    LicenseUpdateLicenseCompletedEventHandler o = (LicenseUpdateLicenseCompletedEventHandler)(object)System.Delegate.Remove((System.Delegate)e, (System.Delegate)value);
                    a = System.Threading.Interlocked.CompareExchange<LicenseUpdateLicenseCompletedEventHandler>(ref this.licenseUpdateLicenseCompleted, o, e);
                } while ((object)a != (object)e);
            }
        }
        
        /// <summary>
        /// Backed by the field licenseGetLicenseSerialNumberCompleted, which no accessor of any
        /// other event reads or writes, so contention here comes only from concurrent accessors of
        /// this one event.
        /// </summary>
        public event LicenseGetLicenseSerialNumberCompletedEventHandler LicenseGetLicenseSerialNumberCompleted {
            add {
                LicenseGetLicenseSerialNumberCompletedEventHandler a = this.licenseGetLicenseSerialNumberCompleted;
                LicenseGetLicenseSerialNumberCompletedEventHandler e;
                do {
                    e = a;
                    // The cast through object converts the Delegate returned by Combine back to
                    // this event's delegate type. Both operands share that type, so Combine's
                    // check that the types match cannot fail here.
                    LicenseGetLicenseSerialNumberCompletedEventHandler o = (LicenseGetLicenseSerialNumberCompletedEventHandler)(object)System.Delegate.Combine((System.Delegate)e, (System.Delegate)value);
                    a = System.Threading.Interlocked.CompareExchange<LicenseGetLicenseSerialNumberCompletedEventHandler>(ref this.licenseGetLicenseSerialNumberCompleted, o, e);
                } while ((object)a != (object)e);
            }
            // Remove with both the field and value null returns null, so detaching from an event
            // with no subscribers leaves the field null.
            remove {
                LicenseGetLicenseSerialNumberCompletedEventHandler a = this.licenseGetLicenseSerialNumberCompleted;
                LicenseGetLicenseSerialNumberCompletedEventHandler e;
                do {
                    e = a;
                    LicenseGetLicenseSerialNumberCompletedEventHandler o = (LicenseGetLicenseSerialNumberCompletedEventHandler)(object)System.Delegate.Remove((System.Delegate)e, (System.Delegate)value);
                    a = System.Threading.Interlocked.CompareExchange<LicenseGetLicenseSerialNumberCompletedEventHandler>(ref this.licenseGetLicenseSerialNumberCompleted, o, e);
                } while ((object)a != (object)e);
            }
        }
        
        /// <summary>
        /// The add accessor retries until its compare-and-swap succeeds, so when += returns, the
        /// handler is in the field at that moment. A concurrent -= may still remove it immediately
        /// afterwards.
        /// </summary>
        public event AgentGetAssignedASCompletedEventHandler AgentGetAssignedASCompleted
        {
            add
            {
                AgentGetAssignedASCompletedEventHandler a = this.agentGetAssignedASCompleted;
                AgentGetAssignedASCompletedEventHandler e;
                do
                {
                    e = a;
                    AgentGetAssignedASCompletedEventHandler o = (AgentGetAssignedASCompletedEventHandler)(object)System.Delegate.Combine((System.Delegate)e, (System.Delegate)value);
                    a = System.Threading.Interlocked.CompareExchange<AgentGetAssignedASCompletedEventHandler>(ref this.agentGetAssignedASCompleted, o, e);
                }
                while ((object)a != (object)e);
            }
            // Example with a multicast value: the field holds h1, h2, h3 and value is the combined
            // h2, h3. Remove finds that contiguous run at the end and leaves h1. A value of h1, h3
            // is not contiguous in the field, so nothing would be removed.
            remove
            {
                AgentGetAssignedASCompletedEventHandler a = this.agentGetAssignedASCompleted;
                AgentGetAssignedASCompletedEventHandler e;
                do
                {
                    e = a;
                    AgentGetAssignedASCompletedEventHandler o = (AgentGetAssignedASCompletedEventHandler)(object)System.Delegate.Remove((System.Delegate)e, (System.Delegate)value);
                    a = System.Threading.Interlocked.CompareExchange<AgentGetAssignedASCompletedEventHandler>(ref this.agentGetAssignedASCompleted, o, e);
                }
                while ((object)a != (object)e);
            }
        }

        /// <summary>
        /// No lock object is involved, so a handler that subscribes or unsubscribes from inside
        /// another handler's callback cannot deadlock on these accessors.
        /// </summary>
        public event VideoSensorGetAssignedASCompletedEventHandler VideoSensorGetAssignedASCompleted
        {
            add
            {
                VideoSensorGetAssignedASCompletedEventHandler a = this.videoSensorGetAssignedASCompleted;
                VideoSensorGetAssignedASCompletedEventHandler e;
                do
                {
                    e = a;
                    VideoSensorGetAssignedASCompletedEventHandler o = (VideoSensorGetAssignedASCompletedEventHandler)(object)System.Delegate.Combine((System.Delegate)e, (System.Delegate)value);
                    a = System.Threading.Interlocked.CompareExchange<VideoSensorGetAssignedASCompletedEventHandler>(ref this.videoSensorGetAssignedASCompleted, o, e);
                }
                while ((object)a != (object)e);
            }
            // If the exchange fails here because another thread just added a handler, the retry
            // removes value from the newer list, so the concurrent addition survives.
            remove
            {
                VideoSensorGetAssignedASCompletedEventHandler a = this.videoSensorGetAssignedASCompleted;
                VideoSensorGetAssignedASCompletedEventHandler e;
                do
                {
                    e = a;
                    VideoSensorGetAssignedASCompletedEventHandler o = (VideoSensorGetAssignedASCompletedEventHandler)(object)System.Delegate.Remove((System.Delegate)e, (System.Delegate)value);
                    a = System.Threading.Interlocked.CompareExchange<VideoSensorGetAssignedASCompletedEventHandler>(ref this.videoSensorGetAssignedASCompleted, o, e);
                }
                while ((object)a != (object)e);
            }
        }

        /// <summary>
        /// A reader that copies the backing field into a local and invokes the copy sees exactly
        /// the handlers present at copy time, because neither accessor ever edits a delegate in
        /// place.
        /// </summary>
        public event LicenseGetLicenseStateCompletedEventHandler LicenseGetLicenseStateCompleted {
            add {
                LicenseGetLicenseStateCompletedEventHandler a = this.licenseGetLicenseStateCompleted;
                LicenseGetLicenseStateCompletedEventHandler e;
                do {
                    e = a;
                    LicenseGetLicenseStateCompletedEventHandler o = (LicenseGetLicenseStateCompletedEventHandler)(object)System.Delegate.Combine((System.Delegate)e, (System.Delegate)value);
                    a = System.Threading.Interlocked.CompareExchange<LicenseGetLicenseStateCompletedEventHandler>(ref this.licenseGetLicenseStateCompleted, o, e);
                } while ((object)a != (object)e);
            }
            // Trace of two removes racing from the same snapshot h1, h2: T1 removes h1 and T2
            // removes h2. T1 stores h2, while T2's exchange fails and returns h2. T2 retries on
            // h2, Remove yields null, and the field ends null.
            remove {
                LicenseGetLicenseStateCompletedEventHandler a = this.licenseGetLicenseStateCompleted;
                LicenseGetLicenseStateCompletedEventHandler e;
                do {
                    e = a;
                    LicenseGetLicenseStateCompletedEventHandler o = (LicenseGetLicenseStateCompletedEventHandler)(object)System.Delegate.Remove((System.Delegate)e, (System.Delegate)value);
                    a = System.Threading.Interlocked.CompareExchange<LicenseGetLicenseStateCompletedEventHandler>(ref this.licenseGetLicenseStateCompleted, o, e);
                } while ((object)a != (object)e);
            }
        }
        
        /// <summary>
        /// Combine treats a null field as empty, so no separate first-subscriber branch is needed.
        /// Adding to a null field and adding to a populated one go through the same three lines.
        /// </summary>
        public event LicenseSetLicenseSerialNumberCompletedEventHandler LicenseSetLicenseSerialNumberCompleted {
            add {
                LicenseSetLicenseSerialNumberCompletedEventHandler a = this.licenseSetLicenseSerialNumberCompleted;
                LicenseSetLicenseSerialNumberCompletedEventHandler e;
                do {
                    e = a;
                    LicenseSetLicenseSerialNumberCompletedEventHandler o = (LicenseSetLicenseSerialNumberCompletedEventHandler)(object)System.Delegate.Combine((System.Delegate)e, (System.Delegate)value);
                    a = System.Threading.Interlocked.CompareExchange<LicenseSetLicenseSerialNumberCompletedEventHandler>(ref this.licenseSetLicenseSerialNumberCompleted, o, e);
                } while ((object)a != (object)e);
            }
            // No value is returned and no error is raised when value is absent, so -= of an
            // unknown handler silently changes nothing.
            remove {
                LicenseSetLicenseSerialNumberCompletedEventHandler a = this.licenseSetLicenseSerialNumberCompleted;
                LicenseSetLicenseSerialNumberCompletedEventHandler e;
                do {
                    e = a;
                    LicenseSetLicenseSerialNumberCompletedEventHandler o = (LicenseSetLicenseSerialNumberCompletedEventHandler)(object)System.Delegate.Remove((System.Delegate)e, (System.Delegate)value);
                    a = System.Threading.Interlocked.CompareExchange<LicenseSetLicenseSerialNumberCompletedEventHandler>(ref this.licenseSetLicenseSerialNumberCompleted, o, e);
                } while ((object)a != (object)e);
            }
        }
        
        /// <summary>
        /// The loop test compares the returned value with e rather than with o, because
        /// CompareExchange returns the field's prior contents, not the new ones. On success those
        /// prior contents are exactly e.
        /// </summary>
        public event LicesneBackupLicenseCompletedEventHandler LicesneBackupLicenseCompleted {
            add {
                LicesneBackupLicenseCompletedEventHandler a = this.licesneBackupLicenseCompleted;
                LicesneBackupLicenseCompletedEventHandler e;
                do {
                    e = a;
                    LicesneBackupLicenseCompletedEventHandler o = (LicesneBackupLicenseCompletedEventHandler)(object)System.Delegate.Combine((System.Delegate)e, (System.Delegate)value);
                    a = System.Threading.Interlocked.CompareExchange<LicesneBackupLicenseCompletedEventHandler>(ref this.licesneBackupLicenseCompleted, o, e);
                } while ((object)a != (object)e);
            }
            // The do-while form makes at least one attempt even when the field is already null. In
            // that case Remove yields null, and exchanging null for null succeeds immediately.
            remove {
                LicesneBackupLicenseCompletedEventHandler a = this.licesneBackupLicenseCompleted;
                LicesneBackupLicenseCompletedEventHandler e;
                do {
                    e = a;
                    LicesneBackupLicenseCompletedEventHandler o = (LicesneBackupLicenseCompletedEventHandler)(object)System.Delegate.Remove((System.Delegate)e, (System.Delegate)value);
                    a = System.Threading.Interlocked.CompareExchange<LicesneBackupLicenseCompletedEventHandler>(ref this.licesneBackupLicenseCompleted, o, e);
                } while ((object)a != (object)e);
            }
        }
        
        /// <summary>
        /// Nothing bounds how many handlers may be attached. Each add grows the invocation list by
        /// the number of entries in value, so handlers added repeatedly without matching removes
        /// keep accumulating.
        /// </summary>
        public event LicenseGetInstallationCodesCompletedEventHandler LicenseGetInstallationCodesCompleted {
            add {
                LicenseGetInstallationCodesCompletedEventHandler a = this.licenseGetInstallationCodesCompleted;
                LicenseGetInstallationCodesCompletedEventHandler e;
                do {
                    e = a;
                    LicenseGetInstallationCodesCompletedEventHandler o = (LicenseGetInstallationCodesCompletedEventHandler)(object)System.Delegate.Combine((System.Delegate)e, (System.Delegate)value);
                    a = System.Threading.Interlocked.CompareExchange<LicenseGetInstallationCodesCompletedEventHandler>(ref this.licenseGetInstallationCodesCompleted, o, e);
                } while ((object)a != (object)e);
            }
            // Every pass starts from a, the last observed field value. Remove therefore always
            // works on a list that was current at some moment, never on a partial result.
            remove {
                LicenseGetInstallationCodesCompletedEventHandler a = this.licenseGetInstallationCodesCompleted;
                LicenseGetInstallationCodesCompletedEventHandler e;
                do {
                    e = a;
                    LicenseGetInstallationCodesCompletedEventHandler o = (LicenseGetInstallationCodesCompletedEventHandler)(object)System.Delegate.Remove((System.Delegate)e, (System.Delegate)value);
                    a = System.Threading.Interlocked.CompareExchange<LicenseGetInstallationCodesCompletedEventHandler>(ref this.licenseGetInstallationCodesCompleted, o, e);
                } while ((object)a != (object)e);
            }
        }
        
        /// <summary>
        /// A multicast value can be subscribed in one call: adding a delegate that holds h1, h2 to
        /// a field holding h0 gives h0, h1, h2 in a single exchange.
        /// </summary>
        public event LicenseRuleIsAvailableForSensorsCompletedEventHandler LicenseRuleIsAvailableForSensorsCompleted {
            add {
                LicenseRuleIsAvailableForSensorsCompletedEventHandler a = this.licenseRuleIsAvailableForSensorsCompleted;
                LicenseRuleIsAvailableForSensorsCompletedEventHandler e;
                do {
                    e = a;
                    LicenseRuleIsAvailableForSensorsCompletedEventHandler o = (LicenseRuleIsAvailableForSensorsCompletedEventHandler)(object)System.Delegate.Combine((System.Delegate)e, (System.Delegate)value);
                    a = System.Threading.Interlocked.CompareExchange<LicenseRuleIsAvailableForSensorsCompletedEventHandler>(ref this.licenseRuleIsAvailableForSensorsCompleted, o, e);
                } while ((object)a != (object)e);
            }
            // Because e is refreshed from the failed exchange's return, the loop never reads the
            // field directly. The atomic operation is the only point inside the loop where the
            // shared field is touched.
            remove {
                LicenseRuleIsAvailableForSensorsCompletedEventHandler a = this.licenseRuleIsAvailableForSensorsCompleted;
                LicenseRuleIsAvailableForSensorsCompletedEventHandler e;
                do {
                    e = a;
                    LicenseRuleIsAvailableForSensorsCompletedEventHandler o = (LicenseRuleIsAvailableForSensorsCompletedEventHandler)(object)System.Delegate.Remove((System.Delegate)e, (System.Delegate)value);
                    a = System.Threading.Interlocked.CompareExchange<LicenseRuleIsAvailableForSensorsCompletedEventHandler>(ref this.licenseRuleIsAvailableForSensorsCompleted, o, e);
                } while ((object)a != (object)e);
            }
        }
        
        /// <summary>
        /// The atomic update covers only the list of handlers. The handlers themselves run one
        /// after another on whatever thread invokes the delegate, so any synchronization they need
        /// is their own.
        /// </summary>
        public event LicenseCanUpgradeSoftwareCompletedEventHandler LicenseCanUpgradeSoftwareCompleted {
            add {
                LicenseCanUpgradeSoftwareCompletedEventHandler a = this.licenseCanUpgradeSoftwareCompleted;
                LicenseCanUpgradeSoftwareCompletedEventHandler e;
                do {
                    e = a;
                    LicenseCanUpgradeSoftwareCompletedEventHandler o = (LicenseCanUpgradeSoftwareCompletedEventHandler)(object)System.Delegate.Combine((System.Delegate)e, (System.Delegate)value);
                    a = System.Threading.Interlocked.CompareExchange<LicenseCanUpgradeSoftwareCompletedEventHandler>(ref this.licenseCanUpgradeSoftwareCompleted, o, e);
                } while ((object)a != (object)e);
            }
            // Once its exchange lands, an unsubscribe returns. An invocation that copied the field
            // earlier may still call the removed handler once more.
            remove {
                LicenseCanUpgradeSoftwareCompletedEventHandler a = this.licenseCanUpgradeSoftwareCompleted;
                LicenseCanUpgradeSoftwareCompletedEventHandler e;
                do {
                    e = a;
                    LicenseCanUpgradeSoftwareCompletedEventHandler o = (LicenseCanUpgradeSoftwareCompletedEventHandler)(object)System.Delegate.Remove((System.Delegate)e, (System.Delegate)value);
                    a = System.Threading.Interlocked.CompareExchange<LicenseCanUpgradeSoftwareCompletedEventHandler>(ref this.licenseCanUpgradeSoftwareCompleted, o, e);
                } while ((object)a != (object)e);
            }
        }
        
        /// <summary>
        /// Example with three subscribers arriving concurrently: at most one exchange succeeds per
        /// observed value. The three adds therefore finish in some serial order, and the field ends
        /// with all three handlers in that order.
        /// </summary>
        public event LicesneDeactivateLicenseCompletedEventHandler LicesneDeactivateLicenseCompleted {
            add {
                LicesneDeactivateLicenseCompletedEventHandler a = this.licesneDeactivateLicenseCompleted;
                LicesneDeactivateLicenseCompletedEventHandler e;
                do {
                    e = a;
                    LicesneDeactivateLicenseCompletedEventHandler o = (LicesneDeactivateLicenseCompletedEventHandler)(object)System.Delegate.Combine((System.Delegate)e, (System.Delegate)value);
                    a = System.Threading.Interlocked.CompareExchange<LicesneDeactivateLicenseCompletedEventHandler>(ref this.licesneDeactivateLicenseCompleted, o, e);
                } while ((object)a != (object)e);
            }
            // Removing a value equal to the entire current list, for example h1, h2 from h1, h2,
            // yields null rather than an empty delegate.
            remove {
                LicesneDeactivateLicenseCompletedEventHandler a = this.licesneDeactivateLicenseCompleted;
                LicesneDeactivateLicenseCompletedEventHandler e;
                do {
                    e = a;
                    LicesneDeactivateLicenseCompletedEventHandler o = (LicesneDeactivateLicenseCompletedEventHandler)(object)System.Delegate.Remove((System.Delegate)e, (System.Delegate)value);
                    a = System.Threading.Interlocked.CompareExchange<LicesneDeactivateLicenseCompletedEventHandler>(ref this.licesneDeactivateLicenseCompleted, o, e);
                } while ((object)a != (object)e);
            }
        }
        
        /// <summary>
        /// The read before the loop is a plain read. If it is stale, it only costs an extra pass,
        /// since the exchange fails and hands back the current value.
        /// </summary>
        public event LicenseIsActivationServerAvailableCompletedEventHandler LicenseIsActivationServerAvailableCompleted {
            add {
                LicenseIsActivationServerAvailableCompletedEventHandler a = this.licenseIsActivationServerAvailableCompleted;
                LicenseIsActivationServerAvailableCompletedEventHandler e;
                do {
                    e = a;
                    LicenseIsActivationServerAvailableCompletedEventHandler o = (LicenseIsActivationServerAvailableCompletedEventHandler)(object)System.Delegate.Combine((System.Delegate)e, (System.Delegate)value);
                    a = System.Threading.Interlocked.CompareExchange<LicenseIsActivationServerAvailableCompletedEventHandler>(ref this.licenseIsActivationServerAvailableCompleted, o, e);
                } while ((object)a != (object)e);
            }
            // Remove compares entries by delegate equality, while the loop test uses reference
            // identity. The two comparisons serve different purposes and cannot be swapped.
            remove {
                LicenseIsActivationServerAvailableCompletedEventHandler a = this.licenseIsActivationServerAvailableCompleted;
                LicenseIsActivationServerAvailableCompletedEventHandler e;
                do {
                    e = a;
                    LicenseIsActivationServerAvailableCompletedEventHandler o = (LicenseIsActivationServerAvailableCompletedEventHandler)(object)System.Delegate.Remove((System.Delegate)e, (System.Delegate)value);
                    a = System.Threading.Interlocked.CompareExchange<LicenseIsActivationServerAvailableCompletedEventHandler>(ref this.licenseIsActivationServerAvailableCompleted, o, e);
                } while ((object)a != (object)e);
            }
        }
        
        /// <summary>
        /// Handlers attached here are independent of those on every other event, even when the same
        /// method is attached to several of them.
        /// </summary>
        public event UserDelCompletedEventHandler UserDelCompleted {
            add {
                UserDelCompletedEventHandler a = this.userDelCompleted;
                UserDelCompletedEventHandler e;
                do {
                    e = a;
                    UserDelCompletedEventHandler o = (UserDelCompletedEventHandler)(object)System.Delegate.Combine((System.Delegate)e, (System.Delegate)value);
                    a = System.Threading.Interlocked.CompareExchange<UserDelCompletedEventHandler>(ref this.userDelCompleted, o, e);
                } while ((object)a != (object)e);
            }
            // Mirrors the add above, with Remove in place of Combine. The two accessors share only
            // the backing field and compete for it through the same compare-and-swap.
            remove {
                UserDelCompletedEventHandler a = this.userDelCompleted;
                UserDelCompletedEventHandler e;
                do {
                    e = a;
                    UserDelCompletedEventHandler o = (UserDelCompletedEventHandler)(object)System.Delegate.Remove((System.Delegate)e, (System.Delegate)value);
                    a = System.Threading.Interlocked.CompareExchange<UserDelCompletedEventHandler>(ref this.userDelCompleted, o, e);
                } while ((object)a != (object)e);
            }
        }
        
        /// <summary>
        /// Example of add from a non-null start: the field holds h1 and value is h2. Combine yields
        /// a new delegate h1, h2, and CompareExchange swaps it in because the field still holds h1.
        /// It returns h1, which ends the loop.
        /// </summary>
        public event UserGetCompletedEventHandler UserGetCompleted {
            add {
                UserGetCompletedEventHandler a = this.userGetCompleted;
                UserGetCompletedEventHandler e;
                do {
                    e = a;
                    UserGetCompletedEventHandler o = (UserGetCompletedEventHandler)(object)System.Delegate.Combine((System.Delegate)e, (System.Delegate)value);
                    a = System.Threading.Interlocked.CompareExchange<UserGetCompletedEventHandler>(ref this.userGetCompleted, o, e);
                } while ((object)a != (object)e);
            }
            // Example: the field holds h1, h2 and value is h2. Remove returns h1, and
            // CompareExchange stores it only if the field still holds the exact h1, h2 instance
            // that was read.
            remove {
                UserGetCompletedEventHandler a = this.userGetCompleted;
                UserGetCompletedEventHandler e;
                do {
                    e = a;
                    UserGetCompletedEventHandler o = (UserGetCompletedEventHandler)(object)System.Delegate.Remove((System.Delegate)e, (System.Delegate)value);
                    a = System.Threading.Interlocked.CompareExchange<UserGetCompletedEventHandler>(ref this.userGetCompleted, o, e);
                } while ((object)a != (object)e);
            }
        }
        
        /// <summary>
        /// A handler built from an instance method keeps its target object referenced from the
        /// backing field until it is removed. Objects subscribing here stay reachable as long as
        /// the proxy is, unless they unsubscribe.
        /// </summary>
        public event UserAddCompletedEventHandler UserAddCompleted {
            add {
                UserAddCompletedEventHandler a = this.userAddCompleted;
                UserAddCompletedEventHandler e;
                do {
                    e = a;
                    UserAddCompletedEventHandler o = (UserAddCompletedEventHandler)(object)System.Delegate.Combine((System.Delegate)e, (System.Delegate)value);
                    a = System.Threading.Interlocked.CompareExchange<UserAddCompletedEventHandler>(ref this.userAddCompleted, o, e);
                } while ((object)a != (object)e);
            }
            // To release such a subscriber, remove a delegate for the same target and method.
            // Removing the same method bound to a different instance leaves the original entry and
            // its target in place.
            remove {
                UserAddCompletedEventHandler a = this.userAddCompleted;
                UserAddCompletedEventHandler e;
                do {
                    e = a;
                    UserAddCompletedEventHandler o = (UserAddCompletedEventHandler)(object)System.Delegate.Remove((System.Delegate)e, (System.Delegate)value);
                    a = System.Threading.Interlocked.CompareExchange<UserAddCompletedEventHandler>(ref this.userAddCompleted, o, e);
                } while ((object)a != (object)e);
            }
        }
        
        /// <summary>
        /// A subscription takes effect at the moment the exchange lands. Any invocation already
        /// started on the earlier delegate object does not see the new handler, since that object
        /// is never modified.
        /// </summary>
        public event UserModifyCompletedEventHandler UserModifyCompleted {
            add {
                UserModifyCompletedEventHandler a = this.userModifyCompleted;
                UserModifyCompletedEventHandler e;
                do {
                    e = a;
                    UserModifyCompletedEventHandler o = (UserModifyCompletedEventHandler)(object)System.Delegate.Combine((System.Delegate)e, (System.Delegate)value);
                    a = System.Threading.Interlocked.CompareExchange<UserModifyCompletedEventHandler>(ref this.userModifyCompleted, o, e);
                } while ((object)a != (object)e);
            }
            // Suppose a remove fails its exchange because another remove of the same handler
            // already landed. On retry it finds the handler gone, unless it appeared more than
            // once, and writes back the unchanged value.
            remove {
                UserModifyCompletedEventHandler a = this.userModifyCompleted;
                UserModifyCompletedEventHandler e;
                do {
                    e = a;
                    UserModifyCompletedEventHandler o = (UserModifyCompletedEventHandler)(object)System.Delegate.Remove((System.Delegate)e, (System.Delegate)value);
                    a = System.Threading.Interlocked.CompareExchange<UserModifyCompletedEventHandler>(ref this.userModifyCompleted, o, e);
                } while ((object)a != (object)e);
            }
        }
        
        /// <summary>
        /// The retry loop has no pass limit and no back-off. It ends as soon as no other accessor
        /// of this event writes between a pass's snapshot and its exchange.
        /// </summary>
        public event UserGetAllCompletedEventHandler UserGetAllCompleted {
            add {
                UserGetAllCompletedEventHandler a = this.userGetAllCompleted;
                UserGetAllCompletedEventHandler e;
                do {
                    e = a;
                    UserGetAllCompletedEventHandler o = (UserGetAllCompletedEventHandler)(object)System.Delegate.Combine((System.Delegate)e, (System.Delegate)value);
                    a = System.Threading.Interlocked.CompareExchange<UserGetAllCompletedEventHandler>(ref this.userGetAllCompleted, o, e);
                } while ((object)a != (object)e);
            }
            // A failed pass discards o. The next attempt rebuilds from the returned value, so
            // nothing from the failed pass reaches the field.
            remove {
                UserGetAllCompletedEventHandler a = this.userGetAllCompleted;
                UserGetAllCompletedEventHandler e;
                do {
                    e = a;
                    UserGetAllCompletedEventHandler o = (UserGetAllCompletedEventHandler)(object)System.Delegate.Remove((System.Delegate)e, (System.Delegate)value);
                    a = System.Threading.Interlocked.CompareExchange<UserGetAllCompletedEventHandler>(ref this.userGetAllCompleted, o, e);
                } while ((object)a != (object)e);
            }
        }
        
        /// <summary>
        /// Handlers attached through this event and through SiteGetCompleted live in different
        /// fields, so subscribing one method to both takes two separate += calls.
        /// </summary>
        public event SiteGetAllCompletedEventHandler SiteGetAllCompleted {
            add {
                SiteGetAllCompletedEventHandler a = this.siteGetAllCompleted;
                SiteGetAllCompletedEventHandler e;
                do {
                    e = a;
                    SiteGetAllCompletedEventHandler o = (SiteGetAllCompletedEventHandler)(object)System.Delegate.Combine((System.Delegate)e, (System.Delegate)value);
                    a = System.Threading.Interlocked.CompareExchange<SiteGetAllCompletedEventHandler>(ref this.siteGetAllCompleted, o, e);
                } while ((object)a != (object)e);
            }
            // When value is multicast, only an exact contiguous run of its entries is removed. A
            // partial match leaves the field untouched.
            remove {
                SiteGetAllCompletedEventHandler a = this.siteGetAllCompleted;
                SiteGetAllCompletedEventHandler e;
                do {
                    e = a;
                    SiteGetAllCompletedEventHandler o = (SiteGetAllCompletedEventHandler)(object)System.Delegate.Remove((System.Delegate)e, (System.Delegate)value);
                    a = System.Threading.Interlocked.CompareExchange<SiteGetAllCompletedEventHandler>(ref this.siteGetAllCompleted, o, e);
                } while ((object)a != (object)e);
            }
        }
        
        /// <summary>
        /// Race of add against remove: the field holds h1, T1 adds h2 and T2 removes h1. If T2
        /// lands first, the field is null, T1's exchange fails, and T1 retries on null and stores
        /// h2. If T1 lands first, the field is h1, h2, and T2 retries and stores h2. Either way,
        /// the field ends h2.
        /// </summary>
        public event SiteGetAgentsCompletedEventHandler SiteGetAgentsCompleted {
            add {
                SiteGetAgentsCompletedEventHandler a = this.siteGetAgentsCompleted;
                SiteGetAgentsCompletedEventHandler e;
                do {
                    e = a;
                    SiteGetAgentsCompletedEventHandler o = (SiteGetAgentsCompletedEventHandler)(object)System.Delegate.Combine((System.Delegate)e, (System.Delegate)value);
                    a = System.Threading.Interlocked.CompareExchange<SiteGetAgentsCompletedEventHandler>(ref this.siteGetAgentsCompleted, o, e);
                } while ((object)a != (object)e);
            }
            remove {
                SiteGetAgentsCompletedEventHandler a = this.siteGetAgentsCompleted;
                SiteGetAgentsCompletedEventHandler e;
                do {
                    e = a;
                    SiteGetAgentsCompletedEventHandler o = (SiteGetAgentsCompletedEventHandler)(object)System.Delegate.Remove((System.Delegate)e, (System.Delegate)value);
                    a = System.Threading.Interlocked.CompareExchange<SiteGetAgentsCompletedEventHandler>(ref this.siteGetAgentsCompleted, o, e);
                } while ((object)a != (object)e);
            }
        }
        
        /// <summary>
        /// Nothing stops value from being this event's own current delegate. Adding the field's own
        /// content doubles each handler, turning h1 into h1, h1.
        /// </summary>
        public event SiteAddCompletedEventHandler SiteAddCompleted {
            add {
                SiteAddCompletedEventHandler a = this.siteAddCompleted;
                SiteAddCompletedEventHandler e;
                do {
                    e = a;
                    SiteAddCompletedEventHandler o = (SiteAddCompletedEventHandler)(object)System.Delegate.Combine((System.Delegate)e, (System.Delegate)value);
                    a = System.Threading.Interlocked.CompareExchange<SiteAddCompletedEventHandler>(ref this.siteAddCompleted, o, e);
                } while ((object)a != (object)e);
            }
            // Removes racing with adds cannot drop the added handlers, because each add builds on
            // the value a remove stored, and each remove builds on the value an add stored.
            remove {
                SiteAddCompletedEventHandler a = this.siteAddCompleted;
                SiteAddCompletedEventHandler e;
                do {
                    e = a;
                    SiteAddCompletedEventHandler o = (SiteAddCompletedEventHandler)(object)System.Delegate.Remove((System.Delegate)e, (System.Delegate)value);
                    a = System.Threading.Interlocked.CompareExchange<SiteAddCompletedEventHandler>(ref this.siteAddCompleted, o, e);
                } while ((object)a != (object)e);
            }
        }
        
        /// <summary>
        /// Combine and Remove run outside the atomic step, so they may work on a snapshot that is
        /// already outdated. Correctness comes solely from CompareExchange rejecting that result.
        /// </summary>
        public event SiteDelCompletedEventHandler SiteDelCompleted {
            add {
                SiteDelCompletedEventHandler a = this.siteDelCompleted;
                SiteDelCompletedEventHandler e;
                do {
                    e = a;
                    SiteDelCompletedEventHandler o = (SiteDelCompletedEventHandler)(object)System.Delegate.Combine((System.Delegate)e, (System.Delegate)value);
                    a = System.Threading.Interlocked.CompareExchange<SiteDelCompletedEventHandler>(ref this.siteDelCompleted, o, e);
                } while ((object)a != (object)e);
            }
            // Example with duplicates: the field holds h1, h2, h1, h2. Removing h2 drops only the
            // last h2, giving h1, h2, h1.
            remove {
                SiteDelCompletedEventHandler a = this.siteDelCompleted;
                SiteDelCompletedEventHandler e;
                do {
                    e = a;
                    SiteDelCompletedEventHandler o = (SiteDelCompletedEventHandler)(object)System.Delegate.Remove((System.Delegate)e, (System.Delegate)value);
                    a = System.Threading.Interlocked.CompareExchange<SiteDelCompletedEventHandler>(ref this.siteDelCompleted, o, e);
                } while ((object)a != (object)e);
            }
        }
        
        /// <summary>
        /// The generic CompareExchange overload requires a reference type and lets the field keep
        /// its specific delegate type instead of being handled as object.
        /// </summary>
        public event SiteGetCompletedEventHandler SiteGetCompleted {
            add {
                SiteGetCompletedEventHandler a = this.siteGetCompleted;
                SiteGetCompletedEventHandler e;
                do {
                    e = a;
                    SiteGetCompletedEventHandler o = (SiteGetCompletedEventHandler)(object)System.Delegate.Combine((System.Delegate)e, (System.Delegate)value);
                    a = System.Threading.Interlocked.CompareExchange<SiteGetCompletedEventHandler>(ref this.siteGetCompleted, o, e);
                } while ((object)a != (object)e);
            }
            // The same rule holds here as for every remove: the list stored is the snapshot minus
            // value, and it is stored only if the snapshot is still current.
            remove {
                SiteGetCompletedEventHandler a = this.siteGetCompleted;
                SiteGetCompletedEventHandler e;
                do {
                    e = a;
                    SiteGetCompletedEventHandler o = (SiteGetCompletedEventHandler)(object)System.Delegate.Remove((System.Delegate)e, (System.Delegate)value);
                    a = System.Threading.Interlocked.CompareExchange<SiteGetCompletedEventHandler>(ref this.siteGetCompleted, o, e);
                } while ((object)a != (object)e);
            }
        }
        
        /// <summary>
        /// A remove of null, or of a handler never added, completes in one pass and writes back the
        /// value that was already there.
        /// </summary>
        public event SiteUpdateCompletedEventHandler SiteUpdateCompleted {
            add {
                SiteUpdateCompletedEventHandler a = this.siteUpdateCompleted;
                SiteUpdateCompletedEventHandler e;
                do {
                    e = a;
                    SiteUpdateCompletedEventHandler o = (SiteUpdateCompletedEventHandler)(object)System.Delegate.Combine((System.Delegate)e, (System.Delegate)value);
                    a = System.Threading.Interlocked.CompareExchange<SiteUpdateCompletedEventHandler>(ref this.siteUpdateCompleted, o, e);
                } while ((object)a != (object)e);
            }
            remove {
                SiteUpdateCompletedEventHandler a = this.siteUpdateCompleted;
                SiteUpdateCompletedEventHandler e;
                do {
                    e = a;
                    SiteUpdateCompletedEventHandler o = (SiteUpdateCompletedEventHandler)(object)System.Delegate.Remove((System.Delegate)e, (System.Delegate)value);
                    a = System.Threading.Interlocked.CompareExchange<SiteUpdateCompletedEventHandler>(ref this.siteUpdateCompleted, o, e);
                } while ((object)a != (object)e);
            }
        }
        
        /// <summary>
        /// With several threads subscribing at once, handler order follows the order in which the
        /// exchanges succeeded, not the order in which += was called.
        /// </summary>
        public event AgentGetAllCompletedEventHandler AgentGetAllCompleted {
            add {
                AgentGetAllCompletedEventHandler a = this.agentGetAllCompleted;
                AgentGetAllCompletedEventHandler e;
                do {
                    e = a;
                    AgentGetAllCompletedEventHandler o = (AgentGetAllCompletedEventHandler)(object)System.Delegate.Combine((System.Delegate)e, (System.Delegate)value);
                    a = System.Threading.Interlocked.CompareExchange<AgentGetAllCompletedEventHandler>(ref this.agentGetAllCompleted, o, e);
                } while ((object)a != (object)e);
            }
            // Unsubscribing the same handler concurrently from two threads removes two occurrences
            // if two exist, and one otherwise.
            remove {
                AgentGetAllCompletedEventHandler a = this.agentGetAllCompleted;
                AgentGetAllCompletedEventHandler e;
                do {
                    e = a;
                    AgentGetAllCompletedEventHandler o = (AgentGetAllCompletedEventHandler)(object)System.Delegate.Remove((System.Delegate)e, (System.Delegate)value);
                    a = System.Threading.Interlocked.CompareExchange<AgentGetAllCompletedEventHandler>(ref this.agentGetAllCompleted, o, e);
                } while ((object)a != (object)e);
            }
        }
        
        /// <summary>
        /// The backing field of this event changes only through the two accessors below, each a
        /// read, rebuild and compare-and-swap loop.
        /// </summary>
        public event AgentGetCompletedEventHandler AgentGetCompleted {
            add {
                AgentGetCompletedEventHandler a = this.agentGetCompleted;
                AgentGetCompletedEventHandler e;
                do {
                    e = a;
                    AgentGetCompletedEventHandler o = (AgentGetCompletedEventHandler)(object)System.Delegate.Combine((System.Delegate)e, (System.Delegate)value);
                    a = System.Threading.Interlocked.CompareExchange<AgentGetCompletedEventHandler>(ref this.agentGetCompleted, o, e);
                } while ((object)a != (object)e);
            }
            // After this remove lands, the next invocation of the delegate read from the field no
            // longer calls the removed handler.
            remove {
                AgentGetCompletedEventHandler a = this.agentGetCompleted;
                AgentGetCompletedEventHandler e;
                do {
                    e = a;
                    AgentGetCompletedEventHandler o = (AgentGetCompletedEventHandler)(object)System.Delegate.Remove((System.Delegate)e, (System.Delegate)value);
                    a = System.Threading.Interlocked.CompareExchange<AgentGetCompletedEventHandler>(ref this.agentGetCompleted, o, e);
                } while ((object)a != (object)e);
            }
        }
    }
}
