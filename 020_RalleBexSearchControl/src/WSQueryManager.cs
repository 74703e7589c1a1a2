/*
 * Runs metadata and statistics queries against the ViGateway web service, reports progress and
 * results through QueryResultsReady, and fetches object trails per sensor through
 * ObjectTrailReceived. Each Execute call starts the progress manager and a worker thread, then
 * submits the query, and the worker waits for the returned token. For statistics the worker itself
 * polls MetaDataQueryStatisticsGetResults and raises one result event; for metadata it resets the
 * counters and starts a one-second timer whose ticks poll MetaDataQuery4GetResults and raise
 * batched results. TerminateQuery, SendError and StopQuery end a run through shared flags such as
 * QueryStopped, NoResponse, StopStatQuery_ and StopMetadataQuery_, which callers, the worker and
 * the timer read from different threads.
 */
namespace RalleBex.SearchControl
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Threading;
	using System.Windows.Threading;
	using RalleBex.Data;
	using WSManager.ViGateway;

	// ---------------------------------------------------------------------------------------------
	// Name:   WSQueryManager
	// Date:   02/04/2011
	// ---------------------------------------------------------------------------------------------
	public class WSQueryManager
	{
		#region Private Members

		private static readonly log4net.ILog s_log = log4net.LogManager.GetLogger(typeof(WSQueryManager));

		/// <summary>
		/// Timer interval in milliseconds, so metadata results are polled once a second; the
		/// five-tick batching and the 60-tick stall limit in QueryTimer__Elapsed are counted in
		/// these ticks.
		/// </summary>
		private const int QUERY_SLEEP = 1000;

		/// <summary>
		/// The worker for the current query; a waiting worker compares itself with this field and
		/// returns once it has been replaced or cleared.
		/// </summary>
		private Thread MetadataGet_Thread = null;
		private WSManager.ViGatewayWrapper Wrapper_ = null;
		private QueryMode MDQueryType = QueryMode.MetadataQuery;

		private QueryProgressManager QueryProgressManager = null;
		private uint StatTimeInterval = 0;
		private bool LastQueryRun = false;
		/// <summary>
		/// Null from InitGetMetadataThread until the gateway replies; the worker and the timer both
		/// wait while it is null, and SendError clears it again.
		/// </summary>
		private uint? QueryToken = null;

		private uint SensorId = 0;
		/// <summary>
		/// Written only by the object trail path, and read by TerminateQuery to decide whether to
		/// send the gateway stop call.
		/// </summary>
		private bool QueryCompleted = false;
		public bool QueryStopped = false;
	    public bool NoResponse = false;
		private bool StopStatQuery_ = false;
		private bool StopMetadataQuery_ = false;
		private bool IsLastMetadataQuery_ = false;

		private DateTime QueryStartTime = DateTime.MinValue;
		private System.Timers.Timer QueryTimer_ = null;
		private bool IsFirstResults_ = true;

		/// <summary>
		/// State_, Scanned_ and Total_ hold the latest gateway poll, LastScanned_ and LastResults_
		/// the poll before it, and CountSameResults_ counts the ticks in a row where both stayed
		/// the same.
		/// </summary>
		private int State_ = 0;
		private int LastScanned_ = 0;
		private int Scanned_ = 0;
		private long LastResults_ = 0;
		private long Total_ = 0;
		private int CountSameResults_ = 0;

		/// <summary>
		/// One args object is reused for every metadata delivery, so a handler that keeps a
		/// reference sees it change on the next delivery.
		/// </summary>
		QueryResultsEventArgs argsResults_ = new MetaDataQueryResultsEventArgs();

		/// <summary>
		/// Set while a tick is polling, so a tick that fires before the previous one has finished
		/// returns at once.
		/// </summary>
		private bool isStartGetResults_ = false;

		/// <summary>
		/// Counts ticks since the last delivery, including ticks skipped by the guard;
		/// resultsStore_ collects the batches gathered in between.
		/// </summary>
		private int countStoreResults_ = 0;
		private List<List< Query4Result>> resultsStore_ = new List<List<Query4Result>>();

		#endregion Private Members

		#region Constructors

		//-----------------------------------------------------------------------------------------
		// Constructor:
		//-----------------------------------------------------------------------------------------
		public WSQueryManager(WSManager.ViGatewayWrapper wrapper, QueryProgressManager queryProgressManager, uint searchTimeout)
		{
			Wrapper = wrapper;
			// Kept in milliseconds, so 30 seconds becomes 30000; inputs above 4294967 seconds wrap
			// around in the default unchecked context.
			SearchTimeout = searchTimeout * 1000;
			this.QueryProgressManager = queryProgressManager;

			// Created stopped; only the metadata branch of MetadataGetThreadExecution starts it.
			QueryTimer_ = new System.Timers.Timer();
			QueryTimer_.Interval = QUERY_SLEEP;
			QueryTimer_.Elapsed += new System.Timers.ElapsedEventHandler(QueryTimer__Elapsed);


			(argsResults_ as MetaDataQueryResultsEventArgs).QueryResult = new List<List<Query4Result>>();
		}//C'tor

		#endregion Constructors

		#region Public Properties

		//-----------------------------------------------------------------------------------------
		// Name:   Wrapper
		// Date:   20 Apr 2011
		//-----------------------------------------------------------------------------------------
		public WSManager.ViGatewayWrapper Wrapper
		{
			get { return Wrapper_; }
			set
			{
				// Every trail reply from the gateway goes through this handler, so it moves from the
				// old wrapper's proxy to the new one's (001 sets a new wrapper on reconnect).
				if (Wrapper_ != null)
					ViGateway.MetaDataGetCompleted -= new MetaDataGetCompletedEventHandler(ViGateway_MetaDataGetCompleted);
				// The order matters: the ViGateway property reads through Wrapper_, so the removal
				// above acts on the old gateway and the add below on the new one.
				Wrapper_ = value;
				ViGateway.MetaDataGetCompleted += new MetaDataGetCompletedEventHandler(ViGateway_MetaDataGetCompleted);
			}
		}
		//-----------------------------------------------------------------------------------------
		// Name:   SearchTimeout
		// Date:   27 Oct 2011
		//-----------------------------------------------------------------------------------------
		private uint SearchTimeout { get; set; }

		//-----------------------------------------------------------------------------------------
		// Name:   ViGateway
		// Date:   20 Apr 2011
		//-----------------------------------------------------------------------------------------
		public WSManager.ViGateway.ViGateway ViGateway
		{
			// Reads through Wrapper on every call, so a null wrapper makes this throw
			// NullReferenceException, already in the constructor through the Wrapper setter.
			get { return Wrapper.WSViGateway; }
		}

		//-----------------------------------------------------------------------------------------
		// Name:   LastMetadataQuery
		// Date:   06 May 2011
		//-----------------------------------------------------------------------------------------
		public MetadataQuery LastMetadataQuery { get; set; }

		//-----------------------------------------------------------------------------------------
		// Name:   SearchResultsLimit
		// Date:   20_Jul 2011
		//-----------------------------------------------------------------------------------------
		public uint SearchResultsLimit { get; set; }

		//-----------------------------------------------------------------------------------------
		// Name:   ClientGuidKey
		//-----------------------------------------------------------------------------------------
		public Guid ClientGuidKey { get; set; }

		#endregion Public Properties

		#region Events

		//-----------------------------------------------------------------------------------------
		// Name:   QueryResultsReady
		// Date:   26 Apr 2011
		//-----------------------------------------------------------------------------------------
		public event QueryResultsReadyEventHandler QueryResultsReady;

		//-----------------------------------------------------------------------------------------
		// Name:   ObjectTrailReceived
		// Date:   24-July-2011
		//-----------------------------------------------------------------------------------------
		public event ObjectTrailReceivedHandler ObjectTrailReceived;



		#endregion Events

		#region Public Methods

		//-----------------------------------------------------------------------------------------
		// Name:   ExecuteMetadataQuery
		// Date:   26 Apr 2011
		//-----------------------------------------------------------------------------------------
		public void ExecuteMetadataQuery(MetadataQuery mdQuery)
		{
			try
			{
				// On a failed license check no thread or query is started; the caller gets a
				// single QueryResultsReady with LicenseError set.
				if (!CheckGarsaRenLicense())
				{
					this.QueryProgressManager.Stop();
					QueryStopped = true;
					QueryResultsEventArgs args = new RalleBex.SearchControl.MetaDataQueryResultsEventArgs();
					args.LicenseError = true;
					if (QueryResultsReady != null)
						QueryResultsReady(this, args);
					return;
				}
				// Started before the token is assigned; the worker thread waits until QueryToken
				// is no longer null, or ends if the submission fails.
				InitGetMetadataThread();
				LastMetadataQuery = mdQuery;

				// Set before QueryToken, which the worker waits for, so the worker takes the
				// matching branch once it sees the token.
				MDQueryType = QueryMode.MetadataQuery;
				// A MetadataQuery1 goes in the first argument with false, and any other query is
				// cast to MetadataQuery2 for the second argument with true; a query of neither
				// type fails on the null cast result and lands in the catch.
				if (mdQuery is MetadataQuery1)
					QueryToken = ViGateway.MetaDataQuery4((mdQuery as MetadataQuery1).Query, null, false);
				else
					QueryToken = ViGateway.MetaDataQuery4(null, (mdQuery as MetadataQuery2).Query, true); // query 2

				s_log.Debug("MetaDataQuery: Token=" + QueryToken.ToString());
			}
			catch
			{
				// Clearing the field makes the worker started above leave its wait loop and
				// return, since it no longer finds itself there; the exception then goes on to the
				// caller.
				MetadataGet_Thread = null;
				throw;
			}

		}//ExecuteMetadataQuery

		//-----------------------------------------------------------------------------------------
		// Name:   ExecuteStatisticsQuery
		// Date:   26 Apr 2011
		//-----------------------------------------------------------------------------------------
		public void ExecuteStatisticsQuery(Query query, uint intervalSec)
		{
			try
			{
				if (!CheckGarsaRenLicense())
				{
					this.QueryProgressManager.Stop();
					QueryStopped = true;
					QueryResultsEventArgs args = new RalleBex.SearchControl.StatisticsQueryResultsEventArgs();
					args.LicenseError = true;
					if (QueryResultsReady != null)
						QueryResultsReady(this, args);
					return;
				}
				InitGetMetadataThread();

				// Passed to the gateway now and reported later as GraphFrequency in the statistics
				// result.
				StatTimeInterval = intervalSec;
				// Wrapped in a MetadataQuery1 so the worker reads QueryType and DwellTime the same
				// way as for metadata.
				LastMetadataQuery = new MetadataQuery1(query);
				MDQueryType = QueryMode.StatisticsQuery;
				QueryToken = ViGateway.MetaDataQueryStatistics(query, intervalSec);

				s_log.Debug("MetaDataQueryStatistics: Token=" + QueryToken.ToString());
			}
			catch
			{
				MetadataGet_Thread = null;
				throw;
			}

		}//ExecuteStatisticsQuery

		//-----------------------------------------------------------------------------------------
		// Name:   StopLastQuery
		//-----------------------------------------------------------------------------------------
		public void StopLastQuery()
		{
			// Only clears the flag that marks results as coming from RunLastQueryForSensor; the
			// gateway query itself keeps running.
			LastQueryRun = false;
		}

		//-----------------------------------------------------------------------------------------
		// Name:   RunLastQueryForSensor
		//-----------------------------------------------------------------------------------------
		public void RunLastQueryForSensor(uint sensorId)
		{
			try
			{
				// Only a MetadataQuery1 can be rerun per sensor; with no stored query or a
				// MetadataQuery2 this returns and sends nothing.
				var mdQuery = LastMetadataQuery as MetadataQuery1;
				if (mdQuery == null)
					return;

				// The next timer tick sends this rerun's results with RefreshResults false and
				// clears the flag: the worker first resets RefreshResults to true, the first tick
				// sees the flag and sets it false, and later ticks of the same query keep false.
				// It is set before the sensor check, so it stays set if no sensor matches.
				LastQueryRun = true;

				var sensors = from s in mdQuery.Query.Sensors
					where s.SensorId == sensorId
					select s;

				// An id missing from the stored query's sensor list ends the call with no query
				// sent.
				if (sensors.Count() < 1)
					return;

				// The query object is changed in place to target one sensor, so its sensor list is
				// copied first and restored after the call, also when the call throws.
				var originalSensors = (QuerySensor[])mdQuery.Query.Sensors.Clone();

				var execSensors = new QuerySensor[1] { sensors.First() };

				var query = mdQuery.Query;
				query.Sensors = execSensors;
				// Only Sensors is restored below, so the stored query keeps SearchResultsLimit as
				// its MaxEvents afterwards.
				query.MaxEvents = SearchResultsLimit;

				InitGetMetadataThread();
				MDQueryType = QueryMode.MetadataQuery;
				try
				{
					QueryToken = ViGateway.MetaDataQuery(query);
				}
				finally
				{
					mdQuery.Query.Sensors = originalSensors;
				}

				s_log.Debug("MetaDataQuery: Token=" + QueryToken.ToString());
			}
			catch 
			{
				MetadataGet_Thread = null;
				throw;
			}

		}//RunLastQueryForSensor

		//-----------------------------------------------------------------------------------------
		// Name:   GetObjectTrailForMetadata
		// Date:   24-July-2011
		//-----------------------------------------------------------------------------------------
		public void GetObjectTrailForMetadata(List<RalleBex.SearchControl.Pair> list)
		{
			try
			{
				if (!CheckGarsaRenLicense())
				{
					this.QueryProgressManager.Stop();
					QueryStopped = true;
					if (ObjectTrailReceived != null)
					{
						ObjectTrailReceivedEventArgs args1 = new ObjectTrailReceivedEventArgs(null);
						ObjectTrailReceived(this, args1);
					}
					return;
				}

				// Sensors are fetched one at a time: each request runs on its own thread and this
				// loop checks every 50 ms until ViGateway_MetaDataGetCompleted sets
				// QueryCompleted. There is no timeout, so the calling thread waits as long as the
				// reply takes.
				foreach (var pair in list)
				{
					QueryCompleted = false;
					s_log.Info("Requesting metadata, SensorId = " + pair.SensorId);
					// Shared with the completion handler, which uses it as the dictionary key;
					// that key matches the request because the next request waits for the previous
					// reply.
					SensorId = pair.SensorId;

					Thread myThread = new Thread(() => ViGateway.MetaDataGetAsync(pair.SensorId, pair.Ids, Wrapper.NextUserState));
					myThread.Start();

					while (!QueryCompleted)
						System.Threading.Thread.Sleep(50);
				}
			}
			catch (Exception ex)
			{
				// On failure, including a null list, handlers get one ObjectTrailReceived with a
				// null dictionary, while a failed reply in the completion handler gives an empty
				// one.
				QueryCompleted = true;
				s_log.Error("Exception while retrieving object trail:");
				s_log.Error(ex.ToString());
				if (ObjectTrailReceived != null)
				{
					ObjectTrailReceivedEventArgs args1 = new ObjectTrailReceivedEventArgs(null);
					ObjectTrailReceived(this, args1);
				}
			}

		}//GetObjectTrailForMetadata


		//-----------------------------------------------------------------------------------------
		// Name:   ViGateway_MetaDataGetCompleted
		// Date:   10 Jan 2011
		//-----------------------------------------------------------------------------------------
		void ViGateway_MetaDataGetCompleted(object sender, MetaDataGetCompletedEventArgs e)
		{
			// Each reply raises its own ObjectTrailReceived with one entry, so a list of three
			// sensors gives three events.
			Dictionary<uint, QueryResultObject[]> dictionary = new Dictionary<uint, QueryResultObject[]>();
			s_log.Info("Received metadata, SensorId = " +  SensorId.ToString());
			try
			{
				// If the gateway call failed, reading e.Result throws; the catch only logs it, and
				// the event below still fires with an empty dictionary.
				dictionary.Add(SensorId, e.Result);
			}
			catch (Exception ex)
			{
				s_log.Error("Exception on receiving metadata");
				s_log.Error(ex.ToString());
			}
			finally
			{
				if (ObjectTrailReceived != null)
				{
					ObjectTrailReceivedEventArgs args1 = new ObjectTrailReceivedEventArgs(dictionary);
					ObjectTrailReceived(this, args1);
				}
				// Set after the handlers have run, so the waiting loop in
				// GetObjectTrailForMetadata sends the next request only once this reply has been
				// handled.
				QueryCompleted = true;
			}
			
		}//ViGateway_MetaDataGetCompleted

		#endregion Public Methods

		#region Private Methods

		/// <summary>
		/// Runs once a second on a thread-pool thread while a metadata query is active: it polls
		/// the gateway, adds up event counts, batches results and decides whether to deliver, keep
		/// waiting or end the query.
		/// </summary>
		private void QueryTimer__Elapsed(object sender, System.Timers.ElapsedEventArgs e)
		{
			// Counted before the guard, so ticks skipped while a poll is running still bring the
			// next delivery closer.
			countStoreResults_++;

			if (isStartGetResults_)
				return;

			// Before the token arrives, or after SendError has cleared it, ticks do nothing and
			// leave the guard flag clear.
			if (QueryToken == null)
				return;

			isStartGetResults_ = true;

			try
			{
				LastScanned_ = Scanned_;
				LastResults_ = Total_;

				s_log.Debug("Start MetadataGetThreadExecution: Token=" + QueryToken.ToString());
				Query4Result[] resultEvents;
				// The return value is the scanned count; State_ comes back as an int and is
				// compared with QueryResultsState values.
				Scanned_ = ViGateway.MetaDataQuery4GetResults((uint)QueryToken, out State_, out resultEvents);

				// Adds each poll's event counts, so Total_ is a running total for the query; the
				// worker sets it to 0 before starting the timer.
				if (resultEvents != null && resultEvents.Any())
				{
					foreach (Query4Result result in resultEvents)
					{
						if (result.Events != null)
							Total_ += result.Events.Count();
					}
				}

				s_log.Debug("Finish MetadataGetThreadExecution: Token=" + QueryToken.ToString() + 
					" scanned=" + Scanned_.ToString() + "  results= " + Total_);

				// Takes the flag set by RunLastQueryForSensor; RefreshResults then stays false on
				// the shared args for the rest of this query.
				if (LastQueryRun)
				{
					argsResults_.RefreshResults = false;
					LastQueryRun = false;
				}

				// Skipped when the user stopped the query, the gateway reports Stopped or
				// TerminateQuery ended it, so such a tick delivers nothing.
				if (!QueryStopped && State_ != (int)QueryResultsState.Stopped && !StopMetadataQuery_)
				{
					// Stops the timer on completion, but the rest of this tick still delivers the
					// last batch and ends the query below.
					if (State_ == (int)QueryResultsState.Completed || State_ == (int)QueryResultsState.CompletedMaxEvents)
						QueryTimer_.Stop();

					DateTime now = DateTime.Now;

					if (resultEvents != null && resultEvents.Any())
						resultsStore_.Add(resultEvents.ToList());

					(argsResults_ as MetaDataQueryResultsEventArgs).Classifictaion = LastMetadataQuery.Classification;

					argsResults_.QueryResultsState = QueryStopped ? QueryResultsState.Stopped : (QueryResultsState)State_;
					// A negative count leaves the previous ObjectsScanned in place instead of
					// being cast to uint.
					if (Scanned_ >= 0)
						argsResults_.ObjectsScanned = (uint)Scanned_;
					(argsResults_ as MetaDataQueryResultsEventArgs).IsFirstResults = IsFirstResults_;
					argsResults_.QueryType = LastMetadataQuery.QueryType;
					argsResults_.DwellTime = LastMetadataQuery.DwellTime;
					argsResults_.QueryTime = TimeSpan.FromTicks(now.Ticks - QueryStartTime.Ticks);

					// True on the fifth counted tick since the last delivery, so batches go out
					// about every five seconds: the first tick delivers and resets the counter to
					// 0, the next five ticks count 1 to 5, and the fifth delivers.
					bool receivedAll = countStoreResults_ >= 5;

					// Delivers on the first tick, every fifth tick, on any state other than
					// InProgress, or once NoResponse is set; otherwise results wait in
					// resultsStore_.
					if (IsFirstResults_ || receivedAll || State_ != (int)QueryResultsState.InProgress ||
					    NoResponse)
					{
						(argsResults_ as MetaDataQueryResultsEventArgs).QueryResult = resultsStore_.ToList();
						// Each delivery carries only the batches gathered since the previous one,
						// as a new list, and a fresh store starts for the next.
						resultsStore_ = new List<List<Query4Result>>();

						if (QueryResultsReady != null)
							QueryResultsReady(this, argsResults_);
						countStoreResults_ = 0;
					}

					IsFirstResults_ = false;

					// The stall counter moves only while both counts are non-zero: it rises when
					// neither changed since the previous tick and drops to 0 when either did.
					if (Scanned_ != 0 && Total_ != 0)
						CountSameResults_ = LastScanned_ == Scanned_ && LastResults_ == Total_ ? CountSameResults_ + 1 : 0;

					// Reaching 60, about a minute of unchanged polls at one tick per second, marks
					// the server as not responding; the check below then ends the query in this
					// same tick.
					if (CountSameResults_ == 60)
						NoResponse = true;
				}
				// A query still in progress keeps the timer running and waits for the next tick;
				// any other outcome goes on to end it.
				if (State_ == (int)QueryResultsState.InProgress && !QueryStopped &&
				    !NoResponse && !StopMetadataQuery_)
				{
					isStartGetResults_ = false;
					return;
				}

				// After TerminateQuery has ended a metadata query no final event is raised;
				// otherwise StopQuery reports Stopped or NoResponse, and a plain completion is
				// only logged.
				if (!StopMetadataQuery_)
				{
					this.QueryProgressManager.Stop();
					StopQuery(argsResults_);
				}
				QueryTimer_.Stop();
				isStartGetResults_ = false;
				countStoreResults_ = 0;
			}
			catch (Exception ex)
			{
				// On a failed poll the timer stops and SendError ends the query, clearing the
				// guard flag and the token.
				QueryTimer_.Stop();
				countStoreResults_ = 0;
				s_log.Error(RalleBex.SearchControl.Properties.Resources.MSG_METADATA_ERROR +
							" Exception: " + ex);
				SendError(ex.Message, Scanned_);
			}
		}

		//-----------------------------------------------------------------------------------------
		// Name:   InitGetMetadataThread
		// Date:   26 Apr 2011
		//-----------------------------------------------------------------------------------------
		private void InitGetMetadataThread()
		{
			// QueryStopped and NoResponse are cleared before the query is sent, so a stop or stall
			// from the previous run cannot end the new one.
			this.QueryProgressManager.Start();
			QueryStopped = false;
            NoResponse = false;
			// With the token cleared, new timer ticks skip polling until the caller stores the new
			// token.
			QueryToken = null;

			// Each query gets a new worker thread; it exits once the statistics result arrives, the
			// timer is started or the submission fails.
			MetadataGet_Thread = new Thread(new ThreadStart(MetadataGetThreadExecution));
			QueryStartTime = DateTime.Now;
			MetadataGet_Thread.Start();

		}//InitGetMetadataThread

		//-----------------------------------------------------------------------------------------
		// Name:   MetadataGetThreadExecution
		// Date:   26 Apr 2011
		//-----------------------------------------------------------------------------------------
		private void MetadataGetThreadExecution()
		{
			QueryStatisticsResult[] countSnapshot = null;
			int ret = 0;

			try
			{
				do
				{
					// Sleeps in 100 ms steps until the caller has stored the token from the
					// gateway. A failed submission or a newer query replaces this thread in
					// MetadataGet_Thread, and it ends without touching the newer query.
					Thread.Sleep(100);
				}
				while (QueryToken == null && MetadataGet_Thread == Thread.CurrentThread);
				if (MetadataGet_Thread != Thread.CurrentThread)
					return;

				int cntNoRsponse = 0;	
				if (MDQueryType == QueryMode.StatisticsQuery)
				{
					QueryStartTime = DateTime.Now;

					StopStatQuery_ = false;
					IsLastMetadataQuery_ = false;

					// A metadata timer still running from an earlier query is stopped, so its
					// ticks cannot raise results while statistics are awaited.
					QueryTimer_.Stop();
					isStartGetResults_ = false;
					countStoreResults_ = 0;

					do
					{
						// Repeats while the gateway returns -1, passing SearchTimeout in
						// milliseconds each time, and ends early once a user stop, NoResponse or
						// TerminateQuery sets its flag.
						ret = ViGateway.MetaDataQueryStatisticsGetResults((uint)QueryToken, SearchTimeout,
																		out countSnapshot);
						s_log.Debug("MetadataGetThreadExecution: Token=" + QueryToken.ToString() + " scanned=" + ret.ToString());
						cntNoRsponse++;
						// The loop makes at most 20 calls: the 20th sets NoResponse, the result
						// event below is then skipped and StopQuery reports NoResponse instead.
						if (cntNoRsponse == 20)
							NoResponse = true;
					}
					while (ret == -1 && !QueryStopped && !NoResponse && !StopStatQuery_);

					QueryResultsEventArgs qr = new StatisticsQueryResultsEventArgs();

					// At most one statistics result is raised per query, holding the last snapshot
					// the loop received.
					if (QueryResultsReady != null && !QueryStopped && !NoResponse && !StopStatQuery_)
					{
						(qr as StatisticsQueryResultsEventArgs).QueryCountResult = countSnapshot;
						(qr as StatisticsQueryResultsEventArgs).GraphFrequency = StatTimeInterval;
						qr.QueryType = LastMetadataQuery.QueryType;
						qr.DwellTime = LastMetadataQuery.DwellTime;
						if (LastQueryRun)
						{
							qr.RefreshResults = false;
							LastQueryRun = false;
						}
						DateTime now = DateTime.Now;
						qr.QueryTime = TimeSpan.FromTicks(now.Ticks - QueryStartTime.Ticks);

						QueryResultsReady(this, qr);
					}
					// Once TerminateQuery has set StopStatQuery_ nothing more is raised; otherwise
					// StopQuery may add a Stopped or NoResponse event on the same args object.
					if (!StopStatQuery_)
					{
						this.QueryProgressManager.Stop();
						StopQuery(qr);
					}
				}
				else
				{
					StopMetadataQuery_ = false;
					// Marks a metadata query as current, which tells TerminateQuery to stop the
					// timer and the gateway query instead of the statistics loop.
					IsLastMetadataQuery_ = true;

					QueryStartTime = DateTime.Now;

					LastScanned_ = 0;
					LastResults_ = 0;
					Total_ = 0;
					QueryStartTime = DateTime.Now;
					IsFirstResults_ = true;
					isStartGetResults_ = false;
					countStoreResults_ = 0;
					// The shared args still hold the previous query's values, so the error is
					// cleared and RefreshResults set to true before the first tick;
					// RunLastQueryForSensor relies on that tick setting it back to false.
					argsResults_.QueryError = 0;
					argsResults_.RefreshResults = true;

					// Metadata results are not fetched here; this thread only resets counters and the
					// shared args' error and refresh flag, and hands over to the timer.
					if (!QueryTimer_.Enabled)
						QueryTimer_.Start();
				}
			}
			catch (Exception ex)
			{
				s_log.Error(RalleBex.SearchControl.Properties.Resources.MSG_METADATA_ERROR +
							" Exception: " + ex);
				// ret is still 0 in the metadata branch, so a failure there reports 0 objects
				// scanned.
				SendError(ex.Message, ret);
			}
		}//MetadataGetThreadExecution

		//-----------------------------------------------------------------------------------------
		// Name:   SendError
		// Date:   27 Apr 2011
		//-----------------------------------------------------------------------------------------
		void SendError(string error, int scanned)
		{
			this.QueryProgressManager.Stop();

			// QueryStopped and a null token stop both the statistics loop and the timer ticks from
			// working on this query.
			QueryStopped = true;
			QueryToken = null;
			isStartGetResults_ = false;
			countStoreResults_ = 0;

			if (QueryResultsReady != null)
			{
				QueryResultsEventArgs args = null;
				// A new args object of the matching kind is raised, not the shared metadata args,
				// so earlier batches are not sent again with the error.
				if (MDQueryType == QueryMode.StatisticsQuery)
					args = new StatisticsQueryResultsEventArgs();
				else
					args = new MetaDataQueryResultsEventArgs();

				// The match ignores case: a message containing that phrase sets QueryError to 1,
				// and any other message leaves QueryError at the new object's default.
				if (error.ToLower().IndexOf("connection was closed") != -1)
					args.QueryError = 1;
				DateTime now = DateTime.Now;
				args.QueryTime = TimeSpan.FromTicks(now.Ticks - QueryStartTime.Ticks);
				// Cast without a range check, so -1 from the statistics loop becomes 4294967295 in
				// the default unchecked context.
				args.ObjectsScanned = (uint)scanned;
				QueryResultsReady(this, args);
			}
		}//SendError

		//-----------------------------------------------------------------------------------------
		// Name:   StopQuery
		// Date:   29 Apr 2011
		//-----------------------------------------------------------------------------------------
		private void StopQuery(QueryResultsEventArgs args)
		{
			// Both blocks can run: with QueryStopped and NoResponse both set, handlers get two
			// events on the same args object, first as Stopped and then as NoResponse with
			// QueryError 1.
			if (QueryStopped)
			{
				args.QueryResultsState = QueryResultsState.Stopped;
				// Raised without a subscriber check, so a handler must be attached whenever a
				// query ends stopped or unresponsive.
				QueryResultsReady(this, args);
			}

			if (NoResponse)
			{
				args.QueryError = 1;
				args.QueryResultsState = QueryResultsState.NoResponse;
				QueryResultsReady(this, args);
			}

			if (NoResponse)
			{
				s_log.Debug("MetadataGetThreadExecution: No response from server");
			}
			else
				if (!QueryStopped)
				{
					s_log.Debug("MetadataGetThreadExecution: Token=" + QueryToken.ToString() + " Query Results received");
				}
				else
				{
					s_log.Debug("MetadataGetThreadExecution: Stopped");
				}

		}//StopQuery

		//-----------------------------------------------------------------------------------------
		// Name:   TerminateQuery
		//-----------------------------------------------------------------------------------------
		public void TerminateQuery(bool isStoppedByUser)
		{
			// Every exception, including one from the gateway stop call, is swallowed, so flags
			// set before it stay in effect.
			try
			{
				if (QueryToken == null)
					return;

				s_log.Debug("TerminateQuery command, Token=" + QueryToken);
                System.Diagnostics.Debug.WriteLine("TerminateQuery command, Token=" + QueryToken);
				// A user stop sets QueryStopped, which the timer and the statistics loop check;
				// the gateway stop call is sent only when StopStatQuery_ was already set by an
				// earlier stop and QueryCompleted is false.
				if (isStoppedByUser)
				{
					QueryStopped = true;
					if (!StopStatQuery_)
						StopStatQuery_ = true;
					else
						if (!QueryCompleted)
							ViGateway.MetaDataQuery4Stop((uint)QueryToken);
				}
				else
				{
					// A stop from the program ends the current kind of query: for metadata it sets
					// StopMetadataQuery_, halts the timer and tells the gateway to stop; for
					// statistics it sets StopStatQuery_; neither path raises a final event.
					this.QueryProgressManager.Stop();
					if (IsLastMetadataQuery_)
					{
						StopMetadataQuery_ = true;

						QueryTimer_.Stop();
						isStartGetResults_ = false;
						countStoreResults_ = 0;
						if (!QueryCompleted)
							ViGateway.MetaDataQuery4Stop((uint)QueryToken);
					}
					else
						StopStatQuery_ = true;
				}
			}
			catch (Exception)
			{
			}
		}//TerminateQuery

		//-----------------------------------------------------------------------------------------
		// Name:   CheckGarsaRen License
		// Date:   20 Jul 2011
		//-----------------------------------------------------------------------------------------
		public bool CheckGarsaRenLicense()
		{
			// Returns true for every call; each caller raises its license error only when this
			// returns false.
			return true;
		}

		#endregion Private Methods





	}//WSQueryManager
}//RalleBex.SearchControl
