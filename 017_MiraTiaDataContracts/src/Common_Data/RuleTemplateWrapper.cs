/*
 * Reads and rewrites a rule template XML file through XmlSerializer, taken either from a fixed
 * relative path or from a caller-supplied stream. Both GetRuleTemplates overloads return the
 * deserialized rules as a list plus their Guid strings through an out array in the same order, and
 * return null with ruleIds null on a missing file, an empty result or any exception, logging each
 * case. SaveReportingIntervalSeconds loads the same file, sets the reporting interval on every
 * rule that has statistics parameters, and serializes the whole object back over the file.
 */
namespace MiraTia.Data.Contracts.Common_Data
{
	using System;
	using System.Linq;

	public class RuleTemplateWrapper
	{
		private static log4net.ILog s_log = log4net.LogManager.GetLogger(typeof(RuleTemplateWrapper));

		/// <summary>
		/// Relative path, so File.Exists and the readers and writer below resolve it against the
		/// process's current working directory.
		/// </summary>
		private const string RuleTemplateXml = "xml\\RuleTemplate.xml";

		public static System.Collections.Generic.List<RuleTemplateRule> GetRuleTemplates(out string[] ruleIds)
		{
			ruleIds = null;
			if (!System.IO.File.Exists(RuleTemplateXml))
			{
				s_log.Error("File doesn't exist: " + RuleTemplateXml);
				return null;
			}
			// Passing null makes the stream overload open RuleTemplateXml itself.
			return GetRuleTemplates(null, out ruleIds);
		}

		public static System.Collections.Generic.List<RuleTemplateRule> GetRuleTemplates(System.IO.Stream inputStream, out string[] ruleIds)
		{
			ruleIds = null;
			var ids = new System.Collections.Generic.List<string>();
			System.IO.StreamReader streamReader = null;
			try
			{
				var xmlSerializerobj = new System.Xml.Serialization.XmlSerializer(typeof(RuleTemplate));
				if (inputStream == null)
				{
					// The reader is closed in the finally block; when a stream was passed in,
					// closing the reader also closes that caller's stream.
					streamReader = new System.IO.StreamReader(RuleTemplateXml);
				}
				else
				{
					streamReader = new System.IO.StreamReader(inputStream);
				}
				var ruleTemplateObj = (RuleTemplate)xmlSerializerobj.Deserialize(streamReader);
				if (ruleTemplateObj != null && ruleTemplateObj.Rules != null)
				{
					s_log.Debug("Rule templates deserialized, Count=" + ruleTemplateObj.Rules.Length);
					// The query is enumerated twice, by the loop and by ToList, over the same
					// array, so ruleIds[i] is the Guid of list element i; three rules give three
					// ids in matching order.
					var query = from rule in ruleTemplateObj.Rules select rule;
					foreach (var r in query)
					{
						ids.Add(r.Guid);
					}
					// ruleIds is set only on this path; every null return leaves it null.
					ruleIds = ids.ToArray();
					return query.ToList();
				}
				s_log.Error("No rule templates deserialized");
				return null;
			}
			catch (Exception ex)
			{
				s_log.Error("Exception while deserializing rule templates:");
				s_log.Error(ex);
				return null;
			}
			finally
			{
				if (streamReader != null)
				{
					streamReader.Close();
				}
			}
		}

		public static void SaveReportingIntervalSeconds(uint interval)
		{
			if (!System.IO.File.Exists(RuleTemplateXml))
			{
				s_log.Error("File doesn't exist: " + RuleTemplateXml);
				return;
			}
			try
			{
				RuleTemplate ruleTemplateObj;
				var xmlSerializerobj = new System.Xml.Serialization.XmlSerializer(typeof(RuleTemplate));
				// The reader is disposed at the end of this block, so the file is no longer held
				// open when the writer below truncates and rewrites it.
				using (var streamReader = new System.IO.StreamReader(RuleTemplateXml))
				{
					ruleTemplateObj = (RuleTemplate)xmlSerializerobj.Deserialize(streamReader);
					if (ruleTemplateObj != null && ruleTemplateObj.Rules != null)
					{
						s_log.Debug("Rule templates deserialized, Count=" + ruleTemplateObj.Rules.Length);
						var query = from rule in ruleTemplateObj.Rules select rule;
						foreach (var r in query)
						{
							// Rules lacking Statistics or StatisticsParameters are skipped and
							// written back unchanged.
							if (r.Statistics != null && r.Statistics.StatisticsParameters != null)
							{
								r.Statistics.StatisticsParameters.ReportingIntervalSeconds = interval;
							}
						}
					}
				}
				// A template whose Rules is null still passes this check and is rewritten with no
				// interval changes.
				if (ruleTemplateObj == null)
				{
					s_log.Error("No rule templates deserialized");
					return;
				}
				// The same serializer instance writes the modified object back, replacing the
				// file's previous content.
				using (var sw = new System.IO.StreamWriter(RuleTemplateXml))
				{
					xmlSerializerobj.Serialize(sw, ruleTemplateObj);
				}
			}
			catch (Exception ex)
			{
				s_log.Error("Exception while saving reporting interval seconds:");
				s_log.Error(ex);
			}
		}
	}
}
