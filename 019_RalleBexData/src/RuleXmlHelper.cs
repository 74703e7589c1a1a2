/*
 * Builds one detection rule per RuleType by reading the Rule elements of an XML template, then
 * fills the rules with default criteria from an array of query defaults. CreateRulesFromDefaults
 * works in three passes. First it reads each rule's flags and three thresholds from the XML. Next
 * it copies default criteria onto the rules that match each query type. Last it derives dwell
 * time, height and size ranges per tolerance and picks a default sub-type. CreateRule turns the
 * joined ObjectClass and Behavior attribute names into a RuleType. The unit system is fixed at
 * construction and decides whether range bounds go through UnitsCalcHelper.ConvertUnit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using WSManager.ViGateway;


namespace RalleBex.Data
{
	public class RuleXmlHelper
	{
		/// <summary>
		/// The path is relative, so XDocument.Load resolves it against the process's current
		/// directory.
		/// </summary>
		private const string XmlFile = @"XML\RuleTemplate_GarsaRen.xml";
		private UnitSystemEnum UnitOfMeasurement_;

		public RuleXmlHelper(UnitSystemEnum UnitOfMeasurement)
		{
			UnitOfMeasurement_ = UnitOfMeasurement;
		}

		/// <summary>
		/// Any missing XML attribute, a missing dictionary key or a criteria list with no entry of
		/// the wanted classification throws, and no partial result is returned.
		/// </summary>
		public Dictionary<RuleType, Rule> CreateRulesFromDefaults(QueryDefaultCriteriaQueryType[] defaults)
		{
			var result = new Dictionary<RuleType, Rule>();
			XDocument doc = XDocument.Load(XmlFile);

			//Build Rules from XML file.
			var rules = doc.Descendants("Rule");
			var objectClasses = doc.Descendants("ObjectClass");
			foreach (var rule in rules)
			{
				// For example, ObjectClass "Vehicle" with Behavior "Stopped" gives
				// "VehicleStopped"; unrecognised names all become PersonMoving in CreateRule, so
				// two of them would make Dictionary.Add throw ArgumentException.
				var ruleName = rule.Attribute("ObjectClass").Value + rule.Attribute("Behavior").Value;
				var newRule = CreateRule(ruleName);
				// A flag is true only for the exact text "1"; "true" or "yes" read as false, and
				// an absent attribute throws NullReferenceException.
				newRule.HasHeight = rule.Attribute("HasHeight").Value == "1";
				newRule.HasSize = rule.Attribute("HasSize").Value == "1";
				newRule.HasTime = rule.Attribute("HasTime").Value == "1";
				newRule.HasNumOfPeople = rule.Attribute("HasNumOfPeople").Value == "1";
				newRule.IsLineDrawing = rule.Attribute("IsLineDrawing").Value == "1";
				newRule.HasDensity = rule.Attribute("HasDensityPercent").Value == "1";
				newRule.HasMovementPath = rule.Attribute("HasMovementPath").Value == "1";
				newRule.HeightVisible = rule.Attribute("HeightVisible").Value == "1";
				newRule.SizeVisible = rule.Attribute("SizeVisible").Value == "1";
				newRule.HasColor = rule.Attribute("HasColor").Value == "1";

				// Descendants returns an empty sequence rather than null; thresholds are read by
				// position, so a rule with people or density flags needs at least three Threshold
				// elements or ElementAt throws.
				var thresholds = rule.Descendants("Threshold");
				// Every rule gets exactly three tolerances, which the last pass indexes in step
				// with the nested default criteria.
				for (int i = 0; i < 3; i++)
				{
					var newTolerance = new Tolerance();
					if (newRule.HasNumOfPeople && thresholds != null)
					{
						newTolerance.NumOfPeople = uint.Parse(thresholds.ElementAt(i).Attribute("NumOfPeople").Value);
					}
					if (newRule.HasDensity && thresholds != null)
					{
						newTolerance.DensityPercent = uint.Parse(thresholds.ElementAt(i).Attribute("DensityPercent").Value);
					}
					newRule.Tolerances.Add(newTolerance);
				}
				result.Add(newRule.RuleType, newRule);
			}

			//Apply Defaults from VI to rules.
			foreach (var ruleType in defaults)
			{
				// Query types not handled here leave the rule's DefaultCriteria as the Rule
				// constructor set it; result[...] throws KeyNotFoundException if the XML lacked
				// that rule.
				Rule findRule = null;
				switch (ruleType.QueryType)
				{
					case QueryType.MotionDetection:
						findRule = result[RuleType.PersonMoving];
						findRule.DefaultCriteria =
							(from r in ruleType.DefaultCriteria where r.Classification == ObjectClass.Person select r.DefaultCriteria).
								First();
						findRule = result[RuleType.VehicleMoving];
						findRule.DefaultCriteria =
							(from r in ruleType.DefaultCriteria where r.Classification == ObjectClass.Vehicle select r.DefaultCriteria).
								First();
						break;
					case QueryType.ObjectSearch:
						findRule = result[RuleType.PersonLineCrossing];
						findRule.DefaultCriteria =
							(from r in ruleType.DefaultCriteria where r.Classification == ObjectClass.Person select r.DefaultCriteria).
								First();
						findRule = result[RuleType.VehicleLineCrossing];
						findRule.DefaultCriteria =
							(from r in ruleType.DefaultCriteria where r.Classification == ObjectClass.Vehicle select r.DefaultCriteria).
								First();
						break;
					case QueryType.TimeStoppedMonitor:
						findRule = result[RuleType.VehicleStopped];
						findRule.DefaultCriteria =
							(from r in ruleType.DefaultCriteria where r.Classification == ObjectClass.Vehicle select r.DefaultCriteria).
								First();
						break;
					case QueryType.Crowding:
						findRule = result[RuleType.PersonCrowding];
						findRule.DefaultCriteria =
							(from r in ruleType.DefaultCriteria where r.Classification == ObjectClass.Person select r.DefaultCriteria).
								First();
						break;
					case QueryType.Occupancy:
						findRule = result[RuleType.PersonOccupancy];
						findRule.DefaultCriteria =
							(from r in ruleType.DefaultCriteria where r.Classification == ObjectClass.Person select r.DefaultCriteria).
								First();
						break;
					case QueryType.ObjectRemovalbySize:
						findRule = result[RuleType.ObjectSuspicious];
						findRule.DefaultCriteria =
							(from r in ruleType.DefaultCriteria where r.Classification == ObjectClass.Object select r.DefaultCriteria).
								First();
						break;
					case QueryType.ObjectRemoval:
						findRule = result[RuleType.ObjectRemoval];
						findRule.DefaultCriteria =
							(from r in ruleType.DefaultCriteria where r.Classification == ObjectClass.Object select r.DefaultCriteria).
								First();
						break;
					case QueryType.Any:
						findRule = result[RuleType.AnyAny];
						findRule.DefaultCriteria =
							(from r in ruleType.DefaultCriteria where r.Classification == ObjectClass.Unknown select r.DefaultCriteria).
								First();
						findRule = result[RuleType.ObjectAny];
						findRule.DefaultCriteria =
							(from r in ruleType.DefaultCriteria where r.Classification == ObjectClass.Object select r.DefaultCriteria).
								First();
						findRule = result[RuleType.PersonAny];
						findRule.DefaultCriteria =
							(from r in ruleType.DefaultCriteria where r.Classification == ObjectClass.Person select r.DefaultCriteria).
								First();
						findRule = result[RuleType.VehicleAny];
						findRule.DefaultCriteria =
							(from r in ruleType.DefaultCriteria where r.Classification == ObjectClass.Vehicle select r.DefaultCriteria).
								First();
						break;
					// Face rules copy AnyAny's criteria as it stands at this moment, so they only
					// get the Any query's values if that entry came earlier in defaults.
					case QueryType.FaceRecognition:
						findRule = result[RuleType.FaceAny];
						findRule.DefaultCriteria = (result[RuleType.AnyAny].DefaultCriteria);
						break;
					case QueryType.FaceRecognitionTest:
						findRule = result[RuleType.FaceByImage];
						findRule.DefaultCriteria = (result[RuleType.AnyAny].DefaultCriteria);
						break;

				}
			}

			// Positions into rule.DefaultCriteria read for each object type; a Person rule, for
			// example, reads entries 1, 3 and 0, in that order.
			int[] ruleTypes;
			foreach (var rule in result.Values)
			{
				string strType;
				if (rule.ObjectType == RuleObjectType.Person)
				{
					strType = "Person";
					ruleTypes = new[] { 1, 3, 0 };
				}
				else if (rule.ObjectType == RuleObjectType.Vehicle)
				{
					strType = "Vehicle";
					ruleTypes = new[] { 1, 2, 3, 0 };
				}
				else if (rule.ObjectType == RuleObjectType.Object)
				{
					strType = "Object";
					ruleTypes = new[] { 1, 2, 3 };
				}
				else if (rule.ObjectType == RuleObjectType.Face)
				{
					strType = "Face";
					ruleTypes = new[] { 0 };
				}
				else
				{
					strType = "Any";
					ruleTypes = new[] { 0 };
				}

				// DwellTime, Height and Size are overwritten for each listed position, so the last
				// one wins (entry 0 for Person), while RangeParams gains one range per position,
				// giving a Person rule with height three ranges per tolerance.
				for (int tollowance = 0; tollowance < rule.Tolerances.Count; tollowance++)
				{
					foreach (int values in ruleTypes)
					{
						if (rule.HasTime)
						{
							// The inner DefaultCriteria list is indexed by tolerance position, so
							// it needs at least three entries.
							rule.Tolerances[tollowance].DwellTime = rule.DefaultCriteria[values].DefaultCriteria[tollowance].Criteria.DwellTime;
						}
						if (rule.HasHeight)
						{
							rule.Tolerances[tollowance].Height = rule.DefaultCriteria[values].DefaultCriteria[tollowance].Criteria.Characteristics.PortraitHeight;
							var value = new RangeParam();
							// The range is centred on the default value: height 170 with tolerance
							// 20 gives Min 150 and Max 190.
							value.Max = rule.Tolerances[tollowance].Height + rule.DefaultCriteria[values].DefaultCriteria[tollowance].Criteria.Tolerance.HeightTolerance;
							value.Min = rule.Tolerances[tollowance].Height - rule.DefaultCriteria[values].DefaultCriteria[tollowance].Criteria.Tolerance.HeightTolerance;
							// Only the bounds are converted; the Height value stored on the
							// tolerance keeps its unconverted value.
							if (UnitOfMeasurement_ == UnitSystemEnum.Imperial)
							{
								value.Min = UnitsCalcHelper.ConvertUnit(UnitTypeEnum.Length, UnitSystemEnum.Metric, value.Min);
								value.Max = UnitsCalcHelper.ConvertUnit(UnitTypeEnum.Length, UnitSystemEnum.Metric, value.Max);
							}
							rule.Tolerances[tollowance].RangeParams.Add(value);
						}
						if (rule.HasSize)
						{
							rule.Tolerances[tollowance].Size = rule.DefaultCriteria[values].DefaultCriteria[tollowance].Criteria.Characteristics.PortraitSize;
							var value = new RangeParam();
							value.Max = rule.Tolerances[tollowance].Size + rule.DefaultCriteria[values].DefaultCriteria[tollowance].Criteria.Tolerance.SizeTolerance;
							value.Min = rule.Tolerances[tollowance].Size - rule.DefaultCriteria[values].DefaultCriteria[tollowance].Criteria.Tolerance.SizeTolerance;
							if (UnitOfMeasurement_ == UnitSystemEnum.Imperial)
							{
								// Size bounds are converted as areas, unlike height bounds, which
								// are converted as lengths.
								value.Min = UnitsCalcHelper.ConvertUnit(UnitTypeEnum.Area, UnitSystemEnum.Metric, value.Min);
								value.Max = UnitsCalcHelper.ConvertUnit(UnitTypeEnum.Area, UnitSystemEnum.Metric, value.Max);
							}
							rule.Tolerances[tollowance].RangeParams.Add(value);
							// PersonOccupancy ranges are marked Overhead and every other rule's
							// are marked Angled.
							value.CameraType = rule.RuleType == RuleType.PersonOccupancy ? CameraType.Overhead : CameraType.Angled;
						}
						// This runs on every inner iteration, so the value kept comes from the
						// last tolerance checked; a tolerance that gained any range takes the
						// DefaultSubType of the ObjectClass element named by strType, and First
						// throws if no such element exists.
						if (rule.Tolerances[tollowance].RangeParams.Count > 0)
						{
							rule.DefaultSubType = objectClasses.Where(e => e.Attribute("Name").Value == strType).Select(e => int.Parse(e.Attribute("DefaultSubType").Value.ToString())).First();
						}
						else
						{
							// Rules with neither height nor size add no ranges and end up with
							// sub-type 2.
							rule.DefaultSubType = 2;
						}
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Maps the joined XML names to a RuleType; "FaceSimilarToImage" is the one name that
		/// differs from its enum member, FaceByImage.
		/// </summary>
		private Rule CreateRule(string ruleName)
		{
			Rule rule;
			switch (ruleName)
			{
				case "PersonMoving":
					rule = new Rule(RuleType.PersonMoving);
					break;
				case "PersonLineCrossing":
					rule = new Rule(RuleType.PersonLineCrossing);
					break;
				case "VehicleMoving":
					rule = new Rule(RuleType.VehicleMoving);
					break;
				case "VehicleLineCrossing":
					rule = new Rule(RuleType.VehicleLineCrossing);
					break;
				case "VehicleStopped":
					rule = new Rule(RuleType.VehicleStopped);
					break;
				case "ObjectRemoval":
					rule = new Rule(RuleType.ObjectRemoval);
					break;
				case "ObjectSuspicious":
					rule = new Rule(RuleType.ObjectSuspicious);
					break;
				case "PersonOccupancy":
					rule = new Rule(RuleType.PersonOccupancy);
					break;
				case "PersonCrowding":
					rule = new Rule(RuleType.PersonCrowding);
					break;
				case "PersonAny":
					rule = new Rule(RuleType.PersonAny);
					break;
				case "VehicleAny":
					rule = new Rule(RuleType.VehicleAny);
					break;
				case "ObjectAny":
					rule = new Rule(RuleType.ObjectAny);
					break;
				case "AnyAny":
					rule = new Rule(RuleType.AnyAny);
					break;
				case "FaceAny":
					rule = new Rule(RuleType.FaceAny);
					break;
				case "FaceSimilarToImage":
					rule = new Rule(RuleType.FaceByImage);
					break;
				default:
					// Any unmatched name silently becomes a PersonMoving rule, so a misspelled
					// template entry does not throw here.
					rule = new Rule(RuleType.PersonMoving);
					break;
			}
			return rule;
		}
	}

}
